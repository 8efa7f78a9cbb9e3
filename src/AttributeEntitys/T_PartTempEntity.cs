/*
 * Standard material row in T_PartTemp whose single column, PartTempNo, is also its key.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 标准材料(T_PartTemp)
    /// </summary>
    [Serializable]
    public class T_PartTempEntity : DataEntityBase
    {
        public string PartTempNo;
    }
}
