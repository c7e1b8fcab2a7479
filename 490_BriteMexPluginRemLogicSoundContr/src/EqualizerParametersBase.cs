/*
 * Holds the curve data shared by equalizer parameter sets. This covers per-ear room levels, a
 * vocal effort curve, an offset curve, and scalar speaker calibration, input attenuation and
 * balance values, each stored through its own update or set method. Subclasses supply Frequencies
 * and EqualizerLevels, building their level arrays with AddCurves and FillR161.
 */
using System.Collections.Generic;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public abstract class EqualizerParametersBase : IEqualizerParameters
    {
        protected Dictionary<EarStates, int[]> roomLevels = new Dictionary<EarStates, int[]>();        //! v in speek model
        protected int inputAttenuation;     //! n1 in speak model
        protected int[] vocalEffort;        //! address of vocal effort tabel
        protected int[] offset;           //! address of the room curve for the contra-lateral ear  
        protected int speakerCalibration;   //! speaker calibration factor
        protected int balance;			    //! used to make volume goals the same if possible

        public abstract int[] Frequencies { get; }

        public abstract int[] EqualizerLevels(EarStates ear);

        /// <summary>
        /// Stores the caller's array reference for that ear without copying it, and adds the key if
        /// it is missing. Later changes to the caller's array therefore show up in the next
        /// EqualizerLevels result.
        /// </summary>
        public void Updatelevels(int[] levels, EarStates ear)
        {
            roomLevels[ear] = levels;
        }

        public void UpdateVocalEffort(int[] levels) { vocalEffort = levels; }
        public void UpdateOffset(int[] levels) { offset = levels; }
        public void SetSpeakerCalibration(int cb) { speakerCalibration = cb; }
        public void SetBalance(int cb) { balance = cb; }
        public void SetInputAttenuation(int cb) { inputAttenuation =  cb; }

        /// <summary>
        /// The result length comes from ar1, so ar2 and ar3 must be at least as long or indexing
        /// throws. For one point, 10 + 5 + (-3) with offset 20 gives 32.
        /// </summary>
        protected int[] AddCurves(int[] ar1, int[] ar2, int[] ar3, int offset)
        {
            int[] result = new int[ar1.Length];
            for (int i = 0; i < ar1.Length; i++)
            {
                result[i] = ar1[i] + ar2[i] + ar3[i] + offset;
            }

            return result;
        }

        /// <summary>
        /// Writes one interpolated value for each R161 index from startfreq plus startoffset up to,
        /// but not including, endFreq. The result is written at consecutive positions from destIx,
        /// and the next free position is returned. For start 88, end 96 and offset 4, indices 92 to
        /// 95 give four values.
        /// </summary>
        protected static int FillR161(int[] destArray, int destIx, CurveTypes.R161 startfreq, CurveTypes.R161 endFreq, Curve curve, int startoffset = 0)
        {
            CurveTypes.R161 r161 = startfreq;
            for (int r = (int)endFreq, i = (int)r161 + startoffset; i < r; i++)
            {
                destArray[destIx++] = BriteMex.Plugin.Rem.Utility.CurveHelpers.InterpolatePointOnR161Curve(
                    CurveTypes.R161toFrequency((CurveTypes.R161)i),
                    startfreq, endFreq, curve
                );
            }
            return destIx;
        }
    }
}
