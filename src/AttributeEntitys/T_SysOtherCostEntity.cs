/*
 * System other-cost row in T_SysOtherCost. Its single column OtherCostNo is what Save keys on.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 系统定义的其它费用(T_SysOtherCost)
    /// </summary>
    [Serializable]
    public class T_SysOtherCostEntity : DataEntityBase
    {
        public string OtherCostNo;
    }
}
