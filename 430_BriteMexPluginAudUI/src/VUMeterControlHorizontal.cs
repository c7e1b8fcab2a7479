using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The horizontal VU meter of the speech, QuickSIN, lip-reading and ANL panels: the input level
    /// in dB between Minimum and Maximum as a bar, green up to 0 dB and red above, on the same
    /// amplitude scale as the WPF meter (434 VuMeterBarElement).
    /// </summary>
    public class VUMeterControlHorizontal : Control
    {
        private float minimum = -20f;
        private float maximum = 3f;
        private float value = -40f;

        public VUMeterControlHorizontal()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public float Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                Invalidate();
            }
        }

        public float Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The level in dB; below Minimum nothing is lit.
        /// </summary>
        public float Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The share of the width a level lights, by amplitude: Minimum gives 0 and Maximum 1.
        /// </summary>
        private float ToWidthShare(float level)
        {
            level = Math.Min(level, maximum);
            double min = Math.Pow(10, minimum / 20);
            double max = Math.Pow(10, maximum / 20);
            return (float)Math.Max(0, (Math.Pow(10, level / 20) - min) / (max - min));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = ClientRectangle;
            int zero = (int)(ToWidthShare(0) * bounds.Width);
            int lit = (int)(ToWidthShare(value) * bounds.Width);
            e.Graphics.FillRectangle(Brushes.LawnGreen, bounds.X, bounds.Y, Math.Min(lit, zero), bounds.Height);
            if (lit > zero)
                e.Graphics.FillRectangle(Brushes.Red, bounds.X + zero, bounds.Y, lit - zero, bounds.Height);
        }
    }
}
