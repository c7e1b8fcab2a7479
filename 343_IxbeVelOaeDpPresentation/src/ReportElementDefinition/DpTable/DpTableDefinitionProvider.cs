/*
 * Describes one report element for the report builder. It supplies a single definition with a
 * localized display name, one tag and a default settings object, and creates the element's view
 * model when asked. It also registers the editors that let users change the view mode, six curve
 * colors and six curve visibility flags. The keys and default values written in GetDefaultSettings
 * appear again in RegisterSettingsEditors, so the two lists must stay in step. All user-facing
 * text comes from the nested Lang class, which throws when a resource key is absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpPresentation.ViewModel.DpTable;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpTable
{
    /// <summary>
    /// One instance is registered under three interfaces. Each GenerateLangText key here is read by
    /// a matching Lang method, and GetText throws at run time if the resources lack that key.
    /// </summary>
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [GenerateLangText("DpTableTag_Oae", "Otoacoustic Emission")]
    [GenerateLangText("Display_Name", "Dp Table")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("CurveVisibility_DisplayName", "Ear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the colors that are used for curves")]
    public class DpTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider

    {
        /// <summary>
        /// Returned through ElementType, which is also passed into the default settings and the
        /// definition, so all three carry the same identifier.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpTable";

        public string ElementType { get { return ELEMENT_TYPE; } }

        /// <summary>
        /// Exposed as ElementVersion and stamped into the default settings object.
        /// </summary>
        private const int SETTING_VERSION = 1;
        public int ElementVersion { get { return SETTING_VERSION; } }

        /// <summary>
        /// Supplies the ready-made view mode editor that RegisterSettingsEditors registers first.
        /// </summary>
        private readonly IDpOaeReportElementSettingsProvider _dpOaeReportElementSettingsProvider;
        /// <summary>
        /// Asked for a new instance on every CreateElement call.
        /// </summary>
        private readonly IObjectFactory<IDpTableViewModel> _speechTableFactory;
        /// <summary>
        /// Creates the grouped editor holding the six visibility items.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        /// <summary>
        /// Creates the grouped editor holding the six curve color items.
        /// </summary>
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
               

        /// <summary>
        /// Only stores the injected dependencies; none of them is called until a member method
        /// runs.
        /// </summary>
        public DpTableDefinitionProvider(IObjectFactory<IDpTableViewModel> speechTableFactory,
            IDpOaeReportElementSettingsProvider dpOaeReportElementSettingsProvider,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
        {
            _dpOaeReportElementSettingsProvider = dpOaeReportElementSettingsProvider;
            _speechTableFactory = speechTableFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        /// <summary>
        /// Hands back whatever the factory produces, typed as IReportElement, so each placed
        /// element gets its own factory call.
        /// </summary>
        public IReportElement CreateElement()
        {
            return _speechTableFactory.CreateInstance();
        }

        /// <summary>
        /// Always returns a list with exactly one definition. Each call rereads the localized name
        /// and tag and builds fresh default settings.
        /// </summary>
        public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            var tags = new List<string>();
            tags.Add(Lang.DpTableTag_Oae());
            
            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition>{new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.Display_Name(), ElementType, GetDefaultSettings(), tags)};
        }

        /// <summary>
        /// Accepts every definition. It neither inspects the definition nor changes the settings,
        /// and it always returns true.
        /// </summary>
        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition,IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Each setter's return value replaces defaultSettings, so every line builds on the
        /// previous result. Dropping an assignment would silently lose that setting. The result
        /// holds view mode Print, six color strings and six visibility flags set to true.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            var defaultSettings = new ReportElementSettingsVO(ElementType, ElementVersion);
            // The view mode is stored as the enum member's name text, not as its numeric value.
            defaultSettings = defaultSettings.SetStringSetting("DpTableViewMode", OaeViewMode.Print.ToString());
            // Color defaults for curves 1 to 6. The same key and hex string are repeated as editor
            // defaults in RegisterSettingsEditors.
            defaultSettings = defaultSettings.SetColorSetting("DpOaeCurve1Color", "#9400D3");
            defaultSettings = defaultSettings.SetColorSetting("DpOaeCurve2Color", "#FF8C00");
            defaultSettings = defaultSettings.SetColorSetting("DpOaeCurve3Color", "#87CEFA");
            defaultSettings = defaultSettings.SetColorSetting("DpOaeCurve4Color", "#008000");
            defaultSettings = defaultSettings.SetColorSetting("DpOaeCurve5Color", "#FF69B4");
            defaultSettings = defaultSettings.SetColorSetting("DpOaeCurve6Color", "#FFFF00");
            // All six curves start visible, matching the true defaults given to the visibility
            // editor items.
            defaultSettings = defaultSettings.SetBooleanSetting("Curve1Visibility", true);
            defaultSettings = defaultSettings.SetBooleanSetting("Curve2Visibility", true);
            defaultSettings = defaultSettings.SetBooleanSetting("Curve3Visibility", true);
            defaultSettings = defaultSettings.SetBooleanSetting("Curve4Visibility", true);
            defaultSettings = defaultSettings.SetBooleanSetting("Curve5Visibility", true);
            defaultSettings = defaultSettings.SetBooleanSetting("Curve6Visibility", true);
            return defaultSettings;
        }

        /// <summary>
        /// Registers three editors in this order: view mode, a grouped color editor and a grouped
        /// visibility editor. Each registration call receives a fully initialized editor.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {

            // The shared provider builds the view mode editor for the same key that
            // GetDefaultSettings writes, so the editor and the default value refer to one setting.
            editorDefinitionRegistrator.RegisterSettingsEditor(_dpOaeReportElementSettingsProvider.GetViewModeReportElementSetting("DpTableViewMode"));

            // Each item pairs a settings key with a localized label and a default value. The final
            // argument is true for every item in this method.
            var dpOaeCurve1Color = new SettingEditorItem<string>("DpOaeCurve1Color", Lang.Curve1_DisplayName(), "#9400D3", true);
            var dpOaeCurve2Color = new SettingEditorItem<string>("DpOaeCurve2Color", Lang.Curve2_DisplayName(), "#FF8C00", true);
            var dpOaeCurve3Color = new SettingEditorItem<string>("DpOaeCurve3Color", Lang.Curve3_DisplayName(), "#87CEFA", true);
            var dpOaeCurve4Color = new SettingEditorItem<string>("DpOaeCurve4Color", Lang.Curve4_DisplayName(), "#008000", true);
            var dpOaeCurve5Color = new SettingEditorItem<string>("DpOaeCurve5Color", Lang.Curve5_DisplayName(), "#FF69B4", true);
            var dpOaeCurve6Color = new SettingEditorItem<string>("DpOaeCurve6Color", Lang.Curve6_DisplayName(), "#FFFF00", true);
            
            // A new color editor is created on each registration. It is initialized with its
            // caption, description and all six items before it is handed to the registrator.
            var linePointColors = _colorSettingEditorDefinitionFactory.CreateInstance();
            linePointColors.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(), dpOaeCurve1Color, dpOaeCurve2Color, dpOaeCurve3Color, dpOaeCurve4Color, dpOaeCurve5Color, dpOaeCurve6Color);
            editorDefinitionRegistrator.RegisterSettingsEditor(linePointColors);
            
            // Visibility items reuse the curve labels from the color items, and their default of
            // true agrees with GetDefaultSettings.
            var curveVisible1Editor = new SettingEditorItem<bool>("Curve1Visibility", Lang.Curve1_DisplayName(), true, true);
            var curveVisible2Editor = new SettingEditorItem<bool>("Curve2Visibility", Lang.Curve2_DisplayName(), true, true);
            var curveVisible3Editor = new SettingEditorItem<bool>("Curve3Visibility", Lang.Curve3_DisplayName(), true, true);
            var curveVisible4Editor = new SettingEditorItem<bool>("Curve4Visibility", Lang.Curve4_DisplayName(), true, true);
            var curveVisible5Editor = new SettingEditorItem<bool>("Curve5Visibility", Lang.Curve5_DisplayName(), true, true);
            var curveVisible6Editor = new SettingEditorItem<bool>("Curve6Visibility", Lang.Curve6_DisplayName(), true, true);
            // Built the same way as the color group: create, initialize with the six items, then
            // register.
            var visibilityEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            visibilityEditor.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), curveVisible1Editor, curveVisible2Editor, curveVisible3Editor, curveVisible4Editor, curveVisible5Editor, curveVisible6Editor);
            editorDefinitionRegistrator.RegisterSettingsEditor(visibilityEditor);


        }

        /// <summary>
        /// Resolves localized text by key from the resource set named after this class in its own
        /// assembly. It gives one accessor per key declared in the class attributes.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Created once, when the static class is first used, and shared by every lookup.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpTable.DpTableDefinitionProvider", typeof(DpTableDefinitionProvider).Assembly);

            public static string DpTableTag_Oae() { return GetText("DpTableTag_Oae"); }
            public static string Display_Name() { return GetText("Display_Name"); }
            public static string Curve1_DisplayName() { return GetText("Curve1_DisplayName"); }
            public static string Curve2_DisplayName() { return GetText("Curve2_DisplayName"); }
            public static string Curve3_DisplayName() { return GetText("Curve3_DisplayName"); }
            public static string Curve4_DisplayName() { return GetText("Curve4_DisplayName"); }
            public static string Curve5_DisplayName() { return GetText("Curve5_DisplayName"); }
            public static string Curve6_DisplayName() { return GetText("Curve6_DisplayName"); }
            public static string CurveVisibility_DisplayName() { return GetText("CurveVisibility_DisplayName"); }
            public static string CurveVisibility_Description() { return GetText("CurveVisibility_Description"); }
            public static string CurveColorCaption() { return GetText("CurveColorCaption"); }
            public static string CurveColorDescription() { return GetText("CurveColorDescription"); }

            /// <summary>
            /// Uses the current UI culture through ResourceManager.GetString. A null result means
            /// no resource exists for the key, and it becomes an exception naming the key instead
            /// of a null label reaching the editors.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
