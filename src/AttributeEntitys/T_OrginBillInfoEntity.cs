/*
 * Original bill before a quantity alteration, in T_OrginBillInfo, keyed by BillItemNo. Its
 * quantity fields share names with T_AttrBillEntity, so one query row can fill either class.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程量变更的原始清单(T_OrginBillInfo)
    /// </summary>
    [Serializable]
    public class T_OrginBillInfoEntity : DataEntityBase
    {
        public string BillItemNo;
        public string SectNo;
        public string ListNo;
        public string MonitPicket;
        public string PartName;
        public string OrginQuantity;
        public string BargainQuantity;
        public string AdditionalQuantity;
        public string Remarks;
    }
}
