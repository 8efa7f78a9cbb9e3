/*
 * Table form of SectContractAMT for T_SectContractAMT, keyed by SectID. Here ContractAMT is text
 * rather than decimal, both when read and when saved.
 */
using System;

using Obvotra.Services.DataServices;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 标段其它费用合同金额(T_SectContractAMT)
    /// </summary>
    [Serializable]
    public class T_SectContractAMTEntity : DataEntityBase
    {
        public string SectID;
        public string ChapterID;
        public string ContractAMT;
        public string Flag;
    }
}
