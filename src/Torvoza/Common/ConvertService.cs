/*
 * Converts loosely typed values, such as DataRow cells, to text or integers, treating null and
 * DBNull as empty.
 */
using System;

namespace Torvoza.Common
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class ConvertService
    {
        /// <summary>
        /// 转成整数，空值或不是数字时为 0
        /// </summary>
        public static int ConvertToInt(object value)
        {
            int result;
            // A failed parse leaves result at 0, so " 12" gives 12, and "1.5" or "abc" give 0.
            int.TryParse(ConvertToString(value).Trim(), out result);
            return result;
        }

        /// <summary>
        /// 转成字符串，空值为 ""
        /// </summary>
        public static string ConvertToString(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }
}
