/*
 * Progress row in T_AttrProgress, keyed by CodeNo. Year, month and progress are strings, so a
 * numeric column arrives as invariant-culture text.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程进度(T_AttrProgress)
    /// </summary>
    [Serializable]
    public class T_AttrProgressEntity : DataEntityBase
    {
        public string CodeNo;
        public string SectNo;
        public string CompYear;
        public string CompMonth;
        public string Progress;
    }
}
