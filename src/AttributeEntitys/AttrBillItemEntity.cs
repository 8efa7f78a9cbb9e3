/*
 * Bill quantity detail row. GetTableName maps this class to T_AttrBillItem, and Save uses CodeNo,
 * declared first, as the key.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 清单工程量明细(T_AttrBillItem)
    /// </summary>
    [Serializable]
    public class AttrBillItemEntity : DataEntityBase
    {
        public string CodeNo;
        public string BillItemNo;
        public string Quantity;
        public string ItemType;
    }
}
