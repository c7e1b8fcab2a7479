/*
 * Static signal-processing helpers for calibrating a sound card and microphone at 48 kHz: they
 * read and write mono WAV and text files, average recorded sweeps, chirps and noise over
 * FrameLength-sample frames, and derive frequency responses. A typical chain goes from recording
 * to a FrameLength-sample average (AverageInTimeFromSilence), to a magnitude response via FFT
 * division (Get_FrequencySpectrum_Chirp or Calc_TransferFunction plus ConvertComplexToMagnitude),
 * to shaping (LimitResponseGain, Extrapolate_LowAndHigh, SmoothResponse, Calc_HighpassFilter), to
 * an inverse FFT and NumOfCoeff FIR coefficients that are windowed, normalised and applied with
 * FIRfilter. All state is the static fields FrameLength, NumOfCoeff and FFTresolution, which every
 * caller shares. Several methods assume a fixed Nyquist of 24000 Hz instead of deriving it from
 * Fs.
 */
namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    using BriteMex.SoundCardIO;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Numerics;
    using System.Text;
    using System.Threading;
    using BriteMex.SoundUtility;
    using System.Collections.Generic;
    using BriteMex.Plugin;
    using Jalvetro.AURICALCalibSoundCard.Logic.Properties;
    using BriteMex.Diagnostics;
    using BriteMex.Utility;
    using BriteMex.Plugin.Aud.Logic;
    using BriteMex.Drivers;


    /// <summary>
    /// A set of functions for audio signal processing
    /// </summary>
    public class Functions
    {
        /// <summary>
        /// Gets or sets the number of filter coefficients
        /// </summary>
        public static int NumOfCoeff
        {
            get
            {
                return _numOfCoeff;
            }

            set
            {
                _numOfCoeff = value;
            }
        }

        /// <summary>
        /// Frame size used by the averaging, noise-spectrum and impulse-response methods. It is not
        /// validated. Assigning it later does not change FFTresolution, which is computed only
        /// once.
        /// </summary>
        public static int FrameLength
        {
            get
            {
                return _frameLength;
            }

            set
            {
                _frameLength = value;
            }
        }

        /// <summary>
        /// Passed to the WAV writer; the spectral helpers below hard-code its half, 24000 Hz, so
        /// changing it alone does not move their frequency mapping.
        /// </summary>
        public const int Fs = 48000; // Sample Frequency
        private const int skipFrames = 2; // Skip first and last 4 frames of the recorded logsweep for a better averaging result.

        private static int _frameLength = 2048;
        /// <summary>
        /// Evaluated once during type initialisation. It reads FrameLength, so _frameLength must
        /// stay declared above it; with the default 2048 this gives 1024.
        /// </summary>
        public static int FFTresolution = FrameLength / 2;
        public static double[] DEBUGTransferFktSmooth;

        private static int _numOfCoeff = 256;

        #region File Operations
        /// <summary>
        /// Write an array to a textfile
        /// </summary>
        /// <param name="path">the textfile</param>
        /// <param name="arrayOut">the array of doubles</param>
        public static void write_to_file(double[] arrayOut, string path, string filename)
        {
            // Sets the calling thread's culture permanently, not only for this write. This makes
            // the number-to-string conversion below use '.' as the decimal separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            StringBuilder sb = new StringBuilder();

            for (var i = 0; i < arrayOut.Length; i++)
            {
                // Values are separated by single spaces, and the last value is also followed by
                // one, so the file is a single line with a trailing blank.
                sb.Append(arrayOut[i] + " ");
            }

            string fullpath = Path.Combine(path, filename);

            System.IO.File.WriteAllText(fullpath, sb.ToString());
        }

        #endregion

        #region Mathe functions

        /// <summary>
        /// Root of the mean square. An empty list gives 0/0, which is NaN.
        /// </summary>
        public static double CalcRMS(List<double> x)
        {
            double rms = 0;

            for (int i = 0; i < x.Count; i++) rms += x[i] * x[i];

            return Math.Sqrt(rms / x.Count);
        }

        /// <summary>
        /// Sample standard deviation, with an n-1 divisor. A list with one element gives 0/0, which
        /// is NaN.
        /// </summary>
        public static double CalcStd(List<double> x)
        {
            double var = 0;
            var num = x.Count();
            var mean = CalcMean(x);

            for (int i = 0; i < num; i++)
            {
                var += Math.Pow(x[i] - mean, 2);
            }

            return Math.Sqrt(var / (num - 1));
        }

        public static double CalcMean(List<double> x)
        {
            double mean = 0;
            var num = x.Count();

            foreach (var item in x) mean += item;

            return mean / num;
        }

        /// <summary>
        /// For example, a gain of 0.5 gives about -6.02 dB, 1.0 gives 0 dB, and 0 gives negative
        /// infinity.
        /// </summary>
        public static double GainTodBFromFS(double gain)
        {
            double dB = 0;

            // https://en.wikipedia.org/w/index.php?title=Decibel&oldid=537244118#Field_quantities
            dB = 20 * Math.Log10(gain / 1.0);

            return dB;
        }

        #endregion

        #region WavFileOperations

        /// <summary>
        /// Writes the samples as 16-bit PCM at Fs. Values at or beyond ±1 are clamped to ±32767,
        /// and other values are scaled by 32767 and truncated toward zero, so 0.5 becomes 16383.
        /// </summary>
        public static void WriteWavFile(IList<double> pcm, string filename)
        {
            WAVFile MySound = new WAVFile();
            MySound.Create(filename, false, Fs, 16, true);

            foreach (var item in pcm)
            {
                if (item <= -1)
                {
                    MySound.AddSample_16bit(-32767);
                }
                else if (item >= 1)
                {
                    MySound.AddSample_16bit(32767);
                }
                else
                {
                    MySound.AddSample_16bit((Int16)(item * 32767));
                }
            }
            MySound.Close();
        }

        public static List<double> ReadWavFile(string filename)
        {

            // This check is outside the try block, so its message reaches the caller unchanged
            // instead of being replaced by the generic load error.
            if (!System.IO.File.Exists(filename))
                throw new Exception($"{Resources.ErrorMsg_FileNotExist} [{filename}]");

            WAVFile ReadSoundFile = new WAVFile();
            try
            {
                ReadSoundFile.Open(filename, WAVFile.WAVFileMode.READ);


                List<Double> pcm = new List<double>();

                // Reading stops once NumSamplesRemaining drops to 4 or below, so the last few
                // samples reported by the reader are never added to the list.
                while (ReadSoundFile.NumSamplesRemaining - 4 > 0)
                {
                    pcm.Add(ReadSoundFile.GetNextSampleAsDouble());

                    // For stereo files only the first sample of each pair is kept; the second is
                    // read just to advance the reader.
                    if (ReadSoundFile.IsStereo)
                    {
                        var dummyright = ReadSoundFile.GetNextSampleAsDouble();
                    }
                }
                return pcm;
            }
            catch
            {
                // Any failure while opening or reading is replaced by a load error naming the
                // file. The original exception is not attached.
                throw new Exception($"{Resources.ErrorMsg_ErrorLoadFile} [{filename}]");
            }
            finally
            {
                ReadSoundFile.Close();
            }

        }

        #endregion

        /// <summary>
        /// Synchronous averaging of a recording that repeats every FrameLength samples. The signal
        /// region is taken to run from the first sample to the last sample whose magnitude exceeds
        /// the whole recording's RMS. That region is trimmed by 2 frames at each end, and each of
        /// the FrameLength positions is averaged across the remaining whole frames. Example: 48000
        /// samples, first loud sample at index 1000, last at 40000. This gives offset 5096 and
        /// upperlimit 35904, so frames = 30809 / 2048 = 15, and indices 5096 to 35815 are averaged.
        /// The result always has FrameLength values.
        /// </summary>
        public static List<double> AverageInTimeFromSilence(List<double> pcm)
        {
            double[] avgResult = new double[FrameLength];
            List<double> avgFrames = new List<double>();

            int offset = 0; // Offset for averaging the frames
            int upperlimit = pcm.Count - 1;
            int sawave_start = 0;
            var RMS = CalcRMS(pcm);
            var indexCnt = 0;

            foreach (var item in pcm)
            {
                // If no sample exceeds the RMS, for instance on an all-zero recording, offset
                // stays 0.
                if (Math.Abs(item) > RMS)
                {
                    offset = indexCnt;
                    break;
                }
                indexCnt++;
            }


            // Offset Anfang um 2 FraneLength erhlen, um Aussetzer der Signalerzeugung zu vermeiden
            offset = offset + 2 * FrameLength;

            // The backward scan stops before index 0, so upperlimit keeps pcm.Count - 1 when no
            // later sample exceeds the RMS.
            for (int i = pcm.Count - 1; i > 0; i--)
            {
                if (Math.Abs(pcm[i]) > RMS)
                {
                    upperlimit = i;
                    break;
                }
            }

            // Offset Ende um 2 FraneLength erhalten. Ergibt ein um 4 kleineres Array, um  Aussetzer des Logsweeps zu vermeiden
            upperlimit = upperlimit - 2 * FrameLength;

            // Anzahl Frames
            var frames = (upperlimit - offset + 1) / FrameLength;

            // Too short or too quiet recordings end up with zero or negative frames here and are
            // rejected, including an empty list.
            if (!(frames > 0)) throw new Exception(Resources.ErrorMsg_LogsweepNotRec);

            for (int i = 0; i < FrameLength; i++)
            {
                double value = 0;

                for (int j = 0; j < frames; j++)
                {
                    sawave_start = offset + j * FrameLength + i;
                    value += pcm[sawave_start];
                }
                //Mittelwert einer Frameposition
                avgResult[i] = value / frames;
                avgFrames.Add(avgResult[i]);
            }

            return avgFrames;
        }

        /// <summary>
        /// Same per-position averaging without locating or trimming the signal. Frames start at
        /// index 0, and a partial trailing frame is ignored. For example, 5000 samples give 2
        /// frames, and the last 904 samples are unused.
        /// </summary>
        public static List<double> AverageInTime(List<double> pcm)
        {
            double[] avgResult = new double[FrameLength];
            List<double> avgFrames = new List<double>();


            // Anzahl Frames
            var frames = pcm.Count / FrameLength;

            if (!(frames > 0)) throw new Exception(Resources.ErrorMsg_LogsweepNotRec);

            for (int i = 0; i < FrameLength; i++)
            {
                double value = 0;

                for (int j = 0; j < frames; j++)
                {
                    int sawave_start = j * FrameLength + i;
                    value += pcm[sawave_start];
                }
                //Mittelwert einer Frameposition
                avgResult[i] = value / frames;
                avgFrames.Add(avgResult[i]);
            }

            return avgFrames;
        }


        /// <summary>
        /// Splits the recording into whole FrameLength frames and takes each frame's FFT magnitude
        /// over FrameLength/2+1 bins. For each bin it averages the squared magnitudes across
        /// frames, multiplies that by the bin index and takes the square root. The index weighting
        /// cancels a power that falls as 1/f, so pink noise yields a roughly flat curve. Bin 0 is
        /// always 0.
        /// </summary>
        public static double[] CalcAvgPinkNoiseH(IList<double> recording)
        {
            var frames = recording.Count() / FrameLength;
            if (!(frames > 0)) throw new Exception(Resources.ErrorMsg_LogsweepNotRec);

            var freq_FramesArray = new List<double[]>();

            var absFreqSize = (FrameLength / 2) + 1;
            var recording_frame = new double[FrameLength]; // einzelnes Frame des Aufnahmearrays
            for (int frame = 0; frame < frames; frame++) // Anzahl Frames des Aufnahmearrays
            {
                for (int j = 0; j < FrameLength; j++) // Schleife für einzelnes Frame des Aufnahmearray
                {
                    // The same buffer is refilled for every frame. Each spectrum goes into its own
                    // freqFrame, so earlier results are kept.
                    recording_frame[j] = recording[frame * FrameLength + j];
                }

                var freqFrame = new double[absFreqSize];
                DspLib.FFTPow2TimeToAbsFreq(recording_frame, freqFrame, null, true);
                freq_FramesArray.Add(freqFrame);
            }


            // Gemittelte Amplitude jeder Frequenz
            var avgPinkNoise = new double[absFreqSize];
            for (int i = 0; i < absFreqSize; i++)
            {
                var x = 0.0;
                foreach (var item in freq_FramesArray)
                {
                    x += (item[i] * item[i]);
                }

                avgPinkNoise[i] = (Math.Sqrt(x * i / freq_FramesArray.Count));
            }

            return avgPinkNoise;
        }

        /// <summary>
        /// Element-wise X(f)/Y(f) of the two spectra, the reciprocal of Calc_TransferFunction. Only
        /// equal lengths are checked; any length requirement of the FFT is left to DspLib.
        /// </summary>
        public static Complex[] Calc_InverseTransferFunction(double[] x_timeDomain, double[] y_timeDomain)
        {
            // COMPUTE X(f) / Y(f)

            // check length
            if (!(x_timeDomain.Length == y_timeDomain.Length))
            {
                throw new ArgumentException("Wrong length");
            }

            // calculate X(f) / Y(f)
            var stimulus_freqAbs = DspLib.FFTPow2TimeToFrequency(x_timeDomain, null, true);
            var response_freqAbs = DspLib.FFTPow2TimeToFrequency(y_timeDomain, null, true);

            var numOfFrames = stimulus_freqAbs.Length;

            var tmpTransferFkt = new Complex[numOfFrames];

            for (int i = 0; i < numOfFrames; i++)
                tmpTransferFkt[i] = stimulus_freqAbs[i] / response_freqAbs[i];

            return tmpTransferFkt;

        }

        /// <summary>
        /// Element-wise Y(f)/X(f), where x is the stimulus and y the recorded response, both in the
        /// time domain and of equal length.
        /// </summary>
        public static Complex[] Calc_TransferFunction(double[] x_timeDomain, double[] y_timeDomain)
        {
            // COMPUTE H(f)  = Y(f) / X(f)

            // check length
            if (!(x_timeDomain.Length == y_timeDomain.Length))
            {
                throw new ArgumentException("Wrong length");
            }

            // calculate Y(f) / X(f)
            var stimulus_freqAbs = DspLib.FFTPow2TimeToFrequency(x_timeDomain, null, true);
            var response_freqAbs = DspLib.FFTPow2TimeToFrequency(y_timeDomain, null, true);

            var numOfFrames = stimulus_freqAbs.Length;

            var tmpTransferFkt = new Complex[numOfFrames];

            for (int i = 0; i < numOfFrames; i++)
                tmpTransferFkt[i] = response_freqAbs[i] / stimulus_freqAbs[i];

            return tmpTransferFkt;

        }

        /// <summary>
        /// Modifies the given magnitude array in place and returns the same instance. Bin positions
        /// are mapped as bin = N·f/24000. For N = 1025, this gives start ≈ 4.27 and length ≈ 3.42.
        /// Bin 0 is zeroed, bins 1 to 4 are tapered, and bins from 5 upward are unchanged.
        /// </summary>
        public static double[] Calc_HighpassFilter(double[] doubleArray)
        {
            int numberOfFrames = doubleArray.Length;


            double filterEnd = 100; // Filter wirkt bis 100 Hz
            double filterBegin = 20; // Filter beginnt bei 20Hz
            double nyq = 24000; // Nyqvist Frequenz

            HighPassFrequencies(doubleArray, numberOfFrames * filterEnd / nyq, numberOfFrames * (filterEnd - filterBegin) / nyq);

            return doubleArray;


        }

        /// <summary>
        /// Bins up to start-length are set to 0. Bins between that point and start are multiplied
        /// by a raised-cosine factor 0.5+0.5·cos((start-i)·π/length), which rises from 0 at
        /// start-length to 1 at start. Bins at or above start are left untouched.
        /// </summary>
        private static void HighPassFrequencies(double[] freq, double start, double length)
        {
            var x = start - length;
            var b = Math.PI / length;
            for (var i = 0; i < freq.Length; ++i)
                if (i <= x)
                    freq[i] = 0;
                else if (i < start)
                    freq[i] *= 0.50 + 0.50 * Math.Cos((start - i) * b);
        }


        public static void WriteResponseToFile(double[] F, string file, bool replace0Hz = false)
        {
            {
                var sb = new StringBuilder();
                sb.AppendLine("Frequency[Hz]\tFilter Response[dB]");

                // Bins are taken to span 0 to 24000 Hz inclusive; for 1025 bins, that is 23.4375
                // Hz per step.
                var fStep = 24000.0 / (F.Length - 1);

                for (var i = 0; i < F.Length; ++i)
                {
                    // With replace0Hz, the first row is labelled 0.1 Hz instead of 0 Hz. Numbers
                    // are formatted with the current thread culture.
                    if (i == 0 && replace0Hz)
                        sb.AppendLine(0.1.ToString() + "\t" + DspLib.AbsTodB(F[i], double.MinValue));
                    else
                        sb.AppendLine(i * fStep + "\t" + DspLib.AbsTodB(F[i], double.MinValue));
                }

                File.WriteAllText(file, sb.ToString());
            }
        }


        /// <summary>
        /// Converts the linear response into ISO R10 band values with DspLib. It writes only the
        /// bands from 10 Hz to 24000 Hz, pairing each entry of DspLib.IsoR10 with the value at the
        /// same index.
        /// </summary>
        public static void WriteR10ResponseToFile(double[] F, string file)
        {
            {
                var sb = new StringBuilder();
                sb.AppendLine("Frequency[Hz]\tFilter Response[dB]");

                var fStep = 24000.0 / (F.Length - 1);
                var R10_F = DspLib.ConvertToIsoRGain(F, fStep, DspLib.IsoRSeries.R10);

                for (var i = 0; i < DspLib.IsoR10.Count; ++i)
                {
                    var ff = DspLib.IsoR10[i];
                    if (ff >= 10 && ff <= 24000)
                        sb.AppendLine(ff + "\t" + R10_F[i]);
                }

                File.WriteAllText(file, sb.ToString());
            }
        }



        /// <summary>
        /// Clamps every value to the smallest value in h times the linear factor of limit_dB.
        /// Example: min 0.2 and limit_dB 6 give a limit of about 0.399, so 0.5 becomes 0.399 and
        /// 0.3 is kept. An empty array makes Min throw.
        /// </summary>
        public static double[] LimitResponseGain(double[] h, double limit_dB)
        {
            var dest = new double[h.Length];
            var min = h.Min(); // EQ-Verstärkungswert (Abs) bei Nyquist Frequenz als Minimum
            var limit = min * DspLib.dBToAbs(limit_dB); // Maximal doppelte Verstärkung (6dp) als Minimalwert bzw, Begrenzung der EQ Verstärkung
            for (var i = 0; i < h.Length; ++i)
                dest[i] = h[i] < limit ? h[i] : limit; // Begrenzung des EQ-Verstärkungswerts auf Limit, um vermutlich falsche/Stark erhöhte Verstärkungswert des Mic-Signals bei besonderen Frequenzen abzuschwächen (z.B. 15kHz beim Y013b-Mic)
            return dest;
        }


        /// <summary>
        /// Bin indices come from length·f/24000, rounded by Convert.ToInt32 with ties to even. The
        /// reference level is the RMS of bins between 500 Hz and 2000 Hz. Example for length 1025
        /// with 16000, 20000 and 100 Hz: high start 683, high end 854, low end 4, and RMS over bins
        /// 21 to 84.
        /// </summary>
        public static double[] Extrapolate_LowAndHigh(double[] realArray, int startFreq_hb, int endFreq_hb, int startFreq_lb)
        {
            var nyc_frq = 24000.0;
            var length = realArray.Count();

            var startValue_HighFrq = Convert.ToInt32(length * startFreq_hb / nyc_frq);
            var endValue_HighFrq = Convert.ToInt32(length * endFreq_hb / nyc_frq);
            var endValue_LowFrq = Convert.ToInt32(length * startFreq_lb / nyc_frq);

            var testFqr_500 = Convert.ToInt32(length * 500 / nyc_frq);
            var testFqr_2000 = Convert.ToInt32(length * 2000 / nyc_frq);

            var rms = 0.0;
            double[] dest = new double[realArray.Count()];


            for (int i = testFqr_500; i < testFqr_2000; i++)
            {
                rms += realArray[i] * realArray[i];
            }
            var rmsFilter = Math.Sqrt(rms / (testFqr_2000 - testFqr_500));

            Array.Copy(realArray, dest, realArray.Count());
            // Everything from the high start bin up is first set to the reference level. The ramp
            // below then overwrites only the high start to high end part.
            for (int i = startValue_HighFrq; i < realArray.Count(); i++)
            {
                dest[i] = rmsFilter;
            }

            // Bins below the low limit copy dest[endValue_LowFrq]. That bin still holds the
            // original value unless it lies in the region already set to the reference level.
            for (int i = 0; i < endValue_LowFrq; i++) // Konstanter EQ-Wert unterhalb startFreq_lb
            {
                dest[i] = dest[endValue_LowFrq];
            }

            // Linear blend from the original value to the reference level. At i = 683 the weight
            // is 1, so the original is kept; it falls toward 0 near bin 854. Bins from 854 on keep
            // the pure reference level.
            for (int i = startValue_HighFrq; i < endValue_HighFrq; i++)
            {
                dest[i] = rmsFilter + ((realArray[i] - rmsFilter) * ((endValue_HighFrq - i) / (double)(endValue_HighFrq - startValue_HighFrq)));
            }

            return dest;

        }

        /// <summary>
        /// Fractional-bandwidth smoothing. Because f/stepWidth equals i, the half-width is
        /// round(i·factor/2) bins, with ties to even. With factor 0.25, bins 0 to 4 are copied
        /// unchanged, and bin 100 gets a half-width of 12 and a 25-point Hamming window. Each
        /// output is the window-weighted power mean sqrt(Σw·x²/Σw).
        /// </summary>
        public static double[] SmoothResponse(double[] x, double factor = 0.25)
        {
            var dest = new double[x.Length];

            var nyc = 24000.0; //  Fs/2     = Nyqvist-Frequenz
            var stepWidth = nyc / (x.Length - 1); // Nyqvist-Frequenz / Anzahl Frames ganztägig (256/2 = 128 = 24000 Hz/128 = 187.5 Hz )

            for (int i = 0; i < dest.Length; ++i)
            {
                var f = i * stepWidth;
                var fLeftRight = f * factor; // 25% deta_f --> [xHz - 0.25Hz; xHz + 0.25Hz]
                var iLeftRight = Convert.ToInt32(0.5 * fLeftRight / stepWidth);  // Konvertierung in Array-Positionen

                if (iLeftRight < 1)
                {
                    dest[i] = x[i];
                    continue;
                }
                var rms = 0.0;
                var amplitudes = 0.0;
                var twFctns = new DspLib.HammingTimeWindow(iLeftRight * 2 + 1);
                for (var n0 = i - iLeftRight; n0 <= i + iLeftRight; ++n0)
                {
                    // Window positions past either end reuse the first or last value, so edge bins
                    // are averaged against a constant continuation.
                    var xAbs = n0 < 0 ? x[0] : n0 >= x.Length ? x[x.Length - 1] : x[n0];
                    var ampl = twFctns.Amplitude(n0 - i + iLeftRight);
                    amplitudes += ampl;
                    rms += ampl * xAbs * xAbs;
                }

                dest[i] = Math.Sqrt(rms / amplitudes);
            }

            return dest;
        }

        public static double[] ConvertComplexToMagnitude(Complex[] complexArray)
        {
            double[] magnitudeArray = new double[complexArray.Length];

            // Umwandlung komplexer Zehlen in positiven Real-Zahlen
            for (int i = 0; i < complexArray.Length; i++)
            {
                magnitudeArray[i] = complexArray[i].Magnitude;
            }

            return magnitudeArray;

        }

        /// <summary>
        /// The time buffer is FrameLength long (2048 by default), so the length of the inverse
        /// transform follows FrameLength and not the input length.
        /// </summary>
        public static double[] Calc_ImpulseResponse(double[] transferFkt)
        {
            // IFFT, Konvertierung von Frequenzspektrum in Impulsantwort
            double[] impulseResp = new double[FrameLength];

            DspLib.FFTPow2FreqRealToTime(transferFkt, impulseResp, false, true);

            return impulseResp;

        }

        /// <summary>
        /// Same inverse transform into a fixed 256-sample buffer, independent of FrameLength and
        /// NumOfCoeff.
        /// </summary>
        public static double[] Calc_ImpulseResponseMOV(double[] transferFkt)
        {
            // IFFT, Konvertierung in Impulsantwort
            double[] impulseResp = new double[256];

            DspLib.FFTPow2FreqRealToTime(transferFkt, impulseResp, false, true);

            return impulseResp;

        }

        /// <summary>
        /// Copies NumOfCoeff samples centred on the middle of the response. For a length of 2048
        /// and 256 coefficients, this is indices 896 to 1151; for a 256-sample response, it is the
        /// whole buffer. Responses shorter than NumOfCoeff throw an index error.
        /// </summary>
        public static double[] Calc_CoefficientsNoWindow(double[] impulseResp)
        {
            // Abschneiden
            var len = impulseResp.Length;

            // Direktes Koppieren der mittleren Impulsantwort
            double[] EQcoeffNoScaling = new double[NumOfCoeff];

            for (int i = 0; i < NumOfCoeff; ++i)
                EQcoeffNoScaling[i] = impulseResp[len / 2 - NumOfCoeff / 2 + i];

            return EQcoeffNoScaling;
        }


        /// <summary>
        /// Uses a Hann window of NumOfCoeff+2 points and reads points 1 to NumOfCoeff, skipping the
        /// two outer points. coeffOrg is therefore expected to hold NumOfCoeff values, as
        /// Calc_CoefficientsNoWindow returns.
        /// </summary>
        public static double[] Calc_CoefficientsWindow(double[] coeffOrg)
        {
            // Windowing
            double[] EQcoeffNoScaling = new double[coeffOrg.Length];
            var twFtn = new DspLib.HannTimeWindow(NumOfCoeff + 2);

            // alle Frames mit Fensterfunktion verarbeiten
            for (int i = 0; i < coeffOrg.Length; i++)
            {
                EQcoeffNoScaling[i] = coeffOrg[i] * twFtn.Amplitude(i + 1);
            }

            return EQcoeffNoScaling;
        }

        /// <summary>
        /// Calculates the max absolute value of x
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double Calc_AbsMaxValue(double[] x)
        {
            // Starting at 0 means an empty array returns 0.
            double maxValue = 0;

            foreach (double y in x)
            {
                if (Math.Abs(y) > maxValue)
                {
                    maxValue = Math.Abs(y);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// The peak magnitude in dB, used as a normalising factor. All-zero coefficients give
        /// negative infinity.
        /// </summary>
        public static double Calc_Coeffscaling_dB(double[] EQcoeffNoScaling)
        {
            // Get Normalizing Factor in dB scale
            var maxValue = Calc_AbsMaxValue(EQcoeffNoScaling);
            var EQcoeffScaling = 20 * Math.Log10(maxValue);

            return EQcoeffScaling;
        }


        /// <summary>
        /// Divides by the peak magnitude, so the largest coefficient becomes ±1. The peak is
        /// returned through maxValue so callers can undo the scaling. All-zero input gives 0/0,
        /// which is NaN, for every entry.
        /// </summary>
        public static List<double> Normalize_EQcoeff(double[] EQcoeffNoScaling, out double maxValue)
        {
            // Normalize and return the EQ coefficient as list

            List<double> EQcoeffScaled = new List<double>();
            maxValue = Calc_AbsMaxValue(EQcoeffNoScaling);

            foreach (double EQcoeff in EQcoeffNoScaling)
            {
                EQcoeffScaled.Add(EQcoeff / maxValue);
            }

            return EQcoeffScaled;
        }

        /// <summary>
        /// DIRECT FORM CONVOLUTION -> https://en.wikipedia.org/wiki/Convolution#Discrete_convolution
        /// </summary>
        /// <param name="b">A list of coefficients scaled (between -1 and 1) representing the impulse response of a Finite impulse response filter (FIR).</param>
        /// <param name="x">A list representing the input of the FIR.</param>
        /// <returns></returns>
        public static List<double> FIRfilter(List<double> b, List<double> x)
        {
            // Output has x's length; the M-1 tail samples of the full convolution are not
            // produced. Samples before x[0] count as zero. Example: b = [0.5, 0.5] and x = [1, 2,
            // 3] give [0.5, 1.5, 2.5].
            int M = b.Count;
            int N = x.Count;
            double[] y = new double[N];

            for (int i = 0; i < N; ++i)
            {
                double value = 0;

                for (int j = M - 1; j >= 0; --j)
                {
                    if ((i - j) < 0)
                        continue; // indicies are negative, so leads to deictions

                    value += b[j] * x[i - j];
                }

                y[i] = value;
            }

            return y.ToList();
        }

        /// <summary>
        /// Averages the recorded chirp to one FrameLength frame and divides its spectrum by the
        /// reference chirp's spectrum, returning the magnitude per bin. The reference WAV must
        /// therefore yield exactly FrameLength samples after ReadWavFile drops its final samples,
        /// or the length check throws.
        /// </summary>
        public static double[] Get_FrequencySpectrum_Chirp(double[] RecordedChirp)
        {
            var originalChirp = Get_OriginalChirp();
            var refConvolved_timeDomain = AverageInTimeFromSilence(RecordedChirp.ToList()).ToArray();

            // calculate H(f)  = Y(f) / X(f)

            if (!(refConvolved_timeDomain.Length == originalChirp.Length))
            {
                throw new ArgumentException("Wrong length");
            }

            var refConvolved_Freq = DspLib.FFTPow2TimeToFrequency(originalChirp, null, true);
            var recordedConvolved_Freq = DspLib.FFTPow2TimeToFrequency(refConvolved_timeDomain, null, true);

            var numFrames = refConvolved_timeDomain.Length;
            var numFreqs = refConvolved_Freq.Length;
            var transferFkt = new double[numFreqs];

            for (int i = 0; i < numFreqs; i++)
                transferFkt[i] = (recordedConvolved_Freq[i] / refConvolved_Freq[i]).Magnitude;

            return transferFkt;

        }

        public static double[] Get_OriginalChirp()
        {
            var fullPath = GetFileFrom_CalibrationSounds("RT_Chirp_2048_100-16k.wav");

            return ReadWavFile(fullPath).ToArray();

        }

        /// <summary>
        /// Resolves a file under the CalibrationSounds folder of the installation directory. A
        /// missing file is traced, shown to the user, and then thrown as an exception, so callers
        /// see it twice.
        /// </summary>
        public static string GetFileFrom_CalibrationSounds(string filename)
        {
            var examplefile = Path.Combine(InstalledInfo.BaseDirectory, @"CalibrationSounds\" + filename);
            var fi = new FileInfo(examplefile);
            if (fi.Exists)
                return examplefile;
            else
            {
                var message = $"{Resources.FileNotFound} {examplefile}";
                OdsTrace.Instance.WriteError(message);
                ErrorHandling.ShowError(message);
                throw new Exception(message);
            }
        }


        /// <summary>
        /// Splits the spectrum into consecutive blocks of arrayLength/numberOfpins values and
        /// returns the mean of each block; the blocks do not overlap. Example: 1025 values and 24
        /// pins give a step of 42 and blocks starting at 0 to 966, so 24 means, with the last 17
        /// values unused. A numberOfpins of 0 throws DivideByZeroException.
        /// </summary>
        public static double[] MovingAvgFilter(double[] spectrum, int numberOfpins)
        {
            //Gleitender Mittelwert
            int arrayLength = spectrum.Length;
            int stepWith = arrayLength / numberOfpins;
            List<double> List24Values = new List<double>();
            List<double> stepValues = new List<double>();

            for (int i = 0; i + stepWith <= arrayLength && i < arrayLength - 1; i += stepWith)
            {
                stepValues.Clear();
                for (int j = 0; j < stepWith; j++)
                {
                    stepValues.Add(spectrum[i + j]); // 24 pins
                }
                var avgValues = CalcMean(stepValues);
                List24Values.Add(avgValues);
            }

            return List24Values.ToArray();
        }
    }
}
