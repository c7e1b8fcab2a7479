using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Shown in place of a test whose licence is missing or expired.
    /// </summary>
    public class NoLicenseCtrl : UserControl
    {
        public NoLicenseCtrl()
        {
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = ResourceStrings.NoLicense,
                TextAlign = ContentAlignment.MiddleCenter,
            });
            BackColor = Color.White;
        }
    }
}
