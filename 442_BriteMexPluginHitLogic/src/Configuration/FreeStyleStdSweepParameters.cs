/*
 * Holds the settings for a free-style standard sweep: points per octave, start and stop frequency,
 * and signal level. Each setter goes through SetAndNotify, and the base is created with the
 * FreeStyleSetup id, so a change raises the event that an owning FreeStyleMeasSetup listens to.
 * Text summaries are built from localized format strings, with the points-per-octave text taken
 * from FreeStyleStringHelper.
 */
using System;
using BriteMex.Plugin.Hit.Common;
using System.Xml.Serialization;
using BriteMex.Utility;
using BriteMex.Utility.Properties;
using System.ComponentModel;
using MeasurementSettingsId = BriteMex.Plugin.Hit.Logic.Configuration.MeasurementSettingsId;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    public class FreeStyleStdSweepParameters : HitExpandableOption<MeasurementSettingsId>, IFreeStyleParameters
    {
        /// <summary>
        /// Labels for the sweep properties come from the frequency-response table. Summary formats
        /// come from the free-style table.
        /// </summary>
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.FreqRespParametersStrings";
        private const string stringTableFreeStyle = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";
        private PointsPerOctave freqsPerOctave = PointsPerOctave.OctaveTwelfth;
        private int startFrequency = 125;
        private int stopFrequency = 8000;
        /// <summary>
        /// Starts at the level that is also the upper bound accepted by the SignalLevel setter.
        /// </summary>
        private int signalLevel = defaultSignalLevel;

        private const int defaultSignalLevel = 90;

        public FreeStyleStdSweepParameters()
            : base(MeasurementSettingsId.FreeStyleSetup)
        {
        }





        [TypeConverter(typeof(PointsPerOctaveConverter))]
        [DefaultValue(PointsPerOctave.OctaveTwelfth)]
        [GlobalizedProperty("FreqsPerOctave", Table = stringTable)]
        public PointsPerOctave FreqsPerOctave
        {
            get { return this.freqsPerOctave; }
            set { this.SetAndNotify(ref this.freqsPerOctave, value); }
        }

        /// <summary>
        /// DefaultValue matches the field's starting value of 125, so a start frequency equal
        /// to that default is omitted when serialized and restored on reload.
        /// </summary>
        [TypeConverter(typeof(int))]
        [DefaultValue(125)]
        [GlobalizedProperty("StartFrequency", Table = stringTable)]
        public int StartFrequency
        {
            get { return this.startFrequency; }
            // Start and stop are each bounded to 100–10000 on their own; nothing in this class
            // relates the two, so a start above the stop is not rejected here.
            set { this.SetAndNotify(ref this.startFrequency, value, 100, 10000); }
        }        
        
        [TypeConverter(typeof(int))]
        [DefaultValue(8000)]
        [GlobalizedProperty("StopFrequency", Table = stringTable)]
        public int StopFrequency
        {
            get { return this.stopFrequency; }
            set { this.SetAndNotify(ref this.stopFrequency, value, 100, 10000); }
        }

        [TypeConverter(typeof(int))]
        [GlobalizedProperty("SignalLevel", Table = stringTable)]
        [DefaultValue(defaultSignalLevel)]
        public int SignalLevel
        {
            get { return this.signalLevel; }
            // The upper bound is defaultSignalLevel (90). The default level is therefore the
            // highest one passed through, and 30 is the lower bound.
            set { this.SetAndNotify(ref this.signalLevel, value, 30, defaultSignalLevel); }
        }

        public override object Clone()
        {
            return base.Clone<FreeStyleStdSweepParameters>(this);
        }
        public override string ToString()
        {
            return ToShortString();
        }



        public string ToShortString()
        {
            // The short form shows only the signal level.
            return String.Format(FreeStyleStrings.StdSweepShort, SignalLevel);
        }

        public string ToLongString()
        {
            // The format receives level, start and stop in that order, and the points-per-octave
            // text is appended after a comma. Example: twelfth-octave spacing adds "12" followed
            // by the localized points-per-octave label.
            return String.Format(FreeStyleStrings.StdSweepLong, SignalLevel, StartFrequency, this.stopFrequency)
                + ", " + FreqsPerOctave.ToMyString();
        }
    }
}
