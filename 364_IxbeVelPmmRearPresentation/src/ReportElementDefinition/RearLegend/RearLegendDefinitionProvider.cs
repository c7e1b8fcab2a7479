/*
 * Defines the legend report element: its type name, version and tag, its default settings, the
 * settings editors shown for it, and the view model created through an injected factory. The base
 * class receives the display name, the show-only-if-content texts and the editor factories in the
 * constructor, and it supplies the shared rear-element settings and editors. This class adds the
 * legend header text on top of them. The header key "LegendHeader" is used both for the default
 * value in GetDefaultSettings and for the editor item, so the two must change together.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearLegend
{
    #region Lang
    [GenerateLangText("RearLegend", "Aided Legend")]
    [GenerateLangText("RearLegendTag", "PMM")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Specify text for legend header.")]
    [GenerateLangText("DefaultHeaderText", "Legend")]
    #endregion
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class RearLegendDefinitionProvider : RearElementDefinitionProviderBase
    {
        /// <summary>
        /// Version and type name reach the default settings through ElementVersion and ElementType,
        /// which GetDefaultSettings passes to the base defaults.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearLegend";

        private readonly IRearReportElementSettingsProvider _settingsProvider;
        private readonly IObjectFactory<IRearLegendViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IStringSettingEditorDefinition> _stringEditorDefinitionFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        public override string SettingKey => "ShowIfContentKey";
        public override string Tag => Lang.RearLegendTag();
        public override int ElementVersion => ELEMENT_VERSION;
        public override string ElementType => ELEMENT_TYPE;

        /// <summary>
        /// Lang texts are read while the base constructor arguments are built, so a missing
        /// resource makes construction throw InvalidOperationException.
        /// </summary>
        public RearLegendDefinitionProvider(IObjectFactory<IRearLegendViewModel> factory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory, IObjectFactory<IStringSettingEditorDefinition> stringSettingFactory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory, IRearReportElementSettingsProvider rearReportElementSettingsProvider) 
            : base(Lang.RearLegend(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription(), colorSettingEditorDefinitionFactory, enumSettingDefinitionFactory)
        {
            _factory = factory;
            _settingsProvider = rearReportElementSettingsProvider;
            _stringEditorDefinitionFactory = stringSettingFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory; 
            _translatableEditorDefinitionFactory = translatableSettingFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Accepts every definition without looking at it or changing the settings.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }
        /// <summary>
        /// Each call asks the factory for a new view model instance.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Base editors are registered first. Then come the header text editor and the shared ear
        /// state, fitting mode, curve color and curve visibility editors, each given an explicit
        /// position from SettingsOrder cast to int.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterHeaderTextSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.LegendHeaderText);
            RegisterEarStateSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.EarState);
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.FittingMode);
            RegisterCurveColorSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.FittingColors);
            RegisterCurveVisibilitySettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.FittingVisible);
        }

        /// <summary>
        /// Builds a translatable editor whose item has key "LegendHeader", label
        /// HeaderTextDisplayName and default value DefaultHeaderText. Each registration takes a
        /// fresh definition from the factory, and the display name is passed both to the item and
        /// to Initialize.
        /// </summary>
        private void RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingOrder)
        {
            var item = new SettingEditorItem<string>("LegendHeader",
                Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var def = _translatableEditorDefinitionFactory.CreateInstance();
            def.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), item);

            editorDefinitionRegistrator.RegisterSettingsEditor(def, settingOrder);
        }

        /// <summary>
        /// Starts from the base class's rear-element defaults for this element type and version and
        /// adds the header text. A newly created legend therefore shows the localized
        /// DefaultHeaderText, whose generated English text is "Legend".
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return GetRearElementDefaultSettings(ElementType, ElementVersion)
                .SetTranslatableSetting("LegendHeader", Lang.DefaultHeaderText());
        }

    }
}
