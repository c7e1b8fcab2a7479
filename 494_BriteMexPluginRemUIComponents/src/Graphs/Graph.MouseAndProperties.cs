/*
 * Drives the Graph control's interactive and configurable parts. Mouse handlers turn pixel
 * positions into graph units with the axis ToGraph methods, move the line shapes held in
 * _coordinateCross, insert or remove them in _layers by their CoordShapesLayer ids, and then
 * repaint. A right-button press stores a start point and sets mouseDown, which makes later moves
 * show a difference readout. Most setters wrap their changes in SuspendRedraw and ResumeRedraw and
 * push settings down to every curve, overlay or label layer. The nested CompressionRatio curve
 * builds text shapes from measured record entries, both for the live measurement and for each
 * enabled recorded item.
 */
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.BaseGraph;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using static BriteMex.Plugin.Rem.Types;
using vsmGraphType = BriteMex.Plugin.Shared.Vsm.Types.GraphType;
using RemView = BriteMex.Plugin.Rem.Data.Configuration.RemView;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    /// <summary>
    /// Summary description for Graph.
    /// </summary>
    public partial class Graph : MeasureFormControl, IPrintable
    {
        /// <summary>
        /// Public static and writable, so both bounds are shared by every Graph instance. MouseMove
        /// only shows the cross inside this range, and Max_Hz also sets how far right the
        /// horizontal cross line reaches.
        /// </summary>
        public static int Min_Hz = 125;
        public static int Max_Hz = 10000;

        /// <summary>
        /// Cached tick marks shared by all Graph instances. The array is built by the first
        /// SetHorizontalTickMarks call, and later calls reuse the same TickMark objects.
        /// </summary>
        private static TickMark[] horizontalTickMark_ = null;

        /// <summary>
        /// Builds the shared tick array once, then adds it to this instance's X axis on every call.
        /// HorizontalTickMarkCount must be a constant equal to the twelve listed entries, because
        /// C# requires that for a sized array initializer.
        /// </summary>
        private void SetHorizontalTickMarks()
        {
            if (horizontalTickMark_ == null)
            {
                horizontalTickMark_ = new TickMark[HorizontalTickMarkCount]
                                          {
                                              new TickMark(125, "125"),
                                              new TickMark(250, "250"),
                                              new TickMark(500, "500"),
                                              new TickMark(750, null),
                                              new TickMark(1000, "1k"),
                                              new TickMark(1500, null),
                                              new TickMark(2000, "2k"),
                                              new TickMark(3000, null),
                                              new TickMark(4000, "4k"),
                                              new TickMark(6000, null),
                                              new TickMark(8000, "8k"),
                                              new TickMark(10000, null),
                                          };
                // Walks from the last index down to 0. Marks created with null text become
                // unlabeled dashed grid lines: they get dashedGridPen and empty text. Every mark
                // gets Volatile set to false. The do-while loop assumes the count is at least one.
                int i = HorizontalTickMarkCount;
                do
                {
                    --i;
                    if (horizontalTickMark_[i].Text == null)
                    {
                        // The pen comes from whichever instance built the cache first, and it then
                        // stays on the shared marks for all instances.
                        horizontalTickMark_[i].Pen = dashedGridPen;
                        horizontalTickMark_[i].Text = "";
                    }
                    horizontalTickMark_[i].Volatile = false;
                } while (i > 0);
            }
            // Each graph's axis receives the same TickMark objects, not copies of them.
            _baseGraph.XAxis.TickMarks.AddRange(horizontalTickMark_);
        }
        
        private void VisibleChanged(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// Hides the coordinate cross by removing all five cross layers: both live lines, both
        /// origin lines and the label. It does nothing when the cross is already hidden. MouseMove
        /// also calls it when the pointer leaves the plotted range, passing its own arguments
        /// through.
        /// </summary>
        private void baseGraph_MouseLeave(object garbage, EventArgs e)
        {
            if (_coordinateCross.visible)
            {
                _coordinateCross.visible = false;
                _layers.Remove((uint)CoordShapesLayer.VerticalLine);
                _layers.Remove((uint)CoordShapesLayer.HorizontalLine);
                _layers.Remove((uint)CoordShapesLayer.VerticalLineOrigin);
                _layers.Remove((uint)CoordShapesLayer.HorizontalLineOrigin);
                _layers.Remove((uint)CoordShapesLayer.CoordinatesLabel);
                // Repaints only when this control is visible. MouseMove checks the inner graph's
                // visibility instead.
                if (Visible == true)
                {
                    _baseGraph.PerformExplicitPaint();
                }               
            }
		}

        /// <summary>
        /// Shows the cross only when the pointer maps inside Min_Hz..Max_Hz and _minY.._maxY.
        /// Outside that range it falls through to the teardown at the end of the method. While the
        /// right button is held, the label shows the offset from the press point instead of the
        /// absolute position.
        /// </summary>
        private void baseGraph_MouseMove(object garbage, MouseEventArgs e)
        {
            float x;
            float y;

            PointF tmpPoint = new PointF();
            string diffLabel = string.Empty;

            x = _baseGraph.XAxis.ToGraph(e.X);
            if ((x >= Min_Hz) && (x <= Max_Hz))
            {
                y = _baseGraph.YAxis.ToGraph(e.Y);
                if ((y >= _minY) && (y <= _maxY))
                {
                    tmpPoint.X = x;
                    // The vertical line spans -10000..10000 in Y units, far past any plotted
                    // range, so it crosses the whole plot area.
                    tmpPoint.Y = 10000f;
                    _coordinateCross.verticalLine.Points[0] = tmpPoint;
                    tmpPoint.Y = -10000f;
                    _coordinateCross.verticalLine.Points[1] = tmpPoint;

                    // The origin lines copy the live lines only while no drag is active. During a
                    // right drag they stay at the last position before the press and mark the
                    // start of the difference.
                    if (!mouseDown)
                    {
                        _coordinateCross.verticalLineOrigin.Points[0] = _coordinateCross.verticalLine.Points[0];
                    }
                    if (!mouseDown)
                    {
                        _coordinateCross.verticalLineOrigin.Points[1] = _coordinateCross.verticalLine.Points[1];
                    }

                    tmpPoint.Y = y;
                    // The horizontal line runs from 1 Hz to Max_Hz + 5000, which is 15000 with the
                    // default bounds, so it overreaches both edges of the frequency range.
                    tmpPoint.X = Max_Hz + 5000;
                    _coordinateCross.horizontalLine.Points[0] = tmpPoint;
                    tmpPoint.X = 1f;
                    _coordinateCross.horizontalLine.Points[1] = tmpPoint;

                    if (!mouseDown)
                    {
                        _coordinateCross.horizontalLineOrigin.Points[0] = _coordinateCross.horizontalLine.Points[0];
                    }
                    if (!mouseDown)
                    {
                        _coordinateCross.horizontalLineOrigin.Points[1] = _coordinateCross.horizontalLine.Points[1];
                    }

                    if (mouseDown)
                    {
                        // Turns x and y into offsets from the right-click point. For example,
                        // pressing at 1000 Hz and moving to 2500 Hz gives x = 1500.
                        x = _baseGraph.XAxis.ToGraph(e.X) - diffStartFrequency;
                        y = _baseGraph.YAxis.ToGraph(e.Y) - diffStartLevel;
                        _labelShapes.Coordinates.ForeColor = Color.Red;
                        diffLabel = StringResource.strDifference;
                        // After SetCrossPen, all four lines share one Pen object, so setting Solid
                        // here also changes how the live lines are drawn.
                        _coordinateCross.verticalLineOrigin.Pen.DashStyle = DashStyle.Solid;
                        _layers.Insert((uint)CoordShapesLayer.VerticalLineOrigin, _coordinateCross.verticalLineOrigin);
                        _coordinateCross.horizontalLineOrigin.Pen.DashStyle = DashStyle.Solid;
                        _layers.Insert((uint)CoordShapesLayer.HorizontalLineOrigin, _coordinateCross.horizontalLineOrigin);
                    }
                    else
                    {
                        // Restores the dash style remembered by SetCrossPen and removes the origin
                        // lines, so the frozen reference disappears once the drag ends.
                        _coordinateCross.verticalLine.Pen.DashStyle = defaultPenDashStyle;
                        _coordinateCross.horizontalLine.Pen.DashStyle = defaultPenDashStyle;
                        _coordinateCross.verticalLineOrigin.Pen.DashStyle = defaultPenDashStyle;
                        _coordinateCross.horizontalLineOrigin.Pen.DashStyle = defaultPenDashStyle;
                        _layers.Remove((uint)CoordShapesLayer.VerticalLineOrigin);
                        _layers.Remove((uint)CoordShapesLayer.HorizontalLineOrigin);

                        _labelShapes.Coordinates.ForeColor = Color.Black;
                        diffLabel = string.Empty;
                    }

                    // The frequency is cut to whole Hz by the int cast. The level is divided by 10
                    // and rounded with Math.Round's default half-to-even rule: 455 becomes 46, and
                    // 445 becomes 44.
                    _labelShapes.Coordinates.Text = string.Format("{0:D} Hz, {1:D} dB {2}", (int)x, (int)Math.Round((double)y / 10), diffLabel);

                    // On the first move inside the range, this sets the cross cursor and inserts
                    // the live lines and the label. Later moves only update the points and text of
                    // these shapes.
                    if (!_coordinateCross.visible)
                    {
                        _baseGraph.Cursor = Cursors.Cross;
                        _layers.Insert((uint)CoordShapesLayer.VerticalLine, _coordinateCross.verticalLine);
                        _layers.Insert((uint)CoordShapesLayer.HorizontalLine, _coordinateCross.horizontalLine);
                        _layers.Insert((uint)CoordShapesLayer.CoordinatesLabel, _labelShapes.Coordinates);
                        _coordinateCross.visible = true;
                    }
                    if (_baseGraph.Visible == true)
                    {
                        _baseGraph.PerformExplicitPaint();
                    }
                    return;
                }
            }
            
            // Leaving the valid range resets the cursor and reuses the MouseLeave teardown, which
            // removes every cross layer.
            if (_coordinateCross.visible)
            {
                _baseGraph.Cursor = Cursors.Default;
                baseGraph_MouseLeave(garbage, e);
            }
        }

        /// <summary>
        /// Passes a double click on the inner graph to DoubleClick subscribers, if there are any,
        /// using the inner graph as the sender.
        /// </summary>
        private void baseGraph_DoubleClick(object sender, EventArgs e)
        {
            if (DoubleClick != null)
            {
                DoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Only the right button ends difference mode. Other buttons leave mouseDown unchanged.
        /// </summary>
        private void baseGraph_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                mouseDown = false;
            }
        }

        /// <summary>
        /// Stores the press point in graph units as the reference that MouseMove subtracts while
        /// mouseDown is true. Left and middle presses do nothing.
        /// </summary>
        private void baseGraph_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                diffStartLevel = _baseGraph.YAxis.ToGraph(e.Y);
                diffStartFrequency = _baseGraph.XAxis.ToGraph(e.X);
                mouseDown = true;
            }
        }

		/// <summary>
		/// Keeps the overlays in step with the inner graph's size.
		/// </summary>
		private void baseGraph_Resize(object sender, EventArgs e)
		{
			ResizeOverlays();
		}

        /// <summary>
        /// Uses one pen for both border pairs. The finally block makes sure redraw resumes even if
        /// an assignment throws.
        /// </summary>
        public void SetFramePen(Pen framePen)
        {
            SuspendRedraw();
            try {
                _baseGraph.BottomLeftBorderPen = framePen;
                _baseGraph.TopRightBorderPen = framePen;
            } finally {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Gives the same Pen instance to all four cross lines. It remembers the pen's DashStyle as
        /// the default that MouseMove restores whenever no drag is active.
        /// </summary>
        public void SetCrossPen(Pen crossPen)
        {
            SuspendRedraw();
            try {
                _coordinateCross.horizontalLine.Pen = crossPen;
                _coordinateCross.verticalLine.Pen = crossPen;
                _coordinateCross.horizontalLineOrigin.Pen = crossPen;
                _coordinateCross.verticalLineOrigin.Pen = crossPen;
                defaultPenDashStyle = crossPen.DashStyle;
            } finally {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Always removes the fitting-type label first, so the label can only come back through the
        /// insert below. It is shown only when open-REM calibration is on and the modality is not
        /// Telecoil, Phone or REUG_AO. With Telecoil, for example, the graph ends up with no
        /// fitting-type label.
        /// </summary>
        public void UpdateFittingTypeLabel(TestModality testModality)
        {
            SuspendRedraw();
            try {
                _layers.Remove((uint)InfoShapesLayer.FittingType);
                if (fittingDetails.UseOpenRemCalibration && (testModality != TestModality.Telecoil) && (testModality != TestModality.Phone) && (testModality != TestModality.REUG_AO))
                {
                    // OpenREM mode shows the OpenREM label. Every other fitting mode shows the
                    // StoredEQ label.
                    if (fittingDetails.FittingMode == FittingMode.OpenRem)
                        _layers.Insert((uint)InfoShapesLayer.FittingType, _labelShapes.OpenREM);
                    else
                        _layers.Insert((uint)InfoShapesLayer.FittingType, _labelShapes.StoredEQ);
                }
            } finally {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Write-only switch: true inserts the NoREUG label at its own layer id, and false removes
        /// it. The ShowNoRecd and ShowNoHTL setters below follow the same pattern for their own
        /// labels.
        /// </summary>
        public bool ShowNoReug
        {
            set
            {
                SuspendRedraw();
                try {
                    if (value)
                    {
                        _layers.Insert((uint)InfoShapesLayer.NoREUG, _labelShapes.NoREUG);
                    }
                    else
                    {
                        _layers.Remove((uint)InfoShapesLayer.NoREUG);
                    }
                } finally {
                    ResumeRedraw();
                }
            }
        }

        public bool ShowNoRecd
        {
            set
            {
                SuspendRedraw();
                try {
                    if (value)
                    {
                        _layers.Insert((uint)InfoShapesLayer.NoRECD, _labelShapes.NoRECD);
                    }
                    else
                    {
                        _layers.Remove((uint)InfoShapesLayer.NoRECD);
                    }
                } finally {
                    ResumeRedraw();
                }
            }
        }

        public bool ShowNoHTL
        {
            set
            {
                SuspendRedraw();
                try {
                    if (value)
                    {
                        _layers.Insert((uint)InfoShapesLayer.NoAudiogram, _labelShapes.NoAudiogram);
                    }
                    else
                    {
                        _layers.Remove((uint)InfoShapesLayer.NoAudiogram);
                    }
                } finally {
                    ResumeRedraw();
                }
            }
        }

        public Ear MonoProbeEar { get; set; }

        /// <summary>
        /// MonoProbeEar is read only at the moment this is set. Any ear other than Left gets the
        /// right-side label, and changing MonoProbeEar later has no effect until this property is
        /// set again.
        /// </summary>
        public bool ShowMonoProbeText
        {
            set
            {
                SuspendRedraw();
                try {
                    if (value)
                    {
                        if (MonoProbeEar == Ear.Left)
                        {
                            _layers.Insert((uint)InfoShapesLayer.MonoProbeText, _labelShapes.MonoProbeLeft);
                        }
                        else
                        {
                            _layers.Insert((uint)InfoShapesLayer.MonoProbeText, _labelShapes.MonoProbeRight);
                        }
                    }
                    else
                    {
                        _layers.Remove((uint)InfoShapesLayer.MonoProbeText);
                    }
                } finally {
                    ResumeRedraw();
                }
            }
        }

        public int MinY { get { return _minY; } }
        public int MaxY { get { return _maxY; } }

        /// <summary>
        /// The setter walks every GraphCurveType value and pushes the correction to each curve that
        /// exists and is not null. Curves added after the set do not receive it from here.
        /// </summary>
        public int BroadbandCorrection_cB
        {
            get { return broadbandCorrection_cB; }
            set
            {
                Curve curve;
                
                foreach (GraphCurveType type in System.Enum.GetValues(typeof(GraphCurveType)))
                {
                    if (_curves.ContainsKey(type))
                    {
                        curve = _curves[type];
                        if (curve != null)
                        {
                            curve.BroadbandCorrection = value;
                        }
                    }
                }
                broadbandCorrection_cB = value;
            }
        }

        public bool DeltaView
        {
            get { return deltaView; }
            set { deltaView = value; }
        }

        /// <summary>
        /// Mirrors the color onto the inner graph, so the control and its plot area stay the same
        /// color.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                _baseGraph.BackColor = value;
            }
        }

        public Brush BackgroundBrush
        {
            get { return _baseGraph.BackgroundBrush; }
            set { _baseGraph.BackgroundBrush = value; }
        }

        /// <summary>
        /// SideLabel maps to the inner graph's top-right text, and SideColor maps to its title
        /// color.
        /// </summary>
        public string SideLabel
        {
            get { return _baseGraph.TopRightText; }
            set { _baseGraph.TopRightText = value; }
        }

        public Color SideColor
        {
            get { return _baseGraph.TitleColor; }
            set { _baseGraph.TitleColor = value; }
        }

        public Padding Margin { get { return _baseGraph.Margin; } }
        public Axis XAxis { get { return _baseGraph.XAxis; } }
        public Axis YAxis { get { return _baseGraph.YAxis; } }

        public Ear Ear
        {
            get { return _ear; }
            set { _ear = value; }
        }

        public bool Miniature
        {
            get { return _miniature; }
            set { _miniature = value; }
        }

        /// <summary>
        /// Passes the new settings to every curve, every overlay curve and every overlay in one
        /// suspended redraw. A null value in any of those dictionaries would throw partway through,
        /// although the finally block still resumes redraw.
        /// </summary>
        public ICommonView ViewSettings
        {
            get { return viewSettings; }
            set
            {
                SuspendRedraw();
                try {
                    viewSettings = value;
                    foreach (KeyValuePair<GraphCurveType, Curve> pair in _curves)
                    {
                        pair.Value.ViewSettings = viewSettings;
                    }
                    foreach (KeyValuePair<Types.Overlays, Curve> pair in _overlays.Curve)
                    {
                        pair.Value.ViewSettings = viewSettings;
                    }
                    foreach (KeyValuePair<Types.Overlays, IOverlay> pair in _overlays.Overlay)
                    {
                        pair.Value.ViewSettings = viewSettings;
                    }
                } finally {
                    ResumeRedraw();
                }
            }
        }

        /// <summary>
        /// The getter returns the key of the first visible curve in dictionary enumeration order,
        /// or null when none is visible. The setter shows the matching curve and hides all others.
        /// Setting null matches no key, so every curve is hidden.
        /// </summary>
        public GraphCurveType? GraphCurveType
        {
            get
            {
                foreach (KeyValuePair<GraphCurveType, Curve> pair in _curves)
                {
                    if (pair.Value.IsVisible == true)
                    {
                        return pair.Key;
                    }
                }
                return null;
            }
            set
            {
                SuspendRedraw();
                try {
                    foreach (KeyValuePair<GraphCurveType, Curve> pair in _curves)
                    {
                        if (pair.Key == value)
                        {
                            pair.Value.Show();
                        }
                        else
                        {
                            pair.Value.Hide();
                        }
                    }
                } finally {
                    ResumeRedraw();
                }
            }
        }

        public FittingMode FittingMode
        {
            get { return _fittingMode; }
            set { _fittingMode = value; }
        }

        public string DebugString { get; private set; }

        /// <summary>
        /// Copies the shapes out, sorts them by layer id, then clears the collection and refills it
        /// in that order. List.Sort is not stable, so shapes with equal ids, or with no tag, may
        /// change their relative order.
        /// </summary>
        internal static void UpdateBasegraphLayerOrder(ShapeCollection shapeCollection)
        {
            List<BriteMex.BaseGraph.Shape> shapes = new List<BriteMex.BaseGraph.Shape>();
            foreach (BriteMex.BaseGraph.Shape shape in shapeCollection)
            {
                shapes.Add(shape);
            }
            shapes.Sort(CompareShapesByLayerId);
            shapeCollection.Clear();
            shapeCollection.AddRange(shapes);
        }

        /// <summary>
        /// Ascending comparison by ShapeTag.LayerId. Null shapes sort after all others, and shapes
        /// whose Tag is not a ShapeTag sort after tagged ones. For example, ids 300 and 50 return a
        /// positive value, so the shape with id 50 comes first.
        /// </summary>
        internal static int CompareShapesByLayerId(BriteMex.BaseGraph.Shape x, BriteMex.BaseGraph.Shape y)
        {
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return 0;
            }
            if (ReferenceEquals(y, null))
            {
                return -1;
            }
            if (ReferenceEquals(x, null))
            {
                return 1;
            }

            ShapeTag xTag = x.Tag as ShapeTag;
            ShapeTag yTag = y.Tag as ShapeTag;
            if (xTag == null && yTag == null)
            {
                return 0;
            }
            if (yTag == null)
            {
                return -1;
            }
            if (xTag == null)
            {
                return 1;
            }
            return Comparer<uint>.Default.Compare(xTag.LayerId, yTag.LayerId);
        }

        /// <summary>
        /// Negates the ascending comparison. This puts the highest layer ids first, and also puts
        /// null and untagged shapes first.
        /// </summary>
        internal static int CompareShapesReverseByLayerId(BriteMex.BaseGraph.Shape x, BriteMex.BaseGraph.Shape y)
        {
            return -CompareShapesByLayerId(x, y);
        }

        internal partial class CompressionRatio : Curve
        {
            const int INITIAL_PEN_WIDTH = 3;
            BriteMex.Modules.FftCurve.Interface.Curve compressionRatioCurve;
            SpeechLetters tmpsymbols;

            Pen pen;
            Font font = new Font("Microsoft Sans Serif", 7.25f, FontStyle.Bold);
            TextShape liveTextShape;
            uint liveLayerOffset = 550;
            uint recordedLayerOffset = 50;

            RemView remViewSettings;
            Color color;
            TestType testType;
            int lastCurveId = Int32.MinValue;

            /// <summary>
            /// Stores the test type and the REM view, then calls InitializeLive so the live shape
            /// is ready before the first update.
            /// </summary>
            public CompressionRatio(Graph parent, CurveShapeType shapeType, TestType testType, RemView remViewSettings, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, viewSettings, broadbandCorrection, "No debug string")
            {
                this.testType = testType;
                this.remViewSettings = remViewSettings;
                InitializeLive();
            }

            /// <summary>
            /// Prepares the live shape for the given item set, then builds it from the REUG record
            /// entry fetched with index 0. Any exception is caught and dropped, so a missing or
            /// incomplete entry just leaves no live text instead of stopping the update.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                InitializeLive(itemSet);
                try
                {
                    RecordEntry regularREUGRecordEntry = GetRecordEntry(record[TestType.REUG], 0);
                    if (regularREUGRecordEntry != null)
                    {
                        CreateAndUpdateCRShapes(_activeShape, regularREUGRecordEntry);
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Removes the live shape, clears the recorded shapes and resets the minimum and
            /// maximum before rebuilding. Each enabled item gets its recorded shape with the item's
            /// checked state, and is filled from the entry that matches its test type and ID.
            /// Exceptions are caught per item, so one bad entry does not stop the others, and
            /// ShowRecordedShapes runs at the end in every case.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }
                ClearRecordedShapes();
                ResetMinimumMaximum();
                foreach (KeyValuePair<int, Item> entry in itemSet.Items)
                {
                    Item item = entry.Value;
                    if (item.IsEnabled())
                    {
                        uint offsetLayerIdForCompressionRatioShape = item.LayerId + recordedLayerOffset;
                        Shape compressionRatioShape = GetRecordedShape(entry.Key, item);
                        try
                        {
                            compressionRatioShape.Checked = item.IsChecked;
                            RecordEntry mRecordEntry = GetRecordEntry(record[item.TestType], item.ID);
                            if (mRecordEntry != null)
                            {
                                CreateAndUpdateCRShapes(compressionRatioShape, mRecordEntry);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                ShowRecordedShapes();
            }

            /// <summary>
            /// Collects four RECD-related curves and the test input and output curves, then passes
            /// them to CalculateAndSetCompressionRatioLetters. The shape is updated and inserted
            /// only if, after that call, the compressionRatioCurve field is not empty and
            /// tmpsymbols is not null.
            /// </summary>
            private void CreateAndUpdateCRShapes(Shape shape, RecordEntry recordEntry)
            {
                BriteMex.Modules.FftCurve.Interface.Curve TestInputLevelCurve = null;
                BriteMex.Modules.FftCurve.Interface.Curve OutputLevelCurve = null;

                BriteMex.Modules.FftCurve.Interface.Curve InputLevelCurveHLForCR = new BriteMex.Modules.FftCurve.Interface.Curve(CurveTypes.Resolution._20_Avg);
                BriteMex.Modules.FftCurve.Interface.Curve InputLevelCurveSPLForCR = new BriteMex.Modules.FftCurve.Interface.Curve(CurveTypes.Resolution._20_Avg);
                BriteMex.Modules.FftCurve.Interface.Curve InputLevelCurveRECDHLForCR = new BriteMex.Modules.FftCurve.Interface.Curve(CurveTypes.Resolution._20_Avg);
                BriteMex.Modules.FftCurve.Interface.Curve InputLevelCurveRECDSPLForCR = new BriteMex.Modules.FftCurve.Interface.Curve(CurveTypes.Resolution._20_Avg);
                Dictionary<StorageCurveType, BriteMex.Modules.FftCurve.Interface.Curve> recordEntryCurves = null;
                // The path depends on the resolution of the stored InputLevelRECD curve. When it
                // is _161_Avg, all four RECD curves are converted into the fresh _20_Avg curves
                // created above. Otherwise those fresh curves are replaced by the stored ones.
                if (recordEntry.Measurement[StorageCurveType.InputLevelRECD].Resolution.Equals(CurveTypes.Resolution._161_Avg))
                {
                    CurveHelpers.Convert161To21ResolutionReference(recordEntry.Measurement[StorageCurveType.InputLevelRECD].cB.FftPoints, InputLevelCurveHLForCR.cB.FftPoints);
                    CurveHelpers.Convert161To21ResolutionReference(recordEntry.Measurement[StorageCurveType.WidebandInputLevelRECD].cB.FftPoints, InputLevelCurveSPLForCR.cB.FftPoints);
                    CurveHelpers.Convert161To21ResolutionReference(recordEntry.Measurement[StorageCurveType.RECD].cB.FftPoints, InputLevelCurveRECDHLForCR.cB.FftPoints);
                    CurveHelpers.Convert161To21ResolutionReference(recordEntry.Measurement[StorageCurveType.WidebandRECD].cB.FftPoints, InputLevelCurveRECDSPLForCR.cB.FftPoints);

                    // Both curves are first brought to the current view-mode scale for the
                    // parent's ear. GetPositionsForCRValues then returns a dictionary from which
                    // the test input and output curves are taken by key.
                    BriteMex.Modules.FftCurve.Interface.Curve hiRes211Curve = ConvertCurveToCurrentViewModeScale(recordEntry.Measurement[StorageCurveType.TestInputLevel], parent._ear);
                    BriteMex.Modules.FftCurve.Interface.Curve ouRes211Curve = ConvertCurveToCurrentViewModeScale(recordEntry.Measurement[StorageCurveType.OutputLevel], parent._ear);
                    Dictionary<StorageCurveType, BriteMex.Modules.FftCurve.Interface.Curve> inputLevelOutputLevelCurve = GetPositionsForCRValues(hiRes211Curve.cB.FftPoints, ouRes211Curve.cB.FftPoints);
                    TestInputLevelCurve = inputLevelOutputLevelCurve[StorageCurveType.TestInputLevel];
                    OutputLevelCurve = inputLevelOutputLevelCurve[StorageCurveType.OutputLevel];

                }
                else
                {
                    // In this path the stored measurement curves themselves go into the
                    // dictionaries, not converted copies.
                    InputLevelCurveHLForCR = recordEntry.Measurement[StorageCurveType.InputLevelRECD];
                    InputLevelCurveSPLForCR = recordEntry.Measurement[StorageCurveType.WidebandInputLevelRECD];
                    InputLevelCurveRECDHLForCR = recordEntry.Measurement[StorageCurveType.RECD];
                    InputLevelCurveRECDSPLForCR = recordEntry.Measurement[StorageCurveType.WidebandRECD];
                    TestInputLevelCurve = ConvertCurveToCurrentViewModeScale(recordEntry.Measurement[StorageCurveType.TestInputLevel], parent._ear);
                    OutputLevelCurve = ConvertCurveToCurrentViewModeScale(recordEntry.Measurement[StorageCurveType.OutputLevel], parent._ear);
                }

                recordEntryCurves = new Dictionary<StorageCurveType, BriteMex.Modules.FftCurve.Interface.Curve>();
                recordEntryCurves.Add(StorageCurveType.InputLevelRECD, InputLevelCurveHLForCR);
                recordEntryCurves.Add(StorageCurveType.WidebandInputLevelRECD, InputLevelCurveSPLForCR);
                recordEntryCurves.Add(StorageCurveType.RECD, InputLevelCurveRECDHLForCR);
                recordEntryCurves.Add(StorageCurveType.WidebandRECD, InputLevelCurveRECDSPLForCR);

                Dictionary<StorageCurveType, BriteMex.Modules.FftCurve.Interface.Curve> scaledCurves = new Dictionary<StorageCurveType, BriteMex.Modules.FftCurve.Interface.Curve>();
                scaledCurves.Add(StorageCurveType.TestInputLevel, TestInputLevelCurve);
                scaledCurves.Add(StorageCurveType.OutputLevel, OutputLevelCurve);

                // The check that follows reads the compressionRatioCurve and tmpsymbols fields
                // after this call.
                CalculateAndSetCompressionRatioLetters(recordEntryCurves, scaledCurves);

                // The shape must be a TextShape, otherwise the cast throws. That exception reaches
                // the catch blocks in UpdateCurrent and UpdateRecord.
                if ((!compressionRatioCurve.cB.IsEmpty) && (tmpsymbols != null))
                {
                    ((TextShape)shape).Update(tmpsymbols);
                    AddRecordedShape(shape);
                    // Only checked shapes widen the recorded minimum and maximum, so unchecked
                    // items do not affect the value range.
                    if (shape.Checked == true)
                    {
                        UpdateRecordMinimumMaximum(compressionRatioCurve.cB.Min, compressionRatioCurve.cB.Max);
                    }

                    shape.Insert();
                }
            }

            /// <summary>
            /// In EL scale, SPL2HL fills a new curve of the same resolution for the given ear. In
            /// any other scale the source curve object itself is returned, so callers then hold the
            /// stored measurement and not a copy.
            /// </summary>
            private BriteMex.Modules.FftCurve.Interface.Curve ConvertCurveToCurrentViewModeScale(BriteMex.Modules.FftCurve.Interface.Curve sourceCurve, Ear ear)
            {
                BriteMex.Modules.FftCurve.Interface.Curve newCurve = new BriteMex.Modules.FftCurve.Interface.Curve(sourceCurve.Resolution);
                if (ViewSettings.ViewModeScale == vsmGraphType.EL)
                {
                    Hl2Spl.SPL2HL(sourceCurve, newCurve, ear);
                }
                else
                {
                    newCurve = sourceCurve;
                }
                return newCurve;
            }
        }
    }
}
