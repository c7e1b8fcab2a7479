/*
 * Groups the reflex decay settings: manual stimulus output, signal type, level and step size, pump
 * behaviour, and the auto-sequence options for ipsi and contra decay, level roof, 500/1000 Hz
 * selection and pause time. Every scalar property resolves its ReflexDecayMeasurementSettingId
 * from the running accessor and goes through the base GetPropertyValue/SetPropertyValue helpers.
 * Some getters cache the result in the backing field, while others return it directly. The
 * constructors build two child objects, the presentation order and the stimulus timing settings,
 * from the same configuration. Changing the increment step can rewrite ManualStimulusLevel, and
 * Use500Hz and Use1000Hz share one stored stimulus object under a single id.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using static BriteMex.Plugin.Immittance2.Configuration.Converters.UnitTypeConverters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexDecay
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ReflexDecayMeasurementSettings")]
    [ClassVisible(typeof(VisibleWithDecayConnection))]
    public sealed class ReflexDecayMeasurementSettings : Imm2BaseOptions<ReflexDecayMeasurementSettingId>
    {
        #region Constructors

        /// <summary>
        /// Both constructors must create _presentationOrder, because the PresentationOrder setter
        /// calls Initialize on it and never allocates one. In this constructor, both child objects
        /// get no configuration.
        /// </summary>
        public ReflexDecayMeasurementSettings()
            : base(null, null, ReflexDecayMeasurementSettingId.NULL)
        {
            _presentationOrder = new ReflexDecayPresentationOrder(null);
            StimulusTimingMeasurementSettings = new ReflexDecayStimulusTimingMeasurementSettings();
        }
        
        /// <summary>
        /// Passes the same configuration to the base and to both child objects, so all three work
        /// against one configuration.
        /// </summary>
        public ReflexDecayMeasurementSettings(IConfigurationBase configuration)
            : base(configuration, null, ReflexDecayMeasurementSettingId.NULL)
        {
            _presentationOrder = new ReflexDecayPresentationOrder(configuration);
            StimulusTimingMeasurementSettings = new ReflexDecayStimulusTimingMeasurementSettings(configuration);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// A child settings object with no id attribute and no DefaultValue; it is a plain
        /// auto-property assigned only in the constructors.
        /// </summary>
        [GlobalizedProperty ("StimulusTimingCategoryDecay",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [PropertyOrder (5)]
        public ReflexDecayStimulusTimingMeasurementSettings StimulusTimingMeasurementSettings { get; set; }

        #region Misc Category

        /// <summary>
        /// Step2 is the default step; the const also feeds the DefaultValue attribute, which needs
        /// a compile-time constant.
        /// </summary>
        private const DbStepSize StimulusIncrementLevelDefault = DbStepSize.Step2;
        private DbStepSize _stimulusIncrementLevel = StimulusIncrementLevelDefault;

        /// <summary>
        /// The size in dB of the monitored stimulus decay level increase.
        /// </summary>
        [DefaultValue (StimulusIncrementLevelDefault)]
        [GlobalizedProperty ("StimulusIncrementLevel",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.StimulusIncrementLevel)]
        [TypeConverter(typeof(DbStepSizeConverter))]
        [PropertyOrder (9)]
        public DbStepSize StimulusIncrementLevel
        {
            get
            {
                _stimulusIncrementLevel = this.GetPropertyValue (_stimulusIncrementLevel, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));

                return _stimulusIncrementLevel;
            }
            set
            {
                // The new step is stored first, because the dependency step below reads it back
                // through the StimulusIncrementLevel getter.
                var id = PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod());
                this.SetPropertyValue (ref _stimulusIncrementLevel, value, id);

                var newStep = StimulusIncrementLevel;
                var oldManualStimulusLevel = ManualStimulusLevel;
                // Asks SettingsDependencyResolver for a manual level that fits the new step,
                // starting from the current level (80.0 unless changed).
                var newManualStimLevel = SettingsDependencyResolver.GetNewManualStimulusLevel(oldManualStimulusLevel, newStep);
                // The level is assigned only when the result differs by more than 1e-10, so an
                // unchanged level causes no second SetPropertyValue. For example, if the resolver
                // returns 80.0 for a current 80.0, nothing is written.
                if (!NumberUtil.AreApproxEqual(newManualStimLevel, oldManualStimulusLevel, 1e-010)) ManualStimulusLevel = newManualStimLevel;
            }
        }


        /// <summary>
        /// AD226_AD229 is the default output; the const also backs the DefaultValue attribute.
        /// </summary>
        private const StimulusOutput ManualStimulusOutputDefault = StimulusOutput.AD226_AD229;
        private StimulusOutput _manualStimulusOutput = ManualStimulusOutputDefault;
        /// <summary>
        /// The manual stimulus output. Used for decay measurement
        /// </summary>
        [DefaultValue (ManualStimulusOutputDefault)]
        [GlobalizedProperty ("DecayStimulusOutput",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.ManualStimulusOutput)]
        [PropertyOrder (1)]
        public StimulusOutput ManualStimulusOutput
        {
            get
            {
                _manualStimulusOutput = this.GetPropertyValue(_manualStimulusOutput,
                    PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));

                return _manualStimulusOutput;
            }
            set
            {
                this.SetPropertyValue(ref _manualStimulusOutput, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The default is 500 Hz. DecayStimulusTypeConverter on the property below offers only
        /// Freq500Hz and Freq1kHz as standard values, and this default is one of them.
        /// </summary>
        private const ReflexSignalType ManualSignalTypeDefault = ReflexSignalType.Freq500Hz;
        private ReflexSignalType _manualSignalType = ManualSignalTypeDefault;
        
        /// <summary>
        /// The manual signal type. Used for decay measurement
        /// </summary>
        [GlobalizedProperty ("ManualSignalType",
                Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
                Category = "MiscCategory")]
        [DefaultValue (ManualSignalTypeDefault)]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.SignalType)]
        [TypeConverter (typeof (DecayStimulusTypeConverter))]
        [PropertyOrder (2)]
        public ReflexSignalType ManualSignalType
        {
            get
            {
                _manualSignalType = this.GetPropertyValue(_manualSignalType,
                    PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));

                return _manualSignalType;
            }
            set
            {
                var id = PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod());
                this.SetPropertyValue(ref _manualSignalType, value, id);
            }
        }

        /// <summary>
        /// 80.0 is the starting manual level, shown through DecibelHLConverter. The
        /// StimulusIncrementLevel setter may replace it when the step changes.
        /// </summary>
        private const double ManualStimulusLevelDefault = 80.0;
        private double _manualStimulusLevel = ManualStimulusLevelDefault;
        /// <summary>
        /// The manual stimulus level. Used for decay measurement
        /// </summary>
        [GlobalizedProperty ("ManualDecayStimulusLevel",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [DefaultValue (ManualStimulusLevelDefault)]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.ManualStimulusLevel)]
        [PropertyOrder (3)]
        [TypeConverter(typeof(DecibelHLConverter))]
        public double ManualStimulusLevel
        {
            get
            {
                _manualStimulusLevel = this.GetPropertyValue(_manualStimulusLevel, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));

                return _manualStimulusLevel;
            }
            set
            {
                var id = PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod());
                this.SetPropertyValue(ref _manualStimulusLevel, value, id);
            }
        }

        /// <summary>
        /// The pump is off during the stimulus by default. The property is hidden from browsing by
        /// Browsable(false), but it still reads and writes through the id-based helpers.
        /// </summary>
        private const bool PumpDuringStimulusDefault = false;
        private bool _pumpDuringStimulus = PumpDuringStimulusDefault;
        
        /// <summary>
        /// Should the pump run during the stimulus. Used for decay measurement
        /// </summary>
        [GlobalizedProperty ("PumpDuringStimulus",
                Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
                Category = "MiscCategory")]
        [DefaultValue (PumpDuringStimulusDefault)]
        [ReflexDecayMsPropertyId(ReflexDecayMeasurementSettingId.PumpDuringStimulus)]
        [TypeConverter (typeof(OnOffConverter))]
        [PropertyOrder (4)]
        [Browsable(false)]
        public bool PumpDuringStimulus
        {
            get
            {
                _pumpDuringStimulus = this.GetPropertyValue(_pumpDuringStimulus, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _pumpDuringStimulus;
            }
            set
            {
                var id = PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod());
                this.SetPropertyValue(ref _pumpDuringStimulus, value, id);
            }
        }

        #endregion Misc Category 

        #region Decay Sequence Category 

        /// <summary>
        /// Assigned once in each constructor and never replaced; the PresentationOrder setter
        /// changes this instance instead.
        /// </summary>
        private ReflexDecayPresentationOrder _presentationOrder;

        /// <summary>
        /// Presentation Order Decay
        /// </summary>
        [GlobalizedProperty ("StimulusPresentationOrderDecay",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.DecayStimulusOrder)]
        [PropertyOrder (11)]
        [Browsable(false)]
        public ReflexDecayPresentationOrder PresentationOrder
        {
            get
            {
                return _presentationOrder;
            }
            set
            {
                // Passes the incoming value to Initialize on the existing instance instead of
                // swapping the reference, so the getter keeps returning the same object. If
                // _presentationOrder were null here, this line would throw NullReferenceException.
                _presentationOrder.Initialize(value);
            }
        }

        private const bool IncludeIpsiDecayInAutoSequenceDefault = true;
        private bool _includeIpsiDecayInAutoSequence = IncludeIpsiDecayInAutoSequenceDefault;

        /// <summary>
        /// Should decay measurements be included in the auto sequence.
        /// </summary>
        [DefaultValue (IncludeIpsiDecayInAutoSequenceDefault)]
        [GlobalizedProperty ("IncludeIpsiDecayInAutoSequence",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence)]
        [TypeConverter (typeof(YesNoConverter))]
        [Browsable(false)]
        public bool IncludeIpsiDecayInAutoSequence
        {
            // Unlike the Misc getters, this one returns the resolved value without writing it
            // back, so the field changes only through the setter's ref argument.
            get { return this.GetPropertyValue(_includeIpsiDecayInAutoSequence, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref _includeIpsiDecayInAutoSequence, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Contra decay is left out of the auto sequence by default, while ipsi decay (above) is
        /// included.
        /// </summary>
        private const bool IncludeContraDecayInAutoSequenceDefault = false;
        private bool _includeContraDecayInAutoSequence = IncludeContraDecayInAutoSequenceDefault;

        /// <summary>
        /// Should decay measurements be included in the auto sequence.
        /// </summary>
        [DefaultValue (IncludeContraDecayInAutoSequenceDefault)]
        [GlobalizedProperty ("IncludeContraDecayInAutoSequence",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence)]
        [TypeConverter (typeof(YesNoConverter))]
        [Browsable(false)]
        public bool IncludeContraDecayInAutoSequence
        {
            get { return this.GetPropertyValue(_includeContraDecayInAutoSequence, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref _includeContraDecayInAutoSequence, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Declared internal rather than private, so other code in this assembly can read the 100.0
        /// roof default.
        /// </summary>
        internal const double StimulusLevelRoofDefault = 100.0;
        private double _stimulusLevelRoof = StimulusLevelRoofDefault;

        /// <summary>
        /// Stimulus Roof
        /// </summary>
        [DefaultValue (StimulusLevelRoofDefault)]
        [GlobalizedProperty ("StimulusLevelRoof",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.StimulusLevelRoof)]
        [TypeConverter (typeof(DecibelHLConverter))]
        [Browsable(false)]
        public double StimulusLevelRoof
        {
            get
            {
                return this.GetPropertyValue (_stimulusLevelRoof,
                    PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                this.SetPropertyValue (ref _stimulusLevelRoof, value,
                    PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));

            }
        }

        /// <summary>
        /// Only Use500HzDefault is declared here. Use1000HzDefault is a const declared further
        /// down, and C# allows a field initializer to use it from there.
        /// </summary>
        private const bool Use500HzDefault = true;
        /// <summary>
        /// One stimulus object backs both Use500Hz and Use1000Hz. Its first two flags come from
        /// those defaults (true and false), and the remaining five are fixed literals.
        /// </summary>
        private IReflexAutoStimulus _stimulusTypes =
            new ReflexAutoStimulusHelper(Use500HzDefault, Use1000HzDefault, false, true,
                false, false, false);

        /// <summary>
        /// Should 500Hz be used for decay measurement
        /// </summary>
        [GlobalizedProperty ("Use500Hz",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.HardwareSettings)]
        [DefaultValue(Use500HzDefault)]
        [TypeConverter (typeof(YesNoConverter))]
        [Browsable(false)]
        public bool Use500Hz
        {
            get
            {
                // Reads the whole stored stimulus object under the HardwareSettings id and returns
                // only its 500 Hz flag.
                var stimTypes = this.GetPropertyValue(_stimulusTypes,
                    PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return stimTypes.AutoStimulus500Hz;
            }
            set
            {
                // Builds a new ReflexAutoStimulusHelper from the currently stored object, then
                // changes only its 500 Hz flag. The cast on the next line cannot fail, because the
                // field has just been given a ReflexAutoStimulusHelper.
                _stimulusTypes = new ReflexAutoStimulusHelper(this.GetPropertyValue(_stimulusTypes, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod())));
                ((ReflexAutoStimulusHelper) _stimulusTypes).AutoStimulus500Hz = value;
                // Stores the whole modified object, not a single bool, under HardwareSettings,
                // which is the same id Use1000Hz reads, so both flags live in one record.
                this.SetPropertyValue(_stimulusTypes, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Used earlier in the _stimulusTypes initializer; because it is const, its value is fixed
        /// at compile time and the declaration order does not matter.
        /// </summary>
        private const bool Use1000HzDefault = false;
        /// <summary>
        /// Should 1000Hz be used for decay measurement
        /// </summary>
        [GlobalizedProperty ("Use1000Hz",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.HardwareSettings)]
        [DefaultValue(Use1000HzDefault)]
        [TypeConverter (typeof(YesNoConverter))]
        [Browsable(false)]
        public bool Use1000Hz
        {
            get
            {
                var stimTypes = this.GetPropertyValue(_stimulusTypes,
                    PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return stimTypes.AutoStimulus1000Hz;
            }
            set
            {
                // Mirrors the Use500Hz setter: a new helper is built from the stored object and
                // only its 1000 Hz flag is changed before the whole object is stored again.
                _stimulusTypes = new ReflexAutoStimulusHelper(this.GetPropertyValue(_stimulusTypes, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod())));
                ((ReflexAutoStimulusHelper) _stimulusTypes).AutoStimulus1000Hz = value;
                this.SetPropertyValue(_stimulusTypes, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The default pause is 1.0, and the value is stored under the InterStimulusInterval id
        /// rather than an id named after the property.
        /// </summary>
        private const double PauseTimeDefault = 1.0;
        private double _pauseTime = PauseTimeDefault;
        /// <summary>
        /// Pause Time
        /// </summary>
        [DefaultValue(PauseTimeDefault)]
        [GlobalizedProperty ("PauseTime",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexDecayMsPropertyId (ReflexDecayMeasurementSettingId.InterStimulusInterval)]
        [Browsable(false)]
        public double PauseTime
        {
            get
            {
                return this.GetPropertyValue(_pauseTime, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                this.SetPropertyValue(ref _pauseTime, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        #endregion Decay Sequence Category 

        #endregion Properties

        #region Methods

        /// <summary>
        /// Forwards with ignoreXmlIgnore set to false, so both overloads end in the override below.
        /// </summary>
        public override void Initialize(object initialObject)
        {
            Initialize(initialObject, false);
        }

        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // A throwaway local: only the SetPropertyValue call for the Count id matters, and the
            // local is not read afterwards.
            var dummy = false;
            // The base initialization runs first, so the Count-id call below comes after
            // base.Initialize has processed initialObject.
            base.Initialize(initialObject, ignoreXmlIgnore);
            this.SetPropertyValue(ref dummy, true, ReflexDecayMeasurementSettingId.Count);
        }

        public override object Clone()
        {
            // Clones through the base generic helper, typed to this sealed class.
            return Clone<ReflexDecayMeasurementSettings>(this);
        }

        #endregion Methods
    }
}
