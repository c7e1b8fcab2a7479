/*
 * Wraps an IGNOFirFilter instance and turns frequency-domain requests into FIR coefficients for
 * it, keeping a decimated low band and a full-rate high band per channel. SetBandpass,
 * SetFreqRespInterpolated and SetFreqRespFromFile build per-band magnitude arrays of NumberOfTaps
 * / 2 points. SetFreqRespRaw or SetFreqRespRawBoth transform these into NumberOfTaps taps.
 * SetCoefficients or SetCoefficientsBoth then window the taps, save copies and forward them to the
 * instance. The saved copies let GetFreqResponse evaluate the filter later without querying the
 * instance. Many members throw unless called on the constructing thread, while SetBandpass and the
 * SetFreqRespInterpolated methods marshal through the SynchronizationContext captured at
 * construction.
 */
using System;
using System.Linq;
using System.Numerics;
using BriteMex.Diagnostics;

namespace BriteMex.SoundCardIO
{
    public class FirFilterControl
    {
        /// <summary>
        /// Ratio between the high-band and low-band sample rates; it divides the spacing in
        /// FrequencyResolutionLow, sets the band split in GetFreqResponse and scales the low-band
        /// phase there.
        /// </summary>
        public const int Decimation = 8;

        /// <summary>
        /// Managed id of the constructing thread; CanAccess compares against it, so the access rule
        /// follows the thread rather than the SynchronizationContext.
        /// </summary>
        int creatorThreadId;

        /// <summary>
        /// Null if the constructing thread had no context, in which case the marshalling methods
        /// throw when called from another thread instead of sending the work.
        /// </summary>
        System.Threading.SynchronizationContext synchronizationContext;

