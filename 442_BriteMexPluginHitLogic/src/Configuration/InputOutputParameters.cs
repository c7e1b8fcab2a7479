using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Settings of the standard input/output measurement.
    /// </summary>
    [XmlRoot(Namespace = Namespace)]
    [TypeConverter(typeof(ExpandableObjectConverter<InputOutputParameters, MeasurementSettingsId>))]
    [RefreshProperties(RefreshProperties.All)]
    public class InputOutputParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.InputOutputParametersStrings";

        private bool runInputOutputAsDefault = true;
        private int startLevel = 50;
        private int stopLevel = 90;
        private int stepSize = 5;
        private StandardIoFrequency frequency = StandardIoFrequency._1000_Hz;

        public InputOutputParameters()
            : base(MeasurementSettingsId.InputOutputParameters)
        {
        }

        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("RunInputOutputAsDefault", Table = stringTable)]
        [DefaultValue(true)]
        public bool RunInputOutputAsDefault
        {
            get { return runInputOutputAsDefault; }
            set { SetAndNotify(ref runInputOutputAsDefault, value); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StartLevel", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(50)]
        public int StartLevel
        {
            get { return startLevel; }
            set { SetAndNotify(ref startLevel, value, MIN_SOUNDLEVEL, MAX_SOUNDLEVEL); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StopLevel", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(90)]
        public int StopLevel
        {
            get { return stopLevel; }
            set { SetAndNotify(ref stopLevel, value, MIN_SOUNDLEVEL, MAX_SOUNDLEVEL); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StepSize", Table = stringTable)]
        [DefaultValue(5)]
        public int StepSize
        {
            get { return stepSize; }
            set { SetAndNotify(ref stepSize, value, MIN_STEP_SIZE, MAX_STEP_SIZE); }
        }

        [TypeConverter(typeof(HitEnumConverter))]
        [GlobalizedProperty("StandardIoFrequency", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithIec))]
        [DefaultValue(StandardIoFrequency._1000_Hz)]
        public StandardIoFrequency Frequency
        {
            get { return frequency; }
            set { SetAndNotify(ref frequency, value); }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
