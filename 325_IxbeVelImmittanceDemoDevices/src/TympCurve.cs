/*
 * Holds an ordered list of tympanogram points plus an optional sweep direction, and answers
 * lookups on it. These cover the point at pressure 200, the highest and lowest admittance
 * magnitudes, sub-ranges, and the point nearest a given pressure. The nearest-point search assumes
 * pressures rise along the list for a positive or unset direction and fall for a negative one.
 * Curve returns a copy of the list, while GetPoint and GetPointAt return the stored items
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    public sealed class TympCurve : ITympPointProvider
    {
        private readonly List<TympAdmittancePressurePointInfo> _curve = new List<TympAdmittancePressurePointInfo>();
        private readonly Maybe<SweepDirection> _direction = new Maybe<SweepDirection>();

        /// <summary>
        /// The points list is copied, so later changes to the caller's list do not reach this
        /// curve.
        /// </summary>
        internal TympCurve(List<TympAdmittancePressurePointInfo> points, Maybe<SweepDirection> sweepDirection)
        {
            _curve = new List<TympAdmittancePressurePointInfo>(points);
            _direction = sweepDirection;
        }

        internal TympCurve()
        {

        }

        internal List<TympAdmittancePressurePointInfo> Curve
        {
            get { return new List<TympAdmittancePressurePointInfo>(_curve); }
        }

        internal void AddPoint(TympAdmittancePressurePointInfo point)
        {
            _curve.Add(point);
        }

        internal TympAdmittancePressurePointInfo GetPoint(int index)
        {
            return _curve[index];
        }

        internal int Count { get { return _curve.Count; } }

        public List<AdmittancePressurePoint> GetAdmittancePressurePoints()
        {
            return _curve.Select(p => p.AdmittancePressurePoint).ToList();
        }

        /// <summary>
        /// Pressure is compared exactly with 200.0, falling back to the first point; an empty curve
        /// throws through First.
        /// </summary>
        internal TympAdmittancePressurePointInfo GetBasePoint()
        {
            var point = _curve.FirstOrDefault(apPoint => apPoint.AdmittancePressurePoint.Pressure == 200.0);
            return point ?? _curve.First();
        }

        /// <summary>
        /// The new curve shares the source's point objects and direction; GetRange throws when
        /// startIndex plus count runs past the end.
        /// </summary>
        internal static TympCurve GetFrom(TympCurve curve, int startIndex, int count)
        {
            return new TympCurve(curve._curve.GetRange(startIndex, count), curve._direction);
        }

        /// <summary>
        /// OrderByDescending is stable, so among equal magnitudes the earliest point wins; an empty
        /// curve throws.
        /// </summary>
        internal TympAdmittancePressurePointInfo GetMaxPoint()
        {
            return _curve.OrderByDescending(pointInfo => pointInfo.AdmittancePressurePoint.Admittance.Magnitude).First();
        }

        /// <summary>
        /// The last item of the descending order is the lowest magnitude; among ties it is the
        /// latest such point in the list.
        /// </summary>
        internal TympAdmittancePressurePointInfo GetMinPoint()
        {
            return _curve.OrderByDescending(pointInfo => pointInfo.AdmittancePressurePoint.Admittance.Magnitude).Last();
        }

        internal TympAdmittancePressurePointInfo GetFirstPoint()
        {
            return _curve.First();
        }

        internal TympAdmittancePressurePointInfo GetPointAt(int index)
        {
            return _curve.ElementAt(index);
        }

        /// <summary>
        /// An unset direction is handled like Positive.
        /// </summary>
        internal TympAdmittancePressurePointInfo GetClosestPoint(double pressure)
        {
            if (!_curve.Any())
            {
                throw new InvalidOperationException("Empty curve");
            }

            return (!_direction.Any() || _direction.Single() == SweepDirection.Positive)
                ? GetClosestPoint_PositiveDirection(pressure) 
                : GetClosestPoint_NegativeDirection(pressure);
        }

        /// <summary>
        /// Walks up the list to the first point whose pressure exceeds the target, then picks the
        /// nearer of that point and its predecessor. Example: pressures -100, 0 and 100 with target
        /// 30 give differences 130, 30 and -70, so 30 is compared with 70 and the 0 point is
        /// returned. Targets outside the curve clamp to the end point.
        /// </summary>
        private TympAdmittancePressurePointInfo GetClosestPoint_PositiveDirection(double pressure)
        {
            var diff1 = pressure - _curve[0].AdmittancePressurePoint.Pressure;
            if (diff1 < 0)
            {
                return _curve[0];
            }
            for (int i = 1; i < _curve.Count; i++)
            {
                var diff2 = pressure - _curve[i].AdmittancePressurePoint.Pressure;
                if (diff2 < 0)
                {
                    return GetClosestPoint(i - 1, diff1, i, diff2);
                }
                diff1 = diff2;
            }

            return _curve[_curve.Count - 1];
        }

        /// <summary>
        /// Mirror of the positive search, walking from the last point back toward the first, so the
        /// last point is treated as the lowest pressure.
        /// </summary>
        private TympAdmittancePressurePointInfo GetClosestPoint_NegativeDirection(double pressure)
        {
            var diff1 = pressure - _curve[_curve.Count - 1].AdmittancePressurePoint.Pressure;
            if (diff1 < 0)
            {
                return _curve[_curve.Count - 1];
            }

            for (int i = _curve.Count - 2; i >= 0; i--)
            {
                var diff2 = pressure - _curve[i].AdmittancePressurePoint.Pressure;
                if (diff2 < 0)
                {
                    return GetClosestPoint(i+1, diff1, i, diff2);
                }
                diff1 = diff2;
            }

            return _curve[0];
        }

        /// <summary>
        /// Ties go to index2, which in both searches is the point on the higher-pressure side.
        /// </summary>
        private TympAdmittancePressurePointInfo GetClosestPoint(int index1, double diff1, int index2, double diff2)
        {
            return Math.Abs(diff1) < Math.Abs(diff2) ? _curve[index1] : _curve[index2];
        }
    }
}
