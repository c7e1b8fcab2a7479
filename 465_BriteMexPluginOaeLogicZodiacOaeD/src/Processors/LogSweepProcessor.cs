/*
 * Measures the probe's acoustic transfer function with an equalized logarithmic sweep. The
 * constructor builds one sweep per speaker, each reshaped in the frequency domain by that
 * speaker's calibration. It keeps the spectrum of the chosen speaker's sweep as the reference _X.
 * ProcessFrame keeps a sliding window of recent frames and averages them, then divides the
 * averaged spectrum by _X. It band-limits and time-gates the result, then scales it to pascal and
 * by a drive-level factor. For speaker 1 it also derives a volume at 225 Hz, checked against the
 * admittance at 1000 Hz, before handing everything to HandleData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing;
using NorsaVel.SignalProcessing.Signals;

using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
	public class LogSweepProcessor : ProcessorBase<LogSweepResponse>
	{
		private double[] _sum = null;
		/// <summary>
		/// Sliding window of the latest raw frames; the oldest are dropped once more than
		/// _numberOfAverageFrames are held.
		/// </summary>
		private List<double[]> _frames = null;
		private double[] _avg;

		private readonly double _frequencyResolution;
		private readonly int _numberOfAverageFrames;
		/// <summary>
		/// Spectrum of the played sweep, used as the bin-by-bin divisor in deconvolution.
		/// </summary>
		private readonly Complex[] _X;
		private readonly bool _spk1;
		private readonly MemorySignal _eqLogSweepSignal;

		public LogSweepProcessor(bool spk1, double samplerate, int period, ProbeCalibrator probecal, Action<LogSweepResponse> handleData, int numberOfAverageFrames) : base(samplerate, period, probecal, handleData)
		{
			_frames = new List<double[]>();
			_sum = new double[period];
			_avg = new double[period];
			_frequencyResolution = Samplerate / Period_n;
			_spk1 = spk1;

			// Both speaker slots get an equalized sweep, but only the one selected by spk1 becomes
			// the reference.
			SetSignal(CreateEqLogSweepSignal(true, samplerate, Period_n, Probecal), true);
			SetSignal(CreateEqLogSweepSignal(false, samplerate, Period_n, Probecal), false);

			_eqLogSweepSignal = (_spk1 ? Signal1 : Signal2);
			_X = _eqLogSweepSignal.Memory.FFT(false);

			_numberOfAverageFrames = numberOfAverageFrames;
		}

		private static MemorySignal CreateEqLogSweepSignal(bool spk1, double samplerate, int period, ProbeCalibrator probecal)
		{
			var fres = samplerate / period;

			var logsweepSignal = new MemorySignal(new LogSweepSignal(100.0, 12000.0, samplerate, period, 50, 50), period);
			var tukeySignal = new TukeyTimeWindow(logsweepSignal.Memory.Length, 0.05);
			var x = logsweepSignal.Memory.FFT(true, 0, tukeySignal);

			for (int i = 0; i < x.Length; i++)
			{
				var frequency = i * fres;
				// Gain is the difference between the speaker's dBSPL-to-dBFS value here and at 1
				// kHz, capped at 30 dB. If that difference is 12 dB at 8 kHz, those bins are
				// raised 12 dB.
				var eq_dB = Math.Min(probecal.Spk_dBSPL_To_dBFS(frequency, spk1) - probecal.Spk_dBSPL_To_dBFS(1000.0, spk1), 30.0);
				x[i] *= Functions.dBToAmp(eq_dB);
			}

			logsweepSignal.Memory = Transform.FFTI(x, false, logsweepSignal.Memory.Length);
			// Equalization changes the peak, so the sweep is rescaled afterwards.
			logsweepSignal.Memory.NormalizeMaxAmplitude();

			return logsweepSignal;
		}

		public double CrestFactor1_dB
		{
			get
			{
				var stat = Signal1.Memory.MakeStatistics();
				// Peak over RMS in dB; a silent signal with RMS 0 gives NaN instead of dividing by
				// zero.
				return stat.RMS == 0 ? double.NaN : Functions.AmpTo_dB(stat.MaxAbs / stat.RMS, -1e100);
			}
		}

		public double CrestFactor2_dB
		{
			get
			{
				var stat = Signal2.Memory.MakeStatistics();
				return stat.RMS == 0 ? double.NaN : Functions.AmpTo_dB(stat.MaxAbs / stat.RMS, -1e100);
			}
		}

		public double SignalOutput_dBFS { get; set; }

		public override void ProcessFrame(double[] now)
		{
			Logging.Instance.WriteVerbose("LogSweepProcessor.ProcessFrame Started ...");

			_frames.Add(now);
			while (_frames.Count > _numberOfAverageFrames)
				_frames.RemoveAt(0);

			// Nothing is reported until the window is full; these early frames count as neither
			// accepted nor rejected.
			if (_frames.Count < _numberOfAverageFrames)
				return;

			AcceptedCount++;

			// The sum is rebuilt from zero each call because the window contents change.
			_sum.SetValues(0);
			foreach (var frame in _frames)
				_sum.ApplyFunctionOn((i, v) => v + frame[i]);
			_sum.MapFunctionOn(_avg, (i, v) => _sum[i] / _frames.Count);


			// Filter edges in bins. At 10 Hz resolution the high-pass starts at bin 20 with a
			// 10-bin taper. At 48 kHz the low-pass taper spans 16000 Hz, or 1600 bins.
			var hpStart = 200.0 / _frequencyResolution;
			var hpLength = 100.0 / _frequencyResolution;

			var lpStart = 10000.0 / _frequencyResolution;
			var lpLength = (0.5 * Samplerate - 8000) / _frequencyResolution;

			var Y = Transform.FFT(_avg, false);
			// Per-bin level of this single frame relative to the average, in dB; it is passed on
			// as the deviation array.
			var fft = Transform.FFT(now, false).MapFunctionTo((i, z) => (z / Y[i]).Magnitude_dB());

			var H = new Complex[_X.Length];
			var H_abs_dBPa = new double[_X.Length];
			for (int i = 0; i < _X.Length; i++)
				H[i] = Y[i] / _X[i];

			H.HighPassFrequencies(hpStart, hpLength);
			H.LowPassFrequencies(lpStart, lpLength);

			var impulse = Transform.FFTI(H, true, _eqLogSweepSignal.Memory.Length);

			// The impulse response is gated in time and transformed back, replacing H with the
			// gated version.
			GatedTimeWindow window = new GatedTimeWindow(Samplerate, 0, 0.1, 20, 5);
			for (int n = 0; n < impulse.Length; n++)
				impulse[n] *= window.Amplitude(n);
			
			H = Transform.FFT(impulse, false);

			var H_Pa = new Complex[_X.Length];

			var output_amp = Functions.dBToAmp(SignalOutput_dBFS);
			// Inversely proportional to the output amplitude, so H is normalized to the drive
			// level; at 0 dBFS output_amp is 1.
			var factor = 0.2142 / (output_amp * 3.014);

			for (int i = 0; i < H.Length; i++)
			{
				var factor_Pa = Probecal.Microphone_FS_To_Pa(i * _frequencyResolution);
				// Linear pascal magnitude per bin; it is converted to dB only for ratio_dB below.
				H_abs_dBPa[i] = factor_Pa * H[i].Magnitude;
				H_Pa[i] = factor_Pa * H[i];
				H[i] *= factor;
			}

			var volume = double.NaN;
			if (_spk1)
			{
				// Nearest bin to 225 Hz, rounding halves away from zero; at 10 Hz resolution, 22.5
				// becomes bin 23.
				var h = H[(225 / _frequencyResolution).RoundToInt(System.MidpointRounding.AwayFromZero)];
				volume = Probecal.GetVolume_ml(225.0, h);

				var h1k = H[(1000 / _frequencyResolution).RoundToInt(System.MidpointRounding.AwayFromZero)];
				var y = Probecal.GetAdmittance_mmho(1000.0, h1k);

				Logging.Instance.WriteVerbose("ProcessFrame_LogSweep H(225 Hz): " + h.ToStringIngineer("F4") + " Volume [ml] = " + volume.ToString("F2"));
				Logging.Instance.WriteVerbose("ProcessFrame_LogSweep Y(1000 Hz): " + y.ToStringIngineer("F4") +  " = " + y.Magnitude.ToString("F4") + " mmho ");

				// An admittance magnitude above 400 at 1 kHz forces the reported volume to 0.
				if (y.Magnitude > 400)
					volume = 0;
			}

			var response_H = Transform.FFTI(H_Pa, false, _eqLogSweepSignal.Memory.Length);
			var ratio_dB = new double[H_Pa.Length];
			for (int i = 0; i < H.Length; i++)
				ratio_dB[i] = Functions.PaTo_dBSPL(H_abs_dBPa[i], -1e100) - SignalOutput_dBFS;

			HandleData?.Invoke(new LogSweepResponse(_spk1, H, H_abs_dBPa, ratio_dB, fft, _frequencyResolution, response_H, Samplerate, AcceptedCount, RejectedCount, 1e-3 * Timer.ElapsedMilliseconds, volume));
		}
	}
}
