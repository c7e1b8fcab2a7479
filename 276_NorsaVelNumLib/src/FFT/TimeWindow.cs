/*
 * Builds the weighting windows applied to samples before an FFT. Construct maps a TimeWindowType
 * to a concrete window. TimeWindowBase fills its amplitude table lazily, on the first Amplitude or
 * Rms read. It keeps both the raw table and an RMS-normalised copy, and refills them after Length
 * or Tukey Alpha changes. Cosine-sum windows give c0 + Σ ci·cos(2π·i·n/(L−1)) per sample. The
 * Tukey window tapers both ends with half cosines and stays at 1 between them.
 */
using NorsaVel.NumLib.FFT;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorsaVel.NumLib.FFT
{
    public static class TimeWindows
    {
        /// <summary>
        /// Returns null for None, so callers must handle a missing window. Only Tukey reads
        /// parameters, taking alpha from its first element. Custom and any value not listed throw
        /// ArgumentException.
        /// </summary>
        public static ITimeWindow Construct(TimeWindowType type, int L, double[] parameters = null)
        {
            switch (type)
            {
                case TimeWindowType.None:
                    return null;
                case TimeWindowType.Rectangular:
                    return new RectangularTimeWindow(L);
                case TimeWindowType.Hamming:
                    return new HammingTimeWindow(L);
                case TimeWindowType.Blackman:
                    return new BlackmanTimeWindow(L);
                case TimeWindowType.BlackmanHarris:
                    return new BlackmanHarrisTimeWindow(L);
                case TimeWindowType.Nuttall4:
                    return new Nuttall4TimeWindow(L);
                case TimeWindowType.Tukey:
                    return new TukeyTimeWindow(L, parameters);
                case TimeWindowType.Hann:
                    return new HannTimeWindow(L);
                case TimeWindowType.FlatTop:
                    return new FlatTopTimeWindow(L);
                default:
                    throw new ArgumentException("ConstructTimeWindow Unknown type: " + type);
            }
        }
        /// <summary>
        /// Returns a fixed number per type: 0 for None and Rectangular, 2 for Hann and Hamming, 3
        /// for Blackman, 4 for BlackmanHarris and 5 for Nuttall4. Tukey, FlatTop and Custom throw.
        /// </summary>
        public static double FrequencyBand(TimeWindowType window)
        {
            switch (window)
            {
                case TimeWindowType.Rectangular:
                    return 0;
                case TimeWindowType.BlackmanHarris:
                    return 4;
                case TimeWindowType.Nuttall4:
                    return 5;
                case TimeWindowType.Blackman:
                    return 3;
                case TimeWindowType.Hamming:
                    return 2;
                case TimeWindowType.Hann:
                    return 2;
                case TimeWindowType.None:
                    return 0;
                default:
                    throw new ArgumentException("Cannot give band of window: " + window);
            }
        }
    }
    public class RectangularTimeWindow : ITimeWindow
    {

        public RectangularTimeWindow(int length)
        {
            Length = length;
        }

        public int Length { get; set; }

        public double Amplitude(int n)
        {
            // Gives 1 inside [0, Length) and 0 outside, with no cached table, so Rms is simply the
            // constant 1 of an all-ones window.
            return n < 0 || n >= Length ? 0 : 1;
        }

        public TimeWindowType Type
        {
            get { return TimeWindowType.Rectangular; }
        }

        public int Overlap
        {
            get { return 0; }
        }

        public double Rms
        {
            get { return 1; }
        }

        public bool CorrectForRms
        {
            get; set;
        }
    }

    public abstract class TimeWindowBase : ITimeWindow
    {
        /// <summary>
        /// The -1 start value is replaced by the constructor before any read.
        /// </summary>
        private int _length = -1;
        /// <summary>
        /// Protected so subclasses whose shape depends on extra settings, such as Tukey Alpha, can
        /// force the tables to be refilled.
        /// </summary>
        protected bool needToCalculateAmplitudes = true;
        private double[] amplitudes;
        /// <summary>
        /// -1 marks that no RMS has been computed yet.
        /// </summary>
        private double rms = -1;
        /// <summary>
        /// Raw amplitudes divided by rms, so this table has an RMS of exactly 1.
        /// </summary>
        private double[] amplitudesRmsCorr;

        public TimeWindowBase(int length, bool correctForRms = false)
        {
            _length = length;
            CorrectForRms = correctForRms;
        }

        /// <summary>
        ///  Gets the Amplitude of the time window at a position.
        /// </summary>
        public double Amplitude(int n)
        {
            // Out-of-range indices return 0 before the cache is touched, so they never index the
            // arrays.
            if (n < 0 || n >= Length) return 0;
            if (needToCalculateAmplitudes) calculateAmplitudes();
            // Both tables are kept, so flipping CorrectForRms takes effect at once without a
            // refill.
            return CorrectForRms == false ? amplitudes[n] : amplitudesRmsCorr[n];
        }

        public bool CorrectForRms
        {
            get;
            set;
        }

        public int Length
        {
            get
            {
                return _length;
            }
            set
            {
                // Only a real change invalidates the cache; assigning the same length keeps the
                // tables.
                if (_length != value)
                {
                    _length = value;
                    needToCalculateAmplitudes = true;
                }
            }
        }

        /// <summary>
        /// Fills both tables in one pass per table. Example for Hann with length 3: the amplitudes
        /// are 0, 1, 0, so s2 = 1 and rms = √(1/3) ≈ 0.577. The corrected table is then 0, 1.732,
        /// 0. With length 0 the tables are empty and rms is 0/0 = NaN.
        /// </summary>
        protected void calculateAmplitudes()
        {
            this.amplitudes = new double[Length];
            double s2 = 0;
            for (int n = 0; n < Length; n++)
            {
                var a = CalculateAmplitude(n);
                amplitudes[n] = a;
                s2 += a * a;
            }
            rms = Math.Sqrt(s2 / Length);

            amplitudesRmsCorr = new double[Length];
            for (int n = 0; n < Length; n++)
            {
                amplitudesRmsCorr[n] = amplitudes[n] / rms;
            }
            needToCalculateAmplitudes = false;
        }

        /// <summary>
        ///  Returns the calculated amplitude of a given point n inside [0, Length)
        /// </summary>
        protected abstract double CalculateAmplitude(int n);
        public abstract TimeWindowType Type { get; }

        public abstract int Overlap { get; }

        public double Rms
        {
            get
            {
                // Rms triggers the same lazy fill as Amplitude, so it can be read first.
                if (rms == -1 || needToCalculateAmplitudes)
                {
                    calculateAmplitudes();
                }
                return rms;
            }
        }
    }

    /// <summary>
    /// Sums a fixed list of cosine coefficients; each subclass only supplies coefficients, overlap
    /// fraction and type.
    /// </summary>
    public class CosineTermsWindow : TimeWindowBase
    {
        double[] c;
        private double overlapFraction;
        private TimeWindowType type;

        public CosineTermsWindow(int length, IList<double> cofficients, double overlapFraction, TimeWindowType type)
            : base(length, false)
        {
            c = cofficients.ToArray();
            this.overlapFraction = overlapFraction;
            this.type = type;
        }
        protected override double CalculateAmplitude(int n)
        {
            // Using L−1 puts n = 0 and n = L−1 at the same phase, which makes the window symmetric
            // with equal end values.
            var noWaves = 2 * Math.PI / (Length - 1);
            double v = c[0];
            for (int i = 1; i < c.Length; i++)
            {
                v += c[i] * Math.Cos(i * noWaves * n);
            }
            return v;
        }


        public override TimeWindowType Type
        {
            get
            {
                return type;
            }
        }

        public override int Overlap
        {
            get
            {
                // Convert.ToInt32 rounds half to even; for example 0.5 · 1025 = 512.5 gives 512.
                return Convert.ToInt32(overlapFraction * Length);
            }
        }
    }

    public class HammingTimeWindow : CosineTermsWindow
    {
        public HammingTimeWindow(int length)
            : base(length, new List<double> { 0.54, -0.46 }, 0.5, TimeWindowType.Hamming)
        {
        }
    }

    public class HannTimeWindow : CosineTermsWindow
    {
        /// <summary>
        /// Gives 0 at both ends and 1 at the centre when the length is odd.
        /// </summary>
        public HannTimeWindow(int length)
            : base(length, new List<double> { 0.5, -0.5 }, 0.5, TimeWindowType.Hann)
        {
        }
    }

    public class BlackmanTimeWindow : CosineTermsWindow
    {
        /// <summary>
        /// This gives a0 = 0.4200005 and a2 = 0.0799995, so a0 − a1 + a2 = 0 at both ends.
        /// </summary>
        const double alpha = 0.159999;
        const double a0 = (1 - alpha) / 2;
        const double a1 = 0.5;
        const double a2 = alpha / 2;

        public BlackmanTimeWindow(int length) : 
            base(length, new List<double> { a0, -a1, a2 }, 0.5, TimeWindowType.Blackman)
        {

        }
    }

    public class BlackmanHarrisTimeWindow : CosineTermsWindow
    {
        const double a0 = 0.3644694;
        const double a1 = 0.48829;
        const double a2 = 0.1365995;
        const double a3 = 0.0106411;

        /// <summary>
        /// The signs alternate with the cosine order, as in the other cosine-sum windows.
        /// </summary>
        public BlackmanHarrisTimeWindow(int length)
            : base(length, new List<double> { a0, -a1, a2, -a3 }, 0.5, TimeWindowType.BlackmanHarris)
        {
        }
    }

    public class FlatTopTimeWindow : CosineTermsWindow
    {
        /// <summary>
        /// These coefficients are not scaled to a peak of 1. At the centre the cosines give ±1, so
        /// the peak is 1 + 1.933 + 1.286 + 0.388 + 0.0322 = 4.6392.
        /// </summary>
        const double a0 = 1;
        const double a1 = 1.933;
        const double a2 = 1.286;
        const double a3 = 0.388;
        const double a4 = 0.0322;

        public FlatTopTimeWindow(int length)
            : base(length, new List<double> { a0, -a1, a2, -a3, a4 }, 0.5, TimeWindowType.FlatTop)
        {
        }
    }

    public class Nuttall4TimeWindow : CosineTermsWindow
    {
        /// <summary>
        /// The coefficients sum to 1, so the centre is 1. The ends come to 0.3125 − 0.46875 +
        /// 0.1875 − 0.03125 = 0.
        /// </summary>
        const double a0 = 0.3125;
        const double a1 = 0.46875;
        const double a2 = 0.1875;
        const double a3 = 0.03125;

        public Nuttall4TimeWindow(int length)
            : base(length, new List<double> { a0, -a1, a2, -a3 }, 0.5, TimeWindowType.Nuttall4)
        {
        }
    }

    public class Kaiser15TimeWindow : CosineTermsWindow
    {
        /// <summary>
        /// Its Type is Custom, which Construct rejects, so this window can only be created with
        /// new.
        /// </summary>
        public Kaiser15TimeWindow(int length)
            : base(length, new List<double> { 0.3208221983760037, -0.4704954799694064, 0.17788363766266327, -0.029502115935457884, 0.001296568056468766 },
                  0.5, TimeWindowType.Custom)
        {
        }
    }

    /// <summary>
    /// Tukey Time Window
    /// Parameters: alpha
    /// </summary>
    public class TukeyTimeWindow : TimeWindowBase
    {
        /// <summary>
        /// 0.5 is used when no alpha is given.
        /// </summary>
        double alpha = 0.5;

        public TukeyTimeWindow(int length,double[] parameters)
            : base(length, false)
        {
            // A null or empty parameters array keeps the default alpha of 0.5.
            if (parameters != null && parameters.Length>0)
            {
                alpha = parameters[0];
            }
        }

        public TukeyTimeWindow(int length, double alpha = 0.5)
            : base(length, false)
        {
            this.alpha = alpha;
        }
        protected override double CalculateAmplitude(int n)
        {
            // m1 ends the rising taper and m2 starts the falling one. Example with L = 11 and
            // alpha = 0.5: m1 = 2.5 and m2 = 7.5. Then n = 0 gives 0, n = 2 gives 0.5(1 +
            // cos(−0.2π)) ≈ 0.905, n = 3 to 7 give 1, and n = 10 gives 0.5(1 + cos π) = 0.
            double m1 = alpha * (Length - 1) / 2;
            double m2 = (Length - 1) * (1 - alpha / 2);
            double mn = 2 * n / (alpha * (Length - 1));
            if (n <= m1)
            {
                return 0.5 * (1 + Math.Cos(Math.PI * (mn - 1)));
            }
            if (n <= m2)
            {
                return 1;
            }
            return 0.5 * (1 + Math.Cos(Math.PI * (mn - 2 / alpha + 1)));
        }

        public double Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                // Changing alpha changes every taper value, so the cached tables are marked for a
                // refill.
                if (alpha != value)
                {
                    alpha = value;
                    needToCalculateAmplitudes = true;
                }
            }
        }

        public override TimeWindowType Type
        {
            get
            {
                return TimeWindowType.Tukey;
            }
        }

        public override int Overlap
        {
            get
            {
                // Truncates the rising-taper length; with L = 11 and alpha = 0.5 this is 2.5,
                // which becomes 2.
                return (int)(alpha * (Length - 1) / 2);
            }
        }
    }

    /// <summary>
    /// Custom has no case in Construct and so cannot be built through it.
    /// </summary>
    public enum TimeWindowType
    {
        None,
        Rectangular,
        Hamming,
        Blackman,
        BlackmanHarris,
        Nuttall4,
        Tukey,
        Hann,
        FlatTop,
        Custom
    }

}
