using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    internal class CurveParser<TPoint> : List<TPoint> where TPoint : class, IBasePoint
    {
        internal CurveParser(Curve curve1, Func<int, int, TPoint> createPoint) : this(curve1, null, null, createPoint, null, null)
        {
        }

        internal CurveParser(Curve curve1, Curve curve2, Func<int, int, int, TPoint> createPoint) : this(curve1, curve2, null, null, createPoint, null)
        {
        }

        internal CurveParser(Curve curve1, Curve curve2, Curve curve3, Func<int, int, int, int, TPoint> createPoint) : this(curve1, curve2, curve3, null, null, createPoint)
        {
        }


        /// <summary>
        /// Each public constructor sets exactly one factory and leaves the other two null, so the
        /// if-chain below calls only the factory that matches the curves passed in.
        /// </summary>
        private CurveParser(Curve curve1, Curve curve2, Curve curve3, Func<int, int, TPoint> createPoint1, Func<int, int, int, TPoint> createPoint2, Func<int, int, int, int, TPoint> createPoint3)
        {
            // When curve2 or curve3 is given, these checks read curve1.Resolution before the null
            // check on curve1 further down.
            if (curve2 != null)
            {
                if (curve1.Resolution != curve2.Resolution)
                {
                    throw new ArgumentException("Curve 1 and 2 must have same resolution");
                }
                if (curve1.cB.Length != curve2.cB.Length)
                {
                    throw new ArgumentException("Curve 1 and 2 must have same length");
                }
            }
            if (curve3 != null)
            {
                 if (curve1.Resolution != curve3.Resolution)
                {
                    throw new ArgumentException("Curve 1, 2 and 3 must have same resolution");
                }
                if (curve1.cB.Length != curve3.cB.Length)
                {
                    throw new ArgumentException("Curve 1, 2 and 3 must have same length");
                }
            }
            // A null curve1 gives an empty list. This return is reached only when curve2 and
            // curve3 are null as well.
            if (curve1 == null)
            {
                return;
            }
            int[] array;
            // Only R161 and R21 are accepted, and any other resolution throws. The frequency table
            // always comes from curve1, which the checks above have matched against the other
            // curves.
            if (curve1.Resolution == CurveType.CurveTypes.Resolution.R161)
            {
                array = CurveType.CurveTypes.r161Values.Values.ToArray<int>();
            }
            else
            {
                if (curve1.Resolution != CurveType.CurveTypes.Resolution.R21)
                {
                    throw new ArgumentException("Curve resolution must be R21 or R161");
                }
                array = CurveType.CurveTypes.r21Values.Values.ToArray<int>();
            }
            // A curve may be longer than the table, and its extra trailing entries are then
            // ignored. A curve shorter than the table throws.
            if (array.Length > curve1.cB.Length)
            {
                throw new ArgumentException("Curve length does not match resolution");
            }

            // Index i links the i-th table frequency to the i-th raw value of every curve. The raw
            // values are passed to the factory unconverted.
            for (int i = 0; i < array.Length; i++)
            {
                var point = default(TPoint);
                if (createPoint1 != null)
                {
                    point = createPoint1(array[i], curve1.cB[i]);
                }
                else if (createPoint2 != null)
                {
                    point = createPoint2(array[i], curve1.cB[i], curve2.cB[i]);
                }
                else if (createPoint3 != null)
                {
                    point = createPoint3(array[i], curve1.cB[i], curve2.cB[i], curve3.cB[i]);
                }
                // Dropped points make the list shorter than the table, so a list position does not
                // always match a table position.
                if (point.IsValid)
                {
                    Add(point);
                }
            }
        }
    }
    /// <summary>
    /// Holds the shared marker check and conversion of values. The frequency is kept as a raw int,
    /// while input and output are divided by ten, so an input of 655 is stored as 65.5.
    /// </summary>
    internal abstract class BasePoint
    {
        public BasePoint(int frequency, int inputcB, int outputcB)
        {
            // If any of the three values equals -32767, the point is invalid, and all three fields
            // stay at zero.
            IsValid = ((frequency != -32767) && (inputcB != -32767)) && (outputcB != -32767);
            if (!IsValid)
            {
                return;
            }
            _frequency = frequency;
            _input = CommonParsers.ToDouble(inputcB);
            _output = CommonParsers.ToDouble(outputcB);
        }

        public bool IsValid { get; private set; }
        protected internal int _frequency;
        protected internal double _input;
        protected internal double _output;
    }
}
