/*
 * Setting editor for translatable string settings that reads and writes each item's value through
 * the settings object's translatable accessors, with all item tracking and event logic inherited
 * from SettingEditorVMBase.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TranslatableSettingEditor
{
	[RegisterResource("Settings\\TranslatableSettingEditor\\Resources.xaml")]
	public class TranslatableSettingEditorVM:SettingEditorVMBase<string>
	{
		/// <summary>
		/// Builds one item for the given key and uses the editor's display name as the item's
		/// display name as well.
		/// </summary>
		public TranslatableSettingEditorVM(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting)
			: this(displayName, description, new SettingEditorItem<string>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting))
		{
		}

		public TranslatableSettingEditorVM(string displayName, string description, params SettingEditorItem<string>[] items)
			: base(displayName, description, items)
		{
		}

		protected internal override void SetSetting(IReportElementSettings elementSetting, string key, string value)
		{
			elementSetting.SetTranslatableSetting(key, value);
		}

		protected internal override string GetSetting(IReportElementSettings elementSetting, string key)
		{
			return elementSetting.GetTranslatableSetting(key);
		}
	}
}
