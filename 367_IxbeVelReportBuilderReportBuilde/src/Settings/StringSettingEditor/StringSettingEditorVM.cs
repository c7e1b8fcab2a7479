/*
 * Specializes SettingEditorVMBase<string> for plain string settings by mapping reads and writes to
 * the string accessors of IReportElementSettings. The key-based constructor wraps its arguments
 * into a single item and chains to the params constructor. RegisterResource names the XAML file
 * registered with this view model.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using JetBrains.Annotations;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.StringSettingEditor
{
    [RegisterResource("Settings\\StringSettingEditor\\Resources.xaml")]
    public class StringSettingEditorVM : SettingEditorVMBase<string>
    {
        /// <summary>
        /// displayName serves both as the editor's name and as the single item's second argument.
        /// </summary>
        public StringSettingEditorVM([NotNull] string settingKeyToEdit, [NotNull, UsedImplicitly] string displayName, [NotNull] string description, [NotNull, UsedImplicitly] string defaultValue, bool isWysWygSetting)
            : this(displayName, description, new SettingEditorItem<string>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting))
        {

        }


        /// <summary>
        /// Any number of items, including none, is passed straight to the base constructor.
        /// </summary>
        public StringSettingEditorVM([NotNull] string displayName, [NotNull] string description, [NotNull] params SettingEditorItem<string>[] items) 
            : base(displayName, description, items)
        {
        }

        /// <summary>
        /// Uses SetStringSetting, the plain string store; TextBlockSettingEditorVM uses the
        /// translatable store instead.
        /// </summary>
        protected internal override void SetSetting(IReportElementSettings elementSetting, string key, string value)
        {
            elementSetting.SetStringSetting(key, value);
        }

        /// <summary>
        /// Reads with GetStringSetting, matching the store that SetSetting writes to.
        /// </summary>
        protected internal override string GetSetting(IReportElementSettings elementSetting, string key)
        {
            return elementSetting.GetStringSetting(key);
        }
    }
}
