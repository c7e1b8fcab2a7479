/*
 * Describes a table report element for a report builder. GetDefinitions offers one definition
 * carrying freshly built default settings, and CreateElement yields a view model from the injected
 * factory. RegisterSettingsEditors registers three editors: view mode, six curve colors and six
 * curve visibilities. The setting keys and defaults appear both in GetDefaultSettings and in
 * RegisterSettingsEditors, so the two must be changed together. All captions except the visibility
 * item labels come from the nested Lang class, which throws when a resource key is missing.
 */
namespace IxbeVel.Oae.TePresentation.ReportElementDefinition.TeTable
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Oae.Interface;
    using IxbeVel.Oae.TePresentation.ViewModel.TeTable;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Tools.CustomTool.Interface;

    /// <summary>
    /// Provides definitions for teTable definition elements
    /// </summary>
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("TeTableTag_Oae", "Otoacoustic Emission")]
    [GenerateLangText("Display_Name", "Te Table")]
    [GenerateLangText("Setting_Curve1_Color_Tag", "Curve 1")]
    [GenerateLangText("Setting_Curve2_Color_Tag", "Curve 2")]
    [GenerateLangText("Setting_Curve3_Color_Tag", "Curve 3")]
    [GenerateLangText("Setting_Curve4_Color_Tag", "Curve 4")]
    [GenerateLangText("Setting_Curve5_Color_Tag", "Curve 5")]
    [GenerateLangText("Setting_Curve6_Color_Tag", "Curve 6")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the colors that are used for curves")]
    [GenerateLangText("CurveVisibility_DisplayName", "Ear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    public class TeTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Returned as ElementType and passed with version 1 into the settings value object, so it
        /// tags the definition and every default setting set built here.
        /// </summary>
        private const string SETTING_ELEMENT_TYPE = "IxbeVel.Oae.TePresentation.ReportElementDefinition.TeTable";
        private const int SETTING_VERSION = 1;

        /// <summary>
        /// Supplies the ready-made view-mode editor that RegisterSettingsEditors registers under
        /// the "TeTableViewMode" key.
        /// </summary>
        private readonly ITeOaeReportElementSettingsProvider _dpOaeReportElementSettingsProvider;
        private readonly ILogger _logger;
        /// <summary>
        /// Filled from the constructor parameter named speechTableFactory; CreateElement returns
        /// whatever its CreateInstance yields.
        /// </summary>
        private readonly IObjectFactory<ITeTableViewModel> _teTableFactory;

        /// <summary>
        /// Each RegisterSettingsEditors call takes one instance from this factory and one from the
        /// bool factory below.
        /// </summary>
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactoryCurve;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        public string ElementType => SETTING_ELEMENT_TYPE;

        public int ElementVersion => SETTING_VERSION;

        /// <summary>
        /// No argument is null-checked, so a missing dependency only fails when the member using it
        /// is first called.
        /// </summary>
        public TeTableDefinitionProvider(IObjectFactory<ITeTableViewModel> speechTableFactory, ITeOaeReportElementSettingsProvider dpOaeReportElementSettingsProvider, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactoryCurve, ILogger logger)
        {
            _dpOaeReportElementSettingsProvider = dpOaeReportElementSettingsProvider;
            _teTableFactory = speechTableFactory;
            _logger = logger;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactoryCurve = colorSettingEditorDefinitionFactoryCurve;
        }

        public IReportElement CreateElement()
        {
            return _teTableFactory.CreateInstance();
        }

        /// <summary>
        /// Builds a one-item list on every call, with a new default settings object each time; the
        /// tag and display name are looked up through Lang and throw InvalidOperationException if
        /// their resources are missing.
        /// </summary>
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var tags = new List<string> { Lang.TeTableTag_Oae() };

            return new List<ReportElementDefinition>()
            {
                new ReportElementDefinition(Lang.Display_Name(), ElementType, GetDefaultSettings(), tags)
            };
        }

        /// <summary>
        /// Ignores both arguments and always returns true.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// The keys and values here must match the items in RegisterSettingsEditors; for example,
        /// the view mode is stored as the enum name "BodyPlotMode" via ToString, and all six curves
        /// start visible.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("TeTableViewMode", OaeViewMode.BodyPlotMode.ToString())
                .SetColorSetting("ColorCurve1", "#9400D3")
                .SetColorSetting("ColorCurve2", "#FF8C00")
                .SetColorSetting("ColorCurve3", "#87CEFA")
                .SetColorSetting("ColorCurve4", "#008000")
                .SetColorSetting("ColorCurve5", "#FF69B4")
                .SetColorSetting("ColorCurve6", "#FFFF00")
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true)
                .SetBooleanSetting("Curve6Visibility", true);
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Uses the same "TeTableViewMode" key as the default settings, so the editor acts on
            // the stored view mode.
            editorDefinitionRegistrator.RegisterSettingsEditor(_dpOaeReportElementSettingsProvider.GetViewModeReportElementSetting("TeTableViewMode"));

            // The key and the third argument repeat the key and default color from
            // GetDefaultSettings for the same curve; the captions come from Lang.
            var curve1 = new SettingEditorItem<string>("ColorCurve1", Lang.Setting_Curve1_Color_Tag(), "#9400D3", true);
            var curve2 = new SettingEditorItem<string>("ColorCurve2", Lang.Setting_Curve2_Color_Tag(), "#FF8C00", true);
            var curve3 = new SettingEditorItem<string>("ColorCurve3", Lang.Setting_Curve3_Color_Tag(), "#87CEFA", true);
            var curve4 = new SettingEditorItem<string>("ColorCurve4", Lang.Setting_Curve4_Color_Tag(), "#008000", true);
            var curve5 = new SettingEditorItem<string>("ColorCurve5", Lang.Setting_Curve5_Color_Tag(), "#FF69B4", true);
            var curve6 = new SettingEditorItem<string>("ColorCurve6", Lang.Setting_Curve6_Color_Tag(), "#FFFF00", true);
            // Initialize is called before registering, so the definition handed to the registrator
            // already holds its caption, description and all six items in curve order.
            var colorSettingEditorDefinitionCurves = _colorSettingEditorDefinitionFactoryCurve.CreateInstance();
            colorSettingEditorDefinitionCurves.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(), curve1, curve2, curve3, curve4, curve5, curve6);
            editorDefinitionRegistrator.RegisterSettingsEditor(colorSettingEditorDefinitionCurves);

            // Unlike the color items, these captions are fixed English strings rather than Lang
            // lookups; each default of true matches the defaults in GetDefaultSettings.
            var visibleItems = new[]
            {
                new SettingEditorItem<bool>("Curve1Visibility","Curve 1", true, true),
                new SettingEditorItem<bool>("Curve2Visibility","Curve 2", true, true),
                new SettingEditorItem<bool>("Curve3Visibility","Curve 3", true, true),
                new SettingEditorItem<bool>("Curve4Visibility","Curve 4", true, true),
                new SettingEditorItem<bool>("Curve5Visibility","Curve 5", true, true),
                new SettingEditorItem<bool>("Curve6Visibility","Curve 6", true, true)

            };
            // Follows the same create, initialize and register order as the color editor above.
            var visibleCurveisSetting = _boolSettingEditorDefinitionFactory.CreateInstance();
            visibleCurveisSetting.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), visibleItems);
            editorDefinitionRegistrator.RegisterSettingsEditor(visibleCurveisSetting);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the provider's full type name, and the resources are read from the
            /// provider's own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Oae.TePresentation.ReportElementDefinition.TeTable.TeTableDefinitionProvider", typeof(TeTableDefinitionProvider).Assembly);

            public static string TeTableTag_Oae() => GetString("TeTableTag_Oae");

            public static string Display_Name() => GetString("Display_Name");

            public static string Setting_Curve1_Color_Tag() => GetString("Setting_Curve1_Color_Tag");

            public static string Setting_Curve2_Color_Tag() => GetString("Setting_Curve2_Color_Tag");

            public static string Setting_Curve3_Color_Tag() => GetString("Setting_Curve3_Color_Tag");

            public static string Setting_Curve4_Color_Tag() => GetString("Setting_Curve4_Color_Tag");

            public static string Setting_Curve5_Color_Tag() => GetString("Setting_Curve5_Color_Tag");

            public static string Setting_Curve6_Color_Tag() => GetString("Setting_Curve6_Color_Tag");

            public static string CurveColorCaption() => GetString("CurveColorCaption");

            public static string CurveColorDescription() => GetString("CurveColorDescription");

            public static string CurveVisibility_DisplayName() => GetString("CurveVisibility_DisplayName");

            public static string CurveVisibility_Description() => GetString("CurveVisibility_Description");

            /// <summary>
            /// ResourceManager.GetString looks the key up for the current UI culture; a null result
            /// is turned into an exception naming the key instead of being returned as a caption.
            /// </summary>
            private static string GetString(string key)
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
