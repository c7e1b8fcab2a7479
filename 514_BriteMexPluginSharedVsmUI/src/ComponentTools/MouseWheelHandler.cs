using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.UI;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentTools
{
	/// <summary>
	/// Routes mouse wheel input, given in screen coordinates, to the control under the cursor:
	/// the nearest UserControlWithMouseWheelHandling that holds the deepest visible control at
	/// that point in one of the application's open forms. A window (such as an on-top window)
	/// that has the focus therefore does not keep the wheel from the view under the cursor.
	/// </summary>
	public static class MouseWheelHandler
	{
		/// <summary>
		/// Passes a wheel turn at screen point (x, y) to the wheel-handling control under it.
		/// </summary>
		/// <returns>true if a control took the wheel</returns>
		public static bool AppWheelProc(int x, int y, int delta)
		{
			Point screenPoint = new Point(x, y);
			foreach (Form form in Application.OpenForms)
			{
				if (!form.Visible || !form.Bounds.Contains(screenPoint))
					continue;
				for (Control control = DeepestChildAt(form, screenPoint); control != null; control = control.Parent)
				{
					UserControlWithMouseWheelHandling target = control as UserControlWithMouseWheelHandling;
					if (target != null)
					{
						target.HandleMouseWheel(screenPoint, delta);
						return true;
					}
				}
			}
			return false;
		}

		private static Control DeepestChildAt(Control parent, Point screenPoint)
		{
			Control current = parent;
			while (true)
			{
				Control child = current.GetChildAtPoint(current.PointToClient(screenPoint), GetChildAtPointSkip.Invisible);
				if (child == null)
					return current;
				current = child;
			}
		}
	}
}
