/*
 * Produces an exponential sine sweep from f1 to f2 that starts after a block of leading silence
 * and has short linear fades at both ends. Amplitude evaluates any sample index directly and
 * returns 0 outside the sweep.
 */
using System;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing;
namespace NorsaVel.SignalProcessing.Signals
{
    public class LogSweepSignal : ISignal
    {
        readonly double _f1;
        readonly double _f2;
        readonly double _samplerate;
        readonly int _length_samples;
        readonly int _total_samples;
        readonly int _preSilence_samples;
        readonly double _A;
        readonly double _B;
        readonly double _T;
        readonly double _T_Total;
        double _t_fade;
        public LogSweepSignal(double f1, double f2, double samplerate, int total_samples, int preSilence_samples, int postSilence_samples)
        {
            this._f1 = f1;
            this._f2 = f2;
            this._samplerate = samplerate;
            this._preSilence_samples = preSilence_samples;
            this._total_samples = total_samples;
            // The sweep duration in seconds is what remains after both silences, for example
            // (100000 − 2000 − 2000)/48000 = 2 s.
            _T = (total_samples - preSilence_samples - postSilence_samples) / (double)samplerate;
            _T_Total = (double)samplerate * _total_samples;
            _length_samples = Functions.RoundToInt(_T * _samplerate, MidpointRounding.AwayFromZero);
            // With phase A·(e^(Bt) − 1), the instantaneous frequency is A·B·e^(Bt)/2π = f1·e^(Bt),
            // which is f1 at t = 0 and f2 at t = T.
            _A = (2 * Math.PI * _f1 * _T / (Math.Log(f2 / f1)));   //dilution factor
            _B = Math.Log(f2 / f1) / _T;                            // increasing frequency in time

            // The fade is 5% of T, kept between 1 ms and 10 ms; a 2 s sweep gives 0.1 s, which is
            // clipped to 0.01 s.
            _t_fade = _T * 0.05;
            if (_t_fade > 0.01)
                _t_fade = 0.01;
            else if (_t_fade < 0.001)
                _t_fade = 0.001;
        }
        public int HarmonicPreRinging2ndSample
        {
            get
            {
                // Gives the number of samples by which the second harmonic runs ahead,
                // T·ln2/ln(f2/f1) expressed in samples; 20 to 20000 Hz over 480000 samples gives
                // about 48165.
                return Functions.RoundToInt(_length_samples * Math.Log(2.0) / Math.Log(_f2 / _f1), MidpointRounding.AwayFromZero);
            }
        }

        public double Amplitude(long index)
        {
            long index2 = index - _preSilence_samples;
            if ((index2 >= 0) && (index2 < _length_samples))
            {
                double t = index2 / (double)_samplerate;
                double retval = Math.Sin(_A * (Math.Exp(_B * t) - 1));
                if (t < _t_fade)
                    retval *= ((1.0 - (_t_fade - t) / (_t_fade)));
                if ((_T - t) < _t_fade)
                    retval *= (1.0 - (_t_fade - (_T - t)) / (_t_fade));
                return retval;
            }
            return 0;
        }
    }
}
