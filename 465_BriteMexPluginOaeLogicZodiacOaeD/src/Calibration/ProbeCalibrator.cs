/*
 * Builds calibrated conversions for a probe from a ProbeCalibrationData set and the device's own
 * speaker and microphone scale factors. The constructor stores the device factors and calls
 * ProbedataIsUpdated, which turns the raw tables in Data into cached lists: log10 frequencies,
 * microphone pascals per full scale, and per-speaker dBSPL-to-dBFS offsets, plus fixed offsets for
 * the click and chirp signals. The frequency lookups then interpolate linearly in those cached
 * lists over log10 of the frequency. Admittance and volume instead interpolate the Y0 and H0
 * tables directly in linear frequency. LoadNewData swaps Data and rebuilds the caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using NorsaVel.NumLib;
using NorsaVel.NumLib.Interpolation;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration
{
    public class ProbeCalibrator
    {
        /// <summary>
        /// Read from Data on every call, so it follows LoadNewData without needing the cached
        /// tables.
        /// </summary>
        public bool MicPhaseInvert { get { return Data.PolarityInvertMic; } }

        private List<double> _logSpkFrequencies;
        private List<double> _logMicFrequencies;
        private List<double> _mic_Pa_per_FS;
        private List<double> _spk1_dBSPL_To_dBFS;
        private List<double> _spk2_dBSPL_To_dBFS;

        private Dictionary<SignalType, double> _spk1Signals_dBSPL_To_dBFS;
        private Dictionary<SignalType, double> _spk2Signals_dBSPL_To_dBFS;

        public ProbeCalibrationData Data { get; private set; }

        private readonly double _deviceSpk1_V_per_FS;
        private readonly double _deviceSpk2_V_per_FS;
        private readonly double _deviceMic_FS_per_V;

        public ProbeCalibrator(ProbeCalibrationData data, double deviceSpk1_V_per_FS, double deviceSpk2_V_per_FS, double deviceMic_FS_per_V)
        {
            Data = data;
            _deviceSpk1_V_per_FS = deviceSpk1_V_per_FS;
            _deviceSpk2_V_per_FS = deviceSpk2_V_per_FS;
            _deviceMic_FS_per_V = deviceMic_FS_per_V;

            ProbedataIsUpdated();
        }

        public void ProbedataIsUpdated()
        {
            // Frequencies are stored as log10 so interpolation is linear in log frequency; any
            // frequency of zero or below gives negative infinity or NaN here.
            _logSpkFrequencies = Data.SpkFrequencies.Select(f => Math.Log10(f)).ToList();
            _logMicFrequencies = Data.MicFrequencies.Select(f => Math.Log10(f)).ToList();

            // Pascals per full scale is the inverse of (volts per pascal times full scale per
            // volt), scaled by the offset. Example: 0.05 V/Pa and 0.2142 FS/V give 1/0.01071,
            // about 93.4 Pa per FS, unchanged when the offset is 0 dB.
            _mic_Pa_per_FS = Data.Mic_V_per_Pa.Select(value_V_per_Pa => 1 / (value_V_per_Pa * _deviceMic_FS_per_V) * Functions.dBToAmp(Data.Mic_Offset_dBSPL)).ToList();

            // Each entry is the negated level that full-scale output produces, so a larger speaker
            // sensitivity gives a more negative offset.
            _spk1_dBSPL_To_dBFS = Data.Spk1_Pa_per_V.Select(v => (-(v * _deviceSpk1_V_per_FS).PaTo_dBSPL())).ToList();
            _spk2_dBSPL_To_dBFS = Data.Spk2_Pa_per_V.Select(v => (-(v * _deviceSpk2_V_per_FS).PaTo_dBSPL())).ToList();

            _spk1Signals_dBSPL_To_dBFS = new Dictionary<SignalType, double>();
            _spk1Signals_dBSPL_To_dBFS.Add(SignalType.Click, -(Data.Spk1Click_PePa_per_V * _deviceSpk1_V_per_FS).PaTo_dBSPL());
            _spk1Signals_dBSPL_To_dBFS.Add(SignalType.Chirp, -(Data.Spk1LogChirp_Pa_per_V * _deviceSpk1_V_per_FS).PaTo_dBSPL());

            // Speaker 2 holds only a Chirp entry, so asking it for Click makes the indexer at the
            // end of this class throw KeyNotFoundException.
            _spk2Signals_dBSPL_To_dBFS = new Dictionary<SignalType, double>();
            _spk2Signals_dBSPL_To_dBFS.Add(SignalType.Chirp, -(Data.Spk2LogChirp_Pa_per_V * _deviceSpk2_V_per_FS).PaTo_dBSPL());
        }

        /// <summary>
        /// Solves the source admittance r and source term H0 from two measurements H1 and H2 taken
        /// into known loads Y1 and Y2. Equal H1 and H2 divide by zero.
        /// </summary>
        private static Tuple<Complex, Complex> CalculateH0Y0(Complex H1, Complex Y1, Complex H2, Complex Y2)
        {
            var r = (H2*Y2 - H1*Y1)/(H1 - H2);
            return new Tuple<Complex, Complex>(H1*(r + Y1)/r, r);
        }

        private static Tuple<Complex, Complex> CalculateH0Y01cc2cc(Complex H1, Complex H2, double f)
        {
            // The loads are purely imaginary and scale with f; at 226 Hz they are j1 and j2, and
            // the second is always twice the first.
            var Y1 = new Complex(0, 1.00*f/226);
            var Y2 = new Complex(0, 2.00*f/226);
            return CalculateH0Y0(H1, Y1, H2, Y2);
        }


        public Complex GetAdmittance_mmho(double frequency, Complex h)
        {

            var Y = Linear.Interpolate(Data.YFrequencies, Data.Y0, frequency);
            var H = Linear.Interpolate(Data.YFrequencies, Data.H0, frequency);

            // Uses linear, not log, frequency interpolation of the Y0 and H0 tables.
            return Y * (H / h - 1);
        }

        public double GetVolume_ml(double frequency, Complex h)
        {
            if (Data.Y0 == null || Data.H0 == null)
            {
                return Double.NaN;
            }

            // Example: at 226 Hz an admittance magnitude of 1.5 gives 1.5; at 1000 Hz a magnitude
            // of 4 gives 0.904.
            return (226 / frequency) * GetAdmittance_mmho(frequency, h).Magnitude;
        }


        public double Microphone_FS_To_Pa(double frequency)
        {
            var logF = Math.Log10(frequency);
            // Example: 1000 Hz becomes 3.0, so with table points at 500 Hz (2.699) and 2000 Hz
            // (3.301) the result is the midpoint of their two values.
            return Linear.Interpolate(_logMicFrequencies, _mic_Pa_per_FS, logF);
        }

        public double Spk1_dBSPL_To_dBFS(double frequency)
        {
            var logF = Math.Log10(frequency);
            return Linear.Interpolate(_logSpkFrequencies, _spk1_dBSPL_To_dBFS, logF);
        }

        public double Spk2_dBSPL_To_dBFS(double frequency)
        {
            var logF = Math.Log10(frequency);
            return Linear.Interpolate(_logSpkFrequencies, _spk2_dBSPL_To_dBFS, logF);
        }

        public double Spk_dBSPL_To_dBFS(double frequency, bool spk1)
        {
            return spk1 ? Spk1_dBSPL_To_dBFS(frequency) : Spk2_dBSPL_To_dBFS(frequency);
        }

        public double Spk1_dBSPL_To_dBFS(SignalType signal)
        {
            return _spk1Signals_dBSPL_To_dBFS[signal];
        }

        public double Spk2_dBSPL_To_dBFS(SignalType signal)
        {
            return _spk2Signals_dBSPL_To_dBFS[signal];
        }




        /// <summary>
        /// Use this rather than replacing Data alone, since the cached lists only change when
        /// ProbedataIsUpdated runs.
        /// </summary>
        public void LoadNewData(ProbeCalibrationData data)
        {
            Data = data;
            ProbedataIsUpdated();
        }
    }
}
