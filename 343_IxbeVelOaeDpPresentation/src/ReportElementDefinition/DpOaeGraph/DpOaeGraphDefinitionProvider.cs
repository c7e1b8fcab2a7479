/*
 * Describes the "DP-OAE Graph" report element to the report builder: its type, version, tag,
 * default settings and the settings editors shown for it. The report builder calls
 * GetElementDefinitions for a fresh set of defaults, RegisterSettingsEditors for the editors, and
 * CreateElement for a view model from the injected factory. Defaults and editors refer to the same
 * setting keys, so a value set in one place is read back by the matching editor. The default
 * normative data comes from the first option of the normative data provider when one exists. All
 * captions and labels are read through the nested Lang class from a resource manager, which throws
 * when a key is missing.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpPresentation.Interface;
using IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpOaeGraph
{
    // Each attribute pairs a resource key with its English text; the nested Lang class reads these
    // same keys, so renaming a key here without changing the matching Lang accessor makes that
    // accessor throw InvalidOperationException at run time.
    [GenerateLangText("DpOaeGraph", "DP-OAE Graph")]
    [GenerateLangText("DpOaeGraphTag_OAE", "Otoacoustic Emission")]
    
    [GenerateLangText("DefaultYAxisCaption", "")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]

    [GenerateLangText("DefaultXAxisCaption", "DP-gram")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]

    [GenerateLangText("OverlaySelection_DisplayName", "Overlay Selection")]
    [GenerateLangText("OverlaySelection_Description", "Define the overlays that will be displayed on the graph.")]
    [GenerateLangText("OverlaySelection_NormativeData", "Normative Data")]
    [GenerateLangText("OverlaySelection_L1L2", "L1/L2")]
    [GenerateLangText("OverlaySelection_NoiseFloor", "Noise Floor")]
    [GenerateLangText("OverlaySelection_OneStdDeviation", "One Standard Deviation")]
    [GenerateLangText("OverlaySelection_TwoStdDeviation", "Two Standard Deviation")]
    [GenerateLangText("OverlaySelection_InternalNoiseLevel", "Internal noise level")]
    [GenerateLangText("OverlaySelection_HistoricData", "Compare Data")]

    [GenerateLangText("CurveColor_DisplayName", "Curve Color")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]

    [GenerateLangText("CurveVisibility_DisplayName", "Ear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]

    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription",
        "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the colors that are used for curves")]

    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]


    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class DpOaeGraphDefinitionProvider : ElementDefinitionProviderBase, IReportElementDefinitionProvider
    {
        // Written into every default settings object together with ELEMENT_TYPE, so the pair
        // identifies which element and which settings layout a stored setting belongs to.
        private const int ELEMENT_VERSION = 1;
        // Returned by ElementType and passed into the ReportElementSettingsVO built by
        // GetDefaultSettings; it equals the namespace of this class written out as a literal, so
        // moving the class does not change it.
        private const string ELEMENT_TYPE = "IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpOaeGraph";

        // Produces a new graph view model on each CreateElement call.
        private readonly IObjectFactory<IDpOaeGraphViewModel> _factory;
        // Supplies the ready-made editors for view mode, plot position, normative data selection
        // and displayed DP, each bound to the key string passed in.
        private readonly IDpOaeReportElementSettingsProvider _settingsProvider;
        // Creates the single editor that holds both axis captions.
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        // Used twice in RegisterSettingsEditors, once for the overlay checkboxes and once for the
        // curve visibility checkboxes, and also handed to the base constructor.
        private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        // Read only while building defaults, so each GetElementDefinitions call sees the
        // provider's current option list.
        private INormativeDataProvider _normativeDataProvider;

        // Localized through Lang, so a missing "DpOaeGraphTag_OAE" resource makes this getter
        // throw instead of returning null.
        public override string Tag
        {
            get { return Lang.DpOaeGraphTag_OAE(); }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        // A fixed key string handed to the base class; the constructor also gives the base the
        // show-only-if-content labels and the bool editor factory.
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        // The base receives the localized element name plus the bool editor factory and the
        // show-only texts; any of these Lang calls throws if its resource is missing, which then
        // fails construction.
        public DpOaeGraphDefinitionProvider(
            IObjectFactory<IDpOaeGraphViewModel> factory,
            IDpOaeReportElementSettingsProvider dpOaeReportElementSettingsProvider,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
            INormativeDataProvider normativeDataProvider)
        : base(
            Lang.DpOaeGraph(),
            boolSettingEditorDefinitionFactory,
            Lang.ShowOnlyDisplayName(),
            Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _settingsProvider = dpOaeReportElementSettingsProvider;
            _translatableEditorDefinitionFactory = translatableSettingFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            _normativeDataProvider = normativeDataProvider;
        }

        // Returns a new settings object on each call, rebuilt from GetDefaultSettings, so changes
        // to the returned object do not affect later calls.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // Creates one view model through the factory; nothing from the settings is applied here.
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        // Returns true in every case and reads neither argument, so element creation is never
        // blocked by this provider.
        public override bool PrepareCreateElement(ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            // We don't care about MultiReportElements that might be created from Saved Configurations with the Factory
            return true;
        }

        // Each editor is registered with an int taken from SettingsOrder; that int, not the order
        // of the calls below, is the editor's position value, for example the axis caption editor
        // is registered second but carries 7.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Lets the base register its own editors, such as the one built from the show-only
            // labels and bool factory passed in the constructor, before this element's editors are
            // added.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The key "DpOaeGraphViewMode" must match the one written in GetDefaultSettings, where
            // it defaults to the GeneralView value as a string.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetViewModeReportElementSetting("DpOaeGraphViewMode"), (int)SettingsOrder.Ear);

            // Both items default to the localized captions that GetDefaultSettings also writes
            // under the same keys; the caption description says an empty caption removes it, and
            // the Y default resource is empty text.
            var dpOaeGraphYAxisCaption = new SettingEditorItem<string>("DpOaeGraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), Lang.DefaultYAxisCaption());
            var dpOaeGraphXAxisCaption = new SettingEditorItem<string>("DpOaeGraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), Lang.DefaultXAxisCaption());
            // A fresh editor instance is created per registration, then initialized with the
            // title, description and the X item before the Y item.
            var translatableEditor = _translatableEditorDefinitionFactory.CreateInstance();
            translatableEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), dpOaeGraphXAxisCaption, dpOaeGraphYAxisCaption);
            editorDefinitionRegistrator.RegisterSettingsEditor(translatableEditor, (int)SettingsOrder.AxisCaption);

            // These three editors come prebuilt from the settings provider; their keys match the
            // string settings in GetDefaultSettings, where DisplayedDp defaults to Both and
            // DpPlotPosition to Bottom.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetDpPlotPositionElementSetting("DpPlotPosition"), (int)SettingsOrder.DpPlotPosition);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetNormativeDataSelectionElementSetting("NormativeDataSelection"), (int)SettingsOrder.NormativeDataSelection);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetDisplayedDpElementSetting("DisplayedDp"), (int)SettingsOrder.DisplayedDp);

            // Overlay items: the third argument is the default and must agree with
            // GetDefaultSettings, where normative data, L1/L2 and noise floor are true and the
            // remaining four are false.
            var dpOaeNormativeDataOverlay = new SettingEditorItem<bool>("DpOaeNormativeDataOverlay", Lang.OverlaySelection_NormativeData(), true, true);
            var dpOaeL1L2Overlay = new SettingEditorItem<bool>("DpOaeL1L2Overlay", Lang.OverlaySelection_L1L2(), true, true);
            // The key spelling "DpOaeNOiseFloorOverlay" with a capital O is also used in
            // GetDefaultSettings; both places must change together or the default will not match
            // the editor.
            var dpOaeNOiseFloorOverlay = new SettingEditorItem<bool>("DpOaeNOiseFloorOverlay", Lang.OverlaySelection_NoiseFloor(), true, true);
            var dpOaeOneStandardDeviationOverlay = new SettingEditorItem<bool>("DpOaeOneStandardDeviationOverlay", Lang.OverlaySelection_OneStdDeviation(), false, true);
            var dpOaeTwoStandardDeviationOverlay = new SettingEditorItem<bool>("DpOaeTwoStandardDeviationOverlay", Lang.OverlaySelection_TwoStdDeviation(), false, true);
            var dpOaeInternalNoiseLevelOverlay = new SettingEditorItem<bool>("DpOaeInternalNoiseLevelOverlay", Lang.OverlaySelection_InternalNoiseLevel(), false, true);
            var dpOaeShowHistoricDataOverlay = new SettingEditorItem<bool>("DpOaeShowHistoricDataOverlay", Lang.OverlaySelection_HistoricData(), false, true);
            // The seven overlay items are grouped into one bool editor, in the order given to
            // Initialize.
            var overlaySelection = _boolSettingEditorDefinitionFactory.CreateInstance();
            overlaySelection.Initialize(Lang.OverlaySelection_DisplayName(), Lang.OverlaySelection_Description(), dpOaeNormativeDataOverlay, dpOaeL1L2Overlay, dpOaeNOiseFloorOverlay, dpOaeOneStandardDeviationOverlay, dpOaeTwoStandardDeviationOverlay, dpOaeInternalNoiseLevelOverlay, dpOaeShowHistoricDataOverlay);
            editorDefinitionRegistrator.RegisterSettingsEditor(overlaySelection, (int)SettingsOrder.OverlaySelection);

            // Colors
            SettingEditorItem<string> curveColorItem1 = new SettingEditorItem<string>("DpOaeCurve1Color", Lang.Curve1_DisplayName(), "#9400D3", true);
            // Each default hex color here is repeated under the same key in GetDefaultSettings;
            // changing one place and not the other gives the editor and the stored defaults
            // different colors.
            SettingEditorItem<string> curveColorItem2 = new SettingEditorItem<string>("DpOaeCurve2Color", Lang.Curve2_DisplayName(), "#FF8C00", true);
            SettingEditorItem<string> curveColorItem3 = new SettingEditorItem<string>("DpOaeCurve3Color", Lang.Curve3_DisplayName(), "#87CEFA", true);
            SettingEditorItem<string> curveColorItem4 = new SettingEditorItem<string>("DpOaeCurve4Color", Lang.Curve4_DisplayName(), "#008000", true);
            SettingEditorItem<string> curveColorItem5 = new SettingEditorItem<string>("DpOaeCurve5Color", Lang.Curve5_DisplayName(), "#FF69B4", true);
            SettingEditorItem<string> curveColorItem6 = new SettingEditorItem<string>("DpOaeCurve6Color", Lang.Curve6_DisplayName(), "#FFFF00", true);

            // All six curve color items go into one color editor, in order from curve 1 to curve
            // 6.
            var curveColorsDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            curveColorsDefinition.Initialize(
                Lang.CurveColor_DisplayName(),
                Lang.CurveColor_Description(),
                curveColorItem1,
                curveColorItem2,
                curveColorItem3,
                curveColorItem4,
                curveColorItem5,
                curveColorItem6);
            editorDefinitionRegistrator.RegisterSettingsEditor(curveColorsDefinition, (int)SettingsOrder.CurveColor);

            // Visibility
            SettingEditorItem<bool> curveVisibilityItem1 = new SettingEditorItem<bool>("Curve1Visibility", Lang.Curve1_DisplayName(), true, true);
            SettingEditorItem<bool> curveVisibilityItem2 = new SettingEditorItem<bool>("Curve2Visibility", Lang.Curve2_DisplayName(), true, true);
            SettingEditorItem<bool> curveVisibilityItem3 = new SettingEditorItem<bool>("Curve3Visibility", Lang.Curve3_DisplayName(), true, true);
            SettingEditorItem<bool> curveVisibilityItem4 = new SettingEditorItem<bool>("Curve4Visibility", Lang.Curve4_DisplayName(), true, true);
            SettingEditorItem<bool> curveVisibilityItem5 = new SettingEditorItem<bool>("Curve5Visibility", Lang.Curve5_DisplayName(), true, true);
            SettingEditorItem<bool> curveVisibilityItem6 = new SettingEditorItem<bool>("Curve6Visibility", Lang.Curve6_DisplayName(), true, true);

            // A second, separate bool editor instance from the same factory holds the six
            // visibility items, all defaulting to true as in GetDefaultSettings.
            var curveVisibilityDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            curveVisibilityDefinition.Initialize(
                Lang.CurveVisibility_DisplayName(),
                Lang.CurveVisibility_Description(),
                curveVisibilityItem1,
                curveVisibilityItem2,
                curveVisibilityItem3,
                curveVisibilityItem4,
                curveVisibilityItem5,
                curveVisibilityItem6);
            // Registered with SettingsOrder.CurveVisibility, which is 4, after curve color at 3.
            editorDefinitionRegistrator.RegisterSettingsEditor(curveVisibilityDefinition, (int)SettingsOrder.CurveVisibility);
        }

        // Builds the defaults by chaining setters on a new ReportElementSettingsVO stamped with
        // ElementType and ElementVersion. NormativeDataSelection gets both the first option's name
        // as a string and, last in the chain, the full normative data as complex XML. The complex
        // XML value is null when the provider has no options.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // View mode, plot position and displayed DP are stored as enum names via ToString, so
            // renaming those enum members changes the stored strings.
            return new ReportElementSettingsVO(ElementType,
                ElementVersion)
                .SetStringSetting("DpOaeGraphViewMode", Oae.Interface.OaeViewMode.GeneralView.ToString())
                .SetTranslatableSetting("DpOaeGraphXAxisCaption", Lang.DefaultXAxisCaption())
                .SetTranslatableSetting("DpOaeGraphYAxisCaption", Lang.DefaultYAxisCaption())
                .SetStringSetting("DpPlotPosition", DpPlotPosition.Bottom.ToString())
                .SetStringSetting("NormativeDataSelection", GetDefaultNormativeData())
                .SetStringSetting("DisplayedDp", DisplayDp.Both.ToString())
                .SetStringSetting("DpPlotPosition", DpPlotPosition.Bottom.ToString())
                .SetBooleanSetting("DpOaeNormativeDataOverlay", true)
                .SetBooleanSetting("DpOaeL1L2Overlay", true)
                .SetBooleanSetting("DpOaeNOiseFloorOverlay", true)
                .SetBooleanSetting("DpOaeOneStandardDeviationOverlay", false)
                .SetBooleanSetting("DpOaeTwoStandardDeviationOverlay", false)
                .SetBooleanSetting("DpOaeInternalNoiseLevelOverlay", false)
                .SetBooleanSetting("DpOaeShowHistoricDataOverlay", false)
                .SetColorSetting("DpOaeCurve1Color", "#9400D3")
                .SetColorSetting("DpOaeCurve2Color", "#FF8C00")
                .SetColorSetting("DpOaeCurve3Color", "#87CEFA")
                .SetColorSetting("DpOaeCurve4Color", "#008000")
                .SetColorSetting("DpOaeCurve5Color", "#FF69B4")
                .SetColorSetting("DpOaeCurve6Color", "#FFFF00")
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true)
                .SetBooleanSetting("Curve6Visibility", true)
                .SetComplexXmlSetting("NormativeDataSelection", GetDefaultNormative());
        }

        // Gives the name of the first normative data option, or an empty string when
        // GetNormDataOptions returns null or an empty list; for example, options named A and B
        // give "A".
        private string GetDefaultNormativeData()
        {
            // The null check comes first so Count is read only on a non-null list;
            // GetNormDataOptions is called again for each check and for the lookup below.
            if (_normativeDataProvider.GetNormDataOptions() == null || _normativeDataProvider.GetNormDataOptions().Count <= 0)
            {
                return string.Empty;
            }

            // Index 0 is reached only after the count check, so an empty list never gets here.
            return _normativeDataProvider.GetNormDataOptions()[0].Name;

        }

        // Resolves the default normative data object for the complex XML setting: null when there
        // are no options, otherwise the provider's lookup by the name from
        // GetDefaultNormativeData.
        private NormativeData GetDefaultNormative()
        {
            // Repeats the same guard as GetDefaultNormativeData so that an empty list returns null
            // here rather than looking up an empty name.
            if (_normativeDataProvider.GetNormDataOptions() == null ||
                _normativeDataProvider.GetNormDataOptions().Count <= 0)
            {
                return null;
            }

            // The name passed is the first option's Name, so the result is whatever
            // GetNormativeDataByName returns for that name.
            return _normativeDataProvider.GetNormativeDataByName(GetDefaultNormativeData());
        }

        // Typed access to the string resources; every accessor reads one key and throws
        // InvalidOperationException when the resource manager returns null for it.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is this class's full name, read from this class's assembly,
            /// so renaming or moving the class changes where strings are looked up.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager(typeof(DpOaeGraphDefinitionProvider).FullName, typeof(DpOaeGraphDefinitionProvider).Assembly);
            /// <summary>
            /// Each call goes to the resource manager again, so the text follows the current UI
            /// culture at call time.
            /// </summary>
            public static string DpOaeGraph()
            {
                var result = _rm.GetString("DpOaeGraph");
                // Turns a missing resource into an exception naming the key, rather than passing
                // null on as a caption.
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: DpOaeGraph"); }
                return result;
            }

            public static string DpOaeGraphTag_OAE()
            {
                var result = _rm.GetString("DpOaeGraphTag_OAE");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: DpOaeGraphTag_OAE"); }
                return result;
            }

            public static string DefaultYAxisCaption()
            {
                var result = _rm.GetString("DefaultYAxisCaption");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: DefaultYAxisCaption"); }
                return result;
            }

            public static string YAxisCaptionSetting_DisplayName()
            {
                var result = _rm.GetString("YAxisCaptionSetting_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName"); }
                return result;
            }

            public static string DefaultXAxisCaption()
            {
                var result = _rm.GetString("DefaultXAxisCaption");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: DefaultXAxisCaption"); }
                return result;
            }

            public static string XAxisCaptionSetting_DisplayName()
            {
                var result = _rm.GetString("XAxisCaptionSetting_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName"); }
                return result;
            }

            public static string OverlaySelection_DisplayName()
            {
                var result = _rm.GetString("OverlaySelection_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_DisplayName"); }
                return result;
            }

            public static string OverlaySelection_Description()
            {
                var result = _rm.GetString("OverlaySelection_Description");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_Description"); }
                return result;
            }

            public static string OverlaySelection_NormativeData()
            {
                var result = _rm.GetString("OverlaySelection_NormativeData");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_NormativeData"); }
                return result;
            }

            public static string OverlaySelection_L1L2()
            {
                var result = _rm.GetString("OverlaySelection_L1L2");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_L1L2"); }
                return result;
            }

            public static string OverlaySelection_NoiseFloor()
            {
                var result = _rm.GetString("OverlaySelection_NoiseFloor");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_NoiseFloor"); }
                return result;
            }

            public static string OverlaySelection_OneStdDeviation()
            {
                var result = _rm.GetString("OverlaySelection_OneStdDeviation");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_OneStdDeviation"); }
                return result;
            }

            public static string OverlaySelection_TwoStdDeviation()
            {
                var result = _rm.GetString("OverlaySelection_TwoStdDeviation");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_TwoStdDeviation"); }
                return result;
            }

            public static string OverlaySelection_InternalNoiseLevel()
            {
                var result = _rm.GetString("OverlaySelection_InternalNoiseLevel");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_InternalNoiseLevel"); }
                return result;
            }

            public static string OverlaySelection_HistoricData()
            {
                var result = _rm.GetString("OverlaySelection_HistoricData");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: OverlaySelection_HistoricData"); }
                return result;
            }

            public static string CurveColor_DisplayName()
            {
                var result = _rm.GetString("CurveColor_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: CurveColor_DisplayName"); }
                return result;
            }

            public static string CurveColor_Description()
            {
                var result = _rm.GetString("CurveColor_Description");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: CurveColor_Description"); }
                return result;
            }

            public static string Curve1_DisplayName()
            {
                var result = _rm.GetString("Curve1_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: Curve1_DisplayName"); }
                return result;
            }

            public static string Curve2_DisplayName()
            {
                var result = _rm.GetString("Curve2_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: Curve2_DisplayName"); }
                return result;
            }

            public static string Curve3_DisplayName()
            {
                var result = _rm.GetString("Curve3_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: Curve3_DisplayName"); }
                return result;
            }

            public static string Curve4_DisplayName()
            {
                var result = _rm.GetString("Curve4_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: Curve4_DisplayName"); }
                return result;
            }

            public static string Curve5_DisplayName()
            {
                var result = _rm.GetString("Curve5_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: Curve5_DisplayName"); }
                return result;
            }

            public static string Curve6_DisplayName()
            {
                var result = _rm.GetString("Curve6_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: Curve6_DisplayName"); }
                return result;
            }

            public static string CurveVisibility_DisplayName()
            {
                var result = _rm.GetString("CurveVisibility_DisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName"); }
                return result;
            }

            public static string CurveVisibility_Description()
            {
                var result = _rm.GetString("CurveVisibility_Description");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: CurveVisibility_Description"); }
                return result;
            }

            public static string AxisCaption()
            {
                var result = _rm.GetString("AxisCaption");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: AxisCaption"); }
                return result;
            }

            public static string AxisCaptionDescription()
            {
                var result = _rm.GetString("AxisCaptionDescription");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: AxisCaptionDescription"); }
                return result;
            }

            public static string CurveColorCaption()
            {
                var result = _rm.GetString("CurveColorCaption");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: CurveColorCaption"); }
                return result;
            }

            public static string CurveColorDescription()
            {
                var result = _rm.GetString("CurveColorDescription");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: CurveColorDescription"); }
                return result;
            }

            public static string ShowOnlyDisplayName()
            {
                var result = _rm.GetString("ShowOnlyDisplayName");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName"); }
                return result;
            }

            public static string ShowOnlyDescription()
            {
                var result = _rm.GetString("ShowOnlyDescription");
                if (result == null) { throw new global::System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription"); }
                return result;
            }
        }

        // Gives each registered editor its position value; members are numbered from 0 in
        // declaration order, so inserting a member shifts the numbers of all later ones.
        private enum SettingsOrder
        {
            /// <summary>
            /// Value 0, used for the view mode editor.
            /// </summary>
            Ear,
            DisplayedDp,
            DpPlotPosition,
            CurveColor,
            CurveVisibility,
            NormativeDataSelection,
            OverlaySelection,
            /// <summary>
            /// Value 7, the highest, used for the axis caption editor.
            /// </summary>
            AxisCaption
        }
    }
}
