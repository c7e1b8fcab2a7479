/*
 * Draws an ETFP test onto an EtfpGraphVM: a single line for the pressure-over-time curve, coloured
 * by ear, and one two-point marker for each tube opening that has both an open and a close point.
 * Update with a null test clears markers, shapes and CurveTag. Otherwise it redraws the line,
 * rebuilds all markers and stores the test in CurveTag. Each marker's move event is forwarded
 * through the updater's own MarkerMovedEvent, with the updater as sender.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.ETFP;
#endregion

namespace IxbeVel.Immittance.Presentation.ETFP
{
    public class ETFPGraphUpdater 
    {
        public event EventHandler<TwoPointMarkerMoveEventArgs> MarkerMovedEvent;

        private EtfpGraphVM _graphVm;

        public ETFPGraphUpdater(EtfpGraphVM graphVm)
        {
            _graphVm = graphVm;
        }

        public EtfpGraphVM GraphVm
        {
            get { return _graphVm; }
        }

        public void Update(IETFPTest test)
        {
            if (test == null)
            {
                ClearAll();
                return;
            }

            FillShape(test);
            FillMarkers(test);
            _graphVm.CurveTag = test;
        }

        private void ClearAll()
        {
            _graphVm.MarkerShapes.Clear();
            _graphVm.Shapes.Clear();
            _graphVm.CurveTag = null;
        }

        private void FillMarkers(IETFPTest test)
        {
            _graphVm.MarkerShapes.Clear();

            // Markers are numbered in time order with separate counters for positive and other
            // openings. For openings at times 1 (positive), 2 (negative) and 3 (positive), the
            // labels get numbers 1, 1 and 2 after the open and close prefixes.
            var tubeOpenings = test.TubeOpenings.OrderBy(t => t.Time);

            int positiveCount = 1;
            int negativeCount = 1;

            foreach (ETFPTubeOpening t in tubeOpenings)
            {
                // An opening missing either point is skipped and does not use up a number, so the
                // numbering stays continuous.
                if (!t.Close.HasValue) continue;
                if (!t.Open.HasValue) continue;

                // The open and close values become WPF points through an explicit cast defined on
                // their type.
                var twoPointMarker = new TwoPointMarkerShape
                                         {
                                             ValueP1 = (Point)t.Open.Value,
                                             ValueP2 = (Point)t.Close.Value,
                                             ElementSize = 7.0
                                         };

                int markerIndex;

                if (t.IsPositive)
                {
                    markerIndex = positiveCount;
                }
                else
                {
                    markerIndex = negativeCount;
                }

                twoPointMarker.TextP1 = string.Format("{0}{1}", StringResource.ETFPOpenPrefix, markerIndex);
                twoPointMarker.TextP2 = string.Format("{0}{1}", StringResource.ETFPClosePrefix, markerIndex);

                twoPointMarker.MarkerMovedEvent += twoPointMarker_MarkerMovedEvent;

                _graphVm.MarkerShapes.Add(twoPointMarker);

                if (t.IsPositive)
                {
                    positiveCount++;
                }
                else
                {
                    negativeCount++;
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void twoPointMarker_MarkerMovedEvent(object sender, TwoPointMarkerMoveEventArgs e)
        {
            // Checks for subscribers before raising, and replaces the marker as sender with this
            // updater while passing the same arguments on.
            if (MarkerMovedEvent != null)
            {
                MarkerMovedEvent(this, e);
            }
        }

        private void FillShape(IETFPTest test)
        {
            // The first shape is reused as the curve line, and a new line is added only when the
            // collection is empty. If the first shape is not a LineShape, this cast throws.
            var line = (LineShape)_graphVm.Shapes.FirstOrDefault();
            if (line == null)
            {
                line = new LineShape(CurveTypes.None);
                _graphVm.Shapes.Add(line);
            }

            // The null-conditional call copes with a line whose Points collection is still null.
            line.Points?.Clear();

            //Formatting
            if (test.Ear == Ear.LeftEar)
            {
                line.SetFormatting(Brushes.Blue, 2.0, 0.0, null);
            }
            else
            {
                line.SetFormatting(Brushes.Red, 2.0, 0.0, null);
            }
            

            var sl = new List<ISymbol>();
            var points = test.Curve.ToArray();
            // Each curve sample becomes a symbol with time as x and pressure as y, kept in the
            // curve's own order.
            Array.ForEach(points, p => sl.Add(new ImmittanceShapeSymbol(p.Time, p.Pressure)));
            line.SetLine(sl);
        }

    }
}
