/*
 * View model for one frequency's loudness graph: it turns a fitted curve and the measured scaling
 * points into graph layers and sizes the graph from its width at a fixed ratio. UpdateData
 * replaces all layers at once, with the curve layer first and the measured-point layer second,
 * both red for the right ear and blue otherwise. Size changes flow from ObservedWidth and
 * ObservedHeight through OverrideGraphSize and GetDesiredGraphSize into UpdateGraph in the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols;


namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
    public class LoudnessFunctionGraph : LoudnessGraphBase
    {
        private const double _headerHeight = 40;

        public override double ObservedHeight
        {
            get { return GetValue<double>( "ObservedHeight" ); }
            set
            {
                // Zero is ignored, so the last non-zero size is kept.
                if ( value.Equals( 0.0 ) )
                    return;

                SetValue<double>( "ObservedHeight", value );
            }
        }

        public override double ObservedWidth
        {
            get { return GetValue<double>( "ObservedWidth" ); }
            set
            {
                if ( value.Equals( 0.0 ) )
                    return;

                SetValue<double>( "ObservedWidth", value );
            }
        }

        public int Frequency
        {
            get { return GetValue<int>( "Frequency" ); }
            private set { SetValue<int>( "Frequency", value ); }
        }

        public override bool ShowHeader
        {
            get { return GetValue<bool>( "ShowHeader" ); }
            set { SetValue<bool>( "ShowHeader", value ); }
        }

        public LoudnessFunctionGraph( EarState earState )
            : base( earState )
        {
            // Starts at 312 × 138 and also records that size as the fallback for observed sizes
            // that are NaN or 0.
            OriginalWidth = GraphWidth = 312;
            OriginalHeight = GraphHeight = 138;
        }

        public void UpdateData(ILoudnessSymbolProvider loudnessSymbolProvider, double markerSize, int frequency, MeasurementConditions conditions, DateTime timeStamp, MeasurementPrFrequency prFrequencyData, IFunctionGraphPoints functionGraphPointsForCurve)
        {
            // Layers are collected in a local list and added to Series in one AddRange after
            // Series is cleared.
            Series.Clear();
            Frequency = frequency;
            Header = UpdateHeader( conditions, timeStamp );
            var tempLayers = new List<IGraphLayer>();

            // Create and add function graph curve
            if (functionGraphPointsForCurve != null)
            {
                // User 50% level to scale y value
                var symbolPoints = new List<ISymbol>();
                // The five symbols go in the order FunctionGraphShape expects: start, lower Bezier
                // end, control point, upper Bezier end, end point; they carry no data context.
                symbolPoints.Add(CreateSymbol(functionGraphPointsForCurve.StartPoint.Level, functionGraphPointsForCurve.StartPoint.Loudness50PointScale, null));
                symbolPoints.Add(CreateSymbol(functionGraphPointsForCurve.LowerBezierPoint.Level, functionGraphPointsForCurve.LowerBezierPoint.Loudness50PointScale, null));
                symbolPoints.Add(CreateSymbol(functionGraphPointsForCurve.BezierControlPoint.Level, functionGraphPointsForCurve.BezierControlPoint.Loudness50PointScale, null));
                symbolPoints.Add(CreateSymbol(functionGraphPointsForCurve.UpperBezierPoint.Level, functionGraphPointsForCurve.UpperBezierPoint.Loudness50PointScale, null));
                symbolPoints.Add(CreateSymbol(functionGraphPointsForCurve.EndPoint.Level, functionGraphPointsForCurve.EndPoint.Loudness50PointScale, null));

                var funcLineShape = new FunctionGraphShape();
                funcLineShape.SetFormatting(EarState == EarState.Right ? (Brush)Brushes.Red : Brushes.Blue, 1, markerSize);
                funcLineShape.SetLine(symbolPoints);

                tempLayers.Add(funcLineShape);
            }

            if (prFrequencyData != null)
            {
                // Comment is replaced only when frequency data is given; otherwise the previous
                // comment stays.
                Comment = prFrequencyData.Comment;
                // Measured-point markers are 23% of markerSize and their connecting line has
                // thickness 0; the symbol provider receives each point's Excluded flag.
                var symbolSize = markerSize * 0.23;
                var symbolPoints = new List<ISymbol>();
                foreach (var scalePoint in prFrequencyData.ScalingPoints)
                {
                    var symbol = loudnessSymbolProvider.GetSymbol(symbolSize, symbolSize, scalePoint.Excluded);
                    symbolPoints.Add(CreateSymbol(scalePoint.Level, scalePoint.Loudness50PointScale, symbol));
                }

                CreateandAddLineShape(tempLayers, symbolPoints, 0, symbolSize);
            }

            Series.AddRange( tempLayers );
        }

        private void CreateandAddLineShape( ICollection<IGraphLayer> tempLayers, IEnumerable<ISymbol> symbolPoints, double thickness, double symbolSize, CurveTypes curveType = CurveTypes.Straight )
        {
            var lineShape = new LineShape(curveType);
            lineShape.SetFormatting(EarState == EarState.Right ? (Brush)Brushes.Red : Brushes.Blue, thickness, symbolSize);
            lineShape.SetLine( symbolPoints );
            tempLayers.Add( lineShape );
        }

        public override double GetHeight()
        {
            // Adds the 40-unit header band only when the header is shown.
            if ( ShowHeader )
            {
                return GraphHeight + _headerHeight;
            }
            return GraphHeight;
        }

        public override void OverrideGraphSize()
        {
            this.OverrideGraphSize( ObservedWidth, ObservedHeight );
        }

        public override void OverrideGraphSize( double actualWidth, double actualHeight )
        {
            // The height only feeds the NaN or zero fallback in GetDesiredGraphSize; the resulting
            // height is derived from the width alone.
            var height = actualHeight;
            if ( ShowHeader )
            {
                height += _headerHeight;
            }
            var desiredSize = GetDesiredGraphSize( actualWidth, height );
            UpdateGraph( desiredSize );
        }

        private Size GetSizeForFixedAspectRatio( double aspectRatio, Size availableSize )
        {
            Size desired = default(Size);

            // Height = (width - left - right axis margins) × ratio + top + bottom margins, and the
            // width passes through unchanged. With width 312 and margins 20/20/5/5: 287 × 0.44552
            // + 25 ≈ 152.9.
            double width = availableSize.Width - AxisThickness.Left - AxisThickness.Right;
            desired.Height = width * aspectRatio + AxisThickness.Top + AxisThickness.Bottom;
            desired.Width = availableSize.Width;

            return desired;
        }

        private Size GetDesiredGraphSize( double actualWidth, double actualHeight )
        {
            var angles = 0.44552;
            // NaN or zero falls back to the size set in the constructor.
            var newActualHeight = double.IsNaN( actualHeight ) || actualHeight.Equals( 0 ) ? OriginalHeight : actualHeight;
            var newActualWith = double.IsNaN( actualWidth ) || actualWidth.Equals( 0 ) ? OriginalWidth : actualWidth;

            var availableSize = new Size( newActualWith, newActualHeight );
            return GetSizeForFixedAspectRatio( angles, availableSize );
        }
    }
}
