using System.Collections.Generic;
using IxbeVel.Oae.TeSeModel.Interface;

namespace IxbeVel.Oae.CommonOaePresentation
{
    /// <summary>
    /// Finds the spontaneous emissions (SOAE) of a test: local maxima of the signal spectrum that
    /// stand at least the criterion above the noise spectrum at their frequency.
    /// </summary>
    public static class SoaePeaksCalculator
    {
        private const double DefaultCriterionDb = 10;

        public static List<SoaePeak> GetSoaePeaks(TeSeTest test, double? criterionDb)
        {
            double criterion = criterionDb ?? DefaultCriterionDb;
            var peaks = new List<SoaePeak>();
            double[] signal = test.SignalSpectrum;
            double[] noise = test.NoiseSpectrum;
            if (signal == null || noise == null)
                return peaks;
            int n = System.Math.Min(signal.Length, noise.Length);
            for (int i = 1; i < n - 1; i++)
            {
                if (signal[i] < signal[i - 1] || signal[i] < signal[i + 1])
                    continue;
                double snr = signal[i] - noise[i];
                if (snr >= criterion)
                    peaks.Add(new SoaePeak(i * test.FrequencyResolution, signal[i], noise[i], snr));
            }
            return peaks;
        }
    }
}
