/*
 * Stores the key, labels and default value for a file-path setting and passes them, together with
 * the injected dialog service, to a new FileOpenSettingEditorVM on each GetSettingEditor call.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.FileOpenSettingEditor
{
	[RegisterType(typeof(IFileOpenSettingEditorDefinition))]
	public class FileOpenEditorDefinition : IFileOpenSettingEditorDefinition
	{
		#region Fields

		private readonly IDialogService _dialogService;

		private String _displayName;
		private String _description;
		private String _defaultValue;
		private string _settingKeyToEdit;

		#endregion


		#region Construction

		public FileOpenEditorDefinition(IDialogService dialogService)
		{
			_dialogService = dialogService;
		}

		#endregion


		#region IFileOpenSettingEditorDefinition implementation

		/// <summary>
		/// Only stores the values; nothing is checked until the view model validates the path.
		/// </summary>
		public void Initialize(String settingKeyToEdit, String displayName, String description, String defaultValue)
		{
			_settingKeyToEdit = settingKeyToEdit;
			_displayName = displayName;
			_description = description;
			_defaultValue = defaultValue;
		}

		#endregion


		#region IReportElementSettingsEditorDefinition implementation

		/// <summary>
		/// Each call creates a separate view model, so edits in one are not shared with another.
		/// </summary>
		public IReportElementSettingsEditorViewModel GetSettingEditor()
		{
			return new FileOpenSettingEditorVM(_settingKeyToEdit, _displayName, _description, _defaultValue, _dialogService);
		}

		#endregion
	}
}
