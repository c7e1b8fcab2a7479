/*
 * Handles the file side of report templates: it shows the open and save dialogs, reads and writes
 * the template text, and remembers which file and folder were used last. The current file path,
 * report title and description are kept between calls, so a later save without a dialog writes
 * back to the same file with the same metadata. Loading returns the raw text to the caller and
 * records the path, while title and description arrive separately through SetReportMetadataOnLoad.
 * Saving gets the content from a caller-supplied callback, which receives the title and
 * description joined by "[end]". Successful saves and each recorded load path announce the current
 * file name through the GUI messenger.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    /// <summary>
    /// Manage storage access.
    /// </summary>
    [RegisterType(typeof(IStorageService))]
    [GenerateLangText("OpenDialogFilter", "Report Template (*.otodot)|*.otodot")]
    [GenerateLangText("OpenDialogTitle", "Open Report Template")]
    [GenerateLangText("SaveDialogFilter", "Report Template (*.otodot)|*.otodot")]
    [GenerateLangText("SaveDialogTitle", "Save Report Template")]
    [GenerateLangText("SaveDialogDefaultFilename", "Untitled")]
    public class StorageService : IStorageService, ISingletonInScopeDependency
    {
        /// <summary>
        /// Default extension for both the open and save dialogs; the filter strings come from
        /// localized resources.
        /// </summary>
        private const string OtodotExt = ".otodot";

        private IDialogService _dialogService;
        private IApplicationConfiguration _configurationInfo;
        private ISaveFileDialogEx _saveFileDialogEx;
        private readonly IGUIMessenger _messenger;

        /// <summary>
        /// Path of the file last opened or saved. Null means there is no file yet, which makes
        /// TrySave show the dialog; Reset sets it back to null along with the metadata.
        /// </summary>
        private string _currentFile;
        private string _reportTitle;
        private string _reportDescription;
        private ITracking _tracker;

        public StorageService(
            IDialogService dialogService, 
            IApplicationConfiguration configurationInfo, 
            ISaveFileDialogEx saveFileDialogEx, 
            IGUIMessenger messenger,
            ITracking tracker)
        {
            this._dialogService = dialogService;
            this._configurationInfo = configurationInfo;
            this._saveFileDialogEx = saveFileDialogEx;
            this._messenger = messenger;
            this._tracker = tracker;
        }

        /// <inheritdoc/>
        public string FileName
        {
            get
            {
                return this._currentFile;
            }
        }

        /// <inheritdoc/>
        public bool TryLoad(out string outputXml)
        {
            IOpenFileDialog openFileDialog = this._dialogService.GetOpenFileDialog();
            openFileDialog.DefaultExt = OtodotExt;
            openFileDialog.Filter = Lang.OpenDialogFilter();
            openFileDialog.Title = Lang.OpenDialogTitle();

            string initialDirectory = this.GetLastTemplateLocation();
            if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory))
            {
                openFileDialog.InitialDirectory = initialDirectory;
            }

            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation; false or null leaves outputXml as null.
            bool? dialogOk = openFileDialog.ShowDialog();
            if (dialogOk.HasValue && dialogOk.Value)
            {
                outputXml = openFileDialog.ReadAllText();
                // The path and its folder are recorded even when the file turns out to be empty,
                // although the method then returns false.
                this.SetFileNameOnLoad(openFileDialog.FileName);
            }
            else
            {
                outputXml = null;
            }

            // Success means non-empty text was read, so an empty file is reported the same way as
            // a cancelled dialog.
            return !string.IsNullOrEmpty(outputXml);
        }

        /// <inheritdoc/>
        public bool TrySave(Func<string, string> saveReportCallback, bool forceSaveAs)
        {
            var result = false;
            // The dialog is shown when no file is known yet or when the caller forces Save As;
            // otherwise the else branch overwrites the current file directly.
            if ((this._currentFile == null) || forceSaveAs)
            {
                this._saveFileDialogEx.DefaultExt = OtodotExt;
                this._saveFileDialogEx.Filter = Lang.SaveDialogFilter();
                this._saveFileDialogEx.Title = Lang.SaveDialogTitle();
                var initialDirectory = this.GetLastTemplateLocation();
                if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory))
                {
                    this._saveFileDialogEx.InitialDirectory = initialDirectory;
                }

                // A new template starts with the localized default name. An existing one offers
                // just its file name, so "C:\Reports\Q1.otodot" becomes "Q1.otodot".
                if (this._currentFile == null)
                {
                    this._saveFileDialogEx.FileName = Lang.SaveDialogDefaultFilename();
                }
                else
                {
                    this._saveFileDialogEx.FileName = Path.GetFileName(this._currentFile);
                }

                bool? dialogOk = this._saveFileDialogEx.ShowDialog();
                if (dialogOk.HasValue && dialogOk.Value)
                {
                    // An empty title field in the dialog falls back to the chosen file name
                    // without its extension, so saving as "C:\Reports\Q1.otodot" with no title
                    // stores "Q1".
                    this._reportTitle = string.IsNullOrEmpty(this._saveFileDialogEx.ReportTitle)
                        ? Path.GetFileNameWithoutExtension(this._saveFileDialogEx.FileName)
                        : this._saveFileDialogEx.ReportTitle;
                    this._reportDescription = this._saveFileDialogEx.ReportDescription;
                    // Title and description are stored before writing because WriteAllText reads
                    // them from the fields. The current file and last location change only after
                    // the write, so an exception from the write leaves them untouched.
                    this.WriteAllText(saveReportCallback, this._saveFileDialogEx);
                    this._currentFile = this._saveFileDialogEx.FileName;
                    this._configurationInfo.LastTemplateLocation = Path.GetDirectoryName(this._saveFileDialogEx.FileName);

                    result = true;
                    // Feature tracking happens only on the dialog path, not on a plain overwrite.
                    this._tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.FileOperations, Features.SaveAs));
                }
            }
            else
            {
                // A quick save reuses the stored title and description. After Reset, or after a
                // load without SetReportMetadataOnLoad, they may be null, and the concatenation in
                // WriteAllText turns null into empty text.
                this._saveFileDialogEx.FileName = this._currentFile;
                this.WriteAllText(saveReportCallback, this._saveFileDialogEx);
                result = true;
            }

            if (result)
            {
                // The event is sent for both dialog saves and direct saves, and it carries the
                // file path that is now current.
                this._messenger.Send(new TemplateFileNameChangedEvent(this._currentFile));
            }

            return result;
        }

        private string GetLastTemplateLocation()
        {
            string initialDirectory;
            // Directory.Exists returns false for a null or empty path, so an unset last location
            // falls back to DefaultTemplateLocation. That fallback is not checked here, which is
            // why callers test Directory.Exists again.
            if (Directory.Exists(this._configurationInfo.LastTemplateLocation))
            {
                initialDirectory = this._configurationInfo.LastTemplateLocation;
            }
            else
            {
                initialDirectory = this._configurationInfo.DefaultTemplateLocation;
            }

            return initialDirectory;
        }

        /// <inheritdoc/>
        public void SetFileNameOnLoad(string fileName)
        {
            this._currentFile = fileName;
            // Loading a file also moves the remembered folder, so the next open or save dialog
            // starts there if the folder still exists.
            this._configurationInfo.LastTemplateLocation = Path.GetDirectoryName(fileName);
            this._messenger.Send(new TemplateFileNameChangedEvent(this._currentFile));
        }

        /// <inheritdoc/>
        public void SetReportMetadataOnLoad(string reportMetadata)
        {
            // Decodes a "title[end]description" string into both fields. Input that does not split
            // into exactly two parts sets both to empty, and null input throws from Split.
            this._reportTitle = DecodeReportMetdata(reportMetadata, out this._reportDescription);
        }

        /// <inheritdoc />
        public void Reset()
        {
            this._currentFile = null;
            this._reportTitle = null;
            this._reportDescription = null;
        }

        private static string DecodeReportMetdata(string reportTitle, out string description)
        {
            string[] separator = { "[end]" };

            // Exactly two parts are required: "Q1[end]Quarterly" gives "Q1" and "Quarterly", while
            // a title that itself contains "[end]" yields three parts and both values come back
            // empty.
            string[] metaData = reportTitle.Split(separator, StringSplitOptions.None);
            string title = string.Empty;
            description = string.Empty;
            if (metaData.Length == 2)
            {
                title = metaData[0];
                description = metaData[1];
            }

            return title;
        }

        private void WriteAllText(Func<string, string> saveReportCallback, ISaveFileDialogEx saveFileDialog)
        {
            // Joins the stored title and description with "[end]", so "Q1" and "Quarterly" give
            // "Q1[end]Quarterly"; the callback returns the full template text built with that
            // metadata.
            string reportTitle = this._reportTitle + "[end]" + this._reportDescription;
            string reportContent = saveReportCallback.Invoke(reportTitle);

            // The text is written as UTF-16 (Encoding.Unicode) through the dialog object, which
            // holds the target FileName by this point.
            saveFileDialog.WriteAllText(reportContent, Encoding.Unicode);
        }

        /// <summary>
        /// Contain all translatable text in this class.
        /// </summary>
        /// <remarks>If you want to see output from this you need to include -LangTool in your projects post build event.</remarks>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Get OpenDialogFilter.
            /// </summary>
            /// <returns>Report Template (*.otodot)|*.otodot.</returns>
            public static string OpenDialogFilter()
            {
                // A missing resource key throws InvalidOperationException instead of giving the
                // dialogs a null filter or title.
                string result = _rm.GetString("OpenDialogFilter");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: OpenDialogFilter");
                }

                return result;
            }

            /// <summary>
            /// Get OpenDialogTitle.
            /// </summary>
            /// <returns>Open Report Template.</returns>
            public static string OpenDialogTitle()
            {
                string result = _rm.GetString("OpenDialogTitle");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: OpenDialogTitle");
                }

                return result;
            }

            /// <summary>
            /// Get SaveDialogFilter.
            /// </summary>
            /// <returns>Report Template (*.otodot)|*.otodot.</returns>
            public static string SaveDialogFilter()
            {
                string result = _rm.GetString("SaveDialogFilter");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: SaveDialogFilter");
                }

                return result;
            }

            /// <summary>
            /// Get SaveDialogTitle.
            /// </summary>
            /// <returns>Save Report Template.</returns>
            public static string SaveDialogTitle()
            {
                string result = _rm.GetString("SaveDialogTitle");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: SaveDialogTitle");
                }

                return result;
            }

            /// <summary>
            /// Get SaveDialogDefaultFilename.
            /// </summary>
            /// <returns>Untitled.</returns>
            public static string SaveDialogDefaultFilename()
            {
                string result = _rm.GetString("SaveDialogDefaultFilename");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: SaveDialogDefaultFilename");
                }

                return result;
            }

            /// <summary>
            /// The strings come from the resources named after StorageService's full type name in
            /// the same assembly.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.Storage.StorageService", typeof(StorageService).Assembly);
        }
    }
}
