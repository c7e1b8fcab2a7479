using System;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    /// <summary>
    /// A view model's request to let the user pick a folder: Dir holds the folder to start in, and
    /// the view puts the chosen folder back into it (null when the dialog was cancelled).
    /// </summary>
    public class OpenFileDialogArgs : EventArgs
    {
        public OpenFileDialogArgs(string dir)
        {
            Dir = dir;
        }

        public string Dir { get; set; }
    }
}
