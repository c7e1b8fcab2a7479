/*
 * Holds the settings behind one measurement button: sequence activation, title, stimulus level,
 * sample rate, accepted sweep count, timeout and its enable flag, stimulus type, pure-tone
 * frequency and duration, acceptance criteria and measurement mode. Each accessor goes through the
 * base class's GetPropertyValue and SetPropertyValue, keyed by the ConfigurationId that
 * PropertyHelper.GetId resolves from the running accessor. Editing requests made through
 * IValueEditor are handed on to an editor supplied at construction. A second acceptance-criteria
 * object, built from the same arguments as the live one, acts as the baseline that decides whether
 * the criteria get serialized.
 */
using System;
using System.Collections.Generic;
using BriteMex.Utility;
using System.ComponentModel;
using System.Reflection;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [TypeConverter(typeof(OaeExpandableObjectConverter<TeButtonConfig, ConfigurationId>))]
    public class TeButtonConfig : ButtonConfig, ITeButtonConfig, IValueEditor
    {
        /// <summary>
        /// Set only by the full constructor; after the parameterless constructor it stays null, and
        /// EditValue then returns null.
        /// </summary>
        IValueEditor valueEditor;

        const Boolean activeInSequenceDefault = false;
        /// <summary>
        /// Has no initializer, so it starts false, which matches activeInSequenceDefault.
        /// </summary>
        private Boolean activeInSequence;
        const Int32 levelDefault = 80;
        const Double sampleRateDefault = 19.3;
        const Int32 acceptedSweepsDefault = 2048;
        const Int32 timeOutDefault = 100;
        const Boolean timeoutEnabledDefault = false;
        /// <summary>
        /// Also starts false, which matches timeoutEnabledDefault.
        /// </summary>
        private Boolean timeoutEnabled;
        const StimulusType stimulusTypeDefault = StimulusType.Click;
        const int pureToneFrequencyDefault = 1000;
        const int pureToneDurationDefault = 5000;
        private TeAcceptanceCriteria teAcceptanceCriteria;
        /// <summary>
        /// Baseline for ShouldSerializeAcceptanceCriteria; nothing in this class exposes it or
        /// changes it after construction.
        /// </summary>
        private TeAcceptanceCriteria teAcceptanceCriteriaDefault;
        const MeasurementMode measurementModeDefault = MeasurementMode.Single;

        /// <summary>
        /// Each field starts at its constant, which is also the value the property's DefaultValue
        /// attribute reports.
        /// </summary>
        private int level = levelDefault;
        private double sampleRate = sampleRateDefault;
        private int acceptedSweeps = acceptedSweepsDefault;
        private int timeout = timeOutDefault;       
        private StimulusType stimulusType = stimulusTypeDefault;
        private int pureToneFrequency = pureToneFrequencyDefault;
        private int pureToneDuration = pureToneDurationDefault;        
        private MeasurementMode measurementMode = measurementModeDefault;

    
        /// <summary>
        /// Parameterless path: there is no value editor, and both criteria objects are built
        /// without index, configuration or handler.
        /// </summary>
        public TeButtonConfig()
        {
            teAcceptanceCriteria = new TeAcceptanceCriteria();
            teAcceptanceCriteriaDefault = new TeAcceptanceCriteria();
        }

        public TeButtonConfig(string mainTitle, int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, IValueEditor valueEditor)
            : base(mainTitle, index, configuration, clientType, parentNotificationHandler)
        {
            this.valueEditor = valueEditor;
            // The live criteria and the baseline get identical constructor arguments, so they
            // start out built the same way.
            teAcceptanceCriteria = new TeAcceptanceCriteria(index, configuration, clientType, parentNotificationHandler);            
            teAcceptanceCriteriaDefault = new TeAcceptanceCriteria(index, configuration, clientType, parentNotificationHandler);
        }
        #region implements ITeButtonConfig Members

        [GlobalizedProperty("Title", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementTitle), PropertyOrder(1)]
        public override String Title
        {
            get
            {
                return GetPropertyValue(ref localtitle, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // MaxTitleLength is passed along with the value, so SetPropertyValue applies the
                // title length limit; the ID is MeasurementTitle.
                SetPropertyValue(ref localtitle, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), MaxTitleLength);
            }
        }
        [GlobalizedProperty("ActiveInSequence", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementActiveInSequence), PropertyOrder(0)]
        [DefaultValue(activeInSequenceDefault), TypeConverter(typeof(YesNoConverter))]
        public override Boolean ActiveInSequence
        {
            get
            {
                return GetPropertyValue(ref activeInSequence, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref activeInSequence, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }
        [GlobalizedProperty("Level", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementLevel), PropertyOrder(2)]
        [DefaultValue(levelDefault), TypeConverter(typeof(DecibelConverter))]
        public int Level
        {
            get
            {
                return GetPropertyValue(ref level, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // Passed with the limits 50 and 90; the default of 80 lies between them.
                SetPropertyValue(ref level, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 50, 90);
            }
        }
        [GlobalizedProperty("SampleRate", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementSampleRate), PropertyOrder(2)]
        [DefaultValue(sampleRateDefault), TypeConverter(typeof(PerSecondConverter))]
        public double SampleRate
        {
            get
            {
                return GetPropertyValue(ref sampleRate, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // This is a double with the limits 10 and 50; the default is 19.3.
                SetPropertyValue(ref sampleRate, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 10, 50);
            }
        }
        [GlobalizedProperty("AcceptedSweeps", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementAcceptedSweeps), PropertyOrder(3)]
        [DefaultValue(acceptedSweepsDefault)]
        public int AcceptedSweeps
        {
            get
            {
                return GetPropertyValue(ref acceptedSweeps, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // Passed with the limits 128 and 4096; the default is 2048.
                SetPropertyValue(ref acceptedSweeps, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 128, 4096);
            }
        }
        [GlobalizedProperty("Timeout", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementTimeOut), PropertyOrder(4)]
        [DefaultValue(timeOutDefault), TypeConverter(typeof(SecondConverter))]
        public int Timeout
        {
            get
            {
                return GetPropertyValue(ref timeout, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // Passed with the limits 30 and 300; the default is 100. The value is stored
                // regardless of TimeoutEnabled.
                SetPropertyValue(ref timeout, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 30, 300);
            }
        }
        [GlobalizedProperty("TimeoutEnabled", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementTimeoutEnabled), PropertyOrder(5)]
        [DefaultValue(timeoutEnabledDefault), TypeConverter(typeof(YesNoConverter))]
        public Boolean TimeoutEnabled
        {
            get
            {
                return GetPropertyValue(ref timeoutEnabled, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref timeoutEnabled, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }
        [GlobalizedProperty("StimulusType", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementStimulusType), PropertyOrder(6)]
        [DefaultValue(stimulusTypeDefault)]
        public StimulusType StimulusType
        {
            get
            {
                return GetPropertyValue(ref stimulusType, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref stimulusType, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }
        [GlobalizedProperty("PureToneFrequency", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementPureToneFrequency), PropertyOrder(7)]
        [DefaultValue(pureToneFrequencyDefault), TypeConverter(typeof(HertzConverter))]
        public int PureToneFrequency
        {
            get
            {
                return GetPropertyValue(ref pureToneFrequency, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // Passed with the limits 750 and 4500; the default is 1000.
                SetPropertyValue(ref pureToneFrequency, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 750, 4500);
            }
        }
        [GlobalizedProperty("PureToneDuration", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementPureToneDuration), PropertyOrder(8)]
        [DefaultValue(pureToneDurationDefault), TypeConverter(typeof(MicroSecondConverter))]
        public int PureToneDuration
        {
            get
            {
                return GetPropertyValue(ref pureToneDuration, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // Passed with the limits 10 and 100000; the default is 5000.
                SetPropertyValue(ref pureToneDuration, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 10, 100000);
            }
        }
        /// <summary>
        /// The Editor attribute attaches PropertyValueEditor as the UITypeEditor for this property,
        /// and the TypeConverter controls how the criteria are shown as a value.
        /// </summary>
        [GlobalizedProperty("AcceptanceCriteria", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyOrder(9), PropertyId(ConfigurationId.MeasurementTeResults)]
        [Editor(typeof(PropertyValueEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(TeAcceptanceCriteriaSelectionTypeConverter))]
        public TeAcceptanceCriteria AcceptanceCriteria
        {
            get
            {
                return GetPropertyValue(ref teAcceptanceCriteria, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // Unlike the DpIo acceptance point, this setter replaces the stored reference
                // through SetPropertyValue; the baseline object is not touched.
                SetPropertyValue(ref teAcceptanceCriteria, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Follows the System.ComponentModel ShouldSerialize naming convention: the criteria are
        /// persisted only when the live object is not Equal to the baseline. It reads the field
        /// directly rather than through the getter.
        /// </summary>
        public bool ShouldSerializeAcceptanceCriteria()
        {
            return !teAcceptanceCriteria.Equals(teAcceptanceCriteriaDefault);
        }

        [GlobalizedProperty("MeasurementMode", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.Te_MeasurementOptions_ButtonMeasurementMode), PropertyOrder(10)]
        [DefaultValue(measurementModeDefault)]
        public MeasurementMode MeasurementMode
        {
            get
            {
                return GetPropertyValue(ref measurementMode, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref measurementMode, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }
        #endregion

        #region override ICloneable Members

        public override object Clone()
        {
            // Passes itself, typed as TeButtonConfig, to the base Clone.
            return base.Clone((TeButtonConfig)this);
        }
        #endregion

        #region IValueEditor Members

        /// <summary>
        /// This is implemented explicitly, so it can only be called through IValueEditor. The id,
        /// value and index are forwarded unchanged, and null is returned when no editor was
        /// supplied, so callers must accept a null result.
        /// </summary>
        object IValueEditor.EditValue(ConfigurationId id, object value, int? index)
        {
            if (this.valueEditor != null)
                return valueEditor.EditValue(id, value, index);
            return null;
        }

        #endregion
    }
}
