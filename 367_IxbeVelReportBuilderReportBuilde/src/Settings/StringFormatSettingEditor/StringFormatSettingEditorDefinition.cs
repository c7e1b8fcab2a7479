/*
 * Holds the five values passed to Initialize and builds a new StringFormatEditorVM from them on
 * each GetSettingEditor call; Initialize is expected to come first.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using JetBrains.Annotations;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.StringFormatSettingEditor
{
    [RegisterType(typeof(IStringFormatEditorDefinition))]
    public class StringFormatSettingEditorDefinition : IStringFormatEditorDefinition
    {
        /// <summary>
        /// Key of the translatable setting that holds the format string.
        /// </summary>
        string _settingKeyToEdit;
        /// <summary>
        /// Key of the string setting read to pick the formatting type.
        /// </summary>
        string _formattingTypeKey;
        string _displayName;
        string _description;
        string _defaultValue;

        /// <summary>
        /// Arguments follow the view model constructor's order: setting key, formatting key,
        /// display name, description, default.
        /// </summary>
        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new StringFormatEditorVM(_settingKeyToEdit, _formattingTypeKey, _displayName, _description, _defaultValue);
        }

        /// <summary>
        /// defaultValue has no NotNull mark; it only becomes the view model's StringFormat until
        /// that view model's Initialize runs.
        /// </summary>
        public void Initialize([NotNull]string settingKeyToEdit, [NotNull]string formattingTypeKey, [NotNull]string displayName, [NotNull]string description, string defaultValue)
        {
            _settingKeyToEdit = settingKeyToEdit;
            _displayName = displayName;
            _description = description;
            _defaultValue = defaultValue;
            _formattingTypeKey = formattingTypeKey;
        }
    }
}
