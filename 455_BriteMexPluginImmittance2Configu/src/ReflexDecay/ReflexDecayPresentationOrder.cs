/*
 * Stores the order in which the two reflex decay stimulus signal types are presented and exposes
 * each position as a property-grid field. A two-slot ReflexSignalType array backs both properties
 * and starts as 500 Hz, then 1 kHz. Before reading its slot, a getter replaces the array with what
 * GetPropertyValue returns for the StimulusOrder id. A setter writes its slot locally and passes
 * only an index/value pair under the same id. DecayStimulusTypeConfConverter limits the values the
 * grid offers to those two signal types.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexDecay
{
    /// <summary>
    /// Given that this is a list, its behaviour is similar to KeyValuePair we need to map it to our own type.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexDecayPresentationOrder, ReflexDecayMeasurementSettingId>))]
    public class ReflexDecayPresentationOrder : Imm2ExpandableOption<ReflexDecayMeasurementSettingId>
    {
        /// <summary>
        /// Slot 0 backs StimulusType1 and slot 1 backs StimulusType2.
        /// </summary>
        private ReflexSignalType[] _order = new ReflexSignalType[2];

        public ReflexDecayPresentationOrder() : base()
        {
            SetDefaultValues();
        }

        public ReflexDecayPresentationOrder(IConfigurationBase configuration) : base(configuration)
        {
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            _order[0] = ReflexSignalType.Freq500Hz;
            // These defaults match the DefaultValue attributes on the two properties, so a change
            // here needs the same change there.
            _order[1] = ReflexSignalType.Freq1kHz;
        }

        /// <summary>
        /// Type StimulusType1.
        /// </summary>
        [GlobalizedProperty("StimulusType1", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(DecayStimulusTypeConfConverter))]
        [DefaultValue(ReflexSignalType.Freq500Hz)]
        public ReflexSignalType StimulusType1
        {
            get
            {
                // The whole array is reassigned from GetPropertyValue, with the current array
                // passed in, before slot 0 is read.
                _order = GetPropertyValue(_order, ReflexDecayMeasurementSettingId.StimulusOrder);
                return _order[0];
            }
            set
            {
                _order[0] = value;
                // Only the changed position is sent, as a KeyValuePair whose key is the slot index
                // 0 and whose value is the new signal type.
                SetPropertyValue(new KeyValuePair<int, ReflexSignalType>(0, value), ReflexDecayMeasurementSettingId.StimulusOrder);
            }
        }

        /// <summary>
        /// Type StimulusType2.
        /// </summary>
        [GlobalizedProperty("StimulusType2", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(DecayStimulusTypeConfConverter))]
        [DefaultValue(ReflexSignalType.Freq1kHz)]
        public ReflexSignalType StimulusType2
        {
            get
            {
                _order = GetPropertyValue(_order, ReflexDecayMeasurementSettingId.StimulusOrder);
                return _order[1];
            }
            set
            {
                _order[1] = value;
                // Same as StimulusType1, but with key 1 for the second slot.
                SetPropertyValue(new KeyValuePair<int, ReflexSignalType>(1, value), ReflexDecayMeasurementSettingId.StimulusOrder);
            }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }

    internal class DecayStimulusTypeConfConverter : LocalEnumTypeConverter
    {
        private List<ReflexSignalType> _validValues;

        public DecayStimulusTypeConfConverter()
        {
            InitializeValidValues();
        }

        public void InitializeValidValues()
        {
            // Only these two signal types are offered, the same two used as defaults in
            // ReflexDecayPresentationOrder.
            _validValues = new List<ReflexSignalType>() { ReflexSignalType.Freq500Hz, ReflexSignalType.Freq1kHz };
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true tells the property grid to ask GetStandardValues for a list of
            // choices.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_validValues);
        }
    }
}
