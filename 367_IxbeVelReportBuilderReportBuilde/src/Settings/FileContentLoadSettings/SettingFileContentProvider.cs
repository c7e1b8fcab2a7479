/*
 * Asks the user for a file through the dialog service and returns its text, or an empty string
 * when the user cancels.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.FileContentLoadSettings
{
	[RegisterType(typeof(ISettingContentProvider))]
	public class SettingFileContentProvider : ISettingContentProvider
	{
		#region Fields

		private readonly IDialogService _dialogService;

		#endregion


		#region Construction

		public SettingFileContentProvider(IDialogService dialogService)
		{
			_dialogService = dialogService;
		}

		#endregion


		#region Implementation of ISettingContentProvider

		public string LoadContent()
		{
			IOpenFileDialog ofd = _dialogService.GetOpenFileDialog();
			// Comparing with true treats a null result the same as a cancel.
			if (ofd.ShowDialog() == true)
			{
				return ofd.ReadAllText();
			}

			return string.Empty;
		}


		#endregion
	}
}
