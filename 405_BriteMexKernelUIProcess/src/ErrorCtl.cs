using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Shown in place of the kernel when it could not start in the host window (for example a
    /// second session), with the reason as text.
    /// </summary>
    public class ErrorCtl : UserControl
    {
        public ErrorCtl(string message)
        {
            var label = new Label
            {
                Dock = DockStyle.Fill,
                Text = message,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(Font.FontFamily, 12f),
            };
            Controls.Add(label);
            BackColor = Color.White;
        }
    }
}
