/*
 * Produces equalizer frequency and level arrays on a reduced grid of 80 points. The grid is made
 * of R21 entries 1 to 11 followed by R161 entries 92 to 160. EqualizerLevels maps the ear's room
 * curve, the R21 vocal effort curve and the R161 offset curve each onto this grid. It then sums
 * them with calibration, attenuation and balance and wraps the result with three endpoints.
 * Frequencies gets the same three endpoints, so both arrays are 83 long and stay index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Utility;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    class FreeFitEqualizerParameters : EqualizerParametersBase, IEqualizerParameters
    {
        private const int noOfThirdOctaveValues = 8; // 0.08kHz - 5.04kHz
        private const bool fixupMiddleFrequencies = true;
        private const bool fixupEndFrequency = true;
        private const int fixupMiddleR161Start = 92;
        private const int CalibrationCurveLength = 80;

        private const bool addEndPoints = true;

        /// <summary>
        /// Built once by the static initializer and shared by every instance. Frequencies returns
        /// this same array, so a change to it made through one instance is seen by all.
        /// </summary>
        static int[] frequencies = SetFrequencies();

        private static int[] SetFrequencies()
        {
            var frequencyArray = new int[CalibrationCurveLength];
            int ix = 0;

            // Starts at R21 entry 1, so entry 0 is skipped and entries 1 to 8 fill grid positions
            // 0 to 7.
            for (int i = 1; i <= noOfThirdOctaveValues; i++)
                frequencyArray[ix++] = CurveTypes.r21Values.Values.ElementAt(i);

            frequencyArray[ix++] = CurveTypes.r21Values.Values.ElementAt(9);
            frequencyArray[ix++] = CurveTypes.r21Values.Values.ElementAt(10);
            frequencyArray[ix++] = CurveTypes.r21Values.Values.ElementAt(11);

            // The 8 + 3 values above plus the 69 entries from 92 to 160 fill exactly 80 positions.
            for (int i = fixupMiddleR161Start; i <= 160; i++)
                frequencyArray[ix++] = CurveTypes.r161Values.Values.ElementAt(i);

            return AddFrequencyEndpoints(frequencyArray);
        }

        /// <summary>
        /// Every curve starts as zeros of its source length: 161 for room levels and offset, 21 for
        /// vocal effort. EqualizerLevels works before any update but yields only the scalar sum.
        /// </summary>
        internal FreeFitEqualizerParameters()
        {
            roomLevels = new Dictionary<EarStates, int[]>();
            roomLevels[EarStates.Contra] = new int[161];
            roomLevels[EarStates.Ipsi] = new int[161];
            roomLevels[EarStates.LinearPhone] = new int[161];
            vocalEffort = new int[21];
            offset = new int[161];
        }

        public override int[] Frequencies
        {
            get { return frequencies; }
        }

        public override int[] EqualizerLevels(EarStates ear)
        {
            int[] Lx = CalculateLevelsFromR161(roomLevels[ear]);
            int[] V = CalculateLevelsFromR21(vocalEffort);
            int[] Lo = CalculateLevelsFrom161Offset(offset);

            // Each of Lx, V and Lo is 80 long, so the sum is 80 long and the endpoints make it 83.
            int[] filter = AddCurves(Lx, V, Lo, speakerCalibration + inputAttenuation + balance);
            
            return AddLevelEndpoints(filter);
        }

        private static int[] AddLevelEndpoints(int[] src)
        {
            int[] local = new int[src.Length + 3];
            // The levels line up with the frequency endpoints. -1000 goes at 1 Hz, the first level
            // is repeated at 100 Hz, and the last level lowered by 500 goes at 15000 Hz.
            local[0] = -1000;
            local[1] = src[0];
            local[local.Length - 1] = src[src.Length - 1] - 500;
            
            Array.Copy(src, 0, local, 2, src.Length);
            return local;
        }

        private static int[] AddFrequencyEndpoints(int[] src)
        {
            /* 
             * Add lowest possible value 1hz (if not, the limiter will do something wild??), . 
             * the container already ensures that the limiter is only used above 20hz
             * and add a point at 0.100 kHz
            */
            int[] local = new int[src.Length + 3];
            local[0] = 1;
            local[1] = 100;
            local[local.Length - 1] = 15000;

            Array.Copy(src, 0, local, 2, src.Length);
            return local;
        }

        // Make the R21 contra-lat-ear-curve look like the R161 room curve (that it is fitted to)
        // 
        // 1. find the 16kHz value, treat everything before as is
        // 2. from 16kHz and forward, do a 1/3 oct image [16kHz, 20kHz, 25kHz], (central value to begin with)
        //    add 16kHz to spare freq
        private int[] CalculateLevelsFromR21(int[] src_cB_)
        {
            // Checks and copies R21 entries 1 to 8. A -32767 entry is logged with a stack trace
            // but still copied.
            int[] newValues = new int[CalibrationCurveLength];

            int ix = 0;
            for (int i = 1; i < 9; i++)
            {
                if (src_cB_[i] == -32767)
                {
                    var trace = new System.Diagnostics.StackTrace();
                    string tmp = "Conversion to 1/3 called with a modified 1/24 curve\n" + trace.ToString();
                    OdsTrace.Instance.WriteError(tmp);
                }
                newValues[ix++] = src_cB_[i];
            }

            // The last three frequencies in the Room curves (15.02, 16.09, 18.07) are not used.
            // There is some ugliness here, which we are used too, to make it work.
            var tmpCurve = new Curve(CurveTypes.Resolution.ThirdOctave);
            // The R21 curve is interpolated onto a third-octave Curve so the fills below can read
            // R161 points from it. Entries 9 to 11 are still copied raw.
            CurveHelpers.CastR21CurveToR161Curve(src_cB_, tmpCurve.cB.FftPoints);
            newValues[ix++] = src_cB_[9];
            newValues[ix++] = src_cB_[10];
            newValues[ix++] = src_cB_[11];
            // Using offset 4 on the 88 to 96 span fills only R161 indices 92 to 95, continuing the
            // grid at index 92 like SetFrequencies.
            ix = FillR161(newValues, ix, (CurveTypes.R161)88, (CurveTypes.R161)96, tmpCurve, 4); // interpolate 

            // Each span runs between the R161 indices of two neighbouring R21 frequencies. Each
            // fill continues at the index the previous one returned.
            for (int i = 12; i < 20; i++)
                ix = FillR161(newValues, ix, CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency((CurveTypes.R21)i)), CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency((CurveTypes.R21)(i + 1))), tmpCurve);
                    
            // The final position takes the last point of the interpolated curve.
            newValues[ix] = tmpCurve.cB.FftPoints[tmpCurve.cB.FftPoints.Length - 1];

            return newValues; ;
        }

        private int[] CalculateLevelsFrom161Offset(int[] src_cB_)
        {
            int[] newValues = new int[CalibrationCurveLength];

            int ix = 0;

            // Each average covers the eight R161 points from center - 4 to center + 3. Centers 8
            // to 88 in steps of 8 yield 11 values from indices 4 to 91, and the ninety-two to 160
            // copy brings the total to 80.
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 8, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 16, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 24, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 32, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 40, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 48, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 56, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 64, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 72, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, CalibrationCurveLength, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 88, 4);

            for (int i = fixupMiddleR161Start; i <= 160; i++)
                newValues[ix++] = src_cB_[i];

            // Grid positions 77 to 79 are overwritten. Position 77 becomes the power average of
            // positions 76 and 77, and positions 78 and 79 copy it. The last two source values are
            // therefore not used directly.
            newValues[newValues.Length - 3] = GetAvgPowerCorrection(newValues, newValues.Length - 3, 1);
            newValues[newValues.Length - 2] = newValues[newValues.Length - 3];
            newValues[newValues.Length - 1] = newValues[newValues.Length - 2];

            return newValues;
        }

        /// <summary>
        /// Converts the device 0.008kHz - 5kHz frequency response
        /// to filter values for the frequencies used in the FreeFit algorithm
        /// </summary>
        public int[] CalculateLevelsFromR161(int[] src_cB_)
        {
            // Source indices 0 to 7 are copied raw, and a -32767 entry is logged with a stack
            // trace but still kept.
            int[] newValues = new int[CalibrationCurveLength];

            int ix = 0;
            for (int i = 0; i < noOfThirdOctaveValues; i++)
            {
                if (src_cB_[i] == -32767)
                {
                    var trace = new System.Diagnostics.StackTrace();
                    string tmp = "Conversion to 1/3 called with a modified 1/24 curve\n" + trace.ToString();
                    OdsTrace.Instance.WriteError(tmp);
                }
                newValues[ix++] = src_cB_[i];
            }

            // Averages over indices 68 to 75, 76 to 83 and 84 to 91 bridge the gap to the raw copy
            // that starts at 92.
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 72, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, CalibrationCurveLength, 4);
            newValues[ix++] = GetAvgPowerCorrection(src_cB_, 88, 4);

            for (int i = fixupMiddleR161Start; i <= 160; i++)
                newValues[ix++] = src_cB_[i];

            // As in the offset conversion, position 77 becomes the power average of positions 76
            // and 77, and positions 78 and 79 copy it.
            newValues[newValues.Length - 3] = GetAvgPowerCorrection(newValues, newValues.Length - 3, 1);
            newValues[newValues.Length - 2] = newValues[newValues.Length - 3];
            newValues[newValues.Length - 1] = newValues[newValues.Length - 2];

            return newValues;
        }

        /// <summary>
        /// Calculate the average power of the frequencies around center
        /// </summary>
        internal static int GetAvgPowerCorrection(int[] src_cB_, int center, int width = 4)
        {
            // Averages 2 × width points, from center - width to center + width - 1, which must all
            // lie inside the array. Each value v becomes 10^(-v/100), and the mean is turned back
            // with -100·log10. For width 1 and values 0 and 100, the mean is (1 + 0.1)/2 = 0.55,
            // giving 25.96, which becomes 26 after adding 0.5 and truncating.
            int count = width * 2;
            double sum = 0;
            for (int i = center - width; i < center + width; i++)
                sum += Math.Pow(10, -0.01 * src_cB_[i]);
            return (int)((-100 * Math.Log10(sum / count)) + 0.5);
        }
    }
}
