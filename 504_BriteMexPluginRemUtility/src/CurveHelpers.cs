/*
 * Converts level curves held as integer point arrays between resolutions of 161, 24, 21, 19, 11, 9
 * and 7 points. It also detects which sparse pattern a 161-point curve holds, and does
 * point-by-point arithmetic, level correction and energy summing on curves. The value -32767 marks
 * a missing point: the add and subtract helpers pass it through, the interpolators return it when
 * they lack endpoints, and the R161-to-R24 path fills gaps around it. Most sparse conversions
 * place coarse points on fixed R161 positions. The 21-point set is every eighth position from 0 to
 * 160, and the 11-point set is 8, 32, 56, 70, 80, 94, 104, 118, 128, 142, 152, so casts, pattern
 * checks and conversions must keep the same tables. The class holds no state, and the
 * length-checked methods that fill a caller's array return without writing when the lengths don't
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using FittingDetails_200_5 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5;

namespace BriteMex.Plugin.Rem.Utility
{
    /// <summary>
    /// A collection of utility methods that are used in both the measurement and fitting.
    /// </summary>
    public static class CurveHelpers
    {
        /// <summary>
        /// Returns the entry with the latest Timestamp for testType across both records. Only
        /// entries whose FittingDetails is one of the five listed fitting detail types count.
        /// Returns null when both records are null or no entry qualifies.
        /// </summary>
        public static RecordEntry GetMostRecentRecordEntry(Record recordOneSide, Record recordOtherSide, TestType testType)
        {
            // DateTime(1,1,1) is the earliest DateTime value, so the >= test below lets the first
            // qualifying entry of the first record through.
            var timeStamps = new DateTime(1,1,1);
            RecordEntry recordEntry = null;

            if (recordOneSide != null)
            {
                foreach (var r in recordOneSide[testType].Values)
                {
                    // With >=, a later-enumerated entry of this record replaces an earlier one
                    // that has the same timestamp.
                    if (r.Timestamp >= timeStamps)
                    {
                        // Entries with any other fitting detail type, or with null FittingDetails,
                        // are skipped even when they are newer, because `is` is false for null.
                        if (r.FittingDetails is FittingDetails_200_5.FittingDetailsCustom ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsDsl4 ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsDsl ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsNalNl1 ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsNalNl2)
                        {
                            timeStamps = r.Timestamp;
                            recordEntry = r;
                        }
                    }

                }
            }

            if (recordOtherSide != null)
            {
                foreach (var r in recordOtherSide[testType].Values)
                {
                    // Strict > means that on a timestamp tie the first record's entry is kept, so
                    // argument order decides ties between the sides. Within this record, the
                    // first-enumerated of equal timestamps wins.
                    if (r.Timestamp > timeStamps)
                    {
                        if (r.FittingDetails is FittingDetails_200_5.FittingDetailsCustom ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsDsl4 ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsDsl ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsNalNl1 ||
                            r.FittingDetails is FittingDetails_200_5.FittingDetailsNalNl2)
                        {
                            timeStamps = r.Timestamp;
                            recordEntry = r;
                        }
                    }
                }
            }

            return recordEntry;
        }

        /// <summary>
        /// Overwrites each point of curve with the sum of the two arrays at that position, with no
        /// special case for -32767, unlike Add: -32767 plus 10 gives -32757. If any of the three
        /// lengths differ, the curve is left unchanged.
        /// </summary>
        public static void Initialize(Curve curve, int[] curveToAdd, int[] curve2ToAdd)
        {
            if (curve.cB.FftPoints.Length != curveToAdd.Length || curveToAdd.Length != curve2ToAdd.Length)
            {
                return;
            }

            for (int i = 0; i < curve.cB.Length; i++)
            {
                curve.cB.FftPoints[i] = curveToAdd[i] + curve2ToAdd[i];
            }
        }

        /// <summary>
        /// True when every point equals emptyValue. A null curve and a curve with zero points also
        /// count as empty.
        /// </summary>
        public static bool IsCurveEmpty(Curve curve, int emptyValue)
        {
            if (curve != null)
            {
                for (int j = 0; j < curve.cB.FftPoints.Length; j++)
                {
                    if (curve.cB.FftPoints[j] != emptyValue)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same test over a plain double array; a zero-length array counts as empty. Comparison
        /// uses exact !=, so a value that differs from emptyValue only by rounding counts as data.
        /// </summary>
        public static bool IsCurveEmpty(double[] curve, double emptyValue)
        {
            for (int j = 0; j < curve.Length; j++)
            {
                if (curve[j] != emptyValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Integer form of the emptiness test; unlike the Curve overload it does no null check, and
        /// a zero-length array counts as empty.
        /// </summary>
        public static bool IsCurveEmpty(int[] curve, int emptyValue)
        {
            for (int j = 0; j < curve.Length; j++)
            {
                if (curve[j] != emptyValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts the 161 curve to 19 curve
        /// </summary>
        public static void Cast161To19(Curve input161, double[] output19)
        {
            // Takes every eighth point from position 8 through 152, so output19[k] reads position
            // 8*(k+1); positions 0 and 160 are not used. No length check is made, so output19
            // needs at least 19 slots.
            output19[0] = input161.cB[(CurveType.CurveTypes.R161)8];
            output19[1] = input161.cB[(CurveType.CurveTypes.R161)16];
            output19[2] = input161.cB[(CurveType.CurveTypes.R161)24];
            output19[3] = input161.cB[(CurveType.CurveTypes.R161)32];
            output19[4] = input161.cB[(CurveType.CurveTypes.R161)40];
            output19[5] = input161.cB[(CurveType.CurveTypes.R161)48];
            output19[6] = input161.cB[(CurveType.CurveTypes.R161)56];
            output19[7] = input161.cB[(CurveType.CurveTypes.R161)64];
            output19[8] = input161.cB[(CurveType.CurveTypes.R161)72];
            output19[9] = input161.cB[(CurveType.CurveTypes.R161)80];
            output19[10] = input161.cB[(CurveType.CurveTypes.R161)88];
            output19[11] = input161.cB[(CurveType.CurveTypes.R161)96];
            output19[12] = input161.cB[(CurveType.CurveTypes.R161)104];
            output19[13] = input161.cB[(CurveType.CurveTypes.R161)112];
            output19[14] = input161.cB[(CurveType.CurveTypes.R161)120];
            output19[15] = input161.cB[(CurveType.CurveTypes.R161)128];
            output19[16] = input161.cB[(CurveType.CurveTypes.R161)136];
            output19[17] = input161.cB[(CurveType.CurveTypes.R161)144];
            output19[18] = input161.cB[(CurveType.CurveTypes.R161)152];
        }

        /// <summary>
        /// Converts the 19 curve to 161 curve
        /// </summary>
        public static void Cast19To161(int[] input19, int[] output161)
        {
            // Returns without writing on wrong lengths. Only positions 8, 16, …, 152 are written;
            // every other output position keeps whatever the caller put there, so pre-fill them
            // (for example with -32767) if gaps must read as missing.
            if (input19.Length != 19 || output161.Length != 161)
            {
                return;
            }
            output161[8] = input19[0];
            output161[16] = input19[1];
            output161[24] = input19[2];
            output161[32] = input19[3];
            output161[40] = input19[4];
            output161[48] = input19[5];
            output161[56] = input19[6];
            output161[64] = input19[7];
            output161[72] = input19[8];
            output161[80] = input19[9];
            output161[88] = input19[10];
            output161[96] = input19[11];
            output161[104] = input19[12];
            output161[112] = input19[13];
            output161[120] = input19[14];
            output161[128] = input19[15];
            output161[136] = input19[16];
            output161[144] = input19[17];
            output161[152] = input19[18];
        }

        /// <summary>
        /// Converts the 161 curve to 19 curve
        /// </summary>
        public static void Cast161To19(Curve input161, int[] output19)
        {
            // Goes through the double overload, then casts each value with (int), which truncates
            // toward zero: 12.9 becomes 12 and -12.9 becomes -12.
            double[] CNL19 = new double[19];
            Cast161To19(input161, CNL19);
            for (int i = 0; i < 19; i++)
            {
                output19[i] = (int)(CNL19[i]);
            }
        }

        /// <summary>
        /// Builds a difference curve from the MeasMlAP_CP measurements of the entries under keys 0
        /// and 1. It needs more than one entry, and both keys must exist or the Dictionary indexer
        /// throws KeyNotFoundException. Returns null with fewer than two entries or when either
        /// measurement is null.
        /// </summary>
        public static Curve GetRecdCurve(Dictionary<int, RecordEntry> recordEntries)
        {
            if (recordEntries.Count > 1)
            {
                Curve rogLoud;
                Curve rogQuiet;
                rogLoud = recordEntries[0].Measurement[BriteMex.Plugin.Rem.Data.StateStore.StorageCurveType.MeasMlAP_CP];
                rogQuiet = recordEntries[1].Measurement[BriteMex.Plugin.Rem.Data.StateStore.StorageCurveType.MeasMlAP_CP];
                if (rogLoud == null || rogQuiet == null)
                    return null;

                // The result takes the resolution of the key-0 curve, and CalculateDelta fills it
                // from the two inputs.
                Curve recdCurve = new Curve(rogLoud.Resolution);
                // An ArgumentOutOfRangeException from CalculateDelta is swallowed, so in that case
                // the caller still receives a curve, not null, in whatever state the call left it.
                try
                {
                    SubtractCurves.CalculateDelta(rogLoud, rogQuiet, recdCurve);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                return recdCurve;
            }
            return null;
        }

        /// <summary>
        /// Fills each of the 21 slots by searching the 11 R11 indices for one whose frequency
        /// equals that R21 slot's frequency. A slot with no match is not written by the search.
        /// </summary>
        public static void CastR11CurveToR21(int[] curve11, int[] curve21)
        {
            if (curve11.Length != 11 || curve21.Length != 21)
            {
                return;
            }

            for (int i = 0; i < curve21.Length; i++)
            {
                //find matching value in r11
                for (int j = 0; j < curve11.Length; j++)
                {
                    if (CurveType.CurveTypes.R11toFrequency((CurveType.CurveTypes.R11)j) == CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i))
                    {
                        curve21[i] = curve11[j];
                        break; //if match found, break out of for loop
                    }
                }
                // Any slot that holds 0 at this point becomes -32767. This marks unmatched slots
                // of a zeroed array, and it also turns a matched R11 value of exactly 0 into
                // -32767.
                if (curve21[i] == 0)
                {
                    curve21[i] = -32767;
                }

            }
        }

        /// <summary>
        /// Places the 11 points on the same fixed R161 positions used by ConvertR161ToR11 and
        /// CurveIs11PointIn161PointCurve. Other positions are left as they were, and wrong lengths
        /// return without writing.
        /// </summary>
        public static void CastR11CurveToR161(int[] curve11, int[] curve161)
        {
            if (curve11.Length != 11 || curve161.Length != 161)
            {
                return;
            }

            curve161[8] = curve11[0];
            curve161[32] = curve11[1];
            curve161[56] = curve11[2];
            curve161[70] = curve11[3];
            curve161[80] = curve11[4];
            curve161[94] = curve11[5];
            curve161[104] = curve11[6];
            curve161[118] = curve11[7];
            curve161[128] = curve11[8];
            curve161[142] = curve11[9];
            curve161[152] = curve11[10];
        }

        /// <summary>
        /// Uses the same positions as the R11 cast minus its first (8) and last (152), so curve9[k]
        /// lands where curve11[k+1] would.
        /// </summary>
        public static void CastR9CurveToR161(int[] curve9, int[] curve161)
        {
            if (curve9.Length != 9 || curve161.Length != 161)
            {
                return;
            }

            curve161[32] = curve9[0];
            curve161[56] = curve9[1];
            curve161[70] = curve9[2];
            curve161[80] = curve9[3];
            curve161[94] = curve9[4];
            curve161[104] = curve9[5];
            curve161[118] = curve9[6];
            curve161[128] = curve9[7];
            curve161[142] = curve9[8];
        }

        /// <summary>
        /// Copies the array into a temporary R161 curve, reduces it with ConvertR161ToR11 and
        /// copies the 11 results out. It expects at most 161 input values and at most 11 output
        /// slots; a shorter input leaves the remaining temporary points at the Curve constructor's
        /// defaults.
        /// </summary>
        public static void Cast161To11(int[] input161, int[] output11)
        {
            Curve inputCurve161 = new Curve(CurveType.CurveTypes.Resolution.R161);
            for (int i = 0; i < input161.Length; i++)
            {
                inputCurve161.cB.FftPoints[i] = input161[i];
            }

            Curve outputCurve11 = new Curve(CurveType.CurveTypes.Resolution.R11);
            outputCurve11 = CurveHelpers.ConvertR161ToR11(inputCurve161);
            for (int i = 0; i < output11.Length; i++)
            {
                output11[i] = outputCurve11.cB.FftPoints[i];
            }
        }

        /// <summary>
        /// Inverse of CastR161CurveToR21Curve: R21 index k goes to R161 position 8*k, which covers
        /// both ends, 0 and 160. The 140 positions in between stay untouched.
        /// </summary>
        public static void CastR21CurveToR161Curve(int[] curve21, int[] curve161)
        {
            if (curve21.Length != 21 || curve161.Length != 161)
            {
                return;
            }

            curve161[0] = curve21[0];
            curve161[8] = curve21[1];
            curve161[16] = curve21[2];
            curve161[24] = curve21[3];
            curve161[32] = curve21[4];
            curve161[40] = curve21[5];
            curve161[48] = curve21[6];
            curve161[56] = curve21[7];
            curve161[64] = curve21[8];
            curve161[72] = curve21[9];
            curve161[80] = curve21[10];
            curve161[88] = curve21[11];
            curve161[96] = curve21[12];
            curve161[104] = curve21[13];
            curve161[112] = curve21[14];
            curve161[120] = curve21[15];
            curve161[128] = curve21[16];
            curve161[136] = curve21[17];
            curve161[144] = curve21[18];
            curve161[152] = curve21[19];
            curve161[160] = curve21[20];
        }

        /// <summary>
        /// Output k reads R161 position 8*k; for example, outputCurve21[10] comes from position 80.
        /// Returns without writing if either length is wrong.
        /// </summary>
        public static void CastR161CurveToR21Curve(int[] inputCurve161, int[] outputCurve21)
        {
            if (outputCurve21.Length != 21 || inputCurve161.Length != 161)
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
        /// The 24 positions are the every-eighth set 8 to 160 (20 points, position 0 excluded)
        /// merged in ascending order with 70, 94, 118 and 142 from the 11-point table. So output 8
        /// reads position 70 and output 9 reads 72.
        /// </summary>
        public static void CastR161CurveToR24Curve(int[] inputCurve161, int[] outputCurve24)
        {
            if (outputCurve24.Length != 24 || inputCurve161.Length != 161)
            {
                return;
            }

            outputCurve24[0] = inputCurve161[8];
            outputCurve24[1] = inputCurve161[16];
            outputCurve24[2] = inputCurve161[24];
            outputCurve24[3] = inputCurve161[32];
            outputCurve24[4] = inputCurve161[40];
            outputCurve24[5] = inputCurve161[48];
            outputCurve24[6] = inputCurve161[56];
            outputCurve24[7] = inputCurve161[64];
            outputCurve24[8] = inputCurve161[70];
            outputCurve24[9] = inputCurve161[72];
            outputCurve24[10] = inputCurve161[80];
            outputCurve24[11] = inputCurve161[88];
            outputCurve24[12] = inputCurve161[94];
            outputCurve24[13] = inputCurve161[96];
            outputCurve24[14] = inputCurve161[104];
            outputCurve24[15] = inputCurve161[112];
            outputCurve24[16] = inputCurve161[118];
            outputCurve24[17] = inputCurve161[120];
            outputCurve24[18] = inputCurve161[128];
            outputCurve24[19] = inputCurve161[136];
            outputCurve24[20] = inputCurve161[142];
            outputCurve24[21] = inputCurve161[144];
            outputCurve24[22] = inputCurve161[152];
            outputCurve24[23] = inputCurve161[160];
        }

        /// <summary>
        /// True only when both ears pass the single-curve test; a missing Left or Right key throws
        /// KeyNotFoundException.
        /// </summary>
        public static bool CurveIs11PointIn161PointCurve(Dictionary<Ear, Curve> curvePair)
        {
            if (CurveIs11PointIn161PointCurve(curvePair[Ear.Left]) && CurveIs11PointIn161PointCurve(curvePair[Ear.Right]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the curve is R161, every position outside the 11-point table holds -32767, and
        /// at least one table position holds something else. An all-missing curve therefore returns
        /// false.
        /// </summary>
        public static bool CurveIs11PointIn161PointCurve(Curve curve)
        {
            if (curve.Resolution != CurveType.CurveTypes.Resolution.R161)
            {
                return false;
            }

            for (int i = 0; i < 161; i++)
            {
                // continue inside the switch applies to the for loop, so table positions skip the
                // missing-value check below.
                switch (i)
                {
                    case 8:
                        continue;
                    case 32:
                        continue;
                    case 56:
                        continue;
                    case 70:
                        continue;
                    case 80:
                        continue;
                    case 94:
                        continue;
                    case 104:
                        continue;
                    case 118:
                        continue;
                    case 128:
                        continue;
                    case 142:
                        continue;
                    case 152:
                        continue;
                }

                if (curve.cB.FftPoints[i] != -32767)
                {
                    return false;
                }
            }
            // Reached only when every position outside the table is missing. At least one real
            // table value is required, so an entirely empty curve is not classified as 11-point.
            if (curve.cB[(CurveType.CurveTypes.R161)8] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)32] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)56] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)70] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)80] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)94] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)104] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)118] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)128] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)142] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)152] != -32767)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when both ears pass the single-curve 21-point test; a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public static bool CurveIs21PointIn161PointCurve(Dictionary<Ear, Curve> curvePair)
        {
            if (CurveIs21PointIn161PointCurve(curvePair[Ear.Left]) && CurveIs21PointIn161PointCurve(curvePair[Ear.Right]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the curve is R161, only every-eighth positions 0 to 160 hold data, at least
        /// one of them does, and the curve does not already pass the 11-point test.
        /// </summary>
        public static bool CurveIs21PointIn161PointCurve(Curve curve)
        {
            if (curve.Resolution != CurveType.CurveTypes.Resolution.R161)
            {
                return false;
            }

            // Checked first because a curve with data only on positions shared by both tables (8,
            // 32, 56, 80, 104, 128, 152) fits both patterns; such a curve is reported as 11-point,
            // not 21-point.
            if (CurveIs11PointIn161PointCurve(curve))
            {
                return false;
            }

            for (int i = 0; i < 161; i++)
            {
                switch (i)
                {
                    case 0:
                        continue;
                    case 8:
                        continue;
                    case 16:
                        continue;
                    case 24:
                        continue;
                    case 32:
                        continue;
                    case 40:
                        continue;
                    case 48:
                        continue;
                    case 56:
                        continue;
                    case 64:
                        continue;
                    case 72:
                        continue;
                    case 80:
                        continue;
                    case 88:
                        continue;
                    case 96:
                        continue;
                    case 104:
                        continue;
                    case 112:
                        continue;
                    case 120:
                        continue;
                    case 128:
                        continue;
                    case 136:
                        continue;
                    case 144:
                        continue;
                    case 152:
                        continue;
                    case 160:
                        continue;
                }

                if (curve.cB.FftPoints[i] != -32767)
                {
                    return false;
                }
            }
            if (curve.cB[(CurveType.CurveTypes.R161)0] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)8] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)16] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)24] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)32] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)40] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)48] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)56] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)64] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)72] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)80] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)88] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)96] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)104] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)112] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)120] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)128] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)136] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)144] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)152] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)160] != -32767)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Allowed positions are the union of the 21-point and 11-point tables, 25 positions in
        /// all. Curves passing either narrower test are excluded first. So a true result needs data
        /// at one of 70, 94, 118, 142, and also at some every-eighth position outside the 11-point
        /// table, such as 0, 16 or 160.
        /// </summary>
        public static bool CurveIs24PointIn161PointCurve(Curve curve)
        {
            if (curve.Resolution != CurveType.CurveTypes.Resolution.R161)
            {
                return false;
            }

            if (CurveIs11PointIn161PointCurve(curve))
            {
                return false;
            }
            if (CurveIs21PointIn161PointCurve(curve))
            {
                return false;
            }

            for (int i = 0; i < 161; i++)
            {
                switch (i)
                {
                    case 0:
                        continue;
                    case 8:
                        continue;
                    case 16:
                        continue;
                    case 24:
                        continue;
                    case 32:
                        continue;
                    case 40:
                        continue;
                    case 48:
                        continue;
                    case 56:
                        continue;
                    case 64:
                        continue;
                    case 70:
                        continue;
                    case 72:
                        continue;
                    case 80:
                        continue;
                    case 88:
                        continue;
                    case 94:
                        continue;
                    case 96:
                        continue;
                    case 104:
                        continue;
                    case 112:
                        continue;
                    case 118:
                        continue;
                    case 120:
                        continue;
                    case 128:
                        continue;
                    case 136:
                        continue;
                    case 142:
                        continue;
                    case 144:
                        continue;
                    case 152:
                        continue;
                    case 160:
                        continue;
                }

                if (curve.cB.FftPoints[i] != -32767)
                {
                    return false;
                }
            }
            if (curve.cB[(CurveType.CurveTypes.R161)0] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)8] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)16] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)24] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)32] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)40] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)48] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)56] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)64] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)70] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)72] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)80] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)88] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)94] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)96] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)104] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)112] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)118] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)120] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)128] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)136] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)142] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)144] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)152] != -32767 ||
                curve.cB[(CurveType.CurveTypes.R161)160] != -32767)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the 11 table positions straight across, reading 70, 94, 118 and 142 directly.
        /// InterpolateR161CurveToR11 instead computes those four R11 points by interpolating
        /// between neighbouring every-eighth positions. A source whose length is not 161 yields the
        /// new R11 curve as constructed, unfilled.
        /// </summary>
        public static Curve ConvertR161ToR11(Curve curveR161)
        {
            Curve curveR11 = new Curve(CurveType.CurveTypes.Resolution.R11);
            if (curveR161.cB.Length != 161)
            {
                return curveR11;
            }
            curveR11.cB[(CurveType.CurveTypes.R11)0] = curveR161.cB[(CurveType.CurveTypes.R161)8];
            curveR11.cB[(CurveType.CurveTypes.R11)1] = curveR161.cB[(CurveType.CurveTypes.R161)32];
            curveR11.cB[(CurveType.CurveTypes.R11)2] = curveR161.cB[(CurveType.CurveTypes.R161)56];
            curveR11.cB[(CurveType.CurveTypes.R11)3] = curveR161.cB[(CurveType.CurveTypes.R161)70];
            curveR11.cB[(CurveType.CurveTypes.R11)4] = curveR161.cB[(CurveType.CurveTypes.R161)80];
            curveR11.cB[(CurveType.CurveTypes.R11)5] = curveR161.cB[(CurveType.CurveTypes.R161)94];
            curveR11.cB[(CurveType.CurveTypes.R11)6] = curveR161.cB[(CurveType.CurveTypes.R161)104];
            curveR11.cB[(CurveType.CurveTypes.R11)7] = curveR161.cB[(CurveType.CurveTypes.R161)118];
            curveR11.cB[(CurveType.CurveTypes.R11)8] = curveR161.cB[(CurveType.CurveTypes.R161)128];
            curveR11.cB[(CurveType.CurveTypes.R11)9] = curveR161.cB[(CurveType.CurveTypes.R161)142];
            curveR11.cB[(CurveType.CurveTypes.R11)10] = curveR161.cB[(CurveType.CurveTypes.R161)152];
            return curveR11;
        }

        /// <summary>
        /// Linear interpolation from 21 to 161 points. Each of the 20 gaps between source[j] and
        /// source[j+1] yields eight destination values starting at 8*j, with a weighted by (8-i)
        /// and b by i. The final destination point takes the last source value.
        /// </summary>
        public static void R21_R161(IntVector21 source, IntVector161 destination)
        {
            // interpolate first values.
            for (int j = 0; j < source.Count - 1; j++)
            {
                int p = j * 8;
                int a = source[j];
                int b = source[j + 1];
                for (int i = 0; i < 8; i++)
                {
                    int part = (8 - i) * a + i * b;
                    // Adding ±4 before the truncating division by 8 rounds to the nearest value,
                    // with halves away from zero. For a=0, b=8, i=3: part is 24 and (24+4)/8 = 3.
                    // For a=0, b=-4, i=1: part is -4 and (-4-4)/8 = -1.
                    destination[p + i] = (part + (part >= 0 ? 4 : -4)) / 8;
                }
            }
            // Position 160 is not produced by the loop, which stops at 8*19+7 = 159, so it is set
            // here from the last source value.
            destination[destination.Count - 1] = source[source.Count - 1];
        }

        /// <summary>
        /// Fills dst with -32767. Then, for each R21 frequency that is also an R161 frequency and
        /// exceeds the second R21 entry's value, it takes the largest source value in the eight
        /// R161 positions ind-4 through ind+3 and writes it into that frequency's R21 slot.
        /// </summary>
        public static void GetPositionsForCRValues(int[] src_cB_, int[] dst_cB_)
        {
            for (int i = 0; i < dst_cB_.Length; i++)
            {
                dst_cB_[i] = -32767;
            }
            foreach (var kvp in CurveType.CurveTypes.r21Values)
            {
                if (CurveType.CurveTypes.r161Values.ContainsValue(kvp.Value))
                {
                    // Entries whose value does not exceed the second entry's value fail this
                    // strict test and stay at -32767.
                    if (kvp.Value > CurveType.CurveTypes.r21Values.Values.ElementAt(1))
                    {
                        int ind;
                        // ind is this frequency's position in R161 enumeration order, used as a
                        // point index; the window runs four below it and three above it.
                        ind = CurveType.CurveTypes.r161Values.Values.ToList().FindIndex(a => a.Equals(kvp.Value));

                        int ValueAtResolInHz;
                        // Starting at -32767 means an all-missing window leaves the slot missing,
                        // while any real value beats missing neighbours: a window holding -32767,
                        // 12, 40, -5 and other missing points gives 40.
                        int maxDiff = -32767;
                        for (int i = ind - 4; i < ind + 4; i++)
                        {
                            // Only the upper bound is checked, so windows near the top end are cut
                            // at position 160.
                            if (i < 161)
                            {
                                if (src_cB_[i] > maxDiff)
                                {
                                    maxDiff = src_cB_[i];
                                }
                            }
                        }

                        // The destination slot is this frequency's position in R21 enumeration
                        // order.
                        ValueAtResolInHz = CurveType.CurveTypes.r21Values.Values.ToList().FindIndex(a => a.Equals(kvp.Value));
                        dst_cB_[ValueAtResolInHz] = maxDiff;
                    }
                }
            }
        }

        /// <summary>
        /// Combines the 21 source values into seven groups of three (0–2, 3–5, …, 18–20). Each
        /// group sums Math.Exp of its values and takes the scaled Math.Log of the sum. Group g is
        /// written to R21 index 3g+1 (1, 4, 7, 10, 13, 16, 19); the other 14 points keep the new
        /// curve's defaults.
        /// </summary>
        public static Curve Convert21To7ResolutionReference(int[] src_cB_)
        {
            uint j, i, n;
            double temp_result;
            Curve resultCurve = new Curve(CurveType.CurveTypes.Resolution.R21);
            i = 0; j = 0; n = 0;
            do
            {
                j = 3;
                temp_result = 0;

                do
                {
                    temp_result += Math.Exp(0.023025850929940458 * src_cB_[i++]);
                    n++;
                    j--;
                } while (j != 0);

                // n counts the values consumed, so n-2 is the middle index of the group just
                // summed: after the first group n is 3 and index 1 is written. The two constants
                // are reciprocals, so three equal values x give x + 47.7 before rounding; three
                // zeros give 48.
                resultCurve.cB.FftPoints[n - 2] = (int)(Math.Log(temp_result) * 43.42944819032518 + 0.5);
            } while (i <= 20);
            return resultCurve;
        }

        /// <summary>
        /// Reduces 161 points to 21 by energy-summing groups. Slot 0 uses positions 0–3; slots 1–19
        /// each use eight positions centred on 8j (8j-4 through 8j+3); slot 20 uses the last five
        /// positions, 156–160.
        /// </summary>
        public static void Convert161To21ResolutionReference(int[] src_cB_, int[] dst_cB_)
        {
            uint j, i = 0;
            double temp_result;
            // Slot 0 is computed only when all four of its inputs are present, otherwise it is
            // marked -32767; the middle and last groups have no such check.
            if (src_cB_[0] != -32767 && src_cB_[1] != -32767 && src_cB_[2] != -32767 && src_cB_[3] != -32767)
            {
                j = 4;
                temp_result = 0;

                do
                {
                    temp_result += Math.Exp(0.023025850929940458 * src_cB_[i++]);
                    j--;
                } while (j != 0);

                // Four equal values x sum to x + 60.2, so the added 30 brings slot 0 to about x +
                // 90, in line with what eight equal values give in slots 1–19. For example, four
                // values of 100 give 190.
                dst_cB_[0] = (int)(Math.Log(temp_result) * 43.42944819032518 + 30.0 + 0.5);
            }
            else
            {
                dst_cB_[0] = -32767;
            }
            i = 4; j = 1;
            do
            {
                temp_result = 0;
                int k = 8;
                do
                {
                    temp_result += Math.Exp(0.023025850929940458 * src_cB_[i++]);
                    k--;
                } while (k != 0);

                // Middle groups: slot j sums positions 8j-4 through 8j+3, so slot 1 covers 4–11
                // and slot 10 covers 76–83, and i ends at 156.
                dst_cB_[j++] = (int)(Math.Log(temp_result) * 43.42944819032518 + 0.5);
            } while (j <= 19);

            temp_result = 0;
            j = 5;
            do
            {
                temp_result += Math.Exp(0.023025850929940458 * src_cB_[i++]);
                j--;
            } while (j != 0);

            // Scaling the five-value sum by 8/5 makes the last slot comparable to the eight-value
            // slots: five equal values x also end up at x + 90.
            temp_result = temp_result / 5 * 8;

            dst_cB_[20] = (int)(Math.Log(temp_result) * 43.42944819032518 + 0.5);

        }


        /// <summary>
        /// Builds 11 points from 21. R21 indices 1, 4, 7, 10, 13, 16, 19 are copied, and the points
        /// requested at 750, 1500, 3000 and 6000 are interpolated between the R21 pairs (8, 9),
        /// (11, 12), (14, 15) and (17, 18). A source whose length is not 21 yields the new R11
        /// curve unfilled.
        /// </summary>
        public static Curve InterpolateR21CurveToR11(Curve curve)
        {
            Curve curveR11 = new Curve(CurveType.CurveTypes.Resolution.R11);
            if (curve.cB.Length != 21)
            {
                return curveR11;
            }
            curveR11.cB[(CurveType.CurveTypes.R11)0] = curve.cB[(CurveType.CurveTypes.R21)1];
            curveR11.cB[(CurveType.CurveTypes.R11)1] = curve.cB[(CurveType.CurveTypes.R21)4];
            curveR11.cB[(CurveType.CurveTypes.R11)2] = curve.cB[(CurveType.CurveTypes.R21)7];
            curveR11.cB[(CurveType.CurveTypes.R11)3] = InterpolatePointOnR21Curve(750, (CurveType.CurveTypes.R21)8, (CurveType.CurveTypes.R21)9, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)4] = curve.cB[(CurveType.CurveTypes.R21)10];
            curveR11.cB[(CurveType.CurveTypes.R11)5] = InterpolatePointOnR21Curve(1500, (CurveType.CurveTypes.R21)11, (CurveType.CurveTypes.R21)12, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)6] = curve.cB[(CurveType.CurveTypes.R21)13];
            curveR11.cB[(CurveType.CurveTypes.R11)7] = InterpolatePointOnR21Curve(3000, (CurveType.CurveTypes.R21)14, (CurveType.CurveTypes.R21)15, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)8] = curve.cB[(CurveType.CurveTypes.R21)16];
            curveR11.cB[(CurveType.CurveTypes.R11)9] = InterpolatePointOnR21Curve(6000, (CurveType.CurveTypes.R21)17, (CurveType.CurveTypes.R21)18, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)10] = curve.cB[(CurveType.CurveTypes.R21)19];
            return curveR11;
        }

        /// <summary>
        /// R161 counterpart of InterpolateR21CurveToR11. Position 8k here holds what R21 index k
        /// holds in the casts above, so the copied positions 8 to 152 and the pairs (64, 72), (88,
        /// 96), (112, 120), (136, 144) match the R21 indices used there.
        /// </summary>
        public static Curve InterpolateR161CurveToR11(Curve curve)
        {
            Curve curveR11 = new Curve(CurveType.CurveTypes.Resolution.R11);
            if (curve.cB.Length != 161)
            {
                return curveR11;
            }
            curveR11.cB[(CurveType.CurveTypes.R11)0] = curve.cB[(CurveType.CurveTypes.R161)8];
            curveR11.cB[(CurveType.CurveTypes.R11)1] = curve.cB[(CurveType.CurveTypes.R161)32];
            curveR11.cB[(CurveType.CurveTypes.R11)2] = curve.cB[(CurveType.CurveTypes.R161)56];
            curveR11.cB[(CurveType.CurveTypes.R11)3] = InterpolatePointOnR161Curve(750, (CurveType.CurveTypes.R161)64, (CurveType.CurveTypes.R161)72, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)4] = curve.cB[(CurveType.CurveTypes.R161)80];
            curveR11.cB[(CurveType.CurveTypes.R11)5] = InterpolatePointOnR161Curve(1500, (CurveType.CurveTypes.R161)88, (CurveType.CurveTypes.R161)96, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)6] = curve.cB[(CurveType.CurveTypes.R161)104];
            curveR11.cB[(CurveType.CurveTypes.R11)7] = InterpolatePointOnR161Curve(3000, (CurveType.CurveTypes.R161)112, (CurveType.CurveTypes.R161)120, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)8] = curve.cB[(CurveType.CurveTypes.R161)128];
            curveR11.cB[(CurveType.CurveTypes.R11)9] = InterpolatePointOnR161Curve(6000, (CurveType.CurveTypes.R161)136, (CurveType.CurveTypes.R161)144, curve);
            curveR11.cB[(CurveType.CurveTypes.R11)10] = curve.cB[(CurveType.CurveTypes.R161)152];
            return curveR11;
        }

        /// <summary>
        /// Returns the level at freq from ToneAudiogramCurve.InterpolateLevel between the two given
        /// points, each placed at its R161 frequency. Returns -32767 if the curve is not 161 points
        /// or if either endpoint is -32767.
        /// </summary>
        public static int InterpolatePointOnR161Curve(int freq, CurveType.CurveTypes.R161 indexA, CurveType.CurveTypes.R161 indexB, Curve curve)
        {
            if (curve.cB.Length != 161)
            {
                return -32767;
            }
            TonePoint pointA = null;
            TonePoint pointB = null;
            if (curve.cB[indexA] != -32767)
            {
                pointA = new TonePoint((int)CurveType.CurveTypes.R161toFrequency(indexA), curve.cB[indexA]);
            }
            if (curve.cB[indexB] != -32767)
            {
                pointB = new TonePoint((int)CurveType.CurveTypes.R161toFrequency(indexB), curve.cB[indexB]);
            }
            if (pointA != null && pointB != null)
            {
                return ToneAudiogramCurve.InterpolateLevel(freq, pointA, pointB);
            }
            return -32767;
        }

        /// <summary>
        /// Same as InterpolatePointOnR161Curve for a 21-point curve, using the R21 frequencies of
        /// the two endpoints.
        /// </summary>
        public static int InterpolatePointOnR21Curve(int freq, CurveType.CurveTypes.R21 indexA, CurveType.CurveTypes.R21 indexB, Curve curve)
        {
            if (curve.cB.Length != 21)
            {
                return -32767;
            }
            TonePoint pointA = null;
            TonePoint pointB = null;
            if (curve.cB[indexA] != -32767)
            {
                pointA = new TonePoint((int)CurveType.CurveTypes.R21toFrequency(indexA), curve.cB[indexA]);
            }
            if (curve.cB[indexB] != -32767)
            {
                pointB = new TonePoint((int)CurveType.CurveTypes.R21toFrequency(indexB), curve.cB[indexB]);
            }
            if (pointA != null && pointB != null)
            {
                return ToneAudiogramCurve.InterpolateLevel(freq, pointA, pointB);
            }
            return -32767;
        }

        /// <summary>
        /// Writes each source value into targetCurve shifted by round(desiredLevel_dB*10) -
        /// round(signalLevelRMS_dB*10), over the shorter of the two lengths; missing points are
        /// copied unchanged. For example, desired 65.0 and RMS 62.34 give 650 - 623 = +27, so 100
        /// becomes 127.
        /// </summary>
        public static void CurveLevelCorrection(int[] sourceCurve, Curve targetCurve, double desiredLevel_dB, double signalLevelRMS_dB)
        {
            for (int i = 0; i < targetCurve.cB.Length && i < sourceCurve.Length; i++)
            {
                if (sourceCurve[i] == -32767)
                {
                    targetCurve.cB[i] = sourceCurve[i];
                    continue;
                }

                // The two values are rounded separately, and Math.Round without a mode rounds
                // halves to even, so 0.25 dB gives 2.5 and then 2.
                targetCurve.cB[i] = sourceCurve[i] + (int)Math.Round(desiredLevel_dB * 10, 0) - (int)Math.Round(signalLevelRMS_dB * 10, 0);

            }
        }

        /// <summary>
        /// Energy-sums the eight R161 points from centerFrequency-4 through centerFrequency+3,
        /// starting no lower than 0 and ending no higher than 160. This is the same window as the
        /// middle groups of Convert161To21ResolutionReference. Centre 80 sums 76–83, centre 2 sums
        /// 0–7, and centre 160 sums only 156–160.
        /// </summary>
        public static int GetThirdOctaveEquivalentValue(Curve curve161, CurveType.CurveTypes.R161 centerFrequency)
        {
            int first = centerFrequency >= (CurveType.CurveTypes.R161)4 ? (int)centerFrequency - 4 : 0;

            double sum = 0;

            for (int i = first; i < first + 8 && i < 161; i++)
            {
                sum += Math.Exp(0.023025850929940458 * curve161.cB.FftPoints[i]);
            }
            return (int)(Math.Log(sum) * 43.42944819032518 + 0.5);
        }
        /// <summary>
        /// Twenty-four ascending frequencies that define the slots of the 24-point curves; the R24
        /// converters match R161 and R21 frequencies against them and interpolate on their
        /// logarithms.
        /// </summary>
        public static readonly int[] AnsiFrequencies = new[] { 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 10000 };

        #region Add/Subtract

        /// <summary>
        /// Adds curveToAdd into curve point by point; a point missing on either side becomes
        /// -32767. Differing lengths leave the curve unchanged.
        /// </summary>
        public static void Add(Curve curve, int[] curveToAdd)
        {
            if (curve.cB.FftPoints.Length != curveToAdd.Length)
            {
                return;
            }

            for (int i = 0; i < curve.cB.Length; i++)
            {
                if (curve.cB.FftPoints[i] != -32767 && curveToAdd[i] != -32767)
                {
                    curve.cB.FftPoints[i] += curveToAdd[i];
                }
                else
                {
                    curve.cB.FftPoints[i] = -32767;
                }
            }
        }

        /// <summary>
        /// Array form of Add with the same missing-value rule; differing lengths leave curve
        /// unchanged.
        /// </summary>
        public static void Add(int[] curve, int[] curveToAdd)
        {
            if (curve.Length != curveToAdd.Length)
            {
                return;
            }

            for (int i = 0; i < curve.Length; i++)
            {
                if (curve[i] != -32767 && curveToAdd[i] != -32767)
                {
                    curve[i] += curveToAdd[i];
                }
                else
                {
                    curve[i] = -32767;
                }
            }
        }

        /// <summary>
        /// Returns a new array of curve minus curveToSubstract, with -32767 where either input is
        /// missing: 120 - 35 gives 85, while 120 and -32767 give -32767. On a length mismatch the
        /// returned array has the curve's length and holds all zeros, not -32767.
        /// </summary>
        public static int[] Subtract(Curve curve, int[] curveToSubstract)
        {
            int[] resultCurve = new int[curve.cB.Length];
            if (curve.cB.FftPoints.Length != curveToSubstract.Length)
            {
                return resultCurve;
            }

            for (int i = 0; i < curve.cB.Length; i++)
            {
                if (curve.cB.FftPoints[i] != -32767 && curveToSubstract[i] != -32767)
                {
                    resultCurve[i] = curve.cB.FftPoints[i] - curveToSubstract[i];
                }
                else
                {
                    resultCurve[i] = -32767;
                }
            }

            return resultCurve;
        }

        /// <summary>
        /// Writes a verbose trace line only at Memory or All trace level and only for a non-null
        /// curve. R161 curves are reduced to their every-eighth points first; R21 curves are
        /// printed as they are.
        /// </summary>
        public static void DumpCurve(string method, int id, Ear ear, StorageCurveType ct, Curve curve)
        {
            if (OdsTrace.Instance.JalvetroLevel == JalvetroTraceLevel.Memory || OdsTrace.Instance.JalvetroLevel == JalvetroTraceLevel.All)
            {
                if (curve != null)
                {
                    StringBuilder result = new StringBuilder();
                    result.Append("dB10 Values = ");
                    Curve curve3 = new Curve(CurveType.CurveTypes.Resolution.R21);
                    // Any other resolution matches neither check and prints the freshly
                    // constructed R21 curve3, not the input.
                    if (curve.Resolution == CurveType.CurveTypes.Resolution.R161)
                    {
                        CastR161CurveToR21Curve(curve.cB.FftPoints, curve3.cB.FftPoints);
                    }
                    if (curve.Resolution == CurveType.CurveTypes.Resolution.R21)
                    {
                        curve3 = curve;
                    }
                    // All but the last two points are appended with separators, then the last two
                    // explicitly, giving "dB10 Values = v0, v1, …, v20".
                    for (int indexOfResult = 0; indexOfResult < curve3.cB.Length - 2; indexOfResult++)
                    {
                        result.Append(curve3.cB[indexOfResult]);
                        result.Append(", ");
                    }
                    result.Append(curve3.cB[curve3.cB.Length - 2]);
                    result.Append(", ");
                    result.Append(curve3.cB[curve3.cB.Length - 1]);
                    OdsTrace.Instance.WriteVerbose(string.Format("Method - {0}, Ear - {1}, curveID {2}, StorageCurveType = {3} - {4}", method, ear, id, ct, result.ToString()));
                }
            }
        }

        /// <summary>
        /// Averages the points in the power domain: each value v contributes 10^(v/100), and the
        /// mean is returned as 10*log10, a scale ten times smaller than the input. All values 100
        /// give 10.0; values 100 and 0 give 10*log10(5.5), about 7.4.
        /// </summary>
        public static double GetSpectrumAverageEnergy(int[] curve)
        {
            double result = 0;
            for (int i = 0; i < curve.Length; i++)
            {
                result += Math.Pow(10, 0.01 * curve[i]);
            }
            return 10 * Math.Log10(result / curve.Length);
        }

        /// <summary>
        /// Returns -80 - level1KHz clamped to the range -50 to 50. A level of -100 gives 20, -200
        /// gives 120 clamped to 50, and 0 gives -80 clamped to -50.
        /// </summary>
        public static int GetProbeTubeLevelCompensation(int level1KHz)
        {
            int levelCompensationValue = 0;
            levelCompensationValue = -80 - level1KHz;
            if (levelCompensationValue > 50)
            {
                levelCompensationValue = 50;
            }
            if (levelCompensationValue < -50)
            {
                levelCompensationValue = -50;
            }
            return levelCompensationValue;
        }

        /// <summary>
        /// Collects, in R161 order, the points whose frequency equals one of AnsiFrequencies,
        /// expecting one match per frequency so the list has 24 entries. Leading missing values
        /// take the first present value, trailing ones take the last present value, and interior
        /// gaps are filled by log-frequency interpolation.
        /// </summary>
        public static void ConvertR161ToR24(Curve tmpCurve161, IntVector24 tempReugCurve24)
        {
            List<int> listTemp = new List<int>();
            for (int i = 0; i < 161; i++)
            {
                for (int k = 0; k < 24; k++)
                {
                    // Each ANSI frequency is compared with every R161 point, so list order follows
                    // R161 position, and an ANSI frequency absent from R161 makes the list
                    // shorter.
                    if (CurveType.CurveTypes.R161toFrequency((CurveType.CurveTypes.R161)i) == AnsiFrequencies[k])
                    {
                        listTemp.Add(tmpCurve161.cB.FftPoints[i]);
                    }
                }
            }
            // FindIndex returns -1 when every value is missing. In that case the missing values
            // are copied to the output as they are.
            int firstIndexOfNotEmptyValueInCurve161 = listTemp.FindIndex(t => t != -32767);
            int lastIndexOfNotEmptyValueInCurve161 = listTemp.FindLastIndex(t => t != -32767);
            if (firstIndexOfNotEmptyValueInCurve161 < 0)
            {
                for (int j = 0; j < listTemp.Count; j++)
                {
                    tempReugCurve24[j] = listTemp[j];
                }
                return;
            }
            for (int j = 0; j < listTemp.Count; j++)
            {
                // Filling runs in index order and writes back into listTemp. So an interior gap is
                // interpolated from the already-filled entry before it and the next present entry,
                // and consecutive gaps chain. Because leading gaps are filled first, index 0 is
                // never missing when InterpolatePoints runs, so currentIndex-1 is valid.
                listTemp[j] = j < firstIndexOfNotEmptyValueInCurve161 ? listTemp[firstIndexOfNotEmptyValueInCurve161] : j > lastIndexOfNotEmptyValueInCurve161 ? listTemp[lastIndexOfNotEmptyValueInCurve161] : listTemp[j];
                if (listTemp[j] == -32767)
                {
                    InterpolatePoints(j, listTemp);
                }
                tempReugCurve24[j] = listTemp[j];
            }
        }

        /// <summary>
        /// For each adjacent R21 pair (i-1, i) from (0, 1) up to (19, 20), an ANSI slot at the
        /// frequency of index i is copied, and one strictly between the pair's frequencies is
        /// log-interpolated. Slots outside that range, or matching only index 0's frequency, are
        /// not written here.
        /// </summary>
        public static void ConvertR21ToR24(Curve tempReugCurve, IntVector24 tempReugCurve24)
        {
            for (int i = 1; i < 21; i++)
            {
                for (int j = 0; j < tempReugCurve24.Count; j++)
                {
                    if (CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i) == AnsiFrequencies[j])
                    {
                        tempReugCurve24[j] = tempReugCurve.cB.FftPoints[i];
                    }
                    else if (CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i - 1) < AnsiFrequencies[j] && CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i) > AnsiFrequencies[j])
                    {
                        // Arguments are the target ANSI frequency followed by the lower and upper
                        // bracketing R21 frequencies with their values.
                        tempReugCurve24[j] = Interpolation(AnsiFrequencies[j], (int)CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i - 1), tempReugCurve.cB.FftPoints[i - 1], (int)CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i), tempReugCurve.cB.FftPoints[i]);
                    }
                }
            }

            // If the top slot is still missing, it takes the value of the slot below it.
            if (tempReugCurve24[tempReugCurve24.Capacity - 1] == -32767)
            {
                tempReugCurve24[tempReugCurve24.Capacity - 1] = tempReugCurve24[tempReugCurve24.Capacity - 2];
            }
        }

        /// <summary>
        /// Finds the next present value at or after currentIndex and interpolates the current slot,
        /// on log frequency, between the previous slot and that value. The caller fills trailing
        /// gaps first, so an interior gap always finds a present value.
        /// </summary>
        private static void InterpolatePoints(int currentIndex, List<int> tmpList)
        {            
            int indexValueNotEmpty = -32767;
            int valueOnResolInHz_Max = -32767;
            for (int i = currentIndex; i < tmpList.Count; i++)
            {
                if (tmpList[i] != -32767)
                {
                    indexValueNotEmpty = i;
                    valueOnResolInHz_Max = tmpList[i];
                    break;
                }
            }
            tmpList[currentIndex] = Interpolation(AnsiFrequencies[currentIndex], (int)AnsiFrequencies[currentIndex - 1], tmpList[currentIndex - 1], (int)AnsiFrequencies[indexValueNotEmpty], valueOnResolInHz_Max);
        }

        /// <summary>
        /// Linear interpolation on log10 frequency between (fL, vL) and (fH, vH), truncated toward
        /// zero; it returns -32767 only when both ends are missing. For example, fL 500 with vL 0
        /// and fH 2000 with vH 20 put frequency 1000 halfway in log terms, giving 10.
        /// </summary>
        private static int Interpolation(int frequency, int fL, int vL, int fH, int vH)
        {
            if (vL == -32767 && vH == -32767)
            {
                return -32767;
            }
            return (int)(((vL * (Math.Log10(fH) - Math.Log10(frequency))) + (vH * (Math.Log10(frequency) - Math.Log10(fL)))) / (Math.Log10(fH) - Math.Log10(fL)));
        }

        #endregion
    }
}
