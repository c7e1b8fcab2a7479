using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.D3DBase
{
    /// <summary>
    /// A control that draws its layers into a back buffer and flips it onto the screen, then draws
    /// the volatile (fast changing) content on top. It draws with Direct2D where the system has it
    /// (Windows), else with GDI+.
    /// </summary>
    public class DirectDrawControl : UserControl
    {
        /// <summary>Shows the frames per second in the corner (developer aid).</summary>
        public static bool showFPS = false;

        private readonly List<Layer> layers = new List<Layer>();
        private Direct2DControl direct2D;
        private Bitmap gdiBuffer;

        public DirectDrawControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
        }

        /// <summary>
        /// Direct2D is used on Windows; elsewhere the layers draw with GDI+.
        /// </summary>
        public static bool UsesDirect2D
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>The control is being printed.</summary>
        public bool PrintInProgress { get; set; }

        /// <summary>
        /// Whether a flip waits for the screen's vertical blank (set by the graphs' designer code);
        /// the back buffer here is presented when drawn, so the setting is only kept.
        /// </summary>
        public bool WaitForVerticalBlank { get; set; }

        /// <summary>The layers, drawn bottom first.</summary>
        public IList<Layer> Layers
        {
            get { return layers; }
        }

        private Direct2DControl Direct2D
        {
            get
            {
                if (direct2D == null && UsesDirect2D && ClientSize.Width > 0 && ClientSize.Height > 0)
                    direct2D = new Direct2DControl(this);
                return direct2D;
            }
        }

        /// <summary>
        /// The size of text on the screen.
        /// </summary>
        public static Size ScreenMeasureString(string text, Font font)
        {
            return TextRenderer.MeasureText(text, font);
        }

        /// <summary>
        /// Draws the layers (those invalid and the ones above them) into the back buffer.
        /// </summary>
        protected void PaintSurfaces()
        {
            if (UsesDirect2D)
            {
                if (Direct2D != null)
                    Direct2D.PaintSurfaces();
                return;
            }
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;
            if (gdiBuffer == null || gdiBuffer.Size != ClientSize)
            {
                if (gdiBuffer != null)
                    gdiBuffer.Dispose();
                gdiBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
            }
            using (Graphics g = Graphics.FromImage(gdiBuffer))
            {
                g.Clear(BackColor);
                var rect = new Rectangle(Point.Empty, ClientSize);
                foreach (Layer layer in layers)
                    layer.PaintGdi(new PaintEventArgs(g, rect));
                OnDrawVolatile(g);
            }
        }

        /// <summary>
        /// Shows the back buffer on the screen.
        /// </summary>
        protected void Flip()
        {
            Flip(null);
        }

        private void Flip(PaintEventArgs pea)
        {
            if (UsesDirect2D)
            {
                if (Direct2D != null)
                    Direct2D.Flip(pea);
                return;
            }
            if (gdiBuffer == null)
                return;
            if (pea != null)
            {
                pea.Graphics.DrawImageUnscaled(gdiBuffer, 0, 0);
                return;
            }
            using (Graphics g = CreateGraphics())
                g.DrawImageUnscaled(gdiBuffer, 0, 0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                PaintSurfaces();
                Flip(e);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("DirectDrawControl paint failed: " + ex.Message);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            foreach (Layer layer in layers)
                layer.Invalidate();
            if (direct2D != null)
                direct2D.Resize();
        }

        /// <summary>Draws the volatile content with GDI+ after the layers.</summary>
        protected virtual void OnDrawVolatile(Graphics g)
        {
        }

        /// <summary>Draws the volatile content with Direct2D after the layers.</summary>
        public virtual void OnDrawVolatile(BitmapRenderTarget renderTarget, Rectangle rect)
        {
        }

        /// <summary>Called when the drawing surfaces were recreated.</summary>
        protected virtual void OnSurfaceRestored()
        {
            foreach (Layer layer in layers)
                layer.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (direct2D != null)
                    direct2D.Dispose();
                direct2D = null;
                foreach (Layer layer in layers)
                    layer.Dispose();
                if (gdiBuffer != null)
                    gdiBuffer.Dispose();
                gdiBuffer = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A layer of a DirectDrawControl: drawn again only after Invalidate (or when a layer below it
    /// was), and kept as a bitmap in between when Direct2D draws.
    /// </summary>
    public abstract class Layer : IDisposable
    {
        private readonly DirectDrawControl owner;

        protected Layer(DirectDrawControl owner)
        {
            this.owner = owner;
            Invalid = true;
        }

        /// <summary>The layer must be drawn again.</summary>
        public bool Invalid { get; private set; }

        /// <summary>The layer's bitmap (Direct2D); null until SetSize.</summary>
        public BitmapRenderTarget BitmapCache { get; private set; }

        /// <summary>Draws the layer with GDI+.</summary>
        protected abstract void Paint(PaintEventArgs pea);

        /// <summary>Draws the layer with Direct2D.</summary>
        protected abstract void Paint(BitmapRenderTarget renderTarget, Rectangle rect);

        /// <summary>Marks the layer to be drawn again and repaints the control.</summary>
        public void Invalidate()
        {
            Invalid = true;
            owner.Invalidate();
        }

        /// <summary>
        /// Makes the layer's bitmap the size of the control (Direct2D).
        /// </summary>
        public void SetSize(Size size)
        {
            if (BitmapCache != null)
                BitmapCache.Dispose();
            BitmapCache = null;
            if (size.Width > 0 && size.Height > 0)
                BitmapCache = D2DFactories.OnScreenRender.CreateCompatibleRenderTarget(CompatibleRenderTargetOptions.GdiCompatible, new Microsoft.WindowsAPICodePack.DirectX.Direct2D1.SizeF(size.Width, size.Height));
            Invalid = true;
        }

        /// <summary>
        /// Draws the layer into its bitmap over the layers below (belowSurface, or the back colour).
        /// </summary>
        public void PaintInternal(D2DBitmap belowSurface, ColorF backColor)
        {
            if (BitmapCache == null)
                return;
            BitmapCache.BeginDraw();
            try
            {
                if (belowSurface != null)
                    BitmapCache.DrawBitmap(belowSurface, 1.0f, BitmapInterpolationMode.NearestNeighbor);
                else
                    BitmapCache.Clear(backColor);
                Paint(BitmapCache, new Rectangle(0, 0, (int)BitmapCache.Size.Width, (int)BitmapCache.Size.Height));
            }
            finally
            {
                BitmapCache.EndDraw();
            }
            Invalid = false;
        }

        /// <summary>The layer's bitmap as drawn last.</summary>
        public D2DBitmap GetD2DBitmap()
        {
            return BitmapCache == null ? null : BitmapCache.GetBitmap();
        }

        internal void PaintGdi(PaintEventArgs pea)
        {
            Paint(pea);
            Invalid = false;
        }

        public virtual void Dispose()
        {
            if (BitmapCache != null)
                BitmapCache.Dispose();
            BitmapCache = null;
        }
    }
}
