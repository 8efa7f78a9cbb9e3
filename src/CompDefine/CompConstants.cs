namespace Obvotra.RoadPay.CompDefine
{
    /// <summary>
    /// 计量常量(SQL 中不加引号使用)
    /// </summary>
    public class CompConstants
    {
        /// <summary>期次上限：小于它的期次为已计量的期次</summary>
        public const string csMaxSessionCode = "999";
        /// <summary>未计量，即待申报</summary>
        public const string csNoCompStatus = "0";
        /// <summary>待申报</summary>
        public const string csDeclareStatus = "0";
        /// <summary>待审核</summary>
        public const string csCompAuditStatus = "1";
        /// <summary>退回</summary>
        public const string csReturnCompStatus = "2";
        /// <summary>审核完成</summary>
        public const string csCompFinishedStatus = "3";
    }
}
