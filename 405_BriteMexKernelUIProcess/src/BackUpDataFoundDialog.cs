using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Tells that measurements were saved to the backup folder while the shared folder was
    /// unreachable, and offers to move them to the shared folder or to open the backup folder.
    /// </summary>
    internal class BackUpDataFoundDialog : MeasureForm
    {
        private readonly Label pathLabel;

        internal BackUpDataFoundDialog()
        {
            Text = ResourceStrings.BackUpDataFoundTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(440, 140);

            var text = new Label { Location = new Point(12, 12), Size = new Size(416, 48), Text = ResourceStrings.BackUpDataFoundText };
            pathLabel = new Label { Location = new Point(12, 62), Size = new Size(416, 24), AutoEllipsis = true };
            var moveButton = new Button { Location = new Point(12, 100), Size = new Size(130, 26), Text = ResourceStrings.BackUpDataMoveAndOpen };
            var openButton = new Button { Location = new Point(154, 100), Size = new Size(130, 26), Text = ResourceStrings.BackUpDataOpenFolder };
            var cancelButton = new Button { Location = new Point(298, 100), Size = new Size(130, 26), Text = ResourceStrings.Cancel, DialogResult = DialogResult.Cancel };
            moveButton.Click += (s, e) => { if (MoveAndOpen != null) MoveAndOpen(this, EventArgs.Empty); };
            openButton.Click += (s, e) => { if (OpenBackUpFolder != null) OpenBackUpFolder(this, EventArgs.Empty); };
            Controls.AddRange(new Control[] { text, pathLabel, moveButton, openButton, cancelButton });
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Set when the user chose to work from the backup folder.
        /// </summary>
        internal static bool UseBackUpShared { get; set; }

        /// <summary>
        /// The backup folder the measurements were found in.
        /// </summary>
        internal string Path
        {
            get { return pathLabel.Text; }
            set { pathLabel.Text = value; }
        }

        internal event EventHandler MoveAndOpen;

        internal event EventHandler OpenBackUpFolder;
    }
}
