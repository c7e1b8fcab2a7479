/*
 * A 21-point curve on the third-octave grid from 100 to 10000 Hz. Its length comes from the
 * frequency table, and Frequency reads that table by index.
 */
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
	internal class ThirdOctaveCenterFrequencies : BaseFftCurve
	{
		internal ThirdOctaveCenterFrequencies()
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
			ThirdOctaveCenterFrequencies clone = new ThirdOctaveCenterFrequencies();
			clone.InitializeCurve(this);
			return clone;
		}

		private static readonly int[] reducedFftFrequencies =
																{
																	100, 125, 160, 200, 250, 315, 400, 500, 630, 800,
																	1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000
																};
	}
}
