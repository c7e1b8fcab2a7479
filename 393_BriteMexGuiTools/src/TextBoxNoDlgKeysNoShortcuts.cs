using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A text box that leaves the dialog keys (arrows, Tab, Enter, Escape) and the shortcut keys
    /// (Ctrl or Alt combinations, function keys but F4) to the form's keyboard handling and menus.
    /// </summary>
    public class TextBoxNoDlgKeysNoShortcuts : TextBox
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ComboBoxNoShortCutKeys.IsShortCut(keyData))
            {
                base.ProcessCmdKey(ref msg, keyData);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
