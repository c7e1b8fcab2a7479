/*
 * Averages DPOAE recordings frame by frame, keeping only frames whose noise around the two primary
 * tones is low enough. The constructor sets pure tones at F1 and F2 as the two stimulus signals
 * and fixes the bin spacing. ProcessFrame builds a calibrated magnitude spectrum of the incoming
 * frame and passes it to AcceptFrame, which compares its total noise with NoisefloorLimit_dB. Only
 * accepted frames are added to the running time-domain sum. Every call, accepted or rejected,
 * hands a DpOaeResponse with the latest averaged spectrum and both counts to HandleData.
 */
using System;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing.Signals;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class DpOaeProcessor : ProcessorBase<DpOaeResponse>
	{
		/// <summary>
		/// Running time-domain sum of accepted frames, one slot per sample. Averaging samples
		/// before the FFT keeps phase, so uncorrelated noise averages down while the
		/// stimulus-locked response stays.
		/// </summary>
		private readonly double[] _sum;
		private readonly double _frequencyResolution;
		private readonly DpOaeSetup _setup;
		private readonly double _f1;
		private readonly double _f2;

		/// <summary>
		/// Spectrum handed out with each response. It is null until the first frame arrives and
		/// stays unchanged on rejected frames.
		/// </summary>
		private double[] _fftavg_Pa;


		public double NoisefloorLimit_dB { get; set; }

		public DpOaeProcessor(DpOaeSetup setup, double samplerate, int period, ProbeCalibrator probecal, Action<DpOaeResponse> handleData, double noisefloorLimit_dB) : base(samplerate, period, probecal, handleData)
		{
			_sum = new double[period];
			_setup = setup;
			_f1 = _setup.F1;
			_f2 = _setup.F2;
			// Bin spacing in Hz; for example, 48000 Hz over 4096 samples gives about 11.72 Hz per
			// bin.
			_frequencyResolution = Samplerate / Period_n;

			SetSignals(new PureToneSignal(_f1, Samplerate), new PureToneSignal(_f2, Samplerate), period);
			NoisefloorLimit_dB = noisefloorLimit_dB;
			Logging.Instance.WriteVerbose("DpOaeProcessor(" + _f1.ToString("F0") + ", " + _f2.ToString("F0") + ") noisefloor = " + NoisefloorLimit_dB.ToString("F0"));
		}

        private bool AcceptFrame(double[] fft_Pa, out double nf_dB)
        {
			ResponseAnalyzer.AnalyzeDpTotalNoise(fft_Pa, _frequencyResolution, _f1, _f2, out double totalNoisefloor_Pa, out _);
			nf_dB = Functions.PaTo_dBSPL(totalNoisefloor_Pa, -1e100);
			// Strictly below the limit: a frame whose noise floor equals NoisefloorLimit_dB is
			// rejected.
			var accept = nf_dB < NoisefloorLimit_dB;
			Logging.Instance.WriteVerbose("DpOaeProcessor.AcceptFrame noisefloor [dB]: ", nf_dB.ToString("F1"), accept ? " Accepted" : " Rejected");
            return accept;
        }

        public override void ProcessFrame(double[] now) 
		{
			var fftnow_Pa = Transform.FFTMagnitude<double>(now, true);
			// Bin k lies at k times the resolution, so each magnitude is scaled by the microphone
			// factor for that frequency.
			fftnow_Pa.ApplyFunctionOn((k, v) => v * Probecal.Microphone_FS_To_Pa(_frequencyResolution * k));

			if (AcceptFrame(fftnow_Pa, out double nf_dB))
			{
				AcceptedCount++;

				var sum = new double[now.Length];
				for (int i = 0; i < Period_n; ++i)
				{
					_sum[i] += now[i];
					// Dividing by AcceptedCount gives the mean of all accepted frames; after 3
					// accepted frames each sample is their sum divided by 3.
					sum[i] = _sum[i] / AcceptedCount;
				}

				// The spectrum is recomputed from the averaged waveform, not from this frame
				// alone.
				_fftavg_Pa = Transform.FFTMagnitude<double>(sum, true);
				_fftavg_Pa.ApplyFunctionOn((k, v) => v * Probecal.Microphone_FS_To_Pa(_frequencyResolution * k));

				HandleData?.Invoke(new DpOaeResponse(_fftavg_Pa, _frequencyResolution, AcceptedCount, RejectedCount, 1e-3 * Timer.ElapsedMilliseconds, nf_dB, _setup));
			}
			else
            {
				RejectedCount++;
				if (_fftavg_Pa == null) // THE FIRST FRAME WAS REJECTED
                {
					// Falls back to the rejected frame's own spectrum so the response below
					// carries a spectrum rather than null.
					_fftavg_Pa = fftnow_Pa;
				}

				HandleData?.Invoke(new DpOaeResponse(_fftavg_Pa, _frequencyResolution, AcceptedCount, RejectedCount, 1e-3 * Timer.ElapsedMilliseconds, nf_dB, _setup));
			}
		}
	}
}
