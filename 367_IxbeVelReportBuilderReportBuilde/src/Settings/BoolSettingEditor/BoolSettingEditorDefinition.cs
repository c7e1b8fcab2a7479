/*
 * Holds the setup for a boolean setting editor and builds a new BoolSettingEditorVM from it on
 * request. Both single-key Initialize overloads wrap their key in one SettingEditorItem and pass
 * it to the params overload, which is the only one that stores state.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.BoolSettingEditor
{
	[RegisterType(typeof(IBoolSettingEditorDefinition))]
	public class BoolSettingEditorDefinition : IBoolSettingEditorDefinition
	{
		#region Fields

		private String _displayName;
		private String _description;
		private SettingEditorItem<Boolean>[] _items;

		#endregion


		#region Implementation of IBoolSettingEditorDefinition

		public void Initialize(String settingKeyToEdit, String displayName, String description, Boolean defaultValue)
		{
			// Defaults isWysWygSetting to false.
			Initialize(settingKeyToEdit, displayName, description, defaultValue, false);
		}

		public void Initialize(String settingKeyToEdit, String displayName, String description, Boolean defaultValue, Boolean isWysWygSetting)
		{
			// The item gets String.Empty as its display name; the displayName argument is kept
			// only at definition level.
			Initialize(displayName, description, new SettingEditorItem<Boolean>(settingKeyToEdit, String.Empty, defaultValue, isWysWygSetting));
		}


		public void Initialize(String displayName, String description, params SettingEditorItem<Boolean>[] element)
		{
			_displayName = displayName;
			_description = description;
			_items = element;
		}


		#endregion


		#region Implementation of IReportElementSettingsEditorDefinition

		/// <summary>
		/// Builds a new view model on each call from the stored state. Before Initialize, it passes
		/// null names and a null item array.
		/// </summary>
		public IReportElementSettingsEditorViewModel GetSettingEditor()
		{
			return new BoolSettingEditorVM(_displayName, _description, _items);
		}

		#endregion
	}
}
