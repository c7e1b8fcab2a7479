/*
 * Measures the complex amplitude of one frequency by correlating samples with a precomputed,
 * windowed complex exponential. The constructor builds the kernel and the window sum once, and
 * Amplitude reuses them for any offset.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;

namespace NorsaVel.SignalProcessing
{
    public class SingleFrequencyFilter
    {
        IList<Complex> _e;
        int _length;
        double _norm;
        public SingleFrequencyFilter(double frequency, double samplerate, int length, TimeWindowType timewindow)
        {
            Samplerate = samplerate;
            Frequency = frequency;
            _length = length;
            _e = new Complex[length];
            // Gives the angle in radians per sample; 1000 Hz at 48000 Hz is about 0.1309.
            double omega = 2 * Math.PI * frequency / samplerate;
            ITimeWindow win = TimeWindows.Construct(timewindow, length);
            for (int i = 0; i < length; i++)
            {
                _e[i] = Complex.Exp(-Complex.ImaginaryOne * (Complex)i * (Complex)omega) * (Complex)win.Amplitude(i);
                _norm += win.Amplitude(i);
            }
        }
        public Complex Amplitude(IList<double> x, int offset = 0)
        {
            Complex sum = 0;
            for (int i = 0; i < _length; i++)
                sum += _e[i] * x[i + offset];
            // Dividing by the window sum and doubling turns the correlation into the sinusoid's
            // peak amplitude. x must hold at least offset + length samples.
            return 2 * sum / _norm;
        }
        public double Frequency { get; private set; }
        public double Samplerate { get; private set; }
    }
}
