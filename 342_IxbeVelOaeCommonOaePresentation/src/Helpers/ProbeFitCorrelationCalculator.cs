using System;

namespace IxbeVel.Oae.CommonOaePresentation.Helpers
{
    /// <summary>
    /// Probe fit: how alike the ear canal's response to the stimulus is at the start and at the end
    /// of a test, as a correlation (1: the probe did not move).
    /// </summary>
    public static class ProbeFitCorrelationCalculator
    {
        /// <summary>
        /// The Pearson correlation (-1 to 1) of the two responses over length samples from start;
        /// 0 when either is flat over that range.
        /// </summary>
        public static double GetCorrelation(double[] first, double[] second, int start, int length)
        {
            double meanA = 0, meanB = 0;
            for (int i = start; i < start + length; i++)
            {
                meanA += first[i];
                meanB += second[i];
            }
            meanA /= length;
            meanB /= length;
            double ab = 0, aa = 0, bb = 0;
            for (int i = start; i < start + length; i++)
            {
                double a = first[i] - meanA, b = second[i] - meanB;
                ab += a * b;
                aa += a * a;
                bb += b * b;
            }
            if (aa == 0 || bb == 0)
                return 0;
            return ab / Math.Sqrt(aa * bb);
        }
    }
}
