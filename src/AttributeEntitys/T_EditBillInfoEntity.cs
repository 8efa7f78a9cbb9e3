/*
 * Record of one bill edit in T_EditBillInfo, keyed by EditID, holding the bill quantities of
 * T_AttrBill alongside the approval fields. Save writes every public field, so an Updated entity
 * with only some fields set stores NULL in all the others.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程量变更历次修改的清单(T_EditBillInfo)
    /// </summary>
    [Serializable]
    public class T_EditBillInfoEntity : DataEntityBase
    {
        public string EditID;
        public string BillItemNo;
        public string ListNo;
        public string SectNo;
        public string SessionCode;
        public string MonitPicket;
        public string PartName;
        public string OrginQuantity;
        public string BargainQuantity;
        public string AdditionalQuantity;
        public string Remarks;
        public string ReadStatus;
        public string ApprovedDate;
        public string ApprovedRegName;
        public string ApprovedUserName;
        public string ApprovedUserID;
    }
}
