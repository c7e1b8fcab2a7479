using System.IO;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.OpenFileDialogEx
{
    /// <summary>
    /// The system's open-file dialog, owned by the main window, with the way the chosen file is to
    /// be added (embedded, linked or both), which the image element reads after the dialog; a new
    /// dialog embeds the file.
    /// </summary>
    [RegisterType(typeof(IOpenFileDialogEx))]
    public class WindowOpenFileDialogEx : IOpenFileDialogEx
    {
        private readonly Microsoft.Win32.OpenFileDialog _dialog = new Microsoft.Win32.OpenFileDialog();

        public string FileName { get { return _dialog.FileName; } set { _dialog.FileName = value; } }
        public string DefaultExt { set { _dialog.DefaultExt = value; } }
        public string Title { set { _dialog.Title = value; } }
        public string Filter { set { _dialog.Filter = value; } }
        public string InitialDirectory { get { return _dialog.InitialDirectory; } set { _dialog.InitialDirectory = value; } }

        public AddFileType AddFileType { get; set; }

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
}
