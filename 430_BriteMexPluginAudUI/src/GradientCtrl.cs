/*
 * Control that paints its whole area with a linear gradient from LeftColor to RightColor,
 * optionally passing through MidColor at the halfway point, in the direction set by Orientation.
 * The brush is built on the first paint and cached. Each property setter discards it and
 * invalidates the control, and each resize discards it, so the next paint rebuilds the brush from
 * the current values and size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using BriteMex.Plugin;
using BriteMex.GuiTools;


namespace BriteMex.Plugin.Aud.UI
{
    public class GradientCtrl : ControlNoDlgKeys
    {
        Color leftColor = Color.Red;
        Color? midColor;
        Color rightColor = Color.Blue;
        internal EarStates Routing;
        LinearGradientMode orientation;
        LinearGradientBrush myBrush = null;

        public GradientCtrl()
        {
            // With Opaque, UserPaint and AllPaintingInWmPaint, the background is not erased
            // separately, so OnPaint must cover the full client rectangle. ResizeRedraw repaints
            // the control after its size changes.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }

        public Color LeftColor
        {

            get
            {
                return this.leftColor;
            }
            set
            {
                this.leftColor = (Color)value;
                this.myBrush = null;
                this.Invalidate();
            }
        }

        public Color? MidColor
        {

            get
            {
                return this.midColor;
            }
            set
            {
                this.midColor = value;
                this.myBrush = null;
                this.Invalidate();
            }
        }

        public Color RightColor
        {

            get
            {
                return this.rightColor;
            }
            set
            {
                this.rightColor = (Color)value;
                this.myBrush = null;
                this.Invalidate();
            }
        }

        public LinearGradientMode Orientation
        {

            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = (LinearGradientMode)value;
                this.myBrush = null;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            this.TriGradientPanel(e.Graphics);
            base.OnPaint(e);
        }

        private void TriGradientPanel(Graphics graphics)
        {
            // A gradient brush cannot be built over a rectangle of zero width or height, so
            // nothing is drawn in that case.
            if (this.ClientRectangle.IsEmpty || this.Size.Width <= 0 || this.Size.Height <= 0)
            {
                return;
            }

            if (this.myBrush == null)
            {
                // The brush spans the control's full size from the origin, so the gradient
                // stretches across the whole control.
                this.myBrush = new LinearGradientBrush(
                    new Rectangle(Point.Empty, this.Size),
                    this.leftColor, this.rightColor, this.orientation);
                // Without a mid color the blend has two stops, at 0 and 1. With one, it has three
                // stops at 0, 0.5 and 1; for example, red, white and blue give pure white exactly
                // at the center.
                var blend = this.midColor == null ? new ColorBlend(2) : new ColorBlend(3);
                if (this.midColor == null)
                {
                    blend.Colors = new Color[] { this.leftColor, this.rightColor };
                    blend.Positions = new float[] { 0F, 1F };
                }
                else
                {
                    blend.Colors = new Color[] { this.leftColor, this.midColor.Value, this.rightColor };
                    blend.Positions = new float[] { 0F, .5F, 1F };
                }
                // InterpolationColors replaces the two colors given to the constructor, so the
                // blend alone defines the final gradient.
                this.myBrush.InterpolationColors = blend;
            }
            graphics.FillRectangle(this.myBrush, this.ClientRectangle);
        }

        protected override void OnResize(EventArgs e)
        {
            // The cached brush was sized for the old dimensions, so it is dropped and rebuilt on
            // the next paint.
            this.myBrush = null;
            base.OnResize(e);
        }
    }
}
