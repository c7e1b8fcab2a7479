using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A user control that leaves the dialog keys (arrows, Tab, Enter, Escape) to the form, so the
    /// audiometer's keyboard handling gets them instead of focus moving between its controls.
    /// </summary>
    public class UserControlNoDlgKeys : UserControl
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }
    }

    /// <summary>
    /// A UserControlNoDlgKeys that takes the focus itself when clicked, so a view (SISI, DLI, MLD)
    /// can be selected and receive the keys.
    /// </summary>
    public class SelectableUserControlNoDlgKeys : UserControlNoDlgKeys
    {
        public SelectableUserControlNoDlgKeys()
        {
            SetStyle(ControlStyles.Selectable, true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused && CanFocus)
                Focus();
            base.OnMouseDown(e);
        }
    }
}
