/*
 * Fits a polynomial of a given degree to sample points by least squares. FitCurve fills the
 * augmented matrix of the normal equations: entry [i, j] is the sum of x^(i+j) over the first
 * length points, and the last column holds the sum of x^i·y. ComputGauss solves that matrix by
 * Gaussian elimination with partial pivoting, then back substitution. The returned array lists
 * coefficients from the constant term upward, so dimension 1 gives {intercept, slope}.
 */
using System;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 曲线拟合
    /// </summary>
    public static class CurveFit
    {
        /// <summary>
        /// 最小二乘法拟合曲线
        /// </summary>
        public static double[] FitCurve(double[] arrX, double[] arrY, int length, int dimension)
        {
            // One unknown per coefficient, so dimension 2 gives a 3 by 4 matrix.
            int n = dimension + 1;
            double[,] Guass = new double[n, n + 1];

            for (int i = 0; i < n; i++)
            {
                int j;
                for (j = 0; j < n; j++)
                {
                    Guass[i, j] = SumArr(arrX, j + i, length);
                }
                // After the inner loop j equals n, which is the augmented column.
                Guass[i, j] = SumArr(arrX, i, arrY, 1, length);
            }

            return ComputGauss(Guass, n);
        }

        /// <summary>
        /// 求X矩阵里的元素的n次方的和
        /// </summary>
        private static double SumArr(double[] arr, int n, int length)
        {
            double s = 0;
            for (int i = 0; i < length; i++)
            {
                // Counts 0^0 as 1.
                if (arr[i] != 0 || n != 0)
                {
                    s = s + Math.Pow(arr[i], n);
                }
                else
                {
                    s = s + 1;
                }
            }
            return s;
        }

        /// <summary>
        /// 求XY矩阵里的元素乘积和
        /// </summary>
        private static double SumArr(double[] arr1, int n1, double[] arr2, int n2, int length)
        {
            double s = 0;
            for (int i = 0; i < length; i++)
            {
                if ((arr1[i] != 0 || n1 != 0) && (arr2[i] != 0 || n2 != 0))
                {
                    s = s + Math.Pow(arr1[i], n1) * Math.Pow(arr2[i], n2);
                }
                else
                {
                    s = s + 1;
                }
            }
            return s;
        }

        /// <summary>
        /// 高斯消元法
        /// </summary>
        private static double[] ComputGauss(double[,] Guass, int n)
        {
            int i, j, k, r;
            double temp, max, s;
            double[] X = new double[n];

            for (i = 0; i < n; i++)
            {
                X[i] = 0.0;
            }

            for (j = 0; j < n; j++)
            {
                // Picks the row at or below j with the largest absolute value in column j and
                // swaps it up, so elimination never divides by a smaller pivot than it has to.
                max = 0; k = j;
                for (i = j; i < n; i++)
                {
                    if (Math.Abs(Guass[i, j]) > max)
                    {
                        max = Math.Abs(Guass[i, j]);
                        k = i;
                    }
                }

                if (k != j)
                {
                    for (r = j; r < n + 1; r++)
                    {
                        temp = Guass[j, r];
                        Guass[j, r] = Guass[k, r];
                        Guass[k, r] = temp;
                    }
                }

                // An all-zero pivot column means there is no unique solution; X is still all zeros
                // at this point, so zeros come back.
                if (0 == max)
                {
                    return X;
                }

                for (i = j + 1; i < n; i++)
                {
                    // The multiplier is read before the row loop because Guass[i, j] itself is
                    // overwritten when r equals j.
                    s = Guass[i, j];
                    for (r = j; r < n + 1; r++)
                    {
                        Guass[i, r] = Guass[i, r] - Guass[j, r] * s / Guass[j, j];
                    }
                }

            }

            // Back substitution runs from the last row upward, using the coefficients already
            // found for the rows below.
            for (i = n - 1; i >= 0; i--)
            {
                s = 0.0;
                for (j = i + 1; j < n; j++)
                {
                    s += Guass[i, j] * X[j];
                }

                X[i] = (Guass[i, n] - s) / Guass[i, i];
            }

            return X;
        }
    }
}
