/*
 * Standard bill row in T_StandardBill, keyed by ListNo. It carries the same six column names as
 * T_SysPrjListEntity, so one row can fill either class.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 工程标准清单(T_StandardBill)
    /// </summary>
    [Serializable]
    public class T_StandardBillEntity : DataEntityBase
    {
        public string ListNo;
        public string ParentNo;
        public string ListCode;
        public string ListName;
        public string ItemUnit;
        public string ChapterNo;
    }
}
