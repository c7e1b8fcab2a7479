/*
 * Identifies the text format settings by element type and version. It acts both as the provider
 * that registers the editor and as the editor definition it registers. RegisterSettingsEditors
 * passes this instance to the registrator, and each GetSettingEditor call returns a new
 * ReportElementTextFormatSettingViewModel.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TextFormatSettings
{
    /// <summary>
    ///     This definition provides the editor for the text format settings
    ///     and registers itself as settings editor.
    /// </summary>
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class TextFormatReportElementSettingDefinition : IReportElementSettingsEditorDefinition, IReportElementSettingsProvider
    {
        /// <summary>
        /// Shared with both migrators and with TextFormatSettings, so the stored element type and
        /// the migrators' ElementType always match.
        /// </summary>
        public const string TEXTFORMAT_SETTINGS_ELEMENT_TYPE =
            "IxbeVel.ReportBuilder.ReportBuilder.Settings.TextFormatSettings";

        /// <summary>
        /// Current version; the 1→2 and 2→3 migrators for this element type end at this number.
        /// </summary>
        public const int TEXTFORMAT_SETTINGS_VERSION = 3;

        #region IReportElementSettingsEditorDefinition Members

        public string ElementType
        {
            get { return TEXTFORMAT_SETTINGS_ELEMENT_TYPE; }
        }

        public int ElementVersion
        {
            get { return TEXTFORMAT_SETTINGS_VERSION; }
        }

        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new ReportElementTextFormatSettingViewModel();
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            editorDefinitionRegistrator.RegisterSettingsEditor(this);
        }

        #endregion
    }
}
