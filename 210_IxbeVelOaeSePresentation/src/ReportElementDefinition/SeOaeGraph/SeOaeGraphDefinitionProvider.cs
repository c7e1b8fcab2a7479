/*
 * Describes the SOAE graph report element to the report builder: its type and version identity, a
 * default set of setting values, the settings editors, and a factory-made view model instance.
 * GetDefaultSettings and RegisterSettingsEditors use the same setting key strings (view mode, the
 * six curve colors and visibilities, the X-axis caption, SOaeCriteria), so a key renamed in one
 * place must be renamed in the other. The nested Lang class supplies the localized texts from the
 * assembly's resources and throws if a key has no entry. The SettingsOrder values become the
 * integer order passed with each registered editor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Oae.SePresentation;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.SePresentation.ReportElementDefinition.SeOaeGraph
{
    /// <summary>
    /// Each key here matches one Lang method, which reads the text under that key from the
    /// resources; Lang throws when a key has no entry.
    /// </summary>
    [GenerateLangText("SeOaeGraph", "SOAE Graph")]
    [GenerateLangText("SeOaeGraphTag_OAE", "Otoacoustic Emission")]
    [GenerateLangText("SeOaeGraphViewModeDisplayName", "Ear")]
    [GenerateLangText("SeOaeGraphViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("DefaultXAxisCaption", "Spectral Response")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("SoaeCriteriaDisplayName", "SOAE Criteria")]
    [GenerateLangText("SoaeCriteriaDescription", "Level above the noise floor to be considered as Spontaneous OAE.")]
    [GenerateLangText("ShadedSpectralResponse_DisplayName", "Shaded Spectral Response")]
    [GenerateLangText("ShadedSpectralResponse_Description", "Defines the visibility of shaded spectral response.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SeOaeGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        // Both constants are stamped into every ReportElementSettingsVO that GetDefaultSettings
        // builds, through ElementType and ElementVersion.
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Oae.SePresentation.ReportElementDefinition.SeOaeGraph";

        // CreateElement returns a new instance from this factory on each call.
        private readonly IObjectFactory<ITeOaeGraphViewModel> _factory;
        private readonly ISeOaeReportElementSettingsProvider _settingsProvider;
        // Used once per editor registration, to build the single editor that holds both axis
        // captions.
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        // Builds the ear selector whose choices come from GetValidSeTableViewModeValues.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumEditorDefinitionFactory;
        // The same factory is also handed to the base constructor, and
        // GetShadedSpectralResponseSetting uses it for the shaded-response toggle.
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        public override string ElementType { get { return ELEMENT_TYPE; } }
        public override int ElementVersion { get { return ELEMENT_VERSION; } }
        public override string SettingKey { get { return "ShowIfContentKey"; } }
        public override string Tag { get { return Lang.SeOaeGraphTag_OAE(); } }

        // The base call evaluates three Lang texts during construction, so a missing resource key
        // makes construction itself throw.
        public SeOaeGraphDefinitionProvider(
            IObjectFactory<ITeOaeGraphViewModel> factory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory, 
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumEditorDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            ISeOaeReportElementSettingsProvider seOaeReportElementSettingsProvider
            )
            : base(Lang.SeOaeGraph(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
            _settingsProvider = seOaeReportElementSettingsProvider;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _stringAsEnumEditorDefinitionFactory = stringAsEnumEditorDefinitionFactory;
        }

        // Builds a new settings object on each call, so callers never share or change one default
        // instance.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        // Accepts every definition unconditionally; neither argument is read.
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered before the element-specific ones below.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The list always has exactly two entries with Left first, so First() never throws and
            // makes Left the editor default, which matches the Left value GetDefaultSettings
            // writes.
            var enumValuesList = GetValidSeTableViewModeValues();
            var seOaeGraphViewModeParameterEditorDefinition = _stringAsEnumEditorDefinitionFactory.CreateInstance();
            seOaeGraphViewModeParameterEditorDefinition.Initialize("TeOaeGraphViewMode", Lang.SeOaeGraphViewModeDisplayName(), Lang.SeOaeGraphViewModeDescription(), enumValuesList.First(), enumValuesList.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(seOaeGraphViewModeParameterEditorDefinition, (int)SettingsOrder.Ear);

            // The X caption defaults to the localized default caption, the same text
            // GetDefaultSettings stores; the Y caption defaults to an empty string, which per the
            // description text means no caption is shown.
            var xAxisCaption = new SettingEditorItem<string>("TeOaeGraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), Lang.DefaultXAxisCaption());
            var yAxisCaption = new SettingEditorItem<string>("TeOaeGraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), string.Empty);
            var axisCaption = _translatableEditorDefinitionFactory.CreateInstance();
            axisCaption.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), new[] { xAxisCaption, yAxisCaption });
            editorDefinitionRegistrator.RegisterSettingsEditor(axisCaption, (int)SettingsOrder.AxisCaption);

            // The six keys are passed by position, curve 1 to curve 6, and must match the color
            // keys given defaults in GetDefaultSettings.
            var registerSettingsEditor = _settingsProvider.GetCurveColorReportElementSetting(
                "TeOaeCurve1Color", "TeOaeCurve2Color", "TeOaeCurve3Color", "TeOaeCurve4Color", "TeOaeCurve5Color", "TeOaeCurve6Color");
            editorDefinitionRegistrator.RegisterSettingsEditor(registerSettingsEditor, (int)SettingsOrder.CurveColor);

            // Unlike the color keys these carry no TeOae prefix; they must match the
            // Curve1Visibility to Curve6Visibility defaults, all true.
            var curveVisibilitySetting = _settingsProvider.GetCurveVisibilityReportElementSetting("Curve1Visibility", "Curve2Visibility", "Curve3Visibility",
                "Curve4Visibility", "Curve5Visibility", "Curve6Visibility");
            editorDefinitionRegistrator.RegisterSettingsEditor(curveVisibilitySetting, (int)SettingsOrder.CurveVisibility);

            // GetDefaultSettings writes no value for this key, so the only default shown here is
            // the false passed when the editor is initialized.
            var shadedSpectralResponseSettingEditorDefinition =
                GetShadedSpectralResponseSetting("ShadedSpectralResponse");
            editorDefinitionRegistrator.RegisterSettingsEditor(shadedSpectralResponseSettingEditorDefinition, (int)SettingsOrder.ShadedSpectralResponse);

            // The editor edits the same SOaeCriteria key that GetDefaultSettings seeds with 10.
            var soaeCriteriaSetting = _settingsProvider.GetSoaeCriteriaReportElementSetting("SOaeCriteria");
            editorDefinitionRegistrator.RegisterSettingsEditor(soaeCriteriaSetting, (int)SettingsOrder.SoaeCriteria);
        }
        
        // Each Set call returns the settings object, so the chain writes all defaults into the one
        // instance returned at the end. No default is written for the Y-axis caption or the shaded
        // spectral response.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            var elementDefinitions = new ReportElementSettingsVO(ElementType, ElementVersion);

            // OaeViewMode.Left.ToString() gives the member name "Left", the same string the ear
            // editor offers as its first value, so the stored default is one of the editor's
            // choices.
            elementDefinitions.SetStringSetting("TeOaeGraphViewMode", OaeViewMode.Left.ToString())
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
                              .SetStringSetting("GraphType", GraphType.SOAE.ToString())
                              .SetTranslatableSetting("TeOaeGraphXAxisCaption", Lang.DefaultXAxisCaption())
                              .SetDoubleSetting("SOaeCriteria", 10d);

            return elementDefinitions;
        }

        // Each entry pairs the enum member name, which is stored as the setting value, with its
        // localized label shown to the user.
        private List<EnumSettingValueVO> GetValidSeTableViewModeValues()
        {
            var modeValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(OaeViewMode.Right.ToString(), Lang.Right()),
            };
            return modeValues;
        }

        // Builds a bool editor for the given key whose initial value is false.
        private IReportElementSettingsEditorDefinition GetShadedSpectralResponseSetting(string settingKey)
        {
            IBoolSettingEditorDefinition editorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            editorDefinition.Initialize(settingKey, Lang.ShadedSpectralResponse_DisplayName(),
                Lang.ShadedSpectralResponse_Description(), false, true);
            return editorDefinition;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Strings are looked up under this base name in the assembly that contains
            /// SeOaeGraphDefinitionProvider.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Oae.SePresentation.ReportElementDefinition.SeOaeGraph.SeOaeGraphDefinitionProvider",
                typeof(SeOaeGraphDefinitionProvider).Assembly);

            public static string SeOaeGraph() { return GetText("SeOaeGraph"); }
            public static string SeOaeGraphTag_OAE() { return GetText("SeOaeGraphTag_OAE"); }
            public static string SeOaeGraphViewModeDisplayName() { return GetText("SeOaeGraphViewModeDisplayName"); }
            public static string SeOaeGraphViewModeDescription() { return GetText("SeOaeGraphViewModeDescription"); }
            public static string Left() { return GetText("Left"); }
            public static string Right() { return GetText("Right"); }
            public static string AxisCaption() { return GetText("AxisCaption"); }
            public static string AxisCaptionDescription() { return GetText("AxisCaptionDescription"); }
            public static string XAxisCaptionSetting_DisplayName() { return GetText("XAxisCaptionSetting_DisplayName"); }
            public static string YAxisCaptionSetting_DisplayName() { return GetText("YAxisCaptionSetting_DisplayName"); }
            public static string DefaultXAxisCaption() { return GetText("DefaultXAxisCaption"); }
            public static string ShowOnlyDisplayName() { return GetText("ShowOnlyDisplayName"); }
            public static string ShowOnlyDescription() { return GetText("ShowOnlyDescription"); }
            public static string SoaeCriteriaDisplayName() { return GetText("SoaeCriteriaDisplayName"); }
            public static string SoaeCriteriaDescription() { return GetText("SoaeCriteriaDescription"); }
            public static string ShadedSpectralResponse_DisplayName() { return GetText("ShadedSpectralResponse_DisplayName"); }
            public static string ShadedSpectralResponse_Description() { return GetText("ShadedSpectralResponse_Description"); }

            /// <summary>
            /// ResourceManager.GetString(key) resolves against the current UI culture and returns
            /// null when no entry is found; that null is turned into an InvalidOperationException
            /// naming the key, instead of returning an empty label.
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

        // Casting to int gives Ear 0, SoaeCriteria 1, CurveColor 2, CurveVisibility 3,
        // ShadedSpectralResponse 4, AxisCaption 5; these values, not the order of the register
        // calls, are what each editor is registered with, and adding a member in the middle shifts
        // every later value.
        private enum SettingsOrder
        {
            Ear,
            SoaeCriteria,
            CurveColor,
            CurveVisibility,
            ShadedSpectralResponse,
            AxisCaption
        }
    }
}
