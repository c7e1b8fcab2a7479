/*
 * Draws a DirectDrawControl's layers through Direct2D with double buffering. PaintSurfaces
 * composes the layers into an off-screen bitmap render target sized to the client area, then adds
 * volatile drawing and an optional frame counter. Flip then copies that bitmap onto the window's
 * device context through the shared DC render target from D2DFactories. Resize rebuilds the
 * off-screen target when the client size changes, and the back colour follows the control's
 * BackColorChanged event. Dispose releases only the off-screen target, because the on-screen
 * target is owned by D2DFactories.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using Microsoft.WindowsAPICodePack.DirectX;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using DxD2D1 = Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Brush = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Brush;
using SizeF = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.SizeF;

namespace BriteMex.D3DBase
{
    public sealed class Direct2DControl
    {
        internal RenderTarget OnScreenRender { get { return D2DFactories.OnScreenRender; } }

        /// <summary>
        /// This is the back buffer that PaintSurfaces draws into and Flip presents. lastTickCount
        /// and frameCount serve CalculateFPS, while counter, frames and lastFrames serve UpdateFps.
        /// </summary>
        private BitmapRenderTarget offScreenRender;
        private int lastTickCount;
        private int frameCount;
        private TextFormat fpsTextFormat;
        private Brush fpsBrush;
        private ColorF backColorF;

        private RectF fpsRect = D2DUtility.CreateD2DRect(0, 0, 100, 100);
        private ColorF BackColorF { get { return backColorF; } }
        private DirectDrawControl myControl;
        private int lastFrames;
        private int frames;
        private int counter;
        public float Fps { get; private set; }


        /// <summary>
        /// This is the private delegate behind FpsChanged. The explicit accessors forward to it,
        /// and CalculateFPS invokes it.
        /// </summary>
        private event EventHandler fpsChanged;
        public event EventHandler FpsChanged
        {
            add
            {
                fpsChanged += value;
            }
            remove
            {
                fpsChanged -= value;
            }
        }

        /// <summary>
        /// Initialize reads the control's ClientSize, so the off-screen target is sized to the
        /// control as it is at construction.
        /// </summary>
        public Direct2DControl(DirectDrawControl myControl)
        {
            this.myControl = myControl;
            myControl.BackColorChanged += myControl_BackColorChanged;
            backColorF = D2DUtility.CreateColor(myControl.BackColor);
            Initialize();
        }

        private void myControl_BackColorChanged(object sender, EventArgs e)
        {
            backColorF = D2DUtility.CreateColor(myControl.BackColor);
        }

        /// <summary>
        /// showFPS is checked only here, so turning it on later creates no FPS font or brush. The
        /// brush comes from the off-screen target, so that target must exist first.
        /// </summary>
        private void Initialize()
        {
            CreateDeviceDependentResources();
            CreateDeviceIndependentResources();
            if (DirectDrawControl.showFPS)
            {
                this.fpsTextFormat = D2DUtility.CreateTextFormat(new Font("DialogFont", 10));
                ColorF fpsColor = new ColorF(Colors.SaddleBrown);
                this.fpsBrush = offScreenRender.CreateSolidColorBrush(fpsColor);
            }
        }

        private void CreateDeviceIndependentResources()
        {
        }

        private void CreateDeviceDependentResources()
        {
            this.CreateOffScreenRender();
        }

        private void CreateOffScreenRender()
        {
            this.offScreenRender = OnScreenRender.CreateCompatibleRenderTarget(CompatibleRenderTargetOptions.GdiCompatible, new SizeF(myControl.ClientSize.Width, myControl.ClientSize.Height));
            this.offScreenRender.AntialiasMode = AntialiasMode.PerPrimitive;
            this.offScreenRender.TextAntialiasMode =
                DxD2D1.TextAntialiasMode.Aliased;
        }

        internal void Resize()
        {
            // A zero or negative client size, such as when the window is minimized, keeps the old
            // layers and target unchanged.
            if (myControl.ClientSize.Width <= 0 || myControl.ClientSize.Height <= 0) return;

            foreach (Layer layer in myControl.Layers)
            {
                layer.SetSize(myControl.ClientSize);
            }

            // The target is rebuilt only if one exists, so after Dispose has set it to null,
            // Resize does not create it again.
            if (offScreenRender != null)
            {
                offScreenRender.Dispose();
                this.CreateOffScreenRender();
            }
        }

        internal void Flip(PaintEventArgs pea)
        {
            Graphics graphics = null;
            try
            {
                if (pea != null)
                    graphics = pea.Graphics;
                else
                    graphics = Graphics.FromHwnd(myControl.Handle);
                // The HDC stays held until ReleaseHdc in the finally block; a Graphics made from
                // the window handle is disposed there too, one from the paint event is not.
                IntPtr hdc = graphics.GetHdc();
                // The shared target is bound on every call to the current HDC and client
                // rectangle, because that HDC is only valid until ReleaseHdc runs.
                D2DFactories.OnScreenRender.BindDC(hdc, new Rect(0, 0, myControl.ClientSize.Width, myControl.ClientSize.Height));

                D2DFactories.OnScreenRender.BeginDraw();
                using (D2DBitmap d2dBitmap = this.offScreenRender.GetBitmap())
                {
                    // Opacity is 1.0 and sampling is nearest-neighbour, so the back buffer is
                    // copied pixel for pixel.
                    D2DFactories.OnScreenRender.DrawBitmap(d2dBitmap, 1.0f, BitmapInterpolationMode.NearestNeighbor);
                }
            }
            finally
            {
                try
                {
                    // EndDraw sits in the finally block so BeginDraw is paired with it even when
                    // drawing throws. A failure is logged and not rethrown.
                    D2DFactories.OnScreenRender.EndDraw();
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("D2D OnScreenRender.EndDraw failed with the exception : " + ex.Message);
                }
                if (graphics != null)
                    graphics.ReleaseHdc();
                if (pea == null && graphics != null)
                    graphics.Dispose();
            }
        }

        internal void PaintSurfaces()
        {
            if (!myControl.Visible)
                return;
            offScreenRender.BeginDraw();
            try
            {
                //draw the bit map cache if the cache is still valid otherwise redraw
                D2DBitmap surfaceHolder = null;
                bool foundInvalidSurface = false;
                // Once one layer is found invalid, that layer and every layer after it are
                // repainted, each given the previous layer's bitmap. For example, with layers A, B
                // and C where only B is invalid, A keeps its cache, B is painted over A's bitmap,
                // and C is painted over B's bitmap. Only the last layer's bitmap is drawn below.
                foreach (Layer layer in myControl.Layers)
                {
                    // A layer with no cache yet is sized to myControl.Size here, while Resize uses
                    // ClientSize.
                    if (layer.BitmapCache == null)
                        layer.SetSize(myControl.Size);
                    foundInvalidSurface |= layer.Invalid;
                    if (foundInvalidSurface)
                        layer.PaintInternal(surfaceHolder, backColorF);
                    // The previous bitmap is disposed after it has been passed to PaintInternal
                    // and before the next layer's bitmap replaces it.
                    if (surfaceHolder != null)
                        surfaceHolder.Dispose();
                    surfaceHolder = layer.GetD2DBitmap();
                }
                if (surfaceHolder != null)
                {
                    offScreenRender.DrawBitmap(surfaceHolder, 1.0f, BitmapInterpolationMode.NearestNeighbor);
                    surfaceHolder.Dispose();
                }
                else
                {
                    // With no layers there is no bitmap to copy, so the frame is filled with the
                    // current back colour.
                    this.offScreenRender.Clear(BackColorF);
                }
                // Volatile content is drawn on every frame, on top of the composed layers.
                myControl.OnDrawVolatile(offScreenRender, myControl.Bounds);
                if (DirectDrawControl.showFPS)
                    this.UpdateFps(offScreenRender, Point.Empty);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the finally block still ends the frame.
                OdsTrace.Instance.WriteError("Direct 2D: " + e.Message);
            }
            finally
            {
                try
                { offScreenRender.EndDraw(); }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("D2D offScreenRender.EndDraw failed with the exception : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// When more than 1000 ms have passed since counter, the count for that window is published
        /// and restarted, so the text shows the previous window's total. For example, 58 calls
        /// within one window make the following window show "58 fps D2D".
        /// </summary>
        private void UpdateFps(RenderTarget renderTarget, System.Drawing.Point p)
        {
            if (counter + 1000 < Environment.TickCount)
            {
                lastFrames = frames;
                counter = Environment.TickCount;
                frames = 0;
            }

            renderTarget.DrawText(lastFrames.ToString() + " fps D2D", fpsTextFormat, D2DUtility.CreateD2DRect(p.X, p.Y, p.X, p.Y), fpsBrush);
            ++frames;
        }

        /// <summary>
        /// Fps is the frame count divided by the elapsed seconds. For example, 120 frames over 2000
        /// ms gives 120 × 1000 / 2000 = 60. FpsChanged is raised through BeginInvoke, so handlers
        /// run on the control's UI thread.
        /// </summary>
        private void CalculateFPS()
        {
            int tickCount = Environment.TickCount;
            int deltaTickCount = tickCount - lastTickCount;

            if (deltaTickCount >= 1000)
            {
                Fps = frameCount * 1000f / deltaTickCount;
                frameCount = 0;
                lastTickCount = tickCount;
                myControl.BeginInvoke((MethodInvoker)delegate
                {
                    if (fpsChanged != null) fpsChanged(this, EventArgs.Empty);
                });
            }
            frameCount++;
        }

        /// <summary>
        /// The on-screen target and the factories are shared and are left for D2DFactories to
        /// dispose.
        /// </summary>
        internal void Dispose()
        {
            if (offScreenRender != null)
                offScreenRender.Dispose();
            offScreenRender = null;
        }
    }
}
