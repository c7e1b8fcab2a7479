/*
 * Static helpers on complex matrices stored as Complex[row, column] and on Complex[] vectors:
 * conjugate transpose, a closed-form 2x2 inverse, matrix and matrix-vector products, and text
 * output. Sizes are read as GetUpperBound + 1 per dimension. Each operation allocates a new result
 * array and leaves its inputs untouched.
 */
namespace NorsaVel.NumLib.Matrix
{
    using System;
    using System.Numerics;
    using System.Text;

    public static class CMatrix
    {
        /// <summary>
        /// An n-by-m input gives an m-by-n result, with element (i, j) moved to (j, i) and
        /// conjugated.
        /// </summary>
        public static Complex[,] ConjugateTranspose(Complex[,] A)
        {
            int n = A.GetUpperBound(0) + 1;
            int m = A.GetUpperBound(1) + 1;

            var res = new Complex[m, n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    res[j, i] = Complex.Conjugate(A[i, j]);
                }
            }

            return res;
        }

        /// <summary>
        /// Swaps the diagonal, negates the off-diagonal and divides by the determinant; for [[1,
        /// 2], [3, 4]] the determinant is -2, giving [[-2, 1], [1.5, -0.5]].
        /// </summary>
        public static Complex[,] Inverse(Complex[,] A)
        {
            int n1 = A.GetUpperBound(0) + 1;
            int n2 = A.GetUpperBound(1) + 1;
            if (n1 != 2 || n2 != 2)
            {
                throw new System.ArgumentException($"Inverse only works for 2x2");
            }

            var res = new Complex[n1, n2];
            Complex det = A[0, 0] * A[1, 1] - A[0, 1] * A[1, 0];

            res[0, 0] = A[1, 1] / det;
            res[0, 1] = -A[0, 1] / det;
            res[1, 0] = -A[1, 0] / det;
            res[1, 1] = A[0, 0] / det;
            return (res);
        }

        /// <summary>
        /// Accepts only an n-by-m A with an m-by-n B, otherwise throws ArgumentException; each
        /// result entry is the row of A times the column of B, summed over k.
        /// </summary>
        public static Complex[,] Multiply(Complex[,] A, Complex[,] B)
        {
            int n1 = A.GetUpperBound(0) + 1, n2 = A.GetUpperBound(1) + 1, n3 = B.GetUpperBound(0) + 1, n4 = B.GetUpperBound(1) + 1;
            if ((n1 != n4) || (n2 != n3))
            {
                throw new System.ArgumentException($"Matrix dimensions do not match");
            }

            var res = new Complex[n1, n4];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n4; j++)
                {
                    Complex t = 0;
                    for (int k = 0; k < n2; k++)
                    {
                        t += A[i, k] * B[k, j];
                    }
                    res[i, j] = t;
                }
            }
            return (res);
        }

        /// <summary>
        /// Result entry i is the sum over j of A[i, j] * x[j]; x must have as many elements as A
        /// has columns, and the result has one entry per row.
        /// </summary>
        public static Complex[] MultiplyVector(Complex[,] A, Complex[] x)
        {
            int n1 = A.GetUpperBound(0) + 1, n2 = A.GetUpperBound(1) + 1, n3 = x.Length;
            if (n2 != n3)
            {
                throw new System.ArgumentException("Matrix dimension does not match");
            }

            var res = new Complex[n1];
            for (int i = 0; i < n1; i++)
            {
                Complex t = 0;
                for (int j = 0; j < n2; j++)
                {
                    t += A[i, j] * x[j];
                }
                res[i] = t;
            }
            return (res);
        }

        /// <summary>
        /// Print the matrix.
        /// </summary>
        /// <param name="A">Matrix to print.</param>
        /// <returns>String with the matrix.</returns>
        public static string ToString(Complex[,] A)
        {
            // Writes one matrix row per line, each entry followed by "; ", using Complex's default
            // text form.
            var s = new StringBuilder();
            int n1 = A.GetUpperBound(0) + 1, n2 = A.GetUpperBound(1) + 1;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    s.Append(A[i, j] + "; ");
                }
                s.AppendLine();
            }
            return s.ToString();
        }

        /// <summary>
        /// Print the input vector.
        /// </summary>
        /// <param name="x">Vector to print.</param>
        /// <returns>String with the vector.</returns>
        public static string VectorToString(Complex[] x)
        {
            // Writes one element per line.
            var s = new StringBuilder();
            for (int i = 0; i < x.Length; i++)
            {
                s.AppendLine(x[i].ToString());
            }
            return s.ToString();
        }
    }
}
