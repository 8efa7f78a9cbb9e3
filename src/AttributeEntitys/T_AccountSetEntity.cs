/*
 * Maps to table T_AccountSet, whose single column ProjectName is also the key in Save.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 项目帐套(T_AccountSet)
    /// </summary>
    [Serializable]
    public class T_AccountSetEntity : DataEntityBase
    {
        public string ProjectName;
    }
}
