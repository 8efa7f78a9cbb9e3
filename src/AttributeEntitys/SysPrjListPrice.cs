/*
 * Combined list and price row, a plain class outside DataEntityBase. Its fields mostly mirror
 * T_SysPrjList and T_AttrBillPrice columns, so a joined query can fill one object per row by
 * column name. A repeated ListNo column from such a join would be renamed ListNo1 by ExecQuery and
 * fill nothing. Columns absent from the query leave their fields null.
 */
using System;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 清单及标段单价(GetSysPrjListPrice 的查询结果)
    /// </summary>
    [Serializable]
    public class SysPrjListPrice
    {
        public string ListNo;
        public string ParentNo;
        public string ChapterNo;
        public string ListCode;
        public string QuantityPrecision;
        public string AmountPrecision;
        public string ListName;
        public string ItemUnit;
        public string CodeNo;
        public string ItemPrice;
        public string ContractQuantity;
        public string SectNo;
        public string IsInterim;
        public string IsNewPrice;
        public string NewPriceDate;
        public string IsTemp;
        public string TempPrice;
        public string OfficialSessionCode;
    }
}
