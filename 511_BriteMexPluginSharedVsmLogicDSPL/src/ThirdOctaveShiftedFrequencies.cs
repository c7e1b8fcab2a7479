/*
 * A 21-point curve on a grid from 90 to 9000 Hz, the span the shifted third-octave test expects.
 * Its length comes from the frequency table, and Frequency reads that table by index.
 */
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
	internal class ThirdOctaveShiftedFrequencies : BaseFftCurve
	{
		internal ThirdOctaveShiftedFrequencies()
			: base(reducedFftFrequencies.Length)
		{
		}

		public override int Frequency(int index)
		{
			return reducedFftFrequencies[index];
		}

		/// <summary>
		/// Builds a fresh instance on the same grid and passes this curve to InitializeCurve.
		/// </summary>
		public override object Clone()
		{
			ThirdOctaveShiftedFrequencies clone = new ThirdOctaveShiftedFrequencies();
			clone.InitializeCurve(this);
			return clone;
		}

		private static readonly int[] reducedFftFrequencies =
																{
																	90, 112, 140, 180, 224, 280, 355, 450, 560, 710, 900,
																	1120, 1400, 1800, 2240, 2800, 3550, 4500, 5600, 7100, 9000
																};
	}
}
