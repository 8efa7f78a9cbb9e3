namespace Obvotra.RoadPay.AlterationDefine
{
    /// <summary>
    /// 变更状态常量(SQL 中不加引号使用)
    /// </summary>
    public class AltConst
    {
        /// <summary>审核完成(T_Alt.AuditStatus)</summary>
        public const string csFinishedStatus = "9";
        /// <summary>变更完成(T_Alt.AltStatus)</summary>
        public const string csAltFinishedStatus = "2";
        /// <summary>未申报(T_Alt.AltStatus)</summary>
        public const string csNoAltStatus = "0";
    }
}
