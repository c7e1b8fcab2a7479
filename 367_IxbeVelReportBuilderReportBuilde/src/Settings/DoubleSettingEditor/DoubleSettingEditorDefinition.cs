/*
 * Stores a display name, a description and an array of double editor items, and turns them into a
 * new DoubleSettingEditorVM on each GetSettingEditor call. Both single-key Initialize overloads
 * wrap their arguments into one SettingEditorItem<double> and funnel into the params overload,
 * which is the only one that writes the fields. Initialize is expected to run before
 * GetSettingEditor; until then all three fields are still null when handed on.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using JetBrains.Annotations;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.DoubleSettingEditor
{
    [RegisterType(typeof(IDoubleSettingEditorDefinition))]
    public class DoubleSettingEditorDefinition : IDoubleSettingEditorDefinition
    {
        string _displayName;
        string _description;
        private SettingEditorItem<double>[] _items;

        /// <summary>
        /// Builds one item from the key, default and range. Its second argument is string.Empty,
        /// where DoubleSettingEditorVM's key-based constructor passes displayName; here displayName
        /// goes only to the editor as a whole.
        /// </summary>
        public void Initialize([NotNull] string settingKeyToEdit, [NotNull] string displayName, [NotNull] string description, double defaultValue, double minValue, double maxValue, bool isWysWygSetting)
        {
            Initialize(displayName, description, 
                new SettingEditorItem<double>(settingKeyToEdit, string.Empty, defaultValue, isWysWygSetting, minValue, maxValue));
        }

        /// <summary>
        /// Same as the overload above, with isWysWygSetting fixed to false.
        /// </summary>
        public void Initialize(string settingKeyToEdit, string displayName, string description, double defaultValue, double minValue, double maxValue)
        {
            Initialize(settingKeyToEdit, displayName, description, defaultValue, minValue, maxValue, false);
        }

        /// <summary>
        /// Creates a fresh view model on every call, handing over the stored array reference itself
        /// rather than building a new array.
        /// </summary>
        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new DoubleSettingEditorVM(_displayName, _description, _items);
        }

        /// <summary>
        /// Thanks to params, callers may pass items one by one or as an array; zero items gives an
        /// empty array. Each call replaces whatever an earlier call stored.
        /// </summary>
        public void Initialize([NotNull]string displayName, [NotNull]string description, [NotNull]params SettingEditorItem<double>[] element)
        {
            _displayName = displayName;
            _description = description;
            _items = element;
        }
    }
}
