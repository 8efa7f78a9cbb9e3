/*
 * Measurement rule row in T_PrjPayProp, keyed by AMTPrecision. IsSumAMT is bool, so SetMember
 * converts an integer column to true when it is nonzero.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 计量规则(T_PrjPayProp)
    /// </summary>
    [Serializable]
    public class T_PrjPayPropEntity : DataEntityBase
    {
        public string AMTPrecision;
        public bool IsSumAMT;
        public string DesignPricePer;
        public string BargainPricePer;
        public string ChangePricePer;
        public string AbandonPricePer;
    }
}
