/*
 * Builds a gate that is zero before open, rises along a raised-cosine edge over openTime, stays at
 * one until close, then falls over closeTime back to zero. Positions are sample indices; the
 * millisecond constructor converts its inputs to samples first.
 */
using NorsaVel.NumLib.FFT;
using NorsaVel.NumLib;
namespace NorsaVel.SignalProcessing
{
    public class GatedTimeWindow : IBasicTimeWindow
    {
        double _close;
        double _closeTime;
        double _open;
        double _openTime;
        readonly double _samplerate;
        public GatedTimeWindow(double open, double openTime, double close, double closeTime)
        {
            _open = open;
            _openTime = openTime;
            _close = close;
            _closeTime = closeTime;
            _samplerate = 1.0;
        }
        /// <summary>
        /// Each millisecond value becomes samples, so 10 ms at 48000 Hz is 480 samples.
        /// </summary>
        public GatedTimeWindow(double samplerate, double open_ms, double openTime_ms, double close_ms, double closeTime_ms)
            : this(open_ms * samplerate / 1000.0,
                   openTime_ms * samplerate / 1000.0,
                   close_ms * samplerate / 1000.0,
                   closeTime_ms * samplerate / 1000.0)
        {
            _samplerate = samplerate;
        }
        /// <summary>
        /// When openTime is above zero, n equal to open gives 0. n equal to close gives 1. A zero
        /// openTime leaves the rising interval empty, so no division by zero happens.
        /// </summary>
        public double Amplitude(double n)
        {
            if ((n >= _open + _openTime) && (n <= _close))
                return 1;
            if ((n > _open) && (n < _open + _openTime))
                return Functions.RaisedCosInc((n - _open) / _openTime);
            if ((n > _close) && (n < _close + _closeTime))
                return Functions.RaisedCosDec((n - _close) / _closeTime);
            return 0;
        }
        /// <summary>
        /// With the sample-based constructor _samplerate is 1.0, so t_ms is simply divided by 1000.
        /// </summary>
        public double Amplitude_ms(double t_ms)
        {
            return Amplitude(t_ms * _samplerate / 1000);
        }

        double IBasicTimeWindow.Amplitude(int n)
        {
            return Amplitude(n);
        }
    }
}
