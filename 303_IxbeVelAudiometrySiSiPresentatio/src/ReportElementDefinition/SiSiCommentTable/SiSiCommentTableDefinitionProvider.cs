/*
 * Describes the SISI comment table as a report element. It names the element type and version,
 * creates view models through an injected factory, supplies default settings and registers the
 * editors that change them. GetElementDefinitions stores a string "Ear" setting that defaults to
 * EarMode.Both and a translatable "HeaderText" setting. RegisterSettingsEditors lets the base
 * class register its editors first, then adds an ear picker and a header text editor that use
 * those same two keys. The bool editor factory and the show-only-if-content texts go to the base
 * constructor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.Utilities;
using IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiCommentTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiCommentTable
{
    [GenerateLangText("Category", "Audiometry Other")]

    [GenerateLangText("DefaultHeaderText", "SISI Information")]

    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for")]

    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class SiSiCommentTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// The version and the type string travel together into the settings object built by
        /// GetElementDefinitions, marking which element and revision the settings belong to.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiCommentTable";

        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        public override string Tag => Lang.Category();
        public override string SettingKey => "ShowOnlyIfContent";

        private readonly IObjectFactory<ISiSiCommentTableViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;
        /// <summary>
        /// Maps each EarMode value to a display string read from SiSiResources; GetEarSettingEditor
        /// uses it for the labels shown in the ear picker.
        /// </summary>
        private readonly EnumResourceProvider<EarMode> _earResourceProvider = new EnumResourceProvider<EarMode>(typeof(SiSiResources));

        /// <summary>
        /// The bool editor factory is not kept here. It goes only to the base constructor, together
        /// with the element display name and the show-only texts.
        /// </summary>
        public SiSiCommentTableDefinitionProvider(IObjectFactory<ISiSiCommentTableViewModel> factory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableStringSettingEditorFactory)
            : base(SiSiCommentTableViewModel.ElementDisplayName, boolSettingEditorDefinitionFactory,
                Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _translatableStringSettingEditorFactory = translatableStringSettingEditorFactory;
        }

        /// <summary>
        /// Each call asks the factory for a new view model instance and returns it as the report
        /// element.
        /// </summary>
        public override IReportElement CreateElement() { return _factory.CreateInstance(); }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Enum values are stored by name, so the default ear is the string "Both". The header
            // default is the translatable DefaultHeaderText.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("Ear", EarMode.Both.ToString())
                .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class registers its editors before the ear and header editors are added.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var editor = _enumSettingEditorFactory.CreateInstance();
            // Each entry pairs the enum name that is saved as the setting value, for example
            // "Left", with its resource text. These names follow the same ToString form that
            // GetElementDefinitions uses for its "Both" default.
            var values = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(EarMode.Left.ToString(), _earResourceProvider.GetString(EarMode.Left)),
                new EnumSettingValueVO(EarMode.Right.ToString(), _earResourceProvider.GetString(EarMode.Right)),
                new EnumSettingValueVO(EarMode.Both.ToString(),  _earResourceProvider.GetString(EarMode.Both)),
            };
            // The editor uses the "Ear" key and offers all three entries. values.First() is the
            // Left entry, and it is passed as the editor's initial item.
            editor.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), values.First(), false, values.ToArray());
            return editor;
        }

        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The item carries the "HeaderText" key and DefaultHeaderText, the same key and
            // default that GetElementDefinitions writes. The editor is initialized with the
            // display name and description around it.
            var translatableHeaderText = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var headerTextEditor = _translatableStringSettingEditorFactory.CreateInstance();
            headerTextEditor.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(),
                translatableHeaderText);
            return headerTextEditor;
        }
    }
}
