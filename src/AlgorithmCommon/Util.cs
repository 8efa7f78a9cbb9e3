/*
 * Rounding helper for decimal amounts that sends midpoints away from zero.
 */
using System;

namespace Obvotra.AlgorithmCommon
{
    /// <summary>
    /// 算法工具
    /// </summary>
    public class Util
    {
        /// <summary>
        /// 计算
        /// </summary>
        public class Calculate
        {
            /// <summary>
            /// 四舍五入(远离零)到指定小数位
            /// </summary>
            public static decimal Round(decimal value, int decimals)
            {
                // Midpoints go away from zero rather than to even: Round(2.345m, 2) gives 2.35 and
                // Round(-2.5m, 0) gives -3.
                return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            }
        }
    }
}
