/*
 * Plain result row for part bills that does not derive from DataEntityBase, so it has no edit mode
 * and cannot be passed to DataEntityManageMain.Update. ClassDataFiller.GetDataBySql can fill it,
 * matching columns to these fields by name and ignoring case. Every field is a string, so a
 * numeric column arrives as invariant-culture text, such as 12.5 becoming "12.5". A NULL column
 * leaves its field null.
 */
using System;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 分部清单(GetPartBill 的查询结果)
    /// </summary>
    [Serializable]
    public class AttrPartBillEntity
    {
        public string SectNo;
        public string PartNo;
        public string BillItemNo;
        public string ListCode;
        public string ListName;
        public string QuantityPrecision;
        public string AmountPrecision;
        public string ItemPrice;
        public string ItemUnit;
        public string MonitPicket;
        public string BargainQuantity;
        public string OrginQuantity;
        public string AdditionalQuantity;
        public string AltQuantity;
        public string ChapterNo;
        public string ListNo;
        public string SysPartNo;
        public string PartName;
        public string Remarks;
        public string ReadStatus;
        public string DesignPicNo;
        public string StartPile;
        public string EndPile;
        public string StartSpecifiers;
        public string EndSpecifiers;
        public string PerfectDesignPicNo;
        public string PerfectDate;
        public string EngineeringNumber;
    }
}
