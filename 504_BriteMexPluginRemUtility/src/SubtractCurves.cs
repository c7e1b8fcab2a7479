using System;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using Types = BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Utility
{
    public class SubtractCurves
    {
        private const int NalErrorValue = -32767;

        /// <summary>
        /// This method calculates ACDC as 
        /// ACDC = UNAIDED - OCCLUDED
        /// The resulting curve will have the same resolution as the 
        /// inputs.
        /// </summary>
        public static void CalculateACDC(Curve unaidedCurve, Curve occludedCurve, Curve acdcCurve)
        {
            // Argument order matters: the result is unaided minus occluded.
            Subtract(unaidedCurve, occludedCurve, acdcCurve);
        }

        /// <summary>
        /// This method computes the REIG curve as
        /// REIG = AIDED - UNAIDED
        /// The resulting curve will have the same resolution as the 
        /// inputs.
        /// </summary>
        public static void CalculateREIG(Curve unaidedCurve, Curve aidedCurve, Curve reigCurve)
        {
            // Note the swap: the second argument is subtracted from the third, so the result is
            // aided minus unaided.
            Subtract(aidedCurve, unaidedCurve, reigCurve);
        }

        /// <summary>
        /// This method computes the resulting Curve from curveOne  - curveTwo
        /// </summary>
        public static void CalculateDelta(Curve curveOne, Curve curveTwo, Curve deltaCurve)
        {
            Subtract(curveOne, curveTwo, deltaCurve);

        }

        /// <summary>
        /// Subtract calculates the result of CurveA - CurveB
        /// </summary>
        private static void Subtract(Curve CurveA, Curve CurveB, Curve resultCurve)
        {
            // All three curves must share one resolution, since the result is written using the
            // frequency set of CurveA.
            if (
                    (CurveA.Resolution != CurveB.Resolution)
                    || (CurveB.Resolution != resultCurve.Resolution)
                )
            {
                throw new System.ArgumentOutOfRangeException("Resolution of all curves must be identical");
            }

            if (CurveA.cB.Length != CurveB.cB.Length
                    || CurveB.cB.Length != resultCurve.cB.Length)
            {
                throw new System.ArgumentOutOfRangeException("Error!. Length of curves are not identical");
            }
            // Only frequencies defined for the resolution are written; other entries of
            // resultCurve keep their old values.
            foreach (Enum freq in Enum.GetValues(CurveType.CurveTypes.R2Type(CurveA.Resolution)))
            {
                // An error value in either input carries through as an error value in the result
                // rather than being subtracted.
                if ((CurveA.cB[freq] == NalErrorValue) || (CurveB.cB[freq] == NalErrorValue))
                {
                    resultCurve.cB[freq] = NalErrorValue;
                }
                else
                {
                    resultCurve.cB[freq] = CurveA.cB[freq] - CurveB.cB[freq];
                }
            }
        }
    }
}
