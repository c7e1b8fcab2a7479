/*
 * Processes periodic click responses for transient evoked emissions. Each frame holds four
 * subperiods, which are averaged into one, windowed, band-limited to about 750-5000 Hz in the FFT
 * domain and converted to pascals. Frames whose total level reaches RejectLevel_dB are counted as
 * rejected; accepted ones go alternately into buffers A and B. From the second accepted frame on,
 * the mean of A and B gives the response and their half-difference a noise estimate, both reported
 * as magnitude spectra of 25 ms length.
 */
using System;
using System.Numerics;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    class TeOaeClickProcessor : ProcessorBase<TeOaeClickResponse>, IStreamProcessor
    {
        public TeOaeClickProcessor(double clickLength_s, double samplerate, int period_n, bool polarity, ProbeCalibrator probecal, Action<TeOaeClickResponse> handleData, double noisefloorLimit_dB)
            : base(samplerate, period_n, probecal, handleData)
        {
            SetSignal(new TeOaeClickSignal(clickLength_s, period_n, polarity), period_n, true);
            RejectLevel_dB = noisefloorLimit_dB;

            // Integer division; with period 4096 each subperiod has 1024 samples, and any
            // remainder is not used.
            _subperiod_n = period_n / 4;
            // Example: 24000 Hz over 1024 samples gives about 23.4 Hz per bin.
            _frequencyResolution = Samplerate / _subperiod_n;

            // 25 ms of samples; at 24000 Hz this is 600, giving 40 Hz result bins.
            _resultFftL = Functions.RoundToInt(Samplerate*25/1000.0, MidpointRounding.AwayFromZero);
            _resultFrequencyResolution = Samplerate / _resultFftL;

            Logging.Instance.WriteVerbose("TeOaeClickProcessor: FrequencyResolution [Hz] = ", _frequencyResolution.ToString("F1"), " clickLength_s [us] = ", (clickLength_s*1e6).ToString("F0"));

            _clickSumA = new double[_subperiod_n];
            _clickSumB = new double[_subperiod_n];
            _sum = new double[_subperiod_n*4];

            // Subperiod duration in ms minus 6, capped at 15. Example: 1024 samples at 24000 Hz is
            // 42.7 ms, so 15; 256 samples gives 10.7 - 6 = 4.7.
            var gatedWindow_length_ms = Math.Min(1000*_subperiod_n / samplerate - 5 - 1, 15);

            _gatedTimeWindow0 = new GatedTimeWindow(Samplerate, 0, 0.5, 30, 3);
            _gatedTimeWindow1 = new GatedTimeWindow(Samplerate, 3, 2, gatedWindow_length_ms, 5);
        }



        public override void ProcessFrame(double[] now)
        {
            double[] sumNow = TeOaeClickSumCalc(now);


            var fftNow = sumNow.FFT(applyRaisedCosineTimeWindow: true, timeWindow: _gatedTimeWindow0);

            // Cutoffs are given in bins; 750 Hz at 23.4 Hz per bin is 32 bins, with a 500 Hz
            // transition.
            fftNow.HighPassFrequencies(750.0 / _frequencyResolution, 500.0 / _frequencyResolution);
            fftNow.LowPassFrequencies(5000.0 / _frequencyResolution, 500.0 / _frequencyResolution);
            fftNow.ApplyFunctionOn((k, z) => z * Probecal.Microphone_FS_To_Pa(k * _frequencyResolution));
            // The spectrum is already in pascals, so the reject limit is compared in dB SPL.
            if (AcceptFrame(fftNow))
            {
                var sumNow_Pa = fftNow.FFTI(resultLength: sumNow.Length);

                (AcceptedCount%2 == 0 ? _clickSumA : _clickSumB).ApplyFunctionOn((i, v) => v + sumNow_Pa[i]);
                AcceptedCount++;

                // A holds ceil(n/2) frames and B floor(n/2); with 5 accepted, A has 3 and B has 2.
                var aLength = AcceptedCount / 2 + AcceptedCount % 2;
                var bLength = AcceptedCount / 2;

                // B is empty until two frames are accepted, and dividing by its zero count would
                // follow.
                if (AcceptedCount < 2)
                {
                    return;
                }

                var clickA = new double[_subperiod_n];
                var clickB = new double[_subperiod_n];
                var clickSum = new double[_subperiod_n];
                var clickDiff = new double[_subperiod_n];

                for (var i = 0; i < _subperiod_n; i++)
                {
                    var a = _clickSumA[i]/aLength;
                    var b = _clickSumB[i]/bLength;
                    clickA[i] = a;
                    clickB[i] = b;
                    // The half-sum keeps what is common to both buffers; the half-difference
                    // cancels it and leaves the part that varies between them.
                    clickSum[i] = 0.5*(a + b);
                    clickDiff[i] = 0.5*(a - b);
                }




                // The length _resultFftL sets the result bin spacing to
                // _resultFrequencyResolution.
                var clickSumFft = clickSum.FFTMagnitude(applyRaisedCosineTimeWindow: true, timeWindow: _gatedTimeWindow1, firstIndex: 0, L:_resultFftL);
                var clickDiffFft = clickDiff.FFTMagnitude(applyRaisedCosineTimeWindow: true, timeWindow: _gatedTimeWindow1, firstIndex: 0, L: _resultFftL);

                HandleData?.Invoke(new TeOaeClickResponse(clickSumFft, clickDiffFft, _resultFrequencyResolution, clickA, clickB, Samplerate, AcceptedCount, RejectedCount, 0.001*Timer.ElapsedMilliseconds));
            }
            else
            {
                // Rejected frames leave both buffers untouched.
                RejectedCount++;
            }
        }


        private bool AcceptFrame(Complex[] fftnow_Pa)
        {
            // Despite its name this is the root sum of squares across all FFT bins.
            var RMS_dB = ListAlgorithms.RSS(fftnow_Pa).PaTo_dBSPL();
            var accept = RMS_dB < RejectLevel_dB;

            Logging.Instance.WriteVerbose("TeOaeClickProcessor.AcceptFrame RSS [dB]: ", RMS_dB.ToString("F1"), accept ? " Accepted" : " REJECTED");

            return accept;
        }

        /// <summary>
        /// pcm must hold at least four subperiods; each output sample is the mean of the same
        /// position in all four.
        /// </summary>
        private void TeOaeClickSumCalc(double[] pcm, double[] sum)
        {
            for (var j = 0; j < _subperiod_n; j++)
            {
                sum[j] = (pcm[j] + pcm[j + _subperiod_n] + pcm[j + 2 * _subperiod_n] +
                          pcm[j + 3 * _subperiod_n]) / 4;
            }
        }

        private double[] TeOaeClickSumCalc(double[] pcm)
        {
            var sum = new double[_subperiod_n];
            TeOaeClickSumCalc(pcm, sum);
            return sum;
        }

        private int _subperiod_n;
        private readonly double _frequencyResolution;
        private readonly int _resultFftL;
        private readonly double _resultFrequencyResolution;

        private double[] _clickSumA;
        private double[] _clickSumB;
        private double[] _sum;

        private readonly GatedTimeWindow _gatedTimeWindow0;
        private readonly GatedTimeWindow _gatedTimeWindow1;
    }
}
