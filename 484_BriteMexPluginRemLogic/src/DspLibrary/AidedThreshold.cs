/*
 * Computes an aided threshold curve on the 21-point grid by resampling the tone audiogram onto
 * that grid and subtracting a measured REIG curve point by point. In IL view the result is then
 * converted from HL to SPL. GetCurve drives the work: it calls HtlInterpolation, which fills the
 * static curve field, and calls CastR161CurveToR21Curve when the measured REIG has 161 points. The
 * result is written into the caller's patCurve, which is also returned. The static curve is shared
 * by every GetCurve call and is overwritten each time.
 */
namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
    using System;
    using System.Linq;
    using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter;
    using BriteMex.Modules.FftCurve.Interface;
    using Curve = BriteMex.Modules.FftCurve.Interface.Curve;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using static BriteMex.Plugin.Rem.Data.Storage;
    using BriteMex.Plugin.Rem.DataTypes;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Types;

    /// <summary>
    /// The following Audiogram calculations are provided by this class:
    /// - Aided threshold
    /// </summary>
    public static class AidedThreshold
    {
        #region Fields
        /// <summary>
        /// Scratch 21-point curve that GetCurve passes to HtlInterpolation. One instance is shared
        /// by all calls, so concurrent callers write into the same array.
        /// </summary>
        private static Curve curve = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Res21, 0);
        #endregion

        #region Methods
        /// <summary>
        /// Gets the aided threshold curve, i.e. the tone audiogram minus the selected REIG curve.
        /// If the view mode is IL, the result is converted from HL to SPL.
        /// </summary>
        public static Curve GetCurve(IAudiogramCurveSet audiogramData, GraphType viewModeScale, RecordEntry recordEntry, FittingDetailsSettings fittingDetails, Curve usedREUG, StorageCurveType curveREIG, Ear ear, Curve patCurve)
        {
            // Is there something to calculate with?
            if (recordEntry == null)
            {
                // Without a record there is no REIG measurement to subtract.
                return null;
            }

            // Is there enough info to choose an appropriate gain?
            if ((viewModeScale == GraphType.IL) && (usedREUG == null))
            {
                // usedREUG is only checked here. In IL view a null REUG ends the calculation; in
                // other views it may be null.
                return null;
            }

            // Passing false excludes no-response points. A null result means there were no usable
            // audiogram points.
            Curve aidedThreshold = HtlInterpolation(audiogramData[AudiogramCurveType.ToneAudiogram], curve, false);

            if (aidedThreshold == null)
            {
                return null;
            }

            Curve usedREIG = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Res21, 0);

            // A 161-point measurement is decimated to the 21-point grid. Any other resolution is
            // taken as it is, so it must hold at least as many points as patCurve, because the
            // loop below indexes it by patCurve's length.
            if (recordEntry.Measurement[curveREIG].Resolution == BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Res161)
            {
                 CastR161CurveToR21Curve(recordEntry.Measurement[curveREIG].cB.FftPoints, usedREIG.cB.FftPoints);
            }
            else
            {
                usedREIG.cB = recordEntry.Measurement[curveREIG].cB;
            }

            // Example: an aided threshold of 400 and an REIG of 150 at the same index give 250. If
            // either input holds the -32767 missing marker, the output point is set to the marker
            // instead of subtracting.
            for (int i = 0; i < patCurve.cB.Length; i++)
            {
                if ((aidedThreshold.cB.FftPoints[i] == -32767) || (usedREIG.cB.FftPoints[i] == -32767))
                {
                    patCurve.cB.FftPoints[i] = -32767;
                }
                else
                {
                    patCurve.cB.FftPoints[i] = aidedThreshold.cB.FftPoints[i] - usedREIG.cB.FftPoints[i];
                }
            }

            // This conversion is applied to every point; HL2SPL gives the -32767 missing marker
            // back unchanged, so missing points stay missing.
            if (viewModeScale == GraphType.IL)
            {
                for (int i = 0; i < patCurve.cB.Length; i++)
                {
                    // Each index is mapped to its 21-point frequency, so every point is converted
                    // with its own frequency.
                    patCurve.cB.FftPoints[i] = HlSplConversion.Instance.HL2SPL(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)i), patCurve.cB.FftPoints[i], ear);
                }
            }

            return patCurve;
        }

        /// <summary>
        /// Output index k takes input index 8k, so indices 0 to 20 map to 0 to 160 and both
        /// endpoints are kept. Arrays of any other length leave outputCurve21 unchanged, without an
        /// error.
        /// </summary>
        public static void CastR161CurveToR21Curve(int[] inputCurve161, int[] outputCurve21)
        {
            if ((outputCurve21.Length != 21) || (inputCurve161.Length != 161))
            {
                return;
            }

            outputCurve21[0] = inputCurve161[0];
            outputCurve21[1] = inputCurve161[8];
            outputCurve21[2] = inputCurve161[16];
            outputCurve21[3] = inputCurve161[24];
            outputCurve21[4] = inputCurve161[32];
            outputCurve21[5] = inputCurve161[40];
            outputCurve21[6] = inputCurve161[48];
            outputCurve21[7] = inputCurve161[56];
            outputCurve21[8] = inputCurve161[64];
            outputCurve21[9] = inputCurve161[72];
            outputCurve21[10] = inputCurve161[80];
            outputCurve21[11] = inputCurve161[88];
            outputCurve21[12] = inputCurve161[96];
            outputCurve21[13] = inputCurve161[104];
            outputCurve21[14] = inputCurve161[112];
            outputCurve21[15] = inputCurve161[120];
            outputCurve21[16] = inputCurve161[128];
            outputCurve21[17] = inputCurve161[136];
            outputCurve21[18] = inputCurve161[144];
            outputCurve21[19] = inputCurve161[152];
            outputCurve21[20] = inputCurve161[160];
        }

        /// <summary>
        /// This method performs an interpolation/extrapolation of the current audiogram at the frequency points of a 21 point curve.
        /// The audiogram thresholds are interpolated linearly over the logarithm of the frequency.
        /// Points below or above the measured frequency band are set to the level of the first or last audiogram point.
        /// </summary>
        /// <param name="outputCurve">receives the interpolated frequency points</param>
        /// <returns>the filled output curve</returns>
        public static Curve HtlInterpolation(IToneAudiogramCurve audiogramData, Curve outputCurve, bool treatNoResponseAsResponsePoints)
        {
            // Returns null when no point is visible; GetCurve treats null as no result.
            if (!audiogramData.AnyVisiblePoints)
            {
                return null;
            }

            ToneAudiogramCurve tempCurve = new ToneAudiogramCurve();

            // Points are copied into a new curve, dropping no-response points unless
            // treatNoResponseAsResponsePoints is set.
            foreach (ITonePoint point in audiogramData)
            {
                if (!point.NoResponse || treatNoResponseAsResponsePoints)
                {
                    tempCurve.SetPoint(point.Frequency, point.Level, point.NoResponse, point.MaskingLevel);
                }
            }

            // Every point was no-response, so there is nothing to interpolate.
            if (tempCurve.Count == 0)
            {
                return null;
            }

            // The code relies on tempCurve being in ascending frequency order. Index 0 supplies
            // the level for grid frequencies below the band and the last index supplies it for
            // those above. Each consecutive pair covers the frequencies between them. The
            // below-band and above-band assignments repeat on every pass of i with the same
            // values.
            for (int i = 0; i < tempCurve.Count; i++)
            {
                for (int j = 0; j < 21; j++)
                {
                    if (BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j) < tempCurve[0].Frequency)
                    {
                        outputCurve.cB.FftPoints[j] = tempCurve[0].Level;
                    }

                    if (BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j) > tempCurve[tempCurve.Count - 1].Frequency)
                    {
                        outputCurve.cB.FftPoints[j] = tempCurve[tempCurve.Count - 1].Level;
                    }

                    if (BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j) == tempCurve[i].Frequency)
                    {
                        outputCurve.cB.FftPoints[j] = tempCurve[i].Level;
                    }

                    // Keeps i + 1 inside the curve for the bracketing test.
                    if (i < tempCurve.Count - 1)
                    {
                        if (BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j) > tempCurve[i].Frequency
                            && BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j) < tempCurve[i + 1].Frequency)
                        {
                            // Levels are weighted by log-frequency distance. Example: 20 at 1000
                            // and 40 at 2000 give (40*0.1761 + 20*0.1249) / 0.3010 ≈ 31.7 at 1500.
                            // The int cast truncates this to 31.
                            outputCurve.cB.FftPoints[j] = (int)((tempCurve[i + 1].Level * (Math.Log10((double)BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j)) - Math.Log10((double)tempCurve[i].Frequency)) + tempCurve[i].Level * (Math.Log10((double)tempCurve[i + 1].Frequency) - Math.Log10((double)BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j)))) / (Math.Log10((double)tempCurve[i + 1].Frequency) - Math.Log10((double)tempCurve[i].Frequency)));
                        }
                    }
                }
            }

            return outputCurve;
        }
        #endregion
    }
}
