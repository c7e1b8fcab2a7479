// Stand-in for Microsoft.WindowsAPICodePack.DirectX.Direct2D1: factories, render targets, brushes and geometries.
using System;
using System.Collections.Generic;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.DXGI;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;

namespace Microsoft.WindowsAPICodePack.DirectX.Direct2D1
{
    public enum D2DFactoryType { SingleThreaded, MultiThreaded }
    public enum AlphaMode { Unknown, Premultiplied, Straight, Ignore }
    public enum RenderTargetUsage { None = 0, ForceBitmapRemoting = 1, GdiCompatible = 2 }
    public enum AntialiasMode { PerPrimitive, Aliased }
    public enum TextAntialiasMode { Default, ClearType, Grayscale, Aliased }
    public enum CompatibleRenderTargetOptions { None = 0, GdiCompatible = 1 }
    public enum BitmapInterpolationMode { NearestNeighbor, Linear }
    public enum Gamma { StandardRgb, Linear }
    public enum ExtendMode { Clamp, Wrap, Mirror }
    public enum FigureBegin { Filled, Hollow }
    public enum FigureEnd { Open, Closed }
    public enum DashStyle { Solid, Dash, Dot, DashDot, DashDotDot, Custom }
    public enum LineJoin { Miter, Bevel, Round, MiterOrBevel }
    public enum CapStyle { Flat, Square, Round, Triangle }
    public enum DCInitializeMode { Copy, Clear }
    public enum FillMode { Alternate, Winding }

    /// <summary>Named colours (RGB).</summary>
    public enum Colors
    {
        Black = 0x000000,
        White = 0xFFFFFF,
        SaddleBrown = 0x8B4513
    }

    public struct ColorF
    {
        public ColorF(float red, float green, float blue, float alpha)
            : this()
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public ColorF(float red, float green, float blue)
            : this(red, green, blue, 1f)
        {
        }

