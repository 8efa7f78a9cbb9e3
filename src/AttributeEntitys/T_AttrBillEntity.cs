/*
 * Ledger bill row for table T_AttrBill, keyed in Save by BillItemNo, which is declared first.
 * Quantities, piles and dates are all strings, so any arithmetic must parse them first.
 * AttrBillEntity derives from this class, and because GetTableName strips Entity and keeps a T_
 * prefix, it maps to the same table T_AttrBill.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 台帐清单(T_AttrBill)
    /// </summary>
    [Serializable]
    public class T_AttrBillEntity : DataEntityBase
    {
        public string BillItemNo;
        public string SectNo;
        public string PartNo;
        public string ListNo;
        public string ParentID;
        public string StdItemCode;
        public string SysPartNo;
        public string PartName;
        public string MonitPicket;
        public string OrginQuantity;
        public string BargainQuantity;
        public string AdditionalQuantity;
        public string DesignQuantity;
        public string ReadStatus;
        public string Remarks;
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
