/*
 * Holds the reflex threshold measurement settings as one options object built on Imm2BaseOptions,
 * serialized to XML under its own namespace and shown in a property grid through localized,
 * ordered attributes. Each scalar property keeps a backing field seeded from a constant. Its
 * accessors resolve a ReflexThresholdMeasurementSettingId from the running accessor method and
 * pass it to the base GetPropertyValue and SetPropertyValue helpers. Two nested objects, stimulus
 * timing and sequence stimulus types, are created by the constructors with or without the
 * configuration. The increment level setter also realigns the manual stimulus level, and
 * Initialize writes an extra marker setting after the base copy.
 */
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using static BriteMex.Plugin.Immittance2.Configuration.Converters.UnitTypeConverters;
using BriteMex.Utility;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using ContraStimulus = IxbeVel.Immittance.Interface.Reflex.ContraStimulus;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold
{
    /// <summary>
    /// XmlSerializer matches the root element against this namespace, so XML written under another
    /// namespace would not deserialize into this type; ClassVisible ties the visibility of the
    /// whole class to VisibleWithThresholdConnection.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ReflexThresholdMeasurementSettings")]
    [ClassVisible(typeof(VisibleWithThresholdConnection))]
    public sealed class ReflexThresholdMeasurementSettings : Imm2BaseOptions<ReflexThresholdMeasurementSettingId>
    {
        /// <summary>
        /// Each setting pairs a constant with a backing field. The constant serves both as the
        /// field's start value and in the DefaultValue attribute, and the getter refreshes the
        /// field from the base store.
        /// </summary>
        private const StimulusOutput ManualStimulusOutputDefault = StimulusOutput.Manual500Hz;
        private StimulusOutput _manualStimulusOutput = ManualStimulusOutputDefault;

        private const ReflexSignalType ManualSignalTypeDefault = ReflexSignalType.Freq500Hz;
        private ReflexSignalType _manualSignalType = ManualSignalTypeDefault;

        /// <summary>
        /// The manual level starts at 80.0, and the StimulusIncrementLevel setter may move it to
        /// suit a new step size.
        /// </summary>
        private const double ManualStimulusLevelDefault = 80.0;
        private double _manualStimulusLevel = ManualStimulusLevelDefault;

        private const ContraStimulus ContraStimulusDefault = ContraStimulus.PhoneOff;
        /// <summary>
        /// This field has no initializer, so until a value is stored it holds the enum's zero
        /// value; ContraStimulusDefault is used only by the DefaultValue attribute.
        /// </summary>
        private ContraStimulus _contraStimulus;

        private const ThresholdSearch ThresholdSearchDefault = ThresholdSearch.SearchDown;
        private ThresholdSearch _thresholdSearch = ThresholdSearchDefault;

        private const DbStepSize StimulusIncrementLevelDefault = DbStepSize.Step2;
        private DbStepSize _stimulusIncrementLevel = StimulusIncrementLevelDefault;

        /// <summary>
        /// Internal constants are readable elsewhere in the assembly;
        /// ThresholdCriterionAdmittanceDefault has no backing field or property in this class.
        /// </summary>
        internal const Admittance ThresholdCriterionAdmittanceDefault = Admittance.Admittance;
        internal const double ThresholdCriterionDefault = 0.02;
        private double _thresholdCriterion = ThresholdCriterionDefault;

        internal const ThresholdVerification ThresholdVerificationDefault = ThresholdVerification.Bracket34;
        private ThresholdVerification _thresholdVerification = ThresholdVerificationDefault;

        /// <summary>
        /// The start levels 80.0 and 50.0 and the 110.0 maximum below are internal, so other code
        /// in the assembly can read these defaults.
        /// </summary>
        internal const double StimulusStartLevelDefault = 80.0;
        private double _stimulusStartLevel = StimulusStartLevelDefault;

        internal const double StimulusStartLevelNoiseDefault = 50.0;
        private double _stimulusStartLevelNoise = StimulusStartLevelNoiseDefault;

        internal const double StimulusMaxLevelDefault = 110.0;
        private double _stimulusMaxLevel = StimulusMaxLevelDefault;

        /// <summary>
        /// Assigned only in the constructors and never replaced afterwards; the
        /// SequenceStimulusTypes setter copies into this instance instead.
        /// </summary>
        private SequenceStimulusTypes _sequenceStimulusTypes;

        private const bool IncludeIpsiThresholdInAutoSequenceDefault = true;
        private bool _includeIpsiThresholdInAutoSequence = IncludeIpsiThresholdInAutoSequenceDefault;

        private const bool IncludeContraThresholdInAutoSequenceDefault = false;
        /// <summary>
        /// No initializer is needed because a bool field starts false, which equals
        /// IncludeContraThresholdInAutoSequenceDefault.
        /// </summary>
        private bool _includeContraThresholdInAutoSequence;

        /// <summary>
        /// Constructor with no dependencies, sets the default values.
        /// </summary>
        public ReflexThresholdMeasurementSettings() : base()
        {
            // Both nested settings objects are built without configuration, matching this
            // constructor's plain base() call.
            ReflexThresholdStimulusTimingMeasurementSettings = new ReflexThresholdStimulusTimingMeasurementSettings();
            _sequenceStimulusTypes = new SequenceStimulusTypes();
        }

        /// <summary>
        /// base(configuration) runs before this body, so the base is set up before the nested
        /// objects receive the same configuration.
        /// </summary>
        public ReflexThresholdMeasurementSettings(IConfigurationBase configuration) : base(configuration)
        {
            ReflexThresholdStimulusTimingMeasurementSettings = new ReflexThresholdStimulusTimingMeasurementSettings(configuration);
            _sequenceStimulusTypes = new SequenceStimulusTypes(configuration);
        }

        /// <summary>
        /// ManualStimulusOutput
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: MiscCategory</remarks>
        [DefaultValue(ManualStimulusOutputDefault)]
        [GlobalizedProperty("ManualStimulusOutput",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.ManualStimulusOutput)]
        [PropertyOrder(1)]
        [TypeConverter(typeof(StimulusOutputConverter))]
        public StimulusOutput ManualStimulusOutput
        {
            get
            {
                // The getter writes the resolved value back into the field, so the field tracks
                // the base store and is passed in again on the next read. The id comes from the
                // currently running accessor through reflection, so every get and set pays for a
                // MethodBase lookup.
                _manualStimulusOutput = GetPropertyValue(_manualStimulusOutput,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _manualStimulusOutput;
            }
            set
            {
                // SetPropertyValue receives the field by reference, so it can update the backing
                // field directly as well as the entry for the id.
                SetPropertyValue(ref _manualStimulusOutput,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// ManualSignalType
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: MiscCategory</remarks>
        [DefaultValue(ManualSignalTypeDefault)]
        [GlobalizedProperty("ManualSignalType",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.ManualSignalType)]
        [PropertyOrder(2)]
        [TypeConverter(typeof(ThresholdStimulusTypeConverter))]
        public ReflexSignalType ManualSignalType
        {
            get
            {
                // Resolving the id into a local first behaves the same as the inline form used in
                // the other getters.
                var id = PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod());
                _manualSignalType = GetPropertyValue(_manualSignalType, id);
                return _manualSignalType;
            }
            set
            {
                SetPropertyValue(ref _manualSignalType, value, PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// ManualStimulusLevel
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: MiscCategory</remarks>
        [DefaultValue(ManualStimulusLevelDefault)]
        [GlobalizedProperty("ManualStimulusLevel",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.StimulusLevel)]
        [PropertyOrder(3)]
        [TypeConverter(typeof(DecibelHLConverter))]
        public double ManualStimulusLevel
        {
            get
            {
                // The id attribute on this property names StimulusLevel, not ManualStimulusLevel,
                // so this is the id the store is keyed by.
                _manualStimulusLevel = GetPropertyValue(_manualStimulusLevel,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _manualStimulusLevel;
            }
            set
            {
                // Besides direct assignment, this setter is called from the StimulusIncrementLevel
                // setter when the manual level has to change for a new step size.
                SetPropertyValue(ref _manualStimulusLevel,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        ///  Contra Stimulus
        /// </summary>
        [DefaultValue(ContraStimulusDefault)]
        [GlobalizedProperty("ContraStimulus",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.ContraStimulus)]
        [PropertyOrder(4)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyVisible(typeof(VisibleWithContraPhoneAvailable))]
        [Browsable(false)]
        public ContraStimulus ContraStimulus
        {
            get
            {
                // Browsable(false) hides this from a property grid, but it is still read and
                // written through the same id-based store as the visible settings.
                var id = PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod());
                _contraStimulus = GetPropertyValue(_contraStimulus, id);
                return _contraStimulus;
            }
            set
            {
                SetPropertyValue(ref _contraStimulus, value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// ThresholdSearch
        /// </summary>
        [DefaultValue(ThresholdSearchDefault)]
        [GlobalizedProperty("ThresholdSearch",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.ThresholdSearch)]
        [PropertyOrder(12)]
        public ThresholdSearch ThresholdSearch
        {
            get
            {
                // ThresholdSearch has no TypeConverter attribute, so a property grid falls back to
                // the default enum conversion and shows plain enum names.
                _thresholdSearch = GetPropertyValue(_thresholdSearch,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _thresholdSearch;
            }
            set
            {
                SetPropertyValue(ref _thresholdSearch,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The timing settings are an auto-property with no id attribute, so they bypass
        /// GetPropertyValue and SetPropertyValue and live only on this instance.
        /// </summary>
        [GlobalizedProperty("StimulusTimingCategory", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [PropertyOrder(8)]
        public ReflexThresholdStimulusTimingMeasurementSettings ReflexThresholdStimulusTimingMeasurementSettings
        {
            get;
            set;
        }

        /// <summary>
        /// StimulusIncrementLevel
        ///
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: MiscCategory</remarks>
        [DefaultValue(StimulusIncrementLevelDefault)]
        [GlobalizedProperty("StimulusIncrementLevel",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "MiscCategory")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.StimulusIncrementLevel)]
        [PropertyOrder(11)]
        [TypeConverter(typeof(DbStepSizeConverter))]
        public DbStepSize StimulusIncrementLevel
        {
            get
            {
                _stimulusIncrementLevel = GetPropertyValue(_stimulusIncrementLevel,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _stimulusIncrementLevel;
            }

            set
            {
                // The new step is stored first, because the lines below read it back and base the
                // manual level on it.
                var id = PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod());
                SetPropertyValue(ref _stimulusIncrementLevel, value, id);
                // The step is read back through the getter rather than taken from value, so the
                // adjustment uses whatever the store now holds for this id.
                var newStimulusIncrementLevel = StimulusIncrementLevel;
                var manualStimulusLevel = ManualStimulusLevel;
                // SettingsDependencyResolver supplies the manual level to use with the new step
                // size, starting from the current manual level.
                var adjustedLevel = SettingsDependencyResolver.GetNewManualStimulusLevel(manualStimulusLevel, newStimulusIncrementLevel);
                // The manual level is written only when it really changes.
                // NumberUtil.AreApproxEqual does the comparison, so floating-point noise alone
                // does not cause a redundant set.
                if (!NumberUtil.AreApproxEqual(adjustedLevel, manualStimulusLevel))
                {
                    // Assigning through the property rather than the field sends the change
                    // through SetPropertyValue under the manual level's id.
                    ManualStimulusLevel = adjustedLevel;
                }
            }
        }

        /// <summary>
        /// ThresholdCriterion.
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: AutoThresholdMeasurementSettings</remarks>
        [DefaultValue(ThresholdCriterionDefault)]
        [GlobalizedProperty("ThresholdCriterion",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "AutoThresholdMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.ThresholdCriterion)]
        public double ThresholdCriterion
        {
            get
            {
                // ThresholdCriterion has no TypeConverter attribute, so a property grid edits the
                // 0.02 default as a plain double.
                _thresholdCriterion = GetPropertyValue(_thresholdCriterion,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _thresholdCriterion;
            }
            set
            {
                SetPropertyValue(ref _thresholdCriterion,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// ThresholdVerification uses LocalEnumTypeConverter, the same converter as ContraStimulus,
        /// and it has no PropertyOrder attribute.
        /// </summary>
        [DefaultValue(ThresholdVerificationDefault)]
        [GlobalizedProperty("ThresholdVerification",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "AutoThresholdMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.ThresholdVerification)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        public ThresholdVerification ThresholdVerification
        {
            get
            {
                _thresholdVerification = GetPropertyValue(_thresholdVerification,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _thresholdVerification;
            }
            set
            {
                SetPropertyValue(ref _thresholdVerification,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }
        /// <summary>
        /// StimulusStartLevel
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: AutoThresholdMeasurementSettings</remarks>
        [DefaultValue(StimulusStartLevelDefault)]
        [GlobalizedProperty("StimulusStartLevel",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "AutoThresholdMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.StimulusStartLevel)]
        [PropertyOrder(2)]
        [TypeConverter(typeof(ThresholdStartLevelTypeConverter))]
        public double StimulusStartLevel
        {
            get
            {
                _stimulusStartLevel = GetPropertyValue(_stimulusStartLevel,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _stimulusStartLevel;
            }
            set
            {
                // The start level setters resolve the id into a local before storing; the effect
                // is the same as the inline form in the other setters.
                var id = PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod());
                SetPropertyValue(ref _stimulusStartLevel, value, id);
            }
        }

        /// <summary>
        /// StimulusStartLevelNoise
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: AutoThresholdMeasurementSettings</remarks>
        [DefaultValue(StimulusStartLevelNoiseDefault)]
        [GlobalizedProperty("StimulusStartLevelNoise",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "AutoThresholdMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.StimulusStartLevelNoise)]
        [PropertyOrder(3)]
        [TypeConverter(typeof(ThresholdStartLevelTypeConverter))]
        public double StimulusStartLevelNoise
        {
            get
            {
                // StimulusStartLevelNoise uses ThresholdStartLevelTypeConverter, as
                // StimulusStartLevel does, so both start levels convert to and from text the same
                // way in the grid.
                _stimulusStartLevelNoise = GetPropertyValue(_stimulusStartLevelNoise,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _stimulusStartLevelNoise;
            }
            set
            {
                var id = PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod());
                SetPropertyValue(ref _stimulusStartLevelNoise, value, id);
            }
        }

        /// <summary>
        /// StimulusMaxLevel
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: AutoThresholdMeasurementSettings</remarks>
        [DefaultValue(StimulusMaxLevelDefault)]
        [GlobalizedProperty("StimulusMaxLevel",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "AutoThresholdMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.StimulusMaxLevel)]
        [PropertyOrder(1)]
        [TypeConverter(typeof(ThresholdMaxLevelTypeConverter))]
        public double StimulusMaxLevel
        {
            get
            {
                // Nothing in this class compares the 110.0 maximum with the start levels, so any
                // ordering between them is left to the store or to callers.
                _stimulusMaxLevel = GetPropertyValue(_stimulusMaxLevel,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _stimulusMaxLevel;
            }
            set
            {
                SetPropertyValue(ref _stimulusMaxLevel,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// StimulusTypes
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: SequenceMeasurementSettings</remarks>
        [GlobalizedProperty("StimulusTypes",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [PropertyOrder(22)]
        public SequenceStimulusTypes SequenceStimulusTypes
        {
            // Returns the instance created in the constructor; the reference itself never changes.
            get { return _sequenceStimulusTypes; }
            set
            {
                // The setter copies value into the existing object through Initialize instead of
                // replacing the reference, so code holding the old reference sees the new
                // contents.
                _sequenceStimulusTypes.Initialize(value);
            }
        }

        /// <summary>
        /// IncludeIpsiThresholdInAutoSequence
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: SequenceMeasurementSettings</remarks>
        [DefaultValue(IncludeIpsiThresholdInAutoSequenceDefault)]
        [GlobalizedProperty("IncludeIpsiThresholdInAutoSequence",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.IncludeIpsiThresholdInAutoSequence)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(20)]
        public bool IncludeIpsiThresholdInAutoSequence
        {
            get
            {
                // Unlike most getters here, this one returns the resolved value without writing it
                // back, so the field holds only what SetPropertyValue or initialization left in
                // it.
                return GetPropertyValue(_includeIpsiThresholdInAutoSequence,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref _includeIpsiThresholdInAutoSequence,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// IncludeContraDecayInAutoSequence
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: SequenceMeasurementSettings</remarks>
        [DefaultValue(IncludeContraThresholdInAutoSequenceDefault)]
        [GlobalizedProperty("IncludeContraThresholdInAutoSequence",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyId(ReflexThresholdMeasurementSettingId.IncludeContraThresholdInAutoSequence)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(21)]
        public bool IncludeContraDecayInAutoSequence
        {
            get
            {
                // The property is named IncludeContraDecayInAutoSequence, while its field,
                // constant, resource key and id all say ContraThreshold; XmlSerializer uses the
                // property name as the element name.
                return GetPropertyValue(_includeContraThresholdInAutoSequence,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref _includeContraThresholdInAutoSequence,
                    value,
                    PropertyHelper.GetId<ReflexThresholdMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="initialObject"></param>
        public override void Initialize(object initialObject)
        {
            // The single-argument form always passes false for ignoreXmlIgnore.
            Initialize(initialObject, false);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="initialObject"></param>
        /// <param name="ignoreXmlIgnore"></param>
        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // The local starts at the contra default, false, and only gives SetPropertyValue a ref
            // target, so the ref cannot change any field of this object.
            const bool contraThresholdInAutoSequenceDefault = IncludeContraThresholdInAutoSequenceDefault;
            var contraThresholdInAutoSequence = contraThresholdInAutoSequenceDefault;
            // Base copying runs first, and the marker below is written only after it returns; if
            // the base throws, the marker is never written.
            base.Initialize(initialObject, ignoreXmlIgnore);

            // Writes true under the ContraThresholdInAutoSequenceInitialized id, which has no
            // property of its own in this class.
            SetPropertyValue(ref contraThresholdInAutoSequence, true, ReflexThresholdMeasurementSettingId.ContraThresholdInAutoSequenceInitialized);
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Cloning is handed to the base with this instance as the source.
            return base.Clone(this);
        }
    }
}
