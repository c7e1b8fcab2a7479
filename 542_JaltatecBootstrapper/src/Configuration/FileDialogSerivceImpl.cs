/*
 * Wraps one injected file dialog, reused across calls, behind a service that returns the chosen
 * path. Each call splits the default path into a starting folder and a file name, applies the
 * filter and optional title, shows the dialog, and returns the selected name, or null if
 * cancelled.
 */
using System.IO;
using Microsoft.Win32;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// An implementation that provides an open file dialog
    /// </summary>
    /// <typeparam name="TFileDialog">Any Microsoft FileDialog based class (SaveFileDialog or OpenFileDialog)</typeparam>
    public class FileDialogSerivceImpl<TFileDialog> : IFileDialogSerivce<TFileDialog> where TFileDialog:FileDialog
    {
        private readonly TFileDialog _view;

        public FileDialogSerivceImpl(TFileDialog view)
        {
            _view = view;
        }

        /// <see href="IFileDialogService.OpenFileDialog(string, string)">IFileDialogService.OpenFileDialog</see>
        public string OpenFileDialog(string defaultPath, string filter)
        {
            return OpenFileDialog(defaultPath, filter, null);
        }

        /// <see href="IFileDialogService.OpenFileDialog(string, string, string)">IFileDialogService.OpenFileDialog</see>
        public string OpenFileDialog(string defaultPath, string filter, string title)
        {
            _view.Filter = filter;
            _view.InitialDirectory = Path.GetDirectoryName(defaultPath);
            _view.FileName = Path.GetFileName(defaultPath);
            // A null title leaves whatever title the shared dialog kept from a previous call.
            if (title != null)
            {
                _view.Title = title;
            }
            // ShowDialog returns bool?, and both false and null count as cancelled.
            if (_view.ShowDialog() == true)
            {
                return _view.FileName;
            }
            return null;
        }
    }
}