        public FirFilterControl(IGNOFirFilter firFilterInstance)
        {
            FirFilter = firFilterInstance;
            creatorThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            synchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        /// <summary>
        /// True only on the constructing thread; the members that talk to the filter check it
        /// before doing anything.
        /// </summary>
        public bool CanAccess
        {
            get { return creatorThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId; }
        }

        public IGNOFirFilter FirFilter
        {
            get;
            private set;
        }

        /// <summary>
        /// Bin spacing of the full-rate band, sample rate over tap count, e.g. 48000 / 1024 =
        /// 46.875 Hz; it throws off the constructing thread because Samplerate does.
        /// </summary>
        public double FrequencyResolutionHigh
        {
            get
            {
                return Samplerate / (double)NumberOfTaps;
            }
        }

        /// <summary>
        /// Eight times finer than the high band: with 48000 Hz and 1024 taps, 48000 / 8192 ≈ 5.86
        /// Hz.
        /// </summary>
        public double FrequencyResolutionLow
        {
            get
            {
                return Samplerate / (double)(NumberOfTaps * Decimation);
            }
        }

        /// <summary>
        /// Picks the spacing of the band that owns a frequency: below 90 % of FilterCrossFrequency
        /// the low band, otherwise the high band. At 48 kHz the switch lies near 1831.7 Hz, so for
        /// 1024 taps 1000 Hz gets ≈ 5.86 Hz and 3000 Hz gets 46.875 Hz.
        /// </summary>
        public double FrequencyResolution(double frequency)
        {
            double frequencyTransitionMiddle = FilterCrossFrequency;

            if ( frequency < frequencyTransitionMiddle * 0.9 )
            {
                return FrequencyResolutionLow;
            }
            if ( frequency >= frequencyTransitionMiddle * 0.9 )
            {
                return FrequencyResolutionHigh;
            }
            return (FrequencyResolutionLow + FrequencyResolutionHigh) * 0.5;
        }

        /// <summary>
        /// Scales with the sample rate, e.g. 2035.2 Hz at 48 kHz.
        /// </summary>
        public double FilterCrossFrequency
        {
            get
            {
                return 0.0424 * Samplerate;
            }
        }

        /// <summary>
        /// Lower limit for the high band in SetBandpassImpl, e.g. 1617.6 Hz at 48 kHz; high-band
        /// bins below it are zeroed.
        /// </summary>
        public double PureLowFrequency_deci_dB
        {
            get
            {
                return 0.0337 * Samplerate;
            }
        }

        public double PureLowFrequency_centi_dB
        {
            get
            {
                return 0.03115 * Samplerate;
            }
        }


        /// <summary>
        /// Queries or sets the tap count on the instance on every access, with no thread check of
        /// its own; a nonzero status code becomes an Exception carrying that code. Response arrays
        /// elsewhere are sized as half of this value.
        /// </summary>
        public int NumberOfTaps
        {
            get
            {
                int numOT;
                int result = FirFilter.GetNumberOfTaps(out numOT);
                if ( result != 0 )
                {
                    throw new Exception("GetNumberOfTaps failed: " + result.ToString());
                }
                return numOT;
            }
            set
            {
                int result = FirFilter.SetNumberOfTaps(value);
                if ( result != 0 )
                {
                    throw new Exception("GetNumberOfTaps failed: " + result.ToString());
                }
            }
        }


        /// <summary>
        /// samples are both, low and high before decimation
        /// </summary>
        /// <param name="samples"></param>
        public void RequestBufferSize(Int32 samples)
        {
            // Unlike the marshalling methods, this one only rejects calls from other threads with
            // InvalidOperationException.
            if ( !CanAccess )
            {
                throw new InvalidOperationException("SetBufferSizeRequest cannot be acccessed from a worker thread");
            }

            int result = FirFilter.RequestBufferSize(samples);
            if ( result != 0 )
            {
                throw new Exception("RequestBufferSize failed: " + result.ToString());
            }
        }

        public Int32 Samplerate
        {
            get
            {
                // The getter is checked too, so every value derived from Samplerate, including
                // GetFreqResponse, throws off the constructing thread.
                if ( !CanAccess )
                {
                    throw new InvalidOperationException("Samplerate cannot be acccessed from a worker thread");
                }

                int samplerate;
                int result = FirFilter.GetSamplerate(out samplerate);
                if ( result != 0 )
                {
                    throw new Exception("GetSamplerate failed: " + result.ToString());
                }
                return samplerate;
            }
            set
            {
                if ( !CanAccess )
                {
                    throw new InvalidOperationException("Samplerate cannot be acccessed from a worker thread");
                }

                int result = FirFilter.SetSamplerate(value);
                if ( result != 0 )
                {
                    throw new Exception("SetSamplerate failed: " + result.ToString());
                }
            }
        }


        /// <summary>
        /// Radians per sample per hertz, 2π / Samplerate, fixed when coefficients were last set;
        /// GetFreqResponse multiplies it by the frequency.
        /// </summary>
        double freqRespSaveFactor;
        /// <summary>
        /// Windowed copies of the last coefficients per band and channel, null until a
        /// SetCoefficients call; GetFreqResponse and GetDiscreteFreqRespAbs read these instead of
        /// the filter.
        /// </summary>
        double[] firHigh1saved;
        double[] firHigh2saved;
        double[] firLow1saved;
        double[] firLow2saved;

        /// <summary>
        /// Windows all four arrays in place, so the caller's arrays change. The window is built one
        /// point longer than the tap count, and only its first noOfCoeffs amplitudes are used. The
        /// loop is bounded by firHigh1, so the other three arrays must be at least that long.
        /// </summary>
        internal void SetCoefficients(double[] firLow1, double[] firLow2, double[] firHigh1, double[] firHigh2, bool symmetric, DspLib.TimeWindowType timewindowType = DspLib.TimeWindowType.None)
        {
            if ( !CanAccess )
            {
                throw new InvalidOperationException("SetCoefficients cannot be acccessed from a worker thread");
            }

            int noOfCoeffs = firHigh1.Length;

            if ( timewindowType != DspLib.TimeWindowType.None )
            {
                DspLib.ITimeWindow timeWindow = DspLib.ConstructTimeWindow(timewindowType, noOfCoeffs + 1);
                double amplitude = 0.0;
                for ( int i = 0; i < noOfCoeffs; i++ )
                {
                    amplitude = timeWindow.Amplitude(i);
                    firHigh1[i] *= amplitude;
                    firHigh2[i] *= amplitude;
                    firLow1[i] *= amplitude;
                    firLow2[i] *= amplitude;
                }
            }

            // Clones are taken after windowing, so the saved response matches what the filter
            // receives.
            firLow1saved = firLow1.Clone() as double[];
            firLow2saved = firLow2.Clone() as double[];
            firHigh1saved = firHigh1.Clone() as double[];
            firHigh2saved = firHigh2.Clone() as double[];
            freqRespSaveFactor = 2.0 * Math.PI / Samplerate;


            FirFilter.SetCoefficients(firLow1, firLow2, firHigh1, firHigh2, symmetric);
        }


        /// <summary>
        /// One low and one high array serve both channels; both channel slots get separate copies
        /// of the same data, so GetFreqResponse returns the same value for either channel.
        /// </summary>
        internal void SetCoefficientsBoth(double[] firLow, double[] firHigh, bool symmetric, DspLib.TimeWindowType timewindowType)
        {
            if ( !CanAccess )
            {
                throw new InvalidOperationException("SetCoefficientsBoth cannot be acccessed from a worker thread");
            }

            int noOfCoeffs = firHigh.Length;

            if ( timewindowType != DspLib.TimeWindowType.None )
            {
                DspLib.ITimeWindow timeWindow = DspLib.ConstructTimeWindow(timewindowType, noOfCoeffs + 1);
                double amplitude = 0.0;
                for ( int i = 0; i < noOfCoeffs; i++ )
                {
                    amplitude = timeWindow.Amplitude(i);
                    firHigh[i] *= amplitude;
                    firLow[i] *= amplitude;
                }
            }

            firLow1saved = firLow.Clone() as double[];
            firLow2saved = firLow.Clone() as double[];
            firHigh1saved = firHigh.Clone() as double[];
            firHigh2saved = firHigh.Clone() as double[];
            freqRespSaveFactor = 2.0 * Math.PI / Samplerate;

            FirFilter.SetCoefficientsBoth(firLow, firHigh, symmetric);
        }


        public void SetMonoOutput(bool mono)
        {
            if ( !CanAccess )
            {
                throw new InvalidOperationException("SetMonoOutput cannot be acccessed from a worker thread");
            }

            FirFilter.SetMonoOutput(mono);
        }

        public void SetOutputVolumes(Tuple<double, double> vols)
        {
            SetOutputVolumes(vols.Item1, vols.Item2);
        }

        public void SetOutputVolumes(double vol1, double vol2)
        {
            if ( !CanAccess )
            {
                // The error is logged before throwing, so a rejected call leaves a trace in
                // OdsTrace.
                OdsTrace.Instance.WriteError("FirFilterControl.SetOutputVolumes( " + vol1 + "; " + vol2 + " ) No access!");
                throw new InvalidOperationException("SetOutputVolumes cannot be acccessed from a worker thread");
            }
            OdsTrace.Instance.WriteVerbose("FirFilterControl.SetOutputVolumes( " + vol1 + "; " + vol2 + " )");
            FirFilter.SetVolumes(vol1, vol2);
        }

        /// <summary>
        /// Evaluates the saved FIR of one channel at a frequency as Σ h[n]·e^{i(n−L/2)ω}, with
        /// phase measured from the middle tap. Channel 0 selects the first set and any other value
        /// the second. It returns 1 before any coefficients are saved.
        /// </summary>
        public Complex GetFreqResponse(double frequency, int channel)
        {
            double[] firHigh = (channel == 0 ? firHigh1saved : firHigh2saved);
            double[] firLow = (channel == 0 ? firLow1saved : firLow2saved);
            if ( firHigh == null || firLow == null )
                return Complex.One;

            Complex resp = Complex.Zero;
            // At 48 kHz the threshold is 0.5 × 48000 × 0.9 / 8 = 2700 Hz: 3000 Hz uses the high
            // band, while 2700 Hz itself falls to the low branch.
            if ( frequency > 0.5 * Samplerate * 0.9 / Decimation )
            {
                // use high-frequency FIR filter
                int L = firHigh.Length;
                int halfTime = L / 2;
                // ω in radians per tap, 2π f / fs; 1000 Hz at 48 kHz gives ≈ 0.1309.
                double factor = freqRespSaveFactor * frequency;
                for ( int n = 0; n < L; n++ )
                {
                    resp += firHigh[n] * Complex.Exp(Complex.ImaginaryOne * (n - halfTime) * factor);
                }
            }
            else if ( frequency < 0.5 * Samplerate / Decimation )
            {
                // use low-frequency FIR filter
                int K = firLow.Length;
                int halfTime = K / 2;
                // The low band runs at fs / 8, so one tap step corresponds to 8 samples and the
                // phase per tap is 8 times larger.
                double factor = freqRespSaveFactor * frequency * Decimation;
                for ( int k = 0; k < K; k++ )
                {
                    resp += firLow[k] * Complex.Exp(Complex.ImaginaryOne * (k - halfTime) * factor);
                }
            }
            return resp;
        }

        public double GetFreqResponseAbs(double frequency, int channel)
        {
            return Complex.Abs(GetFreqResponse(frequency, channel));
        }

        public double GetFreqResponseAbsSq(double frequency, int channel)
        {
            return DspLib.AbsSquare(GetFreqResponse(frequency, channel));
        }


        /// <summary>
        /// Magnitude of the high band only, from an FFT of the saved taps with a rectangular
        /// window, giving L / 2 values; it returns null before coefficients are saved.
        /// </summary>
        public double[] GetDiscreteFreqRespAbs(int channel)
        {
            double[] firHigh = (channel == 0 ? firHigh1saved : firHigh2saved);
            if ( firHigh == null )
                return null;
            int L = firHigh.Length;
            double[] respAbs = new double[L / 2];

            DspLib.FFTPow2TimeToAbsFreq(firHigh, respAbs, DspLib.ConstructTimeWindow(DspLib.TimeWindowType.Rectangular, L));
            return respAbs;
        }


        /// <summary>
        /// Turns four half-spectrum magnitude arrays into taps. Each array must hold exactly
        /// NumberOfTaps / 2 values, e.g. 512 for 1024 taps, and yields NumberOfTaps coefficients
        /// that are passed on as symmetric with the chosen window.
        /// </summary>
        internal void SetFreqRespRaw(double[] respLow1, double[] respLow2, double[] respHigh1, double[] respHigh2,
            DspLib.TimeWindowType timewindow)
        {
            if ( !CanAccess )
            {
                throw new InvalidOperationException("SetFreqRespRaw cannot be acccessed from a worker thread");
            }

            // NumberOfTaps queries the instance, so the required length follows the filter's
            // current setting.
            int L = NumberOfTaps;
            int d2 = L / 2;


            if ( respLow1.Length != d2 || respLow2.Length != d2 || respHigh1.Length != d2 || respHigh2.Length != d2 )
            {
                throw new ArgumentException("Wrong length of frequency response, not: " + d2);
            }

            double[] firLow1 = new double[L];
            double[] firLow2 = new double[L];
            DspLib.FFTPow2FreqRealToTime(respLow1, firLow1, false, true);
            DspLib.FFTPow2FreqRealToTime(respLow2, firLow2, false, true);

            double[] firHigh1 = new double[L];
            double[] firHigh2 = new double[L];
            DspLib.FFTPow2FreqRealToTime(respHigh1, firHigh1, false, true);
            DspLib.FFTPow2FreqRealToTime(respHigh2, firHigh2, false, true);


            this.SetCoefficients(firLow1, firLow2, firHigh1, firHigh2, true, timewindow);
        }

        /// <summary>
        /// One low and one high array under the same length rule, applied to both channels through
        /// SetCoefficientsBoth.
        /// </summary>
        internal void SetFreqRespRawBoth(double[] respLow, double[] respHigh, DspLib.TimeWindowType timewindow)
        {
            if ( !CanAccess )
            {
                throw new InvalidOperationException("SetFreqRespRawBoth cannot be acccessed from a worker thread");
            }

            int L = NumberOfTaps;
            int d2 = L / 2;


            if ( respLow.Length != d2 || respHigh.Length != d2 )
            {
                throw new ArgumentException("Wrong length of frequency response, not: " + d2);
            }

            double[] firLow = new double[L];
            DspLib.FFTPow2FreqRealToTime(respLow, firLow, false, true);

            double[] firHigh = new double[L];
            DspLib.FFTPow2FreqRealToTime(respHigh, firHigh, false, true);

            this.SetCoefficientsBoth(firLow, firHigh, true, timewindow);
        }



        /// <summary>
        /// Immutable bundle that lets a two-channel request travel through
        /// SynchronizationContext.Send as a single object; it adds the second channel's response to
        /// the base class.
        /// </summary>
        internal class SetFreqResp2ChannelArgs : SetFreqResp1ChannelArgs
        {
            readonly double[] resp2;

            internal SetFreqResp2ChannelArgs(double[] frequencies, double[] resp1, double[] resp2,
                bool respIn_dB,
                DspLib.TimeWindowType timewindow = DspLib.TimeWindowType.Hamming)
                : base(frequencies, resp1, respIn_dB, timewindow)
            {
                this.resp2 = resp2;
            }

            public double[] Resp2
            {
                get
                {
                    return resp2;
                }
            }
        }

        /// <param name="frequencies">in Hz</param>
        public void SetFreqRespInterpolated(double[] frequencies, double[] resp1, double[] resp2,
            bool respIn_dB, DspLib.TimeWindowType timewindow = DspLib.TimeWindowType.Hamming)
        {
            // Runs directly on the constructing thread. Otherwise Send runs the work synchronously
            // on the captured context, and the thread checks inside pass only if that context
            // executes on the constructing thread.
            SetFreqResp2ChannelArgs args = new SetFreqResp2ChannelArgs(frequencies, resp1, resp2, respIn_dB, timewindow);
            if ( CanAccess )
            {
                SetFreqRespInterpolatedImpl(args);
                return;
            }

            if ( synchronizationContext != null )
            {
                synchronizationContext.Send(SetFreqRespInterpolatedImpl, args);
            }
            else
            {
                throw new InvalidOperationException("SetFreqRespInterpolated cannot be acccessed from a worker thread. No SynchronisationContext available");
            }
        }

        /// <summary>
        /// Resamples both channel curves onto the low- and high-band grids, each NumberOfTaps / 2
        /// points at that band's spacing, then hands the four arrays to SetFreqRespRaw; both
        /// channels share the one frequency list.
        /// </summary>
        private void SetFreqRespInterpolatedImpl(object argsObj)
        {
            SetFreqResp2ChannelArgs args = argsObj as SetFreqResp2ChannelArgs;

            double[] firResponse_01LowLow1 = InterpolateFreqResponse(args.Frequencies, args.Resp1, args.RespIn_dB, FrequencyResolutionLow);
            double[] firResponse_02LowLow2 = InterpolateFreqResponse(args.Frequencies, args.Resp2, args.RespIn_dB, FrequencyResolutionLow);

            double[] firResponse_03HighHi1 = InterpolateFreqResponse(args.Frequencies, args.Resp1, args.RespIn_dB, FrequencyResolutionHigh);
            double[] firResponse_04HighHi2 = InterpolateFreqResponse(args.Frequencies, args.Resp2, args.RespIn_dB, FrequencyResolutionHigh);

            SetFreqRespRaw(firResponse_01LowLow1, firResponse_02LowLow2, firResponse_03HighHi1, firResponse_04HighHi2, args.Timewindow);
        }

        /// <summary>
        /// Packs the band edges into a tuple so they can go through the same marshalling as
        /// SetFreqRespInterpolated.
        /// </summary>
        public void SetBandpass(Double f0_Hz, Double f1_Hz, DspLib.TimeWindowType timewindow)
        {
            Tuple<Double, Double, DspLib.TimeWindowType> args = new Tuple<Double, Double, DspLib.TimeWindowType>(f0_Hz, f1_Hz, timewindow);

            if (CanAccess)
            {
                SetBandpassImpl(args);
                return;
            }

            if (synchronizationContext != null)
            {
                synchronizationContext.Send(SetBandpassImpl, args);
            }
            else
            {
                throw new InvalidOperationException("SetBandpass cannot be acccessed from a worker thread. No SynchronisationContext available");
            }
        }

        private void SetBandpassImpl(Object argsObj)
        {
            Tuple<Double, Double, DspLib.TimeWindowType> args = argsObj as Tuple<Double, Double, DspLib.TimeWindowType>;
            double f0_Hz = args.Item1;
            double f1_Hz = args.Item2;
            DspLib.TimeWindowType timewindow = args.Item3;
            // Half the tap count, the number of magnitude points SetFreqRespRawBoth requires.
            int L = NumberOfTaps / 2; // one side


            double[] respLow0 = new double[L];
            double[] respHigh0 = new double[L];
            double frequencyResolutionLow = FrequencyResolutionLow;
            double frequencyResolutionHigh = FrequencyResolutionHigh;
            double pureLowFrequency_deci_dB = PureLowFrequency_deci_dB;
            double bandwidthWindow = DspLib.FrequencyBandOfWindow(timewindow);
            // Each edge is widened by half the window's bandwidth in bins, using the spacing of
            // the band that owns that edge. With 48 kHz, 1024 taps and a window band of 4, f0 =
            // 100 Hz starts at 100 − 5.86 × 2 ≈ 88.3 Hz, and f1 = 5000 Hz ends at 5000 + 46.875 ×
            // 2 = 5093.75 Hz.
            double f0_Hz_start = f0_Hz - FrequencyResolution(f0_Hz) * bandwidthWindow / 2.0;
            double f1_Hz_end = f1_Hz + FrequencyResolution(f1_Hz) * bandwidthWindow / 2.0;

            for (int i = 0; i < L; i++)
            {
                double f_low = i * frequencyResolutionLow;
                respLow0[i] = ( f0_Hz_start <= f_low && f_low <= f1_Hz_end ) ? (1.0) : (0.0);
                double f_high = i * frequencyResolutionHigh;
                // High-band bins below PureLowFrequency_deci_dB stay zero so that low frequencies
                // come only from the low band; the low band has no cut other than the two widened
                // edges.
                respHigh0[i] = ( f0_Hz_start <= f_high && f_high <= f1_Hz_end && f_high >= pureLowFrequency_deci_dB ) ? (1.0) : (0.0);
            }

            // Set the filter coefficients
            SetFreqRespRawBoth(respLow0, respHigh0, timewindow);
        }


        /// <summary>
        /// Smooth step from 0 at x = 0 to 1 at x = 1, passing 0.5 at x = 0.5; BandpassResp uses it
        /// for both slopes.
        /// </summary>
        static double RaisedCos(double x)
        {
            return 0.5 - 0.5 * Math.Cos(Math.PI * x);
        }

        /// <summary>
        /// Target bandpass shape: 1 between f0e and f1s, raised-cosine slopes from f0s to f0e and
        /// from f1s to f1e, and 0 elsewhere. Slope widths are window bandwidths times the local bin
        /// spacing, reaching 1.1 bandwidths outside each edge for rectangular windows and 1.3 for
        /// others, and 0.1 inside.
        /// </summary>
        public class BandpassResp
        {
            double f0s;
            double f0e;
            double f1s;
            double f1e;
            double band;

            internal BandpassResp(double f0_Hz, double f1_Hz, double f0_frequencyResolution, double f1_frequencyResolution, DspLib.TimeWindowType timewindow)
            {
                band = DspLib.FrequencyBandOfWindow(timewindow);
                switch (timewindow)
                {
                    case DspLib.TimeWindowType.Rectangular:
                    case DspLib.TimeWindowType.RectangularNormed:
                        // keep it rectangular
                        this.f0s = f0_Hz - f0_frequencyResolution * band * 1.1;
                        this.f0e = f0_Hz + f0_frequencyResolution * band * 0.1;
                        this.f1s = f1_Hz - f1_frequencyResolution * band * 0.1;
                        this.f1e = f1_Hz + f1_frequencyResolution * band * 1.1;
                        break;
                    default:
                        // make sure we have a plateau from f0_F_Hz to f1_F_Hz
                        this.f0s = f0_Hz - f0_frequencyResolution * band * 1.3;
                        this.f0e = f0_Hz + f0_frequencyResolution * band * 0.1;
                        this.f1s = f1_Hz - f1_frequencyResolution * band * 0.1;
                        this.f1e = f1_Hz + f1_frequencyResolution * band * 1.3;
                        break;
                }
            }

            /// <summary>
            /// Exactly f0e or f1s returns 1, and exactly f0s or f1e returns 0. In the example
            /// above, 976.56 Hz is the slope midpoint and gives RaisedCos(0.5) = 0.5.
            /// </summary>
            public Double Amplitude(Double frequency)
            {
                if ( f0e <= frequency && frequency <= f1s )
                {
                    return 1.0;
                }
                if ( f0s < frequency && frequency < f0e ) /* transition slope */
                {
                    return FirFilterControl.RaisedCos((frequency - f0s) / (f0e - f0s));
                }
                if ( f1s < frequency && frequency < f1e ) /* transition slope */
                {
                    return FirFilterControl.RaisedCos((f1e - frequency) / (f1e - f1s));
                }
                return 0.0;
            }
        }


        /// <summary>
        /// Each edge uses the spacing of the band it falls in, the same choice SetBandpassImpl
        /// makes.
        /// </summary>
        public BandpassResp GetBandpassResp(double f0_Hz, double f1_Hz, DspLib.TimeWindowType timeWindow)
        {
            return new BandpassResp(f0_Hz, f1_Hz, FrequencyResolution(f0_Hz), FrequencyResolution(f1_Hz), timeWindow);
        }


        /// <summary>
        /// Immutable holder for a one-channel request, passed as an object through Send and used as
        /// the base for the two-channel version.
        /// </summary>
        internal class SetFreqResp1ChannelArgs
        {
            readonly double[] frequencies;
            readonly double[] resp1;
            readonly bool respIn_dB;
            readonly DspLib.TimeWindowType timewindow;

            internal SetFreqResp1ChannelArgs(double[] frequencies, double[] resp1,
                bool respIn_dB,
                DspLib.TimeWindowType timewindow = DspLib.TimeWindowType.Hamming)
            {
                this.frequencies = frequencies;
                this.resp1 = resp1;
                this.respIn_dB = respIn_dB;
                this.timewindow = timewindow;
            }
            internal double[] Frequencies
            {
                get
                {
                    return frequencies;
                }
            }
            public double[] Resp1
            {
                get
                {
                    return resp1;
                }
            }
            public bool RespIn_dB
            {
                get
                {
                    return respIn_dB;
                }
            }
            public DspLib.TimeWindowType Timewindow
            {
                get
                {
                    return timewindow;
                }
            }
        }


        /// <summary>
        /// One curve for both channels, marshalled the same way as SetFreqRespInterpolated.
        /// </summary>
        public void SetFreqRespInterpolatedBoth(double[] frequencies, double[] resp,
            bool respIn_dB, DspLib.TimeWindowType timewindow = DspLib.TimeWindowType.Hamming)
        {
            SetFreqResp1ChannelArgs args = new SetFreqResp1ChannelArgs(frequencies, resp, respIn_dB, timewindow);
            if ( CanAccess )
            {
                SetFreqRespInterpolatedBothImpl(args);
                return;
            }

            if ( synchronizationContext != null )
            {
                synchronizationContext.Send(SetFreqRespInterpolatedBothImpl, args);
            }
            else
            {
                throw new InvalidOperationException("SetFreqRespInterpolated cannot be acccessed from a worker thread. No SynchronisationContext available");
            }

        }

        private void SetFreqRespInterpolatedBothImpl(object argsObj)
        {
            // Only Resp1 is used: it is resampled onto the low and high grids and passed to
            // SetFreqRespRawBoth.
            SetFreqResp1ChannelArgs args = argsObj as SetFreqResp1ChannelArgs;

            double[] firResponse_01LowLow1 = InterpolateFreqResponse(args.Frequencies, args.Resp1, args.RespIn_dB, FrequencyResolutionLow);
            double[] firResponse_03HighHi1 = InterpolateFreqResponse(args.Frequencies, args.Resp1, args.RespIn_dB, FrequencyResolutionHigh);

            SetFreqRespRawBoth(firResponse_01LowLow1, firResponse_03HighHi1, args.Timewindow);
        }

        /// <summary>
        /// Interpolates in the reciprocal domain. dB values are negated and converted, and linear
        /// values are inverted. ConvertToLinear then resamples them to NumberOfTaps / 2 points
        /// spaced frequencyResolution apart, and the result is inverted back. A linear input of 0
        /// becomes positive infinity before resampling.
        /// </summary>
        double[] InterpolateFreqResponse(double[] frequencies, double[] resp, bool respIn_dB, double frequencyResolution)
        {
            double[] abs;
            if ( respIn_dB )
                abs = resp.Select(d => DspLib.dBToAbs(-d)).ToArray();
            else
                abs = resp.Select(d => 1.0 / d).ToArray();

            return DspLib.ConvertToLinear(frequencyResolution, NumberOfTaps / 2, frequencies, abs).Select(d => 1.0 / d).ToArray();
        }


        /// <summary>
        /// Reads lines of the form frequency;value. It skips lines of two characters or fewer,
        /// lines without ';', lines starting with '#', and lines whose first two fields fail
        /// double.TryParse under the current culture. Values are optionally converted from dB and
        /// inverted, then scaled so the largest becomes 1, and the same curve goes to both
        /// channels.
        /// </summary>
        public void SetFreqRespFromFile(string txtFile, DspLib.TimeWindowType timewindow, bool invert, bool dBvalues)
        {
            System.IO.TextReader reader = new System.IO.StreamReader(txtFile);
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

            while (reader.Peek() >= 0)
            {
                lines.Add(reader.ReadLine());
            }
            reader.Dispose();

            System.Collections.Generic.List<double> frequencies = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();

            // Starts at 0, so only a positive value can become the maximum; with no parsed line,
            // both arrays reach SetFreqRespInterpolated empty.
            double valuesMax = 0.0;

            foreach (var line in lines)
            {
                if (line.Length > 2 && line.Contains(";")) // if it is not empty
                {
                    if (line[0] != '#')
                    {
                        string[] words = line.Split(';');
                        double frequency, value;
                        if (words.Length >= 2 && double.TryParse(words[0], out frequency) && double.TryParse(words[1], out value))
                        {
                            frequencies.Add(frequency);
                            if (dBvalues) value = DspLib.dBToAbs(value);
                            if (invert) value = 1.0 / value;
                            values.Add(value);
                            if (value > valuesMax) valuesMax = value;
                        }
                    }
                }
            }

            for (int i = 0; i < values.Count; i++)
            {
                values[i] /= valuesMax;
            }

            // respIn_dB is false because any dB conversion already happened while parsing.
            this.SetFreqRespInterpolated(frequencies.ToArray(), values.ToArray(), values.ToArray(), false, timewindow);
        }


    }
}
