/*
 * Holds the telecoil measurement settings as an expandable option. Every property setter goes
 * through SetAndNotify, and the limited setters also pass a lower and an upper bound. Start
 * frequency, stop frequency and magnetic input level become read-only while
 * Config.CurrentHitStandard is ANSI or IEC. Attributes set each property's converter, its
 * localized name from the string table, and its default.
 */
using System.ComponentModel;
using BriteMex.Utility;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter<TelecoilParameters, MeasurementSettingsId>))]
    [RefreshProperties(RefreshProperties.All)]
    public class TelecoilParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.TelecoilParametersStrings";

        /// <summary>
        /// Each initializer must match the DefaultValue attribute on its property below, because
        /// that attribute names the value treated as the default.
        /// </summary>
        private bool runTelecoilAsDefault = true;
        private PointsPerOctave freqsPerOctave = PointsPerOctave.three;
        private int startFrequency = 100;
        private int stopFrequency = 10000;
        private double magneticInputLevel = 31.6;

        public TelecoilParameters()
            : base(MeasurementSettingsId.TelecoilParameters)
        {
        }

        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("RunTelecoilAsDefault", Table = stringTable)]
        [DefaultValue(true)]
        public bool RunTelecoilAsDefault
        {
            get { return runTelecoilAsDefault; }
            set { SetAndNotify(ref runTelecoilAsDefault, value); }
        }

        [TypeConverter(typeof(HitEnumConverter))]
        [GlobalizedProperty("FreqsPerOctave", Table = stringTable)]
        [DefaultValue(PointsPerOctave.three)]
        public PointsPerOctave FreqsPerOctave
        {
            get { return freqsPerOctave; }
            set { SetAndNotify(ref freqsPerOctave, value); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StartFrequency", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(100)]
        public int StartFrequency
        {
            get { return startFrequency; }
            // SetAndNotify receives the limits 100 and 1000. These end below the stop frequency's
            // lower limit of 2000, so the two ranges never overlap.
            set { SetAndNotify(ref startFrequency, value, 100, 1000); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StopFrequency", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(10000)]
        public int StopFrequency
        {
            get { return stopFrequency; }
            // The default 10000 is also the upper limit passed here.
            set { SetAndNotify(ref stopFrequency, value, 2000, 10000); }
        }

        [TypeConverter(typeof(double))]
        [GlobalizedProperty("MagneticInputLevel", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(31.6)]
        public double MagneticInputLevel
        {
            get { return magneticInputLevel; }
            // The limits 0.0 to 50.0 go in with the value, and the default 31.6 lies inside them.
            set { SetAndNotify(ref magneticInputLevel, value, 0.0, 50.0); }
        }

        public override object Clone()
        {
            // Passes the concrete type to the base Clone helper.
            return Clone<TelecoilParameters>(this);
        }
    }
}
