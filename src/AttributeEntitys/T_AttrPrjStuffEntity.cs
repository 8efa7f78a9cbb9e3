/*
 * Section material row in T_AttrPrjStuff. Save keys on StuffNo, so an update rewrites only SectNo.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 标段定额物资(T_AttrPrjStuff)
    /// </summary>
    [Serializable]
    public class T_AttrPrjStuffEntity : DataEntityBase
    {
        public string StuffNo;
        public string SectNo;
    }
}
