using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Places a main window when it first appears: on the screen under the mouse, centred, no
    /// larger than the screen's working area; maximized when asked to fill the screen.
    /// </summary>
    public class StartupPosition
    {
        private static readonly Size PreferredSize = new Size(1024, 720);
        private readonly Form form;
        private readonly bool fillScreen;

        public StartupPosition(Form form, bool fillScreen)
        {
            this.form = form;
            this.fillScreen = fillScreen;
        }

        public void SetStartupPosition()
        {
            var workingArea = Screen.FromPoint(Control.MousePosition).WorkingArea;
            form.StartPosition = FormStartPosition.Manual;
            var size = new Size(
                System.Math.Min(System.Math.Max(form.Width, PreferredSize.Width), workingArea.Width),
                System.Math.Min(System.Math.Max(form.Height, PreferredSize.Height), workingArea.Height));
            form.Bounds = new Rectangle(
                workingArea.Left + (workingArea.Width - size.Width) / 2,
                workingArea.Top + (workingArea.Height - size.Height) / 2,
                size.Width, size.Height);
            if (fillScreen || size.Width == workingArea.Width || size.Height == workingArea.Height)
                form.WindowState = FormWindowState.Maximized;
        }
    }
}
