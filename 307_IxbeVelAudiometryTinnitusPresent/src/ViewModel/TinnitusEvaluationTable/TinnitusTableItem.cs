/*
 * Formats one ear's tinnitus measurements into display strings for a table row, with unit suffixes
 * read from localized resources. A missing measurement becomes NaN throughout: null conditions are
 * mapped to NaN, and each formatter returns an empty string for NaN, so the cell stays blank.
 * Loudness matching and the minimum masking level are shown as sensation levels, which are
 * differences from another measurement when that measurement exists. The constructor fills the
 * text properties before the symbols, because a symbol is created only for a cell whose text is
 * non-empty.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using System;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable
{
    [GenerateLangText(key: "HzValue", value: "Hz")]
    [GenerateLangText(key: "HLValue", value: "HL")]
    [GenerateLangText(key: "SLValue", value: "SL")]
    [GenerateLangText(key: "MinValue", value: "m")]
    [GenerateLangText(key: "SecValue", value: "s")]
    public class TinnitusTableItem:ViewModelBase
    {
        /// <summary>
        /// Created for each item; supplies the marker symbols, all placed at (0, 0), for the filled
        /// cells.
        /// </summary>
        private readonly TinnitusSymbolProvider _tinnitusSymbolProvider;
        /// <summary>
        /// Symbol properties stay unset unless the constructor finds text in the matching cell.
        /// </summary>
        public ISymbol PitchMatchingSymbol {
            get { return GetValue<ISymbol>(nameof(PitchMatchingSymbol)); }
            set { SetValue(nameof(PitchMatchingSymbol), value); }
        }
        public ISymbol LoudnessMatchingSymbol {
            get { return GetValue<ISymbol>(nameof(LoudnessMatchingSymbol)); }
            set { SetValue(nameof(LoudnessMatchingSymbol), value); }
        }
         public ISymbol HearingSymbol {
            get { return GetValue<ISymbol>(nameof(HearingSymbol)); }
            set { SetValue(nameof(HearingSymbol), value); }
        }
        public string PitchMatching
        {
            get { return GetValue<string>(nameof(PitchMatching)); }
            private set { SetValue(nameof(PitchMatching), value); }
        }
        public string LoudnessMatching
        {
            get { return GetValue<string>(nameof(LoudnessMatching)); }
            private set { SetValue(nameof(LoudnessMatching), value); }
        }
        public string HearingThreshold
        {
            get { return GetValue<string>(nameof(HearingThreshold)); }
            private set { SetValue(nameof(HearingThreshold), value); }
        }
        public string MaskingNoiseThreshold
        {
            get { return GetValue<string>(nameof(MaskingNoiseThreshold)); }
            private set { SetValue(nameof(MaskingNoiseThreshold), value); }
        }
        public string MinimumMaskingLevel
        {
            get { return GetValue<string>(nameof(MinimumMaskingLevel)); }
            private set { SetValue(nameof(MinimumMaskingLevel), value); }
        }
        public string Maskability
        {
            get { return GetValue<string>(nameof(Maskability)); }
            private set { SetValue(nameof(Maskability), value); }
        }
        public string ResidualInhibition
        {
            get { return GetValue<string>(nameof(ResidualInhibition)); }
            private set { SetValue(nameof(ResidualInhibition), value); }
        }
        public string InhibitionCharacteristic
        {
            get { return GetValue<string>(nameof(InhibitionCharacteristic)); }
            private set { SetValue(nameof(InhibitionCharacteristic), value); }
        }

        /// <summary>
        /// single must be non-null. The order of steps matters: the symbol checks at the end read
        /// the strings computed above.
        /// </summary>
        public TinnitusTableItem(TinnitusEvalSingle single, IEmfSymbolProvider emfSymbolProvider, Ears ear)
        {
            _tinnitusSymbolProvider = new TinnitusSymbolProvider();
            PitchMatching = GetPitchMatching(single.PitchMatching);
            LoudnessMatching = GetLoudnessMatching(single.LoudnessMatching, single.HearingThreshold);
            // A null condition is passed on as NaN, so FormatToHL returns an empty string.
            HearingThreshold = FormatToHL(single.HearingThreshold != null ? single.HearingThreshold.Level : Double.NaN);
            MaskingNoiseThreshold = FormatToHL(single.MaskingNoiseThreshold != null ? single.MaskingNoiseThreshold.Level : Double.NaN);
            // Both levels are turned into NaN when absent, and GetMinimumMaskingLevel decides how
            // to combine them.
            MinimumMaskingLevel = GetMinimumMaskingLevel(single.MinimumMaskingLevel!=null?single.MinimumMaskingLevel.Level:Double.NaN,
                single.MaskingNoiseThreshold != null ? single.MaskingNoiseThreshold.Level : Double.NaN);
            // noDat gives an empty cell; any other value is shown by its enum name.
            Maskability = (single.Maskability == TinnitusMaskability.noDat) ? string.Empty : single.Maskability.ToString();
            ResidualInhibition = GetResidualValue(single.ResidualInhibition);
            InhibitionCharacteristic = (single.InhibChar == TinnitusInhibChar.noDat) ? string.Empty : single.InhibChar.ToString();
            // Each marker appears only beside a cell that has text.
            if (!String.IsNullOrEmpty(PitchMatching))
            {
                PitchMatchingSymbol = _tinnitusSymbolProvider.GetSymbol(0, 0, TinnitusSymbolType.PitchMatching, ear);
            }
            if (!String.IsNullOrEmpty(LoudnessMatching))
            {
                LoudnessMatchingSymbol = _tinnitusSymbolProvider.GetSymbol(0, 0, TinnitusSymbolType.PitchMatching, ear);
            }
            if (!String.IsNullOrEmpty(HearingThreshold))
            {
                HearingSymbol = _tinnitusSymbolProvider.GetSymbol(0, 0, TinnitusSymbolType.Hearing, ear);
            }
        }

        /// <summary>
        /// Returns empty only when both inputs are NaN; otherwise the sensation level is the
        /// masking level minus the noise threshold, shown with the absolute level, e.g. 40 and 25
        /// give "15 SL (40 HL)".
        /// </summary>
        private string GetMinimumMaskingLevel(double minimumMaskingLevel,double maskingNoiseThresholdLevel)
        {
            // double.Equals treats NaN as equal to NaN, unlike ==, which is always false for NaN,
            // so this test matches missing values.
            if(minimumMaskingLevel.Equals(Double.NaN)&& maskingNoiseThresholdLevel.Equals(Double.NaN))
            {
                return String.Empty;
            }
            var sl = minimumMaskingLevel - maskingNoiseThresholdLevel;
            return System.String.Format("{0} ({1})",FormatToSL(sl),FormatToHL(minimumMaskingLevel));
        }

        /// <summary>
        /// With both levels missing it returns empty; without a hearing threshold it shows the
        /// absolute loudness level, e.g. "50 HL"; otherwise it shows the difference, e.g. 50 and 30
        /// give "20 SL". A missing loudness level with a present threshold gives NaN, so the cell
        /// is blank.
        /// </summary>
        private string GetLoudnessMatching(TinnitusMeasCond loudnessMatching, TinnitusMeasCond hearingThreshold)
        {
            var tmpLoudnessMatching = loudnessMatching != null ? loudnessMatching.Level : double.NaN;
            var tmpHearingThreshold = hearingThreshold != null ? hearingThreshold.Level : double.NaN;
            if (Double.IsNaN(tmpLoudnessMatching) && Double.IsNaN(tmpHearingThreshold))
            {
                return String.Empty;
            }

            if(Double.IsNaN(tmpHearingThreshold))
            {
                return FormatToHL(tmpLoudnessMatching);
            }

            var loudnessMatchingValue = tmpLoudnessMatching - tmpHearingThreshold;
            return FormatToSL(loudnessMatchingValue);
        }

        /// <summary>
        /// Treats value as seconds and splits it into whole minutes and seconds: 120 gives "2 m",
        /// 45 gives "45 s", 150 gives "2 m 30 s", and 0 gives "0 s".
        /// </summary>
        private string GetResidualValue(double value)
        {
            if (value.Equals(Double.NaN))
            {
                return String.Empty;
            }

            // The cast happens before the division, so any fraction of a second is dropped and the
            // division is on integers, e.g. 150.7 gives 2 minutes.
            var minutes = (int)value/60;
            var seconds = (int)value - minutes * 60;

            // Object.Equals boxes both ints and compares their values, so this works like ==.
            if (minutes > 0 && Object.Equals(seconds, 0))
            {
                return String.Format("{0} {1}", minutes, Lang.MinValue());
            }

            if (seconds > 0 && Object.Equals(minutes, 0))
            {
                return String.Format("{0} {1}", seconds, Lang.SecValue());
            }

            if (Object.Equals(seconds, 0) && Object.Equals(minutes, 0))
            {
                return String.Format("{0} {1}", seconds, Lang.SecValue());
            }

            return String.Format("{0} {1} {2} {3}", minutes, Lang.MinValue(), seconds, Lang.SecValue());
        }

        /// <summary>
        /// A null condition gives an empty string, a noise signal is shown by its enum name, and
        /// any other signal shows its frequency, e.g. 4000 gives "4000 Hz".
        /// </summary>
        private string GetPitchMatching(TinnitusMeasCond tinnitusMeasCond)
        {
            if (tinnitusMeasCond==null)
            {
                return String.Empty;
            }

            if(tinnitusMeasCond.Single.Equals(SignalType.noiseDat))
            {
                return SignalType.noiseDat.ToString();
            }

            return FormatToHz(tinnitusMeasCond.Frequency);
        }

        /// <summary>
        /// All three formatters write the number, a space and the localized unit; String.Format
        /// without a provider uses the current culture, so the decimal separator follows that
        /// culture.
        /// </summary>
        private string FormatToHL(double value)
        {
            return Double.IsNaN(value) ? String.Empty : System.String.Format("{0} {1}", value, Lang.HLValue());
        }

        private string FormatToSL(double value)
        {
            return Double.IsNaN(value) ? String.Empty : System.String.Format("{0} {1}", value, Lang.SLValue());
        }

        private string FormatToHz(double value)
        {
            return Double.IsNaN(value) ? String.Empty : System.String.Format("{0} {1}", value, Lang.HzValue());
        }
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resources must be embedded under this class's full name; each accessor throws
            /// InvalidOperationException naming the key when a string is missing, rather than
            /// falling back to text.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable.TinnitusTableItem", typeof(TinnitusTableItem).Assembly);
            public static string HzValue()
            {
                    string localized = _rm.GetString("HzValue");
                    if (localized == null)
                    {
                        throw new InvalidOperationException("Could not find string resource with key: HzValue");
                    }
                    return localized;
            }
            public static string HLValue()
            {
                    string localized = _rm.GetString("HLValue");
                    if (localized == null)
                    {
                        throw new InvalidOperationException("Could not find string resource with key: HLValue");
                    }
                    return localized;
            }
            public static string SLValue()
            {
                    string localized = _rm.GetString("SLValue");
                    if (localized == null)
                    {
                        throw new InvalidOperationException("Could not find string resource with key: SLValue");
                    }
                    return localized;
            }
            public static string MinValue()
            {
                    string localized = _rm.GetString("MinValue");
                    if (localized == null)
                    {
                        throw new InvalidOperationException("Could not find string resource with key: MinValue");
                    }
                    return localized;
            }
            public static string SecValue()
            {
                    string localized = _rm.GetString("SecValue");
                    if (localized == null)
                    {
                        throw new InvalidOperationException("Could not find string resource with key: SecValue");
                    }
                    return localized;
            }
        }
    }
}
