/*
 * Turns each microphone frame into a calibrated magnitude spectrum in pascals and reports the mean
 * of the most recent navg spectra. The mic gain factor and bin spacing are fixed at construction;
 * each frame is appended to a sliding list before the mean is taken.
 */
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class SpectrumProcessor : ProcessorBase<SpectrumResponse>, IStreamProcessor
    {
        public SpectrumProcessor(double samplerate, int period, ProbeCalibrator probecal, Action<SpectrumResponse> handleData, int navg, ITimeWindow timewindow, int micGainStep)
            : base(samplerate, period, probecal, handleData)
        {
            // Bin spacing in Hz. Example: 48000 Hz over 4800 samples gives 10 Hz per bin.
            _frequencyResolution = Samplerate / this.Period_n;
            _avgMagnitudeList = new List<double[]>();
            _navg = navg;
            _timewindow = timewindow;
            // Only gain step 1 applies MicGainStep2_dB; any other step leaves the factor at 1.
            _micGainFactor = micGainStep == 1 ? Functions.dBToAmp(probecal.Data.MicGainStep2_dB) : 1;
        }

        public override void ProcessFrame(double[] now)
        {
            Logging.Instance.WriteVerbose("SpectrumProcessor.ProcessFrame(", now.Length.ToString(), ") Started ...");
            double[] FFT = now.FFTMagnitude(applyRaisedCosineTimeWindow: true);
            var factor = _frequencyResolution;
            // Bin k is calibrated at frequency k times the bin spacing, so bin 0 asks for 0 Hz.
            FFT.ApplyFunctionOn((k, v) => v * _micGainFactor * Probecal.Microphone_FS_To_Pa(factor * k));
            // Store the magnitude spectrum
            _avgMagnitudeList.Add(FFT);
            // Ensure we only have the most recent number of spectra
            while (_avgMagnitudeList.Count > _navg)
            {
                // Drops the oldest spectra so at most navg remain. With navg of 0 or less the list
                // empties and the division below gives NaN in every bin.
                _avgMagnitudeList.RemoveAt(0);
            }
            // Calculate the average spectrum
            var avgMag = new double[FFT.Length];
            // Averages magnitudes, not powers, bin by bin across the kept spectra.
            for (var n = 0; n < _avgMagnitudeList.Count; n++)
            {
                avgMag.ApplyFunctionOn((i, v) => v + _avgMagnitudeList[n][i]);
            }
            avgMag.ApplyFunctionOn((i, v) => v / _avgMagnitudeList.Count);
            // Time is reported in seconds since the base timer started.
            HandleData?.Invoke(new SpectrumResponse(avgMag, _frequencyResolution, Samplerate, 1e-3 * Timer.ElapsedMilliseconds));
            Logging.Instance.WriteVerbose("SpectrumProcessor.ProcessFrame(", now.Length.ToString(), ") Done");
        }

        private readonly double _frequencyResolution;
        private readonly List<double[]> _avgMagnitudeList;
        private readonly int _navg;
        private readonly ITimeWindow _timewindow;
        private readonly double _micGainFactor;
    }
}
