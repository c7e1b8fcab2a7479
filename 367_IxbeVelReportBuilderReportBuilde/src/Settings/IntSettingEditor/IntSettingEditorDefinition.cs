/*
 * Holds the setup for an integer setting editor, including allowed minimum and maximum, and builds
 * a new IntSettingEditorVM from it on request. The key-based Initialize overloads wrap their key
 * in one SettingEditorItem and pass it to the params overload, which is the only one that stores
 * state.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.IntSettingEditor
{
	[RegisterType(typeof(IIntSettingEditorDefinition))]
	public class IntSettingEditorDefinition : IIntSettingEditorDefinition
	{
		private String _displayName;
		private String _description;
		private SettingEditorItem<Int32>[] _items;


		public void Initialize(String settingKeyToEdit, String displayName, String description, Int32 defaultValue,
			Int32 minValue, Int32 maxValue, Boolean isWysWygSetting)
		{
			// The item constructor takes isWysWygSetting before minValue and maxValue, while this
			// method takes it last, so the order here matters when editing.
			Initialize(displayName, description,
				new SettingEditorItem<Int32>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting, minValue, maxValue));
		}


		public void Initialize(String settingKeyToEdit, String displayName, String description, Int32 defaultValue, Int32 minValue,
			Int32 maxValue)
		{
			// Defaults isWysWygSetting to false.
			Initialize(settingKeyToEdit, displayName, description, defaultValue, minValue, maxValue, false);
		}


		public IReportElementSettingsEditorViewModel GetSettingEditor()
		{
			// Builds a new view model on each call from the stored state; before Initialize, the
			// values are null.
			return new IntSettingEditorVM(_displayName, _description, _items);
		}


		public void Initialize(String displayName, String description, params SettingEditorItem<Int32>[] element)
		{
			_displayName = displayName;
			_description = description;
			_items = element;
		}
	}
}
