using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Measurement settings shared by the standard and the free-style tests: the coupler the
    /// hearing aid is measured in.
    /// </summary>
    [XmlRoot(Namespace = Namespace)]
    public class GeneralMeasurementSettings : HitMeasurementSettingBase
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.StringResources";

        private Coupler couplerType = Coupler.Coupler2ccHA1;

        [TypeConverter(typeof(CouplerTypeEnumConverter))]
        [GlobalizedProperty("CouplerType", Table = stringTable, Category = "General")]
        [DefaultValue(Coupler.Coupler2ccHA1)]
        public Coupler CouplerType
        {
            get { return couplerType; }
            set { SetAndNotify(ref couplerType, value, MeasurementSettingsId.CouplerType); }
        }

        /// <summary>
        /// The name of a coupler as shown to the user; a coupler without a text shows its enum name.
        /// </summary>
        public string GetDisplayName(Coupler coupler)
        {
            switch (coupler)
            {
                case Coupler.CUnknown:
                case Coupler.C2cc:
                case Coupler.CEarSimulator:
                    return Converter.ToNiceString(coupler);
                default:
                    return coupler.ToString();
            }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
