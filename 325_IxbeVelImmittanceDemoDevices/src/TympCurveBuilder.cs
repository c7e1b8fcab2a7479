/*
 * Adjusts a list of tympanogram points before wrapping them in a TympCurve. It can shift every
 * admittance by a complex offset, truncate the list, and fix the sweep direction. AddOffset and
 * reversals write into the caller's own list until PrunePoints replaces it with a new one. Build
 * copies the points into the curve.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using System.Numerics;

namespace IxbeVel.Immittance.DemoDevices
{
    internal sealed class TympCurveBuilder
    {
        private List<TympAdmittancePressurePointInfo> _points;
        private Maybe<SweepDirection> _direction; 

        internal TympCurveBuilder(List<TympAdmittancePressurePointInfo> points)
        {
            _points = points;
            _direction = new Maybe<SweepDirection>();
        }

        internal TympCurve Build()
        {
            return new TympCurve(_points, _direction);
        }

        /// <summary>
        /// Each point is replaced by a new info object with the same pressure and Sleep, so info
        /// objects held elsewhere keep their old admittance.
        /// </summary>
        internal void AddOffset(double realOffset, double imaginaryOffset)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                var point = new AdmittancePressurePoint(_points[i].AdmittancePressurePoint.Pressure,
                    new Complex(_points[i].AdmittancePressurePoint.Admittance.Real + realOffset, _points[i].AdmittancePressurePoint.Admittance.Imaginary + imaginaryOffset));
                _points[i] = new TympAdmittancePressurePointInfo() { AdmittancePressurePoint = point, Sleep = _points[i].Sleep};
            }
        }

        /// <summary>
        /// Keeps the first maxIndex points, so maxIndex acts as a count; a value larger than the
        /// list throws.
        /// </summary>
        internal void PrunePoints(int maxIndex)
        {
            _points = _points.GetRange(0, maxIndex);
        }

        internal void SetDirection(SweepDirection newDirection)
        {
            if (AreOppositeDirections(_direction, newDirection))
            {
                _points.Reverse();
            }

            _direction = new Maybe<SweepDirection>(newDirection);
        }

        /// <summary>
        /// With no direction set yet, the list counts as Positive, so only a first direction of
        /// Negative reverses it.
        /// </summary>
        internal static bool AreOppositeDirections(Maybe<SweepDirection> dir1, SweepDirection dir2)
        {
            return dir1.Any() ? (dir1.Single() != dir2) : (dir2 == SweepDirection.Negative);
        }
    }
}
