/*
 * Abstracts open and save file dialogs. Callers set the title, filter, default extension and start
 * folder, show the dialog, then read or write the chosen file through the same object.
 */
using System.Text;

namespace Jalvetro.Framework.DialogService.Interface
{
    public interface IOpenFileDialog
    {
        string FileName { get; set; }
        /// <summary>
        /// DefaultExt, Title and Filter are write-only; only FileName and InitialDirectory can be
        /// read back after the dialog closes.
        /// </summary>
        string DefaultExt { set; }
        string Title { set; }
        string Filter { set; }
        string InitialDirectory { get; set; }

        ///<summary>True when the user chose a file.</summary>
        bool? ShowDialog();

        string ReadAllText();

        byte[] ReadAllBytes();
    }

    public interface ISaveFileDialog
    {
        string FileName { get; set; }
        string DefaultExt { set; }
        string Title { set; }
        string Filter { set; }
        string InitialDirectory { get; set; }

        ///<summary>True when the user chose a file.</summary>
        bool? ShowDialog();

        void WriteAllText(string text, Encoding encoding);
    }
}
