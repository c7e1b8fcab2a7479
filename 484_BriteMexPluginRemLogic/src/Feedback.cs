/*
 * Detects acoustic feedback peaks and a closed-tube condition from per-band probe and reference
 * levels. Each DetectFeedback call turns probe minus reference into a dB gain curve stored in a
 * three-slot ring, and also copies it, with the probe flags, into a five-slot buffer. When the
 * buffer is full the closure check runs over it and the buffer is emptied; if no closure is found
 * and MPO mode is off, the peak search subtracts a log-frequency trend from the three ring curves
 * and scans their average residual. Initialize must run first, and the Setup methods convert Hz
 * settings to band indices.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.DataTypes;
using System.Diagnostics;

namespace BriteMex.Plugin.Rem.Logic
{
    public class Feedback
    {
        #region Constant
        /// <summary>
        /// Number of frequency bands per curve; all working arrays have this length, and indices
        /// 0..160 map into Hz161_.
        /// </summary>
        private const int R24L = 161;
        private const int R24Half = 82;

        /// <summary>
        /// Band frequencies in Hz; index i of every gain, flag and probe array refers to Hz161_[i].
        /// </summary>
        private ushort[] Hz161_ = new ushort[]
        {
                100, 103,  106,  109,  112,  115,  118,  122,  125,  128, 132, 136, 140, 145, 150, 155, 160, 165, 170, 175, 180,
                185, 190, 195, 200, 206, 212, 218, 224, 230, 236, 243, 250, 258, 265, 272, 280, 290, 300, 307, 315, 325, 335, 345, 355,
                365, 375, 387, 400, 412, 425, 437, 450, 462, 475, 487, 500, 515, 530, 545, 560, 580, 600, 615, 630, 650, 670, 690, 710,
                730, 750, 775, 800, 825, 850, 875, 900, 925, 950, 975, 1000, 1030, 1060, 1090, 1120, 1150, 1180, 1220, 1250, 1280, 1320,
                1360, 1400, 1450, 1500, 1550, 1600, 1650, 1700, 1750, 1800, 1850, 1900, 1950, 2000, 2060, 2120, 2180, 2240, 2300, 2360,
                2430, 2500, 2580, 2650, 2720, 2800, 2900, 3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3750, 3870, 4000, 4120, 4250,
                4370, 4500, 4620, 4750, 4870, 5000, 5150, 5300, 5450, 5600, 5800, 6000, 6150, 6300, 6500, 6700, 6900, 7100, 7300, 7500,
                7750, 8000, 8250, 8500, 8750, 9000, 9250, 9500, 9750, 10000
        };
        #endregion
        #region CSVLogger
        private CSVLogger logger = null;
        #endregion
        #region Private Valiable
        /// <summary>
        /// Minimum rise in dB from a window's minimum to its maximum for the first reported peak;
        /// each further peak in the same call needs 2 dB less.
        /// </summary>
        private double feedbackPeakLevel = 12;
        /// <summary>
        /// Window width in bands for the peak search.
        /// </summary>
        private int feedbackPeakWidth = 15;
        /// <summary>
        /// Largest dB difference allowed between the window's first value, last value and minimum,
        /// so a peak has to stand on a roughly flat base.
        /// </summary>
        private double feedbackLRsymmetry = 3;
        /// <summary>
        /// Half-width of the moving average applied before the line fit; 2 averages up to five
        /// neighbouring bands.
        /// </summary>
        private int feedbackSmoothOrder = 2;

        /// <summary>
        /// These defaults are band indices, not Hz: 112..152 is 2500..8000 Hz, and 80..160 is
        /// 1000..10000 Hz. The Setup methods take Hz and convert.
        /// </summary>
        private int feedbackRangeLower = 112;
        private int feedbackRangeUpper = 152;
        private int closureFlagRangeLower = 80;
        private int closureFlagRangeUpper = 160;
        private int closureGainRangeLower = 80;
        private int closureGainRangeUpper = 160;
        /// <summary>
        /// Closure needs at least this fraction of probe flags set across the buffered samples,
        /// together with some buffered gain at or below closureGainThreshold dB.
        /// </summary>
        private double closureFlagRate = 0.8;
        private double closureGainThreshold = -20;

        /// <summary>
        /// Mean of log10(frequency) over the feedback range. It is computed in Initialize and
        /// in SetupFeedbackDetection.
        /// </summary>
        private double feedbackFreqAvg = 0;

        /// <summary>
        /// Result of the latest DetectFeedback call; null when no peak was found or the search did
        /// not run.
        /// </summary>
        private List<FeedbackInfo> feedback = null;

        private bool closureDetection = false;

        /// <summary>
        /// Closure measures of the latest call. Null means the closure check did not run, and
        /// WriteLogLine uses that to pick its columns.
        /// </summary>
        private double? closureCriteriaFlagRate = 0;
        private double? closureCriteriaGainMin = 0;

        /// <summary>
        /// Scratch curves reused across calls; only indices inside the feedback range are written.
        /// </summary>
        private double[] smoothCurve = null;
        private double[] avgGainCurve = null;
        private double[] diffGainCurve = null;
        private double[] differentiation = null;

        /// <summary>
        /// Collects five gain and flag snapshots for the closure check.
        /// </summary>
        private Feedback.Buffer buffer = new Feedback.Buffer();

        /// <summary>
        /// Ring of the three most recent gain curves in dB, indexed by ptr, with a matching
        /// residual array for each.
        /// </summary>
        private List<double[]> gains = new List<double[]>();
        private List<double[]> tmps = new List<double[]>();

        private bool mpo = false;
        /// <summary>
        /// Calls since Initialize; samples % 3 picks the ring slot.
        /// </summary>
        private int samples = 0;
        private int ptr = 0;

        /// <summary>
        /// Flags of the current call, kept by reference for logging.
        /// </summary>
        private bool[] flags;
        #endregion

        internal class Data
        {
            /// <summary>
            /// Copies the caller's arrays into this slot, so later UpdateList calls do not change
            /// a stored sample.
            /// </summary>
            internal void Update(double[] gain, bool[] flags)
            {
                // Copies as many elements as the slot holds (161), so the source arrays must be at
                // least that long.
                Array.Copy(gain, this.gain, this.gain.Length);
                Array.Copy(flags, this.flags, this.flags.Length);
                valid = true;
            }
            internal void Clear()
            {
                valid = false;
            }
            internal bool IsValid
            {
                get
                {
                    return valid;
                }
            }

            internal double[] gain = new double[161];
            internal bool[] flags = new bool[161];

            private bool valid = false;
        }

        /// <summary>
        /// Fixed pool of BUFFER_SIZE slots, where a valid slot holds a sample stored since the last
        /// ClearBuffer.
        /// </summary>
        internal class Buffer : List<Data>
        {
            internal Buffer()
            {
                for (int i = 0; i < BUFFER_SIZE; i++)
                {
                    Add(new Data());
                }
            }
            /// <summary>
            /// Fills the first free slot; when none is free, the index stays 0 and slot 0 is
            /// overwritten.
            /// </summary>
            internal void Update(double[] gain, bool[] flags)
            {
                int index = 0;
                for (int i = 0; i < this.Count; i++)
                {
                    if (!this[i].IsValid)
                    {
                        index = i;
                        break;
                    }
                }
                this[index].Update(gain, flags);
            }
            internal void ClearBuffer()
            {
                for (int i = 0; i < this.Count; i++)
                {
                    this[i].Clear();
                }
            }
            /// <summary>
            /// True only when every slot holds a sample.
            /// </summary>
            internal bool IsFull
            {
                get
                {
                    int nUpdate = 0;
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i].IsValid)
                        {
                            nUpdate++;
                        }
                    }
                    return nUpdate == BUFFER_SIZE;
                }
            }
            static int BUFFER_SIZE = 5;
        }

        /// <summary>
        /// Must run before DetectFeedback: it allocates the ring and scratch arrays, empties the
        /// buffer, restarts the ring at slot 0 and recomputes the mean log frequency for the
        /// current feedback range. Any previous logger is closed, and a new one with id FD is
        /// opened when requested.
        /// </summary>
        public void Initialize(Ear ear,bool useCsvLogger)
        {
            samples = 0;
            buffer.ClearBuffer();

            gains.Clear();
            tmps.Clear();

            for (int i = 0; i < 3; i++)
            {
                gains.Add(new double[R24L]);
                tmps.Add(new double[R24L]);
            }
            smoothCurve = new double[R24L];
            avgGainCurve = new double[R24L];
            diffGainCurve = new double[R24L];
            differentiation = new double[R24L];
            CalcFreqData(feedbackRangeLower, feedbackRangeUpper, out feedbackFreqAvg);

            StoreLog();
            if (useCsvLogger)
            {
                // A null configuration makes the logger force-enabled, so it logs whatever the
                // debugger settings are.
                logger = new CSVLogger(null, "FD", ear);
                if (logger != null)
                {

                    // This fixes only the header layout; each later row redefines its own columns
                    // in WriteLogLine.
                    logger.SetTableColTypes(
                        CSVLogger.ColumnType.dBCurve161,
                        CSVLogger.ColumnType.boolCurve161,
                        CSVLogger.ColumnType.dB,
                        CSVLogger.ColumnType.dB,
                        CSVLogger.ColumnType.dB);
                    logger.SetTableColNames(
                        "RawGain",
                        "ProbeFlags",
                        "CTD_Flags",
                        "CTD_GainMin",
                        "FD_Freq");
                    logger.WriteTableHeader();
                }
            }
            else
            {
                logger = null;
            }
        }
        public void StoreLog()
        {
            if (logger != null)
            {
                logger.Dispose();
                logger = null;
            }
        }


        /// <summary>
        /// Converts the Hz bounds to band indices, rounding up to the next band, puts them in
        /// order, and refreshes the mean log frequency used by the line fit. PeakWidth is truncated
        /// to whole bands.
        /// </summary>
        public void SetupFeedbackDetection(int RangeLower, int RangeUpper, int SmoothOrder, double PeakLevel, double PeakWidth, double LRSymmetry)
        {
            feedbackRangeLower = Freq2Idx(RangeLower);
            feedbackRangeUpper = Freq2Idx(RangeUpper);
            feedbackSmoothOrder = SmoothOrder;
            feedbackPeakLevel = PeakLevel;
            feedbackPeakWidth = (int)PeakWidth;
            feedbackLRsymmetry = LRSymmetry;
            SwapIfNeeded(ref feedbackRangeLower, ref feedbackRangeUpper);
            CalcFreqData(feedbackRangeLower, feedbackRangeUpper, out feedbackFreqAvg);
        }
        /// <summary>
        /// Detect only controls whether a found closure is reported; the closure check itself runs
        /// either way.
        /// </summary>
        public void SetupClosureDetection(int FlagRangeLower, int FlagRangeUpper, int GainRangeLower, int GainRangeUpper, bool Detect, double FlagRate, double GainThreshold)
        {
            closureDetection = Detect;
            closureFlagRangeLower = Freq2Idx(FlagRangeLower);
            closureFlagRangeUpper = Freq2Idx(FlagRangeUpper);
            closureGainRangeLower = Freq2Idx(GainRangeLower);
            closureGainRangeUpper = Freq2Idx(GainRangeUpper);
            SwapIfNeeded(ref closureFlagRangeLower, ref closureFlagRangeUpper);
            SwapIfNeeded(ref closureGainRangeLower, ref closureGainRangeUpper);
            closureFlagRate = FlagRate;
            closureGainThreshold = GainThreshold;
        }
        /// <summary>
        /// While MPO is set, DetectFeedback skips the peak search but still checks for closure.
        /// </summary>
        public void SetMPOMeasurement(bool mpo)
        {
            Trace.WriteLine("MPO: " + mpo.ToString());
            this.mpo = mpo;
        }

        /// <summary>
        /// Feedback Detection and Closure Check
        /// </summary>
        /// <param name="probeData"> Probe-Side Level</param>
        /// <param name="refData"> Reference-Side Level</param>
        /// <param name="flags"> Probe Flags</param>
        /// <param name="closedTube"> Closed Tube detected</param>
        /// <returns> Detected feedback peaks, or null if none</returns>
        public List<FeedbackInfo> DetectFeedback(int[] probeData, int[] refData, bool[] flags, out bool closedTube)
        {
            this.flags = flags;

            // Cleared on each call so a result from an earlier call is never returned or logged.
            closureCriteriaFlagRate = null;
            closureCriteriaGainMin = null;
            feedback = null;

            // The new gain is written into the ring first, and the buffer then copies that same
            // curve together with the flags.
            UpdateList(probeData, refData);

            buffer.Update(gains[ptr], flags);

            // Detection runs only on every fifth call after the buffer was last emptied; other
            // calls return null with closedTube false.
            if (!buffer.IsFull)
            {
                closedTube = false;
            }
            else
            {
                closedTube = DetectClosureInternal();
                // Emptied after each check, so the next check uses five new samples.
                buffer.ClearBuffer();

                // A closure found by the check blocks the peak search for this call even when
                // closure reporting is off.
                if (closedTube)
                {
                    if (!closureDetection)
                    {
                        closedTube = false;
                    }
                }
                else if (!mpo)
                {
                    // By the time the buffer first fills, five calls have written all three ring
                    // slots, so the fit never sees the zeroed arrays from Initialize.
                    DetectFeedbackInternal(probeData, out feedback);
                }
            }
            WriteLogLine();

            return feedback;
        }

        /// <summary>
        /// Closure check over the five buffered samples. Example: with the default flag range
        /// 80..160 there are 81 bands x 5 = 405 flags, and 324 of them set gives a rate of 0.8,
        /// which meets the default. Closure is then found if any gain in the gain range is at or
        /// below -20 dB.
        /// </summary>
        private bool DetectClosureInternal()
        {
            int n1 = 0, n2 = 0;

            // Starting just above the threshold means that, if no gain is lower, the value fails
            // the test, and WriteLogLine later shows it as 0.
            closureCriteriaGainMin = closureGainThreshold + 1;
            for (int i = 0; i < buffer.Count; i++)
            {
                for (int idx = closureFlagRangeLower; idx <= closureFlagRangeUpper; idx++)
                {
                    n1++;
                    if (buffer[i].flags[idx])
                    {
                        n2++;
                    }
                }

                for (int idx = closureGainRangeLower; idx <= closureGainRangeUpper; idx++)
                {

                    if (buffer[i].gain[idx] < closureCriteriaGainMin)
                    {
                        closureCriteriaGainMin = buffer[i].gain[idx];
                    }
                }
            }

            closureCriteriaFlagRate = (double)n2 / n1;

            if (closureCriteriaFlagRate >= closureFlagRate && closureCriteriaGainMin <= closureGainThreshold)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Peak search on the three ring curves. Each is smoothed over the feedback range, fitted
        /// with a straight line against log10 frequency and replaced by its residual; the three
        /// residuals are averaged into diffGainCurve, so a peak has to persist across the last
        /// three samples.
        /// </summary>
        private void DetectFeedbackInternal(int[] probeData, out List<FeedbackInfo> feedbackInfo)
        {
            feedbackInfo = null;
            int peakIdx0;
            double thresh;

            for (int i = 0; i < gains.Count; i++)
            {

                double[] tmp = tmps[i];
                SmoothLinear(gains[i], smoothCurve, feedbackSmoothOrder, feedbackRangeLower, feedbackRangeUpper);
                for (int j = 0; j < smoothCurve.Length; j++)

                {
                    tmp[j] = smoothCurve[j];
                }

                double gainAvg = Avg(tmp, feedbackRangeLower, feedbackRangeUpper);
                double slope = Slope(tmp, feedbackRangeLower, feedbackRangeUpper, feedbackFreqAvg, gainAvg);
                double intercept = Intercept(feedbackFreqAvg, gainAvg, slope);

                // levels and diff are the same array, but each index is read before it is
                // overwritten, so the residual is computed in place.
                GainDiff(tmp, feedbackRangeLower, feedbackRangeUpper, slope, intercept, ref tmp);
            }

            for (int j = feedbackRangeLower; j <= feedbackRangeUpper; j++)
            {
                double tmp = 0;
                for (int i = 0; i < tmps.Count; i++)
                {
                    tmp += tmps[i][j];
                }
                diffGainCurve[j] = tmp / tmps.Count;
            }

            peakIdx0 = feedbackRangeLower;
            thresh = feedbackPeakLevel;

            // The do-while always examines the first window. Window starts run up to upper minus
            // width, so with the defaults 112..152 and width 15 the starts run 112..137 and the
            // last window covers 137..151.
            do
            {
                double minLev = diffGainCurve[peakIdx0];
                double maxLev = diffGainCurve[peakIdx0];
                double superiorLev = diffGainCurve[peakIdx0];
                // The window's first and last values act as its two shoulders.
                double inferiorLev = diffGainCurve[peakIdx0 + feedbackPeakWidth - 1];
                int maxIdx;

                maxIdx = peakIdx0;
                for (int i = peakIdx0; i < (peakIdx0 + feedbackPeakWidth); i++)
                {
                    if (diffGainCurve[i] < minLev)
                    {
                        minLev = diffGainCurve[i];
                    }
                    if (diffGainCurve[i] > maxLev)
                    {
                        maxLev = diffGainCurve[i];
                        maxIdx = i;
                    }
                }
                // Accepted when the rise from the window minimum to its maximum reaches the
                // current threshold, and the two shoulders and the minimum all lie within
                // feedbackLRsymmetry of each other.
                if (((maxLev - minLev) >= thresh) &&
                    (Math.Abs(superiorLev - inferiorLev) < feedbackLRsymmetry) &&
                    (Math.Abs(superiorLev - minLev) < feedbackLRsymmetry) &&
                    (Math.Abs(inferiorLev - minLev) < feedbackLRsymmetry))
                {
                    if (feedbackInfo == null)
                    {
                        feedbackInfo = new List<FeedbackInfo>();
                    }

                    FeedbackInfo fbInfo = new FeedbackInfo();

                    // The gain comes from the newest raw curve rather than the residual, and
                    // AmplitudeAbs is the raw probe level at that band.
                    fbInfo.AmplitudeGain = gains[ptr][maxIdx];
                    fbInfo.AmplitudeAbs = probeData[maxIdx];
                    fbInfo.Frequency = Hz161_[maxIdx];
                    feedbackInfo.Add(fbInfo);

                    // Each further peak needs 2 dB less, and the scan resumes at the band after
                    // this peak.
                    thresh -= 2;
                    peakIdx0 = maxIdx + 1;
                }
                else
                {
                    peakIdx0++;
                }
            } while (peakIdx0 <= feedbackRangeUpper - feedbackPeakWidth);
        }

        /// <summary>
        /// Mean of log10(Hz) over the inclusive index range; for example, a range holding only
        /// index 80 (1000 Hz) gives 3.
        /// </summary>
        private void CalcFreqData(int idxFrom, int idxTo, out double avg)
        {
            avg = 0;
            for (int i = idxFrom; i <= idxTo; i++)
            {
                avg += Math.Log10(Hz161_[i]);
            }
            avg = avg / (idxTo - idxFrom + 1);
        }
        private double Avg(double[] levels, int idxFrom, int idxTo)
        {
            double avg = 0;
            for (int i = idxFrom; i <= idxTo; i++)
            {
                avg += levels[i];
            }
            return avg / (idxTo - idxFrom + 1);
        }
        /// <summary>
        /// Least-squares slope of level against log10 frequency: the sum of centred frequency times
        /// centred level, divided by the sum of squared centred frequency.
        /// </summary>
        private double Slope(double[] levels, int idxFrom, int idxTo, double freqAvg, double levelAvg)
        {
            double diffFreqLevel = 0;
            double diffFreqFreq = 0;

            for (int i = idxFrom; i <= idxTo; i++)
            {
                double freq = Math.Log10(Hz161_[i]) - freqAvg;

                diffFreqLevel += freq * (levels[i] - levelAvg);
                diffFreqFreq += Math.Pow(freq, 2);
            }

            return diffFreqLevel / diffFreqFreq;
        }

        /// <summary>
        /// The fitted line passes through the point of means.
        /// </summary>
        private double Intercept(double freqAvg, double levelAvg, double slope)
        {
            return levelAvg - slope * freqAvg;
        }
        private void GainDiff(double[] levels, int idxFrom, int idxTo, double slope, double intercept, ref double[] diff)
        {
            for (int i = idxFrom; i <= idxTo; i++)
            {
                diff[i] = levels[i] - (slope * Math.Log10(Hz161_[i]) + intercept);
            }
        }
        /// <summary>
        /// Moving average of half-width smoothingOrder over idxFrom..idxTo only. Near the ends the
        /// window is clipped and divided by the count actually used; with order 2 at j = idxFrom,
        /// it averages idxFrom..idxFrom+2, three values.
        /// </summary>
        private void SmoothLinear(double[] inputCurve, double[] outputCurve, int smoothingOrder, int idxFrom, int idxTo)
        {
            int order;

            for (int j = idxFrom; j <= idxTo; j++)
            {
                outputCurve[j] = 0;
                order = 0;

                for (int i = -smoothingOrder; i <= smoothingOrder; i++)
                {
                    if ((j + i >= idxFrom) && (j + i <= idxTo))
                    {
                        outputCurve[j] += inputCurve[j + i];
                        order++;
                    }
                }

                outputCurve[j] = outputCurve[j] / order;
            }
        }
        /// <summary>
        /// Power-domain smoothing: the first output is copied, and each later one averages
        /// 10^(x/10) over the current value and up to smoothingOrder-1 earlier values, then
        /// converts back to dB. Example: order 2 with 0 dB then 10 dB gives 10*log10(5.5), about
        /// 7.4 dB.
        /// </summary>
        private void SmoothPower(double[] inputCurve, double[] outputCurve, int smoothingOrder)
        {
            int l, n, j, k;
            double b;

            l = inputCurve.Length;


            for (n = 0; n < l; n++)
            {
                if (n == 0)
                {
                    outputCurve[n] = inputCurve[n];
                    continue;
                }

                k = 0;
                b = 0;
                for (j = 0; j < smoothingOrder; j++)
                {
                    if (n >= j)
                    {
                        b += Math.Pow(10, (inputCurve[n - j] / 10.0));
                        k++;
                    }
                }

                outputCurve[n] = 10 * Math.Log10(b / k);
            }
        }
        /// <summary>
        /// Centibels to decibels: 125 cB is 12.5 dB.
        /// </summary>
        private double CB_2_DB(int value_cB)
        {
            return value_cB / 10.0;
        }
        private void CB_2_DB(int[] curve_cB, double[] result)
        {
            for (int i = 0; i < curve_cB.Length; i++)
            {
                result[i] = CB_2_DB(curve_cB[i]);
            }
        }
        private void CB_2_DB(double[] curve_cB, double[] result)
        {
            for (int i = 0; i < curve_cB.Length; i++)
            {
                result[i] = curve_cB[i] / 10;
            }
        }
        /// <summary>
        /// Returns the first band at or above freq, so 1000 gives 80 and 1010 rounds up to 81 (1030
        /// Hz); anything above 10000 gives 161, one past the last band.
        /// </summary>
        private int Freq2Idx(int freq)
        {
            for (int i = 0; i < Hz161_.Length; i++)
            {

                if (Hz161_[i] >= freq)
                {
                    return i;
                }
            }

            return Hz161_.Length;
        }

        private void SwapIfNeeded(ref int lower, ref int upper)
        {
            if (lower > upper)
            {
                int tmp = lower;
                lower = upper;
                upper = tmp;
            }
        }

        private void UpdateList(int[] probeData, int[] refData)
        {
            // ptr takes its slot before samples advances, so calls 1, 2, 3, 4 write slots 0, 1, 2,
            // 0.
            ptr = ((samples) % 3);
            samples++;

            double[] gain = gains[ptr];
            for (int i = 0; i < gain.Length; i++)
            {
                // Probe minus reference in cB, converted to dB: 650 and 520 give 13.0 dB. Both
                // arrays must have at least 161 entries.
                gain[i] = CB_2_DB(probeData[i] - refData[i]);
            }

        }

        /// <summary>
        /// Logs one row per DetectFeedback call when a logger exists. The label is X when peaks
        /// were found, C when the closure criteria are met (even with reporting off), and blank
        /// otherwise. Column types are reset per row because the count depends on whether the
        /// closure check ran and how many peaks were found.
        /// </summary>
        private void WriteLogLine()
        {
            if (logger == null)
            {
                return;
            }

            // Lifted comparisons with a null operand are false, so cts is false on calls without a
            // closure check.
            bool cts = closureCriteriaFlagRate >= closureFlagRate && closureCriteriaGainMin <= closureGainThreshold;
            // A gain minimum that failed the criterion is logged as 0.
            if (closureCriteriaGainMin.HasValue && closureCriteriaGainMin > closureGainThreshold)
            {
                closureCriteriaGainMin = 0;
            }

            string fb = feedback != null ? "X" : (cts ? "C" : "");

            if (feedback == null)
            {
                if (!closureCriteriaFlagRate.HasValue || !closureCriteriaGainMin.HasValue)
                {
                    logger.SetTableColTypes(
                        CSVLogger.ColumnType.dBCurve161,
                        CSVLogger.ColumnType.boolCurve161);

                    logger.WriteTableLine(
                        fb,
                        gains[ptr],
                        flags);
                }
                else
                {
                    logger.SetTableColTypes(
                        CSVLogger.ColumnType.dBCurve161,
                        CSVLogger.ColumnType.boolCurve161,
                        CSVLogger.ColumnType.dB,
                        CSVLogger.ColumnType.dB);

                    logger.WriteTableLine(
                        fb,
                        gains[ptr],
                        flags,
                        closureCriteriaFlagRate.Value,
                        closureCriteriaGainMin.Value);
                }

                return;
            }

            if (!closureCriteriaFlagRate.HasValue || !closureCriteriaGainMin.HasValue)
            {
                // Layout: raw gain curve, flags, then one cell per peak frequency.
                CSVLogger.ColumnType[] t = new CSVLogger.ColumnType[2 + feedback.Count];
                object[] o = new object[2 + feedback.Count];
                for (int i = 0; i < t.Length; i++)
                {
                    t[i] = (i == 0 ? CSVLogger.ColumnType.dBCurve161 : (i == 1 ? CSVLogger.ColumnType.boolCurve161 : CSVLogger.ColumnType.dB));
                }
                o[0] = gains[ptr];
                o[1] = flags;
                for (int i = 0; i < feedback.Count; i++)
                {
                    o[2 + i] = feedback[i].Frequency;
                }

                logger.SetTableColTypes(t);
                logger.WriteTableLine(
                    fb,
                    o);
                return;
            }

            // Layout: gain curve, flags, flag rate, gain minimum, then one cell per peak
            // frequency.
            CSVLogger.ColumnType[] p = new CSVLogger.ColumnType[4 + feedback.Count];
            object[] q = new object[4 + feedback.Count];
            for (int i = 0; i < p.Length; i++)
            {
                p[i] = (i == 0 ? CSVLogger.ColumnType.dBCurve161 : (i == 1 ? CSVLogger.ColumnType.boolCurve161 : CSVLogger.ColumnType.dB));
            }
            q[0] = gains[ptr];
            q[1] = flags;
            q[2] = closureCriteriaFlagRate.Value;
            q[3] = closureCriteriaGainMin.Value;
            for (int i = 0; i < feedback.Count; i++)
            {
                q[4 + i] = feedback[i].Frequency;
            }

            logger.SetTableColTypes(p);
            logger.WriteTableLine(
                fb,
                q);
        }
    }
}
