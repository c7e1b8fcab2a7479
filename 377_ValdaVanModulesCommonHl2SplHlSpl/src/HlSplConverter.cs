/*
 * Converts audiometric curves between hearing level and sound pressure level by adding or
 * subtracting a per-frequency conversion curve. Both public methods sort the input and build the
 * conversion curve with GetConversionCurve, then apply it point by point. Hl2Spl can first add
 * interpolated points to the curve. The conversion comes from the transducer: insert phones use a
 * predicted RECD, sound-field transducers use a supplied or predicted REUG, and the TDH headphone
 * uses two constant tables; in VerificationReal mode a predicted verification RECD is also
 * subtracted. Missing dates or a missing prediction give null, while an unsupported transducer or
 * an invalid REUG throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using ValdaVan.Modules.Common.Hl2Spl.RecdPredicter.Interface;
using ValdaVan.Modules.Common.Hl2Spl.ReugPredicter.Interface;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter
{
	[RegisterType(typeof(ISplConversion))]
	public class HlSplConverter : ISplConversion, IGlobalSingletonDependency
	{
		#region Dependencies

		/// <summary>
		/// Prediction services are used only by GetConversionCurve. They are set once in the
		/// constructor and shared by every call on this registered instance.
		/// </summary>
		private IRecdPrediction _recdPrediction;
		private IReugPrediction _reugPrediction;

		#endregion

		public HlSplConverter(IRecdPrediction recdPrediction, IReugPrediction reugPrediction)
		{
			_recdPrediction = recdPrediction;
			_reugPrediction = reugPrediction;
		}

		/// <summary>
		/// Computes SPL as HL plus the conversion level at each frequency; for example, 20 dB HL at
		/// 1000 Hz with a conversion of 7 gives 27. Returns null for a null curve, missing dates or
		/// a failed prediction.
		/// </summary>
		public ICurve Hl2Spl(ICurve hlCurve, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve reugCurve, FittingMode fittingMode, DateTime? dateOfBirth, DateTime? sessionDate, IntermediatePoints createIntermediatePoints = IntermediatePoints.NoIntermediatePoints)
		{
			if (hlCurve == null)
			{
				return null;
			}
			var sortedCurve = CurveHelpers.CopySortAndValidateCurve(hlCurve, false);
			// Adding points before the conversion is built makes the conversion curve also hold a
			// point for each added frequency.
			sortedCurve = CreateIntermediatePoints(sortedCurve, createIntermediatePoints);
			Curve conversionCurve = GetConversionCurve(sortedCurve, transducer, coupler, earpiece, orientation, reugCurve, fittingMode, dateOfBirth, sessionDate);
			if (conversionCurve != null)
			{
				var returnValue = new Curve();
				foreach (var point in sortedCurve)
				{
					try
					{
						// If a lookup throws, returnValue becomes null and every later Add fails
						// the same way, so any failing point makes the whole result null.
						returnValue.Add(new Point(point.Frequency, point.Level + CurveHelpers.GetLevel(conversionCurve, point.Frequency)));
					}
					catch
					{
						returnValue = null;
					}
				}
				return returnValue;
			}
			return null;
		}

		/// <summary>
		/// Inverse of Hl2Spl: HL = SPL minus the conversion level, so 27 dB SPL with a conversion
		/// of 7 gives 20. No intermediate points are added here.
		/// </summary>
		public ICurve Spl2Hl(ICurve splCurve, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve reugCurve, FittingMode fittingMode, DateTime? dateOfBirth, DateTime? sessionDate)
		{
			if (splCurve == null)
			{
				return null;
			}
			var sortedCurve = CurveHelpers.CopySortAndValidateCurve(splCurve, false);
			Curve conversionCurve = GetConversionCurve(sortedCurve, transducer, coupler, earpiece, orientation, reugCurve, fittingMode, dateOfBirth, sessionDate);
			if (conversionCurve != null)
			{
				var returnValue = new Curve();
				// Iterates the caller's curve rather than the sorted one, so the output keeps the
				// input order. The conversion is looked up by frequency, so order does not affect
				// the values.
				foreach (var point in splCurve)
				{
					try
					{
						returnValue.Add(new Point(point.Frequency, point.Level - CurveHelpers.GetLevel(conversionCurve, point.Frequency)));
					}
					catch
					{
						returnValue = null;
					}
				}
				return returnValue;
			}
			return null;
		}

		/// <summary>
		/// Returns one conversion point per input frequency, or null when either date is missing or
		/// a required prediction is null.
		/// </summary>
		private Curve GetConversionCurve(ICurve inputCurveSorted, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve reugCurve, FittingMode fittingMode, DateTime? _dateOfBirth, DateTime? _sessionDate)
		{
			if (inputCurveSorted == null)
			{
				return null;
			}

			var conversionCurve = new Curve();
			DateTime dateOfBirth;
			DateTime sessionDate;
			// Both dates are required. The time of day is dropped so predictions see only calendar
			// dates.
			if (_dateOfBirth.HasValue && _sessionDate.HasValue)
			{
                dateOfBirth = new DateTime(_dateOfBirth.Value.Year, _dateOfBirth.Value.Month, _dateOfBirth.Value.Day);
                sessionDate = new DateTime(_sessionDate.Value.Year, _sessionDate.Value.Month, _sessionDate.Value.Day);
			}
			else
			{
				return null;
			}


			// A REUG is predicted only when none is supplied and the transducer is a sound field;
			// a supplied REUG is used unchanged.
			if ((reugCurve == null || reugCurve.Count == 0) && Utility.IsTransducerSoundField(transducer))
			{
				reugCurve = _reugPrediction.GetPredictedReug(orientation, dateOfBirth, sessionDate);
				if (reugCurve == null)
				{
					return null;
				}
			}

			// Throws for a sound-field transducer whose REUG has fewer than two points or any
			// level outside -50 to 160 dB.
			ValidateInput(transducer, orientation, reugCurve, dateOfBirth, sessionDate);

			var returnCurve = new Curve();
			// Outside VerificationReal this curve stays empty, and GetCouplerContribution turns a
			// NaN lookup into 0.
			ICurve couplerContribution = new Curve();

			if (fittingMode == FittingMode.VerificationReal)
			{
                // The hearing aid type and venting are fixed values and are not taken from the
                // caller.
                couplerContribution = _recdPrediction.GetPredictedRecdForVerification(transducer, coupler, earpiece, orientation, HearingAidType.LargerThan10mm, Venting.OpenToOccluding, dateOfBirth, sessionDate);
			}

			switch (transducer)
			{
				case Transducer.InsertPhone0Degree:
				case Transducer.InsertPhone90Degrees:
                    ICurve recdPredicted = _recdPrediction.GetPredictedRecdForAssessment(transducer, coupler, earpiece, orientation, dateOfBirth, sessionDate);
					if (recdPredicted == null)
					{
						return null;
					}
					foreach (var point in inputCurveSorted)
					{
						// Conversion = predicted RECD + insert-phone table − coupler contribution;
						// for example, 5 + 3 − 2 gives 6.
						returnCurve.Add(new Point(point.Frequency, CurveHelpers.GetLevel(recdPredicted, point.Frequency) + CurveHelpers.GetLevel(Constants.Transducer_InsertPhoneHA1, point.Frequency) -
							GetCouplerContribution(couplerContribution, point.Frequency)));
					}
					break;

				case Transducer.SoundField0:
					foreach (var point in inputCurveSorted)
					{
						// Sound-field cases share one formula, REUG + angle-specific table −
						// coupler contribution, and differ only in which table they use.
						returnCurve.Add(new Point(point.Frequency, CurveHelpers.GetLevel(reugCurve, point.Frequency) + CurveHelpers.GetLevel(Constants.Transducer_SoundField0, point.Frequency) -
							GetCouplerContribution(couplerContribution, point.Frequency)));
					}
					break;

				case Transducer.SoundField45:
					foreach (var point in inputCurveSorted)
					{
						returnCurve.Add(new Point(point.Frequency, CurveHelpers.GetLevel(reugCurve, point.Frequency) + CurveHelpers.GetLevel(Constants.Transducer_SoundField45, point.Frequency) -
							GetCouplerContribution(couplerContribution, point.Frequency)));
					}
					break;

				case Transducer.SoundField90:
					foreach (var point in inputCurveSorted)
					{
						returnCurve.Add(new Point(point.Frequency, CurveHelpers.GetLevel(reugCurve, point.Frequency) + CurveHelpers.GetLevel(Constants.Transducer_SoundField90, point.Frequency) -
							GetCouplerContribution(couplerContribution, point.Frequency)));
					}
					break;

				case Transducer.TDHHeadphone:
					foreach (var point in inputCurveSorted)
					{
						// The TDH headphone uses two constant tables and no prediction, so it
						// needs no REUG or RECD.
						returnCurve.Add(new Point(point.Frequency, CurveHelpers.GetLevel(Constants.Transducer_TDHHeadphone, point.Frequency) + CurveHelpers.GetLevel(Constants.RealEarTo6ccTransform, point.Frequency) -
							GetCouplerContribution(couplerContribution, point.Frequency)));
					}
					break;

				default:
					// Any transducer without a case above throws instead of returning null.
					throw new NotSupportedException(string.Format("Transducer '{0}' not supported", transducer));
			}
			return returnCurve;
		}

		/// <summary>
		/// Treats NaN as zero so a frequency without coupler data does not turn the conversion sum
		/// into NaN.
		/// </summary>
		private double GetCouplerContribution(ICurve couplerContribution, double frequency)
		{
			double result = CurveHelpers.GetLevel(couplerContribution, frequency);
			if (double.IsNaN(result))
			{
				return 0;
			}
			return result;
		}

		/// <summary>
		/// Checks only sound-field transducers; the orientation and date parameters are not used in
		/// the checks.
		/// </summary>
		private void ValidateInput(Transducer transducer, ReugOrientation orientation, ICurve reugCurve, DateTime? dateOfBirth, DateTime? sessionDate)
		{
			if (Utility.IsTransducerSoundField(transducer))
			{
				if (reugCurve == null)
				{
					throw new ArgumentNullException("appliedReugCurve", "ReugCurve cannot be null when Transducer is SoundField");
				}
				if (reugCurve.Count < 2)
				{
					throw new ArgumentOutOfRangeException("ReugCurve", "ReugCurve must be a third octave or twentyfour octave curve when Transducer is SoundField");
				}

				foreach (var point in reugCurve)
				{
					if (point.Level < -50 || point.Level > 160)
					{
						throw new ArgumentOutOfRangeException("reugCurve", "reugCurve must only contain points a level between -50 and 160 dB");
					}
				}
			}
		}

		#region IntermediatePoints
		/// <summary>
		/// For each adjacent pair, emits the first point followed by interpolated points strictly
		/// between the two, then appends the final point once. For example, 500 and 1000 Hz with a
		/// list containing 630 and 800 give 500, 630, 800 and 1000.
		/// </summary>
		private ICurve CreateIntermediatePoints(ICurve inputCurve, IntermediatePoints createIntermediatePoints)
		{
			if (createIntermediatePoints == IntermediatePoints.NoIntermediatePoints)
			{
				return inputCurve;
			}
			// A curve with zero or one point has no pair to fill between.
			if (inputCurve.Count() <= 1)
			{
				return inputCurve;
			}
			var resultCurve = new Curve();
			var points = inputCurve.ToArray();
			for (int i = 0; i < points.Length - 1; i++)
			{
				var intermediatePoints = CreateIntermediatePoints(points[i], points[i + 1], createIntermediatePoints);
				resultCurve.AddRange(intermediatePoints);
			}
			resultCurve.Add(points[points.Length - 1]);
			return resultCurve;
		}

		private IList<IPoint> CreateIntermediatePoints(IPoint point1, IPoint point2, IntermediatePoints createIntermediatePoints)
		{
			var returnValue = new List<IPoint> { point1 };

			var intermediateFrequencies = CreateIntermediateFrequencies(point1.Frequency, point2.Frequency, createIntermediatePoints);
			var intermediatePoints = CreateIntermediatePoints(point1, point2, intermediateFrequencies);

			returnValue.AddRange(intermediatePoints);

			return returnValue;
		}

		private IEnumerable<IPoint> CreateIntermediatePoints(IPoint point1, IPoint point2, IEnumerable<double> intermediateFrequencies)
		{
			return intermediateFrequencies.Select(x => CreateIntermediatePoint(point1, point2, x));
		}

		private IPoint CreateIntermediatePoint(IPoint point1, IPoint point2, double intermediateFrequency)
		{
			// The level is interpolated from the two neighbouring points, so added points never
			// change the original points.
			var level = CurveHelpers.Interpolation(intermediateFrequency, point1.Frequency, point1.Level, point2.Frequency, point2.Level);
			return new Point(intermediateFrequency, level);
		}

		private IEnumerable<double> CreateIntermediateFrequencies(double frequency1, double frequency2, IntermediatePoints createIntermediatePoints)
		{
			IEnumerable<int> frequencies;
			switch (createIntermediatePoints)
			{
				case IntermediatePoints.NoIntermediatePoints:
					frequencies = new List<int>();
					break;
				case IntermediatePoints.EveryThirdOctaveFrequency:
					frequencies = Constants.OneThirdOctaveFrequencies;
					break;
				case IntermediatePoints.EveryAudiometricFrequency:
					frequencies = Constants.AudiometricFrequencies;
					break;
				// ALL selects the same third-octave list as EveryThirdOctaveFrequency.
				case IntermediatePoints.ALL:
					frequencies = Constants.OneThirdOctaveFrequencies;
					break;
				default:
					frequencies = new List<int>();
					break;
			}
			if (frequency1 < frequency2)
			{
				// Only frequencies strictly between the two endpoints are kept, so the endpoints
				// are never duplicated.
				return frequencies.Where(x => x > frequency1 && x < frequency2).Select(x => (double)x);
			}
			else //frequency2 < frequency1
			{
				// For a descending pair the matches are reversed so they run from point1 toward
				// point2 when the list is ascending. Equal frequencies match nothing.
				return frequencies.Where(x => x > frequency2 && x < frequency1).Reverse().Select(x => (double)x);
			}

		}
		#endregion

	}
}
