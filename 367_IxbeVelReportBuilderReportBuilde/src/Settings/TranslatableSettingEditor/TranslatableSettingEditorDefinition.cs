/*
 * Holds the display name, description and setting items captured by one of the Initialize
 * overloads, and builds a new TranslatableSettingEditorVM from them on each GetSettingEditor call.
 * The items array is passed as is, so every editor built shares the same item objects.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TranslatableSettingEditor
{
	[RegisterType(typeof(ITranslatableSettingEditorDefinition))]
	public class TranslatableSettingEditorDefinition : ITranslatableSettingEditorDefinition
	{
		private string _displayName;
		private string _description;

		private SettingEditorItem<string>[] _items;

		public void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting)
		{
			// The single item gets an empty display name here, and the shorter overload passes
			// false for isWysWygSetting.
			Initialize (displayName, description, new SettingEditorItem<string>(settingKeyToEdit, string.Empty, defaultValue, isWysWygSetting));
		}
		public void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue)
		{
			Initialize(settingKeyToEdit, displayName, description, defaultValue, false);
		}

		public void Initialize(string displayName, string description, params SettingEditorItem<string>[] elements)
		{
			_displayName = displayName;
			_description = description;
			_items = elements;
		}

		public IReportElementSettingsEditorViewModel GetSettingEditor()
		{
			return new TranslatableSettingEditorVM(_displayName, _description, _items);
		}
	}
}
