using System;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using Types = BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Utility
{
    public static class RemMath
    {
        private const int NalErrorValue = -32767;

        /// <summary>
        /// Rounds half away from zero, e.g. 25 gives 3 and -25 gives -3; zero takes the negative
        /// branch and still gives 0.
        /// </summary>
        public static int cBTodB(int cB)
        {
            float sign = (cB > 0) ? 1f : -1f;
            return (int)(cB * 0.1f + 0.5f * sign);
        }

        // this function maps the nal db value to the cb value in the instrument.
        public static int dB2cB(double dB)
        {
            // The error value maps to the positive 32767, not back to -32767.
            return (dB != NalErrorValue) ? (int)Math.Round(dB * 10) : 32767;

        }

        /// <summary>
        /// Maps NAL level value to a value that is displayed in the GUI
        /// </summary>
        public static double NalcBTodB(double level)
        {
            // The error value shows as 999; otherwise tenths are kept, e.g. 123 gives 12.3.
            return (level != NalErrorValue) ? Math.Round(level / 10, 1) : 999;
        }

        /// <summary>
        /// Maps the GUI input(dB) to NAL converted input
        /// </summary>
        public static int NaldBTocB(double level)
        {
            // Unlike dB2cB, the error value passes through unchanged as -32767.
            return (level != NalErrorValue) ? (int)Math.Round(level * 10, 0) : -32767;
        }

        /// <summary>
        /// Calculates the cB values which add frequency weighting (as per IEC61672A)
        /// to a generic 1/3rd Octave Curve with no frequency weighting.
        /// </summary>
        public static double AWeightingCorrection(double frequency)
        {
            // The 165.45 offset brings the correction close to zero at 1 kHz.
            return (10 * Math.Log10(
                            Math.Pow(frequency, 8) 
                            / (
                                Math.Pow((Math.Pow(frequency, 2) + Math.Pow(20.6, 2)), 2) 
                                * Math.Pow((Math.Pow(frequency, 2) + Math.Pow(12200, 2)), 2)
                                * (Math.Pow(frequency, 2) + Math.Pow(107.7, 2)) 
                                * (Math.Pow(frequency, 2) + Math.Pow(737.9, 2))
                              )
                            )) + 165.45;

        }

        /// <summary>
        /// Calculates the weighted RMS of A or C Curve.
        /// </summary>
        public static double WeightedRMSValueFromCurve(Types.FrequencyWeighting frequencyWeighting,int[] curve)
        {
            // this function now handles 21 & 161 curves.
            double rmsValue = 0.0;
            int index = 0;
            // Only 21- and 161-point curves are summed; any other length leaves the sum at zero
            // and returns 0.
            if (curve.Length == 21)
            {
                foreach (var i in CurveType.CurveTypes.r21Values)
                {
                    if (curve[index] != NalErrorValue)
                    {
                        // The values are cB, so dividing by 100 gives a power ratio; the
                        // A-weighting in dB is scaled by 10 to cB. The weighting argument is not
                        // used, so A-weighting is always applied.
                        rmsValue += Math.Pow(10, ((curve[index] + (10 * AWeightingCorrection(i.Value))) / 100));
                    }
                    index++;
                }
            }
            else if (curve.Length == 161)
            {
                foreach (var i in CurveType.CurveTypes.r161Values)
                {
                    if (curve[index] != NalErrorValue)
                    {
                        rmsValue += Math.Pow(10, ((curve[index] + (10 * AWeightingCorrection(i.Value))) / 100));
                    }
                    index++;
                }

            }
            // If every point is the error value, the sum stays zero and 0 is returned instead of
            // taking the log of zero.
            if (rmsValue > 0)
            {
                // Result is in cB, truncated toward zero, e.g. a sum of 1000 gives 300.
                return (int)(100 * Math.Log10(rmsValue));
            }
            return 0;
        }
    }
}
