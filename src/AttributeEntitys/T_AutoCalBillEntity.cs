/*
 * Auto-calculation setting in T_AutoCalBill, keyed in Save by ListNo. CalPer stays text exactly as
 * read.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 零星工程量自动计算设置(T_AutoCalBill)
    /// </summary>
    [Serializable]
    public class T_AutoCalBillEntity : DataEntityBase
    {
        public string ListNo;
        public string SectNo;
        public string CalPer;
    }
}
