using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Where a user test is saved: true for the shared folder, false for the user's own folder.
    /// </summary>
    internal class SaveUserTestFormInfo
    {
        internal SaveUserTestFormInfo(bool save2Shared)
        {
            Save2Shared = save2Shared;
        }

        internal bool Save2Shared { get; private set; }
    }

    /// <summary>
    /// Asks whether a plug-in's user test goes to the shared folder (all users) or to the user's
    /// own folder.
    /// </summary>
    internal class SaveUserTestForm : MeasureForm
    {
        private readonly RadioButton sharedButton;

        internal SaveUserTestForm(string pluginName)
        {
            Text = string.Format(ResourceStrings.SaveUserTestTitle, pluginName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);
            sharedButton = new RadioButton { Text = ResourceStrings.SaveUserTestShared, Location = new Point(12, 12), Width = 330, Checked = true };
            var privateButton = new RadioButton { Text = ResourceStrings.SaveUserTestPrivate, Location = new Point(12, 40), Width = 330 };
            var okButton = new Button { Text = ResourceStrings.OK, DialogResult = DialogResult.OK, Location = new Point(186, 84) };
            var cancelButton = new Button { Text = ResourceStrings.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(270, 84) };
            Controls.AddRange(new Control[] { sharedButton, privateButton, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        internal SaveUserTestFormInfo ShowSaveUserTestDialog()
        {
            using (this)
                return ShowDialog() == DialogResult.OK ? new SaveUserTestFormInfo(sharedButton.Checked) : null;
        }
    }
}
