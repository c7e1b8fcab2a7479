/*
 * Averages the spectrum of recordings made with silent stimuli, for spontaneous emissions. Each
 * frame is flat-top windowed, turned into a calibrated magnitude spectrum and tapered off below
 * 550 Hz. It is accepted only if its total level is under RejectLevel_dB. Accepted frames add
 * their squared magnitudes to _avgSq_Pa, and each response holds the root of the mean, so power is
 * averaged and phase is ignored. Rejected frames only raise the counter and produce no callback.
 * The response type and a setup holding a period also live here.
 */
using System;
using System.Linq;

using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing;
using NorsaVel.SignalProcessing.Signals;

using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
        internal class SOAEProcessor : ProcessorBase<SOAEResponse>
        {
		private readonly double _frequencyResolution;
		private readonly ITimeWindow _timewindow;
		private readonly double[] _avgSq_Pa;

		public SOAEProcessor(double samplerate, int period, ProbeCalibrator probecal, Action<SOAEResponse> handleData, double rejectLevel_dB) : base(samplerate, period, probecal, handleData)
		{
			RejectLevel_dB = rejectLevel_dB;

			_frequencyResolution = Samplerate / Period_n;
			// One slot per bin up to Nyquist: 4096 samples give 2049 bins.
			_avgSq_Pa = new double[Period_n / 2 + 1];

			SetSignals(new SilenceSignal(), new SilenceSignal(), 4096);

			_timewindow = new FlatTopTimeWindow(Period_n) { CorrectForRms = false };
		}

		private bool AcceptFrame(double[] fftnow_Pa)
		{
			// Root-sum-square over all bins after the high-pass is taken as the frame level; only
			// a level strictly below the limit is accepted.
			var level = Functions.PaTo_dBSPL(ListAlgorithms.RSS(fftnow_Pa), -1e100);
			var accept = level < RejectLevel_dB;
			Logging.Instance.WriteVerbose("SOAEProcessor.AcceptFrame RSS [dB]: ", level.ToString("F1"), accept ? " Accepted" : " REJECTED");
			return accept;
		}

		/// <summary>
		/// Bins at or below start minus length are zeroed, and bins up to start rise along a raised
		/// cosine from 0 to 1. At 10 Hz bins, start 55 and length 45 zero bins up to 10, taper bins
		/// 11 to 54 and leave bin 55 upward unchanged.
		/// </summary>
		public static void HighPassFrequencies(System.Collections.Generic.IList<double> magnitude, double start, double length) // Frequency bands
		{
			var stop = start - length;
			var omega = System.Math.PI / length;

			for (int i = 0; i < magnitude.Count; ++i)
			{
				if (i <= stop)
					magnitude[i] = 0;
				else if (i < start)
					magnitude[i] *= 0.5 + 0.5 * System.Math.Cos((start - i) * omega);
			}
		}

		public override void ProcessFrame(double[] now)
		{
			Logging.Instance.WriteVerbose("SpectrumProcessor.ProcessFrame(", now.Length.ToString(), ") Started ...");

			var fftnow_Pa = Transform.FFTMagnitude<double>(now, true, _timewindow);
			fftnow_Pa.ApplyFunctionOn((k, v) => v * Probecal.Microphone_FS_To_Pa(_frequencyResolution * k));
			HighPassFrequencies(fftnow_Pa, 550.0 / _frequencyResolution, 450.0 / _frequencyResolution);

			if (AcceptFrame(fftnow_Pa))
			{
				AcceptedCount++;

				_avgSq_Pa.ApplyFunctionOn((i, v) => v + Functions.Square(fftnow_Pa[i]));
				// Root of the mean power; after 4 accepted frames each bin is the square root of
				// its summed squares divided by 4.
				var avg = _avgSq_Pa.Select(v => System.Math.Sqrt(v / AcceptedCount)).ToArray();
				HandleData?.Invoke(new SOAEResponse(avg, _frequencyResolution, Samplerate, 1e-3 * Timer.ElapsedMilliseconds, AcceptedCount, RejectedCount));
			}
			else
				RejectedCount++;

			Logging.Instance.WriteVerbose("SOAEProcessor.ProcessFrame(", now.Length.ToString(), ") Done");
		}
	}

	/// <summary>
	/// Averaged spectrum plus the accept and reject counts at the time it was produced.
	/// </summary>
	public class SOAEResponse : SpectrumResponse
	{
		public SOAEResponse(double[] avgSpectrum_Pa, double frequencyResolution, double samplerate, double time_s, int accepted, int rejected)
			: base(avgSpectrum_Pa, frequencyResolution, samplerate, time_s)
		{
			AcceptedCount = accepted;
			RejectedCount = rejected;
		}

		public int AcceptedCount { get; private set; }
		public int RejectedCount { get; private set; }
	}

	public class SOAESetup
	{
		public SOAESetup()
		{
		}

		public double Period_s { get; set; }
	}
}
