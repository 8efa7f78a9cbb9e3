/*
 * Unlike T_SectContractAMTEntity, ContractAMT here is decimal, so a filled text column must parse
 * as a number.
 */
using System;

namespace Obvotra.RoadPay.Entitys.AttributeEntitys
{
    /// <summary>
    /// 标段其它费用合同金额
    /// </summary>
    [Serializable]
    public class SectContractAMT
    {
        public string SectID;
        public string ChapterID;
        public decimal ContractAMT;
        public string Flag;
    }
}
