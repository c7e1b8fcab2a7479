/*
 * Builds a SpeechMappingTest from a deserialized occlusion. All parsing runs in the constructor.
 * It first calls the inherited ParseReferencedAudiogram. Then, for each FFT curve set, it pairs
 * the shared frequency list with the set's average levels and its peak levels, and stores one
 * SpeechMappingMeasurement per set. ParseSpeechMappingTest does no parsing. Each call wraps the
 * filled list with the inherited ReferencedAudiogramDataId in a new SpeechMappingTest.
 */
using System.Collections.Generic;

using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using BriteMex.Data.SpeechMapping0;
using BriteMex.Data.Common;
using System;

namespace IxbeVel.Pmm.DorreFen {
	public sealed class SpeechMappingParser : RemParser {
		private List<SpeechMappingMeasurement> _speechMeasurementList;

	    public SpeechMappingTest ParseSpeechMappingTest() {
	        return new SpeechMappingTest(ReferencedAudiogramDataId, _speechMeasurementList);
	    }

		public SpeechMappingParser(SpeechMappinOcclusion speechMappingXml, DateTime? referencedAudiogramDataId) {
			_speechMeasurementList = new List<SpeechMappingMeasurement>();

		    ParseReferencedAudiogram(referencedAudiogramDataId);

		    // Measurements are added in curve-set order. An empty FftCurve list gives a test with
		    // no measurements.
		    for(int i = 0; i < speechMappingXml.SpeechMapping.FftCurve.Count; i++) {
	            TFftCurveSet curveSet = speechMappingXml.SpeechMapping.FftCurve[i];

                // Both curves index into the same Frequency list, so levels[i] is matched with
                // freqs[i].
                IEnumerable<MeasurementPoint> frequencyCurve = ParseFrequencyCurve(speechMappingXml.SpeechMapping.Frequency, curveSet.AverageCurve);
                IEnumerable<DynamicCurvePoint> dynamicCurve = ParseDynamicCurve(speechMappingXml.SpeechMapping.Frequency, curveSet.PeakCurve);

		        // Fields with no source in the curve set are given null or Double.NaN. LegendDescr
		        // is passed through unchanged.
		        SpeechMappingMeasurement speechMeasurement = new SpeechMappingMeasurement(
		            curveSet.MeasurementIndex,
		            ParseDateTime(curveSet.TimeStamp),
		            ParseMeasCondition(curveSet.MeasCond),
		            null,
		            frequencyCurve,
		            Double.NaN,
                    curveSet.LegendDescr,
		            ParsePreferredCurveColor(curveSet.NoahColor),
		            dynamicCurve
		                );
		        _speechMeasurementList.Add(speechMeasurement);
		    }
		}

        /// <summary>
        /// The point count follows levels.Count. For example, three levels give three points at
        /// freqs[0], freqs[1] and freqs[2], each with NaN as its second value and a level converted
        /// by the inherited ParseLevel.
        /// </summary>
        private IEnumerable<MeasurementPoint> ParseFrequencyCurve(TInt161 freqs, TInt161 levels) {
		    var points = new List<MeasurementPoint>();
            
		    for( int i = 0; i < levels.Count; i++ ) {
		        points.Add(new MeasurementPoint(freqs[i], Double.NaN, ParseLevel(levels[i])));
		    }

		    return points;
		}

		/// <summary>
		/// Works the same way as ParseFrequencyCurve, but both middle values are NaN and the
		/// converted peak level comes last.
		/// </summary>
		private IEnumerable<DynamicCurvePoint> ParseDynamicCurve(TInt161 freqs, TInt161 levels) {
		    var points = new List<DynamicCurvePoint>();
            
		    for( int i = 0; i < levels.Count; i++ ) {
		        points.Add(new DynamicCurvePoint(freqs[i], Double.NaN, Double.NaN, ParseLevel(levels[i])));
		    }

		    return points;
		}

        private DateTime? ParseDateTime(TNOAHDateAndTime dateTime) {
            // A missing timestamp gives a null date rather than a default DateTime.
            if(dateTime == null) {
                return null;
            }

            return dateTime.DateAndTime;
        }

        /// <summary>
        /// The measCond argument is not read. Every measurement gets NaN and FittingMode.NotUsed.
        /// </summary>
        private MeasurementConditions ParseMeasCondition(TMeasCond measCond) {
            return new MeasurementConditions(Double.NaN, FittingMode.NotUsed);
        }

        private System.Drawing.Color ParsePreferredCurveColor(TColor setupCurveColor) {
            return TColor.ToColor(setupCurveColor);
        }
    }
}
