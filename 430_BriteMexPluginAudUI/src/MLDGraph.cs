/*
 * Draws MLD measurement points on a grid whose x axis is built from the points' frequencies and
 * whose y axis runs in tenths of a dB. Setting MLDPoints or the presented point fills the point
 * lists of the two MldPointsShape instances. UpdateColumns then rebuilds the sorted frequency
 * list, the x range, the aspect ratio and the x tick marks from both lists, and repaints. GetXPos
 * turns a frequency and a presentation mode into an x value from that same list, so drawing and
 * the mouse look-ups agree only while columns is current. The symbol size set through
 * SymbolHeightInYUnit is shared by drawing and hit testing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using D2D = Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The MLD graph: one column per measured frequency (and the frequency being presented), each
    /// split into one sub-column per presentation mode (S0N0, SpiN0, S0Npi); a point is drawn in
    /// its mode's sub-column at its signal level (Intensity1, tenths of a dB). Laid out as the
    /// ABLB graph.
    /// </summary>
    public class MLDGraph : FixedAspectGraph
    {
        /// <summary>
        /// Axis values are tenths of a dB: dividing by db10 gives dB for the tick labels, and
        /// multiplying a dB size by it gives axis units.
        /// </summary>
        private const int db10 = 10;
        /// <summary>
        /// The labelled grid, in tenths of a dB, runs from dBStartLevel -100 up to 1200, that is
        /// from -10 to 120 dB.
        /// </summary>
        private const int dBViewRange = 1300;
        private const int dBStartLevel = -100;
        /// <summary>
        /// One sub-column per presentation mode, so a column is 300 x units wide; GetXPos puts a
        /// point at the centre of its sub-column, 50, 150 or 250 from the column's left edge.
        /// </summary>
        private const int ModeCount = 3;
        private const float SubColumnWidth = 100;
        private const float ColumnWidth = SubColumnWidth * ModeCount;

        private readonly Pen penGray05 = new Pen(Color.Gray, 0.5f);
        private readonly Pen penLightGray05 = new Pen(Color.FromArgb(190, 190, 190), 0.5f);
        private readonly Pen penDotLightGray05 = new Pen(Color.FromArgb(190, 190, 190), 0.5f) { DashStyle = DashStyle.Dot };
        /// <summary>
        /// The distinct frequencies of the measured and presented points in ascending order; the
        /// index of a frequency in this list is its column.
        /// </summary>
        private readonly List<int> columns = new List<int>();
        private readonly MldPointsShape pointsShape;
        private readonly MldPointsShape stimulusShape;
        private MLDPointSortedList mldPoints = new MLDPointSortedList();
        /// <summary>
        /// The symbol size in dB; drawing and GetMLDPoint multiply it by db10 to get y-axis units.
        /// </summary>
        private float symbolHeightInYUnit = ShapeSettings.Default.SymbolSizeCombined;

        /// <summary>
        /// The default background of the audiogram graphs (428's GraphBackgroundColor setting, which
        /// is internal to 428).
        /// </summary>
        private static readonly Color GraphBackgroundColor = Color.White;

        public MLDGraph()
        {
            // The shapes must exist before SetupGraph, because its UpdateColumns returns early
            // while pointsShape is null and otherwise reads both shapes' point lists.
            pointsShape = new MldPointsShape(this, Color.Black);
            // Volatile makes GenericDraw skip the presented point while printing; the point stays
            // hidden until UpdateControls shows it.
            stimulusShape = new MldPointsShape(this, Color.Green) { Visible = false, Volatile = true };
            SetupGraph();
            Shapes.Add(pointsShape);
            Shapes.Add(stimulusShape);
        }

        /// <summary>
        /// The measured points; setting them rebuilds the columns.
        /// </summary>
        public MLDPointSortedList MLDPoints
        {
            get { return mldPoints; }
            set
            {
                // A null list is replaced by an empty one. The points are copied into pointsShape,
                // so later changes to the list object are not drawn until the property is set
                // again.
                mldPoints = value ?? new MLDPointSortedList();
                pointsShape.Points.Clear();
                foreach (MldPoint point in mldPoints.Values)
                    pointsShape.Points.Add(point);
                UpdateColumns();
            }
        }

        /// <summary>
        /// The symbol size from the view options' relative size in percent (150 = 1.5 times the
        /// combined-graph size), in dB.
        /// </summary>
        public void SymbolHeightInYUnit(int relativeSymbolSize)
        {
            // Dividing by 100f keeps fractions, so 75 gives 0.75 times SymbolSizeCombined rather
            // than a truncated value.
            symbolHeightInYUnit = ShapeSettings.Default.SymbolSizeCombined * relativeSymbolSize / 100f;
            Invalidate();
        }

        /// <summary>
        /// The presented point is marked while a controllable device is connected and nothing is
        /// entered manually (as on the ABLB graph).
        /// </summary>
        public void UpdateControls(IConfiguration config)
        {
            stimulusShape.Visible = config.RuntimeState.ConnectionState == ConnectionState.Connected
                && config.RuntimeState.DeviceCapabilities.CanBeControlled
                && !config.GeneralMeasurementSettings.ManualEntry;
            // Columns count the presented point whether or not its shape is visible; the call also
            // repaints through PerformExplicitPaint.
            UpdateColumns();
        }

        /// <summary>
        /// Moves the marker of the presented point when the device's MLD point changed.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            IMldPoint current = measSettings.MldPoint;
            // A missing or undefined point leaves the previous marker where it was.
            if (current == null || current.IsUndefined)
                return;
            // Only the latest presented point is kept, and its frequency may add a column.
            stimulusShape.Points.Clear();
            stimulusShape.Points.Add(current);
            UpdateColumns();
        }

        public void DrawBackGroundColor()
        {
            SetBackgroundColor(GraphBackgroundColor);
        }

        /// <summary>
        /// The point (symbol) under the location, or null.
        /// </summary>
        public MldPoint GetMLDPoint(Point location)
        {
            // Half the symbol height in axis units; a 4 dB symbol, for example, gives 20.
            float halfSymbol = symbolHeightInYUnit * db10 / 2;
            foreach (MldPoint point in mldPoints.Values)
            {
                Point p = ToScreen(new PointF(GetXPos(((IMldPoint)point).Freq1, ((IMldPoint)point).MldPresentationMode), ((IMldPoint)point).Intensity1));
                // The pixel size of half a symbol on the y axis is used in both directions, so the
                // hit area is a square like the drawn symbol. Rounding up keeps it at least one
                // pixel for any nonzero size.
                int halfPixels = (int)Math.Ceiling((double)Math.Abs(YAxis.ToScreen(0) - YAxis.ToScreen(halfSymbol)));
                // The first point in the list's order whose square contains the location is
                // returned, even if a later point lies closer.
                if (Math.Abs(p.X - location.X) <= halfPixels && Math.Abs(p.Y - location.Y) <= halfPixels)
                    return point;
            }
            return null;
        }

        /// <summary>
        /// The frequency of the column under the location; int.MinValue outside the columns.
        /// </summary>
        public int GetFrequency(Point location)
        {
            if (location.X < ScreenBounds.Left || location.X >= ScreenBounds.Right || columns.Count == 0)
                return int.MinValue;
            // Columns are taken as equal slices of ScreenBounds. With Left 50, Right 650 and two
            // columns, each column is 300 px, and X 400 gives index (400 - 50) / 300 = 1.
            float columnWidth = (ScreenBounds.Right - (float)ScreenBounds.Left) / columns.Count;
            int colIdx = (int)((location.X - ScreenBounds.Left) / columnWidth);
            // The check keeps float rounding from indexing past the end of the list.
            return colIdx < columns.Count ? columns[colIdx] : int.MinValue;
        }

        public bool FrequencyContainsPoints(int freq)
        {
            // Only measured points are searched; the presented point is not.
            foreach (MldPoint point in mldPoints.Values)
            {
                if (((IMldPoint)point).Freq1 == freq)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The point of the column under the location nearest to it on screen, or null when the
        /// column has none.
        /// </summary>
        public MldPoint GetNearestMldPoint(Point location)
        {
            // Outside the columns this is int.MinValue, and only points whose Freq1 equals the
            // result are weighed.
            int freq = GetFrequency(location);
            MldPoint nearest = null;
            double bestDistance = double.MaxValue;
            foreach (MldPoint point in mldPoints.Values)
            {
                IMldPoint p = point;
                if (p.Freq1 != freq)
                    continue;
                Point s = ToScreen(new PointF(GetXPos(p.Freq1, p.MldPresentationMode), p.Intensity1));
                double distance = Math.Sqrt(Math.Pow(s.X - location.X, 2) + Math.Pow(s.Y - location.Y, 2));
                // Distance is in screen pixels; on a tie the earlier point is kept.
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    nearest = point;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The centre of the mode's sub-column of the frequency's column: from the left S0N0 or the
        /// first signal, SpiN0 or the second signal, S0Npi or both at once; other modes in the first.
        /// </summary>
        private float GetXPos(int freq, MldPresentationMode mode)
        {
            int subCol;
            switch (mode)
            {
                case MldPresentationMode.SpiN0:
                case MldPresentationMode.A2M:
                    subCol = 1;
                    break;
                case MldPresentationMode.S0Npi:
                case MldPresentationMode.A12M:
                    subCol = 2;
                    break;
                default:
                    subCol = 0;
                    break;
            }
            // Example: with columns 500 and 1000 Hz, frequency 1000 in SpiN0 gives 1 * 300 + 1.5 *
            // 100 = 450. A frequency not in columns makes IndexOf return -1 and so gives a
            // negative x.
            return columns.IndexOf(freq) * ColumnWidth + (subCol + 0.5f) * SubColumnWidth;
        }

        private void SetupGraph()
        {
            // The control's own back colour is kept in the graph's BackColor before the control is
            // made transparent; swapping these lines would store Transparent.
            BackColor = ((Control)this).BackColor;
            ExplicitPaint = true;
            ((Control)this).BackColor = Color.Transparent;
            XAxis.Color = SystemColors.ControlText;
            XAxis.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            XAxis.Inverse = false;
            XAxis.Logarithmic = false;
            XAxis.Minimum = 0;
            XAxis.Unit = "";
            YAxis.Color = SystemColors.ControlText;
            YAxis.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            YAxis.Inverse = false;
            // The axis reaches 30 units (3 dB) past each end of the grid, from -130 to 1230;
            // UpdateColumns derives the aspect ratio from this span of 1360.
            YAxis.Maximum = dBStartLevel + dBViewRange + 30;
            YAxis.Minimum = dBStartLevel - 30;
            YAxis.Unit = "dB HL";
            SetYTickMarks();
            UpdateColumns();
        }

        private void SetYTickMarks()
        {
            YAxis.TickMarks.Clear();
            var tickMarks = new List<TickMark>();
            // A tick every 5 dB, 27 in all from -100 to 1200.
            for (int level = dBStartLevel; level <= dBStartLevel + dBViewRange; level += 50)
            {
                TickMark tick;
                // Whole 10 dB steps get a solid line and a label in dB (300 is labelled 30), with
                // a darker line at 0 dB; the 5 dB steps between them are dotted and unlabelled.
                if (level % 100 == 0)
                {
                    tick = new TickMark(level, (level / db10).ToString());
                    tick.Pen = level == 0 ? penGray05 : penLightGray05;
                }
                else
                {
                    tick = new TickMark(level, "");
                    tick.Pen = penDotLightGray05;
                }
                tick.Volatile = false;
                tickMarks.Add(tick);
            }
            YAxis.TickMarks.AddRange(tickMarks.ToArray());
        }

        /// <summary>
        /// The sorted frequencies of the points and of the presented point; one empty column when
        /// there are none.
        /// </summary>
        private void UpdateColumns()
        {
            // Returns early for calls made before the constructor has created the shapes.
            if (pointsShape == null)
                return;
            columns.Clear();
            foreach (IMldPoint point in pointsShape.Points)
            {
                if (!columns.Contains(point.Freq1))
                    columns.Add(point.Freq1);
            }
            foreach (IMldPoint point in stimulusShape.Points)
            {
                if (!columns.Contains(point.Freq1))
                    columns.Add(point.Freq1);
            }
            // Sorting makes the columns run left to right by rising frequency, whatever order the
            // points arrived in.
            columns.Sort();
            // With no points, one empty column is still laid out so the x axis keeps a nonzero
            // width.
            int columnsCount = columns.Count == 0 ? 1 : columns.Count;
            XAxis.Maximum = ColumnWidth * columnsCount;
            // Example: a y span of 1360 over two columns (600) gives 1360 / 600 / 2 ≈ 1.13, so the
            // aspect ratio follows the number of columns.
            AspectRatio = (float)(((YAxis.Maximum - YAxis.Minimum) / XAxis.Maximum) / 2);

            XAxis.TickMarks.Clear();
            // A solid tick at 0 closes the left edge; each column then adds ticks at 100, 200 and
            // 300 past its start.
            var tickMarks = new List<TickMark> { new TickMark(0.0f) { Pen = penGray05 } };
            for (int colIndex = 0; colIndex < columnsCount; ++colIndex)
            {
                for (int subColIndex = 0; subColIndex < ModeCount; ++subColIndex)
                {
                    // The frequency label sits on the second tick of each column, at x 200 for the
                    // first; the empty fallback column gets no label.
                    string text = subColIndex == 1 && colIndex < columns.Count ? columns[colIndex] + StringResource.Hz : "";
                    var tick = new TickMark(colIndex * ColumnWidth + (subColIndex + 1) * SubColumnWidth, text);
                    // The last tick of a column is its solid right border; the ticks between modes
                    // are dotted.
                    tick.Pen = subColIndex == ModeCount - 1 ? penLightGray05 : penDotLightGray05;
                    tickMarks.Add(tick);
                }
            }
            XAxis.TickMarks.AddRange(tickMarks.ToArray());
            PerformExplicitPaint();
        }

        private void SetBackgroundColor(Color color)
        {
            RectangleF graphBounds = new RectangleF(
                XAxis.ToScreen(XAxis.Minimum),
                YAxis.ToScreen(YAxis.Minimum),
                XAxis.ToScreen(XAxis.Maximum) - XAxis.ToScreen(XAxis.Minimum),
                YAxis.ToScreen(YAxis.Maximum) - YAxis.ToScreen(YAxis.Minimum));
            // LinearGradientBrush rejects a rectangle without area, so a brush is made only when
            // both extents are positive; otherwise the previous brush stays.
            if (graphBounds.Width > 0.0f && graphBounds.Height > 0.0f)
            {
                BackgroundBrush = new LinearGradientBrush(graphBounds, Color.White,
                    PrintInProgress ? Color.White : color, LinearGradientMode.Vertical);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The screen rectangle of the axes changes with the control's size, so the gradient is
            // rebuilt on every resize.
            SetBackgroundColor(GraphBackgroundColor);
        }

        /// <summary>
        /// MLD points drawn as squares of the symbol size with the mode's name beside them.
        /// </summary>
        private sealed class MldPointsShape : Shape
        {
            private static readonly Font labelFont = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular);
            private readonly MLDGraph graph;
            private readonly Color color;

            public MldPointsShape(MLDGraph graph, Color color)
            {
                this.graph = graph;
                this.color = color;
                Visible = true;
            }

            /// <summary>
            /// Filled by MLDGraph; UpdateColumns also reads this list to build the columns.
            /// </summary>
            public readonly List<IMldPoint> Points = new List<IMldPoint>();

            public bool Visible { get; set; }

            public override void Draw(PaintEventArgs pe, ITransformer transformer)
            {
                GenericDraw(pe, transformer);
            }

            public override void Draw(D2D.BitmapRenderTarget renderTarget, ITransformer transformer)
            {
                GenericDraw(renderTarget, transformer);
            }

            /// <summary>
            /// One body serves both the GDI+ and the Direct2D overloads by handing drawObject to
            /// DrawHelper.
            /// </summary>
            private void GenericDraw<T>(T drawObject, ITransformer transformer)
            {
                if (!Visible || (Volatile && transformer.PrintInProgress))
                    return;
                // The square's pixel size comes from the symbol height in axis units, with a floor
                // of 4 px.
                int size = (int)Math.Max(4, Math.Abs(transformer.ToScreen(new PointF(0, 0)).Y
                    - transformer.ToScreen(new PointF(0, graph.symbolHeightInYUnit * db10)).Y));
                using (var pen = new Pen(color, 1.5f))
                {
                    foreach (IMldPoint point in Points)
                    {
                        Point p = transformer.ToScreen(new PointF(graph.GetXPos(point.Freq1, point.MldPresentationMode), point.Intensity1));
                        // Points whose screen position lies outside ScreenBounds are not drawn.
                        if (!transformer.ScreenBounds.Contains(p))
                            continue;
                        DrawHelper.DrawRectangle(drawObject, pen, new Rectangle(p.X - size / 2, p.Y - size / 2, size, size));
                        // The mode name goes under the square, starting at its left edge.
                        DrawHelper.DrawString(drawObject, point.MldPresentationMode.ToString(), labelFont, color, new Point(p.X - size / 2, p.Y + size / 2));
                    }
                }
            }

            public override bool IsNearby(Point screenPoint, ITransformer transformer)
            {
                // The shape never reports a hit; points under the mouse are found instead through
                // GetMLDPoint and GetNearestMldPoint.
                return false;
            }
        }
    }
}
