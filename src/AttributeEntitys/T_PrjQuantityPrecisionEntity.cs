/*
 * Quantity precision per item unit in T_PrjQuantityPrecision. Save updates and deletes rows by
 * matching ItemUnit.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程量精度(T_PrjQuantityPrecision)
    /// </summary>
    [Serializable]
    public class T_PrjQuantityPrecisionEntity : DataEntityBase
    {
        public string ItemUnit;
        public string QuantityPrecision;
    }
}
