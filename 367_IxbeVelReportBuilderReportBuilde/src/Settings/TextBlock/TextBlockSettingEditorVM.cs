/*
 * Shares the shape of StringSettingEditorVM but reads and writes through the translatable
 * accessors of IReportElementSettings, the same store StringFormatEditorVM uses for its format
 * text. The key-based constructor wraps one item and chains to the params constructor, which feeds
 * the base class. RegisterResource points at this editor's own XAML file.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using JetBrains.Annotations;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TextBlock
{
    [RegisterResource("Settings\\TextBlock\\Resources.xaml")]
    public class TextBlockSettingEditorVM : SettingEditorVMBase<string>
    {
        /// <summary>
        /// displayName is used for the editor and again as the single item's second argument.
        /// </summary>
        public TextBlockSettingEditorVM([NotNull] string settingKeyToEdit, [NotNull, UsedImplicitly] string displayName, [NotNull] string description, [NotNull, UsedImplicitly] string defaultValue, bool isWysWygSetting)
            : this(displayName, description, new SettingEditorItem<string>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting))
        {

        }


        public TextBlockSettingEditorVM([NotNull] string displayName, [NotNull] string description, [NotNull] params SettingEditorItem<string>[] items) 
            : base(displayName, description, items)
        {
        }

        /// <summary>
        /// Writes via SetTranslatableSetting rather than SetStringSetting, so values land in the
        /// translatable store.
        /// </summary>
        protected internal override void SetSetting(IReportElementSettings elementSetting, string key, string value)
        {
            elementSetting.SetTranslatableSetting(key, value);
        }

        /// <summary>
        /// Reads from the same translatable store that SetSetting writes to.
        /// </summary>
        protected internal override string GetSetting(IReportElementSettings elementSetting, string key)
        {
            return elementSetting.GetTranslatableSetting(key);
        }
    }
}
