/*
 * Defines the REAR graph report element: it reports the element's type string and version, creates
 * its view model through an injected factory, registers the settings editors for the element and
 * builds its default settings. Each editor is made the same way: a factory's CreateInstance, then
 * Initialize with a setting key and localized texts, then RegisterSettingsEditor with an integer.
 * The defaults are built by chaining setters onto the base class's GetRearElementDefaultSettings.
 * Editors and defaults refer to the same setting keys, so a renamed key must change in both
 * places. Every user-visible text comes from the nested Lang class, which throws when a resource
 * key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearGraph
{
    // Each attribute pairs a resource key with its English text, and the Lang methods at the end
    // of the class read their strings by these same keys, so adding a text needs both an attribute
    // here and a matching Lang method.
    [GenerateLangText("ShowSymbolOnTargetCurvesDisplayName", "Show symbol on Target Curves")]
    [GenerateLangText("ShowSymbolOnTargetCurvesDescription", "Show/hide symbol on Target Curves")]
    [GenerateLangText("RearGraph", "REAR Graph")]
    [GenerateLangText("RearGraphTag_PMM", "PMM")]
    [GenerateLangText("RearGraphGain", "Gain")]
    [GenerateLangText("RearGraphHL", "HL")]
    [GenerateLangText("RearGraphSPL", "SPL")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("Color_Reor", "REOR")]
    [GenerateLangText("Color_Reur", "REUR")]
    [GenerateLangText("Color_Recd", "RECD")]
    [GenerateLangText("ViewModeDisplayName", "View mode")]
    [GenerateLangText("ViewModeDescription", "Choose from which display mode graph should show data for.")]

    // Overlay Settings
    [GenerateLangText("ShowOverlays_DisplayName", "Show Overlays")]
    [GenerateLangText("ShowOverlays_Description", "Show Rear graph overlays")]
    [GenerateLangText("PicturesOverlay_DisplayName", "Pictures")]
    [GenerateLangText("SeverityOverlay_DisplayName", "Severity")]
    [GenerateLangText("UnusableAreaOverlay_DisplayName", "Unusable Area")]
    [GenerateLangText("SpeechBananaOverlay_DisplayName", "Speech Banana")]
    [GenerateLangText("SpeechLettersOverlay_DisplayName", "Speech Letter")]
    [GenerateLangText("CustomizedOverlay_DisplayName", "Customized")]
    [GenerateLangText("TinnitusOverlay_DisplayName", "Tinnitus")]
    [GenerateLangText("TargetCurveOverlay_DisplayName", "Target Curves")]
    [GenerateLangText("ReferencedAudiogramOverlay_DisplayName", "Referenced Audiogram")]
    [GenerateLangText("PercentileOverlay_DisplayName", "Percentile")]
    [GenerateLangText("PeakCurveOverlay_DisplayName", "Peak Curve")]
    [GenerateLangText("ReferenceCurveOverlay_DisplayName", "Input Curve")]
    [GenerateLangText("MeasuredUrUgOverlay_DisplayName", "Measured UR/UG")]
    [GenerateLangText("UsedUgOverlay_DisplayName", "Used UG")]
    [GenerateLangText("MeasuredOrOgOverlay_DisplayName", "Measured OR/OG")]
    [GenerateLangText("CompressionRatioOverlay_DisplayName", "Compression Ratio Resolution")]

    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [GenerateLangText("DefineSize", "Define Size")]
    [GenerateLangText("PictureSizeSettingDisplayName", "Pictures")]
    [GenerateLangText("LetterSizeSettingDisplayName", "Speech Letters")]
    [GenerateLangText("SizeSettingDescription", "Define the sizes of picture, symbol & letters overlay(s) displayed in tone graph.")]
    [GenerateLangText("SeveritySettingDescription", "Show severity in REAR graph")] 
    [GenerateLangText("SeverityNormal", "Normal")]
    [GenerateLangText("SeverityMild", "Mild")]
    [GenerateLangText("SeverityModerate", "Moderate")]
    [GenerateLangText("SeverityModerateToSevere", "Moderate-to-Severe")]
    [GenerateLangText("SeveritySever", "Sever")]
    [GenerateLangText("SeverityProfound", "Profound")]

    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis")]
    // ReSharper disable InconsistentNaming
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class RearGraphDefinitionProvider  : RearElementDefinitionProviderBase
    {
        /// <summary>
        /// Returned by ElementVersion and passed with ElementType into
        /// GetRearElementDefaultSettings, so the default settings carry this version.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Identifies this element kind; it reaches the stored defaults through ElementType in
        /// GetDefaultSettings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearGraph";
        /// <summary>
        /// Produces the view model that CreateElement hands back as the report element.
        /// </summary>
        private readonly IObjectFactory<IRearGraphViewModel> _factory;
        /// <summary>
        /// Supplies the shared editors for scale, curve style, compression ratio and the three
        /// value ranges, plus the range strings written into the defaults.
        /// </summary>
        private readonly IRearReportElementSettingsProvider _settingsProvider;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private IObjectFactory<IDoubleSettingEditorDefinition> _doubleSettingDefinitionFactory;
        private IObjectFactory<ISeveritySettingsEditorDefinition> _severitySettingEditor;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingFactory;
        /// <summary>
        /// The color editors and GetDefaultSettings both use these two constants, so the editor's
        /// default color and the stored default stay the same.
        /// </summary>
        private const string REORCOLOR = "#FFFF1493";
        private const string REURCOLOR = "#FF000000";

        // ReSharper restore InconsistentNaming
        private readonly EnumResourceProvider<GraphViewMode> _targetTypeResourceProvider = new EnumResourceProvider<GraphViewMode>(typeof(RearGraphResources));

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        /// <summary>
        /// The bool, color and enum factories also go to the base class together with the localized
        /// title and the show-only texts. The base may register its own editors with them in
        /// base.RegisterSettingsEditors. The string factory parameter is accepted but is not stored
        /// here.
        /// </summary>
        public RearGraphDefinitionProvider(IObjectFactory<IRearGraphViewModel> factory,
                                           IRearReportElementSettingsProvider rearReportElementSettingsProvider,
                                           IObjectFactory<IStringSettingEditorDefinition> stringSettingFactory,
                                           IObjectFactory<IBoolSettingEditorDefinition> boolSettingFactory,
                                           IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
                                           IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
                                           IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingDefinitionFactory,
                                           IObjectFactory<ISeveritySettingsEditorDefinition> severitySettingEditor,
                                           IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory)
            : base(Lang.RearGraph(), boolSettingFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription(), colorSettingEditorDefinitionFactory,
                enumSettingDefinitionFactory)
        {
            _factory = factory;
            _settingsProvider = rearReportElementSettingsProvider;
            _boolSettingEditorDefinitionFactory = boolSettingFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _doubleSettingDefinitionFactory = doubleSettingDefinitionFactory;
            _severitySettingEditor = severitySettingEditor;
            _translatableSettingFactory = translatableSettingFactory;
        }

        /// <summary>
        /// Accepts every definition unchanged; it returns true without reading the definition or
        /// touching the settings updater.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Asks the view-model factory for an instance on each call, so every created element is
        /// whatever that factory returns for a fresh request.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Registers every editor for the graph. Each editor gets an integer alongside it. Across
        /// this method and its helpers, the values 0 through 17 each appear exactly once, and the
        /// call order differs from those numbers. A new editor therefore needs its own integer that
        /// fits into that sequence.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class's editors are registered first, before the graph-specific ones below.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            RegisterEarStateSettingEditor(editorDefinitionRegistrator, 0);
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator, 2); //the fitting mode has always to be registered for the real ear graphs
            // The integer handed to each helper is the one it registers with. The REOR and REUR
            // color helpers instead fix their own values (11 and 12) inside.
            RegisterCurveColorSettingEditor(editorDefinitionRegistrator, 9);
            RegisterCurveVisibilitySettingEditor(editorDefinitionRegistrator, 10);        
            RegisterReorCurveColorSettingEditor(editorDefinitionRegistrator);
            RegisterReurCurveColorSettingEditor(editorDefinitionRegistrator);
            RegisterOverlaysSettingEditor(editorDefinitionRegistrator);
            RegisterSizeSettingEditor(editorDefinitionRegistrator);
            RegisterSeveritySettingEditor(editorDefinitionRegistrator);

            // The key "RearGraphViewMode" matches the string default written in
            // GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(GetViewModeReportElementSetting("RearGraphViewMode"), 1);
            // Each setting-provider editor below is keyed the same way as the string default of
            // the same name in GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetScaleReportElementSetting("RearGraphScale"), 3);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetCurveStyleReportElementSetting("RearGraphCurveStyle"), 8);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetCompressionRatioSetting("RearGraphCompressionRatio"), 7);

            // The two caption items start empty, matching the empty translatable defaults for
            // "GraphYAxisCaption" and "GraphXAxisCaption".
            var axisEditor = new SettingEditorItem<string>("GraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), string.Empty);
            var xAxisCaptionSettingEditor = new SettingEditorItem<string>("GraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), string.Empty);
            // Both axis captions share one translatable editor, with the X item listed before the
            // Y item.
            var translatableSettingDefinition = _translatableSettingFactory.CreateInstance();
            translatableSettingDefinition.Initialize(
                Lang.AxisCaption(),
                Lang.AxisCaptionDescription(),
                new[]
                {
                    xAxisCaptionSettingEditor,
                    axisEditor
                });
            editorDefinitionRegistrator.RegisterSettingsEditor(translatableSettingDefinition, 17);

            // These three range editors use the same keys that GetDefaultSettings fills twice,
            // once as a range string and once as XML range data.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetGainRangeReportElementSetting("RearGraphGainRange"), 6);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetHlRangeReportElementSetting("RearGraphHlRange"), 5);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetSplRangeReportElementSetting("RearGraphSplRange"), 4);

            // The default true passed here agrees with the true stored for
            // "RearGraphShowSymbolOnTargetCurves" in GetDefaultSettings.
            var symbolEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            symbolEditor.Initialize("RearGraphShowSymbolOnTargetCurves", Lang.ShowSymbolOnTargetCurvesDisplayName(), Lang.ShowSymbolOnTargetCurvesDescription(), true, true);
            editorDefinitionRegistrator.RegisterSettingsEditor(symbolEditor, 13);
        }

        /// <summary>
        /// Builds the view-mode drop-down: the choices from GetValidViewModeValues, and a default
        /// value from GetDefaultViewModeValue. Public, and used by RegisterSettingsEditors with the
        /// key "RearGraphViewMode".
        /// </summary>
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            var validValues = GetValidViewModeValues();

            // A new editor instance is requested per call, so repeated calls never share one
            // definition object.
            IStringAsEnumSettingEditorDefinition editor = _enumSettingDefinitionFactory.CreateInstance();
            editor.Initialize(settingKey,
                              Lang.ViewModeDisplayName(),
                              Lang.ViewModeDescription(),
                              GetDefaultViewModeValue(),
                              false, validValues.ToArray());
            return editor;
        }

        /// <summary>
        /// Lists the five selectable modes. Each choice stores the enum member's name as its value
        /// and shows the localized name that _targetTypeResourceProvider looks up in
        /// RearGraphResources. For example, RealEarGain is stored as "RealEarGain" but shown with
        /// its resource text. A new mode needs both an entry here and a resource string.
        /// </summary>
        private List<EnumSettingValueVO> GetValidViewModeValues()
        {
            return new List<EnumSettingValueVO>
                {
                    new EnumSettingValueVO(GraphViewMode.RealEarResponse.ToString(), _targetTypeResourceProvider.GetString(GraphViewMode.RealEarResponse)),
                    new EnumSettingValueVO(GraphViewMode.RealEarGain.ToString(), _targetTypeResourceProvider.GetString(GraphViewMode.RealEarGain)),
                    new EnumSettingValueVO(GraphViewMode.RealEarInsertionGain.ToString(), _targetTypeResourceProvider.GetString(GraphViewMode.RealEarInsertionGain)),
                    new EnumSettingValueVO(GraphViewMode.CouplerResponse.ToString(), _targetTypeResourceProvider.GetString(GraphViewMode.CouplerResponse)),
                    new EnumSettingValueVO(GraphViewMode.CouplerGain.ToString(), _targetTypeResourceProvider.GetString(GraphViewMode.CouplerGain))
                };
        }

        /// <summary>
        /// The shown text is the localized name of GraphViewMode.RealEarResponse, while the value
        /// is the name of ViewModes.ByStateRealEar.
        /// </summary>
        private EnumSettingValueVO GetDefaultViewModeValue()
        {
            return new EnumSettingValueVO(ViewModes.ByStateRealEar.ToString(), _targetTypeResourceProvider.GetString(GraphViewMode.RealEarResponse));
        }

        /// <summary>
        /// Groups the picture and speech-letter sizes into one double editor. Each item is built
        /// with a key, a localized label, a default of 10 and the bounds 5 and 50. The default of
        /// 10 is the same one GetDefaultSettings stores for "AxisPicturesSize" and
        /// "SpeechLettersSize".
        /// </summary>
        private void RegisterSizeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var picturesSetting = new SettingEditorItem<double>("AxisPicturesSize", Lang.PictureSizeSettingDisplayName(), 10, false, 5, 50);
            var speechLettersSetting = new SettingEditorItem<double>("SpeechLettersSize", Lang.LetterSizeSettingDisplayName(), 10, false, 5, 50);

            var doubleDefinition = _doubleSettingDefinitionFactory.CreateInstance();
            doubleDefinition.Initialize(Lang.DefineSize(), Lang.SizeSettingDescription(),
                                        picturesSetting,
                                        speechLettersSetting);

            // Registered with 16, next to the overlay editor at 15 and the caption editor at 17.
            editorDefinitionRegistrator.RegisterSettingsEditor(doubleDefinition, 16);
        }
        /// <summary>
        /// Puts fifteen overlay switches under a single bool editor, each built with a key, a
        /// localized label and two flags. The keys are shared with the bool defaults in
        /// GetDefaultSettings, where some start with a different value from the first flag given
        /// here.
        /// </summary>
        private void RegisterOverlaysSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var overlaysDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            overlaysDefinition.Initialize(Lang.ShowOverlays_DisplayName(), Lang.ShowOverlays_Description(),
                new SettingEditorItem<bool>("ShowPicturesSettingKey", Lang.PicturesOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowUnusableAreaOverlayKey", Lang.UnusableAreaOverlay_DisplayName(), false, true),
                new SettingEditorItem<bool>("ShowSpeechBananaOverlayKey", Lang.SpeechBananaOverlay_DisplayName(), false, true),
                new SettingEditorItem<bool>("ShowSpeechLettersSettingKey", Lang.SpeechLettersOverlay_DisplayName(), false, true),
                new SettingEditorItem<bool>("ShowCustomizedOverlayKey", Lang.CustomizedOverlay_DisplayName(), false, true),
                new SettingEditorItem<bool>("ShowTinnitusOverlayKey", Lang.TinnitusOverlay_DisplayName(), false, true),
                new SettingEditorItem<bool>("ShowTargetCurvesOverlayKey", Lang.TargetCurveOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowReferencedAudiogramOverlayKey", Lang.ReferencedAudiogramOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowPercentileSettingKey", Lang.PercentileOverlay_DisplayName(), false, true),
                new SettingEditorItem<bool>("ShowPeakCurveSettingKey", Lang.PeakCurveOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowReferenceCurveSettingKey", Lang.ReferenceCurveOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowMeasuredURUGOverlayKey", Lang.MeasuredUrUgOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowUsedUGOverlayKey", Lang.UsedUgOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowMeasuredOROGOverlayKey", Lang.MeasuredOrOgOverlay_DisplayName(), true, true),
                new SettingEditorItem<bool>("ShowCompressionRatioOverlaySettingKey", Lang.CompressionRatioOverlay_DisplayName(), false, true));
            editorDefinitionRegistrator.RegisterSettingsEditor(overlaysDefinition, 15);
        }

        /// <summary>
        /// Builds the REUR color picker on key "ReurColor", with REURCOLOR as its default. It
        /// registers with the fixed value 12 rather than taking one from the caller.
        /// </summary>
        private void RegisterReurCurveColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var colorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            colorDefinition.Initialize("ReurColor", Lang.Color_Reur(),
                                       Lang.CurveColor_Description(),
                                       REURCOLOR, true);

            editorDefinitionRegistrator.RegisterSettingsEditor(colorDefinition, 12);
        }

        /// <summary>
        /// Same shape as the REUR helper, but for key "ReorColor" with REORCOLOR as its default and
        /// the fixed value 11.
        /// </summary>
        private void RegisterReorCurveColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var colorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            colorDefinition.Initialize("ReorColor", Lang.Color_Reor(),
                                       Lang.CurveColor_Description(),
                                       REORCOLOR, true);

            editorDefinitionRegistrator.RegisterSettingsEditor(colorDefinition, 11);
        }

        /// <summary>
        /// One severity editor links two settings. "SeveritySettingKey" holds the boundary list
        /// that GetDefaultSettings writes as XML. "ShowSeveritySettingKey" holds the on/off flag,
        /// which defaults to false there.
        /// </summary>
        private void RegisterSeveritySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var severityDefinition = _severitySettingEditor.CreateInstance();
            severityDefinition.Initialize("SeveritySettingKey", "ShowSeveritySettingKey", Lang.SeverityOverlay_DisplayName(), Lang.SeveritySettingDescription());
            editorDefinitionRegistrator.RegisterSettingsEditor(severityDefinition, 14);
        }

        /// <summary>
        /// The element's definition is its default settings, rebuilt on every call.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Starts from the base REAR defaults for this type and version, then chains one setter per
        /// key. Each range key gets two forms: a string from the settings provider and XML
        /// RangeData from GetDefaultRange. Both are built from the same bounds, for example 0 to
        /// 140 for SPL, so a changed range must be edited in both places.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The six severity bands are contiguous: each band's upper bound is the next band's
            // lower bound (-10–25, 25–40, 40–56, 56–70, 70–90, 90–200), and their fourth arguments
            // run 1 through 6. The Mild band alone passes the extra arguments false and 5. The
            // Profound band alone passes true.
            return GetRearElementDefaultSettings(ElementType, ElementVersion)
                .SetStringSetting("RearGraphScale", Scale.Auto.ToString())
                .SetStringSetting("RearGraphViewMode", GraphViewMode.RealEarResponse.ToString())
                .SetStringSetting("RearGraphCurveStyle", CurveStyle.Line.ToString())
                .SetStringSetting("RearGraphCompressionRatio", CompressionRatioResolution.Measured.ToString())
                .SetStringSetting("RearGraphGainRange", _settingsProvider.GetRangeString(0, 0, true))
                .SetStringSetting("RearGraphHlRange", _settingsProvider.GetRangeString(-10, 120, false))
                .SetStringSetting("RearGraphSplRange", _settingsProvider.GetRangeString(0, 140, false))
                .SetColorSetting("ReorColor", REORCOLOR)
                .SetColorSetting("ReurColor", REURCOLOR)
                .SetBooleanSetting("ShowPeakCurveSettingKey", false)
                .SetBooleanSetting("ShowReferenceCurveSettingKey", false)
                .SetBooleanSetting("ShowCompressionRatioOverlaySettingKey", false)
                .SetBooleanSetting("ShowPercentileSettingKey", false)
                .SetBooleanSetting("ShowMeasuredURUGOverlayKey", false)
                .SetBooleanSetting("ShowMeasuredOROGOverlayKey", false)
                .SetBooleanSetting("ShowTargetCurvesOverlayKey", true)
                .SetBooleanSetting("ShowReferencedAudiogramOverlayKey", false)
                .SetBooleanSetting("RearGraphShowSymbolOnTargetCurves", true)
                .SetBooleanSetting("ShowUnusableAreaOverlayKey", false)
                .SetBooleanSetting("ShowSpeechBananaOverlayKey", false)
                .SetBooleanSetting("ShowCustomizedOverlayKey", false)
                .SetBooleanSetting("ShowUsedUGOverlayKey", false)
                .SetBooleanSetting("ShowSeveritySettingKey", false)
                .SetDoubleSetting("AxisPicturesSize", 10)
                .SetDoubleSetting("SpeechLettersSize", 10)
                .SetTranslatableSetting("GraphYAxisCaption", string.Empty)
                .SetTranslatableSetting("GraphXAxisCaption", string.Empty)
                .SetComplexXmlSetting("RearGraphGainRange", GetDefaultRange(0, 0, true))
                .SetComplexXmlSetting("RearGraphHlRange", GetDefaultRange(-10, 120))
                .SetComplexXmlSetting("RearGraphSplRange", GetDefaultRange(0, 140))
                .SetComplexXmlSetting("SeveritySettingKey", new[]
                {
                    new SeverityOverlayBoundary(Lang.SeverityNormal(), -10, 25, 1),
                    new SeverityOverlayBoundary(Lang.SeverityMild(), 25, 40, 2, false, 5),
                    new SeverityOverlayBoundary(Lang.SeverityModerate(), 40, 56, 3),
                    new SeverityOverlayBoundary(Lang.SeverityModerateToSevere(), 56, 70, 4),
                    new SeverityOverlayBoundary(Lang.SeveritySever(), 70, 90, 5),
                    new SeverityOverlayBoundary(Lang.SeverityProfound(), 90, 200, 6, true)
                });
        }

        /// <summary>
        /// Wraps a pair of bounds as RangeData. For example, GetDefaultRange(-10, 120) gives
        /// LowerValue -10, HigherValue 120 and IsAutomatic false. The gain range passes 0, 0 and
        /// true, so its bounds are both zero with the automatic flag set.
        /// </summary>
        private RangeData GetDefaultRange(int lower, int upper, bool isAutomatic = false)
        {
            return new RangeData
            {
                HigherValue = upper,
                LowerValue = lower,
                IsAutomatic = isAutomatic
            };
        }

        /// <summary>
        /// A fixed key for this element; it is the same for every instance.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        /// <summary>
        /// The tag text is looked up on every read, so it follows the current resource culture.
        /// </summary>
        public override string Tag
        {
            get { return Lang.RearGraphTag_PMM(); }
        }

        /// <summary>
        /// Resolves every user-visible string of this provider from the assembly's resources, one
        /// method per key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name equals this class's full name, so the resources must be embedded under
            /// that name in the same assembly as RearGraphDefinitionProvider.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearGraph.RearGraphDefinitionProvider", typeof(RearGraphDefinitionProvider).Assembly);

            /// <summary>
            /// Each accessor below passes its own name as the key to GetString, so a resource key
            /// must match the method name exactly.
            /// </summary>
            public static string ShowSymbolOnTargetCurvesDisplayName() { return GetString("ShowSymbolOnTargetCurvesDisplayName"); }
            public static string ShowSymbolOnTargetCurvesDescription() { return GetString("ShowSymbolOnTargetCurvesDescription"); }
            public static string RearGraph() { return GetString("RearGraph"); }
            public static string RearGraphTag_PMM() { return GetString("RearGraphTag_PMM"); }
            public static string RearGraphGain() { return GetString("RearGraphGain"); }
            public static string RearGraphHL() { return GetString("RearGraphHL"); }
            public static string RearGraphSPL() { return GetString("RearGraphSPL"); }
            public static string CurveColor_Description() { return GetString("CurveColor_Description"); }
            public static string Color_Reor() { return GetString("Color_Reor"); }
            public static string Color_Reur() { return GetString("Color_Reur"); }
            public static string Color_Recd() { return GetString("Color_Recd"); }
            public static string ViewModeDisplayName() { return GetString("ViewModeDisplayName"); }
            public static string ViewModeDescription() { return GetString("ViewModeDescription"); }
            public static string ShowOverlays_DisplayName() { return GetString("ShowOverlays_DisplayName"); }
            public static string ShowOverlays_Description() { return GetString("ShowOverlays_Description"); }
            public static string PicturesOverlay_DisplayName() { return GetString("PicturesOverlay_DisplayName"); }
            public static string SeverityOverlay_DisplayName() { return GetString("SeverityOverlay_DisplayName"); }
            public static string UnusableAreaOverlay_DisplayName() { return GetString("UnusableAreaOverlay_DisplayName"); }
            public static string SpeechBananaOverlay_DisplayName() { return GetString("SpeechBananaOverlay_DisplayName"); }
            public static string SpeechLettersOverlay_DisplayName() { return GetString("SpeechLettersOverlay_DisplayName"); }
            public static string CustomizedOverlay_DisplayName() { return GetString("CustomizedOverlay_DisplayName"); }
            public static string TinnitusOverlay_DisplayName() { return GetString("TinnitusOverlay_DisplayName"); }
            public static string TargetCurveOverlay_DisplayName() { return GetString("TargetCurveOverlay_DisplayName"); }
            public static string ReferencedAudiogramOverlay_DisplayName() { return GetString("ReferencedAudiogramOverlay_DisplayName"); }
            public static string PercentileOverlay_DisplayName() { return GetString("PercentileOverlay_DisplayName"); }
            public static string PeakCurveOverlay_DisplayName() { return GetString("PeakCurveOverlay_DisplayName"); }
            public static string ReferenceCurveOverlay_DisplayName() { return GetString("ReferenceCurveOverlay_DisplayName"); }
            public static string MeasuredUrUgOverlay_DisplayName() { return GetString("MeasuredUrUgOverlay_DisplayName"); }
            public static string UsedUgOverlay_DisplayName() { return GetString("UsedUgOverlay_DisplayName"); }
            public static string MeasuredOrOgOverlay_DisplayName() { return GetString("MeasuredOrOgOverlay_DisplayName"); }
            public static string CompressionRatioOverlay_DisplayName() { return GetString("CompressionRatioOverlay_DisplayName"); }
            public static string ShowOnlyDisplayName() { return GetString("ShowOnlyDisplayName"); }
            public static string ShowOnlyDescription() { return GetString("ShowOnlyDescription"); }
            public static string DefineSize() { return GetString("DefineSize"); }
            public static string PictureSizeSettingDisplayName() { return GetString("PictureSizeSettingDisplayName"); }
            public static string LetterSizeSettingDisplayName() { return GetString("LetterSizeSettingDisplayName"); }
            public static string SizeSettingDescription() { return GetString("SizeSettingDescription"); }
            public static string SeveritySettingDescription() { return GetString("SeveritySettingDescription"); }
            public static string SeverityNormal() { return GetString("SeverityNormal"); }
            public static string SeverityMild() { return GetString("SeverityMild"); }
            public static string SeverityModerate() { return GetString("SeverityModerate"); }
            public static string SeverityModerateToSevere() { return GetString("SeverityModerateToSevere"); }
            public static string SeveritySever() { return GetString("SeveritySever"); }
            public static string SeverityProfound() { return GetString("SeverityProfound"); }
            public static string XAxisCaptionSetting_DisplayName() { return GetString("XAxisCaptionSetting_DisplayName"); }
            public static string YAxisCaptionSetting_DisplayName() { return GetString("YAxisCaptionSetting_DisplayName"); }
            public static string AxisCaption() { return GetString("AxisCaption"); }
            public static string AxisCaptionDescription() { return GetString("AxisCaptionDescription"); }

            /// <summary>
            /// Turns a missing text into an exception instead of returning null. A typo in a key
            /// therefore fails when the text is first requested, for example while building editors
            /// or defaults, rather than showing a blank label.
            /// </summary>
            private static string GetString(string key)
            {
                var value = _rm.GetString(key);
                // The ResourceManager lookup returns null when it finds no resource for the key,
                // and that is the case caught here.
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return value;
            }
        }
    }
}
