/*
 * Edits color settings through the shared SettingEditorVMBase, storing each value as a string
 * through the color accessors of IReportElementSettings.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.ColorSettingEditor
{
	[RegisterResource("Settings\\ColorSettingEditor\\Resources.xaml")]
	public class ColorSettingEditorVM : SettingEditorVMBase<String>
	{
		/// <summary>
		/// Wraps one key into a single-item array and uses displayName both for the editor and for
		/// the item.
		/// </summary>
		public ColorSettingEditorVM(String settingKeyToEdit, String displayName, String description, String defaultValue,
			Boolean isWysWygSetting)
			: this(displayName, description,
			new[] { new SettingEditorItem<String>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting) })
		{ }


		public ColorSettingEditorVM(String displayName, String description, params SettingEditorItem<String>[] items)
			: base(displayName, description, items)
		{ }


		/// <summary>
		/// The base class calls these two overrides with each item's key; values go through the
		/// color accessors rather than the plain string ones.
		/// </summary>
		protected internal override void SetSetting(IReportElementSettings elementSetting, String key, String value)
		{
			elementSetting.SetColorSetting(key, value);
		}

		protected internal override String GetSetting(IReportElementSettings elementSetting, String key)
		{
			return elementSetting.GetColorSetting(key);
		}
	}
}
