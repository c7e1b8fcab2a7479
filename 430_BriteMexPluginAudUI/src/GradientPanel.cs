/*
 * Paints its client area with a linear gradient from TopColor to BottomColor and keeps the result
 * in a bitmap, so that ordinary repaints only copy pixels. OnPaint renders the gradient into the
 * bitmap when none exists and then draws that bitmap. OnResize and the colour setters discard the
 * bitmap, so the next paint rebuilds it at the new size or colours. OnPrint skips the cache and
 * paints straight onto the print surface, and VerticalGradientPanel is the one place that builds
 * and disposes a brush.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriteMex.Plugin.Aud.UI
{
    // Implements  a panel with a gradient background.
    public class GradientPanel : Panel
    {
        private Color topColor = Color.White;
        private Color bottomColor = Color.Blue;
        /// <summary>
        /// Holds the rendered gradient at the size the control had when it was built; null means
        /// the next OnPaint must render it again.
        /// </summary>
        private Bitmap bmpCache = null;
        private Size oldSize = new Size(0, 0);     // used to detect size changes
        private LinearGradientBrush myBrush = null;
        private LinearGradientMode orientation = LinearGradientMode.Vertical;

        // Constructor
        public GradientPanel()
            : base()
        {
            //This is the magic! Without this, .NET will flicker!
            this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.Opaque |
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint, true);
            //This is to refresh the control with the new style
            this.UpdateStyles();
        }

        // OnPaint override
        protected override void OnPaint(PaintEventArgs e)
        {
            //This gets the Graphics object for the panel's onpaint event
            if (bmpCache == null)
            {
                // With the Opaque style no background is erased, so this bitmap is sized to the
                // whole control and has to cover every pixel.
                bmpCache = new Bitmap(this.Width, this.Height);
                using (Graphics gfx = Graphics.FromImage(bmpCache))
                {
                    this.VerticalGradientPanel(gfx);
                }
            }

            e.Graphics.DrawImageUnscaled(bmpCache, Point.Empty);
        }

        protected override void OnPrint(PaintEventArgs e)
        {
            this.VerticalGradientPanel(e.Graphics);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Comparing against the last seen size lets a resize event that leaves the size
            // unchanged keep the cached bitmap; the ResizeRedraw style then repaints and rebuilds
            // it.
            if (oldSize != this.Size)
            {
                oldSize = this.Size;
                if (bmpCache != null)
                {
                    bmpCache.Dispose();
                    bmpCache = null;
                }
            }
        }

        // Properties
        public Color TopColor
        {
            get
            {
                return topColor;
            }
            set
            {
                topColor = value;
                // Dropping the bitmap and calling Invalidate makes the next OnPaint render the
                // gradient with the new colour.
                if (bmpCache != null)
                {
                    bmpCache.Dispose();
                    bmpCache = null;
                }
                myBrush = null;
                Invalidate();
            }
        }

        public Color BottomColor
        {
            get
            {
                return bottomColor;
            }
            set
            {
                bottomColor = value;
                if (bmpCache != null)
                {
                    bmpCache.Dispose();
                    bmpCache = null;
                }
                myBrush = null;
                Invalidate();
            }
        }

        // Private methods
        private void VerticalGradientPanel(Graphics graphics)
        {
            if (!(this.ClientRectangle.IsEmpty))
            {
                if (this.Size.Width > 0)
                {
                    if (this.Size.Height > 0)
                    {
                        if (myBrush == null)
                        {
                            // With the default Vertical mode the brush runs from topColor at the
                            // top edge to bottomColor at the bottom edge of the client rectangle.
                            myBrush = new LinearGradientBrush(this.ClientRectangle,
                                topColor,
                                bottomColor,
                                orientation);
                        }
                        graphics.FillRectangle(myBrush, this.ClientRectangle);
                        // The brush is released after each fill and the field cleared, so each
                        // call builds a fresh brush from the current colours and size.
                        myBrush.Dispose();
                        myBrush = null;
                    }
                }
            }


        }

        // Dispose
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the brush and the cached bitmap; the finalizer path
            // skips them.
            if (disposing)
            {
                if (myBrush != null)
                {
                    myBrush.Dispose();
                    myBrush = null;
                }

                if (bmpCache != null)
                {
                    bmpCache.Dispose();
                    bmpCache = null;
                }
            }
            base.Dispose(disposing);
        }

    }

}
