/*
 * Price row of a list item per section in T_AttrBillPrice, keyed by CodeNo. Prices and the
 * contract quantity are strings, so Save writes them back as text parameters.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 清单单价(T_AttrBillPrice)
    /// </summary>
    [Serializable]
    public class T_AttrBillPriceEntity : DataEntityBase
    {
        public string CodeNo;
        public string ListNo;
        public string SectNo;
        public string ItemPrice;
        public string TempPrice;
        public string ContractQuantity;
        public string IsInterim;
        public string IsNewPrice;
        public string NewPriceDate;
        public string IsTemp;
        public string OfficialSessionCode;
    }
}
