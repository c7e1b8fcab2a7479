namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Triangle control drawn pointing in one of four directions. The pressed state reverses its
    /// gradient.
    /// </summary>
    public class SpinArrow : Control
    {
        /// <summary>
        ///     Specifies the pointing direction of the arrow.
        /// </summary>

        public enum ArrowDirection
        {
            Left,
            Up,
            Right,
            Down
        } ;

        private Color _arrowColor;
        private ArrowDirection _pointingDirection;
        private bool _pressed;

        public SpinArrow()
        {
            // UserPaint with ResizeRedraw repaints the whole arrow on every resize. Selectable
            // lets the control take focus.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);

            this.UpdateStyles();
            this._pointingDirection = ArrowDirection.Left;
            // Must equal the ArrowColor DefaultValue, since 0xff0d3b95 is 13, 59, 149, so the
            // designer treats it as the default.
            this._arrowColor = Color.FromArgb(13, 59, 149);;
        }

        /// <summary>
        ///     Gets or sets the Arrow color
        /// </summary>
        [DefaultValue(typeof(Color), "0xff0d3b95")]
        [Category("Appearance")]
        [Description("The Arrow color")]
        public Color ArrowColor
        {
            get { return this._arrowColor; }
            set
            {
                this._arrowColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        ///     gets or sets the Arrow direction
        /// </summary>
        [DefaultValue("ArrowDirection.Up")]
        [Category("Appearance")]
        [Description("The Arrow direction")]
        public ArrowDirection Direction
        {
            get { return this._pointingDirection; }
            set { this._pointingDirection = value; }
        }

        /// <summary>
        /// Gets the image representation of the arrow
        /// </summary>
        /// <param name="g">Graphics instance where the glyph will be drawn</param>
        /// <param name="rect">Modified Box where the arrow will be drawn</param>
        /// <param name="arrowColor">Arrow color</param>
        private void DrawFilledArrow(Graphics g, RectangleF rect, Color arrowColor, bool pressed) {
            // The gradient runs at 45°, or at 225° when pressed, which puts the light end on the
            // opposite side.
            float rotation = 45.0F;

            if (pressed)
            {
                rotation += 180.0F;
            }
            // Blends halfway toward white. For the default color, 128/255 gives (134, 157, 202).
            Color tColor = MixOpacity(Color.White, arrowColor, 128);
            LinearGradientBrush brush = new LinearGradientBrush(rect, tColor, arrowColor, rotation);
            this.DrawArrow(g, brush, rect);
            brush.Dispose();

            // here's the optical behaviour for smaller spinners much too thin
            const float changeRatio = -1.0F;
            RectangleF rect2; // modified version of rect to draw frame of the arrow

            // The second pass draws a lighter arrow inset by 1px with the same aspect ratio. For a
            // Left arrow 20 wide and 40 high, the ratio is 2 and inflating by (-1, -3) gives
            // 18x34. The width then becomes 34/2 = 17, and X moves from 1 to 3 so both right edges
            // sit at 20. For a Right arrow, X stays at 1.
            if (this._pointingDirection == ArrowDirection.Left || this._pointingDirection == ArrowDirection.Right)
            {
                float ratio = rect.Height/rect.Width;
                float heightIncrement = ratio*changeRatio + changeRatio;
                rect2 = RectangleF.Inflate(rect, changeRatio, heightIncrement);
                float width = rect2.Height/ratio;
                rect2.Width = width; // always same width as height
                if (this._pointingDirection == ArrowDirection.Left)
                {
                    rect2.X += (rect.Width - width) + changeRatio;
                }
            }
            else // up or down
            {
                // For an Up arrow 40 wide and 20 high, the ratio is 2 and inflating by (-3, -1)
                // gives 34x18. The height then becomes 34/2 = 17, and Y moves from 1 to 3 so both
                // bottoms sit at 20. For a Down arrow, Y stays at 1.
                float ratio = rect.Width/rect.Height;
                float widthIncrement = ratio*changeRatio + changeRatio;
                rect2 = RectangleF.Inflate(rect, widthIncrement, changeRatio);
                float height = rect2.Width/ratio;
                rect2.Height = height; // always same with as height
                if (this._pointingDirection == ArrowDirection.Up)
                {
                    rect2.Y += (rect.Height - height) + changeRatio;
                }
            }
            Color tColor2ndPass = Color.FromArgb(146, Color.White);
            // This brush uses the outer rect, so both passes share the same gradient bounds.
            brush = new LinearGradientBrush(rect, tColor2ndPass, arrowColor, rotation);
            this.DrawArrow(g, brush, rect2);
            brush.Dispose();
        }

        /// <summary>
        ///     Draw the Arrow
        /// </summary>
        /// <param name="g">The graphics surface.</param>
        /// <param name="brush">The back brush.</param>
        /// <param name="rect">Position of the glyph</param>
        private void DrawArrow(Graphics g, Brush brush, RectangleF rect)
        {
            PointF[] ar = null;

            switch (this._pointingDirection)
            {
                case ArrowDirection.Left:
                    ar = new[]
                             {
                                 new PointF(rect.Left, rect.Height/2 + rect.Top), // left centre
                                 new PointF(rect.Right, rect.Top), // top right
                                 new PointF(rect.Right, rect.Bottom) // bottom right
                             };
                    break;
                case ArrowDirection.Up:
                    ar = new[]
                             {
                                 new PointF(rect.Width/2 + rect.Left, rect.Top), // top center
                                 new PointF(rect.Left, rect.Bottom), // bottom left
                                 new PointF(rect.Right, rect.Bottom) // bottom right
                             };
                    break;
                case ArrowDirection.Right:
                    ar = new[]
                             {
                                 new PointF(rect.Right, rect.Height/2 + rect.Top), // right centre
                                 new PointF(rect.Left, rect.Top), // top left
                                 new PointF(rect.Left, rect.Bottom) // bottom left
                             };
                    break;
                case ArrowDirection.Down:
                    ar = new[]
                             {
                                 new PointF(rect.Width/2 + rect.Left, rect.Bottom), // bottom center
                                 new PointF(rect.Left, rect.Top), // top left
                                 new PointF(rect.Right, rect.Top) // top right
                             };
                    break;
            }
            g.FillPolygon(brush, ar);
        }
        #region Overides

        /// <summary>
        ///     Overide the On paint to draw our glyph
        /// </summary>
        /// <param name="e">Paint event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The drawing area spans the full client width and the control's Height.
            DrawFilledArrow(e.Graphics, new Rectangle(this.ClientRectangle.Location, new Size(this.ClientRectangle.Width,this.Height)), this._arrowColor, this._pressed);
        }

        /// <summary>
        ///     Generate a color from RGB
        /// </summary>
        /// <param name="red">Red color</param>
        /// <param name="green">Green color</param>
        /// <param name="blue">Blue color</param>
        public static Color ColorFromRGB(int red, int green, int blue)
        {
            // force inputs between 0 and 255
            int r = Math.Min(Math.Max(0, red), 255);
            // Color.FromArgb throws for components outside 0-255, so each value is clamped first.
            // For example, 300 becomes 255 and -5 becomes 0.
            int g = Math.Min(Math.Max(0, green), 255);
            int b = Math.Min(Math.Max(0, blue), 255);
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        ///     Method to mix 2 colors in specified opacity
        /// </summary>
        /// <param name="blendColor">The color that has the desired opacity</param>
        /// <param name="baseColor">The color that has no opacity</param>
        /// <param name="opacity">The opacity: 0-totally baseColor, or 255-totally blendColor, or in between</param>
        /// <returns>The blend of the two colors given</returns>
        public static Color MixOpacity(Color blendColor, Color baseColor, int opacity)
        {
            byte bcolor1 = blendColor.R;
            int bcolor2 = blendColor.G;
            int bcolor3 = blendColor.B;

            int bcolor4 = baseColor.R;
            int bcolor5 = baseColor.G;
            int bcolor6 = baseColor.B;

            // Linear blend, truncated by the cast. Opacity 0 gives baseColor and 255 gives
            // blendColor. An opacity outside 0-255 can push values out of range, and ColorFromRGB
            // then clamps them.
            int color1 = (int) (bcolor1*(opacity/255f) + bcolor4*(1f - (opacity/255f)));
            int color2 = (int) (bcolor2*(opacity/255f) + bcolor5*(1f - (opacity/255f)));
            int color3 = (int) (bcolor3*(opacity/255f) + bcolor6*(1f - (opacity/255f)));

            return ColorFromRGB(color1, color2, color3);
        }

        /// <summary>
        ///     event on child mouse down, change the arrow state
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            this._pressed = true;
            this.Invalidate();
        }

        /// <summary>
        ///     event on child mouse up, change the arrow state
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            this._pressed = false;
            this.Invalidate();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            // Hovering also shows the pressed look, until the mouse leaves.
            this._pressed = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);


            this._pressed = false;
            this.Invalidate();
        }

        #endregion
    }
}
