/*
 * Switches a control's cursor between one loaded from the install directory and the default, with
 * each swap under a shared lock.
 */
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
	public static class CtrlCursor
	{
		/// <summary>
		/// Loaded once, on the class's first use.
		/// </summary>
		private static readonly Cursor hiddenCursor = new Cursor(InstalledInfo.BaseDirectory + "InvisibleCursor.cur");

		private const string LockClass = "";

		public static void Hide(Control ctrl)
		{
			lock (LockClass)
			{
				ctrl.Cursor = hiddenCursor;
			}
		}

		public static void Show(Control ctrl)
		{
			lock (LockClass)
			{
				ctrl.Cursor = Cursors.Default;
			}
		}
	}
}
