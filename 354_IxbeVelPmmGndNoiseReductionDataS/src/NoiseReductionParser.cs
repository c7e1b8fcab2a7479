/*
 * Builds a NoiseReductionTest from a deserialized session. All parsing happens in the constructor:
 * it first passes the referenced audiogram id to the inherited ParseReferencedAudiogram, then
 * turns each valid NoiseReduction curve into a measurement using the inherited field parsers.
 * ParseNoiseReductionTest only packages what the constructor collected, together with
 * ReferencedAudiogramDataId.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_7XML;
using RemSession = BriteMex.Data.RemHit.Rem200_7XML.RemSession;

namespace IxbeVel.Pmm.GndNoiseReductionDataStore
{
    public sealed class NoiseReductionParser : RemParser
    {
        /// <summary>
        /// Filled only during construction, in the order the curves appear in the session.
        /// </summary>
        private readonly List<NoiseReductionMeasurement> _measurements;

        public IEnumerable<NoiseReductionMeasurement> Measurements
        {
            // Returns the list itself, not a copy.
            get { return _measurements; }
        }

        public NoiseReductionParser(RemSession remSession, DateTime? referencedAudiogramDataId)
        {
            _measurements = new List<NoiseReductionMeasurement>();

            ParseReferencedAudiogram(referencedAudiogramDataId);

            // remSession must not be null. ExtractData builds a parser only after it has checked
            // this.
            for (int i = 0; i < remSession.NoiseReduction.Count; i++) {
                ParseMeasurement(remSession.NoiseReduction[i]);
            }
        }

        public NoiseReductionTest ParseNoiseReductionTest()
        {
            return new NoiseReductionTest(ReferencedAudiogramDataId, _measurements);
        }

        private void ParseMeasurement(CurveWithExtension curveWithExtension)
        {
            // Invalid curves are skipped without error. For example, three curves with one invalid
            // produce two measurements.
            if (curveWithExtension.IsValid()) {

                var noiseReductionMeasurement = new NoiseReductionMeasurement(
                        (int)curveWithExtension.Id,
                        ParseTimeStamp(curveWithExtension.Timestamp),
                        ParseMeasurementConditions(curveWithExtension.FreqMeas.MeasCond),
                        curveWithExtension.CurveUserComment,
                        ParseFrequencyCurve(curveWithExtension.FreqMeas.FreqCrv),
                        ParseLevel(curveWithExtension.MeasuredLevel));
                _measurements.Add(noiseReductionMeasurement);
            }
        }
    }
}
