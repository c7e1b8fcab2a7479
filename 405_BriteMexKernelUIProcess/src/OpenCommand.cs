/*
 * Opens measurement, settings or view-option files, and falls back to the shared backup folder
 * when the shared folder is missing. Invoke first lets the kernel form settle unsaved work, then
 * checks the shared folder. Unless the command only handles the backup folder, a file name comes
 * from the constructor, the backup-folder dialog or the standard open dialog. OpenFile then
 * dispatches on the open type. Initial files are routed by extension and loaded directly, without
 * starting a new session.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.UI.Forms;

namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// ICommand implementation for opening files of different formats.
	/// </summary>
	class OpenCommand : MoveBackUpSharedFiles
	{
        #region Fields

        /// <summary>
        /// Stays null until the constructor or one of the dialogs supplies a name; Invoke opens
        /// nothing while it is null.
        /// </summary>
        private string _fileName;
        
        private readonly FileOpenType _fileOpenType;
        #endregion
		#region Initializations

        /// <summary>
        /// Initialize an OpenCommand.
        /// </summary>
        public OpenCommand()
        {
            // The parameterless form defaults to a measurement and leaves the file name null, so
            // Invoke asks for it.
            _fileOpenType = FileOpenType.Measurement;
        }

        /// <summary>
        /// Initialize an OpenCommand.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="fileOpenType">Open file type.</param>
        public OpenCommand(string fileName, FileOpenType fileOpenType)
        {
            _fileName = fileName;
            _fileOpenType = fileOpenType;
        }

        /// <summary>
        /// Empty ctor for custom ICommands that overrides Invoke when loading a File from scripting.
        /// </summary>
        public OpenCommand(FileOpenType fileOpenType)
        {
            _fileOpenType = fileOpenType;
        }

        #endregion
		#region Overrides
		/// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
		{
			Diagnostics.TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Open");

            // BackUpDir must be set before WalkThroughSharedBackUpFolder, because the backup
            // dialogs and folder creation read it.
            BackUpDir = Service.MeasurementData.BackUpSharedFolderFilePath;
            if (!KernelForm.tryFocusTabControlImmediate())
            {
                //when TryFocusTabControl detected any unsaved data, it will call invoke the save-command, if the user chose to cancel the save,
                //we arrive here and return, because we could otherwise overwrite firth the unsaved data
                return;
            }
		    // True only when the shared folder is missing and saving to shared is configured; the
		    // file name may then already come from the backup-folder dialog.
		    UseBackUp = WalkThroughSharedBackUpFolder();
		    // MoveBackUpShared opens no file; its work is limited to the folder check above and to
		    // OpenBackUpFolder, which shows the backup folder in Explorer.
		    if (_fileOpenType == FileOpenType.MoveBackUpShared) return;
            // The normal open dialog is skipped when the backup path took over, even if the user
            // cancelled it there.
            if (!UseBackUp && _fileName == null)
            {
                _fileName = CommonFileDialogs.ShowOpenDialog(KernelForm, ResourceStrings.FileOpenFilter, Process.UserSaveFileName, Service.Options.SaveFolder == Data.Types.SaveFolder.Shared, Service.MeasurementData.SharedFolderFilePath);
            }

            if (_fileName != null)
            {
                OpenFile(_fileName, _fileOpenType);
            }
        }

        /// <summary>
        /// Marks the shared backup as in use, then either shows the folder in Explorer for
        /// MoveBackUpShared or lets the user pick a file from it.
        /// </summary>
        protected override void OpenBackUpFolder(object sender, System.EventArgs e)
        {
            BackUpDataFoundDialog.UseBackUpShared = true;
            if (_fileOpenType == FileOpenType.MoveBackUpShared)
                System.Diagnostics.Process.Start("explorer.exe", BackUpDir);
            else OpenSharedBackUp();
        }

   

        #endregion

        #region Private Methods

        /// <summary>
        /// True if WalkThroughSharedBackUpFolder can take control over open file.
        /// </summary>
        bool WalkThroughSharedBackUpFolder()
		{
            // Only a missing shared folder combined with the shared save option diverts to the
            // backup folder; otherwise MaybeOpenBackUpDialog runs and normal opening continues.
            if (!Directory.Exists(Service.MeasurementData.SharedFolderFilePath) && Service.Options.SaveFolder == Data.Types.SaveFolder.Shared)
			{
                if (_fileOpenType != FileOpenType.MoveBackUpShared) UseBackUpFolder();
				return true;
			}
			
            MaybeOpenBackUpDialog();
			return false;
		}

        void UseBackUpFolder()
        {
            if (!Directory.Exists(BackUpDir))
            {
                Directory.CreateDirectory(BackUpDir);
            }

            string path = Service.MeasurementData.SharedFolderFilePath;

            DialogResult dr = MessageBox.Show(
                ResourceStrings.SharedPathNotFound + Environment.NewLine + Environment.NewLine + path + Environment.NewLine + Environment.NewLine + ResourceStrings.OpenBackUpShared,
                ResourceStrings.PathNotFound, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

            // Any answer other than OK leaves _fileName unchanged, so Invoke opens nothing when it
            // was null.
            if (dr != DialogResult.OK) return;

            OpenSharedBackUp();
        }

        void OpenSharedBackUp()
        {
            _fileName = CommonFileDialogs.ShowOpenDialog(KernelForm, ResourceStrings.FileOpenFilter, string.Empty, true, BackUpDir);
        }

        /// <summary>
        /// preventNewSession is true for initial files, which are loaded straight into the current
        /// data instead of through a NewSessionCommand; unmatched types fall to the default case
        /// and do nothing.
        /// </summary>
        void OpenFile(string fileName, FileOpenType fileOpenType, bool preventNewSession)
        {
            switch (fileOpenType)
            {
                default:
                    return;
                case FileOpenType.Measurement:
                    NewSessionCommand nsc = new NewSessionCommand
                    {
                        SuppressCP = true,
                        LoadFileName = fileName
                    };

                    if (!preventNewSession)
                        Process.ExecuteCommand(nsc);

                    //Drop the command if we dgid not load the measurement. Else we will
                    //revive Noah3 and save the wrong file name...
                    if (preventNewSession || !nsc.Canceled)
                    {
                        if (preventNewSession)
                        {
                            OdsTrace.Instance.WriteInfo("OpenCommand.OpenFile (line 1) says: Loading " + fileName);
                            Service.MeasurementData.Load(fileName);
                        }

                        Process.UserSaveFileName = fileName;
                    }
                    break;
                case FileOpenType.InitialMeasurementBackup:
                    Service.MeasurementData.Restore(fileName);
                    break;
                case FileOpenType.MeasurementSettings:
                    OdsTrace.Instance.WriteInfo("OpenCommand.OpenFile (line 2) says: Loading " + fileName);
                    Service.LegacyMeasurementSetup.Load(fileName);
                    break;
                case FileOpenType.Settings:
                    OdsTrace.Instance.WriteInfo("OpenCommand.OpenFile (line 3) says: Loading " + fileName);
                    Service.UserSettings.Load(fileName);
                    break;
                case FileOpenType.ViewOptions: //must load gnm-settings from the general *.gnm/*.gnv settings file
                    OdsTrace.Instance.WriteInfo("OpenCommand.OpenFile (line 4) says: Loading " + Path.ChangeExtension(fileName, ".gnm"));
                    Service.LegacyViewOptions.Load(fileName);
                    break;
            }
        }

        #endregion
			
        /// <summary>
        /// Maps InitialFile to a concrete type by extension. The match is case-sensitive, so
        /// 'a.gnm' becomes MeasurementSettings. 'a.GNM' or an unknown extension stays InitialFile
        /// and reaches the default case, so nothing is loaded.
        /// </summary>
        void OpenFile(string fileName, FileOpenType fileOpenType)
        {
            if (fileOpenType == FileOpenType.InitialFile)
            {
                switch (Path.GetExtension(fileName))
                {
                    case ".gnd":
                        OpenFile(fileName, FileOpenType.Measurement, true);
                        return;
                    case ".gnm":
                        OpenFile(fileName, FileOpenType.MeasurementSettings, true);
                        return;
                    case ".gnv":
                        OpenFile(fileName, FileOpenType.ViewOptions, true);
                        return;
                    case ".OTOset":
                        OpenFile(fileName, FileOpenType.Settings, true);
                        return;
                }
            }
            OpenFile(fileName, fileOpenType, false);
        }

        #region File Open Types

        public bool PreventNewSession { get; set; }

	    public enum FileOpenType
        {
            InitialFile,
            Measurement,
            ViewOptions,
            MeasurementSettings,
            Settings,
            InitialMeasurementBackup,
            MoveBackUpShared
        }

        #endregion
    }
}
