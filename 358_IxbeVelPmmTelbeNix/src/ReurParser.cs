/*
 * Builds a ReurTest from one deserialized session's REUR measurement. The constructor does all
 * parsing up front: the referenced audiogram id first, then the measurement. ParseReurTest only
 * packages the stored results.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.ReurModel.Interface;
using IxbeVel.Pmm.IxteFen;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_7XML;
using Measurement = BriteMex.Data.RemHit.Rem200_6XML.Measurement;
using RemSession = BriteMex.Data.RemHit.Rem200_7XML.RemSession;

namespace IxbeVel.Pmm.TelbeNix
{
   public sealed class ReurParser : RemParser
   {
      /// <summary>
      /// Holds at most one entry, because only one measurement is parsed and it is added only when
      /// valid.
      /// </summary>
      private readonly List<ReurMeasurement> _measurements;

      public ReurParser(RemSession reurSession, DateTime? referencedAudiogramDataId)
      {
         _measurements = new List<ReurMeasurement>();

         ParseReferencedAudiogram(referencedAudiogramDataId);
         ParseMeasurement(reurSession.REUR);
      }

      public ReurTest ParseReurTest()
      {
         return new ReurTest(ReferencedAudiogramDataId, _measurements);
      }

      private void ParseMeasurement(Measurement measurement)
      {
         // An invalid measurement is dropped silently, so the test ends up with an empty list.
         if (measurement.IsValid())
         {
            // The signal level is taken from the measurement conditions, and the dynamic curve is
            // read after casting the measurement to TDynamicCurve.
            var reurMeasurement = new ReurMeasurement(
               (int)measurement.Id,
               ParseTimeStamp(measurement.Timestamp),
               ParseMeasurementConditions(measurement.MeasCond),
               measurement.CurveUserComment,
               ParseFrequencyCurve(measurement.FreqCrv),
               ParseLevel((int)measurement.MeasCond.SignalLevel),
               ParseDynamicCurve(((TDynamicCurve)measurement).R21Curve)
               );
            _measurements.Add(reurMeasurement);
         }


      }
   }
}
