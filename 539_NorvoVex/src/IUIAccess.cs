/*
 * Gives the view model its file pickers, name prompts and message boxes through one interface, so
 * it can ask for files and names and report errors.
 */
using System.Collections.Generic;

namespace NorvoVex
{
    public interface IUIAccess
    {
        string[] OpenDialog(string fileName, string defaultExt, string filter);
        string SaveDialog(string FileName, string DefaultExt, string Filter);
        void ShowMessageBox(string Message);
        void ShowMessageBox(string Message, string Caption);
        string[] ApplicationPropertyFiles { get; }
        string NameDialog(string text, IEnumerable<string> dropList, string caption, bool editable);
    }
}
