/*
 * Supplies sample data for the live reflex graph at design time. AddData builds one noisy
 * three-part trace from a baseline, a dip and a recovery, and wraps it in a RightLeftLineShape.
 * The constructor then sets the axis range and DesignSize. The DesignSize setter rebuilds the axis
 * converters for 250 by 130.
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
    public class ReflexLiveGraphDesignDataVM
        : ReflexLiveGraphVM
    {
        private Size _designSize;

        public ReflexLiveGraphDesignDataVM()
        {
            AddData();
            XMax = 6;
            XMin = 0;
            YMax = 0.05;
            YMin = -0.15;
            DesignSize = new Size(250.0, 130.0);
        }

        public Size DesignSize
        {
            get { return _designSize; }
            set
            {
                _designSize = value;
                UpdateAxisConverters(_designSize);
            }
        }

        private void AddData()
        {
            // Samples are spaced 0.02 apart. The baseline runs to 0.2, the dip runs from 0.2 to
            // 1.7, and the recovery runs to 2.2.
            double interval = 0.02;
            const int levelOffset = 2;
            List<ISymbol> list = new List<ISymbol>();
            double begin = 0.2;
            double end = begin + 1.5;
            double totalDuration = end + 0.5;
            // This gives (1 + 2) * -0.025 = -0.075 as the depth of the dip.
            double levelVal = (1 + levelOffset) * -0.025;
            for (double time = 0; time < begin; time += interval)
            {
                double val = AddNoise(-0.010);
                list.Add(new ImmittanceShapeSymbol(time, val));
            }
            for (double time = begin;
                time < end;
                time += interval)
            {
                double val = AddNoise(levelVal);
                list.Add(new ImmittanceShapeSymbol(time, val));
            }
            for (double time = end;
                time < totalDuration;
                time += interval)
            {
                double val = AddNoise(-0.009);
                list.Add(new ImmittanceShapeSymbol(time, val));
            }
            // The shape receives XMax as it stands when AddData runs, because the constructor
            // calls AddData before assigning XMax = 6.
            var shape = new RightLeftLineShape(XMax);
            shape.SetFormatting(Brushes.Blue, 1.0);
            shape.SetLine(list);
            Shapes.Add(shape);
        }


        /// <summary>
        /// The seed 0 makes the noise repeat identically on each design-time load.
        /// </summary>
        System.Random rnd = new Random(0);

        private double AddNoise(double val)
        {
            double noise = (rnd.NextDouble() - 0.5) / 50.0;  //  [-0.01 .. 0.01]
            return val + noise;
        }
    }
}
