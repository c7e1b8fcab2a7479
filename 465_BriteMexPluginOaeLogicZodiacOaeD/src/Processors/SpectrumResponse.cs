/*
 * Holds an averaged magnitude spectrum in pascal with its bin spacing, sample rate and elapsed
 * seconds, where bin k lies at k times FrequencyResolution. SOAEResponse extends it with counts.
 */
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class SpectrumResponse
	{
		public SpectrumResponse(double[] avgSpectrum_Pa, double frequencyResolution, double samplerate, double time_s)
		{
			AvgSpectrum_Pa = avgSpectrum_Pa;
			FrequencyResolution = frequencyResolution;
			Samplerate = samplerate;
			Time_s = time_s;
		}

		public double FrequencyResolution { get; private set; }
		public double Samplerate { get; private set; }
        public double Time_s { get; private set; }

		public double[] AvgSpectrum_Pa { get; private set; }
	}
}
