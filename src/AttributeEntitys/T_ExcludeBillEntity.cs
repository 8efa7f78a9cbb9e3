/*
 * Bill excluded from automatic calculation, stored in T_ExcludeBill. A delete in Save passes only
 * ListNo, the key.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 排除在自动计算之外的清单(T_ExcludeBill)
    /// </summary>
    [Serializable]
    public class T_ExcludeBillEntity : DataEntityBase
    {
        public string ListNo;
        public string SectNo;
    }
}
