/*
 * Holds a Bekesy frequency range as a minimum and a maximum in Hz, starting at the 125 Hz and
 * 20000 Hz ends of the allowed span. Each setter gives SetAndNotify bounds that depend on the
 * other value, which keeps the minimum at or below the maximum, and reports the change as
 * FreqRange.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof(FrequencyRangeConverter<BekesyFrequencyRangeSelection>))]
    public class BekesyFrequencyRangeSelection : ExpandableOption<AudNotificationID>, IRange
    {
        #region SelectorDatas
        private const int MinFreqLowerBoundary = 125;
        private const int MinFreqUpperBoundary = 20000;
        private const int MaxFreqLowerBoundary = 125;
        private const int MaxFrequpperBoundary = 20000;
        private const int MinValueDefault = 125;
        private const int MaxValueDefault = 20000;
        #endregion
        private int minValue = BekesyFrequencyRangeSelection.MinValueDefault;
        private int maxValue = BekesyFrequencyRangeSelection.MaxValueDefault;
        public BekesyFrequencyRangeSelection()
            : base(AudNotificationID.None)
        {
        }
        public override object Clone()
        {
            return Clone<BekesyFrequencyRangeSelection>(this);
        }
        [GlobalizedProperty("MinValue", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [DefaultValue(MinValueDefault)]
        [TypeConverter(typeof(HertzConverter))]
        public int MinValue
        {
            get { return minValue; }
            // The upper bound is the current maximum. To move the range from 125..8000 to
            // 10000..16000, set MaxValue first, because setting MinValue to 10000 first meets a
            // bound of 8000.
            set { SetAndNotify(ref minValue, value, MinFreqLowerBoundary, Math.Min(maxValue,MinFreqUpperBoundary), AudNotificationID.FreqRange); }
        }
        [GlobalizedProperty("MaxValue", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [DefaultValue(MaxValueDefault)]
        [TypeConverter(typeof(HertzConverter))]
        public int MaxValue
        {
            get { return maxValue; }
            // The lower bound is the current minimum. For example, with MinValue at 2000 the
            // allowed maximum runs from 2000 to 20000.
            set { SetAndNotify(ref maxValue, value, Math.Max(minValue,MaxFreqLowerBoundary), MaxFrequpperBoundary , AudNotificationID.FreqRange); }
        }
    }
}
