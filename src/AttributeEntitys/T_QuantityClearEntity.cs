/*
 * Quantity clearing detail in T_QuantityClear, keyed by QCID. It shares the ClearID column with
 * T_QuantityClearMainEntity, where that column is the key.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程量清理(T_QuantityClear)
    /// </summary>
    [Serializable]
    public class T_QuantityClearEntity : DataEntityBase
    {
        public string QCID;
        public string ClearID;
        public string SectNo;
        public string BillItemNo;
        public string Quantity;
    }
}
