/*
 * Generates a sine wave whose amplitude at sample index n is sin(2π·f·n/samplerate + Phase).
 */
using System;

namespace NorsaVel.SignalProcessing.Signals
{
    public class PureToneSignal : ISignal
    {
        private double _frequency;
        private double _samplerate;

        /// <summary>
        /// Radians advanced per sample; for example f=1000 and samplerate=8000 give π/4.
        /// </summary>
        private double _twopiFreqConstant;

        public PureToneSignal(double f, double samplerate)
        {
            _frequency = f;
            _samplerate = samplerate;
            _twopiFreqConstant = 2 * Math.PI * _frequency / _samplerate;
            Phase = 0;
        }

        public double Frequency
        {
            get => _frequency;
            set
            {
                // Recomputes the per-sample step only when the frequency changes; the sample rate
                // stays fixed after construction.
                if (_frequency != value)
                {
                    _frequency = value;
                    _twopiFreqConstant = 2 * Math.PI * _frequency / _samplerate;
                }
            }
        }

        public double Phase { get; set; }

        public virtual double Amplitude(long index)
        {
            return Math.Sin(_twopiFreqConstant * index + Phase);
        }
    }
}
