/*
 * Describes the TE-OAE graph report element to the report builder: its localized tag, its fixed
 * type key and version, its default setting values, how its element is created and which settings
 * editors it offers. GetDefaultSettings and RegisterSettingsEditors refer to the same setting
 * keys: view mode, X and Y axis captions, colors and visibility for six curves, and shaded
 * spectral response. Keeping those keys identical is what links each editor to its stored default.
 * The base class receives the display name, the bool editor factory and the show-only texts, and
 * its editor registration runs before this class adds its own. Every user-visible text comes from
 * the nested Lang class, which throws when a resource key cannot be found.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using ElementDefinition = IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Oae.TePresentation.ReportElementDefinition.TeOaeGraph
{
    /// <summary>
    /// The two RegisterType attributes list both provider interfaces this class is exposed under,
    /// so a single class supplies both the element definition and its settings editors.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class TeOaeGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Supplies the object that CreateElement returns; the graph view model itself serves as
        /// the IReportElement.
        /// </summary>
        private readonly IObjectFactory<ITeOaeGraphViewModel> _factory;
        /// <summary>
        /// Supplies the view-mode and shaded spectral response editors, given the keys
        /// "TeOaeGraphViewMode" and "ShadedSpectralResponse", which are the same keys
        /// GetDefaultSettings fills.
        /// </summary>
        private readonly ITeOaeReportElementSettingsProvider _settingsProvider;
        /// <summary>
        /// Creates the single editor that holds both axis captions.
        /// </summary>
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        /// <summary>
        /// This factory is also passed to the base constructor, so the base and the curve
        /// visibility editor both draw their editors from it.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        /// <summary>
        /// Creates the single editor that groups the six curve colors.
        /// </summary>
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        /// <summary>
        /// Reported through ElementVersion and stamped, together with ELEMENT_TYPE, into each
        /// default settings object.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Written as a literal string, so renaming the namespace or class leaves this type key
        /// unchanged.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Oae.TePresentation.ReportElementDefinition.TeOaeGraph";

        /// <summary>
        /// The numeric values are the positions passed to RegisterSettingsEditor: Ear 0, CurveColor
        /// 1, CurveVisibility 2, ShadedSpectralResponse 3, AxisCaption 4. Editors are registered in
        /// the order 0, 3, 4, 1, 2, so these values, not the order of the calls, set the positions.
        /// Reordering the members changes every position.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            CurveColor,
            CurveVisibility,
            ShadedSpectralResponse,
            AxisCaption
        }

        /// <summary>
        /// Each attribute pairs a resource key with its default text, and each Lang method below
        /// reads the key of the same name. Adding a text means adding both an attribute and a
        /// matching accessor.
        /// </summary>
        [GenerateLangText("TeOaeGraph", "TE-OAE Graph")]
        [GenerateLangText("TeOaeGraphTag_OAE", "Otoacoustic Emission")]
        [GenerateLangText("DefaultYAxisCaption", "")]
        [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
        [GenerateLangText("DefaultXAxisCaption", "Spectral Response")]
        [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
        [GenerateLangText("Curve1_DisplayName", "Curve 1")]
        [GenerateLangText("Curve2_DisplayName", "Curve 2")]
        [GenerateLangText("Curve3_DisplayName", "Curve 3")]
        [GenerateLangText("Curve4_DisplayName", "Curve 4")]
        [GenerateLangText("Curve5_DisplayName", "Curve 5")]
        [GenerateLangText("Curve6_DisplayName", "Curve 6")]
        [GenerateLangText("CurveVisibility_DisplayName", "Ear curve visibility")]
        [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
        [GenerateLangText("AxisCaption", "Axis Caption")]
        [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
        [GenerateLangText("CurveColorCaption", "Curve Color")]
        [GenerateLangText("CurveColorDescription", "Change the colors that are used for curves")]
        [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
        [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            // The resource manager is built from the provider's type, so lookups use that type's
            // resources. Each accessor turns a null lookup into an InvalidOperationException that
            // names the key. Lang is already called in the constructor's base call, so a missing
            // key there fails construction.
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(TeOaeGraphDefinitionProvider));

            public static string TeOaeGraph() { return _rm.GetString("TeOaeGraph") ?? throw new InvalidOperationException("Could not find string resource with key: TeOaeGraph"); }

            public static string TeOaeGraphTag_OAE() { return _rm.GetString("TeOaeGraphTag_OAE") ?? throw new InvalidOperationException("Could not find string resource with key: TeOaeGraphTag_OAE"); }

            public static string DefaultYAxisCaption() { return _rm.GetString("DefaultYAxisCaption") ?? throw new InvalidOperationException("Could not find string resource with key: DefaultYAxisCaption"); }

            public static string YAxisCaptionSetting_DisplayName() { return _rm.GetString("YAxisCaptionSetting_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName"); }

            public static string DefaultXAxisCaption() { return _rm.GetString("DefaultXAxisCaption") ?? throw new InvalidOperationException("Could not find string resource with key: DefaultXAxisCaption"); }

            public static string XAxisCaptionSetting_DisplayName() { return _rm.GetString("XAxisCaptionSetting_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName"); }

            public static string Curve1_DisplayName() { return _rm.GetString("Curve1_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: Curve1_DisplayName"); }

            public static string Curve2_DisplayName() { return _rm.GetString("Curve2_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: Curve2_DisplayName"); }

            public static string Curve3_DisplayName() { return _rm.GetString("Curve3_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: Curve3_DisplayName"); }

            public static string Curve4_DisplayName() { return _rm.GetString("Curve4_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: Curve4_DisplayName"); }

            public static string Curve5_DisplayName() { return _rm.GetString("Curve5_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: Curve5_DisplayName"); }

            public static string Curve6_DisplayName() { return _rm.GetString("Curve6_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: Curve6_DisplayName"); }

            public static string CurveVisibility_DisplayName() { return _rm.GetString("CurveVisibility_DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName"); }

            public static string CurveVisibility_Description() { return _rm.GetString("CurveVisibility_Description") ?? throw new InvalidOperationException("Could not find string resource with key: CurveVisibility_Description"); }

            public static string AxisCaption() { return _rm.GetString("AxisCaption") ?? throw new InvalidOperationException("Could not find string resource with key: AxisCaption"); }

            public static string AxisCaptionDescription() { return _rm.GetString("AxisCaptionDescription") ?? throw new InvalidOperationException("Could not find string resource with key: AxisCaptionDescription"); }

            public static string CurveColorCaption() { return _rm.GetString("CurveColorCaption") ?? throw new InvalidOperationException("Could not find string resource with key: CurveColorCaption"); }

            public static string CurveColorDescription() { return _rm.GetString("CurveColorDescription") ?? throw new InvalidOperationException("Could not find string resource with key: CurveColorDescription"); }

            public static string ShowOnlyDisplayName() { return _rm.GetString("ShowOnlyDisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName"); }

            public static string ShowOnlyDescription() { return _rm.GetString("ShowOnlyDescription") ?? throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDescription"); }
        }

        /// <summary>
        /// Read from resources on every access, so the tag follows the current UI culture instead
        /// of being cached.
        /// </summary>
        public override string Tag => Lang.TeOaeGraphTag_OAE();

        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => ELEMENT_VERSION;

        /// <summary>
        /// A constant key, unlike the localized Tag and display name.
        /// </summary>
        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// The base arguments are evaluated before the body runs, so a missing resource for the
        /// name or the show-only texts throws before any field is assigned.
        /// </summary>
        public TeOaeGraphDefinitionProvider(
            IObjectFactory<ITeOaeGraphViewModel> factory,
            ITeOaeReportElementSettingsProvider teOaeReportElementSettingsProvider,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory,
             IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
             IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
            : base(Lang.TeOaeGraph(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _settingsProvider = teOaeReportElementSettingsProvider;
            _translatableEditorDefinitionFactory = translatableSettingFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;

        }

        /// <summary>
        /// Builds a fresh default settings object on each call through GetDefaultSettings.
        /// </summary>
        public override ElementDefinition.ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Hands back whatever the view model factory produces; this class adds no setup of its
        /// own.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Returns true in every case and ignores both arguments, so creating this element needs no
        /// preparation step.
        /// </summary>
        public override bool PrepareCreateElement(ElementDefinition.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Runs first, so the base class's own editors are registered before the graph-specific
            // ones. Removing this call would drop them.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // SettingsOrder.Ear = 0
            editorDefinitionRegistrator.RegisterSettingsEditor(
                _settingsProvider.GetViewModeReportElementSetting("TeOaeGraphViewMode"),
                (int)SettingsOrder.Ear);

            // SettingsOrder.ShadedSpectralResponse = 3
            editorDefinitionRegistrator.RegisterSettingsEditor(
                                       _settingsProvider.GetShadedSpectralResponseSetting("ShadedSpectralResponse"),
                                       (int)SettingsOrder.ShadedSpectralResponse);

            // The keys "TeOaeGraphYAxisCaption" and "TeOaeGraphXAxisCaption" match the
            // translatable defaults in GetDefaultSettings. The third argument is that same default
            // text from Lang.
            var yAxisCaption = new SettingEditorItem<string>(
                "TeOaeGraphYAxisCaption",
                Lang.YAxisCaptionSetting_DisplayName(),
                Lang.DefaultYAxisCaption());
            var xAxisCaption = new SettingEditorItem<string>(
                "TeOaeGraphXAxisCaption",
                Lang.XAxisCaptionSetting_DisplayName(),
                Lang.DefaultXAxisCaption());

            // A single translatable editor carries both captions under the AxisCaption title. X is
            // passed before Y, the opposite of the order in which the items are created.
            var translatableCaptionEditor = _translatableEditorDefinitionFactory.CreateInstance();
            translatableCaptionEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), xAxisCaption, yAxisCaption);

            // SettingsOrder.AxisCaption = 4
            editorDefinitionRegistrator.RegisterSettingsEditor(translatableCaptionEditor, (int)SettingsOrder.AxisCaption);

            // Each color item takes a key, a localized curve name, a default hex color and a final
            // true flag. The six default colors are repeated literally in GetDefaultSettings, so a
            // change to any of them must be made in both places.
            var curve1Caption = new SettingEditorItem<string>(
              "TeOaeCurve1Color",
              Lang.Curve1_DisplayName(),
              "#9400D3",
              true
              );
            var curve2Caption = new SettingEditorItem<string>(
              "TeOaeCurve2Color",
              Lang.Curve2_DisplayName(),
              "#FF8C00",
              true
              );
            var curve3Caption = new SettingEditorItem<string>(
              "TeOaeCurve3Color",
              Lang.Curve3_DisplayName(),
              "#87CEFA",
              true
              );
            var curve4Caption = new SettingEditorItem<string>(
              "TeOaeCurve4Color",
              Lang.Curve4_DisplayName(),
              "#008000",
              true
              );
            var curve5Caption = new SettingEditorItem<string>(
              "TeOaeCurve5Color",
              Lang.Curve5_DisplayName(),
              "#FF69B4",
              true
            );
            var curve6Caption = new SettingEditorItem<string>(
              "TeOaeCurve6Color",
              Lang.Curve6_DisplayName(),
              "#FFFF00",
              true
            );

            // All six color items go into one editor, which is registered at position 1
            // (CurveColor).
            var curveColorSettingEditor = _colorSettingEditorDefinitionFactory.CreateInstance();
            curveColorSettingEditor.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(),
                curve1Caption, curve2Caption, curve3Caption, curve4Caption, curve5Caption, curve6Caption);

            // SettingsOrder.CurveColor = 1
            editorDefinitionRegistrator.RegisterSettingsEditor(curveColorSettingEditor, (int)SettingsOrder.CurveColor);

            // The visibility items use the keys "Curve1Visibility" to "Curve6Visibility" with a
            // default of true, matching the SetBooleanSetting calls in GetDefaultSettings. They
            // reuse the curve display names from the color items.
            var curve1Visibility = new SettingEditorItem<bool>(
               "Curve1Visibility",
               Lang.Curve1_DisplayName(),
               true,
              true
               );

            var curve2Visibility = new SettingEditorItem<bool>(
              "Curve2Visibility",
              Lang.Curve2_DisplayName(),
              true,
             true
              );

            var curve3Visibility = new SettingEditorItem<bool>(
              "Curve3Visibility",
              Lang.Curve3_DisplayName(),
              true,
             true
              );

            var curve4Visibility = new SettingEditorItem<bool>(
              "Curve4Visibility",
              Lang.Curve4_DisplayName(),
              true,
             true
              );

            var curve5Visibility = new SettingEditorItem<bool>(
              "Curve5Visibility",
              Lang.Curve5_DisplayName(),
              true,
             true
              );

            var curve6Visibility = new SettingEditorItem<bool>(
              "Curve6Visibility",
              Lang.Curve6_DisplayName(),
              true,
             true
              );

            // One bool editor groups the six visibility flags under the curve visibility title and
            // is registered at position 2.
            var earVisibilitySetting = _boolSettingEditorDefinitionFactory.CreateInstance();
            earVisibilitySetting.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), 
                                            curve1Visibility, curve2Visibility, curve3Visibility, curve4Visibility, curve5Visibility, curve6Visibility);

            // SettingsOrder.CurveVisibility = 2
            editorDefinitionRegistrator.RegisterSettingsEditor(earVisibilitySetting, (int)SettingsOrder.CurveVisibility);
        }

        /// <summary>
        /// Chains setters on a new settings object tagged with ElementType and ElementVersion; each
        /// setter returns the object for the next call. The view mode is stored as the enum name
        /// from OaeViewMode.Rtf.ToString(). Shaded spectral response defaults to false, while all
        /// six curves default to visible.
        /// </summary>
        ElementDefinition.ReportElementSettingsVO GetDefaultSettings()
        {
            return new ElementDefinition.ReportElementSettingsVO(ElementType, ElementVersion)
                       .SetStringSetting("TeOaeGraphViewMode", OaeViewMode.Rtf.ToString())
                       .SetTranslatableSetting("TeOaeGraphXAxisCaption", Lang.DefaultXAxisCaption())
                       .SetTranslatableSetting("TeOaeGraphYAxisCaption", Lang.DefaultYAxisCaption())
                       .SetColorSetting("TeOaeCurve1Color", "#9400D3")
                       .SetColorSetting("TeOaeCurve2Color", "#FF8C00")
                       .SetColorSetting("TeOaeCurve3Color", "#87CEFA")
                       .SetColorSetting("TeOaeCurve4Color", "#008000")
                       .SetColorSetting("TeOaeCurve5Color", "#FF69B4")
                       .SetColorSetting("TeOaeCurve6Color", "#FFFF00")
                       .SetBooleanSetting("Curve1Visibility", true)
                       .SetBooleanSetting("Curve2Visibility", true)
                       .SetBooleanSetting("Curve3Visibility", true)
                       .SetBooleanSetting("Curve4Visibility", true)
                       .SetBooleanSetting("Curve5Visibility", true)
                       .SetBooleanSetting("Curve6Visibility", true)
                       .SetBooleanSetting("ShadedSpectralResponse", false);

        }

    }
}
