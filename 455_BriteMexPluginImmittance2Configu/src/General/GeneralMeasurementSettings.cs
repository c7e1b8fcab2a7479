/*
 * Holds the general measurement options: probe tone frequency, pressure offset, stimulus
 * presentation order, starting a sequence from the shoulder box, and three flags choosing which
 * tests join the auto sequence. Scalar options resolve a setting id from the running accessor and
 * read or write through the inherited GetPropertyValue and SetPropertyValue. The three
 * auto-sequence flags share one id, SequenceOptions, and one GeneralAutoSequenceHelper object:
 * each setter copies the stored object, changes its one flag and stores the copy back, so the
 * other two flags survive. Initialize copies that object from the loaded instance, and
 * GetAllNonSequentialSettings reports probe tone and presentation order in an id-keyed dictionary.
 */
#region Using Directives

using System.Collections.Generic;
using System.ComponentModel;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;
using System.Reflection;
using Jalvetro.Framework.DI.Interface;
using System.Xml.Serialization;

#endregion Using Directives

namespace BriteMex.Plugin.Immittance2.Configuration.General
{
    /// <summary>
    /// Class for user preferences in the user configuration file.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.GeneralMeasurementSettings")]
    [ClassVisible(typeof(VisibleWithAnyConnection))]
    public sealed class GeneralMeasurementSettings : Imm2BaseOptions<GeneralMeasurementSettingId>            
    {
        #region Private members

        /// <summary>
        /// Used as the field initializer; the DefaultValue attribute below spells out Freq226
        /// separately, so the two must be kept in step by hand.
        /// </summary>
        private const ProbeToneFrequency ProbeToneFrequencyDefault = ProbeToneFrequency.Freq226;
        private ProbeToneFrequency _probeToneFrequency = ProbeToneFrequencyDefault;  
  
        private const PressureOffset PressureOffsetDefault = PressureOffset.PressureOffset10;
        private PressureOffset _pressureOffset = PressureOffsetDefault;

          
        /// <summary>
        /// Not given a value here; each constructor builds it.
        /// </summary>
        private StimulusPresentationOrder _presentationOrder; 

        /// <summary>
        /// Starts with tymp and threshold included and decay excluded, matching the DefaultValue
        /// attributes true, true and false on the three Include properties.
        /// </summary>
        private IGeneralAutoSequence _autoSequence = new GeneralAutoSequenceHelper();

        /// <summary>
        /// Passed to GetPropertyValue by the getter, but unlike the other fields it is not
        /// overwritten there; only the setter changes it.
        /// </summary>
        private bool _startSequenceFromShoulderBox = false;

        /// <summary>
        /// Creates an instance using given ConfigurationBase.
        /// </summary>
        public GeneralMeasurementSettings(IConfigurationBase configuration)
            : base(configuration)
        {
            // The presentation order receives the same configuration object as the base class.
            _presentationOrder = new StimulusPresentationOrder(configuration);   
        }

        /// <summary>
        /// Default constructor using default configuration.
        /// </summary>
        public GeneralMeasurementSettings()
            : base()
        {
            // With no configuration, the presentation order is built with null.
            _presentationOrder = new StimulusPresentationOrder(null);
        }
        #endregion Private members

        #region Public properties

