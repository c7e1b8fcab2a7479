/*
 * Pairs an Enumx converter with two static lookups that turn a StimulusDurationEnum into
 * milliseconds, one as text and one as a nullable integer. The listed durations run from half a
 * second to ten seconds in 500 ms steps. The two lookups disagree for Manual and for unlisted
 * values, so a caller has to pick the one whose empty case it expects.
 */
using System;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class StimulusDurationEnumTypeConverter : EnumTypeConverter
    {
        /// <summary>
        /// The private constructor hides no Enumx values.
        /// </summary>
        private StimulusDurationEnumTypeConverter()
            : base(typeof(Enumx))
        {
        }

        /// <summary>
        /// Returns the millisecond count as decimal text; for example, _2_5s gives "2500".
        /// </summary>
        public static string StimulusDuration2String(StimulusDurationEnum stimDur)
        {
            // Starting empty means any value the switch does not list yields an empty string
            // rather than an exception.
            string s = string.Empty;
            switch (stimDur)
            {
                case StimulusDurationEnum.Manual:
                    // Manual gives "0" here, while ToMilliSeconds gives null for it.
                    s = "0";
                    break;
                case StimulusDurationEnum._0_5s:
                    s = "500";
                    break;
                case StimulusDurationEnum._1s:
                    s = "1000";
                    break;
                case StimulusDurationEnum._1_5s:
                    s = "1500";
                    break;
                case StimulusDurationEnum._2s:
                    s = "2000";
                    break;
                case StimulusDurationEnum._2_5s:
                    s = "2500";
                    break;
                case StimulusDurationEnum._3s:
                    s = "3000";
                    break;
                case StimulusDurationEnum._3_5s:
                    s = "3500";
                    break;
                case StimulusDurationEnum._4s:
                    s = "4000";
                    break;
                case StimulusDurationEnum._4_5s:
                    s = "4500";
                    break;
                case StimulusDurationEnum._5s:
                    s = "5000";
                    break;
                case StimulusDurationEnum._5_5s:
                    s = "5500";
                    break;
                case StimulusDurationEnum._6s:
                    s = "6000";
                    break;
                case StimulusDurationEnum._6_5s:
                    s = "6500";
                    break;
                case StimulusDurationEnum._7s:
                    s = "7000";
                    break;
                case StimulusDurationEnum._7_5s:
                    s = "7500";
                    break;
                case StimulusDurationEnum._8s:
                    s = "8000";
                    break;
                case StimulusDurationEnum._8_5s:
                    s = "8500";
                    break;
                case StimulusDurationEnum._9s:
                    s = "9000";
                    break;
                case StimulusDurationEnum._9_5s:
                    s = "9500";
                    break;
                // _10s is the longest listed duration, and nothing beyond 10000 is produced.
                case StimulusDurationEnum._10s:
                    s = "10000";
                    break;

                default:
                    break;
            }
            return s;
        }

        /// <summary>
        /// Gives the same numbers as StimulusDuration2String for every timed case, but as int?,
        /// with null wherever the string method gives "0" or an empty string.
        /// </summary>
        public static Nullable<int> ToMilliSeconds(StimulusDurationEnum stimulusDuration)
        {
            switch (stimulusDuration)
            {
                case (StimulusDurationEnum.Manual):
                    // Manual has no timed length here, so it shares null with unlisted values, and
                    // callers cannot tell the two apart from the result.
                    return null;
                case (StimulusDurationEnum._0_5s):
                    // Example: _0_5s is the shortest timed case, at 500 ms.
                    return (500);
                case (StimulusDurationEnum._1s):
                    return (1000);
                case (StimulusDurationEnum._1_5s):
                    return (1500);
                case (StimulusDurationEnum._2s):
                    return (2000);
                case (StimulusDurationEnum._2_5s):
                    return (2500);
                case (StimulusDurationEnum._3s):
                    return (3000);
                case (StimulusDurationEnum._3_5s):
                    return (3500);
                case (StimulusDurationEnum._4s):
                    return (4000);
                case (StimulusDurationEnum._4_5s):
                    return (4500);
                case (StimulusDurationEnum._5s):
                    return (5000);
                case (StimulusDurationEnum._5_5s):
                    return (5500);
                case (StimulusDurationEnum._6s):
                    return (6000);
                case (StimulusDurationEnum._6_5s):
                    return (6500);
                case (StimulusDurationEnum._7s):
                    return (7000);
                case (StimulusDurationEnum._7_5s):
                    return (7500);
                case (StimulusDurationEnum._8s):
                    return (8000);
                case (StimulusDurationEnum._8_5s):
                    return (8500);
                case (StimulusDurationEnum._9s):
                    return (9000);
                case (StimulusDurationEnum._9_5s):
                    return (9500);
                case (StimulusDurationEnum._10s):
                    return (10000);
                default:
                    // Unlisted values also return null instead of throwing.
                    return null;
            }
        }
    }
}
