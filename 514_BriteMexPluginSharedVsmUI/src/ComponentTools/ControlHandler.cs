using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentTools
{
	/// <summary>
	/// Owns one control that is shown either in its home view or, borrowed, in an on-top window.
	/// The home view takes it with HandoutControl; an on-top window takes it with BorrowControl
	/// and gives it back with ReleaseControl, which restores the layout it had when borrowed and
	/// raises Control_Released so that the home view can take it back.
	/// </summary>
	public class ControlHandler
	{
		private Control control;
		private bool borrowed;
		private DockStyle savedDock;
		private AnchorStyles savedAnchor;
		private Size savedSize;

		/// <summary>
		/// Raised when a borrowed control is given back
		/// </summary>
		public event EventHandler Control_Released;

		public ControlHandler(Control control)
		{
			this.control = control;
		}

		/// <summary>
		/// The control for its home view
		/// </summary>
		public Control HandoutControl()
		{
			return control;
		}

		/// <summary>
		/// The control for an on-top window; its layout is kept until it is released.
		/// </summary>
		public Control BorrowControl()
		{
			if (!borrowed)
			{
				savedDock = control.Dock;
				savedAnchor = control.Anchor;
				savedSize = control.Size;
				borrowed = true;
			}
			return control;
		}

		/// <summary>
		/// Gives a borrowed control back: its layout is restored and Control_Released raised.
		/// </summary>
		public void ReleaseControl()
		{
			if (!borrowed)
				return;
			borrowed = false;
			control.Dock = savedDock;
			control.Anchor = savedAnchor;
			control.Size = savedSize;
			if (Control_Released != null)
				Control_Released(this, EventArgs.Empty);
		}
	}
}
