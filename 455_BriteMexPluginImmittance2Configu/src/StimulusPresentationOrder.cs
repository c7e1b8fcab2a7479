using System.ComponentModel;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Defines an <see cref="ExpandableObject"/> and <see cref="ImmittanceMeasurementSettingsPropertyId"/>
    /// used for configuring the presentation order of the stimulus within Immittance.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<StimulusPresentationOrder, GeneralMeasurementSettingId>))]
    public sealed class StimulusPresentationOrder : Imm2ExpandableOption<GeneralMeasurementSettingId>
    {
        /// <summary>
        /// Default placeholder for the stimulus types in the order they are present.
        /// </summary>
        private ReflexSignalType[] _order = new ReflexSignalType[7];

        /// <summary>
        /// Initializes a new instance of the <see cref="StimulusPresentationOrder"/> class
        /// with sub-option defaults.
        /// </summary>
        public StimulusPresentationOrder()
            : base(null, null, 0)
        {
            // Seven slots are filled, one for each stimulus property, so every index from 0 to 6
            // holds a value before any getter runs.
            SetDefaultValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StimulusPresentationOrder"/> class
        ///  using the specified values.
        /// </summary>
        /// <param name="configuration">Parent sub-option.</param>
        public StimulusPresentationOrder(IConfigurationBase configuration)
            : base(configuration, null, 0)
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Sets the default values.
        /// </summary>
        private void SetDefaultValues()
        {
            SetOrder(0, ReflexSignalType.Freq500Hz);
            SetOrder(1, ReflexSignalType.Freq1kHz);
            SetOrder(2, ReflexSignalType.Freq2kHz);
            SetOrder(3, ReflexSignalType.Freq4kHz);
            SetOrder(4, ReflexSignalType.BBN);
            SetOrder(5, ReflexSignalType.LBN);
            SetOrder(6, ReflexSignalType.HBN);
        }

        /// <summary>
        /// Gets the stimulus presentation order.
        /// </summary>
        /// <returns>The stimulus presentation order.</returns>
        internal ObjectDictionary GetOrder()
        {
            // Keys 0 to 6 pair one to one with the slots of _order, so this assumes the array
            // holds exactly seven entries.
            return new ObjectDictionary(
                new[] { 0, 1, 2, 3, 4, 5, 6 }.Cast<object>().ToList(),
                _order.Cast<object>().ToList());
        }

        private void SetOrder(ReflexSignalType[] newOrder)
        {
            // The incoming array replaces the field by reference without a length check; the
            // getters read fixed indexes 0 to 6 from it.
            _order = newOrder;
        }

        private void SetOrder(int index, ReflexSignalType value)
        {
            _order[index] = value;
        }

        /// <summary>
        /// Gets or sets the first stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType1", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.Freq500Hz)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType1
        {
            get
            {
                // The stored order is fetched on every read and replaces _order, so the value
                // returned reflects the setting id, not only local edits.
                var order = GetPropertyValue(
                                _order,
                                GeneralMeasurementSettingId.PresentationOrder);

                SetOrder(order);

                return _order[0];
            }
            
            set
            {
                // The local slot changes first; then only the single changed index is sent to the
                // setting as a one-entry dictionary.
                SetOrder(0, value);

                // Nothing here stops the same signal type from being chosen for two positions.
                var obj = new ObjectDictionary { { 0, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets the second stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType2", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.Freq1kHz)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType2
        {
            get
            {
                SetOrder(GetPropertyValue(
                             _order,
                             GeneralMeasurementSettingId.PresentationOrder));

                return _order[1];
            }
            
            set
            {
                SetOrder(1, value);

                var obj = new ObjectDictionary { { 1, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets the third stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType3", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.Freq2kHz)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType3
        {
            get
            {
                SetOrder(GetPropertyValue(
                             _order,
                             GeneralMeasurementSettingId.PresentationOrder));

                return _order[2];
            }
            
            set
            {
                SetOrder(2, value);

                var obj = new ObjectDictionary { { 2, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets the fourth stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType4", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.Freq4kHz)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType4
        {
            get
            {
                SetOrder(GetPropertyValue(
                             _order,
                             GeneralMeasurementSettingId.PresentationOrder));

                return _order[3];
            }
            
            set
            {
                SetOrder(3, value);

                var obj = new ObjectDictionary { { 3, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets the fifth stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType5", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.BBN)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType5
        {
            get
            {
                SetOrder(GetPropertyValue(
                             _order,
                             GeneralMeasurementSettingId.PresentationOrder));

                return _order[4];
            }
            
            set
            {
                SetOrder(4, value);

                var obj = new ObjectDictionary { { 4, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets the sixth stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType6", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.LBN)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType6
        {
            get
            {
                SetOrder(GetPropertyValue(
                             _order,
                             GeneralMeasurementSettingId.PresentationOrder));

                return _order[5];
            }
            
            set
            {
                SetOrder(5, value);

                var obj = new ObjectDictionary { { 5, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Gets or sets the seventh stimulus type in the presentation order.
        /// </summary>
        [GlobalizedProperty("StimulusType7", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [DefaultValue(ReflexSignalType.HBN)]
        [TypeConverter(typeof(ReflexSignalTypePresentationOrderConverter))]
        public ReflexSignalType StimulusType7
        {
            get
            {
                SetOrder(GetPropertyValue(
                             _order,
                             GeneralMeasurementSettingId.PresentationOrder));

                return _order[6];
            }
            
            set
            {
                SetOrder(6, value);

                var obj = new ObjectDictionary { { 6, value } };
                SetPropertyValue(obj, GeneralMeasurementSettingId.PresentationOrder);
            }
        }

        /// <summary>
        /// Clones the current <see cref="StimulusPresentationOrder"/>.
        /// </summary>
        /// <returns>A new <see cref="StimulusPresentationOrder"/> containing the values of the current <see cref="StimulusPresentationOrder"/>.</returns>
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
