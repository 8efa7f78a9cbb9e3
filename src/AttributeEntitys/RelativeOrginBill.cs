/*
 * Quantities of a bill item before alteration, held as plain string fields. A NULL column leaves
 * its field null.
 */
using System;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 清单变更前的工程量(GetRelativeOrginBill 的查询结果)
    /// </summary>
    [Serializable]
    public class RelativeOrginBill
    {
        public string BillItemNo;
        public string OrginQuantity;
        public string BargainQuantity;
        public string AdditionalQuantity;
    }
}
