/*
 * Describes the speech table report element to the report builder: it gives the element's type
 * string, version and tag, builds the element through an injected view-model factory, and defines
 * the element's settings. The default settings hold one boolean, SpeechTableCorrectedScoreMode,
 * set to false. RegisterSettingsEditors lets the base class register its editors first, then adds
 * a bool editor for that same key. The nested Lang class supplies every label from a resource set
 * and throws when a key is missing.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTable;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Audiometry.SpeechPresentation.SettingEditor;

namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTable
{
    /// <summary>
    /// Each key here matches a Lang accessor below, so a key with no resource entry makes that
    /// accessor throw when the label is read.
    /// </summary>
    [GenerateLangText("SpeechTableTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("Display_Name", "Speech Table")]
    [GenerateLangText("AllCorrectScore_DisplayName", "Show 'All Correct' Score")]
    [GenerateLangText("AllCorrectScore_Description", "Shows the percentage of sentences where all words are recognized correctly.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SpeechTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Passed with the version into every settings VO this provider builds, so it ties those
        /// settings to this element.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.Speech.Presentation.ReportElementDefinition.SpeechTable";

        /// <summary>
        /// Paired with ELEMENT_TYPE in GetDefaultSettings as the settings version.
        /// </summary>
        private const int SETTING_VERSION = 1;

        /// <summary>
        /// Produces a new speech table view model on each CreateElement call.
        /// </summary>
        private readonly IObjectFactory<ISpeechTableViewModel> _speechTableFactory;
        /// <summary>
        /// The same factory instance also goes to the base constructor; this copy builds only the
        /// corrected-score editor.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        public override string Tag => Lang.SpeechTableTag_Audiometry();
        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => SETTING_VERSION;

        /// <summary>
        /// The base receives the element's display name and the show-only-if-content label and
        /// description, so it can build its own bool setting.
        /// </summary>
        public SpeechTableDefinitionProvider(IObjectFactory<ISpeechTableViewModel> speechTableFactory, IObjectFactory<IBoolSettingEditorDefinition> boolEditorDefinitionFactory) : 
            base(Lang.Display_Name(), boolEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _speechTableFactory = speechTableFactory;
            _boolSettingEditorDefinitionFactory = boolEditorDefinitionFactory;
        }

        /// <summary>
        /// Returns a new VO on each call, so a caller changing it does not alter later defaults.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            return _speechTableFactory.CreateInstance();
        }

        /// <summary>
        /// Accepts any definition and leaves settingsUpdater untouched, so creation is never
        /// blocked here.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }
        /// <summary>
        /// A fixed key name returned to the base class and other callers.
        /// </summary>
        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// The base editors are registered before the corrected-score editor, which fixes their
        /// order in the registrator.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            var boolEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            // The key must equal the one in GetDefaultSettings, or the editor would edit a setting
            // the defaults never create; false is passed as its default.
            boolEditor.Initialize("SpeechTableCorrectedScoreMode", Lang.AllCorrectScore_DisplayName(), Lang.AllCorrectScore_Description(), false);
            editorDefinitionRegistrator.RegisterSettingsEditor(boolEditor);
        }

        private ReportElementSettingsVO GetDefaultSettings()
        { 
            return new ReportElementSettingsVO(ElementType, ElementVersion).SetBooleanSetting("SpeechTableCorrectedScoreMode", false);
        }

        /// <summary>
        /// Each accessor reads one key and turns a missing entry into an exception instead of
        /// returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource set is named after the provider's fully qualified type name and is
            /// loaded from the provider's own assembly.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTable.SpeechTableDefinitionProvider", typeof(SpeechTableDefinitionProvider).Assembly);

            public static string SpeechTableTag_Audiometry()
            {
                var value = _rm.GetString("SpeechTableTag_Audiometry");

                // ResourceManager.GetString returns null when neither the current culture nor its
                // fallbacks has the key.
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechTableTag_Audiometry");
                }

                return value;
            }

            public static string Display_Name()
            {
                var value = _rm.GetString("Display_Name");

                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Display_Name");
                }

                return value;
            }

            public static string AllCorrectScore_DisplayName()
            {
                var value = _rm.GetString("AllCorrectScore_DisplayName");

                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AllCorrectScore_DisplayName");
                }

                return value;
            }

            public static string AllCorrectScore_Description()
            {
                var value = _rm.GetString("AllCorrectScore_Description");

                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AllCorrectScore_Description");
                }

                return value;
            }

            public static string ShowOnlyDisplayName()
            {
                var value = _rm.GetString("ShowOnlyDisplayName");

                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                }

                return value;
            }

            public static string ShowOnlyDescription()
            {
                var value = _rm.GetString("ShowOnlyDescription");

                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                }

                return value;
            }
        }
    }
}
