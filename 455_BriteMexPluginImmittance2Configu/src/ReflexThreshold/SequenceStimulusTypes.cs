/*
 * Exposes seven yes/no choices of which stimulus types a reflex threshold sequence uses, shown in
 * the "SequenceMeasurementSettings" group. All seven properties are backed by one
 * IReflexAutoStimulus object stored under the single setting id ReflexAutoStimulus. A getter reads
 * the current object through GetPropertyValue and returns one flag. A setter builds a new
 * ReflexAutoStimulusHelper from the current object, changes its one flag, stores it and passes it
 * to SetPropertyValue. Initialize copies the whole object from another instance.
 */
using System.ComponentModel;
using System.Reflection;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Utility;
using GlobalizedPropertyAttribute = BriteMex.Utility.GlobalizedPropertyAttribute;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold
{
    /// <summary>
    /// Shown as an expandable node by Imm2ExpandableObjectConverter, keyed by
    /// ReflexThresholdMeasurementSettingId.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<SequenceStimulusTypes, ReflexThresholdMeasurementSettingId>))]
    public class SequenceStimulusTypes : Imm2ExpandableOption<ReflexThresholdMeasurementSettingId>
    {
        /// <summary>
        /// The starting object, used only as the fallback passed to GetPropertyValue. The flags
        /// here are not the same as the DefaultValue attributes for 2000Hz and 4000Hz.
        /// </summary>
        private IReflexAutoStimulus _stimulusTypes = new ReflexAutoStimulusHelper(autoStimulus500Hz: true, autoStimulus1000Hz: true,
            autoStimulus2000Hz: false, autoStimulus4000Hz: true, autoStimulusBbn: false, autoStimulusLpn: false, autoStimulusHpn: false);

        public SequenceStimulusTypes()
        {
        }

        public SequenceStimulusTypes(IConfigurationBase configuration) : base(configuration)
        {
        }

        [DefaultValue(true)]
        [GlobalizedProperty("Use500Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(22)]
        public bool Use500Hz
        {
            get
            {
                // Reads the shared object fresh on every get instead of trusting the field, and
                // takes only its 500Hz flag. The other six getters follow the same pattern.
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulus500Hz;
            }

            set
            {
                // The id is resolved from the running setter; its attribute names
                // ReflexAutoStimulus, the same id the later setters pass directly.
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                // Constructs a new helper from the current value rather than changing the object
                // GetPropertyValue returned. Because only one flag changes, the other six carry
                // over unchanged.
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulus500Hz = value;
                // The whole object is stored, so changing one flag reports the complete stimulus
                // set under one id.
                SetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
            }
        }

        [DefaultValue(true)]
        [GlobalizedProperty("Use1000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(23)]
        public bool Use1000Hz
        {
            get
            {
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulus1000Hz;
            }

            set
            {
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulus1000Hz = value;
                SetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
            }
        }

        [DefaultValue(true)]
        [GlobalizedProperty("Use2000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(24)]
        public bool Use2000Hz
        {
            get
            {
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulus2000Hz;
            }

            set
            {
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulus2000Hz = value;
                // Passes the enum value directly instead of resolving it through GetId; it is the
                // same id named in this property's attribute.
                SetPropertyValue(_stimulusTypes, ReflexThresholdMeasurementSettingId.ReflexAutoStimulus);
            }
        }

        [DefaultValue(false)]
        [GlobalizedProperty("Use4000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(25)]
        public bool Use4000Hz
        {
            get
            {
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulus4000Hz;
            }

            set
            {
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulus4000Hz = value;
                // Same copy, change and store steps as Use2000Hz, for the 4000Hz flag.
                SetPropertyValue(_stimulusTypes, ReflexThresholdMeasurementSettingId.ReflexAutoStimulus);
            }
        }

        [DefaultValue(false)]
        [GlobalizedProperty("UseBbn", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(26)]
        public bool UseBbn
        {
            get
            {
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulusBbn;
            }

            set
            {
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulusBbn = value;
                // Same copy, change and store steps, for the Bbn flag.
                SetPropertyValue(_stimulusTypes, ReflexThresholdMeasurementSettingId.ReflexAutoStimulus);
            }
        }

        [DefaultValue(false)]
        [GlobalizedProperty("UseLpn", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(27)]
        public bool UseLpn
        {
            get
            {
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulusLpn;
            }

            set
            {
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulusLpn = value;
                // Same copy, change and store steps, for the Lpn flag.
                SetPropertyValue(_stimulusTypes, ReflexThresholdMeasurementSettingId.ReflexAutoStimulus);
            }
        }

        [DefaultValue(false)]
        [GlobalizedProperty("UseHpn", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "SequenceMeasurementSettings")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.ReflexAutoStimulus)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(28)]
        public bool UseHpn
        {
            get
            {
                return GetPropertyValue(_stimulusTypes, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>()).AutoStimulusHpn;
            }

            set
            {
                ReflexThresholdMeasurementSettingId setting = MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>();
                _stimulusTypes = new ReflexAutoStimulusHelper(GetPropertyValue(_stimulusTypes, setting));
                ((ReflexAutoStimulusHelper)_stimulusTypes).AutoStimulusHpn = value;
                // Same copy, change and store steps, for the Hpn flag.
                SetPropertyValue(_stimulusTypes, ReflexThresholdMeasurementSettingId.ReflexAutoStimulus);
            }
        }

        /// <summary>
        /// Forwards to the two-argument overload with ignoreXmlIgnore false.
        /// </summary>
        public override void Initialize(object initialObject)
        {
            Initialize(initialObject, false);
        }

        /// <summary>
        /// initialObject must be a SequenceStimulusTypes whose field holds a
        /// ReflexAutoStimulusHelper; any other object fails one of the casts, and null fails on the
        /// field access.
        /// </summary>
        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // Stores a clone of the source's object instead of the source's own instance.
            _stimulusTypes = (ReflexAutoStimulusHelper)((ReflexAutoStimulusHelper)((SequenceStimulusTypes)initialObject)._stimulusTypes).Clone();
            // Pushes the copied set through SetPropertyValue, so the stored setting matches the
            // source right after initialization.
            SetPropertyValue(_stimulusTypes, ReflexThresholdMeasurementSettingId.ReflexAutoStimulus);
        }

        /// <summary>
        /// Uses the base Clone helper, typed to this class.
        /// </summary>
        public override object Clone()
        {
            return Clone<SequenceStimulusTypes>(this);
        }
    }
}
