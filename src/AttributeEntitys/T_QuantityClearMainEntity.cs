/*
 * Clearing header in T_QuantityClearMain, keyed by ClearID. An update rewrites SectNo and OrderNo
 * together.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程量清理主表(T_QuantityClearMain)
    /// </summary>
    [Serializable]
    public class T_QuantityClearMainEntity : DataEntityBase
    {
        public string ClearID;
        public string SectNo;
        public string OrderNo;
    }
}
