using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Settings of one frequency-response sweep (OSPL90, RTS or full-on gain); the id given to the
    /// constructor tells listeners which of the three sweeps changed.
    /// </summary>
    [XmlRoot(Namespace = Namespace)]
    [TypeConverter(typeof(ExpandableObjectConverter<FreqRespParameters, MeasurementSettingsId>))]
    [RefreshProperties(RefreshProperties.All)]
    public class FreqRespParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.FreqRespParametersStrings";

        private bool runAsDefault = true;
        private PointsPerOctave freqsPerOctave = PointsPerOctave.three;
        private int signalLevel = 60;
        private int startFrequency = 200;
        private int stopFrequency = 5000;

        public FreqRespParameters()
            : this(MeasurementSettingsId.Unspecified)
        {
        }

        /// <summary>
        /// The signal level starts at the ANSI level of the sweep the id names (OSPL90 90 dB, RTS
        /// 60 dB, full-on gain 50 dB), the plug-in's default standard.
        /// </summary>
        public FreqRespParameters(MeasurementSettingsId id)
            : base(id)
        {
            switch (id)
            {
                case MeasurementSettingsId.OsplFreqRespParameters:
                    signalLevel = AnsiConstants.OSPL_SignalLevel;
                    break;
                case MeasurementSettingsId.RtsFreqRespParameters:
                    signalLevel = AnsiConstants.RTS_SignalLevel;
                    break;
                case MeasurementSettingsId.FogFreqRespParameters:
                    signalLevel = AnsiConstants.FOG_SignalLevel;
                    break;
            }
        }

        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("RunAsDefault", Table = stringTable)]
        [DefaultValue(true)]
        public bool RunAsDefault
        {
            get { return runAsDefault; }
            set { SetAndNotify(ref runAsDefault, value); }
        }

        [TypeConverter(typeof(PointsPerOctaveConverter))]
        [GlobalizedProperty("FreqsPerOctave", Table = stringTable)]
        [DefaultValue(PointsPerOctave.three)]
        public PointsPerOctave FreqsPerOctave
        {
            get { return freqsPerOctave; }
            set { SetAndNotify(ref freqsPerOctave, value); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("SignalLevel", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        public int SignalLevel
        {
            get { return signalLevel; }
            set { SetAndNotify(ref signalLevel, value, MIN_SOUNDLEVEL, MAX_SOUNDLEVEL); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StartFrequency", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(200)]
        public int StartFrequency
        {
            get { return startFrequency; }
            set { SetAndNotify(ref startFrequency, value, MIN_SWEEP_FREQUENCY, MAX_SWEEP_FREQUENCY); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("StopFrequency", Table = stringTable)]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [DefaultValue(5000)]
        public int StopFrequency
        {
            get { return stopFrequency; }
            set { SetAndNotify(ref stopFrequency, value, MIN_SWEEP_FREQUENCY, MAX_SWEEP_FREQUENCY); }
        }

        /// <summary>
        /// The clone keeps the id of this sweep.
        /// </summary>
        public override object Clone()
        {
            var clone = new FreqRespParameters(defaultNotification);
            clone.Initialize(this, true);
            return clone;
        }
    }
}
