/*
 * Describes a noise reduction graph report element to the report builder: it names the element,
 * creates its view model, supplies the default value of every setting and registers the editors
 * through which a user changes them. The report builder calls CreateElement, GetElementDefinitions
 * and RegisterSettingsEditors. The last of these runs the base registration first and then adds
 * one editor per setting group, each tagged with a SettingsOrder position. Setting keys are
 * repeated as string literals in the editor code and in GetDefaultSettings, so a renamed key has
 * to change in both places. Range editors get their choices from an injected range provider and
 * label them with shared formatting helpers. All user-visible text comes from the nested Lang
 * class, which reads a resource table and throws when an entry is missing.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionGraph
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    // Each attribute pairs a resource key with English text, and every key listed here matches a
    // method of the nested Lang class that looks up that same key at run time. Adding a new text
    // therefore means adding both an attribute and a matching Lang method.
    [GenerateLangText("Automatic", "Automatic")]
    [GenerateLangText("SplRange_DisplayName", "SPL Range")]
    [GenerateLangText("SplRange_Description", "Choose from SPL range.")]
    [GenerateLangText("HlRange_DisplayName", "HL Range")]
    [GenerateLangText("HlRange_Description", "Choose from HL range.")]
    [GenerateLangText("GainRange_DisplayName", "Gain Range")]
    [GenerateLangText("GainRange_Description", "Choose from gain range.")]
    [GenerateLangText("DisplayName", "Noise Reduction Graph")]
    [GenerateLangText("ShowOnlyIfContent_DisplayName", "Show only if content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only when data is available.")]
    [GenerateLangText("ShowOverlays_DisplayName", "Show Overlays")]
    [GenerateLangText("ShowOverlays_Description", "Show NoiseReduction graph overlays")]
    [GenerateLangText("ReferencedAudiogram_DisplayName", "Referenced Audiogram")]
    [GenerateLangText("UnusableArea_DisplayName", "Unusable Area")]
    [GenerateLangText("Tinnitus_DisplayName", "Tinnitus")]
    [GenerateLangText("SpeechBanana_DisplayName", "Speech Banana")]
    [GenerateLangText("Customized_DisplayName", "Customized")]
    [GenerateLangText("PictureDisplayName", "Picture")]
    [GenerateLangText("SpeechLetterDisplayName", "Speech Letter")]
    [GenerateLangText("SeverityDisplayName", "Severity")]
    [GenerateLangText("SeveritySettingDescription", "Show severity in FreeStyle graph")]
    [GenerateLangText("DefineSize", "Define Size")]
    [GenerateLangText("PictureSizeSettingDisplayName", "Pictures")]
    [GenerateLangText("SpeechLetterSizeSettingDisplayName", "Speech Letter")]
    [GenerateLangText("SizeSettingDescription", "Define the sizes of picture, symbol & letters overlay(s) displayed in NoiseReduction graph.")]
    [GenerateLangText("SeverityNormal", "Normal")]
    [GenerateLangText("SeverityMild", "Mild")]
    [GenerateLangText("SeverityModerate", "Moderate")]
    [GenerateLangText("SeverityModerateToSevere", "Moderate-to-Severe")]
    [GenerateLangText("SeveritySever", "Sever")]
    [GenerateLangText("SeverityProfound", "Profound")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis")]
    [GenerateLangText("CategoryTag", "PMM")]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class NoiseReductionGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Identifies the element both through ElementType and as the first argument of every
        /// default settings object built in GetDefaultSettings, so the two always carry the same
        /// type string.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.NoiseReductionPresentation" +
                                            ".ReportElementDefinition.NoiseReductionGraph";

        /// <summary>
        /// Returned by ElementVersion and also written into the default settings object next to
        /// ELEMENT_TYPE.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Format for a fixed range label, with the lower bound first; for example, bounds -10 and
        /// 120 give "-10...120 dB".
        /// </summary>
        private const string RangeDispalyFormat = "{0}...{1} dB";

        /// <summary>
        /// Supplies a new graph view model for each CreateElement call.
        /// </summary>
        private readonly IObjectFactory<
            INoiseReductionGraphViewModel> _factory;

        /// <summary>
        /// Builds the ear, scale, view mode, curve style, curve color and curve visibility editors
        /// from the keys passed to it in RegisterSettingsEditors.
        /// </summary>
        private INoiseReductionElementSettingsProvider _settingProvider;

        /// <summary>
        /// Used for the fitting mode editor and for all three range editors, and CreateInstance is
        /// called once for each of them.
        /// </summary>
        private IObjectFactory<
            IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditorFactory;

        /// <summary>
        /// Also handed to the base constructor for the show-only-if-content option, and used here
        /// for the overlay switches.
        /// </summary>
        private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        /// <summary>
        /// Creates the editor that holds the picture and speech letter size values.
        /// </summary>
        private IObjectFactory<IDoubleSettingEditorDefinition> _doubleSettingEditorDefinitionFactory;

        /// <summary>
        /// Creates the editor that holds the severity boundary table and its show flag.
        /// </summary>
        private readonly IObjectFactory<ISeveritySettingsEditorDefinition> _severitySettingEditorDefinitionFactory;
        /// <summary>
        /// Source of the selectable gain, HL and SPL ranges, queried once per range type while the
        /// editors are registered.
        /// </summary>
        private readonly IRangeProvider _rangeProvider;
        /// <summary>
        /// Creates the editor that holds the two axis caption texts.
        /// </summary>
        private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingFactory;

        /// <summary>
        /// Gives each editor group its position number; members are numbered 0 to 13 in declaration
        /// order. RegisterSettingsEditors passes these numbers, not the order of its own calls, so
        /// Scale is registered second yet carries 3.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            ViewMode,
            FittingMode,
            Scale,
            SplRange,
            HlRange,
            GainRange,
            CurveColors,
            CurveStyle,
            CurveVisibility,
            Severity,
            ShowOverlays,
            DefineSize,
            AxisCaptions
        }

        /// <summary>
        /// Category text comes from the CategoryTag resource and is looked up again on every read.
        /// </summary>
        public override string Tag
        {
            get { return Lang.CategoryTag(); }
        }

        /// <summary>
        /// The display name and the two show-only-if-content texts are resolved while the base
        /// constructor arguments are built, so a missing resource entry makes construction itself
        /// throw.
        /// </summary>
        public NoiseReductionGraphDefinitionProvider(
            IObjectFactory<INoiseReductionGraphViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            INoiseReductionElementSettingsProvider settingProvider,
            IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingEditorDefinitionFactory,
            IObjectFactory<ISeveritySettingsEditorDefinition> severitySettingEditorDefinitionFactory,
            IRangeProvider rangeProvider,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory)
            : base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyIfContent_DisplayName(),
                Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _settingProvider = settingProvider;
            _stringAsEnumSettingEditorFactory = stringAsEnumSettingEditorFactory;
            _rangeProvider = rangeProvider;
            _translatableSettingFactory = translatableSettingFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _doubleSettingEditorDefinitionFactory = doubleSettingEditorDefinitionFactory;
            _severitySettingEditorDefinitionFactory = severitySettingEditorDefinitionFactory;
        }

        /// <summary>
        /// Returns a fresh view model on each call, and the view model interface is handed back
        /// directly as the report element.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Fixed key for the show-if-content option. It differs from the text used as its label.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContent"; }
        }

        /// <summary>
        /// Accepts every definition without inspecting either argument, so element creation is
        /// never blocked at this step.
        /// </summary>
        public override bool PrepareCreateElement(ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override string ElementType { get { return ELEMENT_TYPE; } }

        public override int ElementVersion { get { return ELEMENT_VERSION; } }

        /// <summary>
        /// Builds a new default settings object on every call, and callers never share an instance.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// The base editors are registered before the graph-specific ones.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The key passed here has to match the key that GetDefaultSettings uses for the ear
            // default.
            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingProvider.GetEarSetting("EarKey"), (int)SettingsOrder.Ear);

            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingProvider.GetScaleSetting("Scale"),
                (int)SettingsOrder.Scale);

            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingProvider.GetViewModeSetting("ViewMode"), (int)SettingsOrder.ViewMode);

            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingProvider.GetCurveStyleSetting("CurveStyle"), (int)SettingsOrder.CurveStyle);

            // The six color keys are passed in curve order, and each matches a SetColorSetting
            // entry in GetDefaultSettings that gives that curve its starting color.
            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingProvider.GetCurveColorSetting("Curve1Color",
                    "Curve2Color", "Curve3Color",
                    "Curve4Color", "Curve5Color",
                    "Curve6Color"), (int)SettingsOrder.CurveColors);

            // Six visibility keys in the same curve order as the colors; all six default to
            // visible in GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingProvider.GetCurveVisibilitySetting("Curve1Visibility",
                    "Curve2Visibility",
                    "Curve3Visibility",
                    "Curve4Visibility",
                    "Curve5Visibility",
                    "Curve6Visibility"),
                (int)SettingsOrder.CurveVisibility);

            // The three range editors are built by the local helpers below, not by the settings
            // provider, because their choices come from the range provider.
            editorDefinitionRegistrator.RegisterSettingsEditor(
                GetGainRangeReportElementSetting("GainRange"), (int)SettingsOrder.GainRange);

            editorDefinitionRegistrator.RegisterSettingsEditor(
                GetSplRangeReportElementSetting("SplRange"), (int)SettingsOrder.SplRange);

            editorDefinitionRegistrator.RegisterSettingsEditor(
                GetHlRangeReportElementSetting("HlRange"), (int)SettingsOrder.HlRange);

            // The remaining groups are each registered by a helper that creates, initializes and
            // registers its own editor.
            RegisterOverlaySettionEditor(editorDefinitionRegistrator);

            RegisterSizeSettingEditor(editorDefinitionRegistrator);

            RegisterSeveritySettingEditor(editorDefinitionRegistrator);

            RegisterFittingModeSettingEditor(editorDefinitionRegistrator);

            //axis captions
            var yEditorItem = new SettingEditorItem<string>("GraphYAxisCaption",
                Lang.YAxisCaptionSetting_DisplayName(), string.Empty);

            // The Y item is created before the X item, but Initialize below receives X first and Y
            // second.
            var xEditorItem = new SettingEditorItem<string>("GraphXAxisCaption",
                Lang.XAxisCaptionSetting_DisplayName(), string.Empty);

            // A single translatable editor carries both caption items, and both start as empty
            // strings, the same as their defaults in GetDefaultSettings.
            var axisCaptionsSettingsEditor = _translatableSettingFactory.CreateInstance();

            axisCaptionsSettingsEditor.Initialize(Lang.AxisCaption(),
                Lang.AxisCaptionDescription(), xEditorItem, yEditorItem);

            editorDefinitionRegistrator.RegisterSettingsEditor(axisCaptionsSettingsEditor, (int)SettingsOrder.AxisCaptions);
        }

        /// <summary>
        /// Offers the two fitting modes as choices. Each choice stores the enum member name as its
        /// value and shows a localized label.
        /// </summary>
        private void RegisterFittingModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Real Ear is listed first, and First() below makes it the editor's default choice,
            // which agrees with the "RealEar" string stored in GetDefaultSettings.
            var enumSettingValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), Lang.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.Coupler.ToString(), Lang.FittingModeCoupler())
            };

            var setting = _stringAsEnumSettingEditorFactory.CreateInstance();

            setting.Initialize("FittingMode",
                Lang.FittingModeDisplayName(), Lang.FittingDescription(), enumSettingValues.First(),
                true, enumSettingValues.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(setting, (int)SettingsOrder.FittingMode);
        }

        /// <summary>
        /// One editor handles two keys. "SeveritySettingKey" holds the boundary table and
        /// "ShowSeveritySettingKey" holds the on/off flag, and GetDefaultSettings seeds both.
        /// </summary>
        private void RegisterSeveritySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var severitySettingsEditorDefinition = _severitySettingEditorDefinitionFactory.CreateInstance();

            severitySettingsEditorDefinition.Initialize("SeveritySettingKey",
                "ShowSeveritySettingKey", Lang.SeverityDisplayName(),
                Lang.SeveritySettingDescription());

            editorDefinitionRegistrator.RegisterSettingsEditor(severitySettingsEditorDefinition, (int)SettingsOrder.Severity);
        }

        /// <summary>
        /// Groups the seven overlay switches into one boolean editor. Every switch starts
        /// unchecked, which matches the false defaults for the same keys in GetDefaultSettings.
        /// </summary>
        private void RegisterOverlaySettionEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var editor = _boolSettingEditorDefinitionFactory.CreateInstance();
            editor.Initialize(Lang.ShowOverlays_DisplayName(),
                Lang.ShowOverlays_Description(),
                new SettingEditorItem<bool>(
                    "ShowReferencedAudiogramSettingKey",
                    Lang.ReferencedAudiogram_DisplayName(), false),

                new SettingEditorItem<bool>("ShowUnusableAreaSettingKey",
                    Lang.UnusableArea_DisplayName(), false),

                new SettingEditorItem<bool>("ShowTinnitusSettingKey",
                    Lang.Tinnitus_DisplayName(), false),

                new SettingEditorItem<bool>("ShowSpeechBananaSettingKey",
                    Lang.SpeechBanana_DisplayName(), false),

                new SettingEditorItem<bool>("ShowCustomizedSettingKey",
                    Lang.Customized_DisplayName(), false),

                new SettingEditorItem<bool>("ShowPictureSettingKey",
                    Lang.PictureDisplayName(), false),

                new SettingEditorItem<bool>("ShowSpeechLettersSettingKey",
                    Lang.SpeechLetterDisplayName(), false)
            );
            editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.ShowOverlays);
        }

        /// <summary>
        /// Both size items start at 10, the same value that GetDefaultSettings stores for these
        /// keys. The remaining numeric arguments are passed to SettingEditorItem unchanged.
        /// </summary>
        private void RegisterSizeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var picSizeDefinition = new SettingEditorItem<double>("PictureSizeSettingKey",
                    Lang.PictureSizeSettingDisplayName(), 10, false, 5, 50);

            var speLetterSizeDefinition = new SettingEditorItem<double>(
                        "SpeechLettersSize",
                        Lang.SpeechLetterSizeSettingDisplayName(), 10, false, 5, 50);

            var editor = _doubleSettingEditorDefinitionFactory.CreateInstance();
            editor.Initialize(Lang.DefineSize(), Lang.SizeSettingDescription(), picSizeDefinition,
                speLetterSizeDefinition);

            editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.DefineSize);
        }

        /// <summary>
        /// Writes every setting the editors expose, along with its starting value, in one fluent
        /// chain on a new settings object tagged with this element's type and version.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Each Set call returns the settings object, so the chain builds one object. String
            // settings store enum member names produced by ToString.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("EarKey", Ear.Left.ToString())
                .SetStringSetting("Scale", Scale.Logarithmic.ToString())
                .SetStringSetting("EarKey", Ear.Left.ToString())
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true)
                .SetBooleanSetting("Curve6Visibility", true)
                .SetColorSetting("Curve1Color",
                    "#9400D3")
                .SetColorSetting("Curve2Color",
                    "#FF8C00")
                .SetColorSetting("Curve3Color",
                    "#87CEFA")
                .SetColorSetting("Curve4Color",
                    "#008000")
                .SetColorSetting("Curve5Color",
                    "#FF69B4")
                .SetColorSetting("Curve6Color",
                    "#FFFF00")
                .SetComplexXmlSetting("GainRange", GetDefaultRange(0, 0, true))
                .SetComplexXmlSetting("HlRange",
                    GetDefaultRange(-10,
                        120))
                .SetComplexXmlSetting("SplRange",
                    GetDefaultRange(0,
                        140))
                .SetStringSetting("ViewMode", ViewModes.DigitalPane.ToString())
                .SetStringSetting("CurveStyle", CurveStyle.Continuous.ToString())
                .SetBooleanSetting("ShowReferencedAudiogramSettingKey", false)
                .SetBooleanSetting("ShowUnusableAreaSettingKey", false)
                .SetBooleanSetting("ShowTinnitusSettingKey", false)
                .SetBooleanSetting("ShowSpeechBananaSettingKey", false)
                .SetBooleanSetting("ShowCustomizedSettingKey", false)
                .SetBooleanSetting("ShowPictureSettingKey", false)
                .SetBooleanSetting("ShowSpeechLettersSettingKey", false)
                .SetBooleanSetting("ShowSeveritySettingKey", false)
                .SetTranslatableSetting("GraphYAxisCaption", string.Empty)
                .SetTranslatableSetting("GraphXAxisCaption", string.Empty)
                .SetDoubleSetting("PictureSizeSettingKey", 10)
                .SetDoubleSetting("SpeechLettersSize", 10)
                .SetStringSetting("FittingMode", FittingMode.RealEar.ToString())
                .SetComplexXmlSetting("SeveritySettingKey",
                    new[]
                    {
                        new SeverityOverlayBoundary(Lang.SeverityNormal(), -10, 25, 1, false),
                        new SeverityOverlayBoundary(Lang.SeverityMild(), 25, 40, 2, false, 5),
                        new SeverityOverlayBoundary(Lang.SeverityModerate(), 40, 56, 3, false),
                        new SeverityOverlayBoundary(Lang.SeverityModerateToSevere(), 56, 70, 4, false),
                        new SeverityOverlayBoundary(Lang.SeveritySever(), 70, 90, 5, false),
                        new SeverityOverlayBoundary(Lang.SeverityProfound(), 90, 200, 6, true),
                    });
        }

        /// <summary>
        /// The choices come from the range provider, while the default choice is always the
        /// automatic entry built locally instead of one taken from that list.
        /// </summary>
        private IReportElementSettingsEditorDefinition GetGainRangeReportElementSetting(string settingKey)
        {
            var gainRangeValues = GetValidRangeValues(RangeType.GainRange);

            var setting = _stringAsEnumSettingEditorFactory.CreateInstance();

            setting.Initialize(settingKey, Lang.GainRange_DisplayName(),
                Lang.GainRange_Description(), GetDefaultGainRangeValue(), true, gainRangeValues.ToArray());

            return setting;
        }

        /// <summary>
        /// Uses the HL options from the range provider, and the fixed -10 to 120 range is the
        /// default.
        /// </summary>
        private IReportElementSettingsEditorDefinition GetHlRangeReportElementSetting(string settingKey)
        {
            var hlRangeValues = GetValidRangeValues(RangeType.HLRange);

            var setting = _stringAsEnumSettingEditorFactory.CreateInstance();
            setting.Initialize(settingKey, Lang.HlRange_DisplayName(),
                Lang.HlRange_Description(), GetDefaultHlRangeValue(), true, hlRangeValues.ToArray());

            return setting;
        }

        /// <summary>
        /// Produces the entry that the HL editor shows as its default; its bounds match the HL
        /// range stored in GetDefaultSettings.
        /// </summary>
        private EnumSettingValueVO GetDefaultHlRangeValue()
        {
            return GetEnumSettingForRange(-10,
                120);
        }

        /// <summary>
        /// Uses the SPL options from the range provider, with the fixed 0 to 140 range as the
        /// default, which matches the stored SPL default.
        /// </summary>
        private IReportElementSettingsEditorDefinition GetSplRangeReportElementSetting(string settingKey)
        {
            var splRangeValues = GetValidRangeValues(RangeType.SplRange);

            var setting = _stringAsEnumSettingEditorFactory.CreateInstance();

            setting.Initialize(settingKey, Lang.SplRange_DisplayName(),
                Lang.SplRange_Description(), GetEnumSettingForRange(
                    0,
                    140), true, splRangeValues.ToArray());

            return setting;
        }

        /// <summary>
        /// Keeps the provider's order, and an empty option set yields an empty list.
        /// </summary>
        private List<EnumSettingValueVO> GetValidRangeValues(RangeType rangeType)
        {
            var ranges = _rangeProvider.GetRangeOptionsByRangeType(rangeType);

            return ConvertToEnumSettings(ranges);
        }

        /// <summary>
        /// Value and label are both the localized automatic text, and the attached range data has
        /// bounds of 0 and is flagged automatic, like the stored gain default.
        /// </summary>
        private EnumSettingValueVO GetDefaultGainRangeValue()
        {
            return new EnumSettingValueVO(GetRangeString(0, 0, true), GetRangeString(0, 0, true), GetDefaultRange(0, 0, true));
        }

        /// <summary>
        /// The isAutomatic flag only changes the two strings, while the attached range data
        /// receives just the bounds. For example, (0, 140) gives "0...140 dB" as both value and
        /// label.
        /// </summary>
        private EnumSettingValueVO GetEnumSettingForRange(int lower, int upper, bool isAutomatic = false)
        {
            var setting = new RangeData { HigherValue = upper, LowerValue = lower };

            return new EnumSettingValueVO(GetRangeString(lower, upper, isAutomatic), GetRangeString(lower, upper, isAutomatic), setting);
        }

        /// <summary>
        /// Maps each range to one choice, and unlike GetEnumSettingForRange it copies the
        /// IsAutomatic flag into the range data. Value and label are the same text, so two ranges
        /// that format alike give identical choices.
        /// </summary>
        private List<EnumSettingValueVO> ConvertToEnumSettings(IEnumerable<Range> ranges)
        {
            return ranges
                .Select(x => new EnumSettingValueVO(GetRangeString(x.LowerBound, x.UpperBound, x.IsAutomatic),
                    GetRangeString(x.LowerBound, x.UpperBound, x.IsAutomatic),
                    new RangeData { HigherValue = x.UpperBound, LowerValue = x.LowerBound, IsAutomatic = x.IsAutomatic }))
                .ToList();
        }


        /// <summary>
        /// Builds the range data stored as complex XML settings in GetDefaultSettings.
        /// </summary>
        private RangeData GetDefaultRange(int lower, int upper, bool isAutomatic = false)
        {
            return new RangeData { HigherValue = upper, LowerValue = lower, IsAutomatic = isAutomatic };
        }

        /// <summary>
        /// Automatic ranges ignore their bounds and all show the same localized word, so (0, 0,
        /// true) and (5, 90, true) produce the same label. Otherwise the bounds fill the dB format,
        /// for example "0...140 dB".
        /// </summary>
        private string GetRangeString(int lower, int higher, bool isAutomatic)
        {
            if (isAutomatic)
                return Lang.Automatic();

            return string.Format(RangeDispalyFormat, lower, higher);
        }

        /// <summary>
        /// Each method reads one entry from the resource table under the key that matches its own
        /// name, in the current UI culture, and throws InvalidOperationException when that entry is
        /// missing, instead of returning null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource manager returns null for an unknown key, which this check turns into an
            /// exception that names the key.
            /// </summary>
            public static string Automatic()
            {
                var val = _rm.GetString("Automatic");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "Automatic");
                }

                return val;
            }

            public static string SplRange_DisplayName()
            {
                var val = _rm.GetString("SplRange_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SplRange_DisplayName");
                }

                return val;
            }

            public static string SplRange_Description()
            {
                var val = _rm.GetString("SplRange_Description");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SplRange_Description");
                }

                return val;
            }

            public static string HlRange_DisplayName()
            {
                var val = _rm.GetString("HlRange_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "HlRange_DisplayName");
                }

                return val;
            }

            public static string HlRange_Description()
            {
                var val = _rm.GetString("HlRange_Description");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "HlRange_Description");
                }

                return val;
            }

            public static string GainRange_DisplayName()
            {
                var val = _rm.GetString("GainRange_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "GainRange_DisplayName");
                }

                return val;
            }

            public static string GainRange_Description()
            {
                var val = _rm.GetString("GainRange_Description");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "GainRange_Description");
                }

                return val;
            }

            /// <summary>
            /// Called while the base constructor arguments are built, so a missing entry here stops
            /// the provider from being constructed.
            /// </summary>
            public static string DisplayName()
            {
                var val = _rm.GetString("DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "DisplayName");
                }

                return val;
            }

            /// <summary>
            /// Also evaluated during construction, together with the description below, for the
            /// base class's show-only-if-content option.
            /// </summary>
            public static string ShowOnlyIfContent_DisplayName()
            {
                var val = _rm.GetString("ShowOnlyIfContent_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "ShowOnlyIfContent_DisplayName");
                }

                return val;
            }

            public static string ShowOnlyIfContent_Description()
            {
                var val = _rm.GetString("ShowOnlyIfContent_Description");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "ShowOnlyIfContent_Description");
                }

                return val;
            }

            public static string ShowOverlays_DisplayName()
            {
                var val = _rm.GetString("ShowOverlays_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "ShowOverlays_DisplayName");
                }

                return val;
            }

            public static string ShowOverlays_Description()
            {
                var val = _rm.GetString("ShowOverlays_Description");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "ShowOverlays_Description");
                }

                return val;
            }

            public static string ReferencedAudiogram_DisplayName()
            {
                var val = _rm.GetString("ReferencedAudiogram_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "ReferencedAudiogram_DisplayName");
                }

                return val;
            }

            public static string UnusableArea_DisplayName()
            {
                var val = _rm.GetString("UnusableArea_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "UnusableArea_DisplayName");
                }

                return val;
            }

            public static string Tinnitus_DisplayName()
            {
                var val = _rm.GetString("Tinnitus_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "Tinnitus_DisplayName");
                }

                return val;
            }

            public static string SpeechBanana_DisplayName()
            {
                var val = _rm.GetString("SpeechBanana_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SpeechBanana_DisplayName");
                }

                return val;
            }

            public static string Customized_DisplayName()
            {
                var val = _rm.GetString("Customized_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "Customized_DisplayName");
                }

                return val;
            }

            public static string PictureDisplayName()
            {
                var val = _rm.GetString("PictureDisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "PictureDisplayName");
                }

                return val;
            }

            public static string SpeechLetterDisplayName()
            {
                var val = _rm.GetString("SpeechLetterDisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SpeechLetterDisplayName");
                }

                return val;
            }

            /// <summary>
            /// Read on every call to RegisterSeveritySettingEditor, so the editor title follows the
            /// UI culture that is current at registration time.
            /// </summary>
            public static string SeverityDisplayName()
            {
                var val = _rm.GetString("SeverityDisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeverityDisplayName");
                }

                return val;
            }

            public static string SeveritySettingDescription()
            {
                var val = _rm.GetString("SeveritySettingDescription");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeveritySettingDescription");
                }

                return val;
            }

            public static string DefineSize()
            {
                var val = _rm.GetString("DefineSize");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "DefineSize");
                }

                return val;
            }

            public static string PictureSizeSettingDisplayName()
            {
                var val = _rm.GetString("PictureSizeSettingDisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "PictureSizeSettingDisplayName");
                }

                return val;
            }

            public static string SpeechLetterSizeSettingDisplayName()
            {
                var val = _rm.GetString("SpeechLetterSizeSettingDisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SpeechLetterSizeSettingDisplayName");
                }

                return val;
            }

            public static string SizeSettingDescription()
            {
                var val = _rm.GetString("SizeSettingDescription");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SizeSettingDescription");
                }

                return val;
            }

            /// <summary>
            /// The six severity labels are read only inside GetDefaultSettings, where they become
            /// the names stored in the default boundary table.
            /// </summary>
            public static string SeverityNormal()
            {
                var val = _rm.GetString("SeverityNormal");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeverityNormal");
                }

                return val;
            }

            public static string SeverityMild()
            {
                var val = _rm.GetString("SeverityMild");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeverityMild");
                }

                return val;
            }

            public static string SeverityModerate()
            {
                var val = _rm.GetString("SeverityModerate");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeverityModerate");
                }

                return val;
            }

            public static string SeverityModerateToSevere()
            {
                var val = _rm.GetString("SeverityModerateToSevere");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeverityModerateToSevere");
                }

                return val;
            }

            public static string SeveritySever()
            {
                var val = _rm.GetString("SeveritySever");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeveritySever");
                }

                return val;
            }

            public static string SeverityProfound()
            {
                var val = _rm.GetString("SeverityProfound");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "SeverityProfound");
                }

                return val;
            }

            public static string FittingModeDisplayName()
            {
                var val = _rm.GetString("FittingModeDisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "FittingModeDisplayName");
                }

                return val;
            }

            public static string FittingDescription()
            {
                var val = _rm.GetString("FittingDescription");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "FittingDescription");
                }

                return val;
            }

            /// <summary>
            /// Both fitting mode labels are read when the fitting mode editor is registered, but
            /// the stored values stay as the enum member names.
            /// </summary>
            public static string FittingModeRealEar()
            {
                var val = _rm.GetString("FittingModeRealEar");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "FittingModeRealEar");
                }

                return val;
            }

            public static string FittingModeCoupler()
            {
                var val = _rm.GetString("FittingModeCoupler");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "FittingModeCoupler");
                }

                return val;
            }

            /// <summary>
            /// Label for the X caption item, passed to the caption editor together with the Y item.
            /// </summary>
            public static string XAxisCaptionSetting_DisplayName()
            {
                var val = _rm.GetString("XAxisCaptionSetting_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "XAxisCaptionSetting_DisplayName");
                }

                return val;
            }

            public static string YAxisCaptionSetting_DisplayName()
            {
                var val = _rm.GetString("YAxisCaptionSetting_DisplayName");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "YAxisCaptionSetting_DisplayName");
                }

                return val;
            }

            public static string AxisCaption()
            {
                var val = _rm.GetString("AxisCaption");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "AxisCaption");
                }

                return val;
            }

            public static string AxisCaptionDescription()
            {
                var val = _rm.GetString("AxisCaptionDescription");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "AxisCaptionDescription");
                }

                return val;
            }

            /// <summary>
            /// Backs the Tag property, so every Tag read performs a resource lookup.
            /// </summary>
            public static string CategoryTag()
            {
                var val = _rm.GetString("CategoryTag");
                if (val == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + "CategoryTag");
                }

                return val;
            }

            /// <summary>
            /// Resource base name is the provider's full type name, resolved in the provider's own
            /// assembly, and the static initializer creates the manager before any Lang method
            /// reads from it.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(
                "IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionGraph.NoiseReductionGraphDefinitionProvider",
                typeof(NoiseReductionGraphDefinitionProvider).Assembly);
        }
    }
}
