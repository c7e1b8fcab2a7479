/*
 * Holds the options for a loudness scaling measurement as one notifying settings object: test
 * behaviour, transducer, routing, signal, method, familiarization, presentation timing, level
 * limits, and the frequencies selected per ear. Every plain property setter goes through
 * SetAndNotify with its own AudNotificationID, and the numeric ones also pass a min/max pair. Four
 * nested min/max level objects report their own changes into HandleOptionsChanged through events
 * wired in the constructor. Twenty-two per-ear, per-frequency flags are read by
 * GetSelectedFrequencies and GetSideToBeMeasured, and UpdateTestFrequency toggles them through a
 * lazily built lookup table. DisconnectedFrequency and ChangeDisconnectedFrequency step through a
 * shared static frequency array, keeping an index in step with the stored frequency.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using System.Linq;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    using Action = System.Action;

    public class LoudnessScalingMeasurementSettings : BaseOptionsSingleton<AudNotificationID, LoudnessScalingMeasurementSettings>, ILoudnessScalingMeasurementSettings
    {
        #region constructors

        /// <summary>
        /// Passes AudNotificationID.NotSet to the base. Each property still supplies its own
        /// specific ID on every SetAndNotify call.
        /// </summary>
        public LoudnessScalingMeasurementSettings() : base(AudNotificationID.NotSet)
        {
            // Wires all four level objects to HandleOptionsChanged, so edits made inside those
            // objects are reported even though no setter of this class runs. This relies on the
            // level fields being readonly and never replaced.
            loudnessScalingMaxLevelLeft.IdentifiedOptionChanged += HandleOptionsChanged;
            loudnessScalingMinLevelLeft.IdentifiedOptionChanged += HandleOptionsChanged;
            loudnessScalingMaxLevelRight.IdentifiedOptionChanged += HandleOptionsChanged;
            loudnessScalingMinLevelRight.IdentifiedOptionChanged += HandleOptionsChanged;
        }

        #endregion constructors


        #region defaults

        /// <summary>
        /// DefaultValue is attribute metadata only and does not assign the field. The starting
        /// value comes from the field itself: false by default here, or the initializer on the
        /// other fields. Change the const and the initializer together.
        /// </summary>
        private const bool ShuffleFrequenciesDefault = false;

        private bool shuffleFrequencies;
        [DefaultValue(ShuffleFrequenciesDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ShuffleFrequencies", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public bool ShuffleFrequencies
        {
            get { return shuffleFrequencies; }
            // The ID passed here is what listeners receive. Each property in this class passes its
            // own ID, except where noted below.
            set { SetAndNotify(ref shuffleFrequencies, value, AudNotificationID.LoudnessScalingShuffleFrequenciesChanged); }
        }
        /// <summary>
        /// Flips through the property rather than the field, so the change notification still
        /// fires.
        /// </summary>
        public void ToggleShuffleFrequencies()
        {
            ShuffleFrequencies = !ShuffleFrequencies;
        }

        private const bool ApplyDoublePresentationDefault = false;

        private bool applyDoublePresentation;
        [DefaultValue(ApplyDoublePresentationDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ApplyDoublePresentation", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        public bool ApplyDoublePresentation
        {
            get { return applyDoublePresentation; }
            set { SetAndNotify(ref applyDoublePresentation, value, AudNotificationID.LoudnessScalingApplyDoublePresentationChanged); }
        }
        /// <summary>
        /// Same pattern as ToggleShuffleFrequencies: going through the setter keeps the
        /// notification.
        /// </summary>
        public void ToggleApplyDoublePresentation()
        {
            ApplyDoublePresentation = !ApplyDoublePresentation;
        }

        /// <summary>
        /// The inclusive bounds 1..20 are handed to the range overload of SetAndNotify together
        /// with the value. The default of 1 lies inside them.
        /// </summary>
        private const int MeasurementsPerPointMin = 1;
        private const int MeasurementsPerPointMax = 20;
        private const int MeasurementsPerPointDefault = 1;

        private int measurementsPerPoint = MeasurementsPerPointDefault;
        [DefaultValue(MeasurementsPerPointDefault)]
        [GlobalizedProperty("MeasurementsPerPoint", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        public int MeasurementsPerPoint
        {
            get { return measurementsPerPoint; }
            // The min and max constants go to SetAndNotify with the value; the handling of an
            // out-of-range value is decided there, not in this class.
            set { SetAndNotify(ref measurementsPerPoint, value, MeasurementsPerPointMin, MeasurementsPerPointMax, AudNotificationID.LoudnessScalingMeasurementsPerPointChanged); }
        }

        /// <summary>
        /// Same 1..20 range as MeasurementsPerPoint, but with a default of 4.
        /// </summary>
        private const int LevelIntervalMin = 1;
        private const int LevelIntervalMax = 20;
        private const int LevelIntervalDefault = 4;

        private int levelInterval = LevelIntervalDefault;
        [DefaultValue(LevelIntervalDefault)]
        [GlobalizedProperty("LevelInterval", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        public int LevelInterval
        {
            get { return levelInterval; }
            set { SetAndNotify(ref levelInterval, value, LevelIntervalMin, LevelIntervalMax, AudNotificationID.LoudnessScalingLevelIntervalChanged); }
        }

        /// <summary>
        /// Both transducer properties start at TDH39, but they use different converters and
        /// different visibility types.
        /// </summary>
        private const TransducerSelection TransducerDefault = TransducerSelection.TDH39;

        private TransducerSelection transducer = TransducerDefault;
        [DefaultValue(TransducerDefault)]
        [TypeConverter(typeof(LipReadTransducerConverter))]
        [GlobalizedProperty("TransducerLs", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public TransducerSelection Transducer
        {
            get { return transducer; }
            set { SetAndNotify(ref transducer, value, AudNotificationID.LoudnessScalingTransducerChanged); }
        }

        private const TransducerSelection TransducerAuricalDefault = TransducerSelection.TDH39;

        private TransducerSelection transducerAurical = TransducerAuricalDefault;
        [DefaultValue(TransducerAuricalDefault)]
        [TypeConverter(typeof(SFMaskingTransducerEnumConverter))]
        [GlobalizedProperty("TransducerLsAurical", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(VisibleWithSparc))]
        public TransducerSelection TransducerAurical
        {
            get { return transducerAurical; }
            // The notification ID here is AudTransducerAuriculChanged rather than one of the
            // LoudnessScaling-prefixed IDs used by the neighbouring properties. A listener
            // filtering on those IDs does not see this change.
            set { SetAndNotify(ref transducerAurical, value, AudNotificationID.AudTransducerAuriculChanged); }
        }

        /// <summary>
        /// The RightOnly default decides which flag set GetSelectedFrequencies and
        /// GetSideToBeMeasured read. With Binaural, the first returns an empty list and the second
        /// throws.
        /// </summary>
        private const RoutingSelection RoutingDefault = RoutingSelection.RightOnly;

        private RoutingSelection routing = RoutingDefault;
        [DefaultValue(RoutingDefault)]
        [TypeConverter(typeof(SpecialTestRoutingEnumConverter))]
        [GlobalizedProperty("RoutingSpecialTest", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(PropertyVisibleAnd<VisibleWhenLoudnessScalingIsNotRunning, PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>>))]
        public RoutingSelection Routing
        {
            // The visibility type wraps VisibleWhenLoudnessScalingIsNotRunning together with the
            // visibility used by the other properties. The editor therefore makes visibility of
            // this setting depend on the run state as well.
            get { return routing; }
            set { SetAndNotify(ref routing, value, AudNotificationID.LoudnessScalingRoutingChanged); }
        }

        private const Signal SignalDefault = Signal.Narrow;

        private Signal signal = SignalDefault;
        [DefaultValue(SignalDefault)]
        [TypeConverter(typeof(LoudnessScalingSignalConverter))]
        [GlobalizedProperty("LoudnessScalingSignal", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        public Signal Signal
        {
            get { return signal; }
            set { SetAndNotify(ref signal, value, AudNotificationID.LoudnessScalingSignalChanged); }
        }

        /// <summary>
        /// Adaptive is the default. GetSideToBeMeasured treats Manual specially and handles every
        /// other method through the frequency flags.
        /// </summary>
        private const LoudnessScalingMethod MethodDefault = LoudnessScalingMethod.Adaptive;

        private LoudnessScalingMethod method = MethodDefault;
        [DefaultValue(MethodDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(LoudnessScalingMethodConverter))]
        [GlobalizedProperty("Method", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public LoudnessScalingMethod Method
        {
            get { return method; }
            set { SetAndNotify(ref method, value, AudNotificationID.LoudnessScalingMethodChanged); }
        }

        private const bool FamiliarizationDefault = false;

        private bool familiarization;
        [DefaultValue(FamiliarizationDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("Familiarization", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public bool Familiarization
        {
            get { return familiarization; }
            set { SetAndNotify(ref familiarization, value, AudNotificationID.LoudnessScalingFamiliarizationChanged); }
        }
        /// <summary>
        /// Goes through the property so LoudnessScalingFamiliarizationChanged is raised.
        /// </summary>
        public void ToggleFamiliarization()
        {
            Familiarization = !Familiarization;
        }

        /// <summary>
        /// Inclusive range 1..20 with a default of 10, both passed to SetAndNotify on every
        /// assignment.
        /// </summary>
        private const int FamiliarizationPresentationCountMin = 1;
        private const int FamiliarizationPresentationCountMax = 20;
        private const int FamiliarizationPresentationCountDefault = 10;

        private int familiarizationPresentationCount = FamiliarizationPresentationCountDefault;
        [DefaultValue(FamiliarizationPresentationCountDefault)]
        [GlobalizedProperty("FamiliarizationPresentationCount", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        public int FamiliarizationPresentationCount
        {
            get { return familiarizationPresentationCount; }
            set { SetAndNotify(ref familiarizationPresentationCount, value,
                FamiliarizationPresentationCountMin, FamiliarizationPresentationCountMax, AudNotificationID.LoudnessScalingFamiliarizationPresentationCountChanged); }
        }

        /// <summary>
        /// Unlike the other ranges, the minimum is 0, so a zero time is within bounds. The default
        /// of 500 is displayed through MilliSecondConverter.
        /// </summary>
        private const int DoublePresentationTimeMin = 0;
        private const int DoublePresentationTimeMax = 5000;
        private const int DoublePresentationTimeDefault = 500;

        private int doublePresentationTime = DoublePresentationTimeDefault;
        [DefaultValue(DoublePresentationTimeDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("DoublePresentationTime", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        [TypeConverter(typeof(MilliSecondConverter))]
        public int DoublePresentationTime
        {
            get { return doublePresentationTime; }
            set { SetAndNotify(ref doublePresentationTime, value, DoublePresentationTimeMin, DoublePresentationTimeMax, AudNotificationID.LoudnessScalingDoublePresentationTimeChanged); }
        }

        /// <summary>
        /// NormalHearing is the default limit; the enum is displayed through
        /// LocalEnumTypeConverter.
        /// </summary>
        private const UclLimit MaxUclLimitDefault = UclLimit.NormalHearing;

        private UclLimit maxUclLimit = MaxUclLimitDefault;
        [DefaultValue(MaxUclLimitDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [GlobalizedProperty("MaxUclLimit", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public UclLimit MaxUclLimit
        {
            get { return maxUclLimit; }
            set { SetAndNotify(ref maxUclLimit, value, AudNotificationID.LoudnessScalingMaxUclLimitChanged); }
        }

        /// <summary>
        /// Created once and never reassigned, so the constructor's event subscription always
        /// targets the object this class exposes.
        /// </summary>
        private readonly LoudnessScalingMaxLevel loudnessScalingMaxLevelLeft = new LoudnessScalingMaxLevel();
        /// <summary>
        /// The setter does not replace the instance; it hands the incoming value to Initialize on
        /// the existing object. This keeps the HandleOptionsChanged subscription attached to the
        /// object that stays in use.
        /// </summary>
        [GlobalizedProperty("MaxLevelLeft", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public LoudnessScalingMaxLevel LoudnessScalingMaxLevelLeft { get { return loudnessScalingMaxLevelLeft; } set { loudnessScalingMaxLevelLeft.Initialize(value); } }
        /// <summary>
        /// Explicit interface member that exposes the same instance as the public property, typed
        /// as ILoudnessScalingMinMaxLevel.
        /// </summary>
        ILoudnessScalingMinMaxLevel ILoudnessScalingMeasurementSettings.MaxLevelLeft { get { return loudnessScalingMaxLevelLeft; } }

        private readonly LoudnessScalingMaxLevel loudnessScalingMaxLevelRight = new LoudnessScalingMaxLevel();
        /// <summary>
        /// Same Initialize-instead-of-replace setter as the left maximum, for the right ear.
        /// </summary>
        [GlobalizedProperty("MaxLevelRight", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public LoudnessScalingMaxLevel LoudnessScalingMaxLevelRight { get { return loudnessScalingMaxLevelRight; } set { loudnessScalingMaxLevelRight.Initialize(value); } }
        ILoudnessScalingMinMaxLevel ILoudnessScalingMeasurementSettings.MaxLevelRight { get { return loudnessScalingMaxLevelRight; } }

        private readonly LoudnessScalingMinLevel loudnessScalingMinLevelLeft = new LoudnessScalingMinLevel();
        /// <summary>
        /// The minimum levels use the LoudnessScalingMinLevel type but the same Initialize pattern
        /// and the same interface exposure as the maxima.
        /// </summary>
        [GlobalizedProperty("MinLevelLeft", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public LoudnessScalingMinLevel LoudnessScalingMinLevelLeft { get { return loudnessScalingMinLevelLeft; } set { loudnessScalingMinLevelLeft.Initialize(value); } }
        ILoudnessScalingMinMaxLevel ILoudnessScalingMeasurementSettings.MinLevelLeft { get { return loudnessScalingMinLevelLeft; } }

        private readonly LoudnessScalingMinLevel loudnessScalingMinLevelRight = new LoudnessScalingMinLevel();
        [GlobalizedProperty("MinLevelRight", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public LoudnessScalingMinLevel LoudnessScalingMinLevelRight { get { return loudnessScalingMinLevelRight; } set { loudnessScalingMinLevelRight.Initialize(value); } }
        ILoudnessScalingMinMaxLevel ILoudnessScalingMeasurementSettings.MinLevelRight { get { return loudnessScalingMinLevelRight; } }

        /// <summary>
        /// Ten categories by default, displayed through LocalEnumTypeConverter.
        /// </summary>
        private const LsCategoryCount CategoryCountDefault = LsCategoryCount.Ten;

        private LsCategoryCount categoryCount = CategoryCountDefault;
        [DefaultValue(CategoryCountDefault)]
        [GlobalizedProperty("CategoryCount", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        public LsCategoryCount CategoryCount
        {
            get { return categoryCount; }
            set { SetAndNotify(ref categoryCount, value, AudNotificationID.LoudnessScalingCategoryCountChanged); }
        }

        #endregion defaults

        #region profile or session defaults

        /// <summary>
        /// Unaided is the default. This property belongs to the profile-or-session group rather
        /// than the general defaults.
        /// </summary>
        private const AidedConditionSimple AidedConditionDefault = AidedConditionSimple.Unaided;

        private AidedConditionSimple _aidedCondition = AidedConditionDefault;

        [DefaultValue(AidedConditionDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("AidedCondition", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public AidedConditionSimple AidedCondition
        {
            get { return _aidedCondition; }
            set { SetAndNotify(ref _aidedCondition, value, AudNotificationID.LoudnessScalingAidedConditionChanged); }
        }

        private const LoudnessScalingDuration DurationDefault = LoudnessScalingDuration.Short;

        private LoudnessScalingDuration _duration = DurationDefault;

        [DefaultValue(DurationDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Duration", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public LoudnessScalingDuration Duration
        {
            get { return _duration; }
            // Raises AudScalingDurationChanged, an Aud-level ID, instead of a
            // LoudnessScaling-prefixed one.
            set { SetAndNotify(ref _duration, value, AudNotificationID.AudScalingDurationChanged); }
        }

        #endregion profile or session defaults

        #region test defaults

        /// <summary>
        /// Hidden from property browsing; changed in code through this setter or
        /// ChangeDisconnectedFrequency.
        /// </summary>
        [Browsable(false)]
        public short DisconnectedFrequency
        {
            get { return disconnectedFrequency; }
            set
            {
                // A value that is not in the standard array is ignored silently: no exception, no
                // notification, and the index keeps its old position.
                if (!standardFrequencyLow.Contains(value))
                    return;

                // Single requires exactly one index from the sequence, so a frequency listed twice
                // in the array would throw here. The index is stored before the notification so
                // the two stay in step.
                frequencyIndex = standardFrequencyLow.ByteIndexesWhere(freq => freq == value).Single();
                // Stores the array element at the found index, which equals the value passed in,
                // and raises AudFrequencyChanged.
                SetAndNotify(ref disconnectedFrequency, standardFrequencyLow[frequencyIndex],
                    AudNotificationID.AudFrequencyChanged);
            }
        }
        /// <summary>
        /// Moves one step through the standard frequency array and wraps at both ends. It stores
        /// the new index and the frequency at that index together.
        /// </summary>
        public void ChangeDisconnectedFrequency(UpDown change)
        {
            // Any value other than UpDown.Up counts as a step down.
            int next = change == UpDown.Up ? 1 : -1;
            int predictedIndex = frequencyIndex + next;
            // Example: at index 0, Down predicts -1, which wraps to the last index. At the last
            // index, Up predicts Length, which wraps to 0.
            frequencyIndex = GetCorrectedIndex(predictedIndex);
            SetAndNotify(ref disconnectedFrequency, standardFrequencyLow[frequencyIndex],
                AudNotificationID.AudFrequencyChanged);
        }
        /// <summary>
        /// Not a modulo: any negative index maps to the last slot and any index at or past the
        /// length maps to 0. That is correct for the single ±1 steps made by
        /// ChangeDisconnectedFrequency from a valid index.
        /// </summary>
        static int GetCorrectedIndex(int index)
        {
            if (index < 0) return Aud.MeasurementSettings.StandardFrequencyLow.Length - 1;
            else if (index >= Aud.MeasurementSettings.StandardFrequencyLow.Length) return 0;
            else return index;
        }

        /// <summary>
        /// A static copy of the reference. GetCorrectedIndex checks against
        /// Aud.MeasurementSettings.StandardFrequencyLow, so both must stay the same array.
        /// </summary>
        static short[] standardFrequencyLow = Aud.MeasurementSettings.StandardFrequencyLow;
        /// <summary>
        /// Starts at 1000 while frequencyIndex starts at 4. Neither is derived from the other, so
        /// the first ChangeDisconnectedFrequency call steps from index 4 whatever this field holds.
        /// </summary>
        short disconnectedFrequency = 1000;
        int frequencyIndex = 4;

        /// <summary>
        /// Right-ear flags: at startup 500, 1000, 2000 and 4000 Hz are selected, and 125, 250, 750,
        /// 1500, 3000, 6000 and 8000 Hz are not. The flags are hidden through the Invisible
        /// visibility type.
        /// </summary>
        private const bool Right125Default = false;
        private bool right125 = Right125Default;
        [DefaultValue(Right125Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right125
        {
            get { return right125; }
            // All twenty-two right and left flags raise the same AudRightLeftChanged ID, so the ID
            // alone does not tell a listener which ear or frequency changed.
            set { SetAndNotify(ref right125, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right250Default = false;
        private bool right250 = Right250Default;
        [DefaultValue(Right250Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right250
        {
            get { return right250; }
            set { SetAndNotify(ref right250, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right500Default = true;
        private bool right500 = Right500Default;
        [DefaultValue(Right500Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right500
        {
            get { return right500; }
            set { SetAndNotify(ref right500, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right750Default = false;
        private bool right750 = Right750Default;
        [DefaultValue(Right750Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right750
        {
            get { return right750; }
            set { SetAndNotify(ref right750, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right1000Default = true;
        private bool right1000 = Right1000Default;
        [DefaultValue(Right1000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right1000
        {
            get { return right1000; }
            set { SetAndNotify(ref right1000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right1500Default = false;
        private bool right1500 = Right1500Default;
        [DefaultValue(Right1500Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right1500
        {
            get { return right1500; }
            set { SetAndNotify(ref right1500, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right2000Default = true;
        private bool right2000 = Right2000Default;
        [DefaultValue(Right2000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right2000
        {
            get { return right2000; }
            set { SetAndNotify(ref right2000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right3000Default = false;
        private bool right3000 = Right3000Default;
        [DefaultValue(Right3000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right3000
        {
            get { return right3000; }
            set { SetAndNotify(ref right3000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right4000Default = true;
        private bool right4000 = Right4000Default;
        [DefaultValue(Right4000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right4000
        {
            get { return right4000; }
            set { SetAndNotify(ref right4000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right6000Default = false;
        private bool right6000 = Right6000Default;
        [DefaultValue(Right6000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right6000
        {
            get { return right6000; }
            set { SetAndNotify(ref right6000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Right8000Default = false;
        private bool right8000 = Right8000Default;
        [DefaultValue(Right8000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Right8000
        {
            get { return right8000; }
            set { SetAndNotify(ref right8000, value, AudNotificationID.AudRightLeftChanged); }
        }

        /// <summary>
        /// Left-ear flags mirror the right ones, including the same four frequencies selected by
        /// default.
        /// </summary>
        private const bool Left125Default = false;
        private bool left125 = Left125Default;
        [DefaultValue(Left125Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left125
        {
            get { return left125; }
            set { SetAndNotify(ref left125, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left250Default = false;
        private bool left250 = Left250Default;
        [DefaultValue(Left250Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left250
        {
            get { return left250; }
            set { SetAndNotify(ref left250, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left500Default = true;
        private bool left500 = Left500Default;
        [DefaultValue(Left500Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left500
        {
            get { return left500; }
            set { SetAndNotify(ref left500, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left750Default = false;
        private bool left750 = Left750Default;
        [DefaultValue(Left750Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left750
        {
            get { return left750; }
            set { SetAndNotify(ref left750, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left1000Default = true;
        private bool left1000 = Left1000Default;
        [DefaultValue(Left1000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left1000
        {
            get { return left1000; }
            set { SetAndNotify(ref left1000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left1500Default = false;
        private bool left1500 = Left1500Default;
        [DefaultValue(Left1500Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left1500
        {
            get { return left1500; }
            set { SetAndNotify(ref left1500, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left2000Default = true;
        private bool left2000 = Left2000Default;
        [DefaultValue(Left2000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left2000
        {
            get { return left2000; }
            set { SetAndNotify(ref left2000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left3000Default = false;
        private bool left3000 = Left3000Default;
        [DefaultValue(Left3000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left3000
        {
            get { return left3000; }
            set { SetAndNotify(ref left3000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left4000Default = true;
        private bool left4000 = Left4000Default;
        [DefaultValue(Left4000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left4000
        {
            get { return left4000; }
            set { SetAndNotify(ref left4000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left6000Default = false;
        private bool left6000 = Left6000Default;
        [DefaultValue(Left6000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left6000
        {
            get { return left6000; }
            set { SetAndNotify(ref left6000, value, AudNotificationID.AudRightLeftChanged); }
        }

        private const bool Left8000Default = false;
        private bool left8000 = Left8000Default;
        [DefaultValue(Left8000Default)]
        [PropertyVisible(typeof(Invisible))]
        public bool Left8000
        {
            get { return left8000; }
            set { SetAndNotify(ref left8000, value, AudNotificationID.AudRightLeftChanged); }
        }
        #endregion test defaults

        /// <summary>
        /// Collects the checked frequencies of the ear chosen by Routing, in ascending order,
        /// keeping only those within the inclusive range minFreq..maxFreq.
        /// </summary>
        public List<int> GetSelectedFrequencies(int minFreq = 125, int maxFreq = 8000)
        {
            var list = new List<int>();
            // Only RightOnly and LeftOnly fill the list. Any other routing, such as Binaural,
            // falls through both blocks and returns an empty list.
            if (Routing == RoutingSelection.RightOnly)
            {
                // Both bounds are inclusive. Example: with the default right flags and minFreq
                // 600, maxFreq 3000, 500 and 4000 are dropped, giving [1000, 2000]. If minFreq is
                // greater than maxFreq, nothing matches.
                if (Right125 && (125 >= minFreq) && (125 <= maxFreq)) list.Add(125);
                if (Right250 && (250 >= minFreq) && (250 <= maxFreq)) list.Add(250);
                if (Right500 && (500 >= minFreq) && (500 <= maxFreq)) list.Add(500);
                if (Right750 && (750 >= minFreq) && (750 <= maxFreq)) list.Add(750);
                if (Right1000 && (1000 >= minFreq) && (1000 <= maxFreq)) list.Add(1000);
                if (Right1500 && (1500 >= minFreq) && (1500 <= maxFreq)) list.Add(1500);
                if (Right2000 && (2000 >= minFreq) && (2000 <= maxFreq)) list.Add(2000);
                if (Right3000 && (3000 >= minFreq) && (3000 <= maxFreq)) list.Add(3000);
                if (Right4000 && (4000 >= minFreq) && (4000 <= maxFreq)) list.Add(4000);
                if (Right6000 && (6000 >= minFreq) && (6000 <= maxFreq)) list.Add(6000);
                if (Right8000 && (8000 >= minFreq) && (8000 <= maxFreq)) list.Add(8000);
            }
            // Routing holds a single value, so at most one of the two blocks adds entries and no
            // frequency is added twice.
            if (Routing == RoutingSelection.LeftOnly)
            {
                if (Left125 && (125 >= minFreq) && (125 <= maxFreq)) list.Add(125);
                if (Left250 && (250 >= minFreq) && (250 <= maxFreq)) list.Add(250);
                if (Left500 && (500 >= minFreq) && (500 <= maxFreq)) list.Add(500);
                if (Left750 && (750 >= minFreq) && (750 <= maxFreq)) list.Add(750);
                if (Left1000 && (1000 >= minFreq) && (1000 <= maxFreq)) list.Add(1000);
                if (Left1500 && (1500 >= minFreq) && (1500 <= maxFreq)) list.Add(1500);
                if (Left2000 && (2000 >= minFreq) && (2000 <= maxFreq)) list.Add(2000);
                if (Left3000 && (3000 >= minFreq) && (3000 <= maxFreq)) list.Add(3000);
                if (Left4000 && (4000 >= minFreq) && (4000 <= maxFreq)) list.Add(4000);
                if (Left6000 && (6000 >= minFreq) && (6000 <= maxFreq)) list.Add(6000);
                if (Left8000 && (8000 >= minFreq) && (8000 <= maxFreq)) list.Add(8000);
            }
            // The caller receives a new list on each call; changing it does not affect the flags.
            return list;
        }

        /// <summary>
        /// Toggles the flag for one frequency on one ear, going through its property so
        /// AudRightLeftChanged is raised.
        /// </summary>
        public void UpdateTestFrequency(int frequency, RightLeft side)
        {
            // Builds both tables on first use. Checking only rightDictionary is enough because
            // InitDictionaries always creates both together.
            if (rightDictionary == null)
                InitDictionaries();

            Action action = GetUpdateAction(frequency, side);
            // Precondition: frequency must be one of the eleven table keys (125 to 8000).
            // Otherwise TryGetValue leaves action null and this call throws
            // NullReferenceException.
            action();
        }
        Action GetUpdateAction(int frequency, RightLeft side)
        {
            Action action;
            // Only RightLeft.Left selects the left table; every other side value uses the right
            // one.
            var sideSpecificDic = side == RightLeft.Left ? leftDictionary : rightDictionary;
            sideSpecificDic.TryGetValue(frequency, out action);
            return action;
        }
        void InitDictionaries()
        {
            // Each lambda captures this instance and flips its flag through the property setter,
            // so notifications fire just as for a direct assignment.
            rightDictionary = new Dictionary<int, Action>()
            {
                { 125, () =>Right125 = !Right125},
                { 250, () =>Right250 = !Right250},
                { 500, () =>Right500 = !Right500},
                { 750, () =>Right750 = !Right750},
                { 1000, () =>Right1000 = !Right1000},
                { 1500, () =>Right1500 = !Right1500},
                { 2000, () =>Right2000 = !Right2000},
                { 3000, () =>Right3000 = !Right3000},
                { 4000, () =>Right4000 = !Right4000},
                { 6000, () =>Right6000 = !Right6000},
                { 8000, () =>Right8000 = !Right8000},
            };
            leftDictionary = new Dictionary<int, Action>()
            {
                { 125, () =>Left125 = !Left125},
                { 250, () =>Left250 = !Left250},
                { 500, () =>Left500 = !Left500},
                { 750, () =>Left750 = !Left750},
                { 1000, () =>Left1000 = !Left1000},
                { 1500, () =>Left1500 = !Left1500},
                { 2000, () =>Left2000 = !Left2000},
                { 3000, () =>Left3000 = !Left3000},
                { 4000, () =>Left4000 = !Left4000},
                { 6000, () =>Left6000 = !Left6000},
                { 8000, () =>Left8000 = !Left8000},
            };
        }
        /// <summary>
        /// Both tables stay null until the first UpdateTestFrequency call.
        /// </summary>
        Dictionary<int, Action> rightDictionary;
        Dictionary<int, Action> leftDictionary;
        /// <summary>
        /// Returns the ear the next measurement should use. It returns null when automatic methods
        /// have no selected frequency on the routed ear.
        /// </summary>
        public RightLeft? GetSideToBeMeasured()
        {
            // Binaural routing is rejected with an exception before any other check runs.
            if (Routing == RoutingSelection.Binaural)
                throw new Exception("GetManualSideToBeMeasured says: Routing is binaural! I did not expect this.");
            // In Manual mode the frequency flags are ignored and the side comes straight from
            // converting Routing.
            if (Method == LoudnessScalingMethod.Manual)
                return EnumUtil.RoutingSelection2RightLeft(Routing);

            // True if at least one of the eleven right flags is set; the next line does the same
            // for the left ear.
            bool anyRight = Right125 || Right250 || Right500 || Right750 || Right1000 || Right1500 || Right2000 || Right3000 || Right4000 || Right6000 || Right8000;
            bool anyLeft = Left125 || Left250 || Left500 || Left750 || Left1000 || Left1500 || Left2000 || Left3000 || Left4000 || Left6000 || Left8000;

            // A side is returned only when its ear is routed and has a checked frequency. Example:
            // RightOnly with all right flags off returns null even if left flags are set.
            if (anyRight && Routing == RoutingSelection.RightOnly)
                return RightLeft.Right;
            if (anyLeft && Routing == RoutingSelection.LeftOnly)
                return RightLeft.Left;

            // Reached when the routed ear has no selected frequency, which callers must handle
            // through the nullable result.
            return null;
        }
    }
}
