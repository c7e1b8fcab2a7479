/*
 * Graph view model for admittance plotted against pressure, built on XYGraphVMBase. The
 * constructor picks one of two pressure ranges and creates two bar-graph view models. The class
 * then manages norm-area and median overlays, a legend, a header split into two font sizes, and Y
 * ticks that it copies onto both bar view models. Layout changes travel from SizeChanged and
 * UpdateAxisConverters into TympGraphEventRaised as a TympGraphSizeInfo, and SelectCurve raises
 * the same event for clicks. TympGuiCalculator turns test results into curves of admittance
 * magnitude minus baseline magnitude and finds Y scales per probe tone, and TympReportGraphVM
 * rebuilds converters without raising layout events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements.Shapes;
using IxbeVel.Immittance.UIElements.Utility;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    [System.Diagnostics.DebuggerDisplay( "{DebugString}" )]
    public class TympGraphVm : XYGraphVMBase
    {
        /// <summary>
        /// Serves as both the fill and the line colour of the norm area. Its see-through look comes
        /// from the shape opacity set in ShowNormArea, not from this brush.
        /// </summary>
        Brush normAreaOpacityColor = new SolidColorBrush(Color.FromRgb(50, 95, 215));
        /// <summary>
        /// Black with alpha 51 of 255, about 20 percent opaque; ShowNormArea applies it to the
        /// median line with opacity 1 or 0.
        /// </summary>
        readonly SolidColorBrush _normMedianBrush = new SolidColorBrush( 
          Color.FromArgb(51, 0, 0, 0));
        /// <summary>
        /// Pressure units trimmed from each end of the X span when the axis width for
        /// TympGraphSizeInfo is computed. The default range -401..201 spans 602, giving an axis
        /// width of 600.
        /// </summary>
        protected const int LowerLeftOffset = 1;
        protected const int LowerRightOffset = 1; 
        
        
        /// <summary>
        /// Ticks for the default scale. SetPressureScale pairs them with XMin -401 and XMax 201, so
        /// the outer ticks sit one unit inside the range.
        /// </summary>
        private double[] defaultXAxis = new double[] { -400, -300, -200, -100, 0, 100, 200 };
        /// <summary>
        /// Ticks for the extended scale, paired with XMin -601 and XMax 401, again one unit inside
        /// each end.
        /// </summary>
        private double[] extentedXAxis = new double[] { -600, -400, -200, 0, 200, 400 };
        TympNormAreaShape _normArea;
        MedianShape _normMedian;
        LegendShape _legend;
        // cashed results
        double _firstTickCoordinate;
        /// <summary>
        /// Last width seen in SizeChanged, reused by UpdateScreenCoordinates, which has no size of
        /// its own. It stays 0 until the first size change.
        /// </summary>
        double _cachedGraphWidth = 0;
        /// <summary>
        /// Starts with an empty handler so the raising code can invoke it without a null check.
        /// </summary>
        public event EventHandler<TympGraphEventArgs> TympGraphEventRaised =
          ( d, e ) =>
          {
          };
        /// <summary>
        /// The cursor, when requested, is added before any later shapes. YMin 0 and YMax 1 give a
        /// neutral Y range until UpdateYAxis is called, and the empty header text makes
        /// SetHeaderText collapse the header.
        /// </summary>
        public TympGraphVm( bool useDefaultPressureScale, bool isManual, bool isReflex, bool addCursorShape, string debugString )
          : base( "TympGraphVm." + debugString )
        {
            TympGraphVmAxisThickness = new Thickness( 60, 30, 30, 30 );

            if ( addCursorShape )
            {
                var shape = new CursorShape();
                AddShape( shape );
            }
            SetPressureScale( useDefaultPressureScale );
            IsManual = isManual;
            IsReflex = isReflex;
            // Both bars are hidden for reflex graphs. Left is blue and right is red, the same ear
            // colours TympGuiCalculator.GetShape uses.
            LeftECVBarGraphVm = new ECVBarGraphVM
            {
                BarBrush = Brushes.Blue,
                IsVisible = !isReflex
            };
            RightECVBarGraphVm = new ECVBarGraphVM
            {
                BarBrush = Brushes.Red,
                IsVisible = !isReflex
            };
            YMin = 0;
            YMax = 1;
            XAxisTicks = new DoubleCollection( useDefaultPressureScale ? defaultXAxis : extentedXAxis );
            SetHeaderText( "" );
        }

        public bool IsManual { get; private set; }
        public bool IsReflex { get; private set; }

        public virtual void SetPressureScale(bool useDefaultPressureScale)
        {
            if (useDefaultPressureScale)
            {
                XMin = -401;
                XMax = 201;
                XAxisTicks = new DoubleCollection(defaultXAxis);
            }
            else
            {
                XMin = -601;
                XMax = 401;
                XAxisTicks = new DoubleCollection(extentedXAxis);
            }
        }

        public TympGraphVm()
          : this( true, "UIElements" ) //default value
        {
        }

        public TympGraphVm( bool addCursorShape, string debugString )
          : this( true, false, false, addCursorShape, debugString )
        {
        }

        /// <summary>
        /// Creates the only legend instance. SetLegend, SetLegendExtraInfo and GetLegendHeaderText
        /// all read _legend, so this must run before any of them.
        /// </summary>
        public void AddLegend( string headerText, string textOfFistLegend, Brush earBrush, bool showTwoLegends )
        {
            _legend = new LegendShape( headerText, textOfFistLegend, earBrush, showTwoLegends );
            AddShape( _legend );
        }

        /// <summary>
        /// Replaces earlier norm overlays. The current visibility is read first, the old shapes are
        /// removed, and new ones are built. The saved visibility is then applied to the new shapes,
        /// and only after that are they added. On the first call _normArea is null, so ShowNormArea
        /// reads false and the new area starts hidden at opacity 0. A null median list adds no
        /// median shape.
        /// </summary>
        public void UpdateNormArea( IEnumerable<Point> normAreaPolyline,
                                   IEnumerable<ISymbol> normMedianLine = null )
        {
            var showNormArea = ShowNormArea;
            // clear old
            RemoveShapes<TympNormAreaShape>();
            RemoveShapes<MedianShape>();

            _normArea = new TympNormAreaShape( CurveTypes.Line );
            _normArea.SetFormatting(normAreaOpacityColor, 1, 0, normAreaOpacityColor, null);
            _normArea.SetLine( normAreaPolyline.GetSymbolPoints() );

            _normMedian = GetNormMedian( normMedianLine );
            //we have to hide/show the shapes because RemoveShapes ( above ) removes them.
            ShowNormArea = showNormArea;
            AddShape( _normArea );
            if ( _normMedian != null )
                AddShape( _normMedian );
        }

        /// <summary>
        /// Returns null for a null list so that UpdateNormArea skips adding a median.
        /// </summary>
        private MedianShape GetNormMedian( IEnumerable<ISymbol> normMedian )
        {
            if ( normMedian == null )
                return null;
            var normMedianShape = new MedianShape();
            normMedianShape.SetLine( normMedian );
            return normMedianShape;
        }

        public double GraphBorderThickness
        {
            get { return GetValue<double>( "GraphBorderThickness" ); }
            set { SetValue( "GraphBorderThickness", value ); }
        }

        public Brush GraphBorderBrush
        {
            get { return GetValue<Brush>( "GraphBorderBrush" ); }
            set { SetValue( "GraphBorderBrush", value ); }
        }

        /// <summary>
        /// Gets or sets the tympanogram area axis thickness
        /// Needed to get a margin to the left and being able to position 
        /// the text somwhere in the extra row
        /// The plus operation occurs in TymgGraph.xaml
        /// </summary>
        public Thickness TympGraphVmAxisThickness
        {
            get { return GetValue<Thickness>( "TympGraphVmAxisThickness" ); }
            set { SetValue( "TympGraphVmAxisThickness", value ); }
        }

        public ObservableCollection<IGraphLayer> VisibleShapes
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>( "VisibleShapes" ); }
            set { SetValue( "VisibleShapes", value ); }
        }

        /// <summary>
        /// Assigns a new collection on each update instead of changing one in place, so the
        /// SetValue change reaches bindings. Only shapes with IsVisibleShape set are kept.
        /// </summary>
        public override void OnShapesUpdated()
        {

            VisibleShapes = new ObservableCollection<IGraphLayer>(Shapes.Where(s => s.IsVisibleShape));
        }

        /// <summary>
        /// Hiding works only through opacity: the area goes to 0.2 when shown and 0 when hidden,
        /// the median to 1 or 0, and both shapes stay in Shapes either way. The getter looks only
        /// at the area, so with no area it reads false even if a median exists.
        /// </summary>
        public bool ShowNormArea
        {
            get { return _normArea != null && _normArea.Opacity > 0; }
            set
            {
                if ( _normArea != null )
                    _normArea.Opacity = value ? 0.2 : 0;
                if ( _normMedian != null )
                {
                    var opacity = value ? 1.0 : 0;
                    _normMedian.SetFormatting( _normMedianBrush, opacity, 0 );
                }
            }
        }

        public void SetLegend( string headerText, string firstLegendText,
                               Brush earBrush, bool showTwoLegends )
        {
            _legend.HeaderText = headerText;
            _legend.TextOfFirstLegend = firstLegendText;
            _legend.LegendBrush = earBrush;
            _legend.ShowTwoLegends = showTwoLegends;
        }

        public void SetLegendExtraInfo( string text, bool show )
        {
            _legend.ExtraInfo = text;
            _legend.ShowExtraInfo = show;
        }

        /// <summary>
        /// Creates a new TextBlock on every call, even when the header is collapsed.
        /// GetPrefixOrFullString is tried with "→" and then with "←", and the "←" result is used
        /// when the "→" result keeps the full length. Those characters become a 12 pt run and all
        /// characters after them a 20 pt run. If neither call shortens the text, the whole string
        /// lands in the small run and the large run is empty.
        /// </summary>
        public void SetHeaderText(string text)
        {
            // Reflex graphs never show a header, whatever text is passed.
            var invisable = IsReflex || string.IsNullOrEmpty(text);
            HeaderVisibility = invisable ? Visibility.Collapsed : Visibility.Visible;
            HeaderTextBlock = new TextBlock { Foreground = new SolidColorBrush(Colors.Black)};
            if (invisable)
                return;
            
            var left = text.GetPrefixOrFullString("→");
            var right = text.GetPrefixOrFullString("←");

            var leftText = left.Length == text.Length ? right : left;
            HeaderTextBlock.Inlines.Add(new System.Windows.Documents.Run(leftText){FontSize = 12});
            var exceptionText = new string(text.Skip(leftText.Length).ToArray());
            HeaderTextBlock.Inlines.Add(new System.Windows.Documents.Run(exceptionText) { FontSize = 20});
        }

        public Visibility HeaderVisibility
        {
            get { return GetValue<Visibility>( "HeaderVisibility" ); }
            private set { SetValue( "HeaderVisibility", value ); }
        }

        public TextBlock HeaderTextBlock
        {
            get { return GetValue<TextBlock>( "HeaderTextBlock" ); }
            private set { SetValue( "HeaderTextBlock", value ); }
        }

        public string TympUnit
        {
            get { return GetValue<string>( "TympUnit" ); }
            set { SetValue( "TympUnit", value ); }
        }

        public DoubleCollection XAxisTicks
        {
            get { return GetValue<DoubleCollection>( "XAxisTicks" ); }
            set { SetValue( "XAxisTicks", value ); }
        }

        /// <summary>
        /// The setter forwards the ticks to both bar view models so their scales match the main
        /// graph. It relies on both being set, which the constructor does.
        /// </summary>
        public DoubleCollection YAxisTicks
        {
            get { return GetValue<DoubleCollection>( "YAxisTicks" ); }
            set
            {
                SetValue( "YAxisTicks", value );
                LeftECVBarGraphVm.YAxisTicks = value;
                RightECVBarGraphVm.YAxisTicks = value;
            }
        }


        public ECVBarGraphVM LeftECVBarGraphVm
        {
            get { return GetValue<ECVBarGraphVM>( "LeftECVBarGraphVm" ); }
            set { SetValue( "LeftECVBarGraphVm", value ); }
        }

        public ECVBarGraphVM RightECVBarGraphVm
        {
            get { return GetValue<ECVBarGraphVM>( "RightECVBarGraphVm" ); }
            set { SetValue( "RightECVBarGraphVm", value ); }
        }

        // updating the ylablel margin
        protected override void UpdConvertersOnAllShapes()
        {
            base.UpdConvertersOnAllShapes();

            // get view min and make it relative fot a potention new thicknes
            var yMinView = YConverter.ConvertToView(YMin);
            // The difference between the view positions of YMin and 0 is added to the bottom axis
            // thickness. With YMin 0 the difference is zero, so the bottom padding stays at the
            // axis value, 30 by default.
            var relativeMinView = yMinView - YConverter.ConvertToView( 0 );
            ECVPadding = new Thickness( 0, TympGraphVmAxisThickness.Top, 0,
                                        TympGraphVmAxisThickness.Bottom +
                                        relativeMinView );
        }

        public Thickness ECVPadding
        {
            get { return GetValue<Thickness>( "ECVPadding" ); }
            set { SetValue( "ECVPadding", value ); }
        }

        public bool EcvBarOverflowVisibility
        {
            get { return GetValue<bool>( "EcvBarOverflowVisibility" ); }
            set { SetValue( "EcvBarOverflowVisibility", value ); }
        }

        /// <summary>
        /// The range comes from the extremes of the given ticks: 0, 0.5 and 1.5 give YMin 0 and
        /// YMax 1.5. An empty collection makes Max throw InvalidOperationException.
        /// </summary>
        public void UpdateYAxis( DoubleCollection doubles )
        {
            YMax = doubles.Max();
            YMin = doubles.Min();
            YAxisTicks = doubles;
        }

        public void SetSingleShape<T>( IGraphLayer shape ) where T:IGraphLayer
        {
            // Keeps at most one shape of type T by removing earlier ones first. The shape may be
            // passed typed as a base class (331 passes TppLineShape with T = TppLeft/RightLineShape).
            RemoveShapes<T>();
            AddShape( shape );
        }

        /// <summary>
        /// Raises GraphClicked with the point unchanged; handlers decide which curve the point
        /// hits.
        /// </summary>
        internal void SelectCurve( Point clickPoint )
        {
            var args = new TympGraphEventArgs( TympGraphEvent.GraphClicked, clickPoint );
            TympGraphEventRaised(this, args);
        }


        /// <summary>
        /// Raises GuiUpdated on every size change. UpdateScreenCoordinates, by contrast, raises it
        /// only when the first tick moves.
        /// </summary>
        protected override void SizeChanged( SizeChangedEventArgs e )
        {
            
            base.SizeChanged(e);
            _cachedGraphWidth = e.NewSize.Width;
            
            // With the extended scale, -601..401 gives a span of 1002 and an axis width of 1000.
            var xSpan = XMax - XMin;
            
            var xAxisWidth = xSpan - (LowerLeftOffset + LowerRightOffset);

            var sizeInfo = new TympGraphSizeInfo(TympGraphVmAxisThickness, e.NewSize.Width, _firstTickCoordinate, xAxisWidth, xSpan);
            var args = new TympGraphEventArgs( TympGraphEvent.GuiUpdated, sizeInfo);
            TympGraphEventRaised( this, args );
        }
       

        class MedianShape : LineShape { }
        class TympNormAreaShape : LineShape
        {
            public TympNormAreaShape( CurveTypes curveType ) : base( curveType )
            {
            }
        }

        /// <summary>
        /// Once the base has rebuilt the converters, the view X of XMin + 1 is passed on so
        /// listeners learn where the axis starts. That point is the first tick on either scale,
        /// -400 or -600.
        /// </summary>
        public override void UpdateAxisConverters(Size graphSize)
        {
            base.UpdateAxisConverters(graphSize);

            var x = XConverter.ConvertToView(XMin + 1); // 1 is a margin
            UpdateScreenCoordinates(x);
        }

        
        private void UpdateScreenCoordinates(double value)
        {
            // Unchanged positions are dropped so that repeated converter rebuilds do not each
            // raise GuiUpdated.
            if (Helpers.AreApproxEqual(_firstTickCoordinate, value))
                return;
            _firstTickCoordinate = value;
          
            var xSpan = XMax - XMin;
          
            var xAxisWidth = xSpan - (LowerLeftOffset + LowerRightOffset);

            var sizeInfo = new TympGraphSizeInfo(TympGraphVmAxisThickness, _cachedGraphWidth, _firstTickCoordinate, xAxisWidth, xSpan);
            var args = new TympGraphEventArgs(TympGraphEvent.GuiUpdated, sizeInfo);
            TympGraphEventRaised(this, args);
        }


        public string GetLegendHeaderText()
        {
            return _legend.HeaderText;
        }
    }

 

    /// <summary>
    /// Turns test results into plottable curves and per-probe-tone Y scales; it holds no state
    /// between calls.
    /// </summary>
    public sealed class TympGuiCalculator
    {
        /// <summary>
        /// The left ear gets blue and any other value gets red. The curve is drawn through the
        /// baselined points.
        /// </summary>
        public LineShape GetShape( TympTestInfo info, Ear ear )
        {
            var lineShape = new LineShape(CurveTypes.Curve);

            var brush = ear == Ear.Left ? Brushes.Blue : Brushes.Red;
            lineShape.SetFormatting( brush, 1, 0 );

            var baselined = SubtractBaseLineCompPoints(info.Curve, info.Baseline);

            lineShape.SetLine(baselined);
            return lineShape;
        }
        /// <summary>
        /// Returns one tick collection per probe tone. Each collection is built from the lowest and
        /// highest baselined Y over all infos that share that tone.
        /// </summary>
        public Dictionary<int, DoubleCollection> FindScales( IEnumerable<TympTestInfo> infos )
        {
            var minMaxes = FindMinMax( infos );

            var scaleDictionary = new Dictionary<int, DoubleCollection>();
            foreach ( var kvp in minMaxes )
            {
                var scale = kvp.Value.Min.GetScale(kvp.Value.Max ).GetDoubles();

                scaleDictionary.Add(kvp.Key, scale);    
            }
          
            return scaleDictionary;
        }

        /// <summary>
        /// Merges extremes per probe tone. An existing entry seeds min and max, every point of the
        /// next curve can widen them, and the entry is rewritten only when either one changed. For
        /// example, two curves for one tone spanning 0.2..0.9 and 0.1..0.5 end as 0.1..0.9.
        /// </summary>
        Dictionary<int, MinMax> FindMinMax( IEnumerable<TympTestInfo> infos )
        {
            var minMaxSet = new Dictionary<int, MinMax>();
            // we need to handle this per probe tone
            // otherwise the zero value will always be included.
            foreach ( var info in infos )
            {

                MinMax minMax;
                var min = double.MaxValue;
                var max = double.MinValue;
                if (minMaxSet.TryGetValue(info.ProbeTone, out minMax))
                {
                    min = minMax.Min;
                    max = minMax.Max;

                };

                var baselined = SubtractBaseLineCompPoints(info.Curve, info.Baseline);
                foreach ( var s in baselined )
                {
                    min = Math.Min( min, s.Y );
                    max = Math.Max( max, s.Y );
                }

                if ( min != minMax.Min || max != minMax.Max )
                {
                    minMaxSet[info.ProbeTone] = new MinMax( min, max );
                }

            }
            return minMaxSet;
        }

        /// <summary>
        /// Each point keeps its pressure as X and takes Y = |admittance| − |baseline|. An
        /// admittance magnitude of 1.2 with baseline 0.3+0.4i (magnitude 0.5) gives 0.7. The
        /// baseline is cleaned once, before the loop.
        /// </summary>
        static List<ISymbol> SubtractBaseLineCompPoints( IEnumerable<AdmittancePressurePoint> admittancePressurePoints, System.Numerics.Complex baseline)
        {
            var appliedBaseLine = GetAppliedBaseline(baseline);

            var compPoints = new List<ISymbol>();
            foreach ( var a in admittancePressurePoints )
            {
                compPoints.Add( new ImmittanceShapeSymbol( a.Pressure,
                                                           a.Admittance.Magnitude -
                                                           appliedBaseLine.Magnitude ) );
            }
            return compPoints;
        }

        // we expect nan or a valid numer
        // if nan return zero
        internal static System.Numerics.Complex GetAppliedBaseline(System.Numerics.Complex orgBaseline)
        {
            // Each NaN part becomes zero and a valid part is kept: (NaN, 2) gives (0, 2), (3, NaN)
            // gives (3, 0), and both NaN gives zero. A missing baseline therefore subtracts
            // nothing.
            bool isRealNaN = double.IsNaN(orgBaseline.Real);
            bool isImaginaryNaN = double.IsNaN(orgBaseline.Imaginary);
            if (!isRealNaN && !isImaginaryNaN)
                return orgBaseline;
            if (!isRealNaN)
                return new System.Numerics.Complex(orgBaseline.Real, 0);
            if (isImaginaryNaN)
                return new System.Numerics.Complex(); // both nan, return zero
            return new System.Numerics.Complex(0, orgBaseline.Imaginary);
        }
    }


    /// <summary>
    /// The report variant never adds a cursor shape.
    /// </summary>
    public class TympReportGraphVM : TympGraphVm
    {
        public TympReportGraphVM( bool useDefaultPressureScale, bool isManual, bool isReflex, string debugString )
          : base( useDefaultPressureScale, isManual, isReflex, false, debugString )
        {
        }

        /// <summary>
        /// Replaces the base behaviour instead of extending it. A zero or negative size, or an
        /// inverted range, leaves the old converters in place. The first-tick position is not
        /// recomputed here, so this path raises no GuiUpdated event.
        /// </summary>
        public override void UpdateAxisConverters(Size graphSize)
        {
            if ( graphSize.Width <= 0 || graphSize.Height <= 0 )
                return;
            if ( XMin > XMax || YMin > YMax )
                return;
            CachedSize = graphSize;

            var xConverter = CreateXConverter(graphSize.Width, XMin, XMax);
            var yConverter = CreateYConverter( graphSize.Height, YMin, YMax );

            XConverter = xConverter;
            YConverter = yConverter;
            // Shapes and ECV padding are refreshed only after both converters are assigned,
            // because UpdConvertersOnAllShapes reads YConverter.
            UpdConvertersOnAllShapes();
        }

        public bool ShowEcvLabel
        {
            get { return GetValue<bool>( "ShowEcvLabel" ); }
            set { SetValue( "ShowEcvLabel", value ); }
        }

        public bool ShowUnitBelowGraph
        {
            get { return GetValue<bool>( "ShowUnitBelowGraph" ); }
            set { SetValue( "ShowUnitBelowGraph", value ); }
        }
        public bool ShowUnitToTheRightOfGraph
        {
            get { return GetValue<bool>( "ShowUnitToTheRightOfGraph" ); }
            set { SetValue( "ShowUnitToTheRightOfGraph", value ); }
        }
    }

    public class TextSymbol
    {
        public string Text
        {
            get; set;
        }
        public Brush ForegroundColor
        {
            get; set;
        }
    }
}
