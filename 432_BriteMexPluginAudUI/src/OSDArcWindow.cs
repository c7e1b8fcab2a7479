using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// On-screen display of one level (monitor, talk back, talk forward, microphone sensitivity)
    /// that the process shows while the level is changed on the device (ProcessBase.UpdateOsdControl):
    /// an arc filled from Minimum to ArcValue, with the value written in the middle.
    /// </summary>
    internal class OSDArcWindow : Form
    {
        private int minimum;
        private int maximum = 100;
        private int arcValue;

        public OSDArcWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            ForeColor = Color.White;
            Opacity = 0.8;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// The level at the start of the arc.
        /// </summary>
        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; Invalidate(); }
        }

        /// <summary>
        /// The level at the end of the arc.
        /// </summary>
        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Invalidate(); }
        }

        /// <summary>
        /// The level shown; values outside Minimum..Maximum fill the arc to its nearer end.
        /// </summary>
        public int ArcValue
        {
            get { return arcValue; }
            set { arcValue = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            const float startAngle = 135f;
            const float sweep = 270f;
            int side = Math.Min(ClientSize.Width, ClientSize.Height);
            float thickness = Math.Max(4f, side / 10f);
            var bounds = new RectangleF((ClientSize.Width - side) / 2f + thickness, (ClientSize.Height - side) / 2f + thickness,
                                        side - 2 * thickness, side - 2 * thickness);
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            double range = maximum - minimum;
            double fraction = range > 0 ? (arcValue - minimum) / range : 0;
            fraction = Math.Max(0, Math.Min(1, fraction));

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var background = new Pen(Color.DimGray, thickness))
            using (var filled = new Pen(ForeColor, thickness))
            {
                e.Graphics.DrawArc(background, bounds, startAngle, sweep);
                if (fraction > 0)
                {
                    e.Graphics.DrawArc(filled, bounds, startAngle, (float)(sweep * fraction));
                }
            }

            using (var font = new Font(Font.FontFamily, Math.Max(8f, side / 8f), FontStyle.Bold))
            using (var brush = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                e.Graphics.DrawString(arcValue.ToString(System.Globalization.CultureInfo.CurrentCulture), font, brush, ClientRectangle, format);
            }
        }
    }
}
