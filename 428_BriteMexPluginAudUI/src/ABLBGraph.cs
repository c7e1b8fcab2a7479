/*
 * Draws an ABLB chart in which each frequency gets one column split into two sub-columns, one per
 * ear, with level on the vertical axis in tenths of a dB. UpdateColumns builds the column list
 * from the keys of the measured point list plus the stimulus marker's frequency. That list sets
 * the X axis width, the aspect ratio, the tick marks and the header texts, and GetXPos, getColumn
 * and the hit-test methods read the same list, so they agree only after a rebuild. Three shapes
 * (measured points, dotted thresholds, stimulus marker) ask this graph which side is left and
 * which intensity belongs where. SuspendUpdate and ResumeUpdate bracket a batch of changes so the
 * columns are rebuilt once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Math;
using EarState = BriteMex.Plugin.EarStates;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    public class ABLBGraph : FixedAspectGraph
    {
        private const int db10 = 10;
        /// <summary>
        /// Levels are held in tenths of a dB: the grid starts at -100 (-10 dB HL) and spans 1300
        /// units up to 1200 (120 dB HL).
        /// </summary>
        private const int dBViewRange = 1300;
        private const int dBStartLevel = -100;
        /// <summary>
        /// Each frequency column is 200 X units wide; its two sub-columns are 100 wide, and their
        /// symbols sit at 50 and 150 within the column (see GetXPos).
        /// </summary>
        private const float ColumnWidth = 200;
        private const float SubColumnWidth = ColumnWidth / 2;

        private readonly Pen penGray05 = new Pen( Color.Gray, 0.5f );
        private readonly Pen penLightGray05 = new Pen( Color.FromArgb( 190, 190, 190 ), 0.5f );
        private readonly Pen penDotLightGray05 = new Pen( Color.FromArgb( 190, 190, 190 ), 0.5f );
        /// <summary>
        /// Twice the configured ABLB symbol size; it seeds symbolHeightInYUnit, which counts steps
        /// of 10 Y units, i.e. dB.
        /// </summary>
        public static readonly float SymbolSizeABLB = ShapeSettings.Default.SymbolSizeABLB * 2;

        private ABLBTextShape headerShape;

        private ABLBShape ablbThresholdShape;
        private ABLBShape ablbShape;

        /// <summary>
        /// Frequencies in display order, one per column; the index in this list is the column index
        /// used for drawing and hit testing.
        /// </summary>
        private List<int> columns = new List<int>();
        private ABLBStimulusMarkerShape ablbStimulusMarkerShape;
        private float symbolHeightInYUnit = SymbolSizeABLB;
        private bool disposed;
        private EarState refSide = EarState.Left;
        private MeasCond measCond;
        /// <summary>
        /// Channel 1 output from the latest measurement settings; IsBlueCh1 uses it instead of
        /// MeasCond while a device is connected.
        /// </summary>
        private TSignalOutput currentSignalOutput1;
        /// <summary>
        /// Nesting count of SuspendUpdate calls; UpdateColumns does nothing while it is not zero.
        /// </summary>
        private int updateSuspendedCnt = 0;
        private IConfiguration config;
        /// <summary>
        /// Number of drawn columns, at least 1, so an empty graph still shows one blank column.
        /// </summary>
        private int columnsCount;
        private IContainer components;


        public ABLBGraph()
        {
            InitializeComponent();
            Init();
        }

        public ABLBGraph( IContainer container )
        {
            container.Add( this );

            InitializeComponent();

            Init();
        }

        public ABLBGraph( bool printInProgress )
        {
            base.PrintInProgress = printInProgress;
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            // If the axes still map to an empty screen area, SetBackgroundColor does nothing here
            // and OnResize sets the brush later.
            SetBackgroundColor( AudiogramSettings.Default.GraphBackgroundColor );

            headerShape = new ABLBTextShape( new Font( "Microsoft Sans Serif", 11.0F, FontStyle.Regular ), ABLBTextShape.VerticalPosition.Above );

            ablbStimulusMarkerShape = new ABLBStimulusMarkerShape( Color.Green, this );
            ablbShape = new ABLBShape( this );

            //new shapes for threshold values
            ablbThresholdShape = new ABLBShape( this );
            
            //set line style for thresholds
            penDotLightGray05.DashStyle = DashStyle.Dot;
            // Threshold lines are dotted; the shape's SymbolProvider setter keeps this dash style
            // when it replaces its pen.
            ablbThresholdShape.LineDashStyle = DashStyle.Dot;

            Shapes.Add( headerShape );

            // SetupGraph runs after the shapes are created, so its first UpdateColumns call sees
            // the point list and the marker.
            SetupGraph();

            ablbStimulusMarkerShape.Visible = false;
            ablbStimulusMarkerShape.Volatile = true;
            Shapes.Add( ablbStimulusMarkerShape );
            Shapes.Add( ablbThresholdShape );

            ablbShape.Volatile = true;
            Shapes.Add( ablbShape );
        }

        [DefaultValue( EarState.Left )]
        public EarState RefSide
        {
            internal get
            { return refSide; }
            set
            {
                // Any value other than Left is stored as Right, so TestSide and the shapes'
                // SymbolFromSide only ever see Left or Right.
                refSide = value == EarState.Left ? EarState.Left : EarState.Right;
                // The reference and test images swap sides, so both point shapes drop their cached
                // symbols.
                ablbShape.RefSideChanged();
                ablbThresholdShape.RefSideChanged();
                ablbStimulusMarkerShape.Invalidate();
                setColumnFooter();
            }
        }

        internal EarState TestSide
        {
            // The test ear is always the ear opposite the reference ear.
            get { return RefSide == EarState.Left ? EarState.Right : EarState.Left; }
        }

        internal bool ShowBlueToTheLeft()
        {
            // By default blue sits on the reference side; a configuration with PlaceStimulusToLeft
            // false flips this, and without a configuration the default holds.
            bool Result = RefSide == EarState.Left;

            if ((config != null) && !(config.PlaceStimulusToLeft))
                return !Result;

            return Result;
        }

        public MeasCond MeasCond
        {
            get
            { return measCond; }
            set
            { measCond = value; }
        }

        private bool IsBlueCh1(bool useCurrentMeasCond)
        {
            // Uses the live output while connected, otherwise the stored measurement condition,
            // which must be set in that case.
            TSignalOutput signalOutput = useCurrentMeasCond ? currentSignalOutput1 : MeasCond.SignalOutput1.Value;
            return signalOutput.GetSide() == EarState.Left;
        }

        private bool IsConnected()
        {
            return (config != null) && (config.RuntimeState.ConnectionState == ConnectionState.Connected);
        }

        internal bool ShowCh1ToTheLeft()
        {
            bool useCurrentMeasCond = IsConnected();
            // Channel 1 goes left when both answers agree: blue on the left with channel 1 on the
            // left ear gives true; blue on the left with channel 1 on the right ear gives false.
            return ShowBlueToTheLeft() == IsBlueCh1( useCurrentMeasCond );
        }

        [Browsable( false )]
        public ISymbolProviderGeneric SymbolProvider
        {
            get
            {
                return ablbShape.SymbolProvider;
            }
            set
            {
                // Both point shapes share one provider; on assignment each one rebuilds its line
                // pen and drops its cached symbols.
                ablbShape.SymbolProvider = value;
                ablbThresholdShape.SymbolProvider = value;
                setColumnFooter();
            }
        }

        public float SymbolHeightInYUnit
        {
            get { return symbolHeightInYUnit; }
            set
            {
                // Only a real change is pushed to the three shapes.
                if( symbolHeightInYUnit == value )
                    return;

                symbolHeightInYUnit = value;
                ablbShape.SymbolHeightInYUnit = value;
                ablbThresholdShape.SymbolHeightInYUnit = value;
                ablbStimulusMarkerShape.SymbolHeightInYUnit = value;
            }
        }

        public void SuspendUpdate()
        {
            // Calls nest; each one needs a matching ResumeUpdate before the columns can be rebuilt
            // again.
            updateSuspendedCnt++;
        }

        public void ResumeUpdate()
        {
            // Lowers the count without rebuilding, so changes made while suspended stay undrawn
            // until UpdateColumns runs again.
            updateSuspendedCnt--;
        }

        public void ResumeUpdate( bool performUpdate )
        {
            updateSuspendedCnt--;
            if( performUpdate )
            {
                // This rebuilds only when it closed the outermost suspension, because
                // UpdateColumns checks the count first.
                PerformUpdate();
            }
        }

        public void PerformUpdate()
        {
            UpdateColumns();
        }

        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings )
        {
            // Stored before the change test, so the channel side stays current even when no
            // frequency or intensity changed.
            currentSignalOutput1 = measSettings.MeasCond.SignalOutput1;

            // The marker moves only when the frequency or either channel's ABLB intensity changed.
            if( MeasurementSettingsHelper.NewValueFrequency( deltaMeasSettings )
                || MeasurementSettingsHelper.NewValueAblbIntensity( deltaMeasSettings, Channel.Ch1 )
                || MeasurementSettingsHelper.NewValueAblbIntensity( deltaMeasSettings, Channel.Ch2 ) )
            {
                // Setting the marker rebuilds the columns, because a new frequency can add a
                // column or remove one.
                if( StimulusMarkerPoint != measSettings.TonePoint )
                {
                    //only if new values are different to the old ones then redraw the marker
                    StimulusMarkerPoint = measSettings.TonePoint;
                    ( (System.Windows.Forms.Control)this ).Invalidate();
                }
            }
        }

        public void UpdateControl( IConfiguration configParam )
        {
            if( config != configParam )
            {
                config = configParam;
            }

            // The marker shows only when the device is connected, can be controlled and manual
            // entry is off.
            ablbStimulusMarkerShape.Visible = (configParam.RuntimeState.ConnectionState == ConnectionState.Connected) 
                && (configParam.RuntimeState.DeviceCapabilities.CanBeControlled)
                && (!configParam.GeneralMeasurementSettings.ManualEntry);
            // The header stays visible while points exist, or when the device can be controlled
            // and manual entry is off.
            headerShape.Visible = (ABLBPoints.Count > 0) || ((configParam.RuntimeState.DeviceCapabilities.CanBeControlled) && (!config.GeneralMeasurementSettings.ManualEntry));
        }

        #region point list handling
        public void clearABLBPoints()
        {
            // Clearing leaves only the marker's frequency, if any, as a column.
            ablbShape.Points.Clear();
            UpdateColumns();
        }

        public ABLBCurvesSortedList ABLBPoints
        {
            get
            {
                return ablbShape.Points;
            }

            set
            {
                // Replacing the list rebuilds the columns; the header rule matches UpdateControl
                // but also works before any configuration is set.
                ablbShape.Points = value;
                UpdateColumns();
                headerShape.Visible = (ABLBPoints.Count > 0) || ((config != null) && config.RuntimeState.DeviceCapabilities.CanBeControlled && (!config.GeneralMeasurementSettings.ManualEntry));
            }
        }

        public ITonePoint StimulusMarkerPoint
        {
            get { return ablbStimulusMarkerShape.tonePoint; }
            set
            {
                // Changing the marker can add or remove a column, so the columns are rebuilt.
                ablbStimulusMarkerShape.tonePoint = value;
                UpdateColumns();
            }
        }

        public Color StimulusMarkerColor
        {
            get { return ablbStimulusMarkerShape.Color; }
            set { ablbStimulusMarkerShape.Color = value; }
        }


        #region ABLB Thresholds

        public void clearThresholdPoints()
        {
            ablbThresholdShape.Points.Clear();
        }
        /// <summary>
        /// add single threshold entry for display
        /// </summary>
        /// <param name="tonePoint"></param>
        public void AddThresholdPoint( ITonePoint tonePoint )
        {
            // Thresholds do not add columns; a threshold whose frequency has no column gets a
            // negative X from GetXPos, and the shape's range check skips it.
            ablbThresholdShape.Points.Add( tonePoint );
        }
        /// <summary>
        /// add multiple thresholds for display
        /// </summary>
        /// <param name="points"></param>
        public void AddThresholdPoints( TonePointList points )
        {
            ablbThresholdShape.Points.AddRange( points );
        }

        

        #endregion


        #endregion

        #region setup graph appearance
        private void SetupGraph()
        {
            // The control's color is copied into the graph's own BackColor before the control
            // itself is made transparent.
            BackColor = ( (System.Windows.Forms.Control)this ).BackColor;
            ExplicitPaint = true;
            ( (System.Windows.Forms.Control)this ).BackColor = System.Drawing.Color.Transparent;
            XAxis.Color = SystemColors.ControlText;
            XAxis.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)) );

            XAxis.Inverse = false;
            XAxis.Logarithmic = false;
            XAxis.Minimum = 0;
            XAxis.Unit = "";
            YAxis.Color = System.Drawing.SystemColors.ControlText;
            YAxis.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)) );

            YAxis.Inverse = false;
            // The axis runs from -130 to 1230, leaving 30 units of margin beyond the grid at each
            // end.
            YAxis.Maximum = dBStartLevel + dBViewRange + 30;
            YAxis.Minimum = dBStartLevel - 30;
            YAxis.Unit = "dB HL";

            UpdateColumns();
            SetYTickMarks();
        }

        private void SetYTickMarks()
        {
            if( YAxis.TickMarks.Count > 0 )
                YAxis.TickMarks.Clear();

            List<TickMark> tickMarks = new List<TickMark>();

            // Ticks every 50 units (5 dB) from -100 to 1200: multiples of 100 get a dB label
            // (level / 10, e.g. 700 gives "70"), and the ticks in between are unlabelled dotted
            // lines.
            for( int level = dBStartLevel; level <= ( dBStartLevel + dBViewRange ); level += 50 )
            {
                TickMark tick;

                if( IEEERemainder( level, 100 ) == 0 )
                {
                    tick = new TickMark( level, ( level / db10 ).ToString() );
                    // The 0 dB line uses the darker gray pen.
                    if( level == 0 )
                        tick.Pen = this.penGray05;
                    else
                        tick.Pen = this.penLightGray05;
                }
                else
                {
                    tick = new TickMark( level, "" );
                    tick.Pen = this.penDotLightGray05;
                }
                tick.Volatile = false;
                tickMarks.Add( tick );
            }

            YAxis.TickMarks.AddRange( tickMarks.ToArray() );
        }

        #endregion

        #region update graph appearance

        private void UpdateColumns()
        {
            // Suspended updates skip everything, including the axis size, ticks and repaint.
            if( updateSuspendedCnt != 0 )
                return;

            columns.Clear();

            if( ablbShape != null )
            {
                // -32767 means no marker frequency is pending. The marker frequency is merged into
                // the point keys: keys 500 and 2000 with marker 1000 give columns 500, 1000, 2000;
                // a marker equal to a key adds nothing; a marker above all keys is appended after
                // the loop.
                int currFreq = -32767;

                if( ( ablbStimulusMarkerShape != null ) && ( ablbStimulusMarkerShape.tonePoint != null ) && ( columns.IndexOf( ablbStimulusMarkerShape.tonePoint.Freq1 ) < 0 ) )
                    currFreq = ablbStimulusMarkerShape.tonePoint.Freq1;

                // The merge relies on the point list yielding its keys in ascending order.
                foreach( KeyValuePair<int, TonePointList> pair in ablbShape.Points )
                {
                    if( currFreq == pair.Key )
                        currFreq = -32767;

                    if( ( currFreq != -32767 ) && ( pair.Key > currFreq ) )
                    {
                        columns.Add( currFreq );
                        currFreq = -32767;
                    }

                    columns.Add( pair.Key );
                }
                if( currFreq != -32767 )
                    columns.Add( currFreq );
            }

            // With no frequencies, one empty column is still laid out.
            columnsCount = columns.Count == 0 ? 1 : columns.Count;

            XAxis.Maximum = ColumnWidth * columnsCount;
            double YDelta = YAxis.Maximum - YAxis.Minimum;
            // Example: the Y span is 1230 - (-130) = 1360; with 2 columns the X maximum is 400, so
            // the ratio is 1360 / 400 / 2 = 1.7. More columns give a smaller ratio.
            AspectRatio = (float)( ( YDelta / XAxis.Maximum ) / 2 );

            SetXTickMarks();
            setColumnHeader();
            setColumnFooter();

            PerformExplicitPaint();
        }

        private void SetXTickMarks()
        {
            if( XAxis.TickMarks.Count > 0 )
                XAxis.TickMarks.Clear();

            float rowWidth = SubColumnWidth;
            List<TickMark> tickMarks = new List<TickMark>();

            // A solid line at X 0 closes the left edge.
            TickMark tick = new TickMark( 0.0f );
            tick.Pen = penGray05;
            tickMarks.Add( tick );

            int columnCount = ( columns.Count == 0 ) ? 1 : columns.Count;

            for( int colIndex = 0 ; colIndex < columnCount ; ++colIndex )
            {
                for( int subColIndex = 0 ; subColIndex < 2 ; ++subColIndex )
                {
                    // Two lines per column: a dotted one between the two ear sub-columns and a
                    // solid one at the column's right edge. With 2 columns they sit at 100, 200,
                    // 300 and 400.
                    tick = new TickMark( ( colIndex * 2 + subColIndex + 1 ) * rowWidth );
                    tick.Pen = ( subColIndex == 0 ) ? penDotLightGray05 : penLightGray05;
                    tickMarks.Add( tick );
                }
            }
            XAxis.TickMarks.AddRange( tickMarks.ToArray() );
        }

        private void setColumnHeader()
        {
            headerShape.TextList.Clear();

            float rowWidth = SubColumnWidth;

            for( int colIndex = 0; colIndex < columnsCount; ++colIndex )
            {
                // Each header sits at the column middle at the bottom of the Y range; e.g. column
                // 1 is at 2 * 200 - 100 = 300.
                PointF pos = new PointF( ( colIndex + 1 ) * ColumnWidth - rowWidth, YAxis.Minimum);
                // The placeholder column of an empty graph gets empty text.
                string text = columns.Count == 0 ? "" : columns[ colIndex ].ToString() + StringResource.strHz;
                ABLBColumnText columnHeader = new ABLBColumnText( pos, text, Pens.Black );
                headerShape.TextList.Add( columnHeader );
            }
        }

        /// <summary>
        /// The footer step only invalidates the control so it repaints.
        /// </summary>
        private void setColumnFooter()
        {
            ( (System.Windows.Forms.Control)this ).Invalidate();
        }

        #endregion
        #region draw graph background
        private void SetBackgroundColor( Color color )
        {
            RectangleF graphBounds =
                new RectangleF(
                    XAxis.ToScreen( XAxis.Minimum ),
                    YAxis.ToScreen( YAxis.Minimum ),
                    XAxis.ToScreen( XAxis.Maximum ) - XAxis.ToScreen( XAxis.Minimum ),
                    YAxis.ToScreen( YAxis.Maximum ) - YAxis.ToScreen( YAxis.Minimum ) );


            // Skipped while the axes map to an empty area, because LinearGradientBrush cannot take
            // a rectangle of zero size.
            if( ( graphBounds.Width > 0.0f ) && ( graphBounds.Height > 0.0f ) )
            {
                LinearGradientBrush gradientBrush;
                // Printing uses a plain white background; on screen the fill runs vertically from
                // white to the configured color.
                if( this.PrintInProgress )
                    gradientBrush = new LinearGradientBrush( graphBounds, Color.White,
                                                          Color.White,
                                                          LinearGradientMode.Vertical );

                else
                    gradientBrush = new LinearGradientBrush( graphBounds, Color.White,
                                                               color,
                                                               LinearGradientMode.Vertical );
                BackgroundBrush = gradientBrush;
            }
        }

        #endregion


        public float GetXPos( int freq, int subCol )
        {
            int idx = columns.IndexOf( freq );
            // Example: a frequency in column 1 with subCol 1 gives 200 + 50 + 100 = 350. A
            // frequency not in the list gets idx -1 and thus a negative X.
            return ( idx * ColumnWidth + 50.0f + ( subCol * SubColumnWidth ) );
        }



        public int GetFrequency( System.Drawing.Point location )
        {
            int colIdx = getColumn( location );
            // Outside any column the result is 0.
            if( colIdx < 0 )
                return 0;

            return columns[ colIdx ];
        }

        public int getSubColumn( System.Drawing.Point location )
        {
            if( ( location.X < ScreenBounds.Left ) || ( location.X > ScreenBounds.Right ) )
                return -1;

            // The screen width is split evenly by column count, then each column is halved.
            // Example: Left 100, Right 500, 2 columns gives width 200; X 350 falls in column 1 at
            // offset 50, which is sub-column 0.
            float subColumnWidth = (float)( ScreenBounds.Right - ScreenBounds.Left ) / columns.Count;

            int colIdx = (int)( ( location.X - ScreenBounds.Left ) / subColumnWidth );
            return (int)( ( location.X - ScreenBounds.Left - colIdx * subColumnWidth ) / ( subColumnWidth / 2 ) );
        }

        public bool IsOnCh1Column( System.Drawing.Point location )
        {
            //Left column is primary, if it contains Ch1 IsOnCh1Column must return true
            int colIdx = getSubColumn( location );
            if( colIdx < 0 )
                return false;

            // colIdx holds the sub-column index here; the result depends jointly on it being 0 and
            // on whether channel 1 is shown on the left.
            return NumberUtil.AnEvenNumberIsTrue( colIdx == 0, ShowCh1ToTheLeft() );
        }

        ///<summary>returns column index in graph if point location is inside a column</summary>
        /// <param name="location">location to test</param>
        /// <returns>-1: if not in column, 0..: column index in graph</returns>
        public int getColumn( System.Drawing.Point location )
        {
            if( ( location.X < ScreenBounds.Left ) || ( location.X >= ScreenBounds.Right ) )
                return -1;

            // Example: Left 100, Right 500, 2 columns gives width 200, so X 350 maps to column 1.
            float columnWidth = ( ScreenBounds.Right - (float)ScreenBounds.Left ) / columns.Count;
            int colIdx = (int)( ( location.X - ScreenBounds.Left ) / columnWidth );

            if( colIdx >= columns.Count )
                return -1;

            return colIdx;
        }

        public ITonePoint[] GetPointsNear( System.Drawing.Point location )
        {
            List<ITonePoint> pointsNear = new List<ITonePoint>();

            // A location outside the plot area returns an empty array.
            if( ( location.X < ScreenBounds.Left ) || ( location.X > ScreenBounds.Right ) ||
                ( location.Y < ScreenBounds.Top ) || ( location.Y > ScreenBounds.Bottom ) )
                return pointsNear.ToArray();

            int subCol = getSubColumn( location );
            int pos = GetFrequency( location );
            // A frequency without measured points gives -1 here and an empty result.
            int index = ablbShape.Points.IndexOfKey( pos );
            if( index >= 0 )  // point is in a valid column
            {
                float YCoord = YAxis.ToGraph( location.Y );
                // Half a symbol height in level units; e.g. SymbolHeightInYUnit 4 gives 20, so a
                // point at 300 matches cursor levels from 280 to 320.
                float YDiff = ( SymbolHeightInYUnit * db10 ) / 2;
                foreach( TonePoint point in ablbShape.Points.Values[ index ] )
                {
                    // Each point is tested at the intensity drawn in the cursor's sub-column.
                    float intensity = GetIntensity( point, subCol, false );

                    if( ( ( intensity - YDiff ) <= YCoord ) && ( ( intensity + YDiff ) >= YCoord ) )
                    {
                        pointsNear.Add( point );
                    }
                }
            }

            return pointsNear.ToArray();
        }

        public float GetIntensity(ITonePoint tp, int subCol, bool useCurrentMeasCond)
        {
            bool isRigthColumn = subCol == 0;

            // Picks Intensity1 or Intensity2 from three flags together: whether this is sub-column
            // 0, the blue placement, and whether channel 1 feeds the left ear.
            return !NumberUtil.AnEvenNumberIsTrue(isRigthColumn,
                    ShowBlueToTheLeft(), IsBlueCh1( useCurrentMeasCond ) ) ? tp.Intensity1 : tp.Intensity2;
        }

        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );

            // The gradient rectangle depends on the screen size, so the brush is rebuilt on every
            // resize.
            SetBackgroundColor( AudiogramSettings.Default.GraphBackgroundColor );
        }

        public void DrawBackGroundColor()
        {
            SetBackgroundColor( AudiogramSettings.Default.GraphBackgroundColor );
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            // Shapes are released once, and only on explicit disposal.
            if( !disposed && ( true == disposing ) )
            {
                disposed = true;

                SafeDispose( ref ablbShape );
                SafeDispose( ref ablbStimulusMarkerShape );
                SafeDispose( ref ablbThresholdShape );
                SafeDispose( ref headerShape );
            }

            base.Dispose( disposing );
        }

        private void SafeDispose<T>(ref T obj) where T : class
        {
            IDisposable disposableObject = obj as IDisposable;
            if (disposableObject != null)
                disposableObject.Dispose();
            
            // The field is nulled, so later code finds no shape instead of a disposed one.
            obj = default(T);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
