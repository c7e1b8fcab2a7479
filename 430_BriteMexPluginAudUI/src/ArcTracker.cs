/*
 * Draws a round value control: a 270-degree arc whose value-colored part grows from the lower left
 * with Value, a dot at the current position, and two stacked arrow buttons in the middle. It also
 * holds a small color helper used for the arrow shading. Input reaches the value in three ways.
 * Arrow clicks and WheelChanged become whole-step counts in onDeltaCliks. Clicks on the arc and
 * drags go through SetValueToPos. Code can also set Value, Minimum or Maximum directly. Each
 * setter updates dispValue, the 0-to-1 fraction that OnPaint draws. OnPaint computes the arrow
 * rectangles, and the mouse handlers hit-test against the positions from the last paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI {
	public class ArcTracker : Control, iWheelOver {
		private RectangleF rUpArrow;
		private RectangleF rDownArrow;
		/// <summary>
		/// OnPaint sets this just before each DrawFilledArrow call, and DrawFilledArrow and
		/// DrawArrow read it to pick the triangle's orientation.
		/// </summary>
		ArrowDirection pointingDirection;
		/// <summary>
		/// While false, arrow and wheel steps only raise DeltaClicks, and Value keeps whatever is
		/// assigned, even outside the range.
		/// </summary>
		bool linkValueAndClick;

		public enum ArrowDirection {
			Left,
			Up,
			Right,
			Down,
		}

		public delegate void ValueChangedHandler(object sender, float value);
		public delegate void DeltaChangedHandler(object sender, int value);

		/// <summary>
		/// Minimum and Maximum are set before Value so the first clamp uses the 0-to-1 range; 0.6
		/// differs from the field's initial 0, so the setter runs and dispValue becomes 0.6.
		/// </summary>
		public ArcTracker() {
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			UpdateStyles();
			arrowUpColor = Color.FromArgb(13, 59, 149);
			arrowDownColor = Color.FromArgb(13, 59, 149);
			trackLineColor = Color.Gray;
			trackerColor = Color.Black;
			trackValueColor = Color.LimeGreen;

			maximum = 1f;
			minimum = 0f;
			clickStep = 0.1f;
			Value = 0.6f;
			penWidth = 2;
			showArrows = true;
			clickOnArc = false;
			dragTracker = false;

			Size = new Size(45, 45);
		}

		/// <summary>
		/// Restores the constructor's colors, which Disable replaced with gray.
		/// </summary>
		public void Enable() {
			Enabled = true;
			trackLineColor = Color.Gray;
			trackerColor = Color.Black;
			trackValueColor = Color.LimeGreen;
			ArrowUpColor = Color.FromArgb(13, 59, 149);
			ArrowDownColor = Color.FromArgb(13, 59, 149);
			Invalidate();
		}

		/// <summary>
		/// Besides graying the colors, Enabled false makes OnPaint draw the value arc at PenWidth
		/// instead of 1.5 times it, and leave out the dot.
		/// </summary>
		public void Disable() {
			Enabled = false;
			trackLineColor = Color.Gray;
			trackerColor = Color.Gray;
			trackValueColor = Color.Gray;
			ArrowUpColor = Color.Gray;
			ArrowDownColor = Color.Gray;
			Invalidate();
		}

		[DefaultValue(true)]
		[Category("Appearance"), Description("Show or hide the Arrows")]
		public bool ShowArrows {
			get { return showArrows; }
			set {
				showArrows = value;
				Invalidate();
			}
		}

		[DefaultValue(2f)]
		[Category("Appearance"), Description("Defines width of the pen used for the trackLine (Other penwidths are calculated relative to this)")]
		public float PenWidth {
			get { return penWidth; }
			set {
				penWidth = value;
				Invalidate();
			}
		}

		[Category("Appearance"), Description("Defines if the value is linked or decoupled from click events")]
		public bool LinkValueAndClick {
			get { return linkValueAndClick; }
			set {
				linkValueAndClick = value;
			}
		}

		[DefaultValue(typeof(Color), "0xff0d3b95")]
		[Category("Appearance"), Description("The color of Up arrow")]
		public Color ArrowUpColor {
			get { return arrowUpColor; }
			set {
				arrowUpColor = value;
				Invalidate();
			}
		}

		[DefaultValue(typeof(Color), "0xff0d3b95")]
		[Category("Appearance"), Description("The color of Down arrow")]
		public Color ArrowDownColor {
			get { return arrowDownColor; }
			set {
				arrowDownColor = value;
				Invalidate();
			}
		}

		[DefaultValue(typeof(Color), "Gray")]
		[Category("Appearance"), Description("The color of the arc above the value")]
		public Color TrackLineColor {
			get { return trackLineColor; }
			set {
				trackLineColor = value;
				Invalidate();
			}
		}

		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance"), Description("The color of the value indicator dot(the dot indicating the value)")]
		public Color TrackerColor {
			get { return trackerColor; }
			set {
				trackerColor = value;
				Invalidate();
			}
		}

		[DefaultValue(typeof(Color), "LimeGreen")]
		[Category("Appearance"), Description("The color of the value indicator (the arch from 0 to the value)")]
		public Color TrackValueColor {
			get { return trackValueColor; }
			set {
				trackValueColor = value;
				Invalidate();
			}
		}

		[DefaultValue(0.1f)]
		[Category("Behavior"), Description("The value to increse or decrese the value when the mouse wheel or the arrows are clicked")]
		public float ClickStep {
			get { return clickStep; }
			set {
				clickStep = value;
			}
		}

		[DefaultValue(0.5f), Description("The current value in the range between Minimum and Maximum properties."), Category("Behavior")]
		public float Value {
			get {
				return value;
			}
			set {
				// Re-assigning the current value returns before any event or repaint.
				if (this.value == value)
					return;

				float newValue;
				// With range 0 to 1, assigning 1.4 gives newValue 1 and dispValue 1, but the field
				// keeps 1.4 unless linkValueAndClick is set, and ValueChanged reports that stored
				// value.
				newValue = Math.Min(maximum, Math.Max(minimum, value));
				this.value = linkValueAndClick ? newValue : value;
				dispValue = (newValue - minimum) / (maximum - minimum);

				OnValueChanged(this.value);
				Invalidate();
			}
		}

		[DefaultValue(1f), Description("The upper bound."), Category("Behavior")]
		public float Maximum {
			get { return maximum; }
			set {
				maximum = value;
				// A bound that crosses the other pushes it one unit away: Maximum -2 with Minimum
				// 0 moves Minimum to -3.
				if (maximum < minimum) {
					minimum = maximum - 1;
				}

				float newValue;
				// Only a value above the new maximum is pulled down; it is stored and reported
				// only when linked, while dispValue always uses the pulled-down value.
				newValue = this.value > maximum ? maximum : this.value;
				if (linkValueAndClick && this.value != newValue) {
					this.value = newValue;
					OnValueChanged(this.value);
				}

				dispValue = (newValue - minimum) / (maximum - minimum);
				Invalidate();
			}
		}

		[DefaultValue(0f), Description("The lower bound."), Category("Behavior")]
		public float Minimum {
			get { return minimum; }
			set {
				minimum = value;
				if (minimum > maximum) {
					maximum = minimum + 1;
				}

				float newValue;
				// Mirror of the Maximum setter: only a value below the new minimum is raised.
				newValue = minimum > this.value ? minimum : this.value;
				if (linkValueAndClick && this.value != newValue) {
					this.value = newValue;
					OnValueChanged(this.value);
				}

				dispValue = (newValue - minimum) / (maximum - minimum);
				Invalidate();
			}
		}

		[DefaultValue(false), Description("Enable Click on arc"), Category("Behavior")]
		public bool EnableClickOnArc {
			get {
				return clickOnArc;
			}
			set {
				clickOnArc = value;
			}
		}

		[DefaultValue(false), Description("Enable drag tracker"), Category("Behavior")]
		public bool EnableDragTracker {
			get {
				return dragTracker;
			}
			set {
				dragTracker = value;
			}
		}

		public event ValueChangedHandler ValueChanged;

		public event DeltaChangedHandler DeltaClicks;

		void arrowIncrease_Click(object sender, EventArgs e) {
			onDeltaCliks(1);
		}

		void arrowDecrease_Click(object sender, EventArgs e) {
			onDeltaCliks(-1);
		}

		public bool WheelChanged(Int32 delta) {
			// Integer division by the standard 120-unit wheel notch: 240 gives 2 steps, -120 gives
			// -1, and 60 gives 0, which still raises DeltaClicks with 0.
			delta = delta / 120;
			onDeltaCliks(delta);
			return true;
		}

		protected virtual void onDeltaCliks(int deltaClicks) {
			// When linked, the Value setter clamps the sum, so 0.95 plus one 0.1 step stops at 1.
			if (LinkValueAndClick) {
				// Each click moves the value by ClickStep.
				Value = Value + deltaClicks * clickStep;
				Invalidate();
			}

			// The local copy keeps a handler removed between the check and the call from being
			// invoked as null.
			DeltaChangedHandler handler = DeltaClicks;
			if (handler != null) {
				handler(this, deltaClicks);
			}
		}

		protected virtual void OnValueChanged(float value) {
			if (ValueChanged != null) {
				ValueChanged(this, value);
			}
		}

		/// <summary>
		/// Insets the client area by 6 pixels and splits it into two triangles twice as wide as
		/// high, separated by a gap of 7.5 percent of the inset height. For 45 by 45 the gap is
		/// 2.475, each arrow is 30.53 by 15.26, the up arrow sits at (7.24, 6) and the down arrow
		/// at y 23.74.
		/// </summary>
		void PositionNumericUpDownArrows() {
			RectangleF regClient, rArrows, rSingleArrow;
			float h1, h2, w1;
			regClient = Rect2RectF(ClientRectangle);
			rArrows = regClient;
			rArrows.Inflate(-6, -6);
			rSingleArrow = rArrows;
			h1 = rArrows.Height * 0.075f;
			rArrows.Height = (rArrows.Height - h1) / 2;
			w1 = rArrows.Width * 0.5f;
			h2 = rArrows.Height;
			// If half the width exceeds the arrow height, height limits and the width becomes
			// twice it; otherwise the height is cut to half the width.
			if (w1 > h2) {
				rArrows.Width = rArrows.Height / 0.50f;
				rSingleArrow.Width = rArrows.Width;
			} else {
				rArrows.Height = w1;
				rSingleArrow.Height = 2 * rArrows.Height + h1;
			}

			rSingleArrow = CenterRectinRect(regClient, rSingleArrow);

			rArrows.Location = rSingleArrow.Location;
			rUpArrow = rArrows;
			rArrows.Y = rSingleArrow.Top + rArrows.Height + h1;
			rDownArrow = rArrows;
		}

		/// <summary>
		/// Arrow hit tests come first, so a click on an arrow never reaches the arc; exceptions are
		/// shown in a dialog instead of propagating.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e) {
			try {
				if (!ClientRectangle.Contains(e.Location))
					return;

				if (rUpArrow.Contains(e.Location)) {
					onDeltaCliks(1);
					return;
				}

				if (rDownArrow.Contains(e.Location)) {
					onDeltaCliks(-1);
					return;
				}

				if (clickOnArc)
					SetValueToPos(e.Location);

				Invalidate();
			} catch (Exception ex) {
				ExceptionHandler.ShowExceptionDialog(ex);
			}

		}

		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			// Running the click handling twice makes a double-click on an arrow apply two steps
			// here.
			OnMouseClick(e);
			OnMouseClick(e);
		}

		/// <summary>
		/// Measures the angle around the client center with y pointing up and maps it linearly onto
		/// the range. Traced: lower left (5π/4) gives 0, straight up (π/2) gives 0.5, lower right
		/// (-π/4) gives 1, each then scaled by Maximum minus Minimum and shifted by Minimum.
		/// </summary>
		void SetValueToPos(Point p) {
			if (!ClientRectangle.Contains(p))
				return;

			double theta;
			double x = p.X - ClientRectangle.Width / 2;
			double y = -p.Y + ClientRectangle.Height / 2;
			// In the upper third y is about a sixth of the height or more, so x divided by -y
			// never divides by zero; x = 0 yields π/2.
			if (p.Y > ClientRectangle.Height / 3) {
				theta = Math.Atan(y / x);
				if (x < 0)
					theta = theta + Math.PI;
			} else {
				theta = Math.Atan(x / -y) + Math.PI / 2;
			}

			Value = (float)(-0.2122065907891938 * theta + 0.8333333333333334) * (maximum - minimum) + minimum;
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);

			// The assignments record which arrow is held, so OnPaint reverses its gradient; only
			// that arrow is repainted, and dragging starts only outside both arrows.
			if (upDown = rUpArrow.Contains(e.Location)) {
				Invalidate(RectF2Rect(rUpArrow));
				return;
			}

			if (downDown = rDownArrow.Contains(e.Location)) {
				Invalidate(RectF2Rect(rDownArrow));
				return;
			}

			mDown = dragTracker;
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			mDown = false;
			bool tu, td;
			// Flags are copied before clearing so the arrow that was held can be repainted
			// released.
			tu = upDown;
			td = downDown;
			upDown = downDown = false;
			if (tu) {
				Invalidate(RectF2Rect(rUpArrow));
			}

			if (td) {
				Invalidate(RectF2Rect(rDownArrow));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (!mDown)
				return;

			// During a drag, moves over either arrow do not change the value.
			if (rUpArrow.Contains(e.Location) || rDownArrow.Contains(e.Location))
				return;

			SetValueToPos(e.Location);
			Invalidate();
		}

		/// <summary>
		/// Fills the triangle with a gradient from a half-white mix to the color, then overlays a
		/// lighter, smaller triangle of the same proportions set against the base end. Pressed
		/// turns the gradient by 180 degrees.
		/// </summary>
		void DrawFilledArrow(Graphics g, RectangleF rect, Color arrowColor, bool pressed) {
			LinearGradientBrush b;
			float angle = 45.0f;
			if (pressed)
				angle += 180;

			// For the default color 13, 59, 149 this mix is 134, 157, 202.
			Color c = ColorUtil.MixOpacity(Color.White, arrowColor, 128);
			b = new LinearGradientBrush(rect, c, arrowColor, angle);
			DrawArrow(g, b, rect);
			RectangleF rect2;
			if (pointingDirection == ArrowDirection.Left || pointingDirection == ArrowDirection.Right) {
				float m, c2, w;
				m = (float)rect.Height / rect.Width;
				c2 = m * -1 + -1;
				rect2 = RectangleF.Inflate(rect, -1, c2);
				w = rect2.Height / m;
				rect2.Width = w;
				if (pointingDirection == ArrowDirection.Left) {
					rect2.X = rect2.X + rect.Width - w + -1;
				}
			} else {
				float m, c2, w;
				m = (float)rect.Width / rect.Height;
				c2 = -m + -1;
				rect2 = RectangleF.Inflate(rect, c2, -1);
				w = rect2.Width / m;
				rect2.Height = w;
				if (pointingDirection == ArrowDirection.Up) {
					rect2.Y = rect2.Y + rect.Height - w + -1;
				}
			}
			c = Color.FromArgb(146, Color.White);
			b = new LinearGradientBrush(rect, c, arrowColor, angle);
			DrawArrow(g, b, rect2);
			b.Dispose();
		}

		void DrawArrow(Graphics g, Brush brush, RectangleF rect) {
			PointF[] points = null;
			// Each case lists the tip first, then the two base corners.
			switch (pointingDirection) {
				case ArrowDirection.Left:
					points = new PointF[] {
										new PointF(rect.Left, rect.Height/2 + rect.Top),
										new PointF(rect.Right, rect.Top),
										new PointF(rect.Right, rect.Bottom)
									};
					break;
				case ArrowDirection.Up:
					points = new PointF[] {
										new PointF(rect.Width/2 + rect.Left, rect.Top),
										new PointF(rect.Left, rect.Bottom),
										new PointF(rect.Right, rect.Bottom)
									};
					break;
				case ArrowDirection.Right:
					points = new PointF[] {
										new PointF(rect.Right, rect.Height/2 + rect.Top),
										new PointF(rect.Left, rect.Top),
										new PointF(rect.Left, rect.Bottom)
									};
					break;
				case ArrowDirection.Down:
					points = new PointF[] {
										new PointF(rect.Width/2 + rect.Left, rect.Bottom),
										new PointF(rect.Left, rect.Top) ,
										new PointF(rect.Right, rect.Top)
									};
					break;
			}
			g.FillPolygon(brush, points);
		}

		RectangleF CenterRectinRect(RectangleF r1, RectangleF r2) {
			RectangleF rect = r2;
			float w, h;
			w = r1.Width - r2.Width;
			h = r1.Height - r2.Height;
			// Keeps r2's size and moves it so the two centers match.
			rect.Location = new PointF(r1.Left + (w / 2), r1.Top + (h / 2));
			return rect;
		}

		Rectangle RectF2Rect(RectangleF r) {
			// Casts truncate, so fractional edges are dropped from the repaint region.
			return new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);
		}

		RectangleF Rect2RectF(Rectangle r) {
			return new RectangleF(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// GDI+ arc angles run clockwise from the positive x axis, so the track starts at 135
		/// degrees (lower left) and sweeps 270 to the lower right, leaving the gap at the bottom.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Pen p;
			base.OnPaint(e);

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// The arrow rectangles are only computed here, so hit tests before the first paint
			// find empty rectangles.
			PositionNumericUpDownArrows();

			pointingDirection = ArrowDirection.Up;
			if (showArrows)
				DrawFilledArrow(e.Graphics, rUpArrow, arrowUpColor, upDown);

			pointingDirection = ArrowDirection.Down;
			if (showArrows)
				DrawFilledArrow(e.Graphics, rDownArrow, arrowDownColor, downDown);

			RectangleF innerRect = Rect2RectF(ClientRectangle);
			innerRect.Width--;
			innerRect.Height--;

			float trackWidth, valueWidth, dotWidth;
			dotWidth = penWidth * 3;
			valueWidth = Enabled ? (penWidth / 2) * 3 : penWidth;
			trackWidth = penWidth;
			// With PenWidth 2 and dispValue 0.6: dot pen 6, inset 3, value pen 3, dp 162, so the
			// value arc covers 135 to 297 degrees and the track 297 to 405.
			Int32 t = (int)dotWidth / 2;
			p = new Pen(trackLineColor, trackWidth);
			// The inset of half the dot width keeps the widest pen inside the control.
			innerRect.Inflate(-t, -t);
			float dp = 270 * dispValue;
			e.Graphics.DrawArc(p, innerRect, 135 + dp, 270 - dp);
			Pen vPen = new Pen(trackValueColor, valueWidth);
			e.Graphics.DrawArc(vPen, innerRect, 135, dp);

			if (Enabled) {
				Pen dotPen = new Pen(trackerColor, dotWidth);
				// An 8-degree arc centered on the value end point forms the dot.
				e.Graphics.DrawArc(dotPen, innerRect, 131 + dp, 8);
			}
		}

		#region Private Fields
		private Color arrowUpColor;
		private Color arrowDownColor;
		private Color trackerColor;
		private Color trackValueColor;
		private Color trackLineColor;
		private float clickStep;
		private float value;
		private float maximum;
		private float minimum;
		/// <summary>
		/// Fraction of the range that OnPaint turns into degrees, computed from the clamped value
		/// even when value itself is unclamped.
		/// </summary>
		private float dispValue;
		private bool clickOnArc;
		private bool dragTracker;
		private float penWidth;
		private bool showArrows;

		/// <summary>
		/// True while a drag that began outside the arrows is active.
		/// </summary>
		private bool mDown;
		private bool upDown;
		private bool downDown;
		#endregion

	}

	public static class ColorUtil {
		public static Color ColorFromRGB(int red, int green, int blue) {
			int r, g, b;
			// Clamping each channel to 0 through 255 keeps Color.FromArgb from throwing on
			// out-of-range sums.
			r = Math.Min(Math.Max(0, red), 255);
			g = Math.Min(Math.Max(0, green), 255);
			b = Math.Min(Math.Max(0, blue), 255);

			return Color.FromArgb(r, g, b);
		}

		public static Color MixOpacity(Color blendColor, Color baseColor, int opacity) {
			byte br, bg, bb;
			byte rr, rg, rb;
			int r, g, b;
			br = blendColor.R;
			bg = blendColor.G;
			bb = blendColor.B;

			rr = baseColor.R;
			rg = baseColor.G;
			rb = baseColor.B;

			// Opacity is blendColor's weight out of 255: 0 returns baseColor, 255 returns
			// blendColor; results truncate, and the result is opaque.
			r = (int)(br * ((float)opacity / 255) + rr * (1 - (float)opacity / 255));
			g = (int)(bg * ((float)opacity / 255) + rg * (1 - (float)opacity / 255));
			b = (int)(bb * ((float)opacity / 255) + rb * (1 - (float)opacity / 255));

			return ColorFromRGB(r, g, b);
		}
	}
}
