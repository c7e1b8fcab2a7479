/*
 * Computes a level-dependent vocal effort correction for each of the 21 bands and adds it to
 * curves. VocalEffortCorrection builds the offsets from the stored average and loud reference
 * curves. Each ApplyVocalEffort overload writes them into a static scratch vector, expands them to
 * 161 points when needed, and adds them point by point. The scratch vectors are shared by every
 * call, so each Apply call overwrites them.
 */
using System;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class VocalEffortCalc
	{
		static IntVector161 temp161 = new IntVector161();
		static IntVector21 temp21 = new IntVector21();

		public static IntVector21 CalcVocalEffortCorrection(int level_dB)
		{
			IntVector21 result = new IntVector21();
			VocalEffortCorrection(result, level_dB);
			return result;
		}

		public static void VocalEffortCorrection(IntVector21 curve, int level_dB)
		{
			IntVector21 softCurve = ReadOnly.Instance.VocalEffortReference.Soft;
			IntVector21 averageCurve = ReadOnly.Instance.VocalEffortReference.Average;
			IntVector21 loudCurve = ReadOnly.Instance.VocalEffortReference.Loud;

			for (var i = 0; i < curve.Count; i++)
			{
				// Outside 61 to 85 dB inclusive, the correction is zero in every band.
				if ((level_dB <= 60) || (85 < level_dB))
				{
					curve[i] = 0;
				}
				else
				{
					double softGain = loudCurve[i] / 10.0;
					double averageGain = averageCurve[i] / 10.0;

					// Gain moves from the average curve toward the loud curve by one fourteenth of
					// their difference per dB above 60.
					double gain = averageGain + (softGain - averageGain) / (14) * (level_dB - 60);
					// Example: average 0 and loud 280 at 70 dB give gains 0 and 28, gain 20, and
					// (20 + 60 - 70) * 10 = 100.
					curve[i] = (int)Math.Round(((gain - averageGain) + (60 - level_dB)) * 10);
				}
			}
		}

		public static void ApplyVocalEffort(Curve curve, int level_dB)
		{
			VocalEffortCorrection(VocalEffortCalc.temp21, level_dB);
			if (curve.Resolution == CurveTypes.Resolution.R21)
			{
				for (int i = 0; i < curve.cB.Length; i++)
				{
					if (curve.cB[i] == -32767) // Don't take into account frequencies where ERP values are unavailable
					{
						curve.cB[i] = curve.cB[i];
					}
					else
					{
						curve.cB[i] = curve.cB[i] + VocalEffortCalc.temp21[i];
					}
				}
			}
			else if (curve.Resolution == CurveTypes.Resolution.R161)
			{
				// Fills the 161-point scratch vector from the 21 offsets before they are added.
				CurveHelpers.R21_R161(VocalEffortCalc.temp21, VocalEffortCalc.temp161);
				for (int i = 0; i < curve.cB.Length; i++)
				{
					if (curve.cB[i] == -32767) // Don't take into account frequencies where ERP values are unavailable
					{
						curve.cB[i] = curve.cB[i];
					}
					else
					{
						curve.cB[i] = curve.cB[i] + VocalEffortCalc.temp161[i];
					}
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("Resolution is not supported");
			}
		}

		public static void ApplyVocalEffort(Curve inputCurve, Curve resultCurve, int level_dB)
		{
			// Checked before touching either curve, so a mismatch leaves resultCurve unchanged.
			if (inputCurve.Resolution != resultCurve.Resolution)
			{
				throw new ArgumentOutOfRangeException("Resolution of input and output curve must be identical");
			}

			VocalEffortCorrection(VocalEffortCalc.temp21, level_dB);
			if (inputCurve.Resolution == CurveTypes.Resolution.R21)
			{
				for (int i = 0; i < inputCurve.cB.Length; i++)
				{
					// inputCurve is only read; the sums go to resultCurve.
					resultCurve.cB[i] = inputCurve.cB[i] + VocalEffortCalc.temp21[i];
				}
			}
			else if (inputCurve.Resolution == CurveTypes.Resolution.R161)
			{
				CurveHelpers.R21_R161(VocalEffortCalc.temp21, VocalEffortCalc.temp161);
				for (int i = 0; i < inputCurve.cB.Length; i++)
				{
					resultCurve.cB[i] = inputCurve.cB[i] + VocalEffortCalc.temp161[i];
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("Resolution is not supported");
			}
		}

		public static void ApplyVocalEffort(IntVector21 curve, int level_dB)
		{
			// Modifies curve in place, using offsets from the shared 21-point scratch vector.
			VocalEffortCorrection(VocalEffortCalc.temp21, level_dB);
			for (int i = 0; i < curve.Count; i++)
			{
				if (curve[i] != -32767) // Don't take into account frequencies where ERP values are unavailable
				{
					curve[i] = curve[i] + VocalEffortCalc.temp21[i];
				}
			}
		}
	}
}
