/*
 * Shows a modal three-way question and maps the button pressed to a NewActionDialogResult. The
 * button for the existing audiogram gives Yes, Blank gives No, and Cancel, Esc or closing the
 * window gives Cancel. The question text and the label of the first button depend on the
 * protection and device flags. The default Enter button follows the caller's preferred choice.
 */
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Asked before connecting when an audiogram is open (write protected) or the device holds data:
    /// a new action based on the existing audiogram (from the device or the PC), a blank one, or cancel.
    /// </summary>
    public class NewActionDialog : Form
    {
        public NewActionDialogResult ShowDialog(IWin32Window owner, bool audiogramIsProtected, bool deviceCanHoldData, NewActionDefaultChoices defaultChoice)
        {
            Text = "New audiogram";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(420, 110);
            var question = new Label { Dock = DockStyle.Top, Height = 60, Padding = new Padding(8),
                Text = (audiogramIsProtected ? "The audiogram is write protected. " : "") + "Create the new audiogram based on the existing one or blank?" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var blank = new Button { Text = "Blank", DialogResult = DialogResult.No };
            // The same Yes result is returned whichever label is shown, so callers can't tell
            // "From device" from "Based on existing" by the result.
            var existing = new Button { Text = deviceCanHoldData ? "From device" : "Based on existing", AutoSize = true, DialogResult = DialogResult.Yes };
            // Right-to-left flow puts Cancel rightmost, then Blank, then the existing-audiogram
            // button on the left.
            buttons.Controls.AddRange(new Control[] { cancel, blank, existing });
            Controls.Add(buttons);
            Controls.Add(question);
            CancelButton = cancel;
            // Any default choice other than blank or cancel, including values not named here,
            // makes the existing-audiogram button the Enter default.
            AcceptButton = defaultChoice == NewActionDefaultChoices.CreateNewAudiogram ? blank
                : defaultChoice == NewActionDefaultChoices.CancelCreationOfNewAudiogram ? cancel : existing;
            switch (ShowDialog(owner))
            {
                case DialogResult.Yes: return NewActionDialogResult.UseExisting;
                case DialogResult.No: return NewActionDialogResult.UseBlank;
                // Esc fires CancelButton, and closing a modal form from the title bar sets
                // DialogResult.Cancel, so both end here.
                default: return NewActionDialogResult.Cancel;
            }
        }
    }
}
