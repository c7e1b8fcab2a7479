/*
 * Derives tympanogram measures from a list of admittance and pressure points, using norm limits
 * given at construction. CalculateDerived finds the peak-magnitude point, takes the point at
 * pressure 200 as ECV, and subtracts ECV from the peak to get SA. From these it computes the width
 * at half of SA, the drop about 50 pressure units from the peak divided by SA's magnitude, and a
 * type class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    public sealed class ValueCalculator
    {
        private readonly double _normLowPressure;
        private readonly double _normHighPressure;
        private readonly double _normLowAdmittance;
        private readonly double _normHighAdmittance;
        private readonly int _probeToneFrequency;
        private readonly ILogger _logger;

        public ValueCalculator(double normLowPressure, double normHighPressure, double normLowAdmittance, double normHighAdmittance, int probeToneFrequency, ILogger logger)
        {
            _normLowPressure = normLowPressure;
            _normHighPressure = normHighPressure;
            _normLowAdmittance = normLowAdmittance;
            _normHighAdmittance = normHighAdmittance;
            _probeToneFrequency = probeToneFrequency;
            _logger = logger;
        }

        public ResultValues CalculateDerived(List<AdmittancePressurePoint> curve)
        {
            // Peak pressure is taken before the 200 check, so an empty list throws here instead of
            // returning the NaN result; ties go to the earliest point.
            var tppFirst = curve.OrderByDescending(apPoint => apPoint.Admittance.Magnitude).Take(1).First().Pressure;
            if (curve.FindAll(apPoint => apPoint.Pressure == 200.0).Count == 0)
            {
                // The Complex fields receive NaN through the implicit conversion from double.
                return new ResultValues { Tpp = double.NaN, Ecv = double.NaN, Sa = double.NaN, Tw = double.NaN, Gradient = double.NaN, TympType = TympType.Unknown };
            }
            var ecv = curve.Find(apPoint => apPoint.Pressure == 200.0).Admittance;
            var sa = curve.Find(x => x.Pressure == tppFirst).Admittance - ecv;
            var indexOfTpp = curve.FindIndex(apPoint => apPoint.Pressure == tppFirst);
            var tw = GetTympanicWidth(curve, indexOfTpp, ecv, sa);
            // TPP is reported as NaN whenever the width is NaN.
            var tpp = (double.IsNaN(tw)) ? double.NaN : tppFirst;
            var drop100 = Get100daPaDrop(curve, indexOfTpp);
            var gradient = double.IsNaN(drop100) ? double.NaN : drop100 / sa.Magnitude;
            var type = GetTympType(curve[indexOfTpp], ecv);
            return new ResultValues() { Tpp = tpp, Ecv = ecv, Sa = sa, Tw = tw, Gradient = gradient, TympType = type };
        }

        /// <summary>
        /// Walks outward from the peak while magnitude above ECV stays over half of SA's magnitude;
        /// the first point on each side at or below that level bounds the width. Example: ECV 1, SA
        /// 1 and magnitudes 1.2, 1.6, 2.0, 1.7, 1.3 at pressures -100 to 100 in steps of 50 stop at
        /// the two ends, giving width 200. It returns 0 if either side never drops.
        /// </summary>
        private static double GetTympanicWidth(List<AdmittancePressurePoint> curve, int tppIndex, Complex ecv, Complex sa)
        {
            var indexOfLower = tppIndex;
            var indexOfHigher = tppIndex;
            while (indexOfLower >= 0 && curve[indexOfLower].Admittance.Magnitude - ecv.Magnitude > sa.Magnitude / 2.0)
            {
                indexOfLower--;
            }
            while (indexOfHigher < curve.Count && curve[indexOfHigher].Admittance.Magnitude - ecv.Magnitude > sa.Magnitude / 2.0)
            {
                indexOfHigher++;
            }
            if (0 <= indexOfLower && indexOfHigher < curve.Count)
            {
                return Math.Abs(curve[indexOfHigher].Pressure - curve[indexOfLower].Pressure);
            }
            return 0.0;
        }

        /// <summary>
        /// Turns 50 pressure units into a point count, using the step between the peak and the next
        /// point. It averages the magnitudes that many points on each side of the peak and
        /// subtracts the average from the peak. Example: step 25 gives 2 points, and peak 2.0 with
        /// 1.4 and 1.6 gives 0.5. A peak at the last index gives NaN.
        /// </summary>
        internal static double Get100daPaDrop(List<AdmittancePressurePoint> curve, int tppIndex)
        {
            if (tppIndex == curve.Count-1)
                return double.NaN;

            var pressureDif = Math.Abs(curve[tppIndex + 1].Pressure - curve[tppIndex].Pressure);

            var pointDist = (int)Math.Round((50.0)/(pressureDif));

            var above = (tppIndex - pointDist >= 0) ? curve[tppIndex - pointDist].Admittance.Magnitude : double.NaN;
            var below = (tppIndex + pointDist >= curve.Count) ? double.NaN : curve[tppIndex + pointDist].Admittance.Magnitude;
            var bestGuess = GetAverage(above, below);

            return (!double.IsNaN(bestGuess)) ? curve[tppIndex].Admittance.Magnitude - bestGuess : double.NaN;

        }

        /// <summary>
        /// NaN means missing: one NaN yields the other value, and two yield NaN.
        /// </summary>
        private static double GetAverage(double d1, double d2)
        {
            if(double.IsNaN(d1))
                return d2;
            if(double.IsNaN(d2))
                return d1;
            return (d1 + d2) / 2;
        }

        /// <summary>
        /// Only a probe tone of 226 is classified. Above the high admittance norm the type is
        /// TypeAd. Above the low norm, a peak strictly inside the pressure norms is TypeAs,
        /// otherwise TypeUndetermined. Below that, a peak inside the pressure norms still counts as
        /// TypeAs above a third of the low norm (0.3 gives 0.1); anything else is TypeC.
        /// </summary>
        private TympType GetTympType(AdmittancePressurePoint peakPoint, Complex ecv)
        {
            if (_probeToneFrequency != 226)
            {
                return TympType.Unknown;
            }
            if ((peakPoint.Admittance.Magnitude - ecv.Magnitude) > _normHighAdmittance)
            {
                return TympType.TypeAd;
            }
            if ((peakPoint.Admittance.Magnitude - ecv.Magnitude) > _normLowAdmittance)
            {
                if (peakPoint.Pressure > _normLowPressure && peakPoint.Pressure < _normHighPressure)
                {
                    return TympType.TypeAs;
                }
                return TympType.TypeUndetermined;
            }
            var pressureDif = _normLowAdmittance / 3.0;
            if (peakPoint.Pressure > _normLowPressure && peakPoint.Pressure < _normHighPressure)
            {
                if ((peakPoint.Admittance.Magnitude - ecv.Magnitude) > pressureDif)
                {
                    return TympType.TypeAs;
                }
            }
            
            return TympType.TypeC;
        }
    }


}
