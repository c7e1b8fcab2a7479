/*
 * A ToolStrip whose ClickThrough switch rewrites the WM_MOUSEACTIVATE reply: when the base reply
 * is activate-and-discard, it becomes plain activate. A click on an inactive window then both
 * activates it and reaches the strip. SimulateMouseLeave raises MouseLeave on demand.
 */
using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Components
{
	public class ToolStripEx : ToolStrip
	{
		/// <summary>
		/// If true, the control processes the message that activated the form.
		/// </summary>
		private bool clickThrough = false;

		[System.ComponentModel.Category("Behavior"),
		 System.ComponentModel.Description("If set to True a mouse click activates the window and the click is processed by the control.")]
		public bool ClickThrough
		{
			get
			{
				return this.clickThrough;
			}
			set
			{
				this.clickThrough = value;
			}
		}

		protected override void WndProc(ref Message m)
		{
			// The base handler runs first so that m.Result holds the reply checked and replaced
			// below.
			base.WndProc(ref m);

			if (this.clickThrough && (uint)m.Msg == NativeConstants.WM_MOUSEACTIVATE)
			{
                if ((uint)m.Result == NativeConstants.MA_ACTIVATEANDEAT)
				{
                    m.Result = (IntPtr)NativeConstants.MA_ACTIVATE;
				}
			}
		}

		public void SimulateMouseLeave()
		{
			this.OnMouseLeave(new System.EventArgs());
		}
	}
}
