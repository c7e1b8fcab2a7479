/*
 * Defines the report-builder element type for the DLI table, where the user picks which ear to
 * show. Attributes register it with dependency injection as an element definition provider and a
 * settings provider, and elements come from an injected view-model factory. The default settings
 * stamp the element type and version and set the ear to Left. RegisterSettingsEditors keeps the
 * base class editors and adds a string-as-enum editor offering Left and Right. That editor stores
 * enum member names while showing localized labels. All display text is read through the nested
 * Lang class, which throws when a resource key is missing.
 */
namespace IxbeVel.Audiometry.DliPresentation.ReportElementDefinition.DliTable
{
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Register = Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using IxbeVel.Audiometry.Interface;
    using Jalvetro.Tools.CustomTool.Interface;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Each GenerateLangText pairs a resource key with its default text; Lang has one matching
    /// lookup method per key.
    /// </summary>
    [Register.RegisterType(typeof(IReportElementDefinitionProvider))]
    [Register.RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("DliTable", "DLI Table")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("Dli_Tag", "Audiometry Other")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("Left", "Left")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("Right", "Right")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("EarState_DisplayName", "Ear")] // Remember to update language resources after changing this value. (in Resources.resw)
    [GenerateLangText("EarState_Description", "Select ear to show data for.")] // Remember to update language resources after changing this value. (in Resources.resw)
    public class DliTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Every CreateElement call asks this factory for the element's view model.
        /// </summary>
        private IObjectFactory<IDliTableViewModel> _factory;
        /// <summary>
        /// Asked for one new ear editor each time RegisterEarStateSettingEditor runs.
        /// </summary>
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditorDefinition;
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Stamped into the default settings together with ELEMENT_VERSION; changing either changes
        /// the identity written into new settings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.DliPresentation.ReportElementDefinition.DliTable";
        /// <summary>
        /// Used by both GetDefaultSettings and the ear editor, so the editor reads and writes the
        /// same value the defaults seed.
        /// </summary>
        private const string EAR_SETTING_KEY = "EarStateKey";

        /// <summary>
        /// The display name and show-only texts are resolved once and passed to the base class with
        /// the bool editor factory. A missing resource key makes Lang throw here, so construction
        /// fails.
        /// </summary>
        public DliTableDefinitionProvider(IObjectFactory<IDliTableViewModel> factory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditorDefinition
            ) : base(
                Lang.DliTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _stringAsEnumSettingEditorDefinition = stringAsEnumSettingEditorDefinition;
        }

        public override IReportElement CreateElement()
            => _factory.CreateInstance();

        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => ELEMENT_VERSION;

        /// <summary>
        /// Matches SHOW_ONLY_IF_CONTENT_KEY in the DLI comment table view model.
        /// </summary>
        public override string SettingKey => "ShowOnlyIfContent";

        /// <summary>
        /// Re-read from resources on every access.
        /// </summary>
        public override string Tag => Lang.Dli_Tag();

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Delegates to GetDefaultSettings, which holds the only default this element defines,
            // the ear.
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors go first and the ear editor is appended after them.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterEarStateSettingEditor(editorDefinitionRegistrator);
        }

        private void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // List order matters: First() below makes the first item the editor's default. With
            // Left first, the editor default agrees with GetDefaultSettings. Swapping the entries
            // would make the editor default Right while new settings still default to Left. Each
            // item's stored value is the enum member name from ToString(), for example "Left", and
            // its label comes from Lang.
            var earStateSettingItems = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(Ear.Right.ToString(), Lang.Right()),
            };
            var earStateSettingEditor = _stringAsEnumSettingEditorDefinition.CreateInstance();
            // The arguments are setting key, display name, description, default item, and the full
            // set of choices as an array.
            earStateSettingEditor.Initialize(
                EAR_SETTING_KEY, Lang.EarState_DisplayName(), Lang.EarState_Description(),
                earStateSettingItems.First(),
                earStateSettingItems.ToArray()
                );
            editorDefinitionRegistrator.RegisterSettingsEditor(earStateSettingEditor);
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            var elementDefinitionSettings = new ReportElementSettingsVO(ElementType, ElementVersion);
            // Ear.Left.ToString() gives the member name "Left", so the stored value does not
            // depend on the UI language. Only the labels in the editor are localized.
            elementDefinitionSettings = elementDefinitionSettings.SetStringSetting(EAR_SETTING_KEY, Ear.Left.ToString());
            return elementDefinitionSettings;
        }

        /// <summary>
        /// The ResourceManager base name is this provider's full type name. GetString follows the
        /// current UI culture, and every method throws InvalidOperationException when its key
        /// resolves to null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DliTable() // "DLI Table"
            {
                string resource = _rm.GetString("DliTable");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DliTable");
                return resource;
            }

            public static string Dli_Tag() // "Audiometry Other"
            {
                string resource = _rm.GetString("Dli_Tag");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Dli_Tag");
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
            /// Display label only; the setting value stored for this choice is Ear.Left.ToString().
            /// </summary>
            public static string Left() // "Left"
            {
                string resource = _rm.GetString("Left");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Left");
                return resource;
            }

            /// <summary>
            /// Display label only; the setting value stored for this choice is
            /// Ear.Right.ToString().
            /// </summary>
            public static string Right() // "Right"
            {
                string resource = _rm.GetString("Right");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Right");
                return resource;
            }

            public static string EarState_DisplayName() // "Ear"
            {
                string resource = _rm.GetString("EarState_DisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: EarState_DisplayName");
                return resource;
            }

            public static string EarState_Description() // "Select ear to show data for."
            {
                string resource = _rm.GetString("EarState_Description");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: EarState_Description");
                return resource;
            }

            /// <summary>
            /// A static field initializer, so it is ready before any Lang method reads it.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.DliPresentation.ReportElementDefinition.DliTable.DliTableDefinitionProvider", typeof(DliTableDefinitionProvider).Assembly);
        }
    }
}
