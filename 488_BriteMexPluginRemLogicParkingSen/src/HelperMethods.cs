using System;
using System.Linq;

namespace BriteMex.Plugin.Rem.Logic.ParkingSensor
{
    /// <summary>
    /// Statistics and stimulus spectra for ProbeTubeParking, over the 20 third-octave bands
    /// 125 Hz to 10 kHz (points 1..20 of the 21-point live curve).
    /// </summary>
    public static class HelperMethods
    {
        /// <summary>Normal distribution function with mean mu and standard deviation sigma.</summary>
        public static double CumulativeNormalDistribution(double x, double mu, double sigma)
        {
            double z = (x - mu) / (sigma * Math.Sqrt(2));
            // erf by Abramowitz and Stegun 7.1.26 (error below 1.5e-7)
            double t = 1 / (1 + 0.3275911 * Math.Abs(z));
            double erf = 1 - t * (0.254829592 + t * (-0.284496736 + t * (1.421413741 + t * (-1.453152027 + t * 1.061405429)))) * Math.Exp(-z * z);
            return 0.5 * (1 + Math.Sign(z) * erf);
        }

        /// <summary>Sample standard deviation of values around their mean mu (0 for fewer than 2 values).</summary>
        public static double CalcStandardDeviation(double[] values, double mu)
        {
            return values.Length < 2 ? 0 : Math.Sqrt(values.Sum(v => (v - mu) * (v - mu)) / (values.Length - 1));
        }

        /// <summary>a' * m * b</summary>
        public static double VectorMatrixVectorMultiplication(double[] a, double[,] m, double[] b)
        {
            double sum = 0;
            for (int i = 0; i < a.Length; i++)
                for (int j = 0; j < b.Length; j++)
                    sum += a[i] * m[i, j] * b[j];
            return sum;
        }

        /// <summary>Band levels (dB) of white noise of the given overall level: each band holds its share of the bandwidth.</summary>
        public static double[] GetWhiteNoiseSpectrum(double level)
        {
            double[] f = Enumerable.Range(-9, 20).Select(k => 1000 * Math.Pow(2, k / 3.0)).ToArray();
            double total = f.Sum();
            return f.Select(x => level + 10 * Math.Log10(x / total)).ToArray();
        }

        /// <summary>Band levels (dB) of pink noise of the given overall level: equal in every band.</summary>
        public static double[] GetPinkNoiseSpectrum(double level = 65)
        {
            return Enumerable.Repeat(level - 10 * Math.Log10(20), 20).ToArray();
        }
    }
}
