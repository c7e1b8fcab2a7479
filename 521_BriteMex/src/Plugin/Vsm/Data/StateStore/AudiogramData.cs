/*
 * Keeps three audiogram curve sets in step: the measured Main set and two predictive copies, HIS
 * and HLS. It also derives a predicted aided curve for each ear from the HIS hearing curves. Edits
 * arrive through ChangeAudiogramCurve, which applies them to the set chosen by test modality
 * between HoldEvents and ReleaseEvents. MainAudiogramChangedHandler mirrors changes to the Main
 * hearing and loudness-discomfort curves into HIS and HLS point by point. A change to either HIS
 * hearing curve then reruns the NALNL1 gain calculation, whose two calculators are created on the
 * first run and reused afterwards.
 */
using System;
using System.Text;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.VsmTypes;

using BriteMex.Plugin.Vsm.Logic.DSPLibrary;

namespace BriteMex.Plugin.Vsm.Data.StateStore
{
    public class AudiogramData : BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramData, IAudiogramData
    {
        /// <summary>
        /// Supplies the hearing-aid settings that NALSetup reads, but only when it builds the
        /// calculators.
        /// </summary>
        private IInstrumentSimulatorSetup instrumentSimulatorSetup;
        /// <summary>
        /// Per-ear gain calculators. They stay null until the first
        /// CalculatePredictedAidedAudiogram call, and NALSetup reuses them after that.
        /// </summary>
        NALNL1 nalCalculatorLeft;
        NALNL1 nalCalculatorRight;

        // Store the two predictivesets
        private BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramCurveSetPair his;
        /// <summary>
        /// HLS mirrors Main just like HIS, but no handler recalculates anything from its curves.
        /// </summary>
        private BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramCurveSetPair hls;

        #region Constructors
        /// <summary>
        /// Wires the mirroring. The four Main hearing and loudness-discomfort curves feed
        /// MainAudiogramChangedHandler, only the two HIS hearing curves trigger recalculation, and
        /// whole-pair changes of HIS and HLS both go to OnAudiogramCurveSetPairChanged.
        /// </summary>
        public AudiogramData(IInstrumentSimulatorSetup instrumentSimulatorSetup) : base()
        {
            his = new AudiogramCurveSetPair();
            hls = new AudiogramCurveSetPair();

            // Attach Audiogram with Predictions
            Main[EarStates.Left][AudiogramCurveType.Hearing].AudiogramCurveChanged +=
                new AudiogramCurveChangedEventHandler(MainAudiogramChangedHandler);
            Main[EarStates.Left][AudiogramCurveType.LoudnessDiscomfort].AudiogramCurveChanged +=
                new AudiogramCurveChangedEventHandler(MainAudiogramChangedHandler);
            Main[EarStates.Right][AudiogramCurveType.Hearing].AudiogramCurveChanged +=
                new AudiogramCurveChangedEventHandler(MainAudiogramChangedHandler);
            Main[EarStates.Right][AudiogramCurveType.LoudnessDiscomfort].AudiogramCurveChanged +=
                new AudiogramCurveChangedEventHandler(MainAudiogramChangedHandler);

            his[EarStates.Left][AudiogramCurveType.Hearing].AudiogramCurveChanged +=
                new AudiogramCurveChangedEventHandler(HisAudiogramChangedHandler);
            his[EarStates.Right][AudiogramCurveType.Hearing].AudiogramCurveChanged +=
                new AudiogramCurveChangedEventHandler(HisAudiogramChangedHandler);

            hls.AudiogramCurveSetPairChanged += new EventHandler(OnAudiogramCurveSetPairChanged);

            his.AudiogramCurveSetPairChanged += new EventHandler(OnAudiogramCurveSetPairChanged);

            this.instrumentSimulatorSetup = instrumentSimulatorSetup;
        }
        #endregion

