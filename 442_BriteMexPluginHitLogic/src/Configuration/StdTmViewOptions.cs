/*
 * Holds three display options: the frequency-response SPL range, the frequency-response gain
 * offset and the input/output output SPL range. Each is stored as an enum and reported through
 * SetAndNotify with its own ViewOptionsId. GetFreqRespGainOffset turns the stored offset into an
 * int for callers that need a number.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    public class StdTmViewOptions : HitViewOptionBase
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration." + "StringResources";

        /// <summary>
        /// These starting values match the DefaultValue attributes below, so a fresh instance reads
        /// as all defaults, and XmlSerializer omits members still at those values.
        /// </summary>
        private LevelRange90 freqRespSplRange = LevelRange90.L70_160;
        private LeveldB freqRespGainOffset = LeveldB.Zero;
        private LevelRange60 ioOutSplRange = LevelRange60.L30_90;

        [TypeConverter(typeof(HitEnumConverter))]
        [DefaultValue(LevelRange90.L70_160)]
        [GlobalizedProperty("FreqRespSplRange", Table = stringTable, Category = "FrequencyResponse")]
        public LevelRange90 FreqRespSplRange
        {
            get { return freqRespSplRange; }
            set
            {
                SetAndNotify(ref freqRespSplRange, value, ViewOptionsId.StdTmFreqRespSplRange);
            }
        }

        /// <summary>
        /// Returns what Converter.Value gives for the stored LeveldB, so callers get a number
        /// rather than the enum that FreqRespGainOffset exposes.
        /// </summary>
        public int GetFreqRespGainOffset()
        {
            return Converter.Value(freqRespGainOffset);
        }

        [TypeConverter(typeof(HitEnumConverter))]
        [DefaultValue(LeveldB.Zero)]
        [GlobalizedProperty("FreqRespGainOffset", Table = stringTable, Category = "FrequencyResponse")]
        public LeveldB FreqRespGainOffset
        {
            get { return freqRespGainOffset; }
            set
            {
                // Shares the StdTm prefix in its ViewOptionsId with the other two setters, so each
                // option can be told apart in one notification stream.
                SetAndNotify(ref freqRespGainOffset, value, ViewOptionsId.StdTmFreqRespGainOffset);
            }
        }

        [TypeConverter(typeof(HitEnumConverter))]
        [DefaultValue(LevelRange60.L30_90)]
        [GlobalizedProperty("IoOutSplRange", Table = stringTable, Category = "InputOutput")]
        public LevelRange60 IoOutSplRange
        {
            get { return ioOutSplRange; }
            set
            {
                SetAndNotify(ref ioOutSplRange, value, ViewOptionsId.StdTmIoOutputSplRange);
            }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
