/*
 * Keeps one lazily created Direct2D factory, DirectWrite factory, imaging factory and
 * GDI-compatible DC render target for the whole process, each built on first read of its property.
 * The DC render target is made from the Direct2D factory, so reading it first also creates that
 * factory. The static constructor hooks Application.ApplicationExit, so all four are disposed and
 * nulled when the WinForms application exits. There is no locking, and the Direct2D factory is
 * single-threaded, so these members are meant to be used from one thread.
 */
using System;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;
using DxD2D1 = Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.DirectX.DXGI;

namespace BriteMex.D3DBase
{
    public static class D2DFactories
    {
        /// <summary>
        /// A static constructor runs once, before the first member is used, so the exit handler is
        /// registered exactly once.
        /// </summary>
        static D2DFactories()
        {
            Application.ApplicationExit += Application_ApplicationExit;
        }

        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            Dispose();
        }

        private static D2DFactory d2dFactory;
        private static DWriteFactory dwriteFactory;
        private static ImagingFactory imagingFactory;
        private static DCRenderTarget onScreenRender;

        internal static D2DFactory D2DFactory
        {
            get
            {
                if (d2dFactory == null)
                {
                    // A single-threaded factory and everything created from it must be used from
                    // one thread only.
                    d2dFactory = DxD2D1.D2DFactory.CreateFactory(D2DFactoryType.SingleThreaded);
                }
                return d2dFactory;
            }
        }

        internal static DWriteFactory DWriteFactory
        {
            get
            {
                if (dwriteFactory == null)
                {
                    dwriteFactory = Microsoft.WindowsAPICodePack.DirectX.DirectWrite.DWriteFactory.CreateFactory();
                }
                return dwriteFactory;
            }
        }

        public static Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent.ImagingFactory ImagingFactory
        {
            get
            {
                if (imagingFactory == null)
                {
                    imagingFactory = new Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent.ImagingFactory();
                }
                return imagingFactory;
            }
        }

        internal static DCRenderTarget OnScreenRender
        {
            get
            {
                if (onScreenRender == null)
                {
                    RenderTargetProperties properties = new RenderTargetProperties();
                    // Alpha is ignored and usage is GdiCompatible so this target can be bound to a
                    // GDI device context with BindDC, as Direct2DControl.Flip does on each frame.
                    properties.PixelFormat = new DxD2D1.PixelFormat(Format.B8G8R8A8_UNorm, DxD2D1.AlphaMode.Ignore);
                    properties.Usage = RenderTargetUsage.GdiCompatible;
                    onScreenRender = D2DFactory.CreateDCRenderTarget(properties);
                    onScreenRender.AntialiasMode = DxD2D1.AntialiasMode.Aliased;
                    onScreenRender.TextAntialiasMode = DxD2D1.TextAntialiasMode.Aliased;
                }
                return onScreenRender;
            }
        }

        /// <summary>
        /// The render target is released before the factory it came from. Each field is set back to
        /// null, so a later property read would build a new object rather than return a disposed
        /// one.
        /// </summary>
        private static void Dispose()
        {
            if (dwriteFactory != null)
                dwriteFactory.Dispose();
            dwriteFactory = null;
            if (imagingFactory != null)
                imagingFactory.Dispose();
            imagingFactory = null;
            if (onScreenRender != null)
                onScreenRender.Dispose();
            onScreenRender = null;
            if (d2dFactory != null)
                d2dFactory.Dispose();
            d2dFactory = null;
        }
    }
}
