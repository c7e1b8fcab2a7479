/*
 * Computes hearing-aid fitting values from one ear's audiogram by calling a native library that is
 * loaded when an instance is created and freed in Dispose. The values form a chain that runs
 * through property setters. Assigning CrossOverFrequency sends the band edges to the library and
 * then assigns TestFrequency. The TestFrequency setter assigns CompressionThreshold, whose setter
 * computes compression ratios, gains at the test frequencies and a 19-band target curve. Each of
 * the first three stages either recalculates or reapplies its stored array, depending on an
 * AutoRecalculate flag in the parameters, so later stages run either way. Parameters and
 * audiograms must be set before CalculateCrossoverFrequency or a CrossOverFrequency assignment
 * starts the chain; setting them alone recalculates nothing.
 */
namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using BriteMex.Diagnostics;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
    using BriteMex.Utility;

    /// <summary>
    /// NALNL1.cs
    /// - <CrossOverFrequency>
    ///      Input          <Auto crossover calculation> (param.AutoRecalculateCrossOverFrequency)
    ///      
    ///      Calculated by  <Test frequency calculation> (param.AutoRecalculateTestFrequency)
    /// - <TestFrequency>
    ///      Input
    ///      
    ///      Calculated by  <CompressionThreshold Calculation> (param.AutoRecalculateCompressionThreshold)
    /// - <CompressionThreshold>
    ///      Input
    ///      
    ///      Calculated by  <CompressionRatio and Gain calculation>
    /// - <CompressionRatio>
    /// - <TG>
    /// </summary>
    public class NALNL1 : IDisposable
    {
        /// <summary>
        /// Fitting options read by every stage of the chain; replaced as a whole by the
        /// NALNL1Parameters setter.
        /// </summary>
        private NALNL1Parameters param;
        /// <summary>
        /// Curve for the fitted ear; null is allowed and is read as an audiogram with every point
        /// missing.
        /// </summary>
        private IToneAudiogramCurve audiogram;
        /// <summary>
        /// Curve for the opposite ear, passed to the library only with the binaural flag; null
        /// gives all-missing points.
        /// </summary>
        private IToneAudiogramCurve audiogramOtherEar;
        /// <summary>
        /// Three band edges in Hz, with no leading zero; the leading zero is added only when the
        /// edges are passed to the library.
        /// </summary>
        private Int32[] crossOverFrequency;
        /// <summary>
        /// Four test frequencies in Hz, one per channel, used to pick values out of the 19-band
        /// library results.
        /// </summary>
        private Int32[] testFrequency;
        /// <summary>
        /// One compression threshold per test frequency, in the same order as testFrequency.
        /// </summary>
        private Double[] compressionThreshold;
        /// <summary>
        /// Four ratios, written only by the CompressionThreshold setter; NaN marks a value the
        /// library returned as 999.
        /// </summary>
        private Double[] compressionRatio;
        /// <summary>
        /// Four gains at the test frequencies; NaN marks a gain outside -30 to 90.
        /// </summary>
        private Double[] gainAtTestFrequency;
        /// <summary>
        /// Nineteen target gains indexed by the integer value of NalNL1FrequencyIndex; all zeros
        /// until the CompressionThreshold setter has run once.
        /// </summary>
        private Double[] targetCurve;
        /// <summary>
        /// Module handle from LoadLibraryA; zero means loading failed, and Dispose hands it to
        /// FreeLibrary.
        /// </summary>
        private IntPtr NALNL1Handle;

        /// <summary>
        /// 
        /// </summary>
        public NALNL1()
        {
            // These defaults are used when an AutoRecalculate flag is off and no value has been
            // assigned yet: three edges, four test frequencies, thresholds of 52 and unity ratios.
            this.param = new NALNL1Parameters();
            this.crossOverFrequency = new Int32[] { 1000, 2000, 4000 };
            this.testFrequency = new Int32[] { 400, 1250, 2500, 5000 };
            this.compressionThreshold = new Double[] { 52.0, 52.0, 52.0, 52.0 };
            this.compressionRatio = new Double[] { 1.0, 1.0, 1.0, 1.0 };
            // Sized for the 19 library bands so GainAtFrequency can index it before any
            // calculation has run.
            this.targetCurve = new Double[19];
            this.gainAtTestFrequency = new Double[4];

            // The library is looked up relative to the installation's base directory, not the
            // working directory.
            string curDir = InstalledInfo.BaseDirectory;

            // LoadLibraryA takes the combined path, for example <base>\NALDeliveries\Nalnl1.dll.
            this.NALNL1Handle = NALNL1Wrabber.LoadLibraryA(Path.Combine(curDir, "NALDeliveries\\Nalnl1.dll"));

            // A zero handle means Windows could not load the module, so construction fails and no
            // instance exists to call into it.
            if (this.NALNL1Handle == IntPtr.Zero)
            {
                string errorMessage = "Unable to load NALNL1.DLL";
                OdsTrace.Instance.WriteError(errorMessage);

                throw new Exception(errorMessage);
            }

            // The version query is only logged; a major and minor of 2 and 1 would appear as
            // "2.1".
            int major = 0, minor = 0;
            NALNL1Wrabber.dllVersion(ref major, ref minor);

            OdsTrace.Instance.WriteVerbose("NAL-NL1 Version: " + major.ToString() + "." + minor.ToString());
        }

        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            OdsTrace.Instance.WriteVerbose("Dispose: unload NALNL1.DLL");
            // Releases the handle taken in the constructor; calls into the library after this
            // depend on the module no longer being loaded by this instance.
            NALNL1Wrabber.FreeLibrary(this.NALNL1Handle);
        }

        /// <summary>
        /// Get an array of audiogram values from the "this.audiogram" curve
        /// (repplace missing frequency values or whole curve with NaN) 
        /// </summary>
        /// <returns></returns>
        private Int32[] GetAudiogramArray(IToneAudiogramCurve audiogram, bool WriteLog)
        {
            // Nine audiometric frequencies; each nine-element array passed to the library below
            // follows this order.
            Int32[] targetFrequency = new Int32[] // Audiogram target frequencies
                { 
                    250, 500, 1000, 1500, 2000, 3000, 4000, 6000, 8000
                };

            // Get audiogram from input curve
            Int32[] hlVector = new Int32[9];

            String logStringHz = "Hz:       ";
            String logStringHL = "HL:       ";

            // Builds the nine hearing levels and both log lines in one pass, so the Hz and HL
            // columns line up.
            for (Int32 i = 0; i < 9; i++)
            {
                logStringHz += String.Format(new CultureInfo(""), "{0,4:d}  ", targetFrequency[i]);

                // GetTonePoint is called twice for a present point, once to test for null and once
                // to read the level.
                if (audiogram != null && audiogram.GetTonePoint(targetFrequency[i]) != null)
                {
                    // Level is integral, so dividing by 10 truncates: a Level of 455 is stored as
                    // 45.
                    hlVector[i] = audiogram.GetTonePoint(targetFrequency[i]).Level / 10;
                    logStringHL += String.Format(new CultureInfo(""), "{0,4:d}  ", hlVector[i]);
                }
                else
                {
                    // 999 is the missing-value marker in the array handed to the library; it is
                    // logged as NaN.
                    hlVector[i] = 999;
                    logStringHL += " NaN  ";
                }
            }

            if (WriteLog)
            {
                OdsTrace.Instance.WriteVerbose(logStringHz);
                OdsTrace.Instance.WriteVerbose(logStringHL);
            }

            // A new array is returned on each call, so the several copies made by callers do not
            // share storage.
            return (Int32[])hlVector.Clone();
        }

        /// <summary>
        /// 
        /// </summary>
        public void CalculateCrossoverFrequency()
        {
            // When automatic calculation is off, the stored edges are reassigned through the
            // property so that the setter still pushes them to the library and runs the rest of
            // the chain.
            if (!this.param.AutoRecalculateCrossOverFrequency)
            {
                this.CrossOverFrequency = (Int32[])this.crossOverFrequency.Clone();
                return;
            }

            OdsTrace.Instance.WriteVerbose("Calculate CrossOverFrequencies");

            // Passing true writes the audiogram to the log; the later calls in the chain pass
            // false.
            Int32[] audiogram = this.GetAudiogramArray(this.audiogram, true);

            // The birth date is packed as a yyyymmdd integer; for example 1980-03-07 becomes
            // 19800307.
            Int32 dofb = param.DateOfBirth.Year * 10000 + param.DateOfBirth.Month * 100 + param.DateOfBirth.Day;

            Double[] recdVector = new Double[9]; // rear
            Double[] reddU = new Double[9];
            Double[] reddD = new Double[9];

            // The individual correction vectors are fetched for this age and fitting, then handed
            // back through the matching Set calls before the crossover computation; the fetch must
            // come first so the Set calls receive filled arrays.
            NALNL1Wrabber.GetRECDindiv9(recdVector, 0 /* write=0, read=1*/, dofb, (int)this.param.HAType, (int)this.param.Tubing, (int)this.param.Vent);
            NALNL1Wrabber.GetREURindiv9(reddU, 1 /* write=0, read=1*/, dofb, (int)this.param.Orientation, (int)this.param.MicrophoneReferencePosition);
            NALNL1Wrabber.GetREDDindiv9(reddD, 1 /* write=0, read=1*/);

            NALNL1Wrabber.SetREURindiv9(reddU, 0 /* write=0, read=1*/, dofb, (int)this.param.Orientation, (int)this.param.MicrophoneReferencePosition);
            NALNL1Wrabber.SetREDDindiv9(reddD, 0 /* write=0, read=1*/);
            NALNL1Wrabber.SetRECDindiv9(recdVector);

            String logStringRECD = "RECD:     ";
            String logStringREUD = "REUG:     ";
            String logStringREDD = "REDD:     ";

            // Logs the three correction vectors with one decimal, column-aligned like the
            // audiogram lines.
            for (Int32 i = 0; i < 9; i++)
            {
                logStringRECD += String.Format(new CultureInfo(""), "{0,4:0.0}  ", recdVector[i]);
                logStringREUD += String.Format(new CultureInfo(""), "{0,4:0.0}  ", reddU[i]);
                logStringREDD += String.Format(new CultureInfo(""), "{0,4:0.0}  ", reddD[i]);
            }

            OdsTrace.Instance.WriteVerbose(logStringRECD);
            OdsTrace.Instance.WriteVerbose(logStringREUD);
            OdsTrace.Instance.WriteVerbose(logStringREDD);

            // The library fills four slots; slot 0 is dropped below, matching the leading zero
            // used wherever edges go to the library.
            Double[] calculatedCrossoverFrequency = new Double[4];
            // A separate copy of the audiogram is passed alongside the original, the same pattern
            // as audiogramCalc in the CompressionThreshold setter.
            Int32[] tempAudiogram = (Int32[])audiogram.Clone();
            Int32[] tempMinputl = new Int32[19];

            NALNL1Wrabber.CrossOverFrequencies(
                calculatedCrossoverFrequency,
                (Int32)this.param.Channels,
                audiogram,
                tempAudiogram,
                tempMinputl);

            // The cast truncates toward zero, so an edge of 1587.9 Hz becomes 1587.
            Int32[] crossOverFrequency = new Int32[]
                {
                    (Int32)calculatedCrossoverFrequency[1],
                    (Int32)calculatedCrossoverFrequency[2],
                    (Int32)calculatedCrossoverFrequency[3]
                };
            // This assignment runs the setter chain down to the target curve before the event
            // below fires.
            this.CrossOverFrequency = crossOverFrequency;

            // Listeners are notified only after every dependent array has been recalculated.
            if (this.OnCrossoverFrequencyChanged != null)
            {
                this.OnCrossoverFrequencyChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Default = NALNL1Parameters();
        /// </summary>
        public NALNL1Parameters NALNL1Parameters
        {
            get
            {
                OdsTrace.Instance.WriteVerbose("Get NALNL1Parameters");

                return this.param;
            }

            set 
            { 
                OdsTrace.Instance.WriteVerbose("Set NALNL1Parameters");

                // Replacing the parameters recalculates nothing; the new values take effect the
                // next time a stage of the chain runs.
                this.param = value;
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Channels      : {0}", this.param.Channels));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Date of birth : {0}", this.param.DateOfBirth));
                // The level is stored in tenths of a dB, so 650 is logged as 65.0 dB.
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Input level   : {0:0.0} dB", this.param.InputLeveldB10 / 10.0));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Binaural      : {0}", this.param.Binaural));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "HAType        : {0}", this.param.HAType));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Limiting      : {0}", this.param.Limiting));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Ref position  : {0}", this.param.MicrophoneReferencePosition));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Orientation   : {0}", this.param.Orientation));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "TargetType    : {0}", this.param.TargetType));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Tubing        : {0}", this.param.Tubing));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Vent          : {0}", this.param.Vent));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "UseDiscrim    : {0}", this.param.UseDiscrimination));
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Recalc flags  : CO={0} TF={1} CT={2}", this.param.AutoRecalculateCrossOverFrequency, this.param.AutoRecalculateTestFrequency, this.param.AutoRecalculateCompressionThreshold));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public IToneAudiogramCurve Audiogram
        {
            set
            {
                OdsTrace.Instance.WriteVerbose("Set Audiogram");

                // The handler is detached from the previous curve before the swap, so a replaced
                // curve no longer calls into this instance.
                if (this.audiogram != null)
                {
                    this.audiogram.AudiogramCurveChanged -= new AudiogramCurveChangedEventHandler(this.audiogram_AudiogramCurveChanged);
                }

                // Assigning a curve does not recompute targets; the chain must be run again to use
                // it.
                this.audiogram = value;

                if (this.audiogram != null)
                {
                    this.audiogram.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(this.audiogram_AudiogramCurveChanged);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public IToneAudiogramCurve AudiogramOtherEar
        {
            set
            {
                // Follows the same detach-then-attach order as the Audiogram setter, for the
                // opposite-ear curve.
                OdsTrace.Instance.WriteVerbose("Set AudiogramOtherEar");

                if (this.audiogramOtherEar != null)
                {
                    this.audiogramOtherEar.AudiogramCurveChanged -= new AudiogramCurveChangedEventHandler(this.audiogramOtherEar_AudiogramCurveChanged);
                }

                this.audiogramOtherEar = value;

                if (this.audiogramOtherEar != null)
                {
                    this.audiogramOtherEar.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(this.audiogramOtherEar_AudiogramCurveChanged);
                }
            }
        }

        /// <summary>
        /// Get the closest NalNL1FrequencyIndex for the supplied frequency
        /// </summary>
        /// <param name="Hz"></param>
        /// <returns></returns>
        public NalNL1FrequencyIndex FrequencyToIndex(Int32 Hz)
        {
            // Returns the first band whose frequency is at or above Hz, so values round up: 1000
            // gives Hz1K, 1100 gives Hz1_25K, and 7000 gives Hz8K; zero or negative input gives
            // Hz125.
            if (Hz <= 125) { return NalNL1FrequencyIndex.Hz125; }
            if (Hz <= 160) { return NalNL1FrequencyIndex.Hz160; }
            if (Hz <= 200) { return NalNL1FrequencyIndex.Hz200; }
            if (Hz <= 250) { return NalNL1FrequencyIndex.Hz250; }
            if (Hz <= 315) { return NalNL1FrequencyIndex.Hz315; }
            if (Hz <= 400) { return NalNL1FrequencyIndex.Hz400; }
            if (Hz <= 500) { return NalNL1FrequencyIndex.Hz500; }
            if (Hz <= 630) { return NalNL1FrequencyIndex.Hz630; }
            if (Hz <= 800) { return NalNL1FrequencyIndex.Hz800; }
            if (Hz <= 1000) { return NalNL1FrequencyIndex.Hz1K; }
            if (Hz <= 1250) { return NalNL1FrequencyIndex.Hz1_25K; }
            if (Hz <= 1600) { return NalNL1FrequencyIndex.Hz1_6K; }
            if (Hz <= 2000) { return NalNL1FrequencyIndex.Hz2K; }
            if (Hz <= 2500) { return NalNL1FrequencyIndex.Hz2_5K; }
            if (Hz <= 3150) { return NalNL1FrequencyIndex.Hz3_15K; }
            if (Hz <= 4000) { return NalNL1FrequencyIndex.Hz4K; }
            if (Hz <= 5000) { return NalNL1FrequencyIndex.Hz5K; }
            if (Hz <= 6300) { return NalNL1FrequencyIndex.Hz6_3K; }

            return NalNL1FrequencyIndex.Hz8K;
        }

        /// <summary>
        /// Convert a NalNL1FrequencyIndex to an analog (real) frequency.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Int32 IndexToFrequency(NalNL1FrequencyIndex index)
        {
            // The inverse of FrequencyToIndex for all 19 bands; a value that matches no member,
            // such as a cast library result, yields 1000.
            switch(index) 
            { 
                case NalNL1FrequencyIndex.Hz125: { return 125; }
                case NalNL1FrequencyIndex.Hz160: { return 160; }
                case NalNL1FrequencyIndex.Hz200: { return 200; }
                case NalNL1FrequencyIndex.Hz250: { return 250; }
                case NalNL1FrequencyIndex.Hz315: { return 315; }
                case NalNL1FrequencyIndex.Hz400: { return 400; }
                case NalNL1FrequencyIndex.Hz500: { return 500; }
                case NalNL1FrequencyIndex.Hz630: { return 630; }
                case NalNL1FrequencyIndex.Hz800: { return 800; }
                case NalNL1FrequencyIndex.Hz1K: { return 1000; }
                case NalNL1FrequencyIndex.Hz1_25K: { return 1250; }
                case NalNL1FrequencyIndex.Hz1_6K: { return 1600; }
                case NalNL1FrequencyIndex.Hz2K: { return 2000; }
                case NalNL1FrequencyIndex.Hz2_5K: { return 2500; }
                case NalNL1FrequencyIndex.Hz3_15K: { return 3150; }
                case NalNL1FrequencyIndex.Hz4K: { return 4000; }
                case NalNL1FrequencyIndex.Hz5K: { return 5000; }
                case NalNL1FrequencyIndex.Hz6_3K: { return 6300; }
                case NalNL1FrequencyIndex.Hz8K: { return 8000; }
                default: { return 1000; }
            }
        }

        /// <summary>
        /// Get the gain at a specific frequency from the NAL target (targetCurve) array
        ///  (assumes that the "CalculateCompressionRatio" has been executed)
        /// returns 0.0 when there is no value available
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public Double GainAtFrequency(Int32 frequency)
        {
            // The lookup uses the rounding-up rule of FrequencyToIndex, so 3000 Hz reads the 3150
            // Hz band; before any calculation the array still holds zeros.
            Double val = this.targetCurve[(Int32)this.FrequencyToIndex(frequency)];

            // NaN marks a band the library left as 999 or one masked by discrimination; callers
            // get 0.0 for it instead.
            return Double.IsNaN(val) ? 0.0 : val;
        }

        /// <summary>
        /// Get/Set the current frequency table (VHI only have three values)
        /// 
        /// Signals: OnCrossoverFrequencyChanged
        /// </summary>
        public Int32[] CrossOverFrequency
        {
            get
            {
                OdsTrace.Instance.WriteVerbose("Get CrossOver frequency:         " + this.crossOverFrequency[0].ToString() + "  " + this.crossOverFrequency[1].ToString() + "  " + this.crossOverFrequency[2].ToString());

                // A copy is returned, so changing it does not alter the stored edges or start a
                // recalculation.
                return (Int32[])this.crossOverFrequency.Clone();
            }

            set
            {
                // Only the length is checked; the order and range of the frequencies go to the
                // library as given.
                if (value == null || value.Length < 1 || value.Length > 3)
                {
                    throw new ArgumentOutOfRangeException("CrossOverFrequency", "There must be 1 to 3 CrossOver frequencies");
                }

                // The caller's array is stored itself, not a copy, so later writes to it by the
                // caller are seen here.
                this.crossOverFrequency = value;
                OdsTrace.Instance.WriteVerbose("Set CrossOver frequency:         " + this.crossOverFrequency[0].ToString() + "  " + this.crossOverFrequency[1].ToString() + "  " + this.crossOverFrequency[2].ToString());

                // Do a Bark frequency alignment according to the new frequency table
                // - the setFreqWarpState(3) = BWC calculation using crossoverFrequencies
                Double[] mCrossOverFrequency =
                    {
                    // For VHI: there may be 1,2 or 3 elements
                    0, // Needed for NALNL1 compatibility 
                    this.crossOverFrequency[0],
                    this.crossOverFrequency[1],
                    this.crossOverFrequency[2]
                };

                // The library receives the channel count and the four-element array with the zero
                // in slot 0.
                NALNL1Wrabber.setBWC(this.param.Channels, mCrossOverFrequency);

                // With automatic test frequencies off, the stored four are reapplied so the
                // threshold stage and everything after it still run against the new edges.
                if (!this.param.AutoRecalculateTestFrequency)
                {
                    // Set the values that ar stored also if there is a "jump" whitin the algorithm
                    this.TestFrequency = (Int32[])this.testFrequency.Clone(); // Generates an event "OnTestFrequencyChanged"

                    return;
                }

                OdsTrace.Instance.WriteVerbose("Calculate test frequencies");

                // Slot 0 of the result is skipped; slots 1 to 4 hold band indexes as doubles, not
                // frequencies in Hz.
                Double[] outFrequency = new Double[5];
                NALNL1Wrabber.CenterFrequencies(outFrequency, mCrossOverFrequency, this.param.Channels);
                // Convert from index to Center frequencies (125Hz - 8000Hz)
                Int32[] testFrequency = new Int32[]
                {
                    this.IndexToFrequency((NalNL1FrequencyIndex)outFrequency[1]),
                    this.IndexToFrequency((NalNL1FrequencyIndex)outFrequency[2]),
                    this.IndexToFrequency((NalNL1FrequencyIndex)outFrequency[3]),
                    this.IndexToFrequency((NalNL1FrequencyIndex)outFrequency[4])
                };

                // Each index is cast to the enum and turned into Hz; the TestFrequency assignment
                // then runs the threshold stage and everything after it.
                this.TestFrequency = (Int32[])testFrequency.Clone(); // Generates an event "OnTestFrequencyChanged"
            
                // This event is raised only on the recalculated path; the stored-value path
                // returns before reaching it.
                if (this.OnTestFrequencyChanged != null)
                {
                    this.OnTestFrequencyChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Get/Set the current frequency table (VHI only have three values)
        /// 
        /// Signals: OnTestFrequencyChanged
        /// </summary>
        public Int32[] TestFrequency
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Get test frequencies:         {0,4:0} {1,4:0} {2,4:0} {3,4:0}", this.testFrequency[0], this.testFrequency[1], this.testFrequency[2], this.testFrequency[3]));

                // Returns a copy of all four values, whatever the channel count.
                return (Int32[])this.testFrequency.Clone();
            }

            set
            {
                // The length must lie between the channel count and 4; with 3 channels, both 3 and
                // 4 values pass.
                if (value == null || value.Length < this.param.Channels || value.Length > 4)
                {
                    throw new ArgumentOutOfRangeException("TestFrequency", "There must as many test frequencies as channels");
                }

                this.testFrequency = value;
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Set test frequencies:         {0,4:0} {1,4:0} {2,4:0} {3,4:0}", this.testFrequency[0], this.testFrequency[1], this.testFrequency[2], this.testFrequency[3]));

                // With automatic thresholds off, the stored thresholds are reapplied so ratios,
                // gains and target are recomputed for the new test frequencies.
                if (!this.param.AutoRecalculateCompressionThreshold)
                {
                    // Set the values that ar stored also if there is a "jump" whitin the algorithm
                    this.CompressionThreshold = (Double[])this.compressionThreshold.Clone(); // Generates an event "OnCompressionThresholdChanged"

                    return;
                }

                OdsTrace.Instance.WriteVerbose("Calculate compression threshold");

                // One threshold per library band, in NalNL1FrequencyIndex order.
                Double[] outCt = new Double[19];

                // The 19 element VHI "discrimination" parameter, force it to all ones
                Byte[] expectedDiscrim = new Byte[19] 
                {
                    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
                };

                // Perform a single "GetCompression_Threshold" for all enums, since they give the same response vector
                NALNL1Wrabber.CompressionThreshold(
                    outCt,
                    0, // Read frequency alignment updated in setNl1Parameters (0: not updated, 1: updated)
                    (Int32)this.param.TargetType,
                    this.param.WideBandCompressionThreshold,
                    (Int32)this.param.HAType,
                    (Int32)this.param.Orientation,
                    (Int32)this.param.MicrophoneReferencePosition,
                    expectedDiscrim);

                String logStringHz = "Hz:       ";
                String logStringCT = "CT:       ";

                // Logs all 19 bands, pairing each band's frequency with its threshold.
                for (Int32 i = 0; i < 19; i++)
                {
                    logStringHz += String.Format(new CultureInfo(""), "{0,4:d} ", this.IndexToFrequency((NalNL1FrequencyIndex)i));
                    logStringCT += String.Format(new CultureInfo(""), "{0,4:0.0} ", outCt[i]);
                }

                OdsTrace.Instance.WriteVerbose(logStringHz);
                OdsTrace.Instance.WriteVerbose(logStringCT);

                // Get the compression threshold limited to the calculated test frequencies
                Double[] CompressionThreshold = new Double[]
                {
                    outCt[(Int32)this.FrequencyToIndex(this.testFrequency[0])],
                    outCt[(Int32)this.FrequencyToIndex(this.testFrequency[1])],
                    outCt[(Int32)this.FrequencyToIndex(this.testFrequency[2])],
                    outCt[(Int32)this.FrequencyToIndex(this.testFrequency[3])]
                };

                // The assignment runs the ratio, gain and target stage before this setter raises
                // its own event.
                this.CompressionThreshold = (Double[])CompressionThreshold.Clone(); // Generates a "OnCompressionThresholdChanged" event

                if (this.OnCompressionThresholdChanged != null)
                {
                    this.OnCompressionThresholdChanged(this, new EventArgs());
                }

            }
        }

        /// <summary>
        /// Get/Set the current frequency table (VHI only have three values)
        /// 
        /// Signals: OnCompressionThresholdChangedEventArgs
        /// </summary>
        public Double[] CompressionThreshold
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Get compression threshold:    {0,4:0.0} {1,4:0.0} {2,4:0.0} {3,4:0.0}", this.compressionThreshold[0], this.compressionThreshold[1], this.compressionThreshold[2], this.compressionThreshold[3]));

                return (Double[])this.compressionThreshold.Clone();
            }

            set
            {
                // This stage has no AutoRecalculate flag, so every assignment recomputes ratios,
                // gains and the target curve; the array is stored without a length check.
                this.compressionThreshold = value;
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Set compression threshold:    {0,4:0.0} {1,4:0.0} {2,4:0.0} {3,4:0.0}", this.compressionThreshold[0], this.compressionThreshold[1], this.compressionThreshold[2], this.compressionThreshold[3]));

                OdsTrace.Instance.WriteVerbose("Calculate compression ratio");

                Double[] outcr = new Double[5];

                // Calculate the 1 - 3 channel bark frequencies
                Double[] crossOverFrequency = new Double[]
                {
                    0, // Needed for NALNL1 compatibility 
                    this.crossOverFrequency[0],
                    this.crossOverFrequency[1],
                    this.crossOverFrequency[2]
                };

                // Logging is off here because these arrays are rebuilt on every pass of the chain.
                Int32[] audiogram = this.GetAudiogramArray(this.audiogram, false);
                Int32[] audiogramCalc = (Int32[])audiogram.Clone();
                // With a null opposite-ear curve all nine entries are 999.
                Int32[] audiogramOtherEar = this.GetAudiogramArray(this.audiogramOtherEar, false);

                // Frequency indexes of the test frequencies
                Int32[] testFreq = new Int32[]
                {
                    999, // Mandatory for audiogramOtherEar, which is always 9 freq long.....
                    (Int32)this.FrequencyToIndex(this.testFrequency[0]),
                    (Int32)this.FrequencyToIndex(this.testFrequency[1]),
                    (Int32)this.FrequencyToIndex(this.testFrequency[2]),
                    (Int32)this.FrequencyToIndex(this.testFrequency[3])
                };
                
                // Ratios are computed from the channel count, edges, test bands, both audiograms,
                // the limiting setting and the binaural flag.
                NALNL1Wrabber.CompressionRatio(
                    outcr,
                    this.param.Channels,
                    crossOverFrequency,
                    testFreq,
                    audiogram,
                    audiogramCalc,
                    (Int32)this.param.Orientation,
                    (Int32)this.param.MicrophoneReferencePosition,
                    (Int32)this.param.Limiting,
                    audiogramOtherEar,
                    this.param.Binaural ? 1 : 0);

                // The library's 999 marker becomes NaN in all five slots, including the unused
                // slot 0.
                for (Int32 i = 0; i < 5; i++)
                {
                    if (outcr[i] == 999.0)
                    {
                        outcr[i] = Double.NaN;
                    }
                }

                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Compression ratio:            {0,4:0.00} {1,4:0.00} {2,4:0.00} {3,4:0.00}", outcr[1], outcr[2], outcr[3], outcr[4]));

                // Set the values that ar stored also if there is a "jump" whitin the algorithm
                Double[] compressionRatio = new Double[]
                {
                    outcr[1],
                    outcr[2],
                    outcr[3],
                    outcr[4]
                };
                // Ratios are stored before the gain and target steps, so they stay updated even if
                // the target-type check below throws.
                this.compressionRatio = (Double[])compressionRatio.Clone();

                // Calculate gain that corresponds to input level at test frequencies
                Double[] outgain = new Double[5];

                // The input level is divided by 10 to get dB, as in the RealEarInsertionGain,
                // RealEarAidedGain and Discrim calls below.
                NALNL1Wrabber.GainAt(
                    outgain,
                    this.param.InputLeveldB10 / 10,
                    this.param.Channels,
                    0, // Pure tone
                    0, // frequency_in, no use for pure tone SweepInfo
                    testFreq,
                    audiogram,
                    audiogramCalc,
                    (Int32)this.param.Orientation,
                    (Int32)this.param.MicrophoneReferencePosition,
                    (Int32)this.param.Limiting,
                    (Int32)this.param.TargetType,
                    (Int32)this.param.HAType,
                    audiogramOtherEar,
                    this.param.Binaural ? 1 : 0,
                    (Int32)this.param.Tubing,
                    (Int32)this.param.Vent,
                    0); // 0=no use

                // Gains above 90 or below -30 are treated as invalid: 95 becomes NaN, while -30
                // and 90 are kept.
                for (Int32 i = 0; i < 5; i++)
                {
                    if (outgain[i] > 90.0 || outgain[i] < -30.0)
                    {
                        outgain[i] = Double.NaN; //IEEE kNaN;
                    }
                }

                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Gain at test frequencies:     {0,4:0.0} {1,4:0.0} {2,4:0.0} {3,4:0.0}", outgain[1], outgain[2], outgain[3], outgain[4]));

                // Set the values that ar stored also if there is a "jump" whitin the algorithm
                Double[] gainAtTestFrequency = new Double[]
                {
                    outgain[1],
                    outgain[2],
                    outgain[3],
                    outgain[4]
                };
                // Like the ratios, these gains are already stored if the target-type check below
                // throws.
                this.gainAtTestFrequency = (Double[])gainAtTestFrequency.Clone();

                OdsTrace.Instance.WriteVerbose("Calculate target gain");

                // Calculate target gain
                Double[] outtg = new Double[19];

                // Switch on target type (Real Ear Insertion Gain or Real Ear Aided Gain)
                if (this.param.TargetType == TargetType.REIG)
                {
                    NALNL1Wrabber.RealEarInsertionGain(
                        outtg,
                        audiogram,
                        audiogramCalc,
                        this.param.InputLeveldB10 / 10,
                        (Int32)this.param.Limiting,
                        this.param.Channels,
                        (Int32)this.param.Orientation,
                        (Int32)this.param.MicrophoneReferencePosition,
                        audiogramOtherEar, 
                        this.param.Binaural ? 1 : 0);
                }
                else if (this.param.TargetType == TargetType.REAG)
                {
                    NALNL1Wrabber.RealEarAidedGain(
                        outtg,
                        audiogram,
                        audiogramCalc,
                        this.param.InputLeveldB10 / 10,
                        (Int32)this.param.Orientation,
                        (Int32)this.param.MicrophoneReferencePosition,
                        (Int32)this.param.Limiting,
                        this.param.Channels,
                        audiogramOtherEar,
                        this.param.Binaural ? 1 : 0,
                        false, 
                        0);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("TargetType", "Unsupported Target type, must be: REAG or REIG");
                }

                // All ones means no band is masked; this stays the result when discrimination is
                // off.
                Int32[] outDiscrimination = new Int32[]
                {
                    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
                };

                // Any exception from the discrimination call is ignored, and the loop below uses
                // whatever outDiscrimination then holds.
                if (this.param.UseDiscrimination)
                {
                    try
                    {
                        NALNL1Wrabber.Discrim(
                            (Int32)this.param.InputLeveldB10 / 10,
                            audiogram,
                            audiogramCalc,
                            outDiscrimination);                    
                    }
                    catch
                    {
                    }
                }

                String logStringHz = "Hz:       ";
                String logStringTG = "TG:       ";
                String logStringTGd = "TG(dicr): ";

                // For each band, 999 is first turned into NaN for the plain TG line; then bands
                // with a discrimination value of 0 are masked for the TG(dicr) line and the stored
                // curve.
                for (Int32 i = 0; i < 19; i++)
                {
                    if (outtg[i] == 999.0) // 999.0 is used for null values
                    {
                        outtg[i] = Double.NaN; // IEEE kNaN;
                    }

                    logStringHz += String.Format(new CultureInfo(""), "{0,4:d} ", this.IndexToFrequency((NalNL1FrequencyIndex)i));
                    logStringTG += String.Format(new CultureInfo(""), "{0,4:0.0} ", outtg[i]);

                    if (outDiscrimination[i] == 0)
                    {
                        outtg[i] = Double.NaN;
                    }

                    logStringTGd += String.Format(new CultureInfo(""), "{0,4:0.0} ", outtg[i]);
                }

                OdsTrace.Instance.WriteVerbose(logStringHz);
                OdsTrace.Instance.WriteVerbose(logStringTG);
                // The masked line is logged only when discrimination was requested; otherwise it
                // would match the TG line.
                if (this.param.UseDiscrimination)
                {
                    OdsTrace.Instance.WriteVerbose(logStringTGd);
                }

                // Set the values that are stored also if there is a "jump" whitin the algorithm

                this.targetCurve = (Double[])outtg.Clone();
            
                // Raised once all three result arrays are stored, so handlers can read
                // CompressionRatio, GainAtTestFrequency and TargetCurve together.
                if (this.OnCompressionRatioAndTargetChanged != null)
                {
                    this.OnCompressionRatioAndTargetChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Get for the internal CR array.
        ///  - there is no "set", use the "CompressionThreshold" set -> "CompressionRatio"
        /// </summary>
        public Double[] CompressionRatio
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Get CompressionRatio:         {0,4:0.00} {1,4:0.00} {2,4:0.00} {3,4:0.00}", this.compressionRatio[0], this.compressionRatio[1], this.compressionRatio[2], this.compressionRatio[3]));

                // A copy of the four ratios; NaN entries come from the library's 999 marker.
                return (Double[])this.compressionRatio.Clone();
            }
        }

        /// <summary>
        ///  Get for the internal GG array.
        ///  - there is no "set", use the "CompressionThreshold" set -> "CompressionRatio"
        /// </summary>
        public Double[] GainAtTestFrequency
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Get GainAtTestFrequency:      {0,4:0.0} {1,4:0.0} {2,4:0.0} {3,4:0.0}", this.gainAtTestFrequency[0], this.gainAtTestFrequency[1], this.gainAtTestFrequency[2], this.gainAtTestFrequency[3]));

                // A copy of the four gains, NaN where the computed gain fell outside -30 to 90.
                return (Double[])this.gainAtTestFrequency.Clone();
            }
        }

        /// <summary>
        /// Get for the internal TG array.
        ///  - there is no "set", use the "CompressionThreshold" set -> "CompressionRatio" to calculate this
        /// </summary>
        public Double[] TargetCurve
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(String.Format(new CultureInfo(""), "Get TG:   {0,4:0.0} {1,4:0.0} {2,4:0.0} {3,4:0.0} {4,4:0.0} {5,4:0.0} {6,4:0.0} {7,4:0.0} {8,4:0.0} {9,4:0.0} {10,4:0.0} {11,4:0.0} {12,4:0.0} {13,4:0.0} {14,4:0.0} {15,4:0.0} {16,4:0.0} {17,4:0.0} {18,4:0.0}", this.targetCurve[0], this.targetCurve[1], this.targetCurve[2], this.targetCurve[3], this.targetCurve[4], this.targetCurve[5], this.targetCurve[6], this.targetCurve[7], this.targetCurve[8], this.targetCurve[9], this.targetCurve[10], this.targetCurve[11], this.targetCurve[12], this.targetCurve[13], this.targetCurve[14], this.targetCurve[15], this.targetCurve[16], this.targetCurve[17], this.targetCurve[18]));

                // A copy of all 19 bands; NaN marks bands that are missing or masked, which
                // GainAtFrequency reports as 0.0.
                return (Double[])this.targetCurve.Clone();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filename"></param>
        public void ExportToFile(string filename)
        {
        }

        /// <summary>
        /// Event when the frequency tabel is changed
        /// </summary>
        public event CrossoverFrequencyChangedEventHandler OnCrossoverFrequencyChanged;

        /// <summary>
        /// Event when the frequency tabel is changed
        /// </summary>
        public event TestFrequencyChangedEventHandler OnTestFrequencyChanged;

        /// <summary>
        /// Event when the compression threshold is changed
        /// </summary>
        public event CompressionThresholdChangedEventHandler OnCompressionThresholdChanged;

        /// <summary>
        /// Event when the compression ratio is changed
        /// </summary>
        public event CompressionRatioAndTargetGainChangedEventHandler OnCompressionRatioAndTargetChanged;

        /// <summary>
        /// Audiogram changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void audiogram_AudiogramCurveChanged(object sender, AudiogramCurveChangedEventArgs e)
        {
        }


        /// <summary>
        /// AudiogramOtherEar changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void audiogramOtherEar_AudiogramCurveChanged(object sender, AudiogramCurveChangedEventArgs e)
        {
        }
    }
}
