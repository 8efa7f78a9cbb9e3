/*
 * Cost breakdown part row in T_AttrPart, keyed by PartNo. An update rewrites SectNo, ParentNo and
 * OrderNo together.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 成本分解分部(T_AttrPart)
    /// </summary>
    [Serializable]
    public class T_AttrPartEntity : DataEntityBase
    {
        public string PartNo;
        public string SectNo;
        public string ParentNo;
        public string OrderNo;
    }
}
