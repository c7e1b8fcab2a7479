/*
 * Defines one report element, the "Dp Io Table", for the report builder. It supplies the element's
 * type key, version and tag, builds its default settings, creates element instances through an
 * injected view-model factory, and registers editors for view mode, six curve colors and six curve
 * visibilities. GetDefaultSettings and RegisterSettingsEditors use the same setting keys
 * ("DpIoTableViewMode", "DpIoCurveNColor", "CurveNVisibility"), so a key renamed in one place must
 * be renamed in the other. All display text comes from the nested Lang class, which throws when a
 * resource key is missing.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph;
using IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoTable
{
    /// <summary>
    /// Each attribute pairs a resource key read by a Lang method below with an English text.
    /// </summary>
    [GenerateLangText("DpTableTag_Oae", "Otoacoustic Emission")]
    [GenerateLangText("Display_Name", "Dp Io Table")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the colors that are used for curves")]

    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class DpIoTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Returned by ElementType and passed, together with SETTING_VERSION, into every default
        /// settings object built by GetDefaultSettings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoTable";
        private const int SETTING_VERSION = 1;
        private readonly IObjectFactory<IDpIoTableViewModel> _dpIoTableFactory;
        private readonly IDpIoReportElementSettingsProvider _reportElementSettingProvider;
        /// <summary>
        /// Called once per RegisterSettingsEditors call, so each registration gets a new color
        /// editor.
        /// </summary>
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        public string Tag
        {
            get
            {
                // Looked up on each read rather than cached, because ResourceManager.GetString
                // resolves against the current UI culture.
                return Lang.DpTableTag_Oae();
            }
        }

        public string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public int ElementVersion
        {
            get { return SETTING_VERSION; }
        }

        public string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        public DpIoTableDefinitionProvider(IObjectFactory<IDpIoTableViewModel> dpIoFactory,
            IDpIoReportElementSettingsProvider dpIoReportElementSettingsProvider,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
        {
            _dpIoTableFactory = dpIoFactory;
            _reportElementSettingProvider = dpIoReportElementSettingsProvider;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        public IReportElement CreateElement()
        {
            // Each call returns a new view model from the factory, and that view model is the
            // report element.
            return _dpIoTableFactory.CreateInstance();
        }

        public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            // The single default tag is the same localized text that Tag returns.
            var defaultTags = new List<string>() { Lang.DpTableTag_Oae() };
            // Always exactly one definition. Its default settings are rebuilt on every call, so
            // the provider's default view mode and colors are read again each time.
            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition>()
            {
                new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.Display_Name(),
                    ElementType, GetDefaultSettings(), defaultTags)
            };
        }

        /// <summary>
        /// Leaves settingsUpdater untouched and always reports success, so the settings from
        /// GetDefinitions are used as they are.
        /// </summary>
        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            /* do nothing here */
            return true;
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Curve colors are requested by index 1 through 6 and stored under the matching
            // DpIoCurveNColor key. All six visibility flags start true, so every curve is shown
            // until a user turns it off.
            var settings = new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("DpIoTableViewMode", _reportElementSettingProvider.GetDefaultViewMode())
                .SetColorSetting("DpIoCurve1Color", _reportElementSettingProvider.GetDefaultCurveColor(1))
                .SetColorSetting("DpIoCurve2Color", _reportElementSettingProvider.GetDefaultCurveColor(2))
                .SetColorSetting("DpIoCurve3Color", _reportElementSettingProvider.GetDefaultCurveColor(3))
                .SetColorSetting("DpIoCurve4Color", _reportElementSettingProvider.GetDefaultCurveColor(4))
                .SetColorSetting("DpIoCurve5Color", _reportElementSettingProvider.GetDefaultCurveColor(5))
                .SetColorSetting("DpIoCurve6Color", _reportElementSettingProvider.GetDefaultCurveColor(6))
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true)
                .SetBooleanSetting("Curve6Visibility", true);
            return settings;
        }
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Bound to "DpIoTableViewMode", the same key the default settings fill, so the editor
            // edits that stored value.
            editorDefinitionRegistrator.RegisterSettingsEditor(_reportElementSettingProvider.GetViewModeReportElementSetting("DpIoTableViewMode"));
            // Each item carries a setting key, a localized name, a fixed hex color string and
            // true. These hex literals are separate from the colors that GetDefaultCurveColor
            // supplies for the defaults.
            var curve1ColorItem = new SettingEditorItem<string>("DpIoCurve1Color", Lang.Curve1_DisplayName(), 
                "#9400D3", true);
            var curve2ColorItem = new SettingEditorItem<string>("DpIoCurve2Color", Lang.Curve2_DisplayName(), 
                "#FF8C00", true);
            var curve3ColorItem = new SettingEditorItem<string>("DpIoCurve3Color", Lang.Curve3_DisplayName(), 
                "#87CEFA", true);
            var curve4ColorItem = new SettingEditorItem<string>("DpIoCurve4Color", Lang.Curve4_DisplayName(), 
                "#008000", true);
            var curve5ColorItem = new SettingEditorItem<string>("DpIoCurve5Color", Lang.Curve5_DisplayName(), 
                "#FF69B4", true);
            var curve6ColorItem = new SettingEditorItem<string>("DpIoCurve6Color", Lang.Curve6_DisplayName(), 
                "#FFFF00", true);

            // Initialize must run before the editor is registered. The items are passed in curve
            // order 1 to 6 under one localized caption and description.
            var colorSettingEditor = _colorSettingEditorDefinitionFactory.CreateInstance();
            colorSettingEditor.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(), curve1ColorItem, curve2ColorItem, 
                curve3ColorItem, curve4ColorItem, curve5ColorItem, curve6ColorItem);
            editorDefinitionRegistrator.RegisterSettingsEditor(colorSettingEditor);
            
            // The editor's own key, "DpIoEarCurveVisibility", is not a key in the default
            // settings. The six boolean keys after it must match the CurveNVisibility keys set in
            // GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(
                _reportElementSettingProvider.GetCurveVisibilityElementSetting("DpIoEarCurveVisibility",
                "Curve1Visibility", "Curve2Visibility", "Curve3Visibility",
                "Curve4Visibility", "Curve5Visibility", "Curve6Visibility"));
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is this provider's full type name, resolved in the provider's own
            /// assembly. It is created once, on first use of Lang.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoTable.DpIoTableDefinitionProvider",
                typeof(DpIoTableDefinitionProvider).Assembly);

            public static string DpTableTag_Oae() { return GetText("DpTableTag_Oae"); }
            public static string Display_Name() { return GetText("Display_Name"); }
            public static string Curve1_DisplayName() { return GetText("Curve1_DisplayName"); }
            public static string Curve2_DisplayName() { return GetText("Curve2_DisplayName"); }
            public static string Curve3_DisplayName() { return GetText("Curve3_DisplayName"); }
            public static string Curve4_DisplayName() { return GetText("Curve4_DisplayName"); }
            public static string Curve5_DisplayName() { return GetText("Curve5_DisplayName"); }
            public static string Curve6_DisplayName() { return GetText("Curve6_DisplayName"); }
            public static string CurveColorCaption() { return GetText("CurveColorCaption"); }
            public static string CurveColorDescription() { return GetText("CurveColorDescription"); }

            /// <summary>
            /// A missing key throws InvalidOperationException instead of returning null. The error
            /// therefore surfaces at the caller of Tag, GetDefinitions or RegisterSettingsEditors,
            /// not later as an empty label.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
