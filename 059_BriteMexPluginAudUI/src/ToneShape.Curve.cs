using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.Data.Audiogram.AudCommon;
using D2D = Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// A tone audiogram curve on an audiogram graph: its points (frequency, level in tenths of a
    /// dB) joined by the curve's line, each drawn with the symbol of its measurement condition.
    /// The views give the symbols, pens and offsets through the abstract members.
    /// </summary>
    public abstract partial class ToneShape : Shape
    {
        /// <summary>
        /// The symbols drawn so far, by symbol hash and height in pixels, shared by all curves.
        /// </summary>
        private static readonly Dictionary<long, LinePointSymbol> symbolCache = new Dictionary<long, LinePointSymbol>();

        private readonly List<ITonePoint> points = new List<ITonePoint>();
        private IMeasCond measCond;
        private float symbolHeightInYUnit = SymbolSizeCombined;

        protected ToneShape()
        {
        }

        protected ToneShape(IMeasCond measCond)
        {
            this.measCond = measCond;
        }

        /// <summary>
        /// Symbol height in dB on the combined (both ears on one) graph.
        /// </summary>
        public static float SymbolSizeCombined
        {
            get { return ShapeSettings.Default.SymbolSizeCombined; }
        }

        /// <summary>
        /// Symbol height in dB on the split (one graph per ear) graphs.
        /// </summary>
        public static float SymbolSizeSplit
        {
            get { return ShapeSettings.Default.SymbolSizeSplit; }
        }

        /// <summary>
        /// Pixels per dB of the graph times the height in dB; the level axis counts tenths of a dB.
        /// </summary>
        public static float CalcAbsSymbolHeight(float heightInYUnits, BriteMex.BaseGraph.BaseGraph graph)
        {
            return (graph.ScreenBounds.Height / ((graph.YAxis.Maximum / 10) - (graph.YAxis.Minimum / 10))) * heightInYUnits;
        }

        /// <summary>
        /// Drops the cached symbols, so they are made again from the symbol providers (after the
        /// symbol set or the view options changed).
        /// </summary>
        public static void ClearCache()
        {
            lock (symbolCache)
            {
                foreach (LinePointSymbol symbol in symbolCache.Values)
                    symbol.Dispose();
                symbolCache.Clear();
            }
        }

        /// <summary>
        /// The colour state of a point from the ambient noise measured with it: not evaluated,
        /// OK, uncertain (warning) or too high (error).
        /// </summary>
        public static PointStatus ConvertAmbientNoiseStatus(Status status)
        {
            switch (status)
            {
                case Status.OK:
                    return PointStatus.OK;
                case Status.Warning:
                    return PointStatus.Uncertain;
                case Status.Error:
                    return PointStatus.TooHigh;
                default:
                    return PointStatus.Default;
            }
        }

        public IMeasCond MeasCond
        {
            get { return measCond; }
            set
            {
                measCond = value;
                OnInvalidate();
            }
        }

        /// <summary>
        /// The symbol height in dB.
        /// </summary>
        public float SymbolHeightInYUnit
        {
            get { return symbolHeightInYUnit; }
            set
            {
                symbolHeightInYUnit = value;
                OnInvalidate();
            }
        }

        /// <summary>
        /// Shown on the combined graph (both ears) rather than on a split one.
        /// </summary>
        public bool Combined { get; set; }

        /// <summary>
        /// The curve is the one being measured.
        /// </summary>
        public bool PrimaryIsCurrent { get; set; }

        public IList<ITonePoint> Points
        {
            get { return points; }
        }

        public void Add(ITonePoint tonePoint)
        {
            points.Add(tonePoint);
            OnInvalidate();
        }

        /// <summary>
        /// At least one point carries a masking warning, so its symbol must be redrawn when the
        /// warnings are refreshed.
        /// </summary>
        public bool AnyMaskingWarningOnPoints
        {
            get
            {
                foreach (ITonePoint point in points)
                {
                    if (point.MaskingWarning)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Redraws the curve without a change of its points (masking warnings refreshed).
        /// </summary>
        public void InternalInvalidate()
        {
            OnInvalidate();
        }

        protected abstract Image GetImage(IMeasCond measCond, ITonePoint tonePoint);

        protected abstract int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint);

        protected abstract Pen GetPen(IMeasCond measCond, ITonePoint tonePoint);

        protected abstract bool SymbolVisibile { get; }

        protected abstract SizeF GetOffset(IMeasCond measCond, EarStates dispSide, ITonePoint tonePoint, short audidx, SizeF imageSize);

        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            GenericDraw(pe, transformer);
        }

        public override void Draw(D2D.BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            GenericDraw(renderTarget, transformer);
        }

        /// <summary>
        /// The line first, then the symbols over it. No-response points are not joined to the
        /// curve.
        /// </summary>
        private void GenericDraw<T>(T drawObject, ITransformer transformer)
        {
            if (drawObject == null)
                throw new ArgumentNullException("drawObject");
            if (transformer == null)
                throw new ArgumentNullException("transformer");
            if (measCond == null || points.Count == 0)
                return;

            DrawCompareCurves(drawObject, transformer);

            Point? previous = null;
            foreach (ITonePoint point in points)
            {
                if (point.Status == TPointStatus.NoResponse)
                {
                    previous = null;
                    continue;
                }
                Point screenPoint = ToScreen(transformer, point);
                if (previous.HasValue)
                {
                    Point p1 = previous.Value;
                    Point p2 = screenPoint;
                    Pen symbolPen = GetPen(measCond, point);
                    Pen pen = GetLinePen(measCond, point);
                    if (pen != null && transformer.ClipScreenLine(ref p1, ref p2))
                        DrawHelper.DrawLine(drawObject, pen, p1, p2);
                    if (pen != null && !ReferenceEquals(pen, symbolPen))
                        pen.Dispose();
                }
                previous = screenPoint;
            }

            if (!SymbolVisibile)
                return;

            BriteMex.BaseGraph.BaseGraph graph = transformer as BriteMex.BaseGraph.BaseGraph;
            float symbolHeight = graph != null ? CalcAbsSymbolHeight(symbolHeightInYUnit, graph) : symbolHeightInYUnit;
            System.Drawing.SizeF imageSize = new System.Drawing.SizeF(symbolHeight, symbolHeight);
            EarStates dispSide = MeasCondHelper.IsLeft(measCond) ? EarStates.Left : MeasCondHelper.IsRight(measCond) ? EarStates.Right : EarStates.Both;

            foreach (ITonePoint point in points)
            {
                Point screenPoint = ToScreen(transformer, point);
                if (!transformer.ScreenBounds.Contains(screenPoint))
                    continue;
                LinePointSymbol statusSymbol = ShowPointStatus ? GetStatusSymbol(point, symbolHeight) : null;
                LinePointSymbol symbol = statusSymbol ?? GetSymbol(point, symbolHeight);
                if (symbol == null)
                    continue;
                System.Drawing.SizeF offset = GetOffset(measCond, dispSide, point, 0, imageSize);
                screenPoint.Offset((int)Math.Round(offset.Width), (int)Math.Round(offset.Height));
                symbol.Draw<T>(drawObject, screenPoint);
                if (statusSymbol != null)
                    statusSymbol.Dispose();
            }
        }

        /// <summary>
        /// The symbol of a point at the given height, from the cache or made from the view's image.
        /// </summary>
        private LinePointSymbol GetSymbol(ITonePoint point, float symbolHeight)
        {
            long key = ((long)GetSymbolHash(measCond, point) << 32) | (uint)Math.Round(symbolHeight * 10);
            lock (symbolCache)
            {
                LinePointSymbol symbol;
                if (symbolCache.TryGetValue(key, out symbol))
                    return symbol;
                Image image = GetImage(measCond, point);
                if (image == null)
                    return null;
                symbol = new LinePointSymbol(image) { ImageSize = new System.Drawing.SizeF(symbolHeight, symbolHeight) };
                symbolCache.Add(key, symbol);
                return symbol;
            }
        }

        /// <summary>
        /// The symbols are coloured by the ambient noise status of their points (OK green,
        /// uncertain gold, too high red), as the tone view asks when ambient noise was measured.
        /// </summary>
        public bool ShowPointStatus { get; set; }

        /// <summary>
        /// The symbol of the point in the colour of its ambient noise status (not cached: the
        /// cache key has no colour); null when the point has no status colour or the view gives
        /// no coloured image.
        /// </summary>
        private LinePointSymbol GetStatusSymbol(ITonePoint point, float symbolHeight)
        {
            PointStatus status = ConvertAmbientNoiseStatus(point.AmbientNoiseStatus.Status);
            if (status == PointStatus.Default)
                return null;
            System.Windows.Media.Color c = GetMediaColorFromStatus(status, false, true);
            Image image = GetImage(measCond, point, Color.FromArgb(c.A, c.R, c.G, c.B));
            if (image == null)
                return null;
            return new LinePointSymbol(image) { ImageSize = new System.Drawing.SizeF(symbolHeight, symbolHeight) };
        }

        /// <summary>
        /// The point's symbol in the given colour; views that cannot colour their symbols give null.
        /// </summary>
        protected virtual Image GetImage(IMeasCond measCond, ITonePoint tonePoint, Color color)
        {
            return null;
        }

        private static Point ToScreen(ITransformer transformer, ITonePoint point)
        {
            return transformer.ToScreen(new PointF(point.Freq1, point.Intensity1));
        }

        /// <summary>
        /// Near the line or a symbol of the curve.
        /// </summary>
        public override bool IsNearby(Point screenPoint, ITransformer transformer)
        {
            foreach (ITonePoint point in points)
            {
                Point p = ToScreen(transformer, point);
                if (Math.Abs(p.X - screenPoint.X) <= 5 && Math.Abs(p.Y - screenPoint.Y) <= 5)
                    return true;
            }
            return false;
        }
    }
}
