using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Asks the user for the licence key of the connected device (its serial number shown); the
    /// device manager checks the key it is given.
    /// </summary>
    public class HWLicenseDialog : Form
    {
        private readonly TextBox textBoxKey = new TextBox { Left = 12, Top = 40, Width = 300 };

        public HWLicenseDialog(long serialNumber, string helpNamespace, string helpKeyword)
        {
            Text = "License";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(324, 110);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 156, Top = 75 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 237, Top = 75 };
            Controls.AddRange(new Control[] { new Label { Text = "Serial number: " + serialNumber, Left = 12, Top = 12, AutoSize = true }, textBoxKey, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            HelpRequested += (s, e) => HelpLogger.ShowHelp(ToString(), helpNamespace, helpKeyword, e);
        }

        /// <summary>The key the user entered.</summary>
        public string LicenseKey => textBoxKey.Text.Trim();
    }
}
