/*
 * Builds a fixed-size modal dialog with Retry and Cancel buttons, plus a link that both cancels
 * the dialog and raises LaunchDeviceSelectionWizard. The caller reads Retry or Cancel from
 * ShowDialog and can only tell the link from a plain Cancel through the event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// Tells that no OTOair dongle was found for the Bluetooth connection; Retry tries again,
    /// the link opens the device selection (LaunchDeviceSelectionWizard), Cancel gives up.
    /// </summary>
    public class NoOtoairDialog : Form
    {
        public event EventHandler LaunchDeviceSelectionWizard;

        public NoOtoairDialog()
        {
            Text = OdsResourceManager.Instance.GetString("strNoOtoairTitle");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 140);

            var text = new Label { Dock = DockStyle.Top, Height = 60, Padding = new Padding(8), Text = OdsResourceManager.Instance.GetString("strNoOtoairText") };
            var link = new LinkLabel { Dock = DockStyle.Top, Height = 24, Padding = new Padding(8, 0, 8, 0), Text = OdsResourceManager.Instance.GetString("strSelectMeasurementDevice") };
            link.LinkClicked += delegate
            {
                // The result is set before the event is raised, so the dialog ends with Cancel
                // whether or not anything handles the event.
                DialogResult = DialogResult.Cancel;
                if (LaunchDeviceSelectionWizard != null)
                    LaunchDeviceSelectionWizard(this, EventArgs.Empty);
            };
            // Right-to-left flow puts Cancel at the right edge and Retry to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var cancel = new Button { Text = OdsResourceManager.Instance.GetString("strCancel"), DialogResult = DialogResult.Cancel };
            var retry = new Button { Text = OdsResourceManager.Instance.GetString("strRetry"), DialogResult = DialogResult.Retry };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(retry);
            Controls.Add(buttons);
            Controls.Add(link);
            Controls.Add(text);
            // Enter retries and Esc cancels.
            AcceptButton = retry;
            CancelButton = cancel;
        }
    }
}
