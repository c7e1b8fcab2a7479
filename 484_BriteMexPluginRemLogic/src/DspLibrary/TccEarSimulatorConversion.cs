/*
 * Shifts curves between two coupler types by adding or subtracting a fixed per-band offset table,
 * passing the -32767 marker through unchanged. The 21-point table is used as is. For other curves,
 * a 161-point table is rebuilt from it on every public conversion call, giving each point the
 * value of the band containing its frequency. The int[] overload does the work, and the CBCurve
 * overload wraps its result in a new curve.
 */
using System;
using BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class TccEarSimulatorConversion
	{
		private static readonly double[] eSCD21 = new double[] {3.5, 3.5, 3.5, 3.5, 1.56, 2.05, 2.56, 2.98, 3.41, 3.64, 4.11, 5.31, 6.93, 7.54, 8.25, 9.67, 10.70, 11.06, 13.9, 15.25, 16.35 };
		private const int R161Resolution = 161;
		/// <summary>
		/// Shared static table, refilled by MapR21ToR161 at the start of each
		/// ConvertBetweenCouplerTypes call; before the first call it is all zeros.
		/// </summary>
		private static double[] eSCD161 = new double[R161Resolution]; 
		
		private static double[] ESCD161
		{ 
			get { return TccEarSimulatorConversion.eSCD161; }
			set { TccEarSimulatorConversion.eSCD161 = value; }
		}
		private static double[] ESCD21
		{ 
			get { return TccEarSimulatorConversion.eSCD21; }
		}

		private static int[] ConvertTccTo711(int[] curve)
		{
			int[] modCurve = new int[curve.Length];
			for (int i = 0; i < curve.Length; i++)
			{
				if (curve[i] != -32767)
				{
					if (curve.Length == TccEarSimulatorConversion.ESCD21.Length)
					{
						// Offsets are scaled by ten and rounded before adding, e.g. 1.56 gives 16
						// and 3.5 gives 35.
						modCurve[i] = curve[i] + (int)Math.Round(TccEarSimulatorConversion.ESCD21[i] * 10);
					}
					else
					{
						// Any length other than 21 indexes the 161-point table, so the curve must
						// have at most 161 points.
						modCurve[i] = curve[i] + (int)Math.Round(TccEarSimulatorConversion.ESCD161[i] * 10);
					}
				}
				else
				{
					modCurve[i] = -32767;
				}
			}
			return modCurve;
		}

		private static int[] Convert711ToTcc(int[] curve)
		{
			int[] modCurve = new int[curve.Length];
			for (int i = 0; i < curve.Length; i++)
			{
				if (curve[i] != -32767)
				{
					if (curve.Length == TccEarSimulatorConversion.ESCD21.Length)
					{
						// Inverse of ConvertTccTo711: adding then subtracting the same rounded
						// offset returns the input value.
						modCurve[i] = curve[i] - (int)Math.Round(TccEarSimulatorConversion.ESCD21[i] * 10);
					}
					else
					{
						modCurve[i] = curve[i] - (int)Math.Round(TccEarSimulatorConversion.ESCD161[i] * 10);
					}
				}
				else
				{
					modCurve[i] = -32767;
				}
			}
			return modCurve;
		}

		public static int[] ConvertBetweenCouplerTypes(int[] curve, TCouplerType sourceType, TCouplerType targetType)
		{
			MapR21ToR161();
			int[] modCurve;
			if (sourceType == TCouplerType.TCHATCCHP && targetType == TCouplerType.StandardIEC60711HP)
			{
				modCurve = ConvertTccTo711(curve);
			}
			else if (sourceType == TCouplerType.StandardIEC60711HP && targetType == TCouplerType.TCHATCCHP)
			{
				modCurve = Convert711ToTcc(curve);
			}
			else
			{
				// Any other pair, including same-to-same, returns the caller's array itself rather
				// than a copy.
				modCurve = curve;
			}
			return modCurve;
		}

		public static BriteMex.Modules.FftCurve.Interface.CBCurve ConvertBetweenCouplerTypes(BriteMex.Modules.FftCurve.Interface.CBCurve coupleCurve, TCouplerType sourceType, TCouplerType targetType)
		{
			int[] tempModCurve;
			int length = coupleCurve.FftPoints.Length;
			tempModCurve = ConvertBetweenCouplerTypes(coupleCurve.FftPoints, sourceType, targetType);
			return new BriteMex.Modules.FftCurve.Interface.CBCurve(tempModCurve);
		}

		/// <summary>
		/// Each of the 161 points gets the offset of the third-octave band it lies in, that is, of
		/// the first of the 21 points whose upper band edge is above the point's frequency.
		/// </summary>
		private static void MapR21ToR161()
		{
			for (int i = 0; i < TccEarSimulatorConversion.ESCD161.Length; i++)
			{
				for (int j = 0; j < TccEarSimulatorConversion.ESCD21.Length; j++)
				{
					if (BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R161toFrequency((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R161)i) < BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21toCrossFrequencies((BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R21)j).Last)
					{
						TccEarSimulatorConversion.ESCD161[i] = TccEarSimulatorConversion.ESCD21[j];
						break;
					}
				}
				// A point above the last band edge finds no band and keeps its previous value; if
				// that is zero, it is set to -32767.
				if (TccEarSimulatorConversion.ESCD161[i] == 0)
				{
					TccEarSimulatorConversion.ESCD161[i] = -32767;
				}
			}
		}

	}
}
