using System;
using System.Windows.Forms;
using System.Windows.Input;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A panel that holds a hosted WPF control and lets its host pass key messages to the key
    /// preview of the Windows Forms parents (the form's shortcut handling), which a plain panel
    /// keeps protected.
    /// </summary>
    public class PublicProcessKeyPreviewPanel : Panel
    {
        private const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// Passes a key message to the key preview of this panel's parents.
        /// </summary>
        /// <returns>true when a parent handled the key</returns>
        public bool PublicProcessKeyPreview(ref Message m)
        {
            return ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// A WPF key-down handler: the key goes to the key preview as a key-down message of this
        /// panel, and is marked handled when a parent handled it.
        /// </summary>
        public void PublicProcessKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            if (virtualKey == 0)
            {
                return;
            }
            Message m = Message.Create(Handle, WM_KEYDOWN, new IntPtr(virtualKey), new IntPtr(1));
            e.Handled = ProcessKeyPreview(ref m);
        }
    }
}
