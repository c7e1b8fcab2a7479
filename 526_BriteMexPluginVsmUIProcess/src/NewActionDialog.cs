/*
 * Builds a fixed-size modal dialog whose three buttons each close it with their own DialogResult,
 * which the caller reads from ShowDialog. The question is filled in with the ear's name from
 * EarText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// Asks before a new speech-map measurement of the ear(s): Yes starts it with the current
    /// data kept, No starts it empty, Cancel keeps the measurement as it is.
    /// </summary>
    public class NewActionDialog : Form
    {
        public NewActionDialog(EarStates ear)
        {
            Text = OdsResourceManager.Instance.GetString("strNewMeasurement");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 120);

            // The format string receives one argument, the localized ear name.
            var question = new Label
            {
                Dock = DockStyle.Top,
                Height = 70,
                Padding = new Padding(8),
                Text = String.Format(OdsResourceManager.Instance.GetString("strNewMeasurementQuestion"), EarText(ear))
            };
            // Right-to-left flow puts the first button added at the right edge: Cancel, then the
            // empty-start button, then the keep-data button furthest left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var cancel = new Button { Text = OdsResourceManager.Instance.GetString("strCancel"), DialogResult = DialogResult.Cancel };
            var no = new Button { Text = OdsResourceManager.Instance.GetString("strNewEmpty"), DialogResult = DialogResult.No };
            var yes = new Button { Text = OdsResourceManager.Instance.GetString("strNewKeepData"), DialogResult = DialogResult.Yes };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(no);
            buttons.Controls.Add(yes);
            Controls.Add(buttons);
            Controls.Add(question);
            // Enter answers Yes and Esc answers Cancel.
            AcceptButton = yes;
            CancelButton = cancel;
        }

        private static string EarText(EarStates ear)
        {
            switch (ear)
            {
                // Any value other than Left or Right, None included, is shown as both ears.
                case EarStates.Left:
                    return OdsResourceManager.Instance.GetString("strLeft");
                case EarStates.Right:
                    return OdsResourceManager.Instance.GetString("strRight");
                default:
                    return OdsResourceManager.Instance.GetString("strBoth");
            }
        }
    }
}
