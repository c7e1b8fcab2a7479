/*
 * Holds the setup for a color setting editor and builds a new ColorSettingEditorVM from it on
 * request. The key-based Initialize overloads wrap their key in one SettingEditorItem and pass it
 * to the params overload, which stores the display name, description and items.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.ColorSettingEditor
{
	[RegisterType(typeof(IColorSettingsEditorDefinition))]
	public class ColorSettingEditorDefinition : IColorSettingsEditorDefinition
	{
		private String _displayName;
		private String _description;
		private String _defaultColor;
		private SettingEditorItem<String>[] _items;

		/// <summary>
		/// Builds a new view model on each call; before Initialize, the stored values are null.
		/// </summary>
		public IReportElementSettingsEditorViewModel GetSettingEditor()
		{
			return new ColorSettingEditorVM(_displayName, _description, _items);
		}


		public void Initialize(String settingKeyToEdit, String displayName, String description, String defaultValue, Boolean isWysWygSetting)
		{
			_defaultColor = defaultValue;
			Initialize(displayName, description, new SettingEditorItem<String>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting));
		}

		public void Initialize(String settingKeyToEdit, String displayName, String description, String defaultValue)
		{
			// Defaults isWysWygSetting to false.
			Initialize(settingKeyToEdit, displayName, description, defaultValue, false);
		}


		public void Initialize(String displayName, String description, params SettingEditorItem<String>[] element)
		{
			_displayName = displayName;
			_description = description;
			_items = element;
		}
	}
}
