/*
 * Holds two on/off choices, whether tymp and whether screening are used, under the TympUsed and
 * TsUsed ids. UseTymp starts true and UseScreening false, matching their DefaultValue attributes.
 * Getters refresh the field from GetPropertyValue. Setters assign the field directly and then pass
 * the value to SetPropertyValue without a ref.
 */
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using BriteMex.Utility;
using System.ComponentModel;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<TympScreeningSelection, TympMeasurementSettingId>))]
    public sealed class TympScreeningSelection : Imm2ExpandableOption<TympMeasurementSettingId>
    {
        private bool _useScreening;
        private bool _useTymp = true;

        public TympScreeningSelection() : base(null) { }

        public TympScreeningSelection(IConfigurationBase configuration) : base(configuration) { }

        [GlobalizedProperty("UseTymp", Table = TableName.ConfigurationResource)]
        [PropertyOrder(1)]
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(true)]
        public bool UseTymp
        {
            get
            {
                _useTymp = GetPropertyValue(_useTymp, TympMeasurementSettingId.TympUsed);
                return _useTymp;
            }
            set
            {
                // The field is assigned before SetPropertyValue runs, so the cached value holds
                // the new choice even before the next getter call reads through the base.
                _useTymp = value;
                SetPropertyValue(value, TympMeasurementSettingId.TympUsed);
            }
        }

        [GlobalizedProperty("UseScreening", Table = TableName.ConfigurationResource)]
        [PropertyOrder(2)]
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        public bool UseScreening
        {
            get
            {
                _useScreening = GetPropertyValue(_useScreening, TympMeasurementSettingId.TsUsed);
                return _useScreening;
            }
            set
            {
                _useScreening = value;
                SetPropertyValue(value, TympMeasurementSettingId.TsUsed);
            }
        }

        public override object Clone()
        {
            return base.Clone<TympScreeningSelection>(this);
        }
    }
}
