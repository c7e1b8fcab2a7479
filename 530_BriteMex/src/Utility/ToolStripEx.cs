using System;
using System.Windows.Forms;

namespace BriteMex.Utility
{
	/// <summary>
	/// Toolstrip that, with ClickThrough set, acts on the click that activates its window instead
	/// of only activating it (the VSM views' tool bars, whose on-top windows are often inactive).
	/// </summary>
	public class ToolStripEx : ToolStrip
	{
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_ACTIVATE = 1;
		private const int MA_ACTIVATEANDEAT = 2;

		private bool clickThrough = false;

		/// <summary>
		/// If true, a mouse click activates the window and the click is processed by the control.
		/// </summary>
		[System.ComponentModel.Category("Behavior"),
		 System.ComponentModel.Description("If set to True a mouse click activates the window and the click is processed by the control.")]
		public bool ClickThrough
		{
			get { return clickThrough; }
			set { clickThrough = value; }
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			// Only the base handler's ActivateAndEat answer is changed.
			if (clickThrough && m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
				m.Result = (IntPtr)MA_ACTIVATE;
		}
	}
}
