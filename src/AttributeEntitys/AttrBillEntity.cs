using System;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 项目台帐清单(T_AttrBill)
    /// </summary>
    [Serializable]
    public class AttrBillEntity : T_AttrBillEntity
    {
    }
}
