/*
 * View model for editing one string setting that holds a file path, typed in or picked with a
 * Browse dialog. The constructor and Initialize load a value without marking it altered; only user
 * changes through Value set IsAltered, clear the error state and raise
 * PropertyUpdatedEventHandler. ApplyChanges checks the path and writes it back to the settings
 * passed to Initialize. UI labels come from embedded string resources.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Resources;
using System.Windows.Input;

using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

using GenerateLangTextAttribute = Jalvetro.Tools.CustomTool.Interface.GenerateLangTextAttribute;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.FileOpenSettingEditor
{
	[GenerateLangText("BrowseButtonLabel", "Browse")]
	[GenerateLangText("FileNameLabel", "File Name")]
	[GenerateLangText("ErrorMsgLabel", "File path not exist.")]
	[RegisterResource("Settings\\FileOpenSettingEditor\\Resource.xaml")]
	public class FileOpenSettingEditorVM : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
	{
		#region Fields

		private readonly String _settingKeyToEdit;
		private readonly IDialogService _dialogService;

		/// <summary>
		/// Set only by Initialize, so ApplyChanges needs Initialize to have run before it writes an
		/// altered, valid value.
		/// </summary>
		private IReportElementSettings _settings;

		#endregion


		#region Construction

		public FileOpenSettingEditorVM(String settingKeyToEdit, String displayName, String description, String defaultValue, IDialogService dialogService)
		{
			_settingKeyToEdit = settingKeyToEdit;
			_dialogService = dialogService;

			DisplayName = displayName;
			Description = description;

			// Writes the backing value directly instead of through Value, so loading the default
			// neither marks it altered nor raises the update event.
			SetValue("Value", defaultValue);
			IsAltered = false;
			IsValid = true;


			BrowseCommand = new DelegateCommand(ExecuteBrowseCommand);
		}

		#endregion


		#region Properties

		public ICommand BrowseCommand { get; private set; }


		public String Value
		{
			get { return GetValue<String>(); }
			set
			{
				// The side effects run only when the value really changes. Any edit clears a
				// previous error, which ApplyChanges sets again if the path is still missing.
				if (SetValue(value))
				{
					IsAltered = true;
					IsValid = true;

					RaisePropertyUpdatedEvent();
				}
			}
		}

		public String FileNameLabel { get { return Lang.FileNameLabel(); } }
		public String BrowseButtonLabel { get { return Lang.BrowseButtonLabel(); } }
		public String ErrorMsgLabel { get { return Lang.ErrorMsgLabel(); } }

		#endregion


		#region IReportElementSettingsEditorViewModel implementation

		/// <summary>
		/// Rules: an empty or null path is valid; a non-empty path must name an existing file. For
		/// example, a Value naming a file that does not exist sets IsValid to false and nothing is
		/// written.
		/// </summary>
		public void ApplyChanges()
		{
			if (!String.IsNullOrEmpty(Value) && !File.Exists(Value))
			{
				IsValid = false;
			}
			else
			{
				IsValid = true;
			}
			// Unchanged values are not written back, even when they are valid.
			if (IsValid && IsAltered)
			{
				_settings.SetStringSetting(_settingKeyToEdit, Value);
			}
		}


		public String Description { get; private set; }


		public String DisplayName { get; private set; }


		public void Initialize(IReportElementSettings settings)
		{
			_settings = settings;
			// Like the constructor, this loads the stored value without going through Value, so no
			// update event fires and IsAltered keeps its current value.
			SetValue("Value", _settings.GetStringSetting(_settingKeyToEdit));
		}

		public event EventHandler PropertyUpdatedEventHandler;


		public Boolean IsAltered { get; private set; }


		public Boolean IsValid
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		#endregion

		#region implementation

		private void RaisePropertyUpdatedEvent()
		{
			if (PropertyUpdatedEventHandler != null)
			{
				PropertyUpdatedEventHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Assigning through Value marks the setting altered and notifies listeners, just like
		/// typed input; a cancelled dialog leaves the value unchanged.
		/// </summary>
		private void ExecuteBrowseCommand()
		{
			IOpenFileDialog ofd = _dialogService.GetOpenFileDialog();
			if (ofd.ShowDialog() == true)
			{
				Value = ofd.FileName;
			}
		}

		#endregion


		#region Lang

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			/// <summary>
			/// Looks up the labels under this base name in this class's assembly.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager(
				"IxbeVel.ReportBuilder.ReportBuilder.Settings.FileOpenSettingEditor.FileOpenSettingEditorVM",
				typeof(FileOpenSettingEditorVM).Assembly);

			public static String BrowseButtonLabel()
			{
				return GetText("BrowseButtonLabel");
			}

			public static String FileNameLabel()
			{
				return GetText("FileNameLabel");
			}

			public static String ErrorMsgLabel()
			{
				return GetText("ErrorMsgLabel");
			}

			/// <summary>
			/// A missing key throws rather than returning null, so a label property fails loudly
			/// instead of showing nothing.
			/// </summary>
			private static String GetText(String key)
			{
				String text = _rm.GetString(key);
				if (text == null)
				{
					throw new InvalidOperationException("Could not find string resource with key: " + key);
				}
				return text;
			}
		}

		#endregion
	}
}
