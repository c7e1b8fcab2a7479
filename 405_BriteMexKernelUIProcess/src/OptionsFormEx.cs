/*
 * Extends the options dialog with file handling for user settings: opening a file, reverting,
 * saving to a file, saving as a user test limited to one plugin, and saving as shared startup
 * defaults. On construction the current settings are written to a temporary snapshot, which Revert
 * reloads and Dispose deletes. Most writes go through SaveOptions, which refreshes the settings
 * cache on the calling thread and then runs Save on a thread-pool thread. Loading, reverting,
 * factory reset and temp-file deletion take the same lock on the form, so they never overlap a
 * write that AsyncSaveOptions has in progress. Tree selection changes reach Selected listeners
 * only while the form is active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using BriteMex.Kernel.UI.Forms;
using NorsaVel.RtfSplitter;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.Data.Types;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using System.Globalization;

namespace BriteMex.Kernel.UI.Process
{
    using Plugin = BriteMex.Kernel.Data.Types.Plugin;
    internal class OptionsFormEx : OptionsForm
    {
        private readonly ServiceInterface service;
        /// <summary>
        /// GetTempFileName creates an empty .tmp file when the field is initialised. The settings
        /// snapshot itself is written beside it under the user-settings extension (see
        /// GetSettingsTmpPath), and Dispose removes both files.
        /// </summary>
        private readonly string tempFileName = Path.GetTempFileName();
        private readonly string openFileFilter;
        private readonly string saveFileFilter;
        private readonly string dialogText;
        const bool SharedPath = false;

        /// <summary>
        /// Set on the first Dispose call, so any later call does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// True between OnActivated and OnDeactivate; OnSelectedTreeChanged raises Selected only
        /// while it is set.
        /// </summary>
        private bool active;
        /// <summary>
        /// Parent of the node last matched by SelectNodeByType. OnSaveUserTest reads its Text and
        /// Tag, so it needs a successful SelectNodeByType call first.
        /// </summary>
        private TreeNode selectedPlugin = null;

        internal OptionsFormEx(ServiceInterface service, string dialogText, string openFileFilter, string saveFileFilter)
        {
            this.service = service;
            this.dialogText = dialogText;
            this.openFileFilter = openFileFilter;
            this.saveFileFilter = saveFileFilter;
            // Snapshot of the settings as they stand when the dialog opens; this is the state
            // OnRevertChanges returns to. The write is queued on the thread pool, so the
            // constructor returns before it finishes.
            this.SaveOptions(tempFileName);
            this.UpdateTitle();
            // Buttons and menu items are enabled only when user tests are not locked.
            EnableOrDisableButtonsAndMenuItems(!service.Options.EffectiveLockUserTests);

        }
        #region public methods

        /// <summary>
        /// Rebuilds the caption from scratch on each call. With dialog text "Options", OptionsName
        /// "Lab.cfg" and unsaved changes it reads "Options - Lab*". With no options name it is only
        /// the dialog text and shows no dirty marker.
        /// </summary>
        internal void UpdateTitle()
        {
            Text = this.dialogText;

            string oName = service.Options.OptionsName;
            if (String.IsNullOrEmpty(oName))
                return;

            Text += " - " + Path.GetFileNameWithoutExtension(oName);

            if (service.Options.OptionsDirty)
                Text += "*";
        }
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The flag is set before anything else, so a second call returns at once.
                disposed = true;
                base.Dispose(disposing);
                // Deletion takes the form lock so the snapshot files are not removed while
                // AsyncSaveOptions is writing them. File.Delete does nothing for a path that does
                // not exist.
                lock (this)
                {
                    File.Delete(tempFileName);
                    File.Delete(GetSettingsTmpPath(tempFileName));
                }
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// Maps a path to the same name with the user-settings extension. A temp file X.tmp becomes
        /// X plus that extension, which is the name Save actually writes the snapshot to.
        /// </summary>
        protected string GetSettingsTmpPath(string tempFileNameParam)
        {
            return Path.ChangeExtension(tempFileNameParam, Path.GetExtension(service.UserSettings.DefaultFilePath));
        }
        #endregion

        #region protected (event) methods

        protected override void OnOpenOptionsFile()
        {
            // A null name means the dialog was cancelled, and nothing is loaded.
            string fileName = CommonFileDialogs.ShowOpenOptionsDialog(this, openFileFilter);
            if (fileName == null)
                return;

            // The busy cursor is restored in finally even when loading throws; the exception
            // itself is not caught here.
            Cursor = Cursors.AppStarting;
            try
            {
                // Same lock as the background save, so loading waits for a write that is already
                // in progress.
                lock (this)
                {
                    TestSelectHelper.LoadUserTest(fileName);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        protected override void OnLoadFactoryDefaults()
        {
            // Nothing changes unless the user confirms with Yes.
            if (MessageBox.Show(ResourceStrings.FactoryDefaultsAreYouSure, "ZalriVio", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            Cursor = Cursors.AppStarting;
            try
            {
                lock (this)
                {
                    service.OnRequestLoadOptions(ServiceInterface.FactoryDefaultsPath, OptionsProfile.FactoryDefaults);
                }
            }
            catch
            {   //the file might be missing if a corrupt install wasn't repaired as expected
                // Every exception from the load, not only a missing file, ends in this message.
                MessageBox.Show(ResourceStrings.FactoryDefaultsNotFound, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Records the file name in the slot for the given profile. Any other profile, such as
        /// FactoryDefaults, only clears the dirty flag. The title is rebuilt last, so it shows the
        /// new name without the dirty marker.
        /// </summary>
        private void SetOptionsLoaded(string fileName, OptionsProfile optionsProfile)
        {
            if (optionsProfile == OptionsProfile.GlobalOptions)
                service.Options.GlobalOptionsName = fileName;
            else if (optionsProfile == OptionsProfile.UserTest)
                service.Options.UsertestName = fileName;

            service.Options.OptionsDirty = false;
            UpdateTitle();
        }

        protected override void OnRevertChanges()
        {
            // Reloads the snapshot taken at construction under the form lock, so it waits for a
            // snapshot write already in progress, then marks the options clean.
            lock (this)
            {
                lock (this)
                {
                    Load(tempFileName);
                    service.Options.OptionsDirty = false;
                    UpdateTitle();
                }
            }
        }

        /// <summary>
        /// Chooses the format by the given extension. A legacy measurement-setup or view-options
        /// extension loads both legacy files that share the base name. Any other extension loads
        /// the user-settings file with that base name, so the snapshot name X.tmp reads X with the
        /// user-settings extension.
        /// </summary>
        private void Load(string fileName)
        {
            string fileExtension = Path.GetExtension(fileName);
            if (fileExtension == Path.GetExtension(service.LegacyMeasurementSetup.DefaultFilePath) || fileExtension == Path.GetExtension(service.LegacyViewOptions.DefaultFilePath))
            {
                try
                {
                    // A missing file is only traced as a warning and any other error shows a
                    // dialog. Either way, the second legacy file is still attempted.
                    service.LegacyMeasurementSetup.Load(Path.ChangeExtension(fileName, Path.GetExtension(service.LegacyMeasurementSetup.DefaultFilePath)));
                }
                catch (FileNotFoundException exc)
                {
                    OdsTrace.Instance.WriteWarning(exc.Message);
                }
                catch (Exception exc)
                {
                    ExceptionHandler.ShowExceptionDialog(exc);
                }

                try
                {
                    service.LegacyViewOptions.Load(Path.ChangeExtension(fileName, Path.GetExtension(service.LegacyViewOptions.DefaultFilePath)));
                }
                catch (FileNotFoundException exc)
                {
                    OdsTrace.Instance.WriteWarning(exc.Message);
                }
                catch (Exception exc)
                {
                    ExceptionHandler.ShowExceptionDialog(exc);
                }
            }
            else
            {
                try
                {
                    service.UserSettings.Load(Path.ChangeExtension(fileName, Path.GetExtension(service.UserSettings.DefaultFilePath)));
                }
                catch (FileNotFoundException exc)
                {
                    OdsTrace.Instance.WriteWarning(exc.Message);
                }
                catch (Exception exc)
                {
                    ExceptionHandler.ShowExceptionDialog(exc);
                }
            }

            // Tracking gets the name as passed in, not the extension-adjusted one.
            if (fileName != null)
                TestSelectHelper.TrackUserTestLoaded(fileName);
        }
        /// <summary>
        /// Writes user settings to fileName's base name with the user-settings extension, passing
        /// filter and refreshCache through. It then deletes legacy-format files with the same base
        /// name so only the current format remains. Failures in the legacy cleanup are only traced
        /// and any other failure shows a dialog, so no exception from the writes reaches the
        /// caller.
        /// </summary>
        private void Save(string fileName, List<string> filter, bool refreshCache)
        {
            OdsTrace.Instance.WriteVerbose("OptionsFormEx.Save says hello");
            try
            {
                string extension = Path.GetExtension(service.UserSettings.DefaultFilePath);
                string modifiedFileName = Path.ChangeExtension(fileName, extension);

                service.UserSettings.Save(modifiedFileName, filter, refreshCache);

                try
                {
                    string viewOptionsExtension = Path.GetExtension(service.LegacyViewOptions.DefaultFilePath);
                    string viewOptionsFileName = Path.ChangeExtension(fileName, viewOptionsExtension);
                    if (File.Exists(viewOptionsFileName))
                        File.Delete(viewOptionsFileName);

                    string measurementSetupExtension = Path.GetExtension(service.LegacyMeasurementSetup.DefaultFilePath);
                    string measurementSetupFileName = Path.ChangeExtension(fileName, measurementSetupExtension);
                    if (File.Exists(measurementSetupFileName))
                        File.Delete(measurementSetupFileName);
                }
                catch
                {
                    OdsTrace.Instance.WriteVerbose("OptionsFormEx.Save says goodbye (from the inner catch)");
                }
            }
            catch (Exception exc)
            {
                OdsTrace.Instance.WriteVerbose("OptionsFormEx.Save says goodbye (from the outer catch)");
                ExceptionHandler.ShowExceptionDialog(exc);
            }
            OdsTrace.Instance.WriteVerbose("OptionsFormEx.Save says goodbye");
        }

        /// <summary>
        /// Save and Save As both open the save dialog. The dirty flag is cleared only when a file
        /// is actually saved.
        /// </summary>
        protected override void OnSaveFile()
        {
            SaveAs();
            UpdateTitle();
        }

        protected override void OnSaveFileAs()
        {
            SaveAs();
        }

        /// <summary>
        /// Saves the current settings as the shared startup defaults after a confirmation, unless
        /// auto-save is on. The file written is also copied to the backup config file.
        /// Access-denied or missing-directory errors lead to seeding the file or asking the user
        /// for another path, and then the save is retried.
        /// </summary>
        protected override void OnSaveAsDefault()
        {
            // Takes the directory of the configured shared config path, or of UserSettingsPath
            // when none is set. When it differs from the measurement shared folder, the configured
            // path is switched to that folder.
            string storageFilePath = PathUtility.GetRootedDirectoryName(!String.IsNullOrEmpty(service.UserSettingSharedConfigPath) ? service.UserSettingSharedConfigPath : service.UserSettingsPath);

            if (service.MeasurementData.SharedFolderFilePath != storageFilePath)
                service.UserSettingSharedConfigPath = service.MeasurementData.SharedFolderFilePath;

            // From here storageFilePath is the full file name: the shared config file inside the
            // measurement shared folder, or inside UserSettingsSharedPath when that folder is
            // empty.
            storageFilePath = Path.Combine(String.IsNullOrEmpty(service.MeasurementData.SharedFolderFilePath) ? service.UserSettingsSharedPath : service.MeasurementData.SharedFolderFilePath, service.UserSettingSharedConfigFile);

            string initialDirectory = string.Empty;

            // With auto-save on, only a warning is shown and nothing is saved.
            if (service.Options.AutoSaveOptions)
            {
                ExceptionHandler.ShowWarningDialog(ResourceStrings.SaveDefaultWithAutosaveWarning, this, MessageBoxButtons.OK);
                return;
            }
            else
            {
                if (ExceptionHandler.ShowWarningDialog(ResourceStrings.SaveDefaultWarning, this, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // An incompatible version stops the save before anything is written.
                    if (!service.VerifyVersionCompatible("save"))
                        return;
                    
                    bool fileSaved = false;

                    service.OnReadyForStartupSettings();
                    service.StrStartupSetting = "save";
                    // Without an available network driver the loop is skipped, so no settings file
                    // is written here, though the legacy files below are still deleted.
                    if (!service.AvailableNetworkDriver)
                        fileSaved = true;

                    while (!fileSaved)
                    {
                        try
                        {
                            service.UserSettings.Save(storageFilePath);
                            fileSaved = true;

                            //Save to backup directory
                            if (!Directory.Exists(service.UserSettingBackupSharedPath))
                                Directory.CreateDirectory(service.UserSettingBackupSharedPath);

                            // The backup copy overwrites any earlier backup.
                            File.Copy(storageFilePath, service.UserSettingBackupConfigFile, true);
                            TrackingAnalyst.Instance.TrackFeature("KernelOptionsDialogSaveOptions.SaveAsStartUpSettings");

                        }
                        catch (Exception exc)
                        {
                            // Only access-denied and missing-directory errors are handled here.
                            if (exc is UnauthorizedAccessException || exc is DirectoryNotFoundException)
                            {
                                // When the target file does not exist yet, it is seeded with a
                                // copy of the local default settings file (also copied to the
                                // backup) or, if that file is absent, the factory defaults. The
                                // save is then retried on the same path.
                                if (!File.Exists(storageFilePath))
                                { 
                                    try
                                    {
                                        if (File.Exists(service.UserSettings.DefaultFilePath))
                                        {
                                            File.Copy(service.UserSettings.DefaultFilePath, storageFilePath, true);

                                            if (!Directory.Exists(service.UserSettingBackupSharedPath))
                                                Directory.CreateDirectory(service.UserSettingBackupSharedPath);
                                            File.Copy(service.UserSettings.DefaultFilePath, service.UserSettingBackupConfigFile, true);
                                        }
                                        else
                                        {
                                            File.Copy(ServiceInterface.FactoryDefaultsPath, storageFilePath, true);
                                        }
                                    }
                                    catch (Exception excep)
                                    {
                                        // If seeding is refused, the user is warned and asked for
                                        // another location; a cancelled dialog gives null and ends
                                        // the save.
                                        if (excep is UnauthorizedAccessException || excep is IOException)
                                        {
                                            ExceptionHandler.ShowWarningDialog(String.Format(CultureInfo.InvariantCulture, ResourceStrings.PathNotWritable, storageFilePath), MessageBoxButtons.OK);
                                            OdsTrace.Instance.WriteError(string.Format("Access denied..You have not permission to save a file"));
                                            storageFilePath = CommonFileDialogs.ShowSaveDialog(this, saveFileFilter, initialDirectory, false, InstalledInfo.CommonApplicationData, service.AllUsersKernelConfiguration.SharedFolderPath);
                                        }
                                        else
                                        {
                                            throw exc;
                                        }
                                    }
                                    if (storageFilePath == null)
                                        return;
                                    fileSaved = false;
                                }
                                else if (ExceptionHandler.ShowWarningDialog(String.Format(CultureInfo.InvariantCulture, ResourceStrings.PathNotWritable + '\n' + ResourceStrings.SaveSettingsLocally, storageFilePath), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    // An existing but unwritable file leads to a Yes/No prompt.
                                    // Yes opens a save dialog and retries at the chosen path; No,
                                    // or a cancelled dialog, ends without saving.
                                    storageFilePath = CommonFileDialogs.ShowSaveDialog(this, saveFileFilter, initialDirectory, false, InstalledInfo.CommonApplicationData, service.AllUsersKernelConfiguration.SharedFolderPath);
                                    if (storageFilePath == null)
                                        return;
                                    fileSaved = false;
                                }
                                else
                                    return;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // Delete legacy preferences files
                    try
                    {
                        // Reached only when the loop ends with fileSaved set, including the case
                        // where the loop was skipped.
                        if (File.Exists(service.LegacyViewOptions.DefaultFilePath))
                            File.Delete(service.LegacyViewOptions.DefaultFilePath);
                        if (File.Exists(service.LegacyMeasurementSetup.DefaultFilePath))
                            File.Delete(service.LegacyMeasurementSetup.DefaultFilePath);
                    }
                    catch
                    {
                        //silently ignore
                    }
                }
            }
        }

        /// <summary>
        /// Saves one plugin's settings as a user test. It requires selectedPlugin, set by
        /// SelectNodeByType, with a PluginBase Tag. The plugin found by that type name supplies the
        /// folder name (its first alias) and the type names used as the save filter.
        /// </summary>
        protected override void OnSaveUserTest()
        {
            SaveUserTestFormInfo saveFormInfo = new SaveUserTestForm(selectedPlugin.Text).ShowSaveUserTestDialog();
            // A null result means the user-test dialog was cancelled.
            if (saveFormInfo != null)
            {
                string UserTestName;
                string path;

                Plugin plugin = service.Plugins.FindPluginByType(((PluginBase)selectedPlugin.Tag).TypeName);
                string mainSuiteName = plugin.Meta.Alias[0];
                
                // Shared tests go to a folder named after the suite under the shared folder, or
                // under the backup shared folder when the shared folder does not exist. Private
                // tests go under My Suite in My Documents. The folder is created if missing.
                if (saveFormInfo.Save2Shared)
                {
                    path = Path.Combine(service.AllUsersKernelConfiguration.SharedFolderPath, mainSuiteName);
                    if (!Directory.Exists(service.AllUsersKernelConfiguration.SharedFolderPath))
                        path = Path.Combine(service.MeasurementData.BackUpSharedFolderFilePath, mainSuiteName);
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }
                else
                {       
                    path = Path.Combine(InstalledInfo.MyDocuments, Path.Combine("My Suite", mainSuiteName));
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }
                string optionsName = service.Options.OptionsName ?? string.Empty;
                // The default name is the part after the last backslash: "dir\Lab.cfg" gives
                // "Lab.cfg". A name without a backslash is kept whole, because LastIndexOf returns
                // -1 and Substring starts at 0. No options name gives an empty string.
                UserTestName = (optionsName.Substring(optionsName.LastIndexOf("\\") + 1));
                string initialPath = service.AllUsersKernelConfiguration.SharedFolderPath;
                if (!Directory.Exists(initialPath))
                    initialPath = service.MeasurementData.BackUpSharedFolderFilePath;

                string fileName = CommonFileDialogs.ShowSaveDialog(this, saveFileFilter, UserTestName, false, path, initialPath);

                // The filter holds the plugin's type name and the type name of each of its test
                // modalities, and is passed down to UserSettings.Save.
                List<string> filter = new List<string>();
                filter.Add(plugin.TypeName);
                foreach (TestModality testModality in plugin.TestModalities)
                    filter.Add(testModality.TypeName);

                if (fileName != null)
                {
                    // The write runs in the background, so the options are marked clean as a user
                    // test before the file is complete.
                    SaveOptions(fileName, filter);
                    SetOptionsLoaded(fileName, OptionsProfile.UserTest);
                    TrackingAnalyst.Instance.TrackFeature("KernelOptionsDialogSaveOptions.SaveAsUserTest");
                }
            }
        }

        protected override void OnSelectedTreeChanged()
        {
            // Changes made while the form is inactive are not reported here; RefreshDialog replays
            // the current node on the next activation.
            if (!active)
                return;

            if (Selected != null)
            {
                SelectedEventArgs args = new SelectedEventArgs(base.SelectedTreeNode);
                Selected(this, args);
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            // active is set before RefreshDialog; otherwise the guard in OnSelectedTreeChanged
            // would drop the refresh.
            active = true;
            base.OnActivated(e);
            RefreshDialog();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            active = false;
            base.OnDeactivate(e);
        }
        /// <summary>
        /// Re-raises Selected for the current node, and does nothing while the form is inactive.
        /// </summary>
        public void RefreshDialog()
        {
            OnSelectedTreeChanged();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Saves the complete settings, with no filter, under a name the user picks. The dialog
        /// starts in the shared folder, or in the backup shared folder if that is missing, with the
        /// current options name as the default. A chosen file becomes the global options name and
        /// clears the dirty flag; a cancel changes nothing.
        /// </summary>
        private void SaveAs()
        {
            string initialPath = service.AllUsersKernelConfiguration.SharedFolderPath;
            if (!Directory.Exists(initialPath))
                initialPath = service.MeasurementData.BackUpSharedFolderFilePath;

            string fileName = CommonFileDialogs.ShowSaveDialog(this, saveFileFilter, service.Options.OptionsName, false, initialPath);
            
            if (fileName != null)
            {
                SaveOptions(fileName);
                SetOptionsLoaded(fileName, OptionsProfile.GlobalOptions);
                TrackingAnalyst.Instance.TrackFeature("KernelOptionsDialogSaveOptions.SaveAsUserTest");
            }
        }

        /// <summary>
        /// Thread-pool body of SaveOptions. args is an object array of file name, filter and an
        /// optional refresh flag that defaults to true when only two elements are given.
        /// SaveOptions passes false because it has already refreshed the cache. Save runs under the
        /// form lock shared with loading, reverting and Dispose.
        /// </summary>
        private void AsyncSaveOptions(object args)
        {
            try
            {
                OdsTrace.Instance.WriteVerbose("OptionFormEx._AsyncSaveOptions BEGIN");
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "AsyncSaveOptions thread";
                object[] array = (object[])args;
                string fileName = (string)array[0];
                List<string> filter = (List<string>)array[1];
                bool refreshCache = array.Length > 2 ? (bool)array[2] : true;

                // An IOException is traced with the file name and swallowed; any other exception
                // is traced by the outer handler and rethrown on the pool thread.
                try
                {
                    lock (this)
                    {
                        Save(fileName, filter, refreshCache);
                    }
                    OdsTrace.Instance.WriteVerbose("OptionFormEx._AsyncSaveOptions END (Success)");
                }
                catch (IOException exc)
                {
                    OdsTrace.Instance.WriteError(String.Format(CultureInfo.InvariantCulture, "Couldn't save options file '{0}': {1}", fileName, exc.Message));
                }
            }
            catch
            {
                OdsTrace.Instance.WriteError("OptionFormEx._AsyncSaveOptions END (FAIL)");
                throw;
            }
        }

        /// <summary>
        /// Refreshes the settings cache on the calling thread, then queues the write and returns at
        /// once, so the file is complete only after AsyncSaveOptions has run. A null filter is
        /// passed on unchanged.
        /// </summary>
        private void SaveOptions(string fileName, List<string> filter = null)
        {
            service.UserSettings.RefreshCache();

            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveOptions), new object[] { fileName, filter, false });
        }
        #endregion

        /// <summary>
        /// Raised by OnSelectedTreeChanged with the form's current tree node.
        /// </summary>
        public event SelectEventHandler Selected;
        /// <summary>
        /// Searches the second level of the tree, each top-level group's children, for a node whose
        /// Tag is a PluginBase with the given type name. The match becomes the selected node and
        /// its parent group is kept in selectedPlugin. The break leaves only the inner loop, so a
        /// match in a later group replaces an earlier one; with no match nothing changes.
        /// </summary>
        public void SelectNodeByType(string typeName)
        {
            foreach (TreeNode plotGroupTreeNode in TreeNodes)
                foreach (TreeNode pluginTreeNode in plotGroupTreeNode.Nodes)
                {
                    PluginBase plugin = pluginTreeNode.Tag as PluginBase;
                    if (plugin != null && plugin.TypeName == typeName)
                    {
                        SelectedTreeNode = pluginTreeNode;
                        selectedPlugin = SelectedTreeNode.Parent;
                        break;
                    }
                }
        }
    }
}
