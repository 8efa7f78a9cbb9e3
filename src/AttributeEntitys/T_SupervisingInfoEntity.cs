/*
 * Supervision info row in T_SupervisingInfo whose only column, SectID, is also the key.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 标段监理信息(T_SupervisingInfo)
    /// </summary>
    [Serializable]
    public class T_SupervisingInfoEntity : DataEntityBase
    {
        public string SectID;
    }
}
