using System;
using System.Windows.Forms;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// A implementation for a folder dialog service using the System.Ioc contract.
    /// This class implements the System.Windows.Forms.FolderBarowserDialog.
    /// </summary>
    public class FolderDialogService : IFolderDialogService
    {
        private readonly Func<FolderBrowserDialog> _dialogFactory;

        /// <summary>
        /// Instantiates the folder browser service.
        /// </summary>
        /// <param name="dialogFactory">This function object is typically bound to 
        /// return System.Windows.Forms.FolderBarowserDialog.</param>
        public FolderDialogService(Func<FolderBrowserDialog> dialogFactory)
        {
            _dialogFactory = dialogFactory;
        }

        /// <see href="IsFolderBrowserService.RootFolder"/>
        public Environment.SpecialFolder RootFolder { get; set; }

        /// <see href="IsFolderBrowserService.Description"/>
        public string Description { get; set; }

        /// <see href="IsFolderBrowserService.SelectedPath"/>
        public string SelectedPath { get; set; }

        /// <see href="IsFolderBrowserService.ShowDialog"/>
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            // A new dialog comes from the factory on every call.
            FolderBrowserDialog filebrowser = _dialogFactory();

            filebrowser.ShowNewFolderButton = true;

            filebrowser.Description = Description;
            // RootFolder is read before SelectedPath is set, so the start path is applied within
            // that root.
            filebrowser.RootFolder = RootFolder;
            filebrowser.SelectedPath = SelectedPath;

            var dialogResult = filebrowser.ShowDialog();
            // SelectedPath is copied back even when the user cancels, so callers must check the
            // returned result.
            SelectedPath = filebrowser.SelectedPath;

            return dialogResult;
        }
    }
}
