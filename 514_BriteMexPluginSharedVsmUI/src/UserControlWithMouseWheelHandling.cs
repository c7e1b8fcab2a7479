using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI
{
	/// <summary>
	/// A user control (test modality view) that takes the mouse wheel whenever the cursor is over
	/// it, also when another window has the focus: MouseWheelHandler.AppWheelProc passes the wheel
	/// on to it, and it handles it as its own wheel input (scrolling when AutoScroll is set).
	/// </summary>
	public class UserControlWithMouseWheelHandling : UserControl
	{
		/// <summary>
		/// Handles a wheel turn at a screen point as if the wheel had been turned over this control.
		/// </summary>
		internal void HandleMouseWheel(Point screenPoint, int delta)
		{
			Point p = PointToClient(screenPoint);
			OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, delta));
		}
	}
}
