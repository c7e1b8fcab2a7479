/*
 * Describes the on-target table report element to the report builder: its type and version, its
 * default settings, its settings editors and how the element is created. Dependency injection
 * registers it as both a definition provider and a settings provider and supplies the view model
 * factory, the rear settings provider and the editor factories. It has no curve style or
 * visibility editors, only ear, view mode, fitting mode and five curve colors. The editor keys in
 * RegisterSettingsEditors and the keys in GetDefaultSettings must stay identical.
 */
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetTable;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.OnTargetTable
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("Tag", "PMM")]
    [GenerateLangText("OnTargetTable_DisplayName", "OnTarget Table")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    public partial class OnTargetTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Fixed type identifier paired with ELEMENT_VERSION in the default settings; it is the
        /// namespace text, not the class's full name.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.OnTargetTable";

        /// <summary>
        /// Builds the table view model that CreateElement returns as the report element.
        /// </summary>
        private readonly IObjectFactory<IOnTargetTableViewModel> _factory;
        private readonly IRearReportElementSettingsProvider _settingsProvider;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        
        /// <summary>
        /// The element name and the show-only texts are read from resources for the base
        /// constructor, so a missing resource makes construction throw.
        /// </summary>
        public OnTargetTableDefinitionProvider(IObjectFactory<IOnTargetTableViewModel> factory,
            IRearReportElementSettingsProvider rearReportElementSettingsProvider,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory
            ) : base(Lang.OnTargetTable_DisplayName(), boolSettingFactory, 
            Lang.ShowOnlyDisplayName(), 
            Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _settingsProvider = rearReportElementSettingsProvider;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            _boolSettingEditorDefinitionFactory = boolSettingFactory;
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => ELEMENT_VERSION;

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Values 0 to 3 are passed with each editor registration; there are no curve style or
        /// visibility positions.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            ViewMode,
            FittingMode,
            CurveColors
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The ear key comes from the view model's constant, so the editor and the default
            // share one key. The view mode and fitting mode defaults are stored as ToString text.
            // The color keys and hex defaults must match the items built in
            // RegisterSettingsEditors.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting(OnTargetTableViewModel.REAR_GRAPH_EAR_SETTING_KEY, Ear.None.ToString())
                .SetStringSetting("OnTargetTableFittingMode", FittingMode.Maximum.ToString())
                .SetStringSetting("OnTargetTableViewMode", ViewModes.RealEarResponse.ToString())
                .SetColorSetting("OnTargetCurve1Color", "#9400D3")
                .SetColorSetting("OnTargetCurve2Color", "#FF8C00")
                .SetColorSetting("OnTargetCurve3Color", "#87CEFA")
                .SetColorSetting("OnTargetCurve4Color", "#008000")
                .SetColorSetting("OnTargetCurve5Color", "#FF69B4");
        }

        /// <summary>
        /// Accepts every creation request without looking at its arguments.
        /// </summary>
        public override bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            // Uses the same view model constant as GetDefaultSettings, so the ear editor edits the
            // stored default.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetEarReportElementSetting(OnTargetTableViewModel.REAR_GRAPH_EAR_SETTING_KEY), (int)SettingsOrder.Ear);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetViewModeReportElementSetting("OnTargetTableViewMode"), (int)SettingsOrder.ViewMode);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingsProvider.GetFittingModeElementSetting("OnTargetTableFittingMode"), (int)SettingsOrder.FittingMode);
            // The hex defaults here repeat GetDefaultSettings; changing only one side makes the
            // editor default differ from the stored one.
            SettingEditorItem<string> curve1Setting = new SettingEditorItem<string>("OnTargetCurve1Color", Lang.Curve1_DisplayName(), "#9400D3");
            SettingEditorItem<string> curve2Setting = new SettingEditorItem<string>("OnTargetCurve2Color", Lang.Curve2_DisplayName(), "#FF8C00");
            SettingEditorItem<string> curve3Setting = new SettingEditorItem<string>("OnTargetCurve3Color", Lang.Curve3_DisplayName(), "#87CEFA");
            SettingEditorItem<string> curve4Setting = new SettingEditorItem<string>("OnTargetCurve4Color", Lang.Curve4_DisplayName(), "#008000");
            SettingEditorItem<string> curve5Setting = new SettingEditorItem<string>("OnTargetCurve5Color", Lang.Curve5_DisplayName(), "#FF69B4");

            // A factory-created color editor is initialized with the group texts and five items,
            // then registered at position 3.
            var colorSettingsEditorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            colorSettingsEditorDefinition.Initialize(Lang.CurveColor_DisplayName(), Lang.CurveColor_Description(), curve1Setting, curve2Setting, curve3Setting, curve4Setting, curve5Setting);
            editorDefinitionRegistrator.RegisterSettingsEditor(colorSettingsEditorDefinition, (int)SettingsOrder.CurveColors);
        }

        /// <summary>
        /// Returns the same fixed text on every call, independent of culture.
        /// </summary>
        public override string SettingKey => "ShowIfCOntentKey";

        /// <summary>
        /// Read from resources each time, so it follows the current UI culture.
        /// </summary>
        public override string Tag => Lang.Tag();
    }
}
