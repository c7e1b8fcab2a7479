/*
 * Extension methods that turn test types, transducers, frequencies and points-per-octave values
 * into display text for summaries and property grids. Known enum values map to localized resource
 * strings, and each method has a fallback for values it does not list.
 */
using BriteMex.Plugin.Hit.Common;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Utility.Properties;


namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    public static class FreeStyleStringHelper
    {
        public static string ToMyString(this HiTestTypes testtype)
        {
            switch (testtype)
            {
                case HiTestTypes.FftAvg:
                    return FreeStyleStrings.FreeStyleFftAvg;
                case HiTestTypes.StdSweep:
                    return FreeStyleStrings.FreeStyleStdSweep;
                case HiTestTypes.TeleSweep:
                    return FreeStyleStrings.FreeStyleTeleSweep;
                case HiTestTypes.SingleTone:
                    return FreeStyleStrings.FreeStyleSingleTone;
                case HiTestTypes.FreeStyleInputOutput:
                    return FreeStyleStrings.FreeStyleInputOutput;
                case HiTestTypes.Live:
                    return FreeStyleStrings.FreeStyleLive;
            }
            // For a type outside the six cases, the enum name is followed directly by the marker
            // text with no space between them.
            return testtype + "Not in HiTestTypeToString!";
        }

		public static string ToMyString(this HitBoxTransducer transducer)
		{
            switch (transducer)
            {
                case HitBoxTransducer.FrontSpeaker:
                    return StringResources.FrontSpeaker;
                case HitBoxTransducer.BackSpeaker:
                    return StringResources.BackSpeaker;
                case HitBoxTransducer.Telecoil:
                    return StringResources.Telecoil;
            }
			// A transducer without a localized label falls back to its enum name.
			return transducer.ToString();
		}
        
        public static string ToHzString(this double frequency)
        {
            // The cast truncates toward zero before formatting, so 999.9 becomes 999 and is shown
            // as "999 Hz".
            return ToHzString((int) frequency);    
        }
		public static string ToHzString(this int frequency)
		{
            // Examples: 500 gives "500 Hz", 2000 gives "2 kHz", and 1500 gives "1.5 kHz". The
            // one-decimal form uses the current culture's decimal separator. Values below 1000,
            // including negatives, stay in Hz.
            if (frequency < 1000)
            {
                return frequency + " Hz";
            }
            else if (frequency % 1000 == 0)
            {
                return frequency / 1000 + " kHz";
            }
            else
            {
                return (frequency * 0.001).ToString("F1") + " kHz";
            }
		}

        public static string ToMyString(this PointsPerOctave ppo)
		{
            // Stays 0 for any value not listed, giving "0" followed by the label.
            int  value = 0;
            switch (ppo)
            {
                case PointsPerOctave.Octave: 
                    value = 1;
                    break;
                case PointsPerOctave.OctabeThirds:
                    value = 3;
                    break;
                case PointsPerOctave.OctaveSixth:
                    value = 6;
                    break;
                case PointsPerOctave.OctaveTwelfth:
                    value = 12;
                    break;
                case PointsPerOctave.OctaveTwentyFourth: 
                    value = 24;
                    break;
            }
			return value + " " + StringResources.PointsPerOctave;
		}

    }
}
