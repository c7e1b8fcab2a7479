using System;

using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
	/// <summary>
	/// Adds up cB curves per bin in linear power, 10^(v/100), across samples, and converts the
	/// per-bin mean back to cB; Valid reports whether any sample is held.
	/// </summary>
	public class RootMeanSquare
	{
		private double[] squareSum = new double[161];
		int sampleCount = 0;

		public void Clear()
		{

			lock (this)
			{
				for (int i = 0; i < squareSum.Length; i++)
					squareSum[i] = 0;

				sampleCount = 0;
			}
		}

		public bool Valid 
		{ 
			get
			{
				return (sampleCount > 0);  
			}
		}

		public void UpdateStatistics_cB(FftCurve sample)
		{
			for (int i = 0; i < sample.Length; i++)
			{
				squareSum[i] += System.Math.Pow(10.0,  sample[i] / 100.0);
			}
			sampleCount++;
		}

		public void GetRootMean_cB(FftCurve resultCurve)
		{
			for (int i = 0; i < resultCurve.Length; i++)
			{
				// Example: samples 300 and 200 give (1000+100)/2 = 550, which is written as
				// (int)(100·log10 550) = 274.
				resultCurve[i] = (int)(100.0 * Math.Log10(squareSum[i] / sampleCount));
			}
		}
	}
}