        /// <summary>
        /// The global probe tone frequency to use.
        /// </summary>
        [GlobalizedProperty("ProbeToneFrequency", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [DefaultValue(ProbeToneFrequency.Freq226)]
        [TypeConverter(typeof(ProbeToneFrequencyConverter))]
        [PropertyIsReadOnly(typeof(IsSingleProbeToneFrequencyConverter))]
        [GeneralMsPropertyId(GeneralMeasurementSettingId.ProbeToneFrequency)]
        [PropertyOrder(1)]
        public ProbeToneFrequency ProbeToneFrequency
        {
            get
            {
                // The looked-up value replaces the cached field on every read;
                // GetAllNonSequentialSettings reads this field directly, so it reports the value
                // from the last get or set.
                _probeToneFrequency = GetPropertyValue(_probeToneFrequency, PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                return _probeToneFrequency;
            }
            set
            {
                // The field takes the new value before the call, so SetPropertyValue receives the
                // field by ref and its already updated contents as the value.
                _probeToneFrequency = value;
                var id = PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(ref _probeToneFrequency, _probeToneFrequency, id);
            }
        }
		
        /// <summary>
        /// Gets or sets PressureOffset.
        /// </summary>
        [DefaultValue(PressureOffsetDefault)]                
        [GlobalizedProperty("PressureOffset", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [GeneralMsPropertyId(GeneralMeasurementSettingId.PressureOffset)]
        [PropertyOrder(3)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        public PressureOffset PressureOffset
        {
            get
            {
                _pressureOffset = GetPropertyValue(_pressureOffset, PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                return _pressureOffset;
            }
            set
            {
                // Same assign-then-store order as ProbeToneFrequency.
                _pressureOffset = value;
                var id = PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(ref _pressureOffset, _pressureOffset, id);
            }
        }
       


        /// <summary>
        /// Gets or sets GeneralMeasurementSettingId.StimulusPresentationOrder setting.
        /// </summary>
        [GlobalizedProperty("StimulusPresentationOrder", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]                
        [GeneralMsPropertyId(GeneralMeasurementSettingId.StimulusPresentationOrder)]
        [PropertyOrder(5)]
        public StimulusPresentationOrder PresentationOrder
        {
            get
            {
                // Returns the object built in the constructor or last set, without going through
                // GetPropertyValue as the other getters do.
                return _presentationOrder;
            }
            set
            {
                // The id is given as a literal rather than reflected from the accessor; it matches
                // the GeneralMsPropertyId attribute on this property.
                SetPropertyValue(ref _presentationOrder, value, GeneralMeasurementSettingId.StimulusPresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets GeneralMeasurementSettingId.StartSequenceFromShoulderBox setting.
        /// </summary>
        [DefaultValue(false)]
        [GlobalizedProperty("StartSequenceFromShoulderBox", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [GeneralMsPropertyId(GeneralMeasurementSettingId.StartSequenceFromShoulderBox)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithDiagnosticConnection))]
        public bool StartSequenceFromShoulderBox
        {
            get
            {
                // The looked-up value is returned without being written back into
                // _startSequenceFromShoulderBox.
                return GetPropertyValue(_startSequenceFromShoulderBox, PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                
            }
            set
            {
                // This SetPropertyValue overload takes no ref, so it cannot update the private
                // field; the field is assigned here by hand first.
                _startSequenceFromShoulderBox = value;
                var id = PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(_startSequenceFromShoulderBox, id);
            }
        }

        /// <summary>
        /// Gets or sets whether tymp is included in the auto sequence.
        /// </summary>
        [GlobalizedProperty("IncludeTympInAutoSequence", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "SequenceSettings")]   
        [GeneralMsPropertyId(GeneralMeasurementSettingId.SequenceOptions)]
        [DefaultValue(true)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithDiagnosticConnection))]
        public bool IncludeTympInAutoSequence
        {
            get
            {
                // Reads the whole sequence object stored under SequenceOptions, the id on this
                // property's attribute, and picks out one flag; the two sibling properties read
                // the same object.
                return GetPropertyValue(_autoSequence, PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod())).IncludeTymp;
            }
            set
            {
                // While initializing is true the assignment is ignored, so neither _autoSequence
                // nor the stored value changes.
                if(!initializing)
                {
                    var sePropId = PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                    // The stored object is copied before the flag changes, so the other two keep
                    // their current values: with tymp true, threshold true and decay false,
                    // setting this to false stores false, true, false.
                    _autoSequence = new GeneralAutoSequenceHelper(GetPropertyValue(_autoSequence, sePropId))
                    {
                        IncludeTymp = value
                    };
                    // The new copy is stored as one piece under the shared SequenceOptions id.
                    SetPropertyValue(_autoSequence, sePropId);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether threshold is included in the auto sequence.
        /// </summary>
        [GlobalizedProperty("IncludeThresholdInAutoSequence", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "SequenceSettings")]        
        [GeneralMsPropertyId(GeneralMeasurementSettingId.SequenceOptions)]
        [DefaultValue(true)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithDiagnosticConnection))]
        public bool IncludeThresholdInAutoSequence
        {
            get
            {
                return GetPropertyValue(_autoSequence, PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod())).IncludeThreshold;
            }
            set
            {
                if (!initializing)
                {
                    var sePropId = PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                    // Same copy-then-change step as IncludeTympInAutoSequence, touching only
                    // IncludeThreshold.
                    _autoSequence = new GeneralAutoSequenceHelper(GetPropertyValue(_autoSequence, sePropId))
                    {
                        IncludeThreshold = value
                    };
                    SetPropertyValue(_autoSequence, sePropId);
                }
            }
        }


        
        /// <summary>
        /// Gets or sets whether decay is included in the auto sequence.
        /// </summary>
        [GlobalizedProperty("IncludeDecayInAutoSequence", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "SequenceSettings")]
        [GeneralMsPropertyId(GeneralMeasurementSettingId.SequenceOptions)]
        [DefaultValue(false)]
        [Browsable(false)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithDiagnosticConnection))]
        public bool IncludeDecayInAutoSequence
        {
            get
            {
                return GetPropertyValue(_autoSequence, PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod())).IncludeDecay;
            }
            set
            {
                if (!initializing)
                {
                    var sePropId = PropertyHelper.GetId<GeneralMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                    // Same copy-then-change step, touching only IncludeDecay.
                    _autoSequence = new GeneralAutoSequenceHelper(GetPropertyValue(_autoSequence, sePropId))
                    {
                        IncludeDecay = value
                    };
                    SetPropertyValue(_autoSequence, sePropId);
                }
            }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Used by xml serializer! Always returns false, so MySequenceOptions is never serialized to config file.
        /// </summary>
        private bool ShouldSerializeMySequenceOptions()
        {
            return false;
        }
        /// <summary>
        /// Builds a fresh dictionary on each call from the raw fields, not the getters, so no
        /// GetPropertyValue lookup runs; the presentation order is reported as whatever GetOrder
        /// returns.
        /// </summary>
        public Dictionary<object, object> GetAllNonSequentialSettings()
        {
            return new Dictionary<object, object>
            {
                {GeneralMeasurementSettingId.ProbeToneFrequency, _probeToneFrequency},
                {GeneralMeasurementSettingId.StimulusPresentationOrder, _presentationOrder.GetOrder()}
            };
        }

        /// <summary>
        /// Initialize this instance using newly loaded XML as source.
        /// </summary>
        /// <param name="initialObject"></param>
        public override void Initialize(object initialObject)
        {
            // Forwards with ignoreXmlIgnore set to false.
            Initialize(initialObject, false);
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // Base initialization runs first. The cast below throws InvalidCastException if
            // initialObject is another type, and reading its field throws NullReferenceException
            // if it is null.
            base.Initialize(initialObject, ignoreXmlIgnore);

            // The flags are copied here as one new helper rather than through the Include setters,
            // which do nothing while initializing is true; the copy also keeps this instance from
            // sharing the source's helper object.
            _autoSequence = new GeneralAutoSequenceHelper(((GeneralMeasurementSettings)initialObject)._autoSequence);
            // Stores the copy under SequenceOptions, the id the three Include getters read.
            SetPropertyValue(_autoSequence, GeneralMeasurementSettingId.SequenceOptions);
        }

        /// <summary>
        /// Delegates to the inherited Clone overload; the result must be cast back to
        /// GeneralMeasurementSettings.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }

        #endregion Public methods
    }

    /// <summary>
    /// Holder for the three auto-sequence flags. The setters are internal and the interface members
    /// have only getters, so only code in this assembly can change a flag.
    /// </summary>
    internal class GeneralAutoSequenceHelper : IGeneralAutoSequence
    {
        /// <summary>
        /// Tymp and threshold start on; decay is left at its default of false.
        /// </summary>
        public GeneralAutoSequenceHelper()
        {
            IncludeTymp = true;
            IncludeThreshold = true;
        }

        /// <summary>
        /// Copy constructor reading through the interface; a null source throws
        /// NullReferenceException.
        /// </summary>
        public GeneralAutoSequenceHelper(IGeneralAutoSequence source)
        {
            IncludeTymp = source.IncludeTymp;
            IncludeThreshold = source.IncludeThreshold;
            IncludeDecay = source.IncludeDecay;
        }

        internal bool IncludeTymp {get;set;}
        internal bool IncludeThreshold {get; set;}
        internal bool IncludeDecay { get; set; }

        /// <summary>
        /// Explicit interface members forward to the internal properties and expose no setters.
        /// </summary>
        bool IGeneralAutoSequence.IncludeTymp { get { return IncludeTymp; }}
        bool IGeneralAutoSequence.IncludeThreshold { get { return IncludeThreshold; } }
        bool IGeneralAutoSequence.IncludeDecay { get { return IncludeDecay; } }
    }
}
