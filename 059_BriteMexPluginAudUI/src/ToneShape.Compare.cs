using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Compare mode of the tone view: the same measurement condition of other sessions, drawn as
    /// lines in their compare colours over the curve.
    /// </summary>
    public abstract partial class ToneShape
    {
        /// <summary>
        /// A curve of another session: its condition, compare colour, dash pattern (null = solid)
        /// and points.
        /// </summary>
        public sealed class TonePointCurve
        {
            private readonly List<ITonePoint> points = new List<ITonePoint>();

            public IMeasCond Meascond { get; set; }

            public Color Color { get; set; }

            public float[] DashPattern { get; set; }

            public List<ITonePoint> Points
            {
                get { return points; }
            }
        }

        private readonly List<TonePointCurve> compareCurves = new List<TonePointCurve>();

        /// <summary>
        /// The curves of the compared sessions with the same condition.
        /// </summary>
        public List<TonePointCurve> CompareCurves
        {
            get { return compareCurves; }
        }

        /// <summary>
        /// The compare colour of the session the curve belongs to; Transparent (or unset) when it
        /// is the current session, which keeps the symbol pens.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// The area between the curve and each compare curve is filled in the compare colour.
        /// </summary>
        public bool FillDiference { get; set; }

        /// <summary>
        /// The pen of the curve's line: the compare colour when one is set, else the symbol pen.
        /// </summary>
        private Pen GetLinePen(IMeasCond cond, ITonePoint point)
        {
            Pen pen = GetPen(cond, point);
            if (pen == null || Color.IsEmpty || Color.A == 0)
                return pen;
            return new Pen(Color, pen.Width);
        }

        /// <summary>
        /// The compare curves' lines (no-response points are not joined), and on the GDI path the
        /// filled difference to this curve.
        /// </summary>
        private void DrawCompareCurves<T>(T drawObject, ITransformer transformer)
        {
            foreach (TonePointCurve curve in compareCurves)
            {
                if (curve.Meascond == null || curve.Points.Count == 0)
                    continue;
                if (FillDiference)
                    FillDifference(drawObject as PaintEventArgs, transformer, curve);

                Pen symbolPen = GetPen(curve.Meascond, curve.Points[0]);
                using (Pen pen = new Pen(curve.Color, symbolPen != null ? symbolPen.Width : 1f))
                {
                    if (curve.DashPattern != null)
                        pen.DashPattern = curve.DashPattern;
                    Point? previous = null;
                    foreach (ITonePoint point in curve.Points)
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
                            if (transformer.ClipScreenLine(ref p1, ref p2))
                                DrawHelper.DrawLine(drawObject, pen, p1, p2);
                        }
                        previous = screenPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the polygon of this curve's points and the compare curve's points (back in
        /// reverse order), translucent in the compare colour.
        /// </summary>
        private void FillDifference(PaintEventArgs pe, ITransformer transformer, TonePointCurve curve)
        {
            if (pe == null || points.Count == 0)
                return;
            var polygon = new List<Point>();
            foreach (ITonePoint point in points)
            {
                if (point.Status != TPointStatus.NoResponse)
                    polygon.Add(ToScreen(transformer, point));
            }
            for (int i = curve.Points.Count - 1; i >= 0; i--)
            {
                if (curve.Points[i].Status != TPointStatus.NoResponse)
                    polygon.Add(ToScreen(transformer, curve.Points[i]));
            }
            if (polygon.Count < 3)
                return;
            using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(64, curve.Color)))
            {
                pe.Graphics.FillPolygon(brush, polygon.ToArray(), FillMode.Winding);
            }
        }
    }
}
