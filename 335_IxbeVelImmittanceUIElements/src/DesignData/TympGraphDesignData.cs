/*
 * Supplies sample data for the tympanogram graph and its result table at design time. The graph
 * constructor sets a rectangular norm area, a bell-shaped curve peaking at x = 0, Y ticks, and an
 * axis range from -400 to 200 by -0.5 to 1.5. It also sets left and right ECV bars and border
 * styling. DesignSize is assigned last, and its setter removes 120 pixels from both width and
 * height before rebuilding the converters. The result table holds three rows, and the third row is
 * marked as not included.
 */
#region using

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

#endregion

namespace IxbeVel.Immittance.UIElements.DesignData
{
    /// <summary>
    ///     vm met resultaten
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class TympGraphDesignVm : UIElements.Tymp.TympGraphVm
    {
        /// <summary>
        /// The curve uses 360 samples, spread over the 600-unit x span.
        /// </summary>
        private const int pointsPerCurve = 360;
        private Size _designSize;

        public TympGraphDesignVm()
            : this(new Size(360.0, 300.0))
        {
        }

        public TympGraphDesignVm(Size designSize)
        {
            // The norm area is a rectangle from x -100 to 50 and from y 0.29 to 1.49.
            UpdateNormArea(new List<Point>
            {
                new Point(-100.0, 0.29),
                new Point(50, 0.29),
                new Point(50, 1.49),
                new Point(-100, 1.49)
            });
            ShowNormArea = true;
            FillGraphWithData();
            UpdateYAxis(new DoubleCollection { 1.5, 1.25, 1.00, 0.75, 0.50, 0.25, 0.00, -0.25 });
            XMin = -400;
            XMax = 200;
            YMin = -0.5;
            YMax = 1.5;
            TympUnit = "ml";
            // These axis margins are 60 pixels left and right and 30 pixels top and bottom.
            TympGraphVmAxisThickness = new Thickness(60, 30, 60, 30);
            LeftECVBarGraphVm = new ECVBarGraphVMDD
            {
                BarBrush = Brushes.Blue,
            };
            RightECVBarGraphVm = new ECVBarGraphVMDD
            {
                BarBrush = Brushes.Red,
            };
            EcvBarOverflowVisibility = false;
            GraphBorderThickness = 1.0;
            GraphBorderBrush = Brushes.Green;
            DesignSize = designSize;
        }

        public Size DesignSize
        {
            get { return _designSize; }
            set
            {
                _designSize = value;
                // With the default 360 by 300, the converters get 240 by 180.
                var sizeMinusMargins = new Size(_designSize.Width - 120.0, _designSize.Height - 120);
                UpdateAxisConverters(sizeMinusMargins);
            }
        }

        protected override void UpdConvertersOnAllShapes()
        {
            base.UpdConvertersOnAllShapes();
            var xConv = XConverter;
            var yConv = YConverter;
        }

        private void FillGraphWithData()
        {
            var curveData = BellCurve();
            var shape = new LineShape();
            shape.SetFormatting(Brushes.DarkGreen,1.0,0.0);
            Shapes.Add(shape);
            var values = new List<ISymbol>();
            for (int i = 0; i < curveData.Length; i++)
            {
                double y = curveData[i];
                // i*600/pointsPerCurve is evaluated in integer arithmetic before it is converted
                // to double. So i = 1 gives 1 and x = -399, and i = 359 gives 598 and x = 198.
                double x = i*600/pointsPerCurve - 400;
                values.Add(new ImmittanceShapeSymbol(x,y));
            }
            shape.SetLine(values);
        }

        private double[] BellCurve()
        {
            var values = new double[pointsPerCurve];
            for (int i = 0; i < pointsPerCurve; i++)
            {
                // This is (i/18 - 40/3) squared, because 1.8/32.4 = 1/18 and dividing by 2 and
                // then by 0.5 cancels out. At i = 240, p = 0 and y = 1, which plots at x = 0. At i
                // = 258, p = 1 and y is about 0.37.
                double p = System.Math.Pow(1.8/32.4*i - 10.0 - 10.0/3.0, 2.0)/2.0/0.5;
                double y = 1.0/(System.Math.Exp(p));
                values[i] = y;
            }
            return values;
        }
    }


    [ExcludeFromCodeCoverage]
    public class TympResultTableDesignVM : UIElements.Tymp.TympResultTableVM
    {
        public TympResultTableDesignVM()
            : base(false, "No debug string")
        {
            EcvUnit = "ml";
            SaUnit = "mmho";
            // The first two rows carry "L" and are included. The third row carries "R" and is
            // excluded.
            ResultsEntries.Add(new UIElements.Tymp.TympResultRowEntry(this, 0, 226, -100, 1.1, 1.2, "100", "C", "L", true, false, false)
            {
                Included = true
            });
            ResultsEntries.Add(new UIElements.Tymp.TympResultRowEntry(this, 0, 1000, -75, 1.1, 0.6, "-", "C", "L", true, false, false)
            {
                Included = true
            });
            ResultsEntries.Add(new UIElements.Tymp.TympResultRowEntry(this, 0, 226, -150, 0.9, 1.2, "98", "C", "R", true, false, false)
            {
                Included = false
            });
        }
    }
}
