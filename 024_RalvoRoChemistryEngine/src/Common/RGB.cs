/*
 * Holds a colour as three int channels with no range limits. FromString reads the first six
 * characters as hex pairs, so "FF8000" gives (255, 128, 0), and extra characters are ignored. Text
 * that is empty, shorter than six characters or not hex, as with a leading '#', gives (0, 0, 0),
 * and the non-hex case also logs an error. ToString writes the channels back as two-digit
 * uppercase hex.
 */
using System;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 自定义三通道色彩结构体
    /// </summary>
    internal struct RGB
    {
        public int R;
        public int G;
        public int B;

        public RGB(int R, int G, int B)
        {
            this.R = R;
            this.G = G;
            this.B = B;
        }

        /// <summary>
        /// 反序列化函数，字符串转换成颜色结构体
        /// </summary>
        /// <param name="strColor">字符串</param>
        /// <memo>字符串为16进制颜色</memo>
        public static RGB FromString(string strColor)
        {
            if (string.IsNullOrEmpty(strColor) || strColor.Length < 6)
            {
                return default(RGB);
            }

            try
            {
                return new RGB()
                {
                    R = Convert.ToInt32(strColor.Substring(0, 2), 16),
                    G = Convert.ToInt32(strColor.Substring(2, 2), 16),
                    B = Convert.ToInt32(strColor.Substring(4, 2), 16),
                };
            }
            catch
            {
                Logger.LogError("Convert to RGB is failed : {0}.", strColor);
                return default(RGB);
            }
        }

        public override string ToString()
        {
            return $"{this.R:X2}{this.G:X2}{this.B:X2}";
        }

        public static RGB Lerp(RGB a, RGB b, double t)
        {
            // Channel arithmetic runs on ints and the scaling truncates toward zero: from (0, 0,
            // 0) to (255, 255, 255) at t = 0.5 gives (127, 127, 127).
            return a + (b - a) * t;
        }

        public static RGB operator +(RGB lhs, RGB rhs)
        {
            return new RGB(lhs.R + rhs.R, lhs.G + rhs.G, lhs.B + rhs.B);
        }

        public static RGB operator -(RGB lhs, RGB rhs)
        {
            return new RGB(lhs.R - rhs.R, lhs.G - rhs.G, lhs.B - rhs.B);
        }

        public static RGB operator *(RGB lhs, double rhs)
        {
            return new RGB((int)(lhs.R * rhs), (int)(lhs.G * rhs), (int)(lhs.B * rhs));
        }

        public static RGB operator *(double lhs, RGB rhs)
        {
            return rhs * lhs;
        }
    }
}
