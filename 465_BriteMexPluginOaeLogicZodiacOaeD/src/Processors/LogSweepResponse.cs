/*
 * Carries one log-sweep result: the scaled transfer function H, per-bin pascal magnitudes, the
 * SPL-per-dBFS curve, the time-domain response, volume, counts and elapsed time. LogSweepProcessor
 * passes its pascal magnitudes as fft_Pa. It passes its per-bin dB values of the latest frame
 * relative to the average as deviation_dB.
 */
using System;
using System.Linq;
using System.Numerics;

using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing;

using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
 	public class LogSweepResponse
    {
		public LogSweepResponse(bool spk1, Complex[] h, double[] fft_Pa, double[] p_dBSPL_per_dBFS, double[] deviation_dB, double fres, double[] impulse_Pa, double samplerate, int accepted, int rejected, double time, double volume)
		{
			H = h;
			Fft_Pa = fft_Pa;
			P_dBSPL_per_dBFS = p_dBSPL_per_dBFS;
			Deviation_dB = deviation_dB;
			FrequencyResolution = fres;
			NofAccepted = accepted;
			NofRejected = rejected;
			Time = time;
			Impulse_Pa = impulse_Pa;
			Samplerate = samplerate;
			Volume = volume;
            Spk1 = spk1;
		}

		public bool Spk1 { get; private set; }

		public Complex[] H { get; private set; }
		public double[] P_dBSPL_per_dBFS { get; private set; }
		public double[] Fft_Pa { get; private set; }
		public double FrequencyResolution { get; private set; }
		public double Samplerate { get; private set; }
		public double Volume { get; private set; }

		public int NofAccepted { get; private set; }
		public int NofRejected { get; private set; }
		public double Time { get; private set; }

		public double[] Impulse_Pa { get; private set; }
		public double[] Deviation_dB { get; private set; }

		/// <summary>
		/// Mean of absolute deviations between the bins nearest f0 and f1, using
		/// half-away-from-zero rounding, so positive and negative deviations don't cancel. For 1000
		/// to 4000 Hz at 10 Hz resolution, the range runs from bin 100 to bin 400.
		/// </summary>
		public double AvgDeviation_dB(double f0, double f1)
        {
			var list = Deviation_dB.Select(d => Math.Abs(d)).ToList();
			var stat = list.MakeStatistics((f0 / FrequencyResolution).RoundToInt(System.MidpointRounding.AwayFromZero), (f1 / FrequencyResolution).RoundToInt(System.MidpointRounding.AwayFromZero));
			return stat.Avg;
        }
    }
}
