/*
 * Formats a float for display, adding two decimals only when the value has a fractional part.
 */
using UnityEngine;

namespace MeldeLor.UI
{
    class NumberFormat
    {
        /// <summary>
        /// 格式化,如果是浮点，强制保留2位小数，如果是整数，原样输出
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Format(float value)
        {
            string format = string.Empty;
            // The (int) cast truncates toward zero, so 3.0f keeps the empty format and prints "3",
            // while 2.5f gets "F2" and prints 2.50 with two decimals.
            if (Mathf.Abs(value - (int)value) > Mathf.Epsilon) format = "F2";
            return value.ToString(format);
        }
    }
}
