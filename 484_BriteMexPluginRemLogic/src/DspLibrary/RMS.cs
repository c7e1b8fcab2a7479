/*
 * Reduces a curve of levels to one level, either by summing linear power over its non-NoContent
 * points or by taking the maximum point. Levels convert as 10^(level/100), and the sum converts
 * back as 100*log10, so the result is total power, not a mean.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class RMS
	{
		private const int NoContent = -32767;

		public RMS()
		{ }

		/// <summary>
		/// Average and Lin use the power sum, Peak uses the maximum, and every other type falls
		/// back to the power sum.
		/// </summary>
		public int GetValue(Curve curve, SpectrumType spectrumType)
		{
			if (spectrumType == SpectrumType.Average || spectrumType == SpectrumType.Lin)
			{
				return RMSCalculation(curve);
			}
			if (spectrumType == SpectrumType.Peak)
			{
				return PeakCalculation(curve);
			}
			return RMSCalculation(curve);
		}

		/// <summary>
		/// Two points at 600 sum to 2e6, giving 100*log10(2e6) ≈ 630; an empty or all-NoContent
		/// array returns NoContent.
		/// </summary>
		public int GetValue(int[] curve)
		{
			double value = 0;
			for (int i = 0; i < curve.Length; i++)
				if (curve[i] != NoContent)
					value += Math.Pow(10, 0.01 * curve[i]);

			if (value > 0)
				return (int)(100 * Math.Log10(value));
			return NoContent;
		}

		private int PeakCalculation(Curve curve)
		{
			int maxLevel = int.MinValue;

			// The curve's resolution selects an enum type whose values are the keys read from
			// curve.cB.
			var r2Type = CurveType.CurveTypes.R2Type(curve.Resolution);
			foreach (Enum type in Enum.GetValues(r2Type))
			{
				int local = curve.cB[type];
				if (local != NoContent)
				{
					maxLevel = Math.Max(maxLevel, local);
				}
			}
			// If every point is NoContent, int.MinValue is returned.
			return maxLevel;
		}

		private static int RMSCalculation(Curve curve)
		{
			double value = 0;

			var r2Type = CurveType.CurveTypes.R2Type(curve.Resolution);
			foreach (Enum type in Enum.GetValues(r2Type))
			{
				if (curve.cB[type] != NoContent)
				{
					value += Math.Pow(10, 0.01 * curve.cB[type]);
				}
			}

			if (value > 0)
			{
				return (int)(100 * Math.Log10(value));
			}
			return NoContent;
		}
	}
}
