using System;

namespace Obvotra.Share
{
    /// <summary>
    /// 通用判断
    /// </summary>
    public class SysTool
    {
        /// <summary>
        /// null 或数据库空值
        /// </summary>
        public static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>
        /// null 或空字符串
        /// </summary>
        public static bool IsNullString(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
