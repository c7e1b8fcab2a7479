/*
 * Supplies equalizer frequency and level arrays on the full R161 grid. Frequencies is built lazily
 * as 1 Hz, 90 Hz, the 161 R161 frequencies and 15000 Hz, for 164 entries. EqualizerLevels adds the
 * ear's room curve unchanged to the vocal effort interpolated from R21 to R161, the offset curve
 * and the scalar calibration sum. It then wraps the result with three endpoints, so the levels are
 * also 164 long and align with Frequencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Utility;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    class HitBoxEqualizerParameters : EqualizerParametersBase, IEqualizerParameters
    {
        /// <summary>
        /// Null until the first Frequencies read, after which that instance reuses the same array.
        /// </summary>
        private int[] frequencies = null;
        // Defaults to a round on the chest tightly against the breast bone...
        private int[] defaultRoomCalib = new int[] { 
            14, 14, 18, 18, 19, 19, 36, 34, 35, 41, 39, 42, 43, 54, 57, 75, 
            78, 87, 87, 86, 82, 90, 92, 98, 105, 98, 101, 94, 97, 92, 99, 99, 
            100, 110, 110, 114, 123, 125, 135, 135, 145, 149, 157, 139, 137, 137, 143, 147, 
            153, 188, 206, 205, 199, 196, 196, 193, 181, 180, 179, 180, 183, 185, 187, 189, 
            189, 193, 202, 211, 223, 233, 246, 255, 258, 261, 267, 272, 278, 278, 278, 269, 
            262, 256, 259, 263, 270, 267, 274, 281, 286, 295, 306, 305, 297, 295, 292, 292, 
            289, 286, 291, 291, 297, 297, 300, 311, 334, 342, 363, 361, 357, 347, 332, 322, 
            311, 308, 300, 299, 288, 281, 273, 285, 308, 304, 302, 304, 318, 326, 333, 333, 
            335, 338, 340, 362, 396, 407, 432, 424, 399, 373, 357, 352, 354, 359, 361, 356, 
            354, 358, 364, 361, 347, 337, 344, 353, 337, 311, 291, 280, 268, 251, 245, 253, 
            261
        };

        internal HitBoxEqualizerParameters()
        {
            vocalEffort = new int[21];
            offset = new int[161];
            // The default table has 161 entries, one per R161 point. All three ears start with the
            // same array reference, and Updatelevels later replaces the reference for one ear
            // only.
            roomLevels[EarStates.Contra] = roomLevels[EarStates.Ipsi] = roomLevels[EarStates.LinearPhone] = defaultRoomCalib;
        }

        public override int[] Frequencies
        {
            get
            {
                // The endpoint entries at 1 and 90 Hz come first, so level index 0 lines up with
                // frequency index 0.
                if (frequencies == null)
                {
                    var frequenciesList = new List<int>();
                    frequenciesList.Add(1);         // DB does not allow endpoints below 40Hz        
                    frequenciesList.Add(90);        // End extra point for R161 curves

                    for (int i = 0; i <= 160; i++) // 40-15000Hz
                        frequenciesList.Add(CurveTypes.r161Values.Values.ElementAt(i));
                    frequenciesList.Add(15000);
                    frequencies = frequenciesList.ToArray();
                }
                return frequencies;
            }
        }

        /// <summary>
        /// Matches the frequency endpoints. -1000 goes at 1 Hz, the first level is repeated at 90
        /// Hz, and the last level lowered by 1000 goes at 15000 Hz.
        /// </summary>
        private static int[] AddLevelEndpoints(int[] src)
        {
            int[] local = new int[src.Length + 3];
            local[0] = -1000;
            local[1] = src[0];
            local[local.Length - 1] = src[src.Length - 1] - 1000;
  
            Array.Copy(src, 0, local, 2, src.Length);
            return local;
        }

        /// <summary>
        /// Interpolates the 21-point curve onto a third-octave Curve. It then fills 20 spans
        /// between neighbouring R21 frequencies, each continuing at the index the previous span
        /// returned, and takes the curve's final point last.
        /// </summary>
        private int[] CalculateLevelsFromR21(int[] src_cB_)
        {
            var tmpCurve = new Curve(CurveTypes.Resolution.ThirdOctave);
            CurveHelpers.CastR21CurveToR161Curve(src_cB_, tmpCurve.cB.FftPoints);

            int[] newValues = new int[tmpCurve.cB.Length];
            int ix = 0;
            for (int i = 0; i < 20; i++)
            {
                ix = FillR161(newValues, ix, CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency((CurveTypes.R21)i)), CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency((CurveTypes.R21)(i + 1))), tmpCurve);
            }
            newValues[ix] = tmpCurve.cB.FftPoints[tmpCurve.cB.FftPoints.Length - 1];

            return newValues; ;
        }

        public override int[] EqualizerLevels(EarStates ear)
        {
            // The room curve is used directly on the R161 grid, and AddCurves takes the result
            // length from it.
            int[] Lx = roomLevels[ear];
            int[] V = CalculateLevelsFromR21(vocalEffort);

            int[] filter = AddCurves(Lx, V, offset, speakerCalibration + inputAttenuation + balance);

            return AddLevelEndpoints(filter);
        }
    }
}
