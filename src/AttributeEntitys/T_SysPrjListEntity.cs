/*
 * Project bill list row in T_SysPrjList, keyed by ListNo. The example program prints its
 * ChapterNo, ListCode, ListName and ItemUnit.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程量清单(T_SysPrjList)
    /// </summary>
    [Serializable]
    public class T_SysPrjListEntity : DataEntityBase
    {
        public string ListNo;
        public string ParentNo;
        public string ChapterNo;
        public string ListCode;
        public string ListName;
        public string ItemUnit;
    }
}
