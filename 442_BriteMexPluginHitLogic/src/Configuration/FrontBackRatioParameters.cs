using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Settings of the front/back ratio (directionality) measurement: the sweep level and the time
    /// in seconds that the hearing aid gets to adapt its directionality before each sweep.
    /// </summary>
    [XmlRoot(Namespace = Namespace)]
    [TypeConverter(typeof(ExpandableObjectConverter<FrontBackRatioParameters, MeasurementSettingsId>))]
    [RefreshProperties(RefreshProperties.All)]
    public class FrontBackRatioParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.FrontBackRatioParametersStrings";

        private bool runFrontBackRatioAsDefault;
        private int signalLevel = 60;
        private int directionalityAdaptation = 5;

        public FrontBackRatioParameters()
            : base(MeasurementSettingsId.FrontBackRatioParameters)
        {
        }

        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("RunFrontBackRatioAsDefault", Table = stringTable)]
        [DefaultValue(false)]
        public bool RunFrontBackRatioAsDefault
        {
            get { return runFrontBackRatioAsDefault; }
            set { SetAndNotify(ref runFrontBackRatioAsDefault, value); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("SignalLevel", Table = stringTable)]
        [DefaultValue(60)]
        public int SignalLevel
        {
            get { return signalLevel; }
            set { SetAndNotify(ref signalLevel, value, MIN_SOUNDLEVEL, MAX_SOUNDLEVEL_NO_HEARING_PROTECTORS); }
        }

        /// <summary>
        /// Seconds of adaptation before each of the front and back sweeps.
        /// </summary>
        [TypeConverter(typeof(int))]
        [GlobalizedProperty("DirectionalityAdaptation", Table = stringTable)]
        [DefaultValue(5)]
        public int DirectionalityAdaptation
        {
            get { return directionalityAdaptation; }
            set { SetAndNotify(ref directionalityAdaptation, value, 0, 60, MeasurementSettingsId.DirectionalityAdaptation); }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
