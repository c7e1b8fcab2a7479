/*
 * Saves the current measurement, or hands the save to a tray plugin when tray mode uses external
 * saving. StandardSave settles unsaved work and gathers an optional action description. It
 * resolves the target path through FileName, redirects it to the backup folder when its directory
 * is missing, records it as the user save name and calls Service.Save. When evaluation results
 * come back, ShowEvaluation shows the plugin controls in a WPF window, edits the private journal
 * comment and saves again on OK. Canceled is set by a cancelled file dialog, save or evaluation
 * window, and SaveAsCommand reads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using NorsaVel.RtfSplitter;
using NorsaVel.RtfUtility;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.Plugin;
using TextRange = System.Windows.Documents.TextRange;

namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// An ICommand that implementes the Save operation.
	/// </summary>
	internal class SaveCommand : CommandBase, ICommandEx
    {
		#region Initializations

		#endregion
		#region Properties

        /// <summary>
        /// A non-empty value set by the caller becomes the description and suppresses the prompt.
        /// </summary>
        public string MeasurementDescription { get; set; }

        #endregion

		#region Overrides

		/// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
		{
            // Does the save or lets the tray plugin do it.
            if (Service.RunningMode.TrayEnabled && Service.RunningMode.TrayModeType == TrayModeType.ExternalSave)
            {
                // External save only sends the request to the save controller and skips the
                // standard path entirely, including feature tracking.
                RequestExternalSave();
                return;
            }
            
            StandardSave();
		}

        static void RequestExternalSave()
        {
            SaveControlSingleton.Instance.RequestExternalSaveData();
        }

        /// <summary>
        /// Do a normal save. (IE use the existing file name or ask for one if none is present)
        /// </summary>
        protected void StandardSave()
        {
            Diagnostics.TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Save");
            if (!KernelForm.tryFocusTabControlImmediate())
            {
                return;
            }

            // Stays null when there is no unsaved data or no prompt is configured. Otherwise it
            // holds the passed-in text, or an empty string in ImcServer mode, or the dialog text
            // on OK, or empty when the dialog is dismissed.
            string measurementDescription = null;

            if (Service.HasUnsavedData)
            {
                if (MeasurementDescription != null && MeasurementDescription != "") //description has been passed in, no popup
                {
                    measurementDescription = MeasurementDescription;
                }
                else if (Service.Options.PromptForActionDescription)
                {
                    if (Service.RunningMode.ImcServer)
                    {
                        measurementDescription = string.Empty;
                    }
                    else
                    {
                        ActionDescriptionInputForm actionDescriptionInputForm = new ActionDescriptionInputForm { StartPosition = FormStartPosition.CenterScreen };
                        measurementDescription = (actionDescriptionInputForm.ShowDialog(KernelForm) == DialogResult.OK)
                            ? actionDescriptionInputForm.ActionDescription : string.Empty;
                    }
                }

            }
            // Reading FileName may generate a name or open a save dialog; a cancelled dialog
            // yields null and sets Canceled.
            _fileName = FileName;
            if (_fileName != null)
            {
                // A bare name such as 'a.gnd' gives an empty directory, which Directory.Exists
                // reports as missing, so it is redirected as well.
                var fullFilePath = Path.GetDirectoryName(_fileName);
                if (!Directory.Exists(fullFilePath))
                {
                    _fileName = Path.GetFileName(_fileName);
                    if (!Directory.Exists(Service.MeasurementData.BackUpSharedFolderFilePath))
                    {
                        Directory.CreateDirectory(Service.MeasurementData.BackUpSharedFolderFilePath);
                    }
                    DialogResult dr = MessageBox.Show(
                     ResourceStrings.CouldNotSaveData + Environment.NewLine + Environment.NewLine + fullFilePath + Environment.NewLine + Environment.NewLine + ResourceStrings.DataStoredBackup,
                     ResourceStrings.PathNotFound, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Once the user confirms, the file keeps its own name inside the backup
                    // folder: a.gnd in a missing folder becomes a.gnd in the backup folder.
                    if (dr == DialogResult.OK)
                        _fileName = Path.Combine(Service.MeasurementData.BackUpSharedFolderFilePath, _fileName);
                }
            }

            // Stored before saving so the next save dialog suggests this name and the open dialog
            // starts from it.
            Process.UserSaveFileName = _fileName;
            // A cancellation thrown by the save only marks the command as cancelled; other
            // exceptions propagate.
            try
            {
                // The evaluation flag is true except in ImcServer mode; the repeat save after the
                // evaluation window passes false.
                var evaluationResults = Service.Save(_fileName, measurementDescription, new MeasurementEvaluationInfo(!Service.RunningMode.ImcServer));
                
                if (evaluationResults != null && evaluationResults.Count > 0)
                    ShowEvaluation(evaluationResults, measurementDescription);
            }
            catch (OperationCanceledException) { Canceled = true; }
		}

        // Apart from StandardSave, so that a save without evaluation results needs no WPF (Mono has none).
        void ShowEvaluation(System.Collections.Generic.Dictionary<Data.Types.Plugin, EvaluationResult> evaluationResults, string measurementDescription)
        {
                {
                    var controls = Service.CollectEvaluationUI(evaluationResults);

                    if (controls.Count > 0)
                    {
                        var evaluationWindow = new MeasurementEvaluationWindow();
                        var evaluationViewModel = new MeasurementsEvaluationViewModel();

                        foreach (Data.Types.Plugin plugin in Service.Plugins)
                        {
                            // Only instantiated plugins that implement IEvaluateMeasurements and
                            // have a result contribute; when several have a non-empty header, the
                            // last in Service.Plugins order wins.
                            if (plugin.IsInstansiated && plugin.Instance is IEvaluateMeasurements && evaluationResults.ContainsKey(plugin))
                            {
                                if (evaluationViewModel.Controls == null)
                                {
                                    evaluationViewModel.Controls = new System.Collections.Generic.List<System.Windows.Controls.UserControl>();
                                }

                                foreach (var control in controls[plugin])
                                {
                                    evaluationViewModel.Controls.Add(control);
                                }
                                if (evaluationResults[plugin].HeaderText != string.Empty)
                                {
                                    evaluationViewModel.HeaderText = evaluationResults[plugin].HeaderText;
                                }
                            }
                        }

                        // The window stays open when the user confirms without a comment and every
                        // result requires one. Cancelling, entering a comment, or any result that
                        // does not require a comment lets it close. Canceled is true unless the
                        // window was confirmed.
                        evaluationViewModel.RegisterWindowCloseDelegate(
                            (dialogResult) =>
                            {
                                if (dialogResult == false ||
                                    (evaluationViewModel.Comments != null && evaluationViewModel.Comments != string.Empty)
                                    || evaluationResults.Values.Any(x => !x.IsCommentRequired))
                                {
                                    evaluationWindow.DialogResult = dialogResult;
                                    evaluationWindow.Close();
                                    Canceled = dialogResult != true;
                                }
                                else
                                {
                                    MessageBox.Show(ResourceStrings.EnterCommentToSaveDescription, ResourceStrings.EnterCommentToSaveHeader, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            });

                        var converter = new FlowDocumentToRtfConverter();
                        var splitter = new RtfSplitter();
                        // The journal's RTF is split by plugin so that only the 'Private' part is
                        // shown as plain text and later replaced through SetPrivateComment.
                        splitter.Initialize(Service.JournalEntry.Data);
                        var document = new System.Windows.Documents.FlowDocument();
                        document = (System.Windows.Documents.FlowDocument)converter.Convert(splitter.GetCommentForPlugin("Private"), typeof(System.Windows.Documents.FlowDocument), null, null);

                        TextRange range = new TextRange(document.ContentStart, document.ContentEnd);

                        evaluationViewModel.Comments = range.Text; 

                        evaluationWindow.DataContext = evaluationViewModel;

                        // Making the WinForms kernel form the owner keeps the WPF window modal
                        // above it.
                        WindowInteropHelper interopHelper = new WindowInteropHelper(evaluationWindow);

                        interopHelper.Owner = KernelForm.Handle;

                        bool? dialogResult = evaluationWindow.ShowDialog();

                        // On OK the edited comment is written back and the measurement is saved
                        // again with the same path and description; on cancel a non-empty comment
                        // is kept in the journal but not saved.
                        if (dialogResult == true)
                        {
                            Service.JournalEntry.Data = splitter.SetPrivateComment(evaluationViewModel.Comments);
                            Service.Save(_fileName, measurementDescription,
                                                            new MeasurementEvaluationInfo(false));
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(evaluationViewModel.Comments))
                                Service.JournalEntry.Data = splitter.SetPrivateComment(evaluationViewModel.Comments);
                        }
                    }
                }
        }

        /// <summary>
        /// Returns true if command was canceled by user.
        /// </summary>
        public bool Canceled { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a name from the client's text plus a local timestamp. Invalid file-name
        /// characters become spaces, each pair of spaces is collapsed once, and the result is
        /// trimmed. A non-empty name gets a separating space, and colons in the timestamp become
        /// dots. Example: client text 'A/B' gives 'A B ' followed by the timestamp, while an empty
        /// text gives the timestamp alone.
        /// </summary>
        static string GetFileName(Client clientData)
		{
			string newFileName = clientData.ToString();
			var chars = Path.GetInvalidFileNameChars();

			int index = 0;
			var builder = new System.Text.StringBuilder(newFileName);

			while ((index = newFileName.IndexOfAny(chars, index)) >= 0)
			{
				builder[index++] = ' ';
            }

			newFileName = builder.ToString().Replace("  ", " ").Trim();

			if (newFileName.Length != 0)
				newFileName += " ";

			newFileName += System.Xml.XmlConvert.ToString(DateTime.Now, System.Xml.XmlDateTimeSerializationMode.Local).Replace(":", ".");

			//sleep to prevent same file name, and data overwrite
			System.Threading.Thread.Sleep(10);

			// Returned after a 10 ms pause so that a following call takes a later timestamp and
			// two quick saves get different names.
			return newFileName;
		}

		/// <summary>
		/// Resolves the path lazily on first read. With AutoSave in standalone mode, a .gnd name is
		/// generated under the shared or default folder, depending on the save option. In
		/// standalone mode without AutoSave the user is asked, and in other modes the path stays
		/// null. Once set, the value is reused.
		/// </summary>
		public string FileName
		{
			get
			{
                if (_fileName == null)
				{
					if (Service.Options.AutoSave && Service.RunningMode.Standalone)					
					{
                        _fileName = GetFileName(Service.Actors.Client);
						_fileName += ".gnd";

						_fileName = Path.Combine(
                            Service.Options.SaveFolder == Data.Types.SaveFolder.Shared 
                            ? Service.MeasurementData.SharedFolderFilePath : Service.MeasurementData.DefaultFilePath, _fileName);
                    }
                    else if (Service.RunningMode.Standalone)
                        _fileName = QuerySaveFileName();
                }
                return _fileName;
            }
			set 
            { 
                _fileName = value; 
            }
        }

        private string _fileName;

        /// <summary>
        /// The suggested name is the last user save name or '*.gnd', but only when the shared
        /// folder exists. The last argument is the shared folder, or the backup folder when the
        /// shared folder is missing. A null result sets Canceled.
        /// </summary>
        internal string QuerySaveFileName()
        {
            string nameFilter;
            if (Directory.Exists(Service.MeasurementData.SharedFolderFilePath))
                nameFilter = string.IsNullOrEmpty(Process.UserSaveFileName) ? "*.gnd" : Process.UserSaveFileName;
            else
                nameFilter = null;

            string result = CommonFileDialogs.ShowSaveDialog(
                KernelForm, ResourceStrings.FileSaveFilter, nameFilter, Service.Options.SaveFolder == Data.Types.SaveFolder.Shared, null,
                Directory.Exists(Service.MeasurementData.SharedFolderFilePath) ? Service.MeasurementData.SharedFolderFilePath : Service.MeasurementData.BackUpSharedFolderFilePath);
            if (result == null)
            {
                Canceled = true;
            }
            return result;
        }

        #endregion

        #region ICommandEx
        /// <summary>
        /// Called by UAF for commands of Type CommandEx
        /// </summary>
        /// <param name="args">Supported val true will execute RequestExternalSave()</param>
        public void Invoke(object args)
        {
            // Only a boxed true triggers the external save; false, null or any other type runs
            // Invoke, which may still choose the external save from the tray settings.
            var externalSave = false;
            if (args is bool)
                externalSave = (bool)args;

            if (externalSave)
                RequestExternalSave();
            else
                Invoke();
        }

        #endregion
    }
}
