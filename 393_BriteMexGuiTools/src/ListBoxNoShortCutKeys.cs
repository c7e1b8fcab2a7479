using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A list box that leaves shortcut keys to the window, as ComboBoxNoShortCutKeys does: keys
    /// with Ctrl or Alt and the function keys go to the form's menus and commands first, and are
    /// not acted on by the list box itself.
    /// </summary>
    public class ListBoxNoShortCutKeys : ListBox
    {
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
