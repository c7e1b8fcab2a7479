/*
 * Shows a save dialog with an extra panel where the report title and description can be edited,
 * then writes text to the chosen file. The constructor seeds the title and description from the
 * current report's template metadata and subscribes to ReportMetaDataSetEvent, so later events
 * replace them. ShowDialog builds the panel from these latest values and, when the user confirms,
 * copies the edited values into ReportTitle and ReportDescription. WriteAllText uses the dialog's
 * FileName, so it belongs after a confirmed ShowDialog.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx.CustomFileDialog;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface;


namespace IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx
{
	[RegisterType(typeof(ISaveFileDialogEx))]
	public class WindowSaveFileDialogEx : ISaveFileDialogEx
	{
		/// <summary>
		/// Created once in the constructor and reused by every ShowDialog call, so FileName and
		/// InitialDirectory set before showing carry into the dialog.
		/// </summary>
		private SaveFileDialog<SaveDialogExtension> _savefileDialog;
		private readonly IMessenger _messenger;

		/// <summary>
		/// Latest title and description known to this object. They stay null when the document has
		/// no template metadata and no ReportMetaDataSetEvent has arrived.
		/// </summary>
		private String Text;
		private String Description;


		#region ISaveFileDialogEx implementation

		#region ISaveFileDialog implementation

		public String FileName
		{
			get { return _savefileDialog.FileName; }
			set { if (_savefileDialog != null) { _savefileDialog.FileName = value; } }
		}
		public String DefaultExt
		{
			set { if (_savefileDialog != null) { _savefileDialog.DefaultExt = value; } }
		}
		public String Title
		{
			set { if (_savefileDialog != null) { _savefileDialog.Title = value; } }
		}
		public String Filter
		{
			set { if (_savefileDialog != null) { _savefileDialog.Filter = value; } }
		}
		public String InitialDirectory
		{
			get { return _savefileDialog.InitialDirectory; }
			set { if (_savefileDialog != null) { _savefileDialog.InitialDirectory = value; } }
		}

		#endregion

		public String ReportTitle { get; set; }
		public String ReportDescription { get; set; }
		#endregion

		public WindowSaveFileDialogEx(ICurrentReportDocument currentReportDocument, IMessenger messenger)
		{
			_messenger = messenger;
			// Registration happens before the metadata is read, so an event always overrides the
			// values copied from the template below.
			_messenger.Register<ReportMetaDataSetEvent>(this, HandleReportMetaData);
			if (currentReportDocument.ReportDocument != null && currentReportDocument.ReportDocument.TemplateMetaData != null)
			{
				Text = currentReportDocument.ReportDocument.TemplateMetaData.ReportTitle;
				Description = currentReportDocument.ReportDocument.TemplateMetaData.ReportDescription;
			}
			_savefileDialog = new SaveFileDialog<SaveDialogExtension>();
		}
		private void HandleReportMetaData(ReportMetaDataSetEvent ev)
		{
			Text = ev.ReportTitle;
			Description = ev.ReportDescription;
		}

		#region Implementation of ISaveFileDialog
		public Boolean? ShowDialog()
		{


			// A new panel is built on each call, so it reflects metadata received since the
			// previous call.
			var custSection = new SaveDialogExtension(Text, Description);
			_savefileDialog.CustomSection = custSection;

			_savefileDialog.FileDlgStartLocation = AddonWindowLocation.Right;
			_savefileDialog.FileDlgDefaultViewMode = CustomFileDialog.NativeMethods.FolderViewMode.Default;

			//  Set Custom Places 
			_savefileDialog.SetPlaces(new object[] { @"c:\", 17, 6, 55, 14 });
			_savefileDialog.AddExtension = true;
			_savefileDialog.ValidateNames = true;
			_savefileDialog.CheckPathExists = true;
			// The dialog is owned by the application's main window.
			Nullable<Boolean> retVal = _savefileDialog.ShowDialog(Application.Current.MainWindow);
			// A null result (no answer) counts as a cancel, and in that case ReportTitle and
			// ReportDescription keep their previous values.
			if (retVal.HasValue && retVal.Value == true)
			{
				ReportTitle = _savefileDialog.CustomSection.ReportTitle;
				ReportDescription = _savefileDialog.CustomSection.ReportDescription;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Writes to whatever FileName the dialog holds, so before a confirmed ShowDialog it uses
		/// only what was assigned through FileName.
		/// </summary>
		public void WriteAllText(String text, Encoding encoding)
		{
			File.WriteAllText(_savefileDialog.FileName, text, encoding);
		}
		#endregion
	}
}
