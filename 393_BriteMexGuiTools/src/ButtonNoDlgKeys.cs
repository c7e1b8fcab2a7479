using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A button that leaves the dialog keys (arrows, Tab, Enter, Escape) to the form, so the
    /// audiometer's keyboard handling gets them instead of focus moving between controls.
    /// </summary>
    public class ButtonNoDlgKeys : Button
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }
    }
}
