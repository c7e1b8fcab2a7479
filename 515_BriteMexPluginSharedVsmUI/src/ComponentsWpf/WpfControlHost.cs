namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using GuiTools;
    using TextFormattingMode = System.Windows.Media.TextFormattingMode;

    /// <summary>
    ///     Wrapper for WPF control that allows that control to be added to WindowsForms control list. The WPF control behavior
    ///     is untouched.
    /// </summary>
    public class WpfControlHost
    {
        /// <summary>
        ///     This method wraps the WPF control around a Windows Forms control and returns the WindowsForms as the resultant.
        ///     Further communication should be done on the wrapper control.
        /// </summary>
        /// <param name="wpfControl">The WPF Control to be wrapped.</param>
        /// <returns>System.Windows.Forms.Control.</returns>
        public static Control GetWindowsFormsControl(System.Windows.Controls.Control wpfControl)
        {
            // Display mode aligns glyphs to pixels, so text hosted inside the Windows Forms panel
            // stays sharp instead of blurred.
            System.Windows.Media.TextOptions.SetTextFormattingMode(wpfControl, TextFormattingMode.Display);
            Control result = new PublicProcessKeyPreviewPanel();

            // The host is given the panel so that the panel, not the host, is the control callers
            // work with.
            ElementHostEx elementHost = new ElementHostEx((PublicProcessKeyPreviewPanel) result)
            {
                Dock = DockStyle.Fill,
                Child = wpfControl
            };
            result.Controls.Add(elementHost);
            result.Text = "control";

            // Key presses raised inside the WPF tree are forwarded to the panel's key handling, so
            // the Forms side sees them as well.
            wpfControl.AddHandler(Keyboard.KeyDownEvent,
                (System.Windows.Input.KeyEventHandler) ((PublicProcessKeyPreviewPanel) result).PublicProcessKeyDown);

            return result;
        }

        /// <summary>
        ///     Creates a Windows Forms panel control and returns the graphics created from that control.
        /// </summary>
        /// <returns>System.Drawing.Graphics.</returns>
        public static Graphics CreateGraphics()
        {
            // The panel is never shown or disposed here; it exists only to get a Graphics object,
            // which the caller must dispose.
            var control = new PublicProcessKeyPreviewPanel();
            return control.CreateGraphics();
        }
    }
}