        #region Public Methods Supporting IAudiogramData Interface
        /// <summary>
        /// Init has no set of its own and is read as Main. Every other value passes to the class
        /// indexer, which throws for unsupported modalities.
        /// </summary>
        IAudiogramCurveSetPair IAudiogramData.this[BriteMex.Plugin.Vsm.VsmTypes.TestModality testModality]
        {
            get
            {
                if (testModality == BriteMex.Plugin.Vsm.VsmTypes.TestModality.Init)
                    testModality = BriteMex.Plugin.Vsm.VsmTypes.TestModality.Main;

                return this[testModality];
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the other ear. Any value other than Left or Right throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private EarStates Opposite(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return EarStates.Right;
                case EarStates.Right:
                    return EarStates.Left;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Populates the HIS curve set with the latest audiogram
        public void ReloadHisCurve()
        {
            // Events are held for the whole reload and released in finally, so a failure inside
            // Initialize still releases them.
            this.HoldEvents();
            try
            {
                OdsTrace.Instance.WriteDebug("ReloadHisCurve()");

                his.Initialize(Main);
            }
            finally
            {
                this.ReleaseEvents();
            }
        }

        // Populates the HLS curve set with the latest audiogram
        public void ReloadHlsCurve()
        {
            this.HoldEvents();
            try
            {
                OdsTrace.Instance.WriteDebug("ReloadHlsCurve()");

                hls.Initialize(Main);
            }
            finally
            {
                this.ReleaseEvents();
            }
        }


        /// <summary>
        /// This method will calculate the predicted aided audiogram and put the result back
        /// into the his audiogram set
        /// </summary>
        public void CalculatePredictedAidedAudiogram()
        {
            // Fixed grid of eleven frequencies. The curves built below and the ints gain array are
            // indexed in step with it.
            int[] freqs = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
            int[] ints = new int[freqs.Length];

            // Builds curves on the freqs grid from each HIS hearing curve. The calculators get
            // these built curves, not the HIS curves themselves.
            IToneAudiogramCurve htlLeft = ToneAudiogramCurve.CreateAudiogramCurve(
                (IToneAudiogramCurve)this.his[EarStates.Left][AudiogramCurveType.Hearing], freqs);
            IToneAudiogramCurve htlRight = ToneAudiogramCurve.CreateAudiogramCurve(
                (IToneAudiogramCurve)this.his[EarStates.Right][AudiogramCurveType.Hearing], freqs);

            // Visible points are checked on the HIS curves themselves. An ear with none gets a
            // gain of zero at every frequency.
            bool anyLeftPoints = ((IToneAudiogramCurve)this.his[EarStates.Left][AudiogramCurveType.Hearing]).AnyVisiblePoints;
            bool anyRightPoints = ((IToneAudiogramCurve)this.his[EarStates.Right][AudiogramCurveType.Hearing]).AnyVisiblePoints;

            // Any exception from setup or gain calculation is logged and not rethrown, so a
            // predicted aided curve that was not reached keeps its previous content.
            try
            {
                // Binaural is true only when both ears have visible points. If either ear is
                // empty, the calculators are set up with Binaural false.
                NALSetup(htlLeft, htlRight, anyLeftPoints && anyRightPoints, this.instrumentSimulatorSetup);

                if (anyLeftPoints)
                {
                    // Gains are stored in tenths and truncated toward zero. For example, 12.37
                    // becomes 123 and -0.45 becomes -4.
                    for (int index = 0; index < htlLeft.Count; index++)
                        ints[index] = (int)(10.0 * nalCalculatorLeft.GainAtFrequency(freqs[index]));
                }
                else
                {
                    for (int index = 0; index < htlLeft.Count; index++)
                        ints[index] = 0;
                }
					 his[EarStates.Left][AudiogramCurveType.PredictedAided].InitializePredictedAidedCurve(htlLeft, ints);


                // The same ints array is refilled for the right ear after the left predicted aided
                // curve has been initialized from it.
                if (anyRightPoints)
                {
                    for (int index = 0; index < htlRight.Count; index++)
                        ints[index] = (int)(10.0 * nalCalculatorRight.GainAtFrequency(freqs[index]));
                }
                else
                {
                    for (int index = 0; index < htlRight.Count; index++)
                        ints[index] = 0;
                }
                
					 his[EarStates.Right][AudiogramCurveType.PredictedAided].InitializePredictedAidedCurve(htlRight, ints);
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError(string.Format("Unexpected Exception {0}", e.ToString()));
            }

        }

        /// <summary>
        /// Builds both calculators and their parameters on the first call only. Later calls keep
        /// the first call's setup values and refresh only Binaural and the two audiograms.
        /// </summary>
        private void NALSetup(
            IToneAudiogramCurve htlLeft,
            IToneAudiogramCurve htlRight,
            bool binaural,
            IInstrumentSimulatorSetup setup)
        {
            NALNL1Parameters parameters;
            // Both fields are checked, so if either is missing, both calculators are rebuilt
            // together.
            if (this.nalCalculatorLeft == null || this.nalCalculatorRight == null)
            {
                nalCalculatorLeft = new NALNL1();

                nalCalculatorRight = new NALNL1();

                parameters = new NALNL1Parameters();
                parameters.Binaural = binaural;
                parameters.Channels = setup.NumberOfChannels;
                parameters.DateOfBirth = new DateTime(0);
                parameters.HAType = setup.HaType;
                parameters.InputLeveldB10 = 650;
                parameters.Limiting = setup.Limiting;
                parameters.MicrophoneReferencePosition = setup.MicrophoneReferencePosition;
                parameters.Orientation = setup.Orientation;
                parameters.TargetType = setup.TargetType;
                parameters.Tubing = setup.Tubing;
                parameters.UseDiscrimination = setup.UseDiscrimination;
                parameters.Vent = setup.Vent;
                parameters.WideBandCompressionThreshold = setup.WidebandCompressionThreshold;

                // With static crossovers, the first three configured frequencies are copied into
                // one array that is assigned to both calculators. CrossOverFrequencies needs at
                // least three entries, or the copy throws.
                parameters.AutoRecalculateCrossOverFrequency = !setup.UseStaticCrossOverFrequencies;
                if (setup.UseStaticCrossOverFrequencies)
                {
                    int[] xover = new int[3];
                    for (int i = 0; i < 3; i++)
                        xover[i] = setup.CrossOverFrequencies[i];
                    this.nalCalculatorLeft.CrossOverFrequency = xover;
                    this.nalCalculatorRight.CrossOverFrequency = xover;
                }
            }
            else
            {
                // Reuses the left calculator's parameters for both ears. Setup values changed
                // after the first call are not read again here.
                parameters = this.nalCalculatorLeft.NALNL1Parameters;
                parameters.Binaural = binaural;
            }

            this.nalCalculatorLeft.NALNL1Parameters = parameters;
            // Each calculator gets its own ear as Audiogram and the opposite ear as
            // AudiogramOtherEar. Crossovers are computed only after both audiograms are set.
            this.nalCalculatorLeft.Audiogram = htlLeft;
            this.nalCalculatorLeft.AudiogramOtherEar = htlRight;
            this.nalCalculatorLeft.CalculateCrossoverFrequency();

            this.nalCalculatorRight.NALNL1Parameters = parameters;
            this.nalCalculatorRight.Audiogram = htlRight;
            this.nalCalculatorRight.AudiogramOtherEar = htlLeft;
            this.nalCalculatorRight.CalculateCrossoverFrequency();

        }

        /// <summary>
        /// Applies one edit to the set chosen by testModality. Events are held during the edit and
        /// released in finally, even when the operation throws.
        /// </summary>
        public void ChangeAudiogramCurve(
            TestModality testModality,
            EarStates ear,
            AudiogramCurveType curveType,
            int frequency,
            int level,
            object auxiliaryObject,
            AudiogramCurveOperation operation)
        {
            this.HoldEvents();
            try
            {
                OdsTrace.Instance.WriteDebug(string.Format("ChangeAudiogramCurve(testModality = {0}, ear = {1}, " +
                                                           "curveType = {2}, frequency = {3}, level {4}, " +
                                                           "operation = {5}",
                                                           testModality.ToString(), ear.ToString(),
                                                           curveType.ToString(), frequency, level,
                                                           operation.ToString()));
                switch (operation)
                {
                    case AudiogramCurveOperation.Setpoint:

                        this[testModality][ear].Setpoint(curveType, frequency, level);

                        break;

                    case AudiogramCurveOperation.Delete:

                        this[testModality][ear][curveType].DeletePoint(frequency);

                        break;

                    case AudiogramCurveOperation.Clear:

                        this[testModality][ear].ClearCurve(curveType);

                        break;

                    // ClearAll ignores ear and clears every curve of the chosen set.
                    case AudiogramCurveOperation.ClearAll:

                        this[testModality].ClearAllCurves();

                        break;

                    // auxiliaryObject must be a boxed DateTime. A null or any other type throws on
                    // the cast.
                    case AudiogramCurveOperation.SetTimestamp:
                        this[testModality][ear].Timestamp = (DateTime)auxiliaryObject;
                        break;

                    // Replace and any unlisted operation are logged and rejected here. The message
                    // text is read from the OdsResourceManager resources.
                    default:
                        OdsTrace.Instance.WriteError(string.Format("Unsupported AudiogramCurveOperation. " +
                                                                   "operation = {0}", operation.ToString()));

                        throw new ArgumentOutOfRangeException(
                            OdsResourceManager.Instance.GetString("strOperationOutOfRange"));
                }
            }
            finally
            {
                // Fire an Event that the whole audiogram has been updated
                this.ReleaseEvents();
            }

        }

        /// <summary>
        /// Maps the Main curve that raised the event to the matching HIS and HLS curves and replays
        /// the same operation on both. A sender that is not one of the four subscribed curves
        /// leaves both null, so nothing happens.
        /// </summary>
        private void MainAudiogramChangedHandler(
            object sender,
            AudiogramCurveChangedEventArgs e)
        {
            OdsTrace.Instance.WriteDebug(String.Format("MainAudiogramChangedHandler. e.WhatHappened = {0}",
                                       e.WhatHappened.ToString()));

            ToneAudiogramCurve hisCurve = null;
            ToneAudiogramCurve hlsCurve = null;
            // Find out which audiogram has been changed
            if (sender == Main[EarStates.Left][AudiogramCurveType.Hearing])
            {
                hisCurve = his[EarStates.Left][AudiogramCurveType.Hearing];
                hlsCurve = hls[EarStates.Left][AudiogramCurveType.Hearing];
            }

            if (sender == Main[EarStates.Right][AudiogramCurveType.Hearing])
            {
                hisCurve = his[EarStates.Right][AudiogramCurveType.Hearing];
                hlsCurve = hls[EarStates.Right][AudiogramCurveType.Hearing];
            }

            if (sender == Main[EarStates.Left][AudiogramCurveType.LoudnessDiscomfort])
            {
                hisCurve = his[EarStates.Left][AudiogramCurveType.LoudnessDiscomfort];
                hlsCurve = hls[EarStates.Left][AudiogramCurveType.LoudnessDiscomfort];
            }

            if (sender == Main[EarStates.Right][AudiogramCurveType.LoudnessDiscomfort])
            {
                hisCurve = his[EarStates.Right][AudiogramCurveType.LoudnessDiscomfort];
                hlsCurve = hls[EarStates.Right][AudiogramCurveType.LoudnessDiscomfort];
            }

            if ((hisCurve != null) && (hlsCurve != null))
            {
                // Operations other than these five cases are ignored.
                switch (e.WhatHappened)
                {
                        case AudiogramCurveOperation.Setpoint:
                        {
                            hisCurve.SetPoint(e.Point.Frequency, e.Point.Level);
                            hlsCurve.SetPoint(e.Point.Frequency, e.Point.Level);
                            break;
                        }
                        case AudiogramCurveOperation.Delete:
                        {
                            hisCurve.DeletePoint(e.Point.Frequency);
                            hlsCurve.DeletePoint(e.Point.Frequency);
                            break;
                        }
                        case AudiogramCurveOperation.Clear:
                        {
                            hisCurve.ClearCurve();
                            hlsCurve.ClearCurve();

                            break;
                        }
                        // ClearAll clears only the mirrored curve of the sender, exactly as Clear
                        // does.
                        case AudiogramCurveOperation.ClearAll:
                        {
                            hisCurve.ClearCurve();
                            hlsCurve.ClearCurve();
                            break;
                        }
                        // Replace copies the sender's whole curve. Events on both ear sets of HIS
                        // are held while its curve is reinitialized and released afterwards, and
                        // then the same is done for HLS.
                        case AudiogramCurveOperation.Replace:
                        {
                            ToneAudiogramCurve curve = (ToneAudiogramCurve)sender;
                            his[EarStates.Left].HoldEvents();
                            his[EarStates.Right].HoldEvents();
                            hisCurve.InitializeCurve(curve);
                            his[EarStates.Left].ReleaseEvents();
                            his[EarStates.Right].ReleaseEvents();
                            hls[EarStates.Left].HoldEvents();
                            hls[EarStates.Right].HoldEvents();
                            hlsCurve.InitializeCurve(curve);
                            hls[EarStates.Left].ReleaseEvents();
                            hls[EarStates.Right].ReleaseEvents();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A HIS hearing change in either ear recomputes the predicted aided curves for both ears.
        /// </summary>
        private void HisAudiogramChangedHandler(
            object sender,
            AudiogramCurveChangedEventArgs e)
        {
            CalculatePredictedAidedAudiogram();
        }

        /// <summary>
        /// Unlike the interface indexer, this one does not map Init. Init and any other unlisted
        /// modality are logged and throw UnsupportedTestModalityException.
        /// </summary>
        public AudiogramCurveSetPair this[TestModality testModality]
        {
            get
            {
                switch (testModality)
                {
                    case TestModality.Main:
                        return this.Main;
                    case TestModality.HLS:
                        return this.hls;
                    case TestModality.HIS:
                        return this.his;
                    default:
                        OdsTrace.Instance.WriteError(string.Format("Unsupported Testmodality. " +
                                                                            "testModality = {0}",
                                                                            testModality.ToString()));

                        throw new UnsupportedTestModalityException();
                }
            }
        }

        /// <summary>
        /// The limit check is set
        /// </summary>
        public override int LimitCheckLevel
        {
            // Sets the same level on HIS, HLS and the base, so all three sets share one limit.
            set
            {
                this.his.LimitCheckLevel = value;
                this.hls.LimitCheckLevel = value;
                base.LimitCheckLevel = value;
            }
        }
        #endregion

        #region IAudiogramData Implementation

        IAudiogramCurveSet IAudiogramData.NormalAudiogram
        {
            get
            {
                return NormalAudiogram;
            }
        }

        /// <summary>
        /// Forwards subscriptions to the base event, so interface and class subscribers are held by
        /// the same event.
        /// </summary>
        event System.EventHandler IAudiogramData.AudiogramDataChanged
        {
            add { base.AudiogramDataChanged += value; }
            remove { base.AudiogramDataChanged -= value; }
        }

        /// <summary>
        /// Reads and writes the base flag directly, with no extra state here.
        /// </summary>
        bool IAudiogramData.DataChanged
        {
            get
            {
                return base.DataChanged;
            }
            set
            {
                base.DataChanged = value;
            }
        }
        #endregion
    }
}
