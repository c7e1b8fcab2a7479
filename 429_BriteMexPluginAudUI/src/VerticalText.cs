/*
 * Draws the control's Text turned on its side in its fore colour and font, reading top to bottom
 * or bottom to top as TextDirection chooses.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace BriteMex.Plugin.Aud.UI
{
	public class VerticalText : Control
	{
		public enum Direction { UpDown, DownUp }

		private Direction textDirection;

		public VerticalText()
		{
			// ResizeRedraw repaints the whole control on resize, since the text is anchored to the
			// bottom edge.
			SetStyle(ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor |
				ControlStyles.UserPaint, true);
			UpdateStyles();
		}

		[DefaultValue(Direction.UpDown), Category("Behavior")]
		public Direction TextDirection
		{
			get { return textDirection; }
			set
			{
				textDirection = value;
				// Repaint so the new direction shows at once.
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			SolidBrush b = new SolidBrush(this.ForeColor);
			StringFormat sf = new StringFormat();
			if (TextDirection == Direction.UpDown)
			{
				PointF origanlStart = new PointF(this.ClientRectangle.Left, this.ClientRectangle.Bottom);
				sf.Alignment = StringAlignment.Far;
				sf.FormatFlags = StringFormatFlags.DirectionVertical;
				e.Graphics.DrawString(Text, Font, b, origanlStart, sf);
			}
			else
			{
				// Move the origin to the bottom-left corner and turn the axes a quarter turn
				// counterclockwise, so text drawn at 0,0 runs upward from there.
				e.Graphics.TranslateTransform(this.ClientRectangle.Left, this.ClientRectangle.Bottom);
				e.Graphics.RotateTransform(-90);
				PointF destinationStart = new PointF(0, 0);
				e.Graphics.DrawString(Text, Font, b, destinationStart, sf);
			}

		}

	}
}
