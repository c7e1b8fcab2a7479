/*
 * Turns a deserialized REM session into a RecdTest. The constructor does all the parsing up front:
 * it reads the session's single coupler measurement, its coupler type and its measurement time
 * into fields, then records the referenced audiogram id. ParseRecdTest only assembles a RecdTest
 * from that state, so each call builds a new RecdTest over the same measurement list.
 */
namespace IxbeVel.Pmm.GndRecdDataStore
{
    using System;
    using System.Collections.Generic;
    using IxbeVel.Pmm.IxteFen;
    using RecdModel.Interface;
    using BriteMex.Data.RemHit.Rem200_1;
    using BriteMex.Data.RemHit.RemHit200;
    using BriteMex.Data.RemHit.Rem200_7XML;
    using RemSession = BriteMex.Data.RemHit.Rem200_7XML.RemSession;
    using Measurement = BriteMex.Data.RemHit.Rem200_6XML.Measurement;

    public sealed class RecdParser : RemParser
    {
        /// <summary>
        /// Holds at most one measurement, because the constructor calls ParseMeasurement once and
        /// it adds only when the measurement is valid.
        /// </summary>
        private readonly List<RecdMeasurement> _internalMeasurementList;
        /// <summary>
        /// Keeps its default enum value if the measurement is invalid, just as the time below stays
        /// null.
        /// </summary>
        private RecdCouplerType _couplerType;
        private DateTime? _couplerMeasurementDateTime;

        public RecdParser(RemSession recdSession, DateTime? referencedAudiogramDataId)
        {
            _internalMeasurementList = new List<RecdMeasurement>();
            // Parses the coupler measurement before setting the audiogram id, which ParseRecdTest
            // reads through ReferencedAudiogramDataId.
            ParseMeasurement(recdSession.RECoupler, recdSession.RecdCouplerType, recdSession.RecdCouplerMeasurementTime);
            ParseReferencedAudiogram(referencedAudiogramDataId);
        }

        public RecdTest ParseRecdTest()
        {
            return new RecdTest(ReferencedAudiogramDataId,
                _couplerType,
                _couplerMeasurementDateTime,
                _internalMeasurementList);
        }

        #region Measurement extraction

        private void ParseMeasurement(Measurement measurement, TCouplerType couplerType,
            BriteMex.Data.Common.TNOAHDateAndTime measDateTime)
        {
            // An invalid measurement leaves the list empty and skips setting the coupler type and
            // time.
            if (measurement.IsValid())
            {
                var earTestValue = new RecdMeasurement(
                    (int) measurement.Id,
                    ParseTimeStamp(measurement.Timestamp),
                    ParseCurve(measurement.FreqCrv),
                    measurement.MeasCond.SignalLevel,
                    measurement.CurveUserComment);

                _internalMeasurementList.Add(earTestValue);

                _couplerType = ParseCouplerType(couplerType);
                _couplerMeasurementDateTime = ParseTimeStamp(measDateTime);
            }
        }

        /// <summary>
        /// An invalid curve gives an empty list, never null. Each point is converted first and then
        /// dropped if its frequency is -32767. For example, three points with the middle frequency
        /// at -32767 yield two points.
        /// </summary>
        private IEnumerable<RecdMeasurementPoint> ParseCurve(TFreqMeasPoint169 freqCurve)
        {
            var recdMeasurementPointList = new List<RecdMeasurementPoint>();

            if (freqCurve.IsValid())
            {
                for (int curveIndex = 0; curveIndex < freqCurve.Count; curveIndex++)
                {
                    var recdMeasurementPoint = ParseRecdMeasurementPoint(freqCurve[curveIndex]);

                    if (recdMeasurementPoint.Frequency != -32767)
                    {
                        recdMeasurementPointList.Add(recdMeasurementPoint);
                    }
                }
            }

            return recdMeasurementPointList;
        }

        /// <summary>
        /// Frequency is only cast to int, while input and output levels are cast and then passed
        /// through the base class's ParseLevel.
        /// </summary>
        private RecdMeasurementPoint ParseRecdMeasurementPoint(TFreqMeasPoint freqMeasPoint)
        {
            return new RecdMeasurementPoint(
                (int) freqMeasPoint.Freq,
                ParseLevel((int) freqMeasPoint.Input),
                ParseLevel((int) freqMeasPoint.Output)
                );
        }

        /// <summary>
        /// Maps each of the nine listed coupler values to its counterpart, whose casing can differ,
        /// such as HA2 to Ha2. Any other value, with no case below, returns
        /// RecdCouplerType.Unknown.
        /// </summary>
        private RecdCouplerType ParseCouplerType(TCouplerType couplerType)
        {
            var recdCouplerType = RecdCouplerType.Unknown;

            switch (couplerType)
            {
                case TCouplerType.NIL:
                    recdCouplerType = RecdCouplerType.Nil;
                    break;
                case TCouplerType.Loo_Ben:
                    recdCouplerType = RecdCouplerType.Loo_Ben;
                    break;
                case TCouplerType.Knon9a:
                    recdCouplerType = RecdCouplerType.Knon9a;
                    break;
                case TCouplerType.HA2:
                    recdCouplerType = RecdCouplerType.Ha2;
                    break;
                case TCouplerType.IEC318:
                    recdCouplerType = RecdCouplerType.Iec318;
                    break;
                case TCouplerType.A10:
                    recdCouplerType = RecdCouplerType.A10;
                    break;
                case TCouplerType.D3:
                    recdCouplerType = RecdCouplerType.D3;
                    break;
                case TCouplerType.D5:
                    recdCouplerType = RecdCouplerType.D5;
                    break;
                case TCouplerType.Fl:
                    recdCouplerType = RecdCouplerType.Fl;
                    break;
            }

            return recdCouplerType;
        }

        #endregion
    }
}
