using System.IO;
using System.Text;
using System.Windows;
using Jalvetro.Framework.DialogService.Interface;

namespace ValdaVan.Modules.Common.WindowDialogService
{
    /// <summary>The system's open-file dialog, owned by the main window.</summary>
    internal class OpenFileDialog : IOpenFileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog _dialog = new Microsoft.Win32.OpenFileDialog();

        public string FileName { get => _dialog.FileName; set => _dialog.FileName = value; }
        public string DefaultExt { set => _dialog.DefaultExt = value; }
        public string Title { set => _dialog.Title = value; }
        public string Filter { set => _dialog.Filter = value; }
        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }

        public bool? ShowDialog()
        {
            return _dialog.ShowDialog(Application.Current?.MainWindow);
        }

        public string ReadAllText()
        {
            return File.ReadAllText(_dialog.FileName);
        }

        public byte[] ReadAllBytes()
        {
            return File.ReadAllBytes(_dialog.FileName);
        }
    }

    /// <summary>The system's save-file dialog, owned by the main window.</summary>
    internal class SaveFileDialog : ISaveFileDialog
    {
        private readonly Microsoft.Win32.SaveFileDialog _dialog = new Microsoft.Win32.SaveFileDialog();

        public string FileName { get => _dialog.FileName; set => _dialog.FileName = value; }
        public string DefaultExt { set => _dialog.DefaultExt = value; }
        public string Title { set => _dialog.Title = value; }
        public string Filter { set => _dialog.Filter = value; }
        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }

        public bool? ShowDialog()
        {
            return _dialog.ShowDialog(Application.Current?.MainWindow);
        }

        public void WriteAllText(string text, Encoding encoding)
        {
            File.WriteAllText(_dialog.FileName, text, encoding);
        }
    }
}
