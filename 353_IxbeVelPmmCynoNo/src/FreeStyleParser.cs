/*
 * Converts a deserialized session's free-style curves into a FreeStyleTest. The constructor does
 * all the parsing: it parses every free-style entry, keeps only the valid ones in session order,
 * and then handles the referenced audiogram id through the RemParser base. ParseFreeStyleTest
 * afterwards only wraps that id and the collected measurements. The probe and reference mic curves
 * are each taken from whichever of two resolutions holds points.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;
using FSM = IxbeVel.Pmm.FreeStyleModel.Interface;
using DynamicCurveWithExtension = BriteMex.Data.RemHit.Rem200_6XML.DynamicCurveWithExtension;

namespace IxbeVel.Pmm.CynoNo
{
    public sealed class FreeStyleParser : RemParser
	{
		/// <summary>
		/// Filled only by the constructor, in session order, with invalid entries left out.
		/// </summary>
		private List<FreeStyleMeasurement> _measurements;

		public FreeStyleParser(RemSession remSession, DateTime? referencedAudiogramDataId)
		{
			_measurements = new List<FreeStyleMeasurement>();
			// remSession is dereferenced without a check, so callers must pass a non-null session,
			// as CynoNo does after its null test.
			for (var i = 0; i < remSession.FreeStyle.Count; i++)				
				ParseMeasurement(remSession.FreeStyle[i]);

			// Runs after the measurement loop, and ParseFreeStyleTest reads
			// ReferencedAudiogramDataId from the base class.
			ParseReferencedAudiogram(referencedAudiogramDataId);
		}

		public FSM.FreeStyleTest ParseFreeStyleTest()
		{
			return new FSM.FreeStyleTest(ReferencedAudiogramDataId, _measurements);
		}

		private void ParseMeasurement(DynamicCurveWithExtension measurement)
		{
			// Invalid entries are dropped silently, so the resulting list can be shorter than the
			// session's free-style list.
			if (measurement.IsValid())
			{
				var fsMeasurement = new FreeStyleMeasurement((int)measurement.Id, ParseTimeStamp(measurement.Timestamp),
					ParseMeasurementConditions(measurement.FreqMeas.MeasCond),
					measurement.CurveUserComment, ParseFrequencyCurve(measurement.FreqMeas.FreqCrv),
					ParseLevel((int) measurement.MeasuredLevel),
					ParseProbeMicDynamicCurvePoints(measurement), ParseRefMicDynamicCurvePoints(measurement),
					measurement.StimulusFile, ParseLevel((int)measurement.SII));
				_measurements.Add(fsMeasurement);
			}
		}

		private CurveResolution ParseCurveResolution(DynamicCurveWithExtension measurement)
		{
			var result = CurveResolution.Resolution21;
			if (measurement.RefMicDynamicR161Curve.Count == 0 && measurement.RefMicDynamicR21Curve.Count != 0)
				result = CurveResolution.Resolution21;
			if (measurement.RefMicDynamicR21Curve.Count == 0 && measurement.RefMicDynamicR161Curve.Count != 0)
				result = CurveResolution.Resolution161;
			return result;
		}

		private IEnumerable<DynamicCurvePoint> ParseRefMicDynamicCurvePoints(DynamicCurveWithExtension measurement)
		{
			IEnumerable<DynamicCurvePoint> result = null;
			// Exactly one resolution must hold points; for example, an empty R161 with a non-empty
			// R21 gives R21, but two non-empty or two empty curves leave the result null.
			if (measurement.RefMicDynamicR161Curve.Count == 0 && measurement.RefMicDynamicR21Curve.Count != 0)
				result = ParseDynamicCurve(measurement.RefMicDynamicR21Curve);
			else if (measurement.RefMicDynamicR21Curve.Count == 0 && measurement.RefMicDynamicR161Curve.Count != 0)
				result = ParseDynamicCurve(measurement.RefMicDynamicR161Curve);
			return result;
		}

		private IEnumerable<DynamicCurvePoint> ParseProbeMicDynamicCurvePoints(DynamicCurveWithExtension measurement)
		{
			IEnumerable<DynamicCurvePoint> result = null;
			// Follows the same rule for the probe mic curves, so an ambiguous or empty pair yields
			// null points.
			if (measurement.R161Curve.Count == 0 && measurement.R21Curve.Count != 0)
				result = ParseDynamicCurve(measurement.R21Curve);
			else if (measurement.R21Curve.Count == 0 && measurement.R161Curve.Count != 0)
				result = ParseDynamicCurve(measurement.R161Curve);
			return result;
		}
	}
}
