/*
 * Static helpers that show WinForms folder, open and save dialogs and return the chosen path. The
 * open and save helpers start in either a shared folder or AltFileDlgPlaces.PersonalPath. They
 * preselect a default file only when it lies in that starting folder, and they derive the default
 * extension from the filter through GetFirstWildCard. They return null on cancel or when showing
 * the dialog throws. OpenSharedDialog instead checks that the chosen folder accepts a new file,
 * and it ends the process when the user cancels.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    /// Common file dialogs tools
    /// </summary>
    public static class CommonFileDialogs
    {
        /// <summary>
        /// Open a dialog to select a shared network folder.
        /// </summary>
        /// <returns>Filepath or string.Empty if no file is selected.</returns>
        public static string OpenSharedDialog(
            Control owner,
            string startupfilename
            )
        {
            var browsepath = string.Empty;

            string obtainedPath = BriteMex.Kernel.Logic.PluginManager.SerializerBase.DefaultSharedPath.ToString();
            FolderBrowserDialog dlg = new FolderBrowserDialog();

            // Finding & setting Initialpath in  FolderBrowserDialog
            if (Directory.Exists(BriteMex.Kernel.Logic.PluginManager.SerializerBase.DefaultSharedPath) == false)
            {
                // Without the shared root the browser starts at My Computer. Otherwise it
                // preselects the root's Shared subfolder, whether or not that subfolder exists.
                dlg.RootFolder = Environment.SpecialFolder.MyComputer;
            }
            else
            {
                dlg.SelectedPath = Path.Combine(BriteMex.Kernel.Logic.PluginManager.SerializerBase.DefaultSharedPath, "Shared");
            }
            dlg.ShowNewFolderButton = false;
            dlg.Description = StringResource.strUserSettings + StringResource.strUserSelectSharedFolder;
            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                browsepath = dlg.SelectedPath;

                try
                {
                    // Write probe: creating an empty file named deleted, and later removing it,
                    // shows that the user can write to the chosen folder.
                    using (File.CreateText(Path.Combine(browsepath, "deleted")))
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Only access and I/O failures mark the folder unusable, and the result
                    // becomes the literal string "false" instead of a path. Any other exception
                    // propagates.
                    if (ex is UnauthorizedAccessException || ex is IOException)
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteError(string.Format("Access denied..You have not permission to create a file")); browsepath = "false";
                    }

                    else
                    {
                        throw;
                    }
                }

            }
            else
            {
                // Cancelling terminates the whole application with exit code 0, so the method does
                // not return in that case.
                System.Environment.Exit(0);
            }

            // The probe file is removed only after a successful write; with the "false" marker
            // nothing was created.
            if (browsepath != "false")
            {
                if (browsepath != string.Empty)
                {
                    if (File.Exists(Path.Combine(browsepath, "deleted")))
                    {
                        File.Delete(Path.Combine(browsepath, "deleted"));
                    }
                }
            }

            // Either the selected folder or the string "false".
            return browsepath;
        }

        /// <summary>
        /// Display an Open option file dialog. If cancel, null will be returned.
        /// </summary>
        /// <param name="owner">Owner window.</param>
        /// <param name="fileFilter">File wildcard (in the common style *.*).</param>
        /// <returns>File name to save the data in, or null.</returns>
        public static string ShowOpenOptionsDialog(IWin32Window owner, string fileFilter)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = fileFilter;
            // Takes the pattern of the filter's first entry. A filter with a single entry yields
            // an empty string, because GetFirstWildCard needs a second bar.
            dlg.DefaultExt = GetFirstWildCard(fileFilter);
            dlg.Title = ResourceStrings.LoadOptions;
            dlg.CheckFileExists = true;
            dlg.Multiselect = false;
            dlg.RestoreDirectory = true;
            // Any result other than OK yields null.
            return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
        }

        public static string ShowOpenDialog(IWin32Window owner, string fileFilter, string defaultFileName, bool sharedPath, string sharedFolder)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = fileFilter;
            dlg.DefaultExt = GetFirstWildCard(fileFilter);
            dlg.Title = ResourceStrings.LoadFile;
            dlg.CheckFileExists = true;

            // Starts in sharedFolder when sharedPath is true, otherwise in the personal folder,
            // which PersonalPath creates if needed.
            dlg.InitialDirectory = sharedPath ? sharedFolder : AltFileDlgPlaces.PersonalPath;

            // If the default file name exists in the initially selected folder, set it as selected file: 
            if (!string.IsNullOrEmpty(defaultFileName) &&
                string.Compare(dlg.InitialDirectory, Path.GetDirectoryName(defaultFileName),
                               true) == 0)
            {
                // The directory comparison is case-insensitive but otherwise exact. For example,
                // C:\Data\a.rep is preselected when the dialog starts in c:\data, but not when it
                // starts in C:\Data\ with a trailing separator.
                dlg.FileName = defaultFileName;
            }

            dlg.RestoreDirectory = true;

            // Exceptions from showing the dialog are swallowed and reported as null, the same as a
            // cancel.
            try
            {
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    return dlg.FileName;
                }
            }
            catch
            {
            }
            return null;

        }

        /// <summary>
        /// Starts in PersonalPath\initialPath when that folder exists.
        /// </summary>
        public static string ShowSaveDialog(IWin32Window owner, string fileFilter, string defaultFileName, bool sharedPath, string initialPath, string sharedFilePath)
        {
            return Init(owner, fileFilter, defaultFileName, sharedPath, initialPath, sharedFilePath);
        }

        /// <summary>
        /// Same as the other overload without a personal subfolder.
        /// </summary>
        public static string ShowSaveDialog(IWin32Window owner, string fileFilter, string defaultFileName, bool sharedPath, string sharedFilePath)
        {
            return Init(owner, fileFilter, defaultFileName, sharedPath, null, sharedFilePath);
        }

        private static string Init(IWin32Window owner, string fileFilter, string defaultFileName, bool sharedPath, string initialPath, string sharedFilePath)
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = fileFilter;
            // Path.GetExtension turns "*.rep" or "C:\Out\chart.emf" into ".rep" or ".emf"; the
            // DefaultExt property stores it without the leading period.
            dlg.DefaultExt =
                Path.GetExtension(string.IsNullOrEmpty(defaultFileName)
                                     ? GetFirstWildCard(fileFilter)
                                     : defaultFileName);
            // An emf default therefore selects the second entry of the filter string (FilterIndex
            // is one-based), and any other extension selects the first.
            dlg.FilterIndex = string.CompareOrdinal(dlg.DefaultExt, "emf") == 0 ? 2 : 1;
            dlg.Title = ResourceStrings.SaveFile;
            dlg.AddExtension = true;
            dlg.CheckPathExists = true;
            dlg.OverwritePrompt = true;

            // initialPath is relative to the personal folder, so "Reports" gives My Suite\Reports.
            // If that folder is missing, the dialog falls back to the shared path or the personal
            // folder.
            if (initialPath != null && Directory.Exists(Path.Combine(AltFileDlgPlaces.PersonalPath, initialPath)))
                dlg.InitialDirectory = Path.Combine(AltFileDlgPlaces.PersonalPath, initialPath);
            else
                dlg.InitialDirectory = sharedPath ? sharedFilePath : AltFileDlgPlaces.PersonalPath;
                


            // If the default file name exists in the initially selected folder, set it as selected file: 
            if (!string.IsNullOrEmpty(defaultFileName) &&
                string.Compare(dlg.InitialDirectory, Path.GetDirectoryName(defaultFileName),
                               true) == 0)
            {
                dlg.FileName = defaultFileName;
            }

            dlg.RestoreDirectory = true;

            try
            {
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    return dlg.FileName;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the second |-separated field of the filter. The pattern needs at least two bars,
        /// so "A (*.a)|*.a" yields an empty string, and a null filter throws from Regex.Match.
        /// </summary>
        public static string GetFirstWildCard(string fileFilter)
        {
            // Matches a file filter, for instance: 
            // fileFilter = "Report files (*.rep)|*.rep|All files (*.*)|*.*" 
            // and captures "*.rep".
            var r = new Regex(@"^[^\|]*\|([^\|]*)\|.*$");
            return r.Match(fileFilter).Groups[1].Value;
        }
    }
}
