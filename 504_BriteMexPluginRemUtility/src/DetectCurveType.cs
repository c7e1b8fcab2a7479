/*
 * Decides whether a curve is a usable R21 curve. The curve must be non-null, have R21 resolution,
 * and hold no error value at the interior R21 frequencies, each looked up at its R161 position.
 */
using System.Collections.Generic;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using Types = BriteMex.Plugin.Rem.Types;
namespace BriteMex.Plugin.Rem.Utility
{
    public class DetectCurveType
    {
        private const int NalErrorValue = -32767;

        public static bool IsCurveR21(Curve curve)
        {
            if (curve == null) return false;
            if (curve.Resolution == CurveType.CurveTypes.Resolution.R21)
            {
                List<int> Frequencies = new List<int>(CurveType.CurveTypes.r21Values.Values);
                // The loop starts at 1 and stops before the last entry, so the first and last
                // frequencies may hold the error value without failing the check.
                for (int i = 1; i < Frequencies.Count - 1; i++)
                {
                    if (curve.cB[CurveType.CurveTypes.FrequencytoR161(Frequencies[i])] == NalErrorValue)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
