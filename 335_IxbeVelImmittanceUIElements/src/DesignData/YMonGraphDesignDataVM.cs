/*
 * Supplies sample data for the Y-monitoring graph at design time: one sine curve of 360 samples
 * with amplitude 0.02 over x from 0 to nearly 30. The constructor builds the curve first and
 * assigns DesignSize last. Its setter removes 121 pixels from the width and 60 from the height
 * before rebuilding the axis converters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class YMonGraphDesignDataVM
        : YMonitoring.YMonGraphVM
    {
        private const int pointsPerCurve = 360;
        private Size _designSize;

        public YMonGraphDesignDataVM()
            : this(new Size(600.0, 200.0))
        {
        }

        public YMonGraphDesignDataVM(Size designSize)
        {
            AdmittanceUnitString = "ml";
            FillGraphWithData();
            DesignSize = designSize;
        }

        public Size DesignSize
        {
            get { return _designSize; }
            set
            {
                _designSize = value;
                // With the default 600 by 200, the converters get 479 by 140.
                var sizeMinusMargins = new Size(_designSize.Width - 1.0- 120, _designSize.Height - 60);
                UpdateAxisConverters(sizeMinusMargins);
            }
        }

        private void FillGraphWithData()
        {
            var curveData = SinCurve();
            var shape = new LineShape(CurveTypes.Line);
            shape.SetFormatting(System.Windows.Media.Brushes.DarkGreen, 1.0, 0.0);
            Shapes.Add(shape);
            var values = new List<ISymbol>();
            for (int i = 0; i < curveData.Length; i++)
            {
                double y = curveData[i];
                // The cast to double keeps the division fractional: i = 12 gives 12/360*30 = 1.0,
                // and the last sample, 359, gives about 29.92.
                double x = ((double) i)/pointsPerCurve*30.0;
                values.Add(new ImmittanceShapeSymbol(x, y));
            }
            shape.SetLine(values);
        }

        /// <summary>
        ///     Let's say the amplitude is 0.02 and  one sine wave = 6 sec
        /// </summary>
        /// <returns></returns>
        private double[] SinCurve()
        {
            var values = new double[pointsPerCurve];
            // This is PI/36 radians per sample, so one period spans 72 samples, or 72/360*30 = 6 x
            // units, which gives five periods over the curve.
            const double sineRad = System.Math.PI*5.0*2.0/360.0;
            const double amplitude = 0.02;
            for (int i = 0; i < pointsPerCurve; i++)
            {
                double p = sineRad*i;
                double y = amplitude*System.Math.Sin(p);
                values[i] = y;
            }
            return values;
        }
    }
}
