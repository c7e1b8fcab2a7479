/*
 * Builds the editor definitions for a rear report element's settings: ear, view mode, scale, curve
 * style, compression ratio resolution, fitting mode, and three dB ranges. Each public
 * Get...Setting method follows one pattern. It builds the list of allowed values, takes a new
 * definition from the injected factory, and calls Initialize with the caller's key, a localized
 * name and description, a default value and the options array. Fixed choices pair enum member
 * names with localized labels, while HL, SPL and gain choices come from the injected range
 * provider and are turned into text by GetRangeString. Nothing is cached, so each call yields a
 * new definition and new value lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RearPresentation
{
    // The keys in the GenerateLangText attributes are the same literal keys the Lang accessors
    // below look up at run time. A key renamed in one place but not the other makes that accessor
    // throw.
    [RegisterType(typeof(IRearReportElementSettingsProvider))]
    [GenerateLangText("CompressionRatioDisplayName", "Compression Ratio Resolution")]
    [GenerateLangText("CompressionRatioDescription", "Choose the resolution to be used when displaying the compression ratio overlay.")]
    [GenerateLangText("CompressionRatioOneOctave", "1 octave")]
    [GenerateLangText("CompressionRatioOneThirdOctave", "1/3 octave")]
    [GenerateLangText("CurveStyleDisplayName", "Curve style")]
    [GenerateLangText("CurveStyleDescription", "Choose from which curve style graph should data in.")]
    [GenerateLangText("CurveStyleSmooth", "Smooth")]
    [GenerateLangText("CurveStyleStep", "Step")]
    [GenerateLangText("ScaleDisplayName", "Scale")]
    [GenerateLangText("ScaleDescription", "Choose graph scale to display data at.")]
    [GenerateLangText("ViewModeDisplayName", "View mode")]
    [GenerateLangText("ViewModeDescription", "Choose from which display mode graph should show data for.")]
    [GenerateLangText("RearEarStateDisplayName", "Ear")]
    [GenerateLangText("RearGraphEarDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("GainRangeDisplayName", "Gain Range")]
    [GenerateLangText("GainRangeDescription", "Choose from Gain Range.")]
    [GenerateLangText("HlRangeDisplayName", "HL Range")]
    [GenerateLangText("HlRangeDescription", "Choose from HL Range.")]
    [GenerateLangText("SplRangeDisplayName", "SPL Range")]
    [GenerateLangText("SplRangeDescription", "Choose from SPL Range.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("AutomaticString", "Automatic")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]
    public class RearReportElementSettingsProvider : IRearReportElementSettingsProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// Each public Get...Setting method asks this factory for one new definition instance and
        /// initializes it straight away.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        /// <summary>
        /// Supplies the option lists for the HL, SPL and gain range settings; the fixed-choice
        /// settings never use it.
        /// </summary>
        private readonly IRangeProvider _rangeProvider;
        /// <summary>
        /// Gives localized labels for ViewModes values from the ViewModeResources type; only the
        /// view mode setting reads it.
        /// </summary>
        private readonly EnumResourceProvider<ViewModes> _targetTypeResourceProvider =
            new EnumResourceProvider<ViewModes>(typeof(ViewModeResources));
        /// <summary>
        /// Composite format for a non-automatic range, lower bound first; for example, bounds -10
        /// and 120 format as "-10...120 dB".
        /// </summary>
        public const string RangeDispalyFormat = "{0}...{1} dB";

        public RearReportElementSettingsProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition>
                                                     enumSettingDefinitionFactory, IRangeProvider rangeProvider)
        {
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _rangeProvider = rangeProvider;
        }

        /// <summary>
        /// Unlike the other settings, the ear setting calls the Initialize overload that takes no
        /// boolean argument.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey)
        {
            List<EnumSettingValueVO> enumSettingValues = GetValidEarValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            // The default is built separately from the options list, but with the same key and
            // label as its Left entry.
            def.Initialize(settingKey, Lang.RearEarStateDisplayName(), Lang.RearGraphEarDescription(), GetDefaultEarValue(), enumSettingValues.ToArray());
            return def;
        }

        /// <summary>
        /// HL, SPL and gain all follow one path: provider ranges for the type are converted by
        /// ConvertToEnumSettings. The fixed default is formatted by the same GetRangeString, so its
        /// text matches a provider option with equal bounds and automatic flag.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetHlRangeReportElementSetting(string settingKey)
        {
            List<EnumSettingValueVO> enumSettingValues = GetValidHlRangeValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.HlRangeDisplayName(), Lang.HlRangeDescription(), GetDefaultHlRangeValue(), true, enumSettingValues.ToArray());
            return def;
        }

        public IReportElementSettingsEditorDefinition GetSplRangeReportElementSetting(string settingKey)
        {
            List<EnumSettingValueVO> enumSettingValues = GetValidSplRangeValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.SplRangeDisplayName(), Lang.SplRangeDescription(), GetDefaultSplRangeValue(), true, enumSettingValues.ToArray());
            return def;
        }

        public IReportElementSettingsEditorDefinition GetGainRangeReportElementSetting(string settingKey)
        {
            List<EnumSettingValueVO> enumSettingValues = GetValidGainRangeValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.GainRangeDisplayName(), Lang.GainRangeDescription(), GetDefaultGainRangeValue(), true, enumSettingValues.ToArray());
            return def;
        }

        /// <summary>
        /// The key is the enum member name and the label is localized, so labels change with the UI
        /// culture while keys do not.
        /// </summary>
        private List<EnumSettingValueVO> GetValidEarValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(EarSetting.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(EarSetting.Right.ToString(), Lang.Right()),
            };
        }

        private static EnumSettingValueVO GetDefaultEarValue()
        {
            return new EnumSettingValueVO(EarSetting.Left.ToString(), Lang.Left());
        }

        /// <summary>
        /// The default key is the REARSignalRouting member name, which is also the first entry of
        /// GetValidFittingModeValues.
        /// </summary>
        private static EnumSettingValueVO GetDefaultFittingModeValue()
        {
            return new EnumSettingValueVO(FittingMode.REARSignalRouting.ToString(), Lang.FittingModeRealEar());
        }

        private EnumSettingValueVO GetDefaultGainRangeValue()
        {
            // Automatic, the same as RearGraphGainRange in the default settings.
            return GetEnumSettingForRange(0, 0, true);
        }

        /// <summary>
        /// The default HL range is -10 to 120, not automatic, which formats as "-10...120 dB".
        /// </summary>
        private EnumSettingValueVO GetDefaultHlRangeValue()
        {
            return GetEnumSettingForRange(-10, 120);
        }

        /// <summary>
        /// The default SPL range is 0 to 140, not automatic, which formats as "0...140 dB".
        /// </summary>
        private EnumSettingValueVO GetDefaultSplRangeValue()
        {
            return GetEnumSettingForRange(0, 140);
        }

        private List<EnumSettingValueVO> GetValidGainRangeValues()
        {
            // Options keep the order in which the provider returns them; nothing here sorts or
            // filters them.
            IEnumerable<Range> rangeValues = _rangeProvider.GetRangeOptionsByRangeType(RangeType.Gain);
            return ConvertToEnumSettings(rangeValues);
        }

        /// <summary>
        /// Maps each provider range to a value whose key and label are the same formatted text and
        /// whose RangeData payload copies the bounds and the automatic flag. An empty provider
        /// sequence yields an empty list. An automatic range formats to the localized Automatic
        /// text whatever its bounds, so its key depends on the UI culture, and two automatic ranges
        /// get the same key.
        /// </summary>
        private List<EnumSettingValueVO> ConvertToEnumSettings(IEnumerable<Range> ranges)
        {
            // The sequence is enumerated once, while the list is filled. GetRangeString runs twice
            // per range, once for the key and once for the label, giving identical strings.
            return new List<EnumSettingValueVO>(ranges.Select(x => new EnumSettingValueVO(
                                                                  GetRangeString(x.LowerBound, x.UpperBound, x.IsAutomatic),
                                                                  GetRangeString(x.LowerBound, x.UpperBound, x.IsAutomatic),
                                                                  new RangeData
                                                                  {
                                                                      HigherValue = x.UpperBound,
                                                                      LowerValue = x.LowerBound,
                                                                      IsAutomatic = x.IsAutomatic,
                                                                  })));
        }

        private List<EnumSettingValueVO> GetValidHlRangeValues()
        {
            IEnumerable<Range> _rangeValues = _rangeProvider.GetRangeOptionsByRangeType(RangeType.Hl);
            return ConvertToEnumSettings(_rangeValues);
        }

        private List<EnumSettingValueVO> GetValidSplRangeValues()
        {
            IEnumerable<Range> _rangeValues = _rangeProvider.GetRangeOptionsByRangeType(RangeType.Spl);
            return ConvertToEnumSettings(_rangeValues);
        }

        /// <summary>
        /// isAutomatic selects the formatted string and is copied into RangeData.
        /// </summary>
        private EnumSettingValueVO GetEnumSettingForRange(int lower, int upper, bool isAutomatic = false)
        {
            // Upper goes to HigherValue and lower to LowerValue, the same mapping as
            // ConvertToEnumSettings, so a default and a provider option with equal bounds carry
            // equal payloads.
            var defaultValue = new RangeData
            {
                HigherValue = upper,
                LowerValue = lower,
                IsAutomatic = isAutomatic
            };
            // For the gain default (0, 0, true), both strings are the Automatic text, and the
            // bounds 0 and 0 survive only in the payload.
            return new EnumSettingValueVO(GetRangeString(lower, upper, isAutomatic), GetRangeString(lower, upper, isAutomatic), defaultValue);
        }

        /// <summary>
        /// View mode is the only setting that passes false as the boolean argument to Initialize;
        /// the range, scale, curve style, compression ratio and fitting mode settings pass true.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            var enumSettingValues = GetValidViewModeValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.ViewModeDisplayName(), Lang.ViewModeDescription(), GetDefaultViewModeValue(), false, enumSettingValues.ToArray());
            return def;
        }

        private List<EnumSettingValueVO> GetValidViewModeValues()
        {
            // Options are listed Right, Left, Both; the default built below is Right, the first
            // entry.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ViewModes.Right.ToString(), _targetTypeResourceProvider.GetString(ViewModes.Right)),
                new EnumSettingValueVO(ViewModes.Left.ToString(), _targetTypeResourceProvider.GetString(ViewModes.Left)),
                new EnumSettingValueVO(ViewModes.Both.ToString(), _targetTypeResourceProvider.GetString(ViewModes.Both)),
            };
        }

        private EnumSettingValueVO GetDefaultViewModeValue()
        {
            return new EnumSettingValueVO(ViewModes.Right.ToString(), _targetTypeResourceProvider.GetString(ViewModes.Right));
        }

        public IReportElementSettingsEditorDefinition GetScaleReportElementSetting(string settingKey)
        {
            var enumSettingValues = GetScaleValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.ScaleDisplayName(), Lang.ScaleDescription(), GetDefaultScaleValue(), true, enumSettingValues.ToArray());
            return def;
        }

        /// <summary>
        /// Key and label are both the raw enum member name, so unlike the other settings this
        /// option text is not localized; the options are Equal, then Ait.
        /// </summary>
        private List<EnumSettingValueVO> GetScaleValues()
        {
            var values = new List<EnumSettingValueVO>();
            var value = Scale.Equal;
            values.Add(new EnumSettingValueVO(value.ToString(), value.ToString()));
            value = Scale.Ait;
            values.Add(new EnumSettingValueVO(value.ToString(), value.ToString()));
            return values;
        }

        private EnumSettingValueVO GetDefaultScaleValue()
        {
            // Returns the first listed scale option, Equal, with its raw enum name as label.
            return new EnumSettingValueVO(Scale.Equal.ToString(), Scale.Equal.ToString());
        }

        public IReportElementSettingsEditorDefinition GetCurveStyleReportElementSetting(string settingKey)
        {
            var enumSettingValues = GetCurveStyleValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.CurveStyleDisplayName(), Lang.CurveStyleDescription(), GetDefaultCurveStyleValue(), true, enumSettingValues.ToArray());
            return def;
        }

        /// <summary>
        /// Options are listed Smooth, then Step; the default below matches the first entry.
        /// </summary>
        private List<EnumSettingValueVO> GetCurveStyleValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyleSmooth()),
                new EnumSettingValueVO(CurveStyle.Step.ToString(), Lang.CurveStyleStep()),
            };
        }

        private static EnumSettingValueVO GetDefaultCurveStyleValue()
        {
            return new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyleSmooth());
        }

        public IReportElementSettingsEditorDefinition GetCompressionRatioSetting(string settingKey)
        {
            var enumSettingValues = GetCompressionRatioValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.CompressionRatioDisplayName(), Lang.CompressionRatioDescription(), GetDefaultCompressionRatioValue(), true, enumSettingValues.ToArray());
            return def;
        }

        public IReportElementSettingsEditorDefinition GetFittingModeElementSetting(string settingKey)
        {
            var enumSettingValues = GetValidFittingModeValues();
            IStringAsEnumSettingEditorDefinition def = _enumSettingDefinitionFactory.CreateInstance();
            def.Initialize(settingKey, Lang.FittingModeDisplayName(), Lang.FittingDescription(), GetDefaultFittingModeValue(), true, enumSettingValues.ToArray());
            return def;
        }

        private List<EnumSettingValueVO> GetValidFittingModeValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(FittingMode.REARSignalRouting.ToString(), Lang.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.Coupler.ToString(), Lang.FittingModeCoupler()),
            };
        }

        /// <summary>
        /// OneOctave is listed first and is also what GetDefaultCompressionRatioValue returns.
        /// </summary>
        private List<EnumSettingValueVO> GetCompressionRatioValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(CompressionRatioResolution.OneOctave.ToString(), Lang.CompressionRatioOneOctave()),
                new EnumSettingValueVO(CompressionRatioResolution.OneThirdOctave.ToString(), Lang.CompressionRatioOneThirdOctave()),
            };
        }

        private static EnumSettingValueVO GetDefaultCompressionRatioValue()
        {
            return new EnumSettingValueVO(CompressionRatioResolution.OneOctave.ToString(), Lang.CompressionRatioOneOctave());
        }

        /// <summary>
        /// This method is public and produces both keys and labels of range options, so changing
        /// its output changes the keys stored for range settings. When isAutomatic is true, the
        /// bounds are ignored and the localized Automatic text is returned; otherwise, for example,
        /// (0, 140, false) yields "0...140 dB".
        /// </summary>
        public string GetRangeString(int lower, int higher, bool isAutomatic)
        {
            if (isAutomatic)
            {
                return Lang.AutomaticString();
            }
            // string.Format uses the current culture, so the sign of a negative bound such as -10
            // follows that culture's number formatting.
            return string.Format(RangeDispalyFormat, lower, higher);
        }

        /// <summary>
        /// Typed accessors for this class's string resources; each call does a fresh lookup rather
        /// than caching the text.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the full class name within this assembly. ResourceManager picks
            /// resources for the current UI culture and falls back to the neutral ones; the manager
            /// is created once, on first use of Lang.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RearPresentation.RearReportElementSettingsProvider", typeof(RearReportElementSettingsProvider).Assembly);

            /// <summary>
            /// ResourceManager.GetString reports a missing key as null. This turns that into an
            /// InvalidOperationException naming the key, so a gap in the resources fails while the
            /// definition is being built, not later as an empty label.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// Each accessor passes a literal key that must match both an entry in the resource set
            /// and a GenerateLangText attribute on the class.
            /// </summary>
            public static string CompressionRatioDisplayName() { return GetText("CompressionRatioDisplayName"); }

            public static string CompressionRatioDescription() { return GetText("CompressionRatioDescription"); }

            public static string CompressionRatioOneOctave() { return GetText("CompressionRatioOneOctave"); }

            public static string CompressionRatioOneThirdOctave() { return GetText("CompressionRatioOneThirdOctave"); }

            public static string CurveStyleDisplayName() { return GetText("CurveStyleDisplayName"); }

            public static string CurveStyleDescription() { return GetText("CurveStyleDescription"); }

            public static string CurveStyleSmooth() { return GetText("CurveStyleSmooth"); }

            public static string CurveStyleStep() { return GetText("CurveStyleStep"); }

            public static string ScaleDisplayName() { return GetText("ScaleDisplayName"); }

            public static string ScaleDescription() { return GetText("ScaleDescription"); }

            public static string ViewModeDisplayName() { return GetText("ViewModeDisplayName"); }

            public static string ViewModeDescription() { return GetText("ViewModeDescription"); }

            public static string RearEarStateDisplayName() { return GetText("RearEarStateDisplayName"); }

            public static string RearGraphEarDescription() { return GetText("RearGraphEarDescription"); }

            public static string GainRangeDisplayName() { return GetText("GainRangeDisplayName"); }

            public static string GainRangeDescription() { return GetText("GainRangeDescription"); }

            public static string HlRangeDisplayName() { return GetText("HlRangeDisplayName"); }

            public static string HlRangeDescription() { return GetText("HlRangeDescription"); }

            public static string SplRangeDisplayName() { return GetText("SplRangeDisplayName"); }

            public static string SplRangeDescription() { return GetText("SplRangeDescription"); }

            /// <summary>
            /// Left and Right label the ear options only; the view mode labels come from
            /// ViewModeResources instead.
            /// </summary>
            public static string Left() { return GetText("Left"); }

            public static string Right() { return GetText("Right"); }

            /// <summary>
            /// GetRangeString returns this text for every automatic range, so it serves both as the
            /// label and as the stored key of those options.
            /// </summary>
            public static string AutomaticString() { return GetText("AutomaticString"); }

            public static string FittingModeDisplayName() { return GetText("FittingModeDisplayName"); }

            public static string FittingDescription() { return GetText("FittingDescription"); }

            /// <summary>
            /// Shared by the fitting mode option list and its default, so both show the same text
            /// for REARSignalRouting.
            /// </summary>
            public static string FittingModeRealEar() { return GetText("FittingModeRealEar"); }

            public static string FittingModeCoupler() { return GetText("FittingModeCoupler"); }
        }
    }
}
