/*
 * Draws a horizontal level bar whose look is held entirely in fields: every property setter stores
 * its value and calls Invalidate, and OnPaint reads all fields fresh on each repaint. OnPaint
 * turns every level it draws (the value, the warning threshold, the mean peak and each tick) into
 * a pixel column through ToX, which depends on BarRectangle. Changing the margins or the control's
 * size therefore moves all elements together. The constructor subscribes to the tick collection's
 * Invalidated event, so changes to the ticks also repaint the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentTools
{
	/// <summary>
	/// Horizontal level indicator (the VU meter of the signal panel): a bar from Minimum to Value,
	/// drawn in the warning colour where it passes the warning threshold, with optional threshold
	/// and mean-peak markers and tick marks with their labels above the bar.
	/// </summary>
	public class IndicatorTicks : Control
	{
		/// <summary>
		/// Ends of the scale. ToX needs maximum to be greater than minimum; otherwise every level
		/// is drawn at the bar's left edge.
		/// </summary>
		private float minimum = 0F;
		private float maximum = 100F;
		private float value = 0F;
		private bool warningThresholdOn;
		/// <summary>
		/// Used only while warningThresholdOn is set. With the default 0 to 100 scale, the warning
		/// colour starts at 80 percent of the bar's width.
		/// </summary>
		private float warningThresholdValue = 80F;
		private int warningThresholdWidth = 2;
		private bool meanPeakOn;
		private float meanPeakValue = 50F;
		private int meanPeakWidth = 3;
		private Color backgroundColor = Color.White;
		private Color borderColor = Color.Black;
		private int borderWidth = 1;
		private Color normalLevelColor = Color.LightGreen;
		private Color warningLevelColor = Color.Red;
		private Color warningThresholdColor = Color.Gray;
		private Color meanPeakColor = Color.Blue;
		private bool legendsVisible;
		private bool show3D;
		/// <summary>
		/// The margins are in pixels. There is no bottom margin: the bar runs down to one pixel
		/// above the client bottom.
		/// </summary>
		private int marginLeft;
		private int marginRight;
		private int marginTop;
		/// <summary>
		/// Length in pixels of each tick, measured down from the bar's top edge.
		/// </summary>
		private int tickHeight = 5;
		/// <summary>
		/// Readonly, so the Invalidated subscription made in the constructor always stays on the
		/// collection that OnPaint iterates.
		/// </summary>
		private readonly TickMarkCollection tickMarks = new TickMarkCollection();

		public IndicatorTicks()
		{
			// UserPaint and AllPaintingInWmPaint send all drawing through OnPaint with no separate
			// background erase. OptimizedDoubleBuffer stops flicker when the level changes often.
			// ResizeRedraw is needed because BarRectangle is derived from ClientSize.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			tickMarks.Invalidated += delegate { Invalidate(); };
		}

		#region Scale and level

		public float Minimum
		{
			get { return minimum; }
			set { minimum = value; Invalidate(); }
		}

		public float Maximum
		{
			get { return maximum; }
			set { maximum = value; Invalidate(); }
		}

		/// <summary>The level shown; values outside the scale are drawn at its ends.</summary>
		public float Value
		{
			get { return value; }
			set
			{
				// Assigning the same level again causes no repaint. The other setters invalidate
				// every time.
				if (this.value == value)
					return;
				this.value = value;
				Invalidate();
			}
		}

		public bool WarningThresholdOn
		{
			get { return warningThresholdOn; }
			set { warningThresholdOn = value; Invalidate(); }
		}

		public float WarningThresholdValue
		{
			get { return warningThresholdValue; }
			set { warningThresholdValue = value; Invalidate(); }
		}

		public int WarningThresholdWidth
		{
			get { return warningThresholdWidth; }
			set { warningThresholdWidth = value; Invalidate(); }
		}

		public bool MeanPeakOn
		{
			get { return meanPeakOn; }
			set { meanPeakOn = value; Invalidate(); }
		}

		public float MeanPeakValue
		{
			get { return meanPeakValue; }
			set { meanPeakValue = value; Invalidate(); }
		}

		public int MeanPeakWidth
		{
			get { return meanPeakWidth; }
			set { meanPeakWidth = value; Invalidate(); }
		}

		#endregion

		#region Look

		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value; Invalidate(); }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; Invalidate(); }
		}

		public int BorderWidth
		{
			get { return borderWidth; }
			set { borderWidth = value; Invalidate(); }
		}

		public Color NormalLevelColor
		{
			get { return normalLevelColor; }
			set { normalLevelColor = value; Invalidate(); }
		}

		public Color WarningLevelColor
		{
			get { return warningLevelColor; }
			set { warningLevelColor = value; Invalidate(); }
		}

		public Color WarningThresholdColor
		{
			get { return warningThresholdColor; }
			set { warningThresholdColor = value; Invalidate(); }
		}

		public Color MeanPeakColor
		{
			get { return meanPeakColor; }
			set { meanPeakColor = value; Invalidate(); }
		}

		/// <summary>Shows the labels of the tick marks above the bar.</summary>
		public bool LegendsVisible
		{
			get { return legendsVisible; }
			set { legendsVisible = value; Invalidate(); }
		}

		public bool Show3D
		{
			get { return show3D; }
			set { show3D = value; Invalidate(); }
		}

		public int MarginLeft
		{
			get { return marginLeft; }
			set { marginLeft = value; Invalidate(); }
		}

		public int MarginRight
		{
			get { return marginRight; }
			set { marginRight = value; Invalidate(); }
		}

		/// <summary>Room above the bar for the tick labels.</summary>
		public int MarginTop
		{
			get { return marginTop; }
			set { marginTop = value; Invalidate(); }
		}

		public int TickHeight
		{
			get { return tickHeight; }
			set { tickHeight = value; Invalidate(); }
		}

		/// <summary>
		/// Hidden stops the designer from writing the collection into generated code, so ticks have
		/// to be added at run time.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TickMarkCollection TickMarks
		{
			get { return tickMarks; }
		}

		#endregion

		/// <summary>The bar area inside the margins.</summary>
		protected Rectangle BarRectangle
		{
			get
			{
				// One extra pixel is taken off the width and height so that DrawRectangle, which
				// strokes the right and bottom edges at Right and Bottom, stays inside the client
				// area. Math.Max keeps both sizes at least 1 when the margins are larger than the
				// control. Example: width 200 with left and right margins of 10 gives a bar
				// starting at x 10 with width 179.
				return new Rectangle(marginLeft, marginTop, Math.Max(1, ClientSize.Width - marginLeft - marginRight - 1), Math.Max(1, ClientSize.Height - marginTop - 1));
			}
		}

		/// <summary>The x position of a level on the bar, clamped to its ends.</summary>
		protected int ToX(float level)
		{
			Rectangle bar = BarRectangle;
			// Prevents division by zero or by a negative span.
			if (maximum <= minimum)
				return bar.Left;
			// Example: scale 0 to 100, bar left 10, width 179, level 80. Then f = 0.8 and x = 10 +
			// round(143.2) = 153. Level 120 is clamped to f = 1 and gives 189, which is bar.Right.
			float f = (level - minimum) / (maximum - minimum);
			f = Math.Max(0F, Math.Min(1F, f));
			return bar.Left + (int)Math.Round(f * bar.Width);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// BackColor fills the margins. backgroundColor fills only the bar.
			g.Clear(BackColor);
			Rectangle bar = BarRectangle;

			using (Brush b = new SolidBrush(backgroundColor))
				g.FillRectangle(b, bar);

			// The level: normal colour up to the warning threshold, warning colour beyond it.
			int xValue = ToX(value);
			// With the threshold off, the split point is bar.Right. ToX never returns more than
			// that, so the whole level is drawn in the normal colour.
			int xWarning = warningThresholdOn ? ToX(warningThresholdValue) : bar.Right;
			using (Brush b = new SolidBrush(normalLevelColor))
				g.FillRectangle(b, bar.Left, bar.Top, Math.Min(xValue, xWarning) - bar.Left, bar.Height);
			if (xValue > xWarning)
				using (Brush b = new SolidBrush(warningLevelColor))
					g.FillRectangle(b, xWarning, bar.Top, xValue - xWarning, bar.Height);

			// The markers are drawn after both fills so that they lie on top of the level.
			if (warningThresholdOn)
				using (Pen p = new Pen(warningThresholdColor, warningThresholdWidth))
					g.DrawLine(p, xWarning, bar.Top, xWarning, bar.Bottom);
			if (meanPeakOn)
				using (Pen p = new Pen(meanPeakColor, meanPeakWidth))
					g.DrawLine(p, ToX(meanPeakValue), bar.Top, ToX(meanPeakValue), bar.Bottom);

			// Tick marks hang into the bar from its top edge, labels stand above it.
			foreach (TickMark tick in tickMarks)
			{
				// Ticks outside the scale are clamped by ToX and drawn at the bar's ends.
				int x = ToX(tick.Value);
				g.DrawLine(Pens.Black, x, bar.Top, x, bar.Top + tickHeight);
				if (legendsVisible && !string.IsNullOrEmpty(tick.Text))
				{
					SizeF size = g.MeasureString(tick.Text, Font);
					// The label is centred on the tick and sits just above the bar. When MarginTop
					// is smaller than the text height, Math.Max pins the label to the control's
					// top, and the label then overlaps the bar.
					g.DrawString(tick.Text, Font, Brushes.Black, x - size.Width / 2, Math.Max(0, bar.Top - size.Height));
				}
			}

			// The border is drawn last so it lies over the fill, markers and ticks. When Show3D is
			// set, BorderColor and BorderWidth are ignored.
			if (show3D)
				ControlPaint.DrawBorder3D(g, bar, Border3DStyle.SunkenOuter);
			else if (borderWidth > 0)
				using (Pen p = new Pen(borderColor, borderWidth))
					g.DrawRectangle(p, bar);
		}
	}
}
