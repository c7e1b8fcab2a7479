/*
 * Base view model for editors of one or more report element settings of a comparable type T, each
 * backed by a SettingEditorItem keyed to a setting. Initialize stores the settings object and
 * loads each item's value through the subclass's GetSetting. ApplyChanges later writes only
 * altered items back through SetSetting and clears their altered flag, so Initialize must run
 * first. Property changes on items and replacing Value both raise PropertyUpdatedEventHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings
{
	
	public abstract class SettingEditorVMBase<T> : ViewModelBase, IReportElementSettingsEditorViewModel,IHandleSettingUpdated where T : IComparable<T>
	{
		protected internal abstract void SetSetting(IReportElementSettings elementSetting, string key, T value);   
		protected internal abstract T GetSetting(IReportElementSettings elementSetting, string key);
		
		private IReportElementSettings _settings;

		public string DisplayName { get; private set; }
		public string Description { get; private set; }
        public bool IsValid { get; private set; }

		/// <summary>
		/// True when at least one item reports IsAltered; an empty item array gives false.
		/// </summary>
		public bool IsAltered {get { return IsValueChanged();}}
	
		public SettingEditorItem<T>[] Value
		{
			get { return GetValue<SettingEditorItem<T>[]>("Value"); }
			set
			{
				if (SetValue("Value", value))
				{
					UpdateIsValid();
					RaisePropertyUpdatedEvent();
				}
			}
		}
		
		public event EventHandler PropertyUpdatedEventHandler;

		public SettingEditorVMBase(string displayName, string description, params SettingEditorItem<T>[] items)
		{
			DisplayName = displayName;
			Description = description;
			SetValue("Value", items);
			// Only the items given here are subscribed; an array assigned later through Value is
			// not.
			RegisterForValueChange(items);
			UpdateIsValid();
		}

		private void RegisterForValueChange(IEnumerable<SettingEditorItem<T>> items)
		{
			foreach(SettingEditorItem<T> item in items)
			{
				item.RegisterPropertyChangedHandler(RaisePropertyUpdatedEvent);
			}
		}

		public void ApplyChanges()
		{
			foreach (SettingEditorItem<T> item in Value)
			{
				if (item.IsAltered)
				{
					SetSetting(_settings, item.SettingKey, item.SettingValue);
					// Clearing the flag after writing keeps IsAltered false until the item is
					// edited again.
					item.UpdateIsAltered(false);
				}
			}
		}

		public void Initialize(IReportElementSettings settings)
		{
			// The stored settings object is the target of every later ApplyChanges call.
			_settings = settings;
			foreach (SettingEditorItem<T> item in Value)
			{
				item.SettingValue = GetSetting(_settings, item.SettingKey);
			}
		}

		private void UpdateIsValid()
		{
			IsValid = true;
		}

		private void RaisePropertyUpdatedEvent()
		{
			if (PropertyUpdatedEventHandler != null)
			{
				PropertyUpdatedEventHandler(this, EventArgs.Empty);
			}
		}

		private bool IsValueChanged()
		{
			return Value.Any(editorItem => editorItem.IsAltered);
		}
	}
		
}
