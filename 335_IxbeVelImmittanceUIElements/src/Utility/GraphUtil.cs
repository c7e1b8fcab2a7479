using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Immittance.UIElements.Utility
{
    /// <summary>
    /// An axis scale: evenly spaced ticks from Start in steps of Step.
    /// </summary>
    public struct Scale
    {
        public Scale(double start, double step, int count) : this()
        {
            Start = start;
            Step = step;
            Count = count;
        }

        public double Start { get; private set; }
        public double Step { get; private set; }
        public int Count { get; private set; }

        public DoubleCollection GetDoubles()
        {
            var ticks = new DoubleCollection();
            for (var i = 0; i < Count; i++)
            {
                ticks.Add(Math.Round(Start + i * Step, 10));
            }
            return ticks;
        }
    }

    public static class GraphUtil
    {
        /// <summary>
        /// A scale covering min..max with a round step (1, 2 or 5 times a power of ten) giving
        /// at most five intervals; for example 0..1.3 gives 0, 0.5, 1, 1.5. Equal ends get one step
        /// of 1 around them.
        /// </summary>
        public static Scale GetScale(this double min, double max)
        {
            if (max < min)
            {
                var t = min; min = max; max = t;
            }

            var range = max - min;
            if (range <= 0)
            {
                return new Scale(Math.Floor(min), 1, 2);
            }

            var rough = range / 5;
            var magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            var step = new[] { 1.0, 2.0, 5.0, 10.0 }.Select(f => f * magnitude).First(s => s >= rough);
            var start = Math.Floor(min / step) * step;
            var end = Math.Ceiling(max / step) * step;
            return new Scale(start, step, (int)Math.Round((end - start) / step) + 1);
        }

        /// <summary>
        /// The points as line symbols (x, y), in order.
        /// </summary>
        public static IEnumerable<ISymbol> GetSymbolPoints(this IEnumerable<Point> points)
        {
            return points.Select(p => (ISymbol)new ImmittanceShapeSymbol(p.X, p.Y)).ToList();
        }
    }
}
