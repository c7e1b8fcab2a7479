/*
 * Keeps a fixed-size buffer of probe and reference sweep curves and reports their per-frequency
 * power average. AddSample fills the buffer slot by slot. Once it is full, each frequency keeps
 * the largest probe values seen, and the matching reference value moves with each one. The reads
 * average only the first validCurveCount slots, so Initialize restarts accumulation without
 * reallocating.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class SweepStatistics
	{
		private List<int[]> probeCurveList;
		private List<int[]> refCurveList; 
		private int validCurveCount;

		public SweepStatistics(int bufferSize, int curveSize)
		{
			probeCurveList = new List<int[]>(bufferSize);
			refCurveList = new List<int[]>(bufferSize);
			for (int i = 0; i < bufferSize; i++)
			{
				probeCurveList.Add(new int[curveSize]);
				refCurveList.Add(new int[curveSize]);
			}
			validCurveCount = 0;
		}

		public void Initialize()
		{
			validCurveCount = 0;
		}

		public void AddSample(int[] probeCurve, int[] refCurve)
		{
			if (validCurveCount < probeCurveList.Count)
			{
				// Copies into the preallocated slot, so later changes to the caller's arrays leave
				// stored data alone; a curve longer than curveSize throws.
				Array.Copy(probeCurve, probeCurveList[validCurveCount], probeCurve.Length);
				Array.Copy(refCurve, refCurveList[validCurveCount], refCurve.Length);
				validCurveCount++;
			}
			else
			{
				for (int freqIdx = 0; freqIdx < probeCurveList[0].Length; freqIdx++)
				{
					int minVal = int.MaxValue;
					int minIdx = -32767;
					bool isInValidFrequency=false;                 
	
					for (int i = 0; i < probeCurveList.Count; i++)
					{                  
						if (probeCurveList[i][freqIdx] < minVal)
						{
							minVal = probeCurveList[i][freqIdx];
							minIdx = i;
						}  

						if(probeCurve[freqIdx] > probeCurveList[i][freqIdx])
						{
							isInValidFrequency=true;
						}                
					}
					// Replaces the smallest stored value, the first one on ties, only if the new
					// value beats some stored value and isn't -32767: stored 500 with new 450
					// stays 500, new 550 replaces it.
					if(probeCurve[freqIdx] != -32767 && isInValidFrequency)
					{
 				       probeCurveList[minIdx][freqIdx] = probeCurve[freqIdx];
					   refCurveList[minIdx][freqIdx] = refCurve[freqIdx];
					}
				}
			}
		}

		public int[] ReadRefCurve
		{
			get { return CalculateCurve(this.refCurveList); }
		}

		public int[] ReadProbeCurve
		{
			get { return CalculateCurve(this.probeCurveList); }
		}

		private int[] CalculateCurve(List<int[]> curveList)
		{
			int[] result = new int[curveList[0].Length];
			for (int i = 0; i < result.Length; i++)
			{
				double power = 0d;
				for (int j = 0; j < validCurveCount; j++)
				{
					power = power + Math.Pow(10, (double)curveList[j][i] / 100);
				}
				// Two slots of 500 give 10^5 each and log10 5, so 500; zero power gives the -32767
				// marker. The int cast truncates.
				result[i] = power > 0 ? (int)(100 * Math.Log10(power/validCurveCount)) : -32767;
			}
			return result;
		}
	}
}
