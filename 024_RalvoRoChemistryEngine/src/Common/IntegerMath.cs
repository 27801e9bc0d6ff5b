/*
 * Computes the least common multiple and greatest common divisor of an int array by folding the
 * private long helpers pairwise over its items. GCD runs Euclid's algorithm on absolute values and
 * throws ArgumentOutOfRangeException for a zero input, so a zero among two or more items throws.
 * LCM divides by GCD before multiplying and throws OverflowException past the long range. Both
 * helpers log through Unity's Debug before rethrowing.
 */
using System;
using UnityEngine;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 正整数运算
    /// </summary>
    internal static class IntegerMath
    {
        /// <summary>
        /// 最小公倍数
        /// </summary>
        public static int FindLCM(int[] values)
        {
            // An empty array gives 0.
            if (values.Length == 0)
            {
                return 0;
            }

            if (values.Length == 1)
            {
                // A single item is returned unchanged, without the zero check or sign removal the
                // helpers apply.
                return values[0];
            }

            int lcm = values[0];
            for (int i = 1; i < values.Length; ++i)
            {
                int value = values[i];
                // {4, 6, 10} folds as LCM(4, 6) = 12, then LCM(12, 10) = 60.
                lcm = (int)LCM(lcm, value);
            }

            return lcm;
        }

        /// <summary>
        /// 最大公约数
        /// </summary>
        public static int FindGCD(int[] values)
        {
            if (values.Length == 0)
            {
                return 0;
            }

            if (values.Length == 1)
            {
                return values[0];
            }

            int gcd = values[0];
            for (int i = 1; i < values.Length; ++i)
            {
                int value = values[i];
                // {12, 18, 8} folds as GCD(12, 18) = 6, then GCD(6, 8) = 2.
                gcd = (int)GCD(gcd, value);
            }

            return gcd;
        }

        /*------------------------------------------------------------------------*/

        /// <summary>
        /// 返回最大公约数
        /// </summary>
        /// <param name="Value1">变量</param>
        /// <param name="Value2">变量</param>
        private static long GCD(long Value1, long Value2)
        {
            long Dividend;                                      // 被除数
            long Divisor;                                       // 除数
            long Temp = 1;                                      // 临时变量，欧几里德算法需要用到

            try
            {
                if (Value1 == 0 || Value2 == 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                // 正数处理
                Dividend = Math.Abs(Value1);
                Divisor = Math.Abs(Value2);

                // 特别判断参数相同，余数一定为零情况
                if (Dividend == Divisor)
                {
                    return Dividend;
                }
                else
                {
                    // 特别判断一种情况可以减少计算，同时避免下列判断造成的误算(例如:3与12)
                    // 如果被除数大于除数并且能整除
                    if (Dividend > Divisor)
                    {
                        // When one magnitude divides the other, the smaller is the answer; 12 and
                        // 3 give 3.
                        if (Dividend % Divisor == 0)
                        {
                            return Divisor;
                        }
                        // 如果除数大于被除数并且能整除。例如:Test(12和3)返回3
                    }
                    else
                    {
                        if (Divisor % Dividend == 0)
                        {
                            return Dividend;
                        }
                    }
                }
                // 余数不等于0时操作
                while (Divisor != 0)
                {
                    // Euclid's step: for 18 and 12 the pairs go (18, 12), (12, 6), (6, 0), and
                    // Temp ends at 6, the last nonzero divisor.
                    Temp = Divisor;                             // 临时变量赋值
                    Divisor = Dividend % Divisor;               // 求余数
                    Dividend = Temp;                            // 交换被除数和除数
                }
                return Temp; // 返回Temp

            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[IntegerMath] exception: {0}.", ex.Message);

                // A bare throw keeps the original stack trace.
                throw;
            }

        }

        /// <summary>
        /// 返回最小公倍数
        /// </summary>
        /// <param name="Value1">长整数变量</param>
        /// <param name="Value2">长整数变量</param>
        private static long LCM(long Value1, long Value2)
        {
            try
            {
                // 正数处理
                long A = Math.Abs(Value1);
                // Dividing before multiplying keeps the intermediate small: 4 and 6 give 4 / 2 * 6
                // = 12.
                long B = Math.Abs(Value2);

                // 公式:最小公倍数=(A*B)÷最大公约数
                return checked((A / GCD(A, B)) * B);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[IntegerMath] exception: {0}.", ex.Message);

                throw;
            }
        }
    }
}
