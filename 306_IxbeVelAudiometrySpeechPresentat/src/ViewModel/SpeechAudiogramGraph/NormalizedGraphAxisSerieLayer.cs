/*
 * Turns a sequence of ISymbol points into view-space tick marks for an axis-like series line. Each
 * point becomes a vertical segment centred on its Y and reaching MedianInterval to either side.
 * Every point after the first also carries a shorter child segment halfway between it and the
 * previous point. SetLine stores the points and UpdateConverters swaps the axis converters, and
 * both rebuild ScalePointsCollection through ResetPoints. MedianInterval is read during that
 * rebuild, so SetFormatting should run before them.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using NorsaVel.GraphLibrary;
    using NorsaVel.GraphLibrary.Converters;
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.WpfMvvm;

    public class NormalizedGraphAxisSerieLayer : ViewModelBase, IGraphLayer
    {
        /// <summary>
        /// Kept so UpdateConverters can rebuild the ticks without the caller passing the points
        /// again; null until SetLine is called.
        /// </summary>
        private IEnumerable<ISymbol> _symbols;

        public bool XAxisUsePercentageConverter { get; set; }

        public bool YAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// One entry per input symbol. It is cleared and refilled in place on each rebuild, so a
        /// binding to it keeps the same instance.
        /// </summary>
        public ObservableCollection<NormalizedSymbol> ScalePointsCollection
        {
            get { return GetValue<ObservableCollection<NormalizedSymbol>>("ScalePointsCollection"); }
            private set { SetValue("ScalePointsCollection", value); }
        }

        /// <summary>
        /// Half-height of each main tick in data Y units, applied before conversion; child ticks
        /// use a fifth of the full span (MedianInterval / 2.5 each side).
        /// </summary>
        public double MedianInterval
        {
            get { return GetValue<double>("MedianInterval"); }
            private set { SetValue("MedianInterval", value); }
        }

        public Brush LineBrush
        {
            get { return GetValue<Brush>("LineBrush"); }
            private set { SetValue("LineBrush", value); }
        }

        public double LineThickness
        {
            get { return GetValue<double>("LineThickness"); }
            private set { SetValue("LineThickness", value); }
        }

        public double SymbolSize
        {
            get { return GetValue<double>("SymbolSize"); }
            private set { SetValue("SymbolSize", value); }
        }

        public Point StartPoint
        {
            get { return GetValue<Point>("StartPoint"); }
            set { SetValue("StartPoint", value); }
        }

        public Point EndPoint
        {
            get { return GetValue<Point>("EndPoint"); }
            set { SetValue("EndPoint", value); }
        }

        public bool VerticalOrientation
        {
            get { return GetValue<bool>("VerticalOrientation"); }
            set { SetValue("VerticalOrientation", value); }
        }

        public bool IsVisibleShape
        {
            get { return GetValue<bool>("IsVisibleShape"); }
            set { SetValue("IsVisibleShape", value); }
        }

        /// <summary>
        /// Until UpdateConverters is called, both axes go through a NoConverter.
        /// </summary>
        private IGraphViewConverter _xConverter = new NoConverter();
        private IGraphViewConverter _yConverter = new NoConverter();

        public NormalizedGraphAxisSerieLayer()
        {
            ScalePointsCollection = new ObservableCollection<NormalizedSymbol>();
            // Defaults are a black brush, line thickness 1, symbol size 1 and median interval 5.
            SetFormatting(Brushes.Black, 1, 1, 5);
            IsVisibleShape = true;
        }

        /// <summary>
        /// Replacing the converters rebuilds the ticks immediately. With no symbols set, the
        /// existing ticks are left as they were.
        /// </summary>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            _xConverter = xConverter;
            _yConverter = yConverter;
            ResetPoints();
        }

        public void SetFormatting(Brush lineBrush, double lineThickness, double symbolSize, double medianInterval)
        {
            SymbolSize = symbolSize;
            LineBrush = lineBrush;
            LineThickness = lineThickness;
            MedianInterval = medianInterval;
        }

        /// <summary>
        /// The sequence is held by reference and enumerated again on each rebuild.
        /// </summary>
        public void SetLine(IEnumerable<ISymbol> symbols)
        {
            _symbols = symbols;

            ResetPoints();
        }

        private void ResetPoints()
        {
            // Null or empty input returns without clearing anything, so the previous ticks,
            // StartPoint and EndPoint stay in place.
            if (_symbols == null || !_symbols.Any())
            {
                return;
            }

            SetHorizontalOrientationPoints();
        }

        private void SetHorizontalOrientationPoints()
        {
            ScalePointsCollection.Clear();

            var first = _symbols.First();
            // The start is the first symbol converted to view space, not the point with the
            // smallest X.
            StartPoint = new Point(ConvertToView(NormPoint.X, first.X), ConvertToView(NormPoint.Y, first.Y));

            // lastPoint tracks the largest converted X, starting from 0; lastX = -1 marks that no
            // previous point exists yet.
            var lastPoint = 0.0;
            var lastX = -1.0;

            foreach (var pivotPoint in _symbols)
            {
                var xValue = ConvertToView(NormPoint.X, pivotPoint.X);

                if (xValue >= lastPoint)
                {
                    lastPoint = xValue;
                }

                // For Y = 50 and MedianInterval = 10 the main tick runs from 40 to 60 in data
                // units.
                var medianTop = pivotPoint.Y - MedianInterval;
                var medianBottom = pivotPoint.Y + MedianInterval;

                NormalizedSymbol normalSymbol = null;

                // Example: previous X 20, current X 40 gives diff 10, so the child sits at X 30,
                // spanning Y 46 to 54 when MedianInterval is 10.
                if (lastX != -1)
                {
                    var diff = (pivotPoint.X - lastX) /2;
                    var medianReduceBottom = pivotPoint.Y - (MedianInterval/2.5);
                    var medianReduceTop = pivotPoint.Y + (MedianInterval/2.5);

                    normalSymbol = new NormalizedSymbol(
                    ConvertToView(NormPoint.X, lastX +diff),
                    ConvertToView(NormPoint.X, lastX +diff),
                    ConvertToView(NormPoint.Y, medianReduceBottom),
                    ConvertToView(NormPoint.Y, medianReduceTop),
                    null,
                    null);
                }

                var normalizedSymbol = new NormalizedSymbol(
                    xValue,
                    xValue,
                    ConvertToView(NormPoint.Y, medianTop),
                    ConvertToView(NormPoint.Y, medianBottom),
                    pivotPoint.Symbol,
                    normalSymbol);

                // Stored unconverted because the next midpoint is computed in data units before
                // conversion.
                lastX = pivotPoint.X;

                ScalePointsCollection.Add(normalizedSymbol);
            }

            // Reusing StartPoint.Y keeps the baseline horizontal whatever the last symbol's Y is.
            EndPoint = new Point(lastPoint, StartPoint.Y);
        }

        /// <summary>
        /// Routes a value through the converter of the chosen axis; -1 is returned only for an enum
        /// value other than X or Y.
        /// </summary>
        private double ConvertToView(NormPoint pointToconvert, double input)
        {
            switch (pointToconvert)
            {
                case NormPoint.X:
                    return _xConverter.ConvertToView(input);
                case NormPoint.Y:
                    return _yConverter.ConvertToView(input);
                default:
                    return -1;
            }
        }

        private enum NormPoint
        {
            X,
            Y
        }
    }
}
