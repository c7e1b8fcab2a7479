/*
 * Turns hertz edges into positions in a complex spectrum and applies a high-pass and then a
 * low-pass to that spectrum in place, which gives a band pass. Create wraps an instance as an
 * Action<Complex[]> that fits the preFilter and postFilter slots of the cross-correlation methods.
 */
using NorsaVel.NumLib.FFT;
using System;
using System.Numerics;
using NorsaVel.NumLib;
namespace NorsaVel.SignalProcessing
{
    public class BandPassFilter
    {
        double _fl;
        double _fl_length;
        double _fh;
        double _fh_length;
        double _samplerate;
        public BandPassFilter(double samplerate, double lowStart, double lowLength, double highStart, double highLength)
        {
            _fl = lowStart;
            _fl_length = lowLength;
            _fh = highStart;
            _fh_length = highLength;
            _samplerate = samplerate;
        }
        public void Filter(Complex[] F)
        {
            // Converts hertz to entry positions by assuming entries spaced samplerate/(2·Length)
            // apart. For example, 48000 Hz and 4096 entries give about 5.86 Hz per entry, so a 100
            // Hz start becomes about 17.1.
            double step = _samplerate / (F.Length * 2);
            Transform.HighPassFrequencies(F, _fl / step, _fl_length / step);
            Transform.LowPassFrequencies(F, _fh / step, _fh_length / step);
        }

        public static Action<Complex[]> Create(double samplerate, double lowStart, double lowLength, double highStart, double highLength)
        {
            return (new BandPassFilter(samplerate, lowStart, lowLength, highStart, highLength)).Filter;
        }
    }
}
