/*
 * Edits boolean settings through the shared SettingEditorVMBase, adding only how a boolean value
 * is read from and written to an IReportElementSettings.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.BoolSettingEditor
{
	[RegisterResource("Settings\\BoolSettingEditor\\Resources.xaml")]
	public class BoolSettingEditorVM : SettingEditorVMBase<Boolean>
	{
		/// <summary>
		/// Wraps one key into a single-item array, here using displayName as the item's display
		/// name as well.
		/// </summary>
		public BoolSettingEditorVM(String settingKeyToEdit, String displayName, String description, Boolean defaultValue, Boolean isWysWygSetting)
			: this(displayName, description,
			new[] { new SettingEditorItem<Boolean>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting) })
		{ }

		public BoolSettingEditorVM(String displayName, String description, params SettingEditorItem<Boolean>[] items)
			: base(displayName, description, items)
		{ }

		/// <summary>
		/// The base class calls these two overrides with each item's key, and they map it onto the
		/// boolean accessors of the settings object.
		/// </summary>
		protected internal override void SetSetting(IReportElementSettings elementSetting, String key, Boolean value)
		{
			elementSetting.SetBooleanSetting(key, value);
		}

		protected internal override Boolean GetSetting(IReportElementSettings elementSetting, String key)
		{
			return elementSetting.GetBooleanSetting(key);
		}
	}
}
