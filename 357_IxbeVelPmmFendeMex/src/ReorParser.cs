/*
 * Builds a ReorTest from one deserialized RemSession. The constructor does all the parsing: it
 * records the referenced audiogram id through the RemParser base, then turns the session's REOR
 * measurement into a single ReorMeasurement. ParseReorTest only wraps the results, so it can be
 * called any number of times and each call returns a new ReorTest over the same read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NorsaVel.BinarySerializer;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.ReorModel.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;
using IxbeVel.Pmm.Interface;
using Measurement = BriteMex.Data.RemHit.Rem200_6XML.Measurement;

namespace IxbeVel.Pmm.FendeMex
{
    public sealed class ReorParser : RemParser
    {
        private readonly List<ReorMeasurement> _internalMeasurementList;
        /// <summary>
        /// A read-only view over the internal list, so later adds show through while callers cannot
        /// change it.
        /// </summary>
        private readonly ReadOnlyCollection<ReorMeasurement> _measurements;
        
        public ReorParser(
            RemSession remSession, 
            DateTime? referencedAudiogramDataId) 
        {
            _internalMeasurementList = new List<ReorMeasurement>();
            _measurements = new ReadOnlyCollection<ReorMeasurement>(_internalMeasurementList);

            ParseReferencedAudiogram(referencedAudiogramDataId);
            // Only the session's REOR measurement is read, so the list always holds exactly one
            // entry.
            ParseMeasurement(remSession.REOR);
        }

        public ReorTest ParseReorTest()
        {
            return new ReorTest(ReferencedAudiogramDataId, _measurements);
        }

        private void ParseMeasurement(Measurement measurement)
        {
            // The signal level is cast to int before ParseLevel, which drops any fractional part.
            var rMeasurement = new ReorMeasurement((int) measurement.Id,
                ParseTimeStamp(measurement.Timestamp),
                ParseMeasurementConditions(measurement.MeasCond),
                measurement.CurveUserComment,
                ParseCurve(measurement),
                ParseLevel((int)measurement.MeasCond.SignalLevel));

            _internalMeasurementList.Add(rMeasurement);
        }

        private IEnumerable<MeasurementPoint> ParseCurve(Measurement measurement)
        {
            var internalCurveList = new List<MeasurementPoint>();
            for (int i = 0; i < measurement.FreqCrv.Count; i++)
            {
                var measPoint = ParseMeasurementPoint(measurement.FreqCrv[i]);
                // Points whose frequency equals -32767 are left out, so a curve of three points
                // with one such point yields two.
                if (measPoint.Frequency != -32767)
                {
                    internalCurveList.Add(measPoint);
                }
            }

            return internalCurveList;
        }

    }
}
