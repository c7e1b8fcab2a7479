/*
 * Array and list helpers for measurement signals: locating an impulse in a response, dividing a
 * recording's spectrum by its excitation's, estimating a tone's frequency, THD and THD+N from a
 * magnitude spectrum, nearest-index searches on sorted lists, and averages, RMS, RSS and summary
 * statistics. GetSampleOffsetInSilenceWindow falls back to GetSampleOffset when it finds no quiet
 * stretch. FindPureToneAnalyzation passes FindMainIndex's fractional peak into CalPureToneAnalyze.
 * The cross-correlation methods take optional spectrum callbacks, such as those from
 * BandPassFilter.Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using NorsaVel.NumLib.FFT;
using NorsaVel.NumLib;

namespace NorsaVel.SignalProcessing
{
    public static class ListAlgorithms
    {
        /// <summary>
        /// Finds the quietest of the half-overlapping windows and widens it to neighbouring windows
        /// below a quarter of mean power. It returns the index of the largest squared sample in
        /// that span, and winlength divides the length, so it must be positive.
        /// </summary>
        public static int GetSampleOffsetInSilenceWindow(double[] xs, int winlength)
        {

            double[] xs2 = new double[xs.Length];
            double xsum = 0;
            for (int i = 0; i < xs.Length; i++)
            {
                xs2[i] = xs[i] * xs[i];
                xsum += xs2[i];
            }
            double avg = xsum / xs.Length;

            // Windows start every winlength/2 samples and the last ones wrap to the start. For
            // example, 1000 samples with winlength 100 give 20 windows, and the 20th covers
            // 950..999 and then 0..49.
            int num_windows = (xs.Length * 2 / winlength);
            int minindex = 0;
            double minpow = double.MaxValue;
            double[] windows = new double[num_windows];
            for (int windowindex = 0; windowindex < num_windows; windowindex++)
            {
                int offset = windowindex * winlength / 2;
                int end_offset = offset + winlength;
                xsum = 0;
                for (int i = offset; i < end_offset; i++)
                {
                    int idx = i;
                    if (idx < 0)
                    {
                        idx += xs.Length;
                    }
                    if (idx >= xs.Length)
                    {
                        idx -= xs.Length;
                    }
                    xsum += xs2[idx];
                }
                windows[windowindex] = xsum / winlength;
                if (windows[windowindex] < minpow)
                {
                    minpow = windows[windowindex];
                    minindex = windowindex;
                }
            }
            int firstidx = minindex;
            int lastidx = minindex;
            // Requires mean power to exceed the quietest window by at least 24 dB, as computed by
            // AmpSqTo_dB; otherwise the plain peak search is used. A fully silent window (minpow
            // 0) makes the ratio infinite, so it passes.
            if (Functions.AmpSqTo_dB((double)avg / minpow) < 24)
            {
                return GetSampleOffset(xs, causalImpulse: false);
            }
            // firstidx ends as the quiet window nearest below minindex, and lastidx as the
            // farthest quiet window above it, because later matches overwrite earlier ones. The
            // minimum window itself is not tested.
            for (int i = 0; i < num_windows; i++)
            {
                if (i < minindex)
                {
                    if (windows[i] < avg / 4)
                    {
                        firstidx = i;
                    }
                }
                if (i > minindex)
                {
                    if (windows[i] < avg / 4)
                    {
                        lastidx = i;
                    }
                }
            }

            // The search runs from the start of firstidx's window to the start of lastidx's. If
            // neither side had a quiet window, both equal minindex, the loop is empty and 0 is
            // returned.
            int offset_start = firstidx * winlength / 2;
            int offset_last = lastidx * winlength / 2;
            double maxpow = double.MinValue;
            int maxindex = 0;

            for (int i = offset_start; i < offset_last; i++)
            {
                int idx = i;
                if (idx < 0)
                {
                    idx += xs.Length;
                }
                if (idx >= xs.Length)
                {
                    idx -= xs.Length;
                }
                if (xs2[i] > maxpow)
                {
                    maxpow = xs2[i];
                    maxindex = i;
                }
            }
            return maxindex;

        }
        /// <summary>
        /// works for noisy impulses that are diluted
        /// </summary>
        /// <param name="xs"></param>
        public static int GetSampleOffsetInNoise(double[] xs)
        {
            // Returns the centre of the three-sample run of one sign (all positive, or all
            // zero-or-negative) with the largest summed square. Neighbours wrap around the array
            // ends. Any qualifying run beats the -200 start because squares are never negative; if
            // no run qualifies, the result is 0. For example, 0.2, 0.9, 0.8 sum to 1.49 with the
            // centre at the 0.9 sample.
            int mainindex = 0;
            double maxvalue = -200;
            double[] xs2 = xs.Select(a => a * a).ToArray();
            bool[] sgn = xs.Select(a => a > 0).ToArray();
            for (int i = 0; i < xs.Length; i++)
            {
                int i0 = i - 1;
                int i2 = i + 1;
                if (i0 < 0)
                {
                    i0 += xs.Length;
                }
                if (i2 >= xs.Length)
                {
                    i2 -= xs.Length;
                }
                if ((sgn[i0] && (sgn[i] && sgn[i2])) || ((!sgn[i0] && !sgn[i]) && !sgn[i2]))
                {
                    //midpoints
                    double val = xs2[i0] + xs2[i] + xs2[i2];
                    if (val > maxvalue)
                    {
                        maxvalue = val;
                        mainindex = i;
                    }
                }
            }
            return mainindex;
        }

        /// <summary>
        /// Finds the sample with the largest magnitude. For a causal impulse that stands more than
        /// 20 dB above the largest sample outside half the length around it, the earliest sample
        /// within an eighth of the length before the maximum that lies more than 10 dB above that
        /// level and less than 30 dB below the maximum is returned instead.
        /// </summary>
        /// <param name="xs"></param>
        /// <param name="causalImpulse"></param>
        /// <returns></returns>
        public static int GetSampleOffset(double[] xs, bool causalImpulse )
        {
            // Magnitudes are stored so the later passes need not recompute Abs. Starting the
            // maximum at -1 makes an all-zero input yield index 0.
            int ibasemax = 0;
            double[] mags = new double[xs.Length];
            double dBbasemax = -1;
            for (int i = 0; i < xs.Length; ++i)
            {
                double mag = Math.Abs(xs[i]);
                mags[i] = mag;
                if (mag > dBbasemax)
                {
                    dBbasemax = mag;
                    ibasemax = i;
                }
            }

            int maxindex = ibasemax;
            // Convert.ToInt32 rounds half to even, so this comes to about a quarter of the length.
            // With 1000 samples it is 250, and samples more than 250 from the peak set the
            // reference level min2ndeighth, which is their largest magnitude.
            int secondeighth = Convert.ToInt32(0.5 * xs.Length) / 2;
            double min2ndeighth = -1;
            for (int i = 0; i < xs.Length; i++)
            {
                if ((Math.Abs(i - maxindex) > secondeighth) && (mags[i] > min2ndeighth))
                {
                    min2ndeighth = mags[i];
                }
            }
            double dBavgmags = Functions.AmpTo_dB(dBbasemax);
            double db2ndeighthmin = Functions.AmpTo_dB(min2ndeighth);
            if (causalImpulse && (dBavgmags > (db2ndeighthmin + 20)))
            {
                
                int secondindex = maxindex;

                // Walks back secondeighth/2 samples (125 for 1000) from the peak, wrapping below 0
                // to the array end. The last qualifying index wins, so a match reached by wrapping
                // is returned even though it lies after the peak in array order.
                for (int i = 0; i < secondeighth / 2; i++)
                {
                    int midindex = maxindex;
                    int index = midindex - i;
                    if (index < 0)
                        index += mags.Length;
                    double mmg = Functions.AmpTo_dB(mags[index]);
                    if (mmg > db2ndeighthmin + 10 && mmg> dBavgmags-30)
                        secondindex = index;
                }
                return secondindex;
            }
            else
            {
                return maxindex;
            }
        }

        /// <summary>
        /// cross correlation, recording is the impulse response recorded by a microphone,
        /// signal is the input that created the recording.
        /// Calculating in frequency space and doing the inverse FFT leaves an output
        /// that has wrap(-x) = recording * signal* /(signal*signal*)
        /// each sample is normalized to the magnitude of each frequency part of the signal. 
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="recording"></param>
        /// <param name="preFilter"></param>
        /// <param name="postFilter"></param>
        /// <returns></returns>
        public static double[] CrossCorrelate1To1(float[] signal, double[] recording,
            Action<Complex[]> preFilter = null, Action<Complex[]> postFilter = null)
        {
            // Both arrays must be the same length because the spectra are divided entry by entry.
            // preFilter shapes only the recording spectrum before the division, postFilter shapes
            // the quotient, and the inverse transform is asked for signal.Length samples.
            if (signal.Length != recording.Length)
            {
                throw new ArgumentException("Not same length");
            }
            Complex[] Fsignal = Transform.FFT<float>(signal, false);
            Complex[] Frecording = Transform.FFT<double>(recording, false);
            Complex[] correlation = new Complex[Fsignal.Length];

            if (preFilter != null)
                preFilter(Frecording);
            for (int i = 0; i < Fsignal.Length; i++)
                correlation[i] = Frecording[i] / Fsignal[i];

            if (postFilter != null)
                postFilter(correlation);

            return Transform.FFTI(correlation, true, signal.Length);
        }

        /// <summary>
        /// Rounds to a whole number of periods in the FFT window, so the result is a multiple of
        /// samplerate/fftSize. For 1000 Hz at 48000 Hz with 4096 points, 4096/48 ≈ 85.3 rounds to
        /// 85 periods, giving 85·48000/4096 ≈ 996.09 Hz. Less than half a period per window rounds
        /// to 0 periods and yields 0 Hz.
        /// </summary>
        public static double GetClosestFrequency(double frequency, double samplerate, int fftSize)
        {
            // given frequency, samplerate and fftSize, gives nearest natural frequency
            double wavelengthinSamples = samplerate / frequency;
            int periodsInWindow = Convert.ToInt32((fftSize) / wavelengthinSamples);
            wavelengthinSamples = Convert.ToDouble(fftSize) / periodsInWindow;
            return samplerate / wavelengthinSamples;
        }
        /// <summary>
        /// Divides the spectrum of the recording by the spectrum of the signal and transforms back.
        /// Both are zero padded to the smallest power of two that holds the recording, so the
        /// signal may be shorter than the recording.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="recording"></param>
        /// <param name="preFilter"></param>
        /// <param name="postFilter"></param>
        /// <returns></returns>
        public static double[] CrossCorrelate<T1, T2>(T1[] signal, T2[] recording, Action<Complex[]> preFilter = null, Action<Complex[]> postFilter = null)
        {
            if (recording.Length < signal.Length)
                throw new ArgumentException("Recording is shorter than signal");
            // Finds the smallest power of two, at least 2, that is not below the recording length.
            // 1000 samples give 1024, and exactly 1024 stays 1024.
            int pwr = 1;
            while (1 << pwr < recording.Length)
                pwr++;
            int size = 1 << pwr;
            double[] tmpsignal = new double[size];
            double[] tmprecording = new double[size];
            for (int i = 0; i < signal.Length; i++)
                tmpsignal[i] = Convert.ToDouble(signal[i]);
            for (int i = 0; i < recording.Length; ++i)
                tmprecording[i] = Convert.ToDouble(recording[i]);
            Complex[] Fsignal = Transform.FFT<double>(tmpsignal, false);
            Complex[] Frecording = Transform.FFT<double>(tmprecording, false);
            // As in CrossCorrelate1To1, preFilter acts only on the recording spectrum and
            // postFilter acts on the quotient.
            if (preFilter != null)
                preFilter(Frecording);
            Complex[] correl = new Complex[Fsignal.Length];
            for (int i = 0; i < Fsignal.Length; ++i)
                correl[i] = Frecording[i] / Fsignal[i];


            if (postFilter != null)
                postFilter(correl);


            return Transform.FFTI(correl, true);
        }

        /// <summary>
        /// Returns a fractional index: the power-weighted centroid of the bins within max(peak/3,
        /// 2) of the largest value, clipped to the list. A peak at 30 uses bins 20..40. If every
        /// value is below -1, the peak stays at 0. If every bin in the span is zero, the ratio is
        /// 0/0 and the result is NaN.
        /// </summary>
        public static double FindMainIndex(IList<double> values)
        {
            int n = values.Count;
            double maxval = -1;
            int mainidx = 0;
            for (int i = 0; i < n; i++)
            {
                if (values[i] > maxval)
                {
                    maxval = values[i];
                    mainidx = i;
                }
            }
            int width = mainidx / 3;
            if (width < 2)
                width = 2;
            int first = mainidx - width;
            int last = mainidx + width;
            if (first < 0)
                first = 0;
            if (last >= n)
                last = n - 1;
            double sum = 0;
            double retval = 0;
            for (int i = first; i <= last; i++)
            {
                double val = values[i];
                double powerfreq = val * val;
                sum += powerfreq;
                retval += powerfreq * i;
            }
            retval /= sum;
            return retval;
        }
        /// <summary>
        /// this calculates the main frequency of a spectrum as the power weighted centroid
        /// around its maximum.
        /// spectrum is a magnitude array, usually fft using one-sided fft size/2 long.
        /// </summary>
        /// <param name="frequencyResolution"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static double FindMainFrequency(double frequencyResolution, IList<double> values)
        {
            // For example, a centroid of 20.4 bins at 2.93 Hz per bin gives about 59.8 Hz.
            return FindMainIndex(values) * frequencyResolution;

        }

        /// <summary>
        /// Runs FindMainIndex once and shares the fractional index with CalPureToneAnalyze, so the
        /// frequency and the distortion figures refer to the same peak.
        /// </summary>
        public static PureToneAnalyzation FindPureToneAnalyzation(double frequencyResolution, IList<double> values)
        {
            double mainIndex = FindMainIndex(values);
            double mainfrequency = mainIndex * frequencyResolution;
            double thdn, thd, amp;
            ListAlgorithms.CalPureToneAnalyze(values, mainIndex, out thdn, out thd, out amp);
            return new PureToneAnalyzation(mainfrequency, thdn, thd, amp);
        }
        /// <summary>
        /// Splits spectrum power into a main band of ±main/2 bins (at least 1) around the rounded
        /// peak and everything else. All power outside the band counts as noise for THD+N. The part
        /// of it within 3 bins of a whole multiple (2 or more) of mainIndex also counts as
        /// distortion for THD. Both figures are percentages of total power, including the main
        /// band.
        /// </summary>
        static void CalPureToneAnalyze(IList<double> values, double mainIndex, out double thdn, out double thd, out double amp)
        {
            int n = values.Count;
            int main = (int)(mainIndex + 0.5);
            int bandwidth = main / 2;
            if (bandwidth < 1)
                bandwidth = 1;
            int first = main - bandwidth;
            int last = main + bandwidth;
            if (first < 0)
                first = 0;
            if (last >= n)
                last = n - 1;

            double pwr_noise = 0;
            double pwr_dist = 0;
            double pwr_total = 0;
            double pwr_main = 0;
            for (int i = 0; i < n; ++i)
            {
                double powerfreq = values[i] * values[i];
                if ((i < first) || (i > last))
                {
                    pwr_noise += powerfreq;
                    // Convert.ToInt32 picks the nearest multiple. With mainIndex 10.2, bin 31
                    // gives 3.04, which becomes 3 with centre 30.6; bin 31 is within 3 of that
                    // centre, so its power counts as harmonic.
                    int harmonic = Convert.ToInt32(i / mainIndex);
                    double harmonichalf = Convert.ToInt32(i / mainIndex) * mainIndex;
                    if ((harmonic >= 2) && (i >= (harmonichalf - 3)) && (i <= (harmonichalf + 3)))
                        pwr_dist += powerfreq;
                }
                else
                    pwr_main += powerfreq;
                pwr_total += powerfreq;
            }
            if (pwr_total == 0.0)
            {
                thd = 0.0;
                thdn = 0.0;
                amp = 0.0;
                return;
            }

            // Both figures are root power ratios in percent, so 1% of total power outside the band
            // gives a THD+N of 10%.
            thdn = (100.0 * Math.Sqrt(pwr_noise / pwr_total));
            thd = (100.0 * Math.Sqrt(pwr_dist / pwr_total));
            // Treats the root of main-band power as an RMS value and scales it by √2 to a peak
            // amplitude, which PureToneAnalyzation.RMS divides back out.
            amp = Constants.SQRT2 * Math.Sqrt(pwr_main);
        }
        /// <summary>
        /// The list must be sorted ascending. A value at or beyond either end returns that end;
        /// otherwise the loop keeps list[imin] &lt; x &lt; list[imax] until the two are neighbours.
        /// For [1,3,5,7] and x = 4, low returns 1 (value 3) and !low returns 2 (value 5).
        /// </summary>
        public static int ClosestIndexOf<T>(this IList<T> list, T x, bool low = true) where T : IComparable<T>
        {
            //very similar to BinarySearch
            //ignore race conditions
            int imin = 0;
            int imax = list.Count - 1;
            if (x.CompareTo(list[imax]) >= 0)
                return imax;
            if (x.CompareTo(list[imin]) <= 0)
                return imin;
            while ((imax - imin) > 1)
            {
                int mid = (imax + imin) >> 1;
                int comp = list[mid].CompareTo(x);
                if (comp == 0)
                    return mid;
                if (comp > 0)
                    imax = mid;
                else
                    imin = mid;
            }
            return low ? imin : imax;
        }
        /// <summary>
        /// Runs the same search, then returns whichever neighbour is nearer; on a tie, low picks
        /// imin and !low picks imax. For [1,3,6,7] and x = 4, the value 3 is nearer, so index 1 is
        /// returned.
        /// </summary>
        public static int ClosestIndexOfDistance(this IList<int> list, int x, bool low = true)
        {
            //very similar to BinarySearch
            //ignore race conditions
            int imin = 0;
            int imax = list.Count - 1;
            if (x.CompareTo(list[imax]) >= 0)
                return imax;
            if (x.CompareTo(list[imin]) <= 0)
                return imin;
            while ((imax - imin) > 1)
            {
                int mid = (imax + imin) >> 1;
                int comp = list[mid].CompareTo(x);
                if (comp == 0)
                    return mid;
                if (comp > 0)
                    imax = mid;
                else
                    imin = mid;
            }
            int val = Math.Abs(list[imax] - x);
            int valmin = Math.Abs(list[imin] - x);
            if (low ? valmin > val : valmin >= val)
                return imax;
            return imin;
        }
        /// <summary>
        /// The negated tests give the same tie rule as the int version. A NaN distance makes both
        /// comparisons false, so imax is returned.
        /// </summary>
        public static int ClosestIndexOfDistance(this IList<double> list, double x, bool low = true)
        {
            //very similar to BinarySearch
            //ignore race conditions
            int imin = 0;
            int imax = list.Count - 1;
            if (x.CompareTo(list[imax]) >= 0)
                return imax;
            if (x.CompareTo(list[imin]) <= 0)
                return imin;
            while ((imax - imin) > 1)
            {
                int mid = (imax + imin) >> 1;
                int comp = list[mid].CompareTo(x);
                if (comp == 0)
                    return mid;
                if (comp > 0)
                    imax = mid;
                else
                    imin = mid;
            }
            double val = Math.Abs(list[imax] - x);
            double valmin = Math.Abs(list[imin] - x);
            if (low ? !(valmin <= val) : !(valmin < val))
                return imax;
            return imin;
        }

        /// <summary>
        /// Expects a descending list; negating CompareTo flips the search direction. With [9,7,5,3]
        /// and x = 6, the values 7 and 5 are equally near, so low gives index 1 and !low gives
        /// index 2.
        /// </summary>
        public static int ClosestIndexOfReversedDistance(this IList<int> list, int x, bool low = true)
        {
            //very similar to BinarySearch
            //ignore race conditions
            int imin = 0;
            int imax = list.Count - 1;
            if (-x.CompareTo(list[imax]) >= 0)
                return imax;
            if (-x.CompareTo(list[imin]) <= 0)
                return imin;
            while ((imax - imin) > 1)
            {
                int mid = (imax + imin) >> 1;
                int comp = -list[mid].CompareTo(x);
                if (comp == 0)
                    return mid;
                if (comp > 0)
                    imax = mid;
                else
                    imin = mid;
            }
            int val = Math.Abs(list[imax] - x);
            int valmin = Math.Abs(list[imin] - x);
            if (low ? valmin > val : valmin >= val)
                return imax;
            return imin;
        }
        /// <summary>
        /// Descending counterpart of ClosestIndexOf: low returns the lower index, which holds the
        /// larger value. For [9,7,5,3] and x = 6, that is index 1 (value 7).
        /// </summary>
        public static int ClosestIndexOfReversed<T>(this IList<T> list, T x, bool low = true) where T : IComparable<T>
        {
            //very similar to BinarySearch
            //ignore race conditions
            int imin = 0;
            int imax = list.Count - 1;
            if (-x.CompareTo(list[imax]) >= 0)
                return imax;
            if (-x.CompareTo(list[imin]) <= 0)
                return imin;
            while ((imax - imin) > 1)
            {
                int mid = (imax + imin) >> 1;
                int comp = -list[mid].CompareTo(x);
                if (comp == 0)
                    return mid;
                if (comp > 0)
                    imax = mid;
                else
                    imin = mid;
            }
            return low ? imin : imax;
        }
        /// <summary>
        /// Divides the running total by the number of items counted in the same single pass.
        /// </summary>
        public static Complex Average(this IEnumerable<Complex> zlist)
        {
            Complex total = 0;
            int n = 0;
            foreach (Complex z in zlist)
            {
                total += z;
                n++;
            }
            return total / n;

        }
        /// <summary>
        /// Enumerates zlist twice, once inside Average and once here, so a lazy sequence is
        /// produced twice. The percentage is the largest distance from the mean relative to the
        /// mean's magnitude, and it stays 0 when the mean is 0.
        /// </summary>
        public static Complex Average(this IEnumerable<Complex> zlist, out double maxDeveationPercent)
        {
            Complex avg = Average(zlist);
            double maxDeviate = 0;
            maxDeveationPercent = 0;

            foreach (Complex z in zlist)
            {
                double sq2 = (z - avg).MagnitudeSq();
                if (sq2 >= maxDeviate)
                    maxDeviate = sq2;
            }
            if (avg != 0)
                maxDeveationPercent = 100.0 * Math.Sqrt(maxDeviate / avg.MagnitudeSq());
            return avg;
        }
        /// <summary>
        /// An empty sequence gives 0.0/0, which is NaN.
        /// </summary>
        public static double Average(this IEnumerable<double> values)
        {
            double total = 0;
            int n = 0;
            foreach (double z in values)
            {
                total += z;
                n++;
            }
            return total / n;

        }
        /// <summary>
        /// Enumerates values twice. For 9, 10 and 11 the average is 10 with largest deviation 1, so
        /// maxDeveationPercent is 10; a zero mean leaves it at 0.
        /// </summary>
        public static double Average(this IEnumerable<double> values, out double maxDeveationPercent)
        {
            double avg = Average(values);
            double maxDeviate = 0;
            maxDeveationPercent = 0;

            foreach (double z in values)
            {
                double sq2 = (z - avg) * (z - avg);
                if (sq2 >= maxDeviate)
                    maxDeviate = sq2;
            }
            if (avg != 0)
                maxDeveationPercent = 100.0 * Math.Sqrt(maxDeviate / (avg * avg));
            return avg;
        }

        /// <summary>
        /// Returns a rotated copy where newa[i] = a[(i + offset) mod Length]. [a,b,c,d] with offset
        /// 1 gives [b,c,d,a], and offset -1 (raised to 3) gives [d,a,b,c].
        /// </summary>
        public static T[] Offset<T>(this T[] a, int offset)
        {
            T[] newa = new T[a.Length];
            if (offset < 0)
                offset += a.Length;
            for (int i = 0; i < newa.Length; i++)
                newa[i] = a[(i + offset) % a.Length];
            return newa;
        }
        /// <summary>
        /// Normalizes so that max(abs(x)) = 1.0
        /// return original maximum.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double NormalizeMaxAmplitude(this double[] x)
        {
            // Works in place. An all-zero array is left unchanged and returns 0, while an empty
            // array returns double.MinValue because the start value is never replaced.
            double maxVal = double.MinValue;
            foreach (var d in x)
                if (Math.Abs(d) > maxVal)
                    maxVal = Math.Abs(d);
            if (maxVal > 0)
                for (int i = 0; i < x.Length; i++)
                    x[i] /= maxVal;
            return maxVal;
        }
        /// <summary>
        /// Takes the root of the sum of squares, with no division by the count.
        /// </summary>
        public static double RSS(this IEnumerable<double> a)
        {
            double sumsq = 0;
            foreach (double d in a)
                sumsq += d * d;
            return Math.Sqrt(sumsq);
        }
        public static double RSS(this IEnumerable<Complex> a)
        {
            double sumsq = 0;
            foreach (var d in a)
                sumsq += d.MagnitudeSq();
            return Math.Sqrt(sumsq);
        }
        /// <summary>
        /// Computes the root mean square; an empty sequence gives NaN from 0/0.
        /// </summary>
        public static double RMS(this IEnumerable<double> x)
        {
            double sumsq = 0;
            int n = 0;
            foreach (double d in x)
            {
                n++;
                sumsq += d * d;
            }
            return Math.Sqrt(sumsq / n);
        }
        public static double RMS(this IEnumerable<Complex> a)
        {
            double sumsq = 0;
            int n = 0;
            foreach (var d in a)
            {
                sumsq += d.MagnitudeSq();
                n++;
            }
            return Math.Sqrt(sumsq / n);
        }
        /// <summary>
        /// index1 is inclusive and clipped to the last element, while index0 is used as given.
        /// </summary>
        public static double RSS(this IList<double> x, int index0, int index1)
        {
            double sumsq = 0;

            int neval = Math.Min(index1 + 1, x.Count);
            for (int i = index0; i < neval; i++)
                sumsq += (x[i]).Square();
            return Math.Sqrt(sumsq);
        }
        public static double RSS(this IList<Complex> x, int index0, int index1)
        {
            double sumsq = 0;

            int neval = Math.Min(index1 + 1, x.Count);
            for (int i = index0; i < neval; i++)
                sumsq += x[i].MagnitudeSq();
            return Math.Sqrt(sumsq);
        }
        /// <summary>
        /// Divides by the number of samples actually summed. With Count 10, index0 8 and index1 20,
        /// samples 8 and 9 are used and the divisor is 2.
        /// </summary>
        public static double RMS(this IList<double> x, int index0, int index1)
        {
            double sumsq = 0;

            int neval = Math.Min(index1 + 1, x.Count);
            for (int i = index0; i < neval; i++)
                sumsq += (x[i]).Square();
            return Math.Sqrt(sumsq / (neval - index0));
        }
        public static double RMS(this IList<Complex> x, int index0, int index1)
        {
            double sumsq = 0;

            int neval = Math.Min(index1 + 1, x.Count);
            for (int i = index0; i < neval; i++)
                sumsq += x[i].MagnitudeSq();
            return Math.Sqrt(sumsq / (neval - index0));
        }
        /// <summary>
        /// Covers the whole list by passing the last valid index as the inclusive end.
        /// </summary>
        public static ListStatistics<double> MakeStatistics(this IList<double> a)
        {
            return MakeStatistics(a, 0, a.Count - 1);
        }
        /// <summary>
        /// One pass gathers the signed sum, the sum of squares and the extremes of the absolute
        /// values. Avg is the signed mean, while MinAbs and MaxAbs are magnitudes, so for -3 and 1,
        /// Avg is -1, MinAbs is 1 and MaxAbs is 3. Range clipping works as in RMS above.
        /// </summary>
        public static ListStatistics<double> MakeStatistics(this IList<double> a, int index0, int index1)
        {
            double sumr2 = 0;
            double sumr = 0;
            double maxr = double.MinValue;
            double minr = double.MaxValue;
            int neval = Math.Min(index1 + 1, a.Count);

            for (int i = index0; i < neval; i++)
            {
                double val = a[i];
                double absval = Math.Abs(val);
                sumr2 += val * val;
                sumr += val;
                if (absval < minr)
                    minr = absval;
                if (absval > maxr)
                    maxr = absval;
            }
            int ninc = neval - index0;
            ListStatistics<double> stat = new ListStatistics<double>
            {
                Avg = sumr / ninc,
                MaxAbs = maxr,
                MinAbs = minr,
                RMS = Math.Sqrt(sumr2 / ninc),
                RSS = Math.Sqrt(sumr2)
            };
            return stat;
        }

    }
}
