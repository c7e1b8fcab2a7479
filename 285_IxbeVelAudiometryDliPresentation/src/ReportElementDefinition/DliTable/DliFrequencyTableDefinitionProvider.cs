/*
 * Defines the report-builder element type for the DLI frequency table. Its attributes register it
 * with dependency injection as both an element definition provider and a settings provider.
 * Element instances come from an injected view-model factory. GetElementDefinitions builds the
 * default settings for this element type and version, holding a translatable header text seeded
 * with the localized default. RegisterSettingsEditors lets the base class register its editors
 * first, then adds one translatable-string editor bound to the same header text key. Every
 * user-facing string comes from the nested Lang class, which reads keyed strings from an embedded
 * resource and throws if a key is missing.
 */
namespace IxbeVel.Audiometry.DliPresentation.ReportElementDefinition.DliTable
{
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Register = Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.Utilities;
    using IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using Jalvetro.Tools.CustomTool.Interface;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Each GenerateLangText pairs a resource key with its default text, and the nested Lang class
    /// has one lookup method per key.
    /// </summary>
    [Register.RegisterType(typeof(IReportElementDefinitionProvider))]
    [Register.RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("DliTable", "DLI Frequnecy Table")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("DefaultHeaderText", "DLI")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("Dli_Tag", "Audiometry Other")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("HeaderTextDisplayName", "Header Text")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("HeaderTextDescription", "Change Header Text")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")] // Remember to update language resources after changing this value. (in Resources.resw)
    public class DliFrequencyTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Every CreateElement call goes through this factory, so the element's behaviour lives in
        /// the view model it produces.
        /// </summary>
        private IObjectFactory<IDliFrequencyTableViewModel> _factory;
        /// <summary>
        /// Used only by GetHeaderTextSettingEditor, which asks it for a fresh editor each time
        /// settings editors are registered.
        /// </summary>
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;

        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Written, together with ELEMENT_VERSION, into every default settings object, so changing
        /// either changes the identity stamped on new settings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.DliPresentation.ReportElementDefinition.DliFrequencyTable";
        /// <summary>
        /// Shared by the default settings and the header editor; both must use the same key so the
        /// editor edits the value the defaults provide.
        /// </summary>
        private const string HEADER_TEXT_KEY = "HeaderText";

        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        /// <summary>
        /// The same string the DLI comment table view model reads as SHOW_ONLY_IF_CONTENT_KEY.
        /// </summary>
        public override string SettingKey => "ShowOnlyIfContent";
        /// <summary>
        /// Resolved from resources on every access, so it follows the UI culture in effect at that
        /// moment.
        /// </summary>
        public override string Tag => Lang.Dli_Tag();

        /// <summary>
        /// The element display name and the show-only texts are resolved once, here, and handed to
        /// the base class along with the bool editor factory. If a resource key is missing, Lang
        /// throws and the provider cannot be constructed.
        /// </summary>
        public DliFrequencyTableDefinitionProvider(
            IObjectFactory<IDliFrequencyTableViewModel> factory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableStringSettingEditorFactory
            ) : base(Lang.DliTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _translatableStringSettingEditorFactory = translatableStringSettingEditorFactory;
        }

        public override IReportElement CreateElement()
            => _factory.CreateInstance();

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            var elementDefinitionSettings = new ReportElementSettingsVO(ElementType, ElementVersion);
            // The result is reassigned because the settings returned by SetTranslatableSetting are
            // the ones that carry the header text.
            elementDefinitionSettings = elementDefinitionSettings.SetTranslatableSetting(HEADER_TEXT_KEY, Lang.DefaultHeaderText());
            return elementDefinitionSettings;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Calling the base first puts its editors ahead of the header text editor in
            // registration order.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }

        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The key, display name and default value given here match GetElementDefinitions,
            // which also uses HEADER_TEXT_KEY and Lang.DefaultHeaderText().
            var headerTextSettingItem = new SettingEditorItem<string>(
                HEADER_TEXT_KEY, Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var editor = _translatableStringSettingEditorFactory.CreateInstance();
            // Initialize is called before the editor is returned, so callers get an editor that
            // already carries its label, description and setting item.
            editor.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(),
                headerTextSettingItem);
            return editor;
        }

        /// <summary>
        /// The ResourceManager base name is this provider's full type name.
        /// ResourceManager.GetString uses the current UI culture, so each method returns text for
        /// the culture active at call time.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DliTable() // "DLI Frequnecy Table"
            {
                string resource = _rm.GetString("DliTable");
                // A null result means the key exists neither in the culture resources nor in the
                // fallback. Throwing stops an empty label from reaching the UI.
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DliTable");
                return resource;
            }

            public static string DefaultHeaderText() // "DLI"
            {
                string resource = _rm.GetString("DefaultHeaderText");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DefaultHeaderText");
                return resource;
            }

            public static string Dli_Tag() // "Audiometry Other"
            {
                string resource = _rm.GetString("Dli_Tag");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Dli_Tag");
                return resource;
            }

            public static string HeaderTextDisplayName() // "Header Text"
            {
                string resource = _rm.GetString("HeaderTextDisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: HeaderTextDisplayName");
                return resource;
            }

            public static string HeaderTextDescription() // "Change Header Text"
            {
                string resource = _rm.GetString("HeaderTextDescription");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: HeaderTextDescription");
                return resource;
            }

            public static string ShowOnlyDisplayName() // "Show Only If content"
            {
                string resource = _rm.GetString("ShowOnlyDisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: ShowOnlyDisplayName");
                return resource;
            }

            public static string ShowOnlyDescription() // "Show element only if data is available"
            {
                string resource = _rm.GetString("ShowOnlyDescription");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: ShowOnlyDescription");
                return resource;
            }

            /// <summary>
            /// As a static field initializer, this runs before the first Lang method uses it.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.DliPresentation.ReportElementDefinition.DliTable.DliFrequencyTableDefinitionProvider", typeof(DliFrequencyTableDefinitionProvider).Assembly);
        }
    }
}
