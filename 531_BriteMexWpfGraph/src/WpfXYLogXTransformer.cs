using System;
using System.Collections.Generic;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// The base transformer works in log space: its X limits hold log values, while XMin and XMax
    /// here take and return data values. For base 10 and xMin 100, base.XMin is 2.
    /// </summary>
    public class WpfXYLogXTransformer : WpfXYTransformer
    {
        private double logBase;

        /// <summary>
        /// It is possible to use something else than 10 as the logarithmic base.
        /// I don't know what happens if you put something &lt; 1 though.
        /// </summary>
        /// <param name="xMin">Minimum value x1-axis</param>
        /// <param name="xMax">Maximum value x1-axis</param>
        /// <param name="yMin">Minimum value x2-axis</param>
        /// <param name="yMax">Maximum value x2-axis</param>
        /// <param name="logBase">Base in logaritmic scale</param>
        public WpfXYLogXTransformer(double xMin,
                                    double xMax,
                                    double yMin,
                                    double yMax,
                                    double logBase)
            : base(Math.Log(xMin, logBase), Math.Log(xMax, logBase), yMin, yMax)
        {
            this.logBase = logBase;
        }

        public static WpfXYLogXTransformer Create_XYLogX_From(List<double> paramList)
        {
            return new WpfXYLogXTransformer(paramList[0],
                                            paramList[1],
                                            paramList[2],
                                            paramList[3],
                                            paramList[4]);
        }

        public override double XMin
        {
            get
            {
                // Converting back through Pow can give a value slightly off from the one set, e.g.
                // not exactly 100.
                return Math.Pow(this.logBase, base.XMin);
            }
            set
            {
                base.XMin = Math.Log(value, logBase);
            }
        }

        public double LogXMin
        {
            get
            {
                return base.XMin;
            }
        }

        public override double XMax
        {
            get
            {
                return Math.Pow(this.logBase, base.XMax);
            }
            set
            {
                base.XMax = Math.Log(value, logBase);
            }
        }

        public double LogXMax
        {
            get
            {
                return base.XMax;
            }
        }

        /// <summary>
        /// Infinite input maps to the extreme doubles instead of going through Math.Log; zero or
        /// negative x gives a non-finite log.
        /// </summary>
        public override double P1_2Canvas(double x)
        {
            if (Double.IsNegativeInfinity(x))
                return Double.MinValue;
            if (Double.IsPositiveInfinity(x))
                return Double.MaxValue;
            double logX = Math.Log(x, logBase);
            return base.P1_2Canvas(logX);
        }

        //Overridden to transform back and convert to a "user-point"

        public override double Canvas2_P1(double cx)
        {
            // The inverse of the log mapping: the base returns log space, and Pow gives the data
            // value back, e.g. 2 in base 10 gives 100.
            double x1 = base.Canvas2_P1(cx);
            //Pow function actually reqresents Log_b^-1(x) for logbase 10 and 2. 
            return Math.Pow(logBase, x1);
        }
    }
}
