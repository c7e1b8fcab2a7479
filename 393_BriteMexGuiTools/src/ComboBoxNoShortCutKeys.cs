using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A combo box that leaves shortcut keys to the window: keys with Ctrl or Alt and the function
    /// keys (except F4, which opens the list) go to the form's menus and commands first, and are
    /// not acted on by the combo box itself when nothing there takes them.
    /// </summary>
    public class ComboBoxNoShortCutKeys : ComboBox
    {
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (IsShortCut(keyData))
            {
                base.ProcessCmdKey(ref msg, keyData);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Ctrl or Alt combinations, and F1..F24 other than F4.
        /// </summary>
        internal static bool IsShortCut(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            if (key == Keys.ControlKey || key == Keys.Menu || key == Keys.ShiftKey)
                return false;
            if ((keyData & (Keys.Control | Keys.Alt)) != 0)
                return !(key == Keys.Down && (keyData & Keys.Alt) != 0 && (keyData & Keys.Control) == 0); // Alt+Down opens the list
            return key >= Keys.F1 && key <= Keys.F24 && key != Keys.F4;
        }
    }
}
