using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Sizes that follow the screen's DPI setting (96 DPI = 100 %).
    /// </summary>
    public sealed class DpiTools
    {
        private static readonly Lazy<DpiTools> instance = new Lazy<DpiTools>(() => new DpiTools());

        /// <summary>
        /// The smallest area a test modality page needs before it scrolls, at 96 DPI (the kernel
        /// window's smallest working size, 1024 x 720, less its frame, menu and navigator).
        /// </summary>
        public static readonly Size BaseMinScrollSize = new Size(780, 560);

        private DpiTools()
        {
            ScaleX = 1f;
            ScaleY = 1f;
            try
            {
                using (var control = new Control())
                using (var graphics = control.CreateGraphics())
                {
                    ScaleX = graphics.DpiX / 96f;
                    ScaleY = graphics.DpiY / 96f;
                }
            }
            catch (Exception)
            {
                // No display (service, test without X): 100 %.
            }
        }

        public static DpiTools Instance
        {
            get { return instance.Value; }
        }

        /// <summary>Horizontal DPI factor (1 at 96 DPI).</summary>
        public float ScaleX { get; private set; }

        /// <summary>Vertical DPI factor (1 at 96 DPI).</summary>
        public float ScaleY { get; private set; }

        /// <summary>The scroll minimum of a test modality page at the screen's DPI.</summary>
        public Size GetDpiScaledMinScrollSize()
        {
            return Scale(BaseMinScrollSize);
        }

        /// <summary>A size given at 96 DPI, at the screen's DPI.</summary>
        public Size Scale(Size size)
        {
            return new Size((int)Math.Round(size.Width * ScaleX), (int)Math.Round(size.Height * ScaleY));
        }
    }
}
