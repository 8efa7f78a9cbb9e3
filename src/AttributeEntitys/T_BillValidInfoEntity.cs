/*
 * Validity check row in T_BillValidInfo. ListCode is the key Save uses for both update and delete.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 单位工程清单有效性核查(T_BillValidInfo)
    /// </summary>
    [Serializable]
    public class T_BillValidInfoEntity : DataEntityBase
    {
        public string ListCode;
        public string SectNo;
    }
}
