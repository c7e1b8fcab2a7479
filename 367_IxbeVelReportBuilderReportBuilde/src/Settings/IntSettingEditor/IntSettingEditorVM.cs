/*
 * Edits integer settings through the shared SettingEditorVMBase, adding only how an integer value
 * is read from and written to an IReportElementSettings.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.IntSettingEditor
{
	[RegisterResource("Settings\\IntSettingEditor\\Resources.xaml")]
	public class IntSettingEditorVM : SettingEditorVMBase<Int32>
	{
		/// <summary>
		/// Wraps one key into a single-item array, with the minimum and maximum passed through to
		/// the item.
		/// </summary>
		public IntSettingEditorVM(String settingKeyToEdit, String displayName, String description, Int32 defaultValue,
			Boolean isWysWygSetting, Int32 minValue, Int32 maxValue)
			: this(displayName, description,
			new[] { new SettingEditorItem<Int32>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting, minValue, maxValue) })
		{ }

		public IntSettingEditorVM(String displayName, String description, params SettingEditorItem<Int32>[] items)
			: base(displayName, description, items)
		{ }

		/// <summary>
		/// The base class calls these two overrides with each item's key, and they map it onto the
		/// integer accessors of the settings object.
		/// </summary>
		protected internal override void SetSetting(IReportElementSettings elementSetting, String key, Int32 value)
		{
			elementSetting.SetIntSetting(key, value);
		}

		protected internal override Int32 GetSetting(IReportElementSettings elementSetting, String key)
		{
			return elementSetting.GetIntSetting(key);
		}
	}
}