        public ColorF(Colors color)
            : this(((int)color >> 16 & 0xFF) / 255f, ((int)color >> 8 & 0xFF) / 255f, ((int)color & 0xFF) / 255f, 1f)
        {
        }

        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }
        public float Alpha { get; set; }
    }

    public struct Point2F
    {
        public Point2F(float x, float y)
            : this()
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    public struct SizeF
    {
        public SizeF(float width, float height)
            : this()
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }
    }

    public struct RectF
    {
        public RectF(float left, float top, float right, float bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float Width { get { return Right - Left; } }
        public float Height { get { return Bottom - Top; } }
    }

    public struct Ellipse
    {
        public Ellipse(Point2F point, float radiusX, float radiusY)
            : this()
        {
            Point = point;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        public Point2F Point { get; set; }
        public float RadiusX { get; set; }
        public float RadiusY { get; set; }
    }

    public struct BezierSegment
    {
        public BezierSegment(Point2F point1, Point2F point2, Point2F point3)
            : this()
        {
            Point1 = point1;
            Point2 = point2;
            Point3 = point3;
        }

        public Point2F Point1 { get; set; }
        public Point2F Point2 { get; set; }
        public Point2F Point3 { get; set; }
    }

    public struct GradientStop
    {
        public GradientStop(float position, ColorF color)
            : this()
        {
            Position = position;
            Color = color;
        }

        public float Position { get; set; }
        public ColorF Color { get; set; }
    }

    public struct LinearGradientBrushProperties
    {
        public LinearGradientBrushProperties(Point2F startPoint, Point2F endPoint)
            : this()
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Point2F StartPoint { get; set; }
        public Point2F EndPoint { get; set; }
    }

    public struct PixelFormat
    {
        public PixelFormat(Format format, AlphaMode alphaMode)
            : this()
        {
            Format = format;
            AlphaMode = alphaMode;
        }

        public Format Format { get; set; }
        public AlphaMode AlphaMode { get; set; }
    }

    public struct RenderTargetProperties
    {
        public PixelFormat PixelFormat { get; set; }
        public RenderTargetUsage Usage { get; set; }
        public float DpiX { get; set; }
        public float DpiY { get; set; }
    }

    public struct StrokeStyleProperties
    {
        public StrokeStyleProperties(CapStyle startCap, CapStyle endCap, CapStyle dashCap, LineJoin lineJoin, float miterLimit, DashStyle dashStyle, float dashOffset)
            : this()
        {
            StartCap = startCap;
            EndCap = endCap;
            DashCap = dashCap;
            LineJoin = lineJoin;
            MiterLimit = miterLimit;
            DashStyle = dashStyle;
            DashOffset = dashOffset;
        }

        public CapStyle StartCap { get; set; }
        public CapStyle EndCap { get; set; }
        public CapStyle DashCap { get; set; }
        public LineJoin LineJoin { get; set; }
        public float MiterLimit { get; set; }
        public DashStyle DashStyle { get; set; }
        public float DashOffset { get; set; }
    }

    /// <summary>Creates the device-independent objects.</summary>
    public class D2DFactory : DirectUnknown
    {
        /// <summary>
        /// factoryType is ignored here; in Direct2D it decides whether the factory is single- or
        /// multi-threaded.
        /// </summary>
        public static D2DFactory CreateFactory(D2DFactoryType factoryType)
        {
            return new D2DFactory();
        }

        /// <summary>
        /// properties are ignored and the target starts with zero size, whereas in Direct2D they
        /// set the pixel format, DPI and usage of the DC render target.
        /// </summary>
        public DCRenderTarget CreateDCRenderTarget(RenderTargetProperties properties)
        {
            return new DCRenderTarget(this);
        }

        public StrokeStyle CreateStrokeStyle(StrokeStyleProperties properties)
        {
            return new StrokeStyle(properties, new float[0]);
        }

        public StrokeStyle CreateStrokeStyle(StrokeStyleProperties properties, float[] dashes)
        {
            return new StrokeStyle(properties, dashes);
        }

        public PathGeometry CreatePathGeometry()
        {
            return new PathGeometry();
        }
    }

    public class StrokeStyle : DirectUnknown
    {
        internal StrokeStyle(StrokeStyleProperties properties, float[] dashes)
        {
            Properties = properties;
            Dashes = dashes ?? new float[0];
        }

        public StrokeStyleProperties Properties { get; private set; }
        public float[] Dashes { get; private set; }
    }

    public abstract class Geometry : DirectUnknown
    {
    }

    /// <summary>A geometry made of figures recorded through its sink.</summary>
    public class PathGeometry : Geometry
    {
        internal readonly List<Point2F> Points = new List<Point2F>();

        /// <summary>
        /// Each call here returns a new sink over the same point list, whereas Direct2D allows a
        /// path geometry to be opened only once.
        /// </summary>
        public GeometrySink Open()
        {
            return new GeometrySink(this);
        }
    }

    public class GeometrySink : DirectUnknown
    {
        private readonly PathGeometry geometry;

        internal GeometrySink(PathGeometry geometry)
        {
            this.geometry = geometry;
        }

        /// <summary>
        /// Only the start point is recorded and figureBegin is ignored, so figures run together in
        /// one list; Direct2D keeps each figure separate with its begin kind.
        /// </summary>
        public void BeginFigure(Point2F startPoint, FigureBegin figureBegin)
        {
            geometry.Points.Add(startPoint);
        }

        public void AddLine(Point2F point)
        {
            geometry.Points.Add(point);
        }

        public void AddLines(Point2F[] points)
        {
            geometry.Points.AddRange(points);
        }

        /// <summary>
        /// Only the end point is kept, so a curve is stored as a straight step to Point3; Direct2D
        /// keeps both control points of the cubic Bézier.
        /// </summary>
        public void AddBezier(BezierSegment bezier)
        {
            geometry.Points.Add(bezier.Point3);
        }

        public void AddBeziers(BezierSegment[] beziers)
        {
            foreach (BezierSegment bezier in beziers)
                AddBezier(bezier);
        }

        /// <summary>
        /// EndFigure, SetFillMode and Close do nothing here; in Direct2D, Close completes the
        /// geometry and the fill mode decides which areas are filled.
        /// </summary>
        public void EndFigure(FigureEnd figureEnd)
        {
        }

        public void SetFillMode(FillMode fillMode)
        {
        }

        public void Close()
        {
        }
    }

    public abstract class Brush : DirectUnknown
    {
        public float Opacity { get; set; }
    }

    public class SolidColorBrush : Brush
    {
        internal SolidColorBrush(ColorF color)
        {
            Color = color;
            Opacity = 1f;
        }

        public ColorF Color { get; set; }
    }

    public class LinearGradientBrush : Brush
    {
        internal LinearGradientBrush(LinearGradientBrushProperties properties, GradientStopCollection stops)
        {
            Properties = properties;
            Stops = stops;
            Opacity = 1f;
        }

        public LinearGradientBrushProperties Properties { get; private set; }
        public GradientStopCollection Stops { get; private set; }
    }

    public class GradientStopCollection : DirectUnknown
    {
        internal GradientStopCollection(GradientStop[] stops)
        {
            Stops = stops;
        }

        public GradientStop[] Stops { get; private set; }
    }

    /// <summary>A bitmap of a render target.</summary>
    public class D2DBitmap : DirectUnknown
    {
        internal D2DBitmap(SizeF size)
        {
            Size = size;
        }

        public SizeF Size { get; private set; }
    }

    /// <summary>
    /// A surface to draw on. The stand-in keeps the state (transform, clips, modes) but draws no
    /// pixels: Direct2D is not available.
    /// </summary>
    public abstract class RenderTarget : DirectUnknown
    {
        private readonly D2DFactory factory;
        private readonly Stack<RectF> clips = new Stack<RectF>();
        private bool drawing;

        protected RenderTarget(D2DFactory factory, SizeF size)
        {
            this.factory = factory;
            Size = size;
        }

        public SizeF Size { get; private set; }
        public AntialiasMode AntialiasMode { get; set; }
        public TextAntialiasMode TextAntialiasMode { get; set; }

        public D2DFactory GetFactory()
        {
            return factory;
        }

        public void BeginDraw()
        {
            drawing = true;
        }

        /// <summary>
        /// Clips still pushed are dropped silently here, whereas Direct2D reports unbalanced push
        /// and pop calls as a failure of EndDraw.
        /// </summary>
        public void EndDraw()
        {
            if (!drawing)
                throw new InvalidOperationException("EndDraw without BeginDraw");
            drawing = false;
            clips.Clear();
        }

        public void Clear(ColorF color) { }

        public SolidColorBrush CreateSolidColorBrush(ColorF color)
        {
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// gamma and extendMode are ignored; in Direct2D they set the colour space of interpolation
        /// and how the gradient continues past its ends.
        /// </summary>
        public GradientStopCollection CreateGradientStopCollection(GradientStop[] stops, Gamma gamma, ExtendMode extendMode)
        {
            return new GradientStopCollection(stops);
        }

        public LinearGradientBrush CreateLinearGradientBrush(LinearGradientBrushProperties properties, GradientStopCollection stops)
        {
            return new LinearGradientBrush(properties, stops);
        }

        public BitmapRenderTarget CreateCompatibleRenderTarget(CompatibleRenderTargetOptions options, SizeF desiredSize)
        {
            return new BitmapRenderTarget(factory, desiredSize);
        }

        public D2DBitmap CreateBitmapFromWicBitmap(BitmapSource source)
        {
            return new D2DBitmap(new SizeF(source.Width, source.Height));
        }

        /// <summary>
        /// antialiasMode is ignored; in Direct2D it decides whether the clip edges are antialiased.
        /// </summary>
        public void PushAxisAlignedClip(RectF clipRect, AntialiasMode antialiasMode)
        {
            clips.Push(clipRect);
        }

        public void PopAxisAlignedClip()
        {
            clips.Pop();
        }

        public void DrawBitmap(D2DBitmap bitmap, float opacity, BitmapInterpolationMode interpolationMode) { }
        public void DrawBitmap(D2DBitmap bitmap, float opacity, BitmapInterpolationMode interpolationMode, RectF destinationRectangle) { }
        public void DrawLine(Point2F point0, Point2F point1, Brush brush, float strokeWidth) { }
        public void DrawLine(Point2F point0, Point2F point1, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }
        public void DrawRectangle(RectF rect, Brush brush, float strokeWidth) { }
        public void DrawRectangle(RectF rect, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }
        public void FillRectangle(RectF rect, Brush brush) { }
        public void DrawEllipse(Ellipse ellipse, Brush brush, float strokeWidth) { }
        public void DrawEllipse(Ellipse ellipse, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }
        public void FillEllipse(Ellipse ellipse, Brush brush) { }
        public void DrawGeometry(Geometry geometry, Brush brush, float strokeWidth) { }
        public void DrawGeometry(Geometry geometry, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }
        public void FillGeometry(Geometry geometry, Brush brush, Brush opacityBrush) { }
        public void DrawText(string text, TextFormat textFormat, RectF layoutRect, Brush defaultForegroundBrush) { }
    }

    /// <summary>A render target drawing into a bitmap.</summary>
    public class BitmapRenderTarget : RenderTarget
    {
        internal BitmapRenderTarget(D2DFactory factory, SizeF size)
            : base(factory, size)
        {
        }

        public D2DBitmap GetBitmap()
        {
            return new D2DBitmap(Size);
        }

        public GdiInteropRenderTarget GetGdiInteropRenderTarget()
        {
            return new GdiInteropRenderTarget();
        }
    }

    /// <summary>A render target drawing onto a GDI device context.</summary>
    public class DCRenderTarget : RenderTarget
    {
        internal DCRenderTarget(D2DFactory factory)
            : base(factory, new SizeF())
        {
        }

        /// <summary>
        /// Binds nothing and leaves Size at zero, whereas Direct2D binds the target to the device
        /// context and takes its size from pSubRect.
        /// </summary>
        public void BindDC(IntPtr hDC, Rect pSubRect) { }
    }

    /// <summary>GDI access to a render target; the stand-in has no device context.</summary>
    public class GdiInteropRenderTarget : DirectUnknown
    {
        public IntPtr GetDC(DCInitializeMode mode)
        {
            throw new NotSupportedException("No GDI device context: Direct2D is not available.");
        }

        public void ReleaseDC() { }
    }
}
