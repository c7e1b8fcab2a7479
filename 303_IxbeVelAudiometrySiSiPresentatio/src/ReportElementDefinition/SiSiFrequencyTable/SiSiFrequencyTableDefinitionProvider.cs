/*
 * Describes the SISI frequency table as a report element with a fixed type string and version,
 * view models created from an injected factory, and one translatable header setting.
 * GetElementDefinitions returns defaults that hold "FrequencyHeaderKey" set to DefaultHeaderText.
 * RegisterSettingsEditors adds a translatable editor for that same key after the base class
 * editors. The bool editor factory and the show-only-if-content texts are handed to the base
 * constructor.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiFrequencyTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiFrequencyTable
{
    [GenerateLangText("SisiTable", "SISI Frequency Table")]

    [GenerateLangText("SISI_Tag", "Audiometry Other")]

    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [GenerateLangText("DefaultHeaderText", "SISI")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class SiSiFrequencyTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiFrequencyTable";

        public override string ElementType { get { return ELEMENT_TYPE; } }
        public override int ElementVersion { get { return ELEMENT_VERSION; } }
        public override string SettingKey { get { return "ShowOnlyIfContent"; } }
        public override string Tag { get { return Lang.SISI_Tag(); } }

        /// <summary>
        /// These hold the factories this class calls later: one for view models in CreateElement,
        /// and one for the header editor in RegisterHeaderTextSetting.
        /// </summary>
        private readonly IObjectFactory<ISiSiFrequencyTableTableViewModel> _factory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditor;

        public SiSiFrequencyTableDefinitionProvider(IObjectFactory<ISiSiFrequencyTableTableViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditorDefinition,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditor)
            : base(Lang.SisiTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(),
                Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _translatableSettingEditor = translatableSettingEditor;
        }

        /// <summary>
        /// Each call returns a fresh view model from the factory.
        /// </summary>
        public override IReportElement CreateElement() { return _factory.CreateInstance(); }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class editors are registered first, then the header editor.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterHeaderTextSetting(editorDefinitionRegistrator);
        }

        private void RegisterHeaderTextSetting(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // "FrequencyHeaderKey" is the same key that GetDefaultSettings writes, so the editor
            // and the default setting name one value. The item's default text is
            // DefaultHeaderText.
            var translatableHeaderText = new SettingEditorItem<string>("FrequencyHeaderKey",
                Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            // A new editor instance is created on every registration call.
            var editor = _translatableSettingEditor.CreateInstance();
            editor.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), translatableHeaderText);

            editorDefinitionRegistrator.RegisterSettingsEditor(editor);
        }

        public override ReportElementSettingsVO GetElementDefinitions() { return GetDefaultSettings(); }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // ElementType and ElementVersion return the class constants, so the settings carry
            // this element's type string and version 1.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetTranslatableSetting("FrequencyHeaderKey", Lang.DefaultHeaderText());
        }
    }
}
