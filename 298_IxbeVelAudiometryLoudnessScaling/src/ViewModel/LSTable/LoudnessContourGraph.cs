/*
 * Draws one ear's loudness curves as coloured lines over a black baseline and keeps the plot area
 * at a fixed aspect ratio. UpdateData rebuilds all series from a dictionary of curves. A graph is
 * resized by changes to its observed size when it is flagged IsParent, or at any time by an
 * explicit OverrideGraphSize call. Either way it fits the ratio into the space, applies the result
 * through UpdateGraph and then raises GraphSizeChanged with the new size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
    public class LoudnessContourGraph : LoudnessGraphBase
    {
        /// <summary>
        /// X range of the baseline that UpdateData draws at y = 0.
        /// </summary>
        private double _xAxisMin = 100;
        private double _xAxisMax = 9000;

        /// <summary>
        /// Only a parent follows its own observed size; other graphs are sized only through the
        /// OverrideGraphSize overload that takes a width and height.
        /// </summary>
        public bool IsParent { get; set; }

        public string YAxisCaption
        {
            get { return GetValue<string>();}
            set { SetValue(value); }
        }
        public string XAxisCaption
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Raised after every UpdateGraph, whether the resize came from an observed size or an
        /// explicit call.
        /// </summary>
        public event EventHandler<GraphSizeChangedEventArgs> GraphSizeChanged;

        protected virtual void OnOverrideGraphSizeChanged()
        {
            GraphSizeChanged?.Invoke(this, new GraphSizeChangedEventArgs(GraphWidth, GraphHeight));
        }

        public override double ObservedHeight
        {
            get { return GetValue<double>(); }
            set
            {
                // A zero size is ignored, so the graph keeps its current size.
                if (value.Equals(0)) { return; }

                // The graph is resized only when SetValue returns true.
                if (SetValue(value))
                {
                    OverrideGraphSize();
                }
            }
        }

        public override double ObservedWidth
        {
            get { return GetValue<double>(); }
            set
            {
                if (value.Equals(0)) { return; }

                if (SetValue(value))
                {
                    OverrideGraphSize();
                }
            }
        }

        public LoudnessContourGraph(EarState earState, string xAxisCaption, string yAxisCaption) : base(earState)
        {
            // Default size, also used by GetDesiredGraphSize when a given dimension is NaN or
            // zero.
            OriginalWidth = GraphWidth = 312;
            OriginalHeight = GraphHeight = 316;
            // Writes the backing value by name, because the ShowHeader setter discards
            // assignments.
            SetValue(nameof(ShowHeader), true);
            XAxisCaption = xAxisCaption;
            YAxisCaption = yAxisCaption;
        }

        public override bool ShowHeader
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                // ignore
            }
        }

        public void UpdateData(ILoudnessSymbolProvider loudnessSymbolProvider, double markerSize, LoudnessScalingMeasurement loudnessScalingMeasurement, DateTime timeStamp, IReadOnlyDictionary<int, IEnumerable<Point>> measurement)
        {
            // Clearing first means each call replaces all layers instead of adding to them.
            Series.Clear();

            var background = new LineShape();
            background.SetLine(new List<ISymbol>
            {
                CreateSymbol(_xAxisMin, 0, null),
                CreateSymbol(_xAxisMax, 0, null)
            });
            background.SetFormatting(Brushes.Black, 0.6, markerSize);
            Series.Add(background);

            // With no measurement only the baseline remains and the header keeps its previous
            // value.
            if (loudnessScalingMeasurement == null) return;

            var layersToAdd = new List<IGraphLayer>();

            Header = UpdateHeader(loudnessScalingMeasurement.MeasurementConditions, timeStamp);

            foreach (var loudnessCurve in measurement)
            {
                // The curve's key, as text, labels every point of that curve.
                var symbols = loudnessCurve.Value.Select(point => CreateSymbol(point.X, point.Y, new CategorySymbol(loudnessCurve.Key.ToString(), markerSize))).ToList();

                var approxLine = new LineShape(default(CurveTypes));
                // Right-ear curves are red; Left and Both are drawn blue.
                approxLine.SetFormatting(EarState == EarState.Right ? Brushes.Red : Brushes.Blue, 1, markerSize);
                approxLine.SetLine(symbols);

                layersToAdd.Add(approxLine);
            }

            Series.AddRange(layersToAdd);
        }

        public override double GetHeight()
        {
            return GraphHeight;
        }

        public override void OverrideGraphSize(double actualWidth, double actualHeight)
        {
            var desiredSize = GetDesiredGraphSize(actualWidth, actualHeight);
            UpdateGraph(desiredSize);
        }

        public override void OverrideGraphSize()
        {
            if (!IsParent) { return; }

            OverrideGraphSize(ObservedWidth, ObservedHeight);
        }

        private Size GetDesiredGraphSize(double actualWidth, double actualHeight)
        {
            // Width-to-height ratio of the plot area, without the axis margins.
            var aspectRatio = 0.91493;

            var observedHeight = double.IsNaN(actualHeight) || actualHeight.Equals(0) ? OriginalHeight : actualHeight;
            var observedWidth = double.IsNaN(actualWidth) || actualWidth.Equals(0) ? OriginalWidth : actualWidth;

            var availableSize = new Size(observedWidth, observedHeight);

            return GetSizeForFixedAspectRatio(aspectRatio, availableSize);
        }

        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size finalSize;
            finalSize = new Size();

            var availableH = availableSize.Width - AxisThickness.Left - AxisThickness.Right;
            var availableV = availableSize.Height - AxisThickness.Top - AxisThickness.Bottom;

            // With zero axis margins, 400x300 gives 1.333 >= 0.91493, so the width shrinks to 300
            // * 0.91493 = 274.48 at height 300. 200x400 gives 0.5, so the height becomes 200 /
            // 0.91493 = 218.6 at width 200.
            if (availableH / availableV >= aspectRatio)
            {
                // available size is wider than the required size
                finalSize.Width = availableV * aspectRatio + AxisThickness.Left + AxisThickness.Right;
                finalSize.Height = availableSize.Height;
            }
            else // available size is higher than the required size
            {
                finalSize.Height = availableH / aspectRatio + AxisThickness.Top + AxisThickness.Bottom;
                finalSize.Width = availableSize.Width;
            }

            return finalSize;
        }

        protected override void UpdateGraph(Size desiredSize)
        {
            // this sets the size of the graph including title, axes etc.
            base.UpdateGraph(desiredSize);

            // Raised after the base update, so the event carries GraphWidth and GraphHeight as
            // they stand after it.
            OnOverrideGraphSizeChanged();
        }
    }
}
