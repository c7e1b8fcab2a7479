/*
 * Resamples a tone audiogram onto the 11-point frequency grid, producing an unsorted curve with
 * points only at grid frequencies. A grid frequency that matches an audiogram point keeps that
 * point's level and visibility. A grid frequency strictly between two neighbouring points gets an
 * invisible point, interpolated over log frequency. Grid frequencies outside the audiogram's range
 * get no point. In IL view each level is converted from HL to SPL.
 */
namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
    using System;
    using System.Linq;
    using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Types;

    public static class Interpolation
    {
        #region Methods
        /// <summary>
        /// This method performs an interpolation of the audiogram at the frequency points of an 11 point curve.
        /// Between two audiogram points, the thresholds are interpolated linearly over the logarithm of the frequency.
        /// If the view mode is IL, all levels are converted from HL to SPL.
        /// </summary>
        public static IToneAudiogramCurve AudiogramInterpolation(IToneAudiogramCurve audiogram, GraphType viewModeScale, Ear ear, bool treatNoResponseAsResponsePoints)
        {
            if (audiogram == null)
            {
                return null;
            }

            UnsortedToneAudiogramCurve originalCurve = new UnsortedToneAudiogramCurve();
            UnsortedToneAudiogramCurve patchedCurve = new UnsortedToneAudiogramCurve();

            // If every point is no-response and those points are excluded, the result is an empty
            // curve rather than null.
            for (int i = 0; i < audiogram.Count; i++)
            {
                if (!audiogram[i].NoResponse || treatNoResponseAsResponsePoints)
                {
                    originalCurve.AddPoint(audiogram[i].Frequency, audiogram[i].Level, audiogram[i].Visible);
                }
            }

            // Points are appended in audiogram-index order, then grid-index order. The bracketing
            // test relies on originalCurve being ordered by ascending frequency.
            for (int i = 0; i < originalCurve.Count; i++)
            {
                for (int j = 0; j <= 10; j++)
                {
                    // Despite its name, pointMinus1 holds the grid frequency at index j.
                    int pointMinus1 = ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.CurveTypes.R11toFrequency((CurveTypes.R11)j);

                    if (originalCurve[i].Frequency == pointMinus1)
                    {
                        int level = viewModeScale == GraphType.IL ? HlSplConversion.Instance.HL2SPL(originalCurve[i].Frequency, originalCurve[i].Level, ear) : originalCurve[i].Level;
                        patchedCurve.AddPoint(originalCurve[i].Frequency, level, originalCurve[i].Visible);
                    }

                    if (i != originalCurve.Count - 1
                        && originalCurve[i].Frequency < pointMinus1
                        && originalCurve[i + 1].Frequency > pointMinus1)
                    {
                        int aMinus1Level = originalCurve[i].Level;
                        int aLevel = originalCurve[i + 1].Level;
                        double aMinus1LogFrequency = System.Math.Log10(originalCurve[i].Frequency);
                        double aLogFrequency = System.Math.Log10(originalCurve[i + 1].Frequency);
                        double bLogFrequency = System.Math.Log10(pointMinus1);
                        // Each neighbour is weighted by its log distance from the grid frequency.
                        // Example: 20 at 1000 and 40 at 2000 give about 31.7 at 1500. The int
                        // casts below truncate this to 31.
                        double bLevel = ((aMinus1Level * (aLogFrequency - bLogFrequency)) + (aLevel * (bLogFrequency - aMinus1LogFrequency))) / (aLogFrequency - aMinus1LogFrequency);
                        int level = viewModeScale == GraphType.IL ? HlSplConversion.Instance.HL2SPL(pointMinus1, (int)bLevel, ear) : (int)bLevel;

                        // Interpolated points are always added as invisible.
                        patchedCurve.AddPoint(pointMinus1, level, false);
                    }
                }
            }

            // When the last audiogram point is at frequency 10000, it is appended once more after
            // the loop, in addition to any point the loop added for it.
            if (originalCurve.Count > 0 && originalCurve[originalCurve.Count - 1].Frequency == 10000)
            {
                int level = viewModeScale == GraphType.IL ? HlSplConversion.Instance.HL2SPL(originalCurve[originalCurve.Count - 1].Frequency, originalCurve[originalCurve.Count - 1].Level, ear) : originalCurve[originalCurve.Count - 1].Level;
                patchedCurve.AddPoint(originalCurve[originalCurve.Count - 1].Frequency, level, originalCurve[originalCurve.Count - 1].Visible);
            }

            return patchedCurve;
        }
        #endregion
    }
}
