/*
 * Holds the display name, description and save-file dialog passed to Initialize, and hands them to
 * a new RtfSettingEditorVM on every GetSettingEditor call, so all editors share one dialog object.
 * Initialize must be called first; before that, editors receive null for all three values.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.SettingEditor
{
    [RegisterType(typeof(IRtfTextElementSettingsEditorDefinitionProvider))]
    public class RtfTextElementSettingsEditorDefinitionProvider : IRtfTextElementSettingsEditorDefinitionProvider
    {
        private string _displayName;
        private string _description;
        private ISaveFileDialog _saveFileDialog;
        public RtfTextElementSettingsEditorDefinitionProvider()
        {
        }

        #region [IRtfElementSettingsEditorDefinitionProvider Members]
        /// <summary>
        /// Returns a new editor on each call; the editors share nothing but the three stored
        /// values.
        /// </summary>
        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new RtfSettingEditorVM(_displayName, _description, _saveFileDialog);
        }
        #endregion



        public void Initialize(string displayName, string description, ISaveFileDialog saveFileDialog)
        {
            _displayName = displayName;
            _description = description;
            _saveFileDialog = saveFileDialog;
        }
    }
}
