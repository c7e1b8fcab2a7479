/*
 * Keeps a display name, a description and an array of string editor items, and creates a new
 * StringSettingEditorVM from them each time GetSettingEditor is called. The single-key overloads
 * wrap their arguments into one SettingEditorItem<string> and funnel into the params overload, the
 * only one that sets the fields. Until Initialize runs, null fields are handed to the view model.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using JetBrains.Annotations;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.StringSettingEditor
{
    [RegisterType(typeof(IStringSettingEditorDefinition))]
    public class StringSettingEditorDefinition : IStringSettingEditorDefinition
    {
        string _displayName;
        string _description;
        SettingEditorItem<string>[] _items;

        /// <summary>
        /// Builds one item with string.Empty as its second argument; displayName applies to the
        /// editor as a whole.
        /// </summary>
        public void Initialize([NotNull]string settingKeyToEdit, [NotNull]string displayName, [NotNull]string description, string defaultValue, bool isWysWygSetting)
        {
            Initialize(displayName, description, 
                new SettingEditorItem<string>(settingKeyToEdit, string.Empty, defaultValue, isWysWygSetting));
        }

        /// <summary>
        /// Same as above, with isWysWygSetting fixed to false.
        /// </summary>
        public void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue)
        {
            Initialize(settingKeyToEdit, displayName, description, defaultValue, false);
        }

        /// <summary>
        /// Accepts items individually or as an array; a later call replaces everything stored by an
        /// earlier one.
        /// </summary>
        public void Initialize([NotNull]string displayName, [NotNull]string description, [NotNull]params SettingEditorItem<string>[] elements)
        {
            _displayName = displayName;
            _description = description;
            _items = elements;
        }

        /// <summary>
        /// The stored array reference is passed through unchanged to each new view model.
        /// </summary>
        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new StringSettingEditorVM(_displayName, _description, _items);
        }
    }
}
