/*
 * Solves equations in one unknown δ whose coefficients are built from a, b, c, d and k.
 * CalDeltaBaseKc_1 is linear. CalDeltaBaseKc_2 and CalDeltaBaseKc_3 are quadratics: they return
 * null with no real root, one root for a zero discriminant, or two roots with the +√ root first.
 * CalDeltaBaseKc_4 and CalDeltaBaseKc_5 are cubics solved by Cardano's method, shifting to a
 * depressed cubic and back, and each returns one value.
 */
using System;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 多项式工具
    /// </summary>
    /// <memo>
    /// 计算爬升量（delta）
    /// 例如：f(delta)=g(k)=v/delta
    /// </memo>
    internal static class Polynomial
    {
        /// <summary>
        /// 计算二次多项式的爬升量
        /// </summary>
        /// <param name="a">常数项</param>
        /// <param name="c">爬升量系数</param>
        /// <param name="k">特定条件下的斜率</param>
        public static double CalDeltaBaseKc_1(double a, double c, double k)
        {
            /*
             * 因为k的值不会太大，否则就会造成过补偿，结果不切实际
            */
            return (k * a - c) / (1 + k);
        }

        /// <summary>
        /// 计算二次多项式的爬升量
        /// </summary>
        /// <param name="a">常数项</param>
        /// <param name="c">爬升量系数</param>
        /// <param name="k">特定条件下的斜率</param>
        public static double[] CalDeltaBaseKc_2(double a, double c, double k)
        {
            // Coefficients of 4k·δ² − (4ka + 1)·δ + (a² − c) = 0; k = 0 makes A zero and the
            // divisions below non-finite.
            double A = 4 * k;
            double B = -(4 * k * a + 1);
            double C = a * a - c;

            double delt = B * B - 4 * A * C;
            if (delt < 0)
            {
                return null;
            }
            else if (delt == 0)
            {
                return new double[] { -B / (2 * A) };
            }
            else
            {
                return new double[] { (-B + Math.Sqrt(delt)) / (2 * A),
                    (-B - Math.Sqrt(delt)) / (2 * A)
                };
            }
        }

        /// <summary>
        /// 计算二次多项式的爬升量
        /// </summary>
        /// <param name="a">常数项</param>
        /// <param name="c">爬升量系数</param>
        /// <param name="k">特定条件下的斜率</param>
        public static double[] CalDeltaBaseKc_3(double a, double c, double d, double k)
        {
            // Monic quadratic δ² + (c + d + k)·δ + (cd − ka) = 0, the same as (δ + c)(δ + d) = k(a
            // − δ).
            double A = c + d + k;
            double B = c * d - k * a;

            double delt = A * A - 4 * B;
            if (delt < 0)
            {
                return null;
            }
            else if (delt == 0)
            {
                return new double[] { -A / 2 };
            }
            else
            {
                return new double[] { (-A + Math.Sqrt(delt)) / 2, (-A - Math.Sqrt(delt)) / 2 };
            }
        }

        /// <summary>
        /// 计算二次多项式的爬升量
        /// </summary>
        /// <param name="a">常数项</param>
        /// <param name="c">爬升量系数</param>
        /// <param name="k">特定条件下的斜率</param>
        public static double CalDeltaBaseKc_4(double a, double c, double k)
        {
            // Coefficients of 27δ³ + 27c·δ² + 9kc²·δ + (c³ − ka) = 0.
            int n = 27;
            double b = 27 * c;          // 27c
            double d = 9 * k * c * c;   // 9kc^2
            double e = c * c * c - k * a;// c^3 - ka

            // Substituting δ = t − b/(3n) removes the square term, leaving t³ + p·t + q = 0.
            double p = (3 * n * d - b * b) / (3 * n * n);
            double q = (27 * n * n * e - 9 * n * b * d + 2 * b * b * b) / (27 * n * n * n);

            double h = q / 2 * (q / 2) + p / 3 * (p / 3) * (p / 3);

            double s = 0;
            if (h <= 0)
            {
                s = 2 * Cbrt(-q / 2);
            }
            else
            {
                // When h is positive, the depressed cubic has one real root, the sum of the two
                // cube roots.
                s = Cbrt(-q / 2 + Math.Sqrt(h)) + Cbrt(-q / 2 - Math.Sqrt(h));
            }

            // Here b/(3n) = 27c/81 = c/3, which undoes the shift.
            return s - b / (3 * n);
        }

        /// <summary>
        /// 计算二次多项式的爬升量
        /// </summary>
        /// <param name="a">常数项</param>
        /// <param name="c">爬升量系数</param>
        /// <param name="k">特定条件下的斜率</param>
        public static double CalDeltaBaseKc_5(double a, double b, double c, double k)
        {
            // Coefficients of 9k·δ³ − k(9a + 6b)·δ² + (6kab + kb² + 1)·δ + (c − kab²) = 0; k = 0
            // makes A zero and the result non-finite.
            double A = 9 * k;
            double B = -k * (9 * a + 6 * b);
            double C = 6 * k * a * b + k * b * b + 1;
            double D = c - k * a * b * b;

            double p = (3 * A * C - B * B) / (3 * A * A);
            double q = (27 * A * A * D - 9 * A * B * C + 2 * B * B * B) / (27 * A * A * A);

            double h = q / 2 * (q / 2) + p / 3 * (p / 3) * (p / 3);

            double s = 0;
            if (h <= 0)
            {
                s = 2 * Cbrt(-q / 2);
            }
            else
            {
                s = Cbrt(-q / 2 + Math.Sqrt(h)) + Cbrt(-q / 2 - Math.Sqrt(h));
            }

            return s - B / (3 * A);
        }

        private static double Cbrt(double x)
        {
            // Math.Pow gives NaN for a negative base with a fractional exponent, so the sign is
            // taken out first: Cbrt(−8) is about −2.
            return x < 0 ? -Math.Pow(-x, 1.0 / 3) : Math.Pow(x, 1.0 / 3);
        }

    }
}
