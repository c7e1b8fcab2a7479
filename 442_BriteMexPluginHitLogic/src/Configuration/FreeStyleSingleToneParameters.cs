/*
 * Holds the settings for a free-style single-tone measurement: one tone frequency, plus the level
 * and duration inherited from FftAvgParameters. It also produces short and long summaries from
 * localized format strings.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
	public class FreeStyleSingleToneParameters : FftAvgParameters, IFreeStyleParameters
	{
        private const string stringTableFreeStyle = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";
        /// <summary>
        /// Starting frequency, 1000.
        /// </summary>
        private double frequency = 1000.0;

        public FreeStyleSingleToneParameters()
		{
		}

        [GlobalizedProperty("ToneFrequency", Table = stringTableFreeStyle)]
        [DefaultValue(1000)]
		public double Frequency
		{ 
			get { return this.frequency; } 
			// Passes the bounds 100 and 10000 to the base SetAndNotify together with the new
			// value. The default of 1000 lies inside them.
			set {base.SetAndNotify(ref this.frequency, value, 100.0, 10000.0); } 
		}

        public override object Clone()
		{
            return base.Clone<FreeStyleSingleToneParameters>(this);
		}
        public override string ToString()
        {
            return ToShortString();
        }


        public string ToShortString()
        {
            // The format string receives the level first and the frequency second; the long form
            // adds the duration third.
            return String.Format(FreeStyleStrings.SingleToneShort, LevelRms_dB, Frequency);
        }
        public string ToLongString()
        {
            return String.Format(FreeStyleStrings.SingleToneLong, LevelRms_dB, Frequency, Duration);
        }
    }
}
