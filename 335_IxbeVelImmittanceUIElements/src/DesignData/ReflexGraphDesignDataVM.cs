/*
 * Supplies sample data for the reflex graph at design time, either as four stepped reflex curves
 * or as one interpolated decay curve. The constructor first replaces OtherShapes with a solid zero
 * line and a dashed threshold line. It then fills Shapes according to the chosen signal, and it
 * sets DesignSize last so the axis converters are rebuilt for 460 by 93. The decay curve is
 * sampled every 5 ms through CalcY. CalcY keeps its current segment in three fields between calls,
 * so it must be called with x rising from exactly 0.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ReflexGraphDesignDataVM
        : ReflexGraphVM
    {
        /// <summary>
        /// Only Decay changes the data. Screening and Threshold both produce the four reflex
        /// shapes.
        /// </summary>
        public enum SimulateSignal
        {
            Screening,
            Threshold,
            Decay
        }

        private Size _size;

        public ReflexGraphDesignDataVM() : this(SimulateSignal.Threshold) { }
        /// <summary>
        /// These are the corner points of the decay curve, in rising X order. CalcY draws straight
        /// lines between neighbouring points.
        /// </summary>
        private Point[] points = new Point[]
        {
            new Point(0.0, 00.000),
            new Point(0.25, -0.020),
            new Point(0.5, -0.075),
            new Point(8.20, -0.050),
            new Point(8.50, -0.035),
            new Point(9.50, -0.010),
            new Point(11.01, -0.001)
        };

        public ReflexGraphDesignDataVM(SimulateSignal signal)
            : base("Design")
        {
            // Clearing OtherShapes first leaves exactly the two reference lines added below.
            OtherShapes.Clear();
            AddZeroLevelLine();
            AddReflexThresholdLine();
            AdmittanceUnitString = "mmho";
            if (signal == SimulateSignal.Decay)
            {
                FillGraphWithDecayData();
            }
            else
            {
                FillGraphWithReflexData();
            }
            DesignSize = new Size(460.0, 93.0);
        }

        private void FillGraphWithReflexData()
        {
            Shapes.Clear();
            // This adds four shapes built with i = 0 to 3, each dipping one step deeper than the
            // last.
            for (int i = 0; i < 4; ++i)
            {
                var shape = new ReflexShapeDesignDataVM(i);
                Shapes.Add(shape);
            }
        }

        public Size DesignSize
        {
            get { return _size; }
            set
            {
                _size = value;
                UpdateAxisConverters(_size);
            }
        }

        /// <summary>
        /// This draws a dashed horizontal line at -0.030, with 6-unit dashes and 3-unit gaps,
        /// spanning x from 0 to 1000 so it crosses the whole visible range.
        /// </summary>
        private void AddReflexThresholdLine()
        {
            double level = -0.030;
            var shape = new LineShape(CurveTypes.Line);
            List<ISymbol> values = new List<ISymbol>();
            values.Add(new ImmittanceShapeSymbol(0, level));
            values.Add(new ImmittanceShapeSymbol(1000, level));
            shape.SetLine(values);
            shape.SetFormatting(Brushes.DarkGray, 1.0, 0, new DoubleCollection { 6, 3 });
            AddToOtherShapes(shape);
        }

        /// <summary>
        /// Toevoegen nulniveau
        /// </summary>
        private void AddZeroLevelLine()
        {
            // This is the same 0 to 1000 line as the threshold line, but solid and at level 0.
            double level = 0.0;
            var shape = new LineShape(CurveTypes.Line);
            List<ISymbol> values = new List<ISymbol>();
            values.Add(new ImmittanceShapeSymbol(0, level));
            values.Add(new ImmittanceShapeSymbol(1000, level));
            shape.SetLine(values);
            shape.SetFormatting(Brushes.DarkGray, 1.0, 0);
            AddToOtherShapes(shape);
        }

        private void FillGraphWithDecayData()
        {
            double totalTime = 11;
            double step = 5.0/ 1000.0; // 5 ms
            Shapes.Clear();
            // Stimulus begins at 0 and ends at 8.5, which matches the corner where the
            // interpolated curve starts to recover towards 0.
            var shape = new ReflexShapeVM("No debug string")
            {
                TotalTime = totalTime,
                StimBeginValue = 0.0,
                StimEndValue = 8.5
            };
            List<Point> values = new List<Point>();
            double x = 0;
            // x accumulates in 0.005 steps up to just below 11, so it never passes the last corner
            // at 11.01. The first call gets x exactly 0, which resets the CalcY state.
            while (x < totalTime)
            {
                values.Add(new Point(x, CalcY(x,points)));
                x += step;
            }
            shape.ValuePoints = values;
            Shapes.Add(shape);
        }

        /// <summary>
        /// CalcY does linear interpolation between pBefore and pBelow. When x moves past pBelow.X,
        /// it scans forward from indexBelow for the first corner beyond x. Example: x = 0.3 passes
        /// 0.25, the scan stops at (0.5, -0.075), the slope is -0.055 / 0.25 = -0.22, and y = 0.05
        /// * -0.22 - 0.020 = -0.031.
        /// </summary>
        double CalcY(double x, Point[] points)
        {
            // x = 0 restarts the scan at the first segment, which makes repeated fills begin from
            // a known state.
            if (x == 0)
            {
                pBefore = points[0];
                pBelow = points[1];
                indexBelow = 1;
            }
            // When x equals pBelow.X exactly, the current segment is kept and pBelow.Y is
            // returned. If no corner lies beyond x, the last segment is extended.
            if (x > pBelow.X)
            {
                for (int i = indexBelow++; i < points.Length; i++)
                {
                    if (i >= 1)
                    {
                        var point = points[i];
                        if (x < point.X)
                        {
                            pBefore = points[i - 1];
                            pBelow = point;
                            indexBelow = i;
                            break;
                        }
                    }
                }                
            }
            // The slope divides by the segment width, which stays nonzero as long as the corner X
            // values strictly increase.
            double slope = (pBelow.Y - pBefore.Y) / (pBelow.X - pBefore.X);
            double origin = pBefore.Y;
            return (x - pBefore.X) * slope + origin;
        }

        /// <summary>
        /// pBefore, pBelow and indexBelow hold the current segment between CalcY calls.
        /// </summary>
        private Point pBefore ;

        private Point pBelow;

        private int indexBelow ;

        /// <summary>
        /// The fixed seed 0 makes Random return the same noise sequence on every run.
        /// </summary>
        System.Random rnd = new Random(0);
        
        private double AddNoise(double val)
        {
            double noise = (rnd.NextDouble() - 0.5) / 500.0;  //  [-0.001 .. 0.001]
            return val + noise;
        }
    }
}
