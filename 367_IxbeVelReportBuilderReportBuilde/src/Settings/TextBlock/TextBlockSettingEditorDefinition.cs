/*
 * Holds the labels and editable items for a text block editor and builds its view model on demand.
 * Either Initialize overload must run before GetSettingEditor, which passes the stored display
 * name, description and items to a new TextBlockSettingEditorVM on each call.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TextBlock
{
    [RegisterType(typeof(ITextBlockSettingEditorDefinition))]
    public class TextBlockSettingEditorDefinition : ITextBlockSettingEditorDefinition
    {
        #region ITextBlockSettingEditorDefinition Members

        /// <include file='DocumentationIntlParDefs.xml' path='//Members[@name="ITextBlockSettingEditorDefinition"]/*' />
        public void Initialize(string displayName, string description,
            params SettingEditorItem<string>[] elements)
        {
            _displayName = displayName;
            _description = description;
            _items = elements;
        }

        /// <include file='DocumentationIntlParDefs.xml' path='//Members[@name="ITextBlockSettingEditorDefinition"]/*' />
        public void Initialize(string settingKeyToEdit, string displayName, string description,
            string defaultValue)
        {
            // Single-key form: wraps the key in one SettingEditorItem together with an empty
            // string, the default value and false, then delegates to the list overload.
            Initialize(displayName, description, new[] { new SettingEditorItem<string>(settingKeyToEdit, "", defaultValue, false) });
        }

        #endregion

        #region IReportElementSettingsEditorDefinition Members

        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            // A new view model on each call, so separate editors do not share edit state.
            return new TextBlockSettingEditorVM(_displayName, _description, _items);
        }

        #endregion

        private string _displayName;
        private string _description;
        private SettingEditorItem<string>[] _items;
    }
}
