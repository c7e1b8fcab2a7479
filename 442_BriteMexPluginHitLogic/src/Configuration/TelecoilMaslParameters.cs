/*
 * Holds one flag that decides whether the telecoil MASL measurement runs by default. Its
 * converters show the object as expandable with a yes/no value. Changes go through SetAndNotify so
 * that StdTmMeasSettings, which subscribes to this object, can forward them.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    [TypeConverter(typeof(ExpandableObjectConverter<TelecoilMaslParameters, MeasurementSettingsId>))]
    [RefreshProperties(RefreshProperties.All)]
    public class TelecoilMaslParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.TelecoilParametersStrings";
        public static readonly double MagnetInputLevelForMasl = 1;
        private bool runTelecoilForMaslAsDefault;

        /// <summary>
        /// The base receives MeasurementSettingsId.TelecoilParameters as this object's id. The
        /// TelecoilMaslParameters id appears in this code only in the parent's setter.
        /// </summary>
        public TelecoilMaslParameters()
            : base(MeasurementSettingsId.TelecoilParameters)
        {
        }

        [TypeConverter(typeof(YesNoConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("RunTelecoilForMaslAsDefault", Table = stringTable)]
        public bool RunTelecoilForMaslAsDefault
        {
            get { return runTelecoilForMaslAsDefault; }
            // Defaults to false, matching the DefaultValue attribute. Only the Iec reset in
            // StdTmMeasSettings sets it to true.
            set { SetAndNotify(ref runTelecoilForMaslAsDefault, value); }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
