/*
 * Grades DP-OAE results and probe fit against setup thresholds, where -99 in any threshold
 * switches that check off. GetDpPointResult rates one point from its first two sub-points.
 * EvaluateAcceptanceCriteriaOverall then counts those point results across a curve and applies an
 * all-frequencies percentage and a per-octave percentage. The octave check groups consecutive
 * points using GetPointsPerOctave. GetProbeFitStatus stands apart and looks only at the volume of
 * a sweep response.
 */
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;
using System;
using System.Linq;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public static class MeasurementEvaluation
	{
		/// <summary>
		/// Each measure takes the larger of sub-points 0 and 1, so a point needs at least two
		/// sub-points. Checks run in order and the first failing one decides: with
		/// AbsoluteDpAmplitude 0, SNRatio 6 and SNRatioStdDev -99, a point whose larger Dp is -2
		/// fails on amplitude before SNR is looked at.
		/// </summary>
		public static DpPointResult GetDpPointResult(DpPoint dp, DpMeasurementSetup setup)
		{
			if (dp.DpPointStatus != DpPointStatus.Done) {
				return DpPointResult.NotDone;
			}

			var subpoint1 = dp.DpSubPoints[0];
			var subpoint2 = dp.DpSubPoints[1];

			double snr = Math.Max (subpoint1.Snr, subpoint2.Snr);
			double noiseStdDev = Math.Max (subpoint1.NoiseStdDeviation, subpoint2.NoiseStdDeviation);
			double dpAmplitude = Math.Max (subpoint1.Dp, subpoint2.Dp);
			double noiseAvg = Math.Max (subpoint1.Noise, subpoint2.Noise);

			// Fewer than 10 accepted sweeps counts as not tested, even if every threshold would
			// pass.
			if (dp.AcceptedSweeps < 10) {
				return DpPointResult.NotTested;
			}

			// With all three thresholds off nothing can be judged, so the point is NotTested
			// rather than Passed.
			if (setup.AbsoluteDpAmplitude == -99 && setup.SNRatio == -99 && setup.SNRatioStdDev == -99) {
				return DpPointResult.NotTested;
			}

			if (setup.AbsoluteDpAmplitude != -99 && dpAmplitude < setup.AbsoluteDpAmplitude) {
				return DpPointResult.Failed;
			}

			if (setup.SNRatio != -99 && snr < setup.SNRatio) {
				return DpPointResult.Failed;
			}

			// Dp must exceed mean noise by SNRatioStdDev standard deviations; noise -10, deviation
			// 2 and setting 2 need a Dp of at least -6.
			if (setup.SNRatioStdDev != -99 && dpAmplitude < noiseAvg + setup.SNRatioStdDev * noiseStdDev) {
				return DpPointResult.Failed;
			}

			return DpPointResult.Passed;
		}

		public static ProbeFitStatus GetProbeFitStatus (LogSweepResponse ir)
		{
			// Volume below 0.1 is Leak and above 8 is Blocked; the bounds themselves, 0.1 and 8,
			// count as Fit.
			if (ir.Volume < 0.1) {
				return ProbeFitStatus.Leak;
			} else if (ir.Volume > 8) {
				return ProbeFitStatus.Blocked;
			}

			return Common.Types.ProbeFitStatus.Fit;
		}

		/// <summary>
		/// Points that are neither passed nor failed still count in the denominators of both
		/// percentage checks, and a curve with no passed or failed point is NotTested.
		/// </summary>
		internal static MeasurementResult EvaluateAcceptanceCriteriaOverall(DpCurve dpCurve)
		{
			int n_of_Passed=0;
			int n_of_Failed=0;
			int n_of_NotTested=0;

			MeasurementResult res = MeasurementResult.NotTested;

			foreach (var point in dpCurve.DpPoints)
			{
				if(point.DpPointResult == DpPointResult.Passed)
				{
					n_of_Passed++;
				}
				else if (point.DpPointResult == DpPointResult.Failed)
				{
					n_of_Failed++;
				}
				else
				{
					n_of_NotTested++;
				}
			}

			//Total number of tested DPs == 0, Result = NotTested;
			if (n_of_Passed + n_of_Failed == 0)
			{
				return MeasurementResult.NotTested;
			}

			//AcceptanceCriteriaOverall Type = AllFrequencies
			if (dpCurve.MeasurementSetup is DpGramMeasurementSetup)
			{
				var setup = (DpGramMeasurementSetup)dpCurve.MeasurementSetup;
				if (setup.PercentPassedAllFrequencies != -99)
				{
					res = EvaluateAcceptanceCriteriaOverallAllFrequencies (n_of_Passed, n_of_Failed, setup.PercentPassedAllFrequencies, dpCurve);
				}

			}

			// A Refer from the all-frequencies check is final. A Pass or NotTested from it is
			// replaced by the octave result whenever that criterion is set.
			if (res == MeasurementResult.Refer) {
				return MeasurementResult.Refer;
			}


			//AcceptanceCriteriaOverall Type = OctaveBands
			if (dpCurve.MeasurementSetup is DpGramMeasurementSetup)
			{
				var setup = (DpGramMeasurementSetup)dpCurve.MeasurementSetup;
				if (setup.PercentPassedEachOctave != -99)
				{
					return EvaluateAcceptanceCriteriaOverallEachOctave (setup.PointsPerOctave, setup.PercentPassedEachOctave, dpCurve);

				}
			}

			return res;
		}

		/// <summary>
		/// Percentages use the full point count, not-tested points included. With 10 points, 7
		/// passed, 2 failed and a setting of 80: 70% misses Pass, and 20% does not exceed 20%, so
		/// the result is NotTested.
		/// </summary>
		private static MeasurementResult EvaluateAcceptanceCriteriaOverallAllFrequencies(int acceptedPoints, int rejectedPoints, int percentPassedAllFrequenciesSetting, DpCurve dpCurve)
		{
			//pass condition
			if((acceptedPoints * 100.0) / dpCurve.DpPoints.Count >= percentPassedAllFrequenciesSetting)
			{
				return MeasurementResult.Pass;
			}

			//rejected condition, fail
			if ((rejectedPoints * 100.0) / dpCurve.DpPoints.Count > (100 - percentPassedAllFrequenciesSetting))
			{
				return MeasurementResult.Refer;
			}

			return MeasurementResult.NotTested;
		}

		private static MeasurementResult EvaluateAcceptanceCriteriaOverallEachOctave (Common.Types.PointsPerOctave pointsPerOctaveSetting, int percentPassedEachOctaveSetting, DpCurve dpCurve)
		{
			var pointsPerOctave = GetPointsPerOctave (pointsPerOctaveSetting);

			var pointsPerOctaveCounter = 0;
			var passedPoints = 0;
			var failedPoints = 0;

			//Iterates through DpPoints list
			for (int i = 0; i < dpCurve.DpPoints.Count; i++)
			{
				var point = dpCurve.DpPoints [i];

				// When fewer than a full group remain at a group's start, the last group shrinks
				// to the remainder; 7 points at 3 per octave give groups of 3, 3 and 1.
				if(pointsPerOctaveCounter == 0 && i > dpCurve.DpPoints.Count - pointsPerOctave)
				{
					pointsPerOctave = dpCurve.DpPoints.Count - i;
				}

				pointsPerOctaveCounter++;

				if(point.DpPointResult == DpPointResult.Passed)
				{
					passedPoints++;
				}

				if(point.DpPointResult == DpPointResult.Failed)
				{
					failedPoints++;
				}

				if(pointsPerOctaveCounter == pointsPerOctave)
				{
					// Not-tested points count against the group, and any group below the setting
					// refers the whole curve at once.
					if((passedPoints * 100.0 / pointsPerOctave < percentPassedEachOctaveSetting))
					{
						return MeasurementResult.Refer;
					}

					pointsPerOctaveCounter = 0;
					passedPoints = 0;
					failedPoints = 0;
					continue;
				}
			}

			return MeasurementResult.Pass;
		}

		private static int GetPointsPerOctave(PointsPerOctave pointsPerOctave)
		{
			switch (pointsPerOctave)
			{
				case PointsPerOctave.One:
					return 1;
				case PointsPerOctave.Two:
					return 2;
				case PointsPerOctave.Three:
					return 3;
				case PointsPerOctave.Four:
					return 4;
				case PointsPerOctave.Six:
					return 6;
				case PointsPerOctave.Ten:
					return 10;
				// Unlisted values are logged and treated as one point per octave.
				default:
					OdsTrace.Instance.WriteError("UsbLite: GetPointsPerOctave() resolution not supported! Resolution: "+ pointsPerOctave.ToString());
					return 1;
			}
		}
	} 
}
