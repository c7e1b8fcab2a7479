using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Common settings of the free-style measurements that play a signal and average its FFT
    /// spectra: the RMS level of the signal in dB SPL and the measuring time in seconds.
    /// </summary>
    [XmlRoot(Namespace = Namespace)]
    [RefreshProperties(RefreshProperties.All)]
    public abstract class FftAvgParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string stringTableFreeStyle = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";

        private double levelRms_dB = 65;
        private double duration = 10.0;

        protected FftAvgParameters()
            : base(MeasurementSettingsId.FreeStyleSetup)
        {
        }

        [GlobalizedProperty("LevelRms_dB", Table = stringTableFreeStyle)]
        [DefaultValue(65)]
        public double LevelRms_dB
        {
            get { return levelRms_dB; }
            set { SetAndNotify(ref levelRms_dB, value, (double)MIN_SOUNDLEVEL, MAX_SOUNDLEVEL); }
        }

        [GlobalizedProperty("Duration", Table = stringTableFreeStyle)]
        [DefaultValue(10)]
        public double Duration
        {
            get { return duration; }
            set { SetAndNotify(ref duration, value, MIN_DURATION, MAX_DURATION); }
        }
    }
}
