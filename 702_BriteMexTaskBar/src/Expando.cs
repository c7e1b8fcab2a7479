/*
 * A WinForms container that paints its own title bar and can fold down to it. The Collapsed setter
 * does the folding work. It hides or shows every child, resizes to the header or the expanded
 * height, asks the parent to lay out again, repaints and raises StateChanged. A left click in the
 * header toggles Collapsed. While AutoLayout is on and the control is expanded, OnLayout stacks
 * the visible children below the header at full width and sets expandedHeight to the bottom of the
 * stack. A height set by hand is therefore replaced at the next layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteMex.TaskBar
{
	/// <summary>
	/// A titled group of controls on a TaskPane that collapses to its title bar when the
	/// title bar is clicked.
	/// </summary>
	[ToolboxItem(true)]
	public class Expando : ContainerControl
	{
		/// <summary>
		/// Header height in pixels: the collapsed height, the painted title band and the clickable
		/// area.
		/// </summary>
		private const int headerHeight = 25;
		private const int autoLayoutTop = 30;
		private const int autoLayoutMargin = 10;

		private bool collapsed;
		private bool autoLayout = true;
		/// <summary>
		/// The height restored on expanding; OnLayout overwrites it whenever AutoLayout is on.
		/// </summary>
		private int expandedHeight = 100;

		public event ExpandoEventHandler StateChanged;

		public Expando()
		{
			// The control paints itself with double buffering, and ResizeRedraw repaints the whole
			// control on every resize, which keeps the gradient and border right after collapsing.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = SystemColors.Window;
			Size = new Size(185, expandedHeight);
		}

		/// <summary>
		/// Whether only the title bar shows
		/// </summary>
		[DefaultValue(false)]
		public bool Collapsed
		{
			get { return collapsed; }
			set
			{
				if (collapsed == value)
					return;
				collapsed = value;
				// Expanding makes every child visible again, whatever its visibility before the
				// collapse.
				foreach (Control child in Controls)
					child.Visible = !collapsed;
				Height = collapsed ? headerHeight : expandedHeight;
				// The parent lays out again, so a parent that arranges its children can move
				// siblings into the freed or needed space.
				if (Parent != null)
					Parent.PerformLayout();
				Invalidate();
				// Raised only on a real change, because the setter returns early when the value is
				// unchanged.
				if (StateChanged != null)
					StateChanged(new ExpandoEventArgs(this));
			}
		}

		/// <summary>
		/// The height when expanded
		/// </summary>
		public int ExpandedHeight
		{
			get { return expandedHeight; }
			set
			{
				expandedHeight = value;
				// While collapsed, the new height is only stored and applies on the next expand.
				if (!collapsed)
					Height = expandedHeight;
			}
		}

		/// <summary>
		/// Whether the Expando stacks its controls below the title bar itself
		/// </summary>
		[DefaultValue(true)]
		public bool AutoLayout
		{
			get { return autoLayout; }
			set
			{
				autoLayout = value;
				// Turning auto layout off keeps the children where they are and stops height
				// updates from layout.
				PerformLayout();
			}
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				Invalidate();
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Collapsed must be excluded because all children are hidden then. The loop would
			// otherwise shrink expandedHeight to autoLayoutTop and set Height above the header
			// height.
			if (!autoLayout || collapsed)
				return;
			int y = autoLayoutTop;
			foreach (Control child in Controls)
			{
				if (!child.Visible)
					continue;
				// For example, with a 185-pixel-wide client area each child is 165 wide at x 10. A
				// first child 20 high sits at y 30, ends at 50 and puts the next child at 60. With
				// that single child the height becomes 60; with no visible child it stays at 30.
				child.SetBounds(autoLayoutMargin, y, ClientSize.Width - 2 * autoLayoutMargin, child.Height);
				y = child.Bottom + autoLayoutMargin;
			}
			expandedHeight = y;
			Height = expandedHeight;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Only clicks inside the top 25 pixels toggle; clicks on the body are ignored.
			if (e.Button == MouseButtons.Left && e.Y < headerHeight)
				Collapsed = !Collapsed;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle header = new Rectangle(0, 0, Width, headerHeight);
			using (Brush brush = new LinearGradientBrush(header, SystemColors.Window, SystemColors.InactiveCaption, LinearGradientMode.Horizontal))
				e.Graphics.FillRectangle(brush, header);
			Color textColor = Enabled ? SystemColors.ControlText : SystemColors.GrayText;
			// The title starts 8 pixels in and stops 30 pixels short of the right edge to leave
			// room for the arrow. Longer text is cut with an ellipsis.
			TextRenderer.DrawText(e.Graphics, Text, new Font(Font, FontStyle.Bold), new Rectangle(8, 0, Width - 30, headerHeight), textColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			// The arrow points down when collapsed (click expands) and up when expanded.
			int cx = Width - 15;
			// With a 25-pixel header, cy is 12, so each triangle is 8 pixels wide and spans y 10
			// to 14 around x = Width - 15.
			int cy = headerHeight / 2;
			Point[] arrow = collapsed
				? new Point[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) }
				: new Point[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) };
			using (Brush brush = new SolidBrush(textColor))
				e.Graphics.FillPolygon(brush, arrow);
			using (Pen pen = new Pen(SystemColors.InactiveCaption))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}
	}
}
