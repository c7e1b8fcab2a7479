/*
 * Describes the report element that shows a noise reduction data table: it gives the element's
 * type, version and localized tag, creates its view model through an injected factory, and
 * supplies a default settings object plus one editor per setting. The settings are joined only by
 * string keys (HeaderText, EarState, FittingMode, Scale, ViewMode, Curve1Color to Curve6Color), so
 * the defaults from GetElementDefinitions and the editors from RegisterSettingsEditors must use
 * the same spellings. Editors may be registered in any order, because each one carries its display
 * position from SettingsOrder. All visible text comes from the nested Lang class, which reads the
 * assembly's resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.DataTable;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.DataTable
{
    // The GenerateLangText attributes pair each resource key with its default text; every key here
    // has a matching Lang method of the same name, so adding a string means adding both.
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("NoiseReductionDataTable_Tag", "PMM")]
    [GenerateLangText("NoiseReductionDataTable", "Noise Reduction Data Table")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]
    [GenerateLangText("ViewMode_DisplayName", "View mode")]
    [GenerateLangText("ViewMode_Description", "Choose from which display mode graph should show data for.")]
    [GenerateLangText("Scale_Spl", "SPL")]
    [GenerateLangText("Scale_Hl", "HL")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("DefaultHeaderText", "Noise Reduction Table")]
    [GenerateLangText("Scale_DisplayName", "Scale")]
    [GenerateLangText("Scale_Description", "Choose graph scale to display data at.")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available")]
    public class NoiseReductionDataTableDefinitionProvider : ElementDefinitionProviderBase
    {
        // Passed into every default settings object through ElementVersion, together with
        // ELEMENT_TYPE.
        const int ELEMENT_VERSION = 1;
        // A fixed identifier, distinct from the localized Tag and display name, that is stamped on
        // the element's settings by GetDefaultSettings.
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionDataTable";

        private IObjectFactory<INoiseReductionDataTableViewModel> _factory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatablestringSettingFactory;
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private INoiseReductionElementSettingsProvider _settingProvider;


        // The int value of each member is the position passed to RegisterSettingsEditor, e.g. Ear
        // is 0 and HeaderText is 5. This ordering is separate from the call order in
        // RegisterSettingsEditors, so reordering members here changes the display order.
        private enum SettingsOrder
        {
            Ear,
            ViewMode,
            FittingMode,
            Scale,
            CurveColors,
            HeaderText
        }

        // Supplies the display texts for the two ViewModes options, read from the
        // ViewModeResources resource type rather than from Lang.
        private readonly EnumResourceProvider<ViewModes> _targetTypeResourceProvider = new EnumResourceProvider<ViewModes>(typeof(ViewModeResources));

        public override string Tag
        {
            get { return Lang.NoiseReductionDataTable_Tag(); }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        // A constant key with no relation to the per-setting keys used below.
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        // The bool editor factory and the two ShowOnlyIfContent strings go only to the base class;
        // this class keeps the other factories and the shared settings provider for its own
        // editors.
        public NoiseReductionDataTableDefinitionProvider(IObjectFactory<INoiseReductionDataTableViewModel> factory,
                                                         IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
                                                         IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
                                                         IObjectFactory<ITranslatableSettingEditorDefinition> stringSettingEditorFactory,
                                                         INoiseReductionElementSettingsProvider settingProvider)
            : base(Lang.NoiseReductionDataTable(), boolSettingEditorFactory, Lang.ShowOnlyIfContent(),
                   Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _translatablestringSettingFactory = stringSettingEditorFactory;
            _settingProvider = settingProvider;
        }

        // Each call asks the factory for a view model instance, which is returned as the report
        // element.
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        // The defaults are rebuilt on each call, so localized strings reflect the current resource
        // lookup.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class registers its own editors first; the editors added here fit around
            // them only through their SettingsOrder positions.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The header editor shows Lang.DefaultHeaderText as its text, while GetDefaultSettings
            // stores Lang.NoiseReductionDataTable under the same HeaderText key.
            RegisterHeaderTextSettingEditor(editorDefinitionRegistrator, Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText(),
                Lang.HeaderTextDescription());
            RegisterEarStateSettingEditor(editorDefinitionRegistrator);
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator);
            RegisterViewModeSettingEditor(editorDefinitionRegistrator);
            RegisterScaleSettingEditor(editorDefinitionRegistrator);
            RegisterColorSettingEditor(editorDefinitionRegistrator);
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Each Set call returns the settings object, so the chain builds a single value
            // holding every setting. The ear, fitting mode, scale and view mode defaults are the
            // first options of their editors (Left, RealEar, SPL, AudibilityCalculator). The six
            // curve color keys must match those passed to GetCurveColorSetting.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetTranslatableSetting("HeaderText", Lang.NoiseReductionDataTable())
                .SetStringSetting("EarState", Ear.Left.ToString())
                .SetStringSetting("FittingMode", FittingMode.RealEar.ToString())
                .SetStringSetting("Scale", Scale.SPL.ToString())
                .SetStringSetting("ViewMode", ViewModes.AudibilityCalculator.ToString())
                .SetColorSetting("Curve1Color", "#9400D3")
                .SetColorSetting("Curve2Color", "#FF8C00")
                .SetColorSetting("Curve3Color", "#87CEFA")
                .SetColorSetting("Curve4Color", "#008000")
                .SetColorSetting("Curve5Color", "#FF69B4")
                .SetColorSetting("Curve6Color", "#FFFF00");
        }

        private void RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator,
            string displayName, string defaultText, string description)
        {
            // Wraps the key, display name and default text as the value that the translatable
            // editor starts from.
            var settingValue = new SettingEditorItem<string>("HeaderText", displayName, defaultText);

            var settingEditor = _translatablestringSettingFactory.CreateInstance();
            settingEditor.Initialize(displayName, description, settingValue);

            editorDefinitionRegistrator.RegisterSettingsEditor(settingEditor, (int) SettingsOrder.HeaderText);
        }

        private void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The enum name from ToString is the stored value and the Lang text is what the user
            // sees; the stored string must match the one written in GetDefaultSettings, e.g.
            // "Left".
            var earStateTypes = new List<EnumSettingValueVO>
                {
                    new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left()),
                    new EnumSettingValueVO(Ear.Right.ToString(), Lang.Right())
                };

            var settingEditor = _enumSettingEditorFactory.CreateInstance();
            // The list's first entry, Left, is passed as the default selection and the whole list
            // as the choices. This call uses the overload without the bool flag that the other
            // enum editors pass.
            settingEditor.Initialize("EarState", Lang.EarStateDisplayName(), Lang.EarStateDescription(),
                earStateTypes.First(), earStateTypes.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(settingEditor, (int) SettingsOrder.Ear);
        }

        private void RegisterFittingModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var fittingModes = new List<EnumSettingValueVO>
                {
                    new EnumSettingValueVO(FittingMode.RealEar.ToString(), Lang.FittingModeRealEar()),
                    new EnumSettingValueVO(FittingMode.Coupler.ToString(), Lang.FittingModeCoupler())
                };

            var settingEditor = _enumSettingEditorFactory.CreateInstance();
            // Passes true as the flag argument, as the scale editor does; the view mode editor
            // passes false.
            settingEditor.Initialize("FittingMode", Lang.FittingModeDisplayName(), Lang.FittingDescription(),
                fittingModes.First(), true, fittingModes.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(settingEditor, (int) SettingsOrder.FittingMode);
        }

        private void RegisterViewModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Display texts come from _targetTypeResourceProvider instead of Lang, so new
            // ViewModes members need entries in ViewModeResources.
            var viewModeEnumSettingValuesVO = new List<EnumSettingValueVO>
                {
                    new EnumSettingValueVO(ViewModes.AudibilityCalculator.ToString(), _targetTypeResourceProvider.GetString(ViewModes.AudibilityCalculator)),
                    new EnumSettingValueVO(ViewModes.NoiseReduction.ToString(), _targetTypeResourceProvider.GetString(ViewModes.NoiseReduction))
                };


            var viewModeSettingEditor = _enumSettingEditorFactory.CreateInstance();
            viewModeSettingEditor.Initialize("ViewMode", Lang.ViewMode_DisplayName(), Lang.ViewMode_Description(),
                viewModeEnumSettingValuesVO.First(), false, viewModeEnumSettingValuesVO.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(viewModeSettingEditor, (int) SettingsOrder.ViewMode);
        }

        private void RegisterColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The shared settings provider builds a single editor for all six color keys, and that
            // editor is placed at the CurveColors position.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingProvider.GetCurveColorSetting("Curve1Color", "Curve2Color", 
                "Curve3Color", "Curve4Color", "Curve5Color", "Curve6Color"), 
                (int) SettingsOrder.CurveColors);
        }

        // Protected and virtual, so a derived provider can replace the scale options or editor;
        // RegisterSettingsEditors calls whichever override is in effect.
        protected virtual void RegisterScaleSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var scaleValuesVO = new List<EnumSettingValueVO>
                {
                    new EnumSettingValueVO(Scale.SPL.ToString(), Lang.Scale_Spl()),
                    new EnumSettingValueVO(Scale.HL.ToString(), Lang.Scale_Hl())
                };

            var scaleSettingEditor = _enumSettingEditorFactory.CreateInstance();
            scaleSettingEditor.Initialize("Scale", Lang.Scale_DisplayName(), Lang.Scale_Description(),
                scaleValuesVO.First(), true, scaleValuesVO.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(scaleSettingEditor, (int) SettingsOrder.Scale);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is this provider's full type name, looked up in the assembly
            /// that contains this class.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.DataTable.NoiseReductionDataTableDefinitionProvider",
                typeof(NoiseReductionDataTableDefinitionProvider).Assembly);

            public static string NoiseReductionDataTable_Tag() { return GetString("NoiseReductionDataTable_Tag"); }

            public static string NoiseReductionDataTable() { return GetString("NoiseReductionDataTable"); }

            public static string Left() { return GetString("Left"); }

            public static string Right() { return GetString("Right"); }

            public static string EarStateDisplayName() { return GetString("EarStateDisplayName"); }

            public static string EarStateDescription() { return GetString("EarStateDescription"); }

            public static string FittingModeDisplayName() { return GetString("FittingModeDisplayName"); }

            public static string FittingDescription() { return GetString("FittingDescription"); }

            public static string FittingModeRealEar() { return GetString("FittingModeRealEar"); }

            public static string FittingModeCoupler() { return GetString("FittingModeCoupler"); }

            public static string ViewMode_DisplayName() { return GetString("ViewMode_DisplayName"); }

            public static string ViewMode_Description() { return GetString("ViewMode_Description"); }

            public static string Scale_Spl() { return GetString("Scale_Spl"); }

            public static string Scale_Hl() { return GetString("Scale_Hl"); }

            public static string HeaderTextDisplayName() { return GetString("HeaderTextDisplayName"); }

            public static string HeaderTextDescription() { return GetString("HeaderTextDescription"); }

            public static string DefaultHeaderText() { return GetString("DefaultHeaderText"); }

            public static string Scale_DisplayName() { return GetString("Scale_DisplayName"); }

            public static string Scale_Description() { return GetString("Scale_Description"); }

            public static string ShowOnlyIfContent() { return GetString("ShowOnlyIfContent"); }

            public static string ShowOnlyIfContent_Description() { return GetString("ShowOnlyIfContent_Description"); }

            /// <summary>
            /// Resolves the key for the current UI culture through the ResourceManager. A missing
            /// key throws InvalidOperationException rather than returning null, so a misspelled key
            /// fails when that text is first requested.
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
