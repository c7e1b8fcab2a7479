/*
 * Shows a standard MessageBox owned by a hidden, topmost 1×1 form so that the box comes up above
 * other windows. When an owner control is given, the helper form is moved to the centre of the
 * screen that holds most of that control, so the box opens on that screen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Diagnostics
{
    public static class TopMostMessageBox
    {

        public static DialogResult Show(Control owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon messageBoxIcon, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            Form TopMostForm = new Form { };

            TopMostForm.Size = new Size(1, 1);
            TopMostForm.StartPosition = FormStartPosition.Manual;

            Rectangle screenBounds = SystemInformation.VirtualScreen;
            TopMostForm.Location = new Point(screenBounds.Bottom + 10, screenBounds.Right + 10);
            TopMostForm.ShowInTaskbar = false;
            // Show creates the form's window before it is hidden again, so it can serve as the
            // MessageBox owner.
            TopMostForm.Show();
            TopMostForm.Visible = false;

            if (owner != null)
            {
                TopMostForm.Location = FindCenterOfActiveScreen(owner);
            }

            TopMostForm.Focus();
            TopMostForm.BringToFront();
            TopMostForm.TopMost = true;

            DialogResult result =  MessageBox.Show(TopMostForm, message, caption, buttons, messageBoxIcon, defaultButton);
            // The helper form is disposed once the box closes, whatever button was chosen.
            TopMostForm.Dispose();

            return result;
        }

        private static Point FindCenterOfActiveScreen(Control ctrl)
        {
            Screen activeScreen = null;
            Rectangle activeArea = Rectangle.Empty;

            // The owner's rectangle in screen coordinates is intersected with each screen's
            // working area.
            Rectangle parentBounds =
                new Rectangle(ctrl.PointToScreen(
                    new Point(ctrl.Bounds.X, ctrl.Bounds.Y)),
                    ctrl.Size);

            foreach (Screen screen in Screen.AllScreens)
            {
                Rectangle workingArea = screen.WorkingArea;
                workingArea.Intersect(parentBounds);
                int currentArea = AreaOf(workingArea);

                // Only a strictly larger overlap wins, so on a tie the earlier screen is kept. An
                // owner with 600×600 on one screen and 200×600 on another picks the first.
                if (currentArea > AreaOf(activeArea))
                {
                    activeScreen = screen;
                    activeArea = workingArea;
                }
            }

            if (null != activeScreen)
            {
                return CenterOf(activeScreen.WorkingArea);
            }
            else
            {
                // if we didn't find the current screen, just put it in the center of the primary screen
                return CenterOf(Screen.PrimaryScreen.WorkingArea);
            }

        }

        /// <summary>
        /// Integer division rounds down; a working area of (0, 0, 1920, 1080) gives (960, 540).
        /// </summary>
        private static Point CenterOf(Rectangle rectangle)
        {
            int centerPointX = rectangle.X + rectangle.Width / 2;
            int centerPointY = rectangle.Y + rectangle.Height / 2;

            return new Point(centerPointX, centerPointY);
        }

        private static int AreaOf(Rectangle rect)
        {
            return rect.Width * rect.Height;
        }
    }
}
