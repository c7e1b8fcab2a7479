/*
 * Converts a deserialized audio session into a SiSi test by reading each audiogram in its SiSi
 * data. For each audiogram, the measurement conditions decide which of the two output channels
 * carries the stimulus. That choice selects the ear, the transducer and the dB weightings applied
 * to the curve points. Parsed measurements and both comments are set on the inherited properties
 * only after every audiogram has been read.
 */
using System.Collections.Generic;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using BriteMex.Data.Audiogram.Aud200_12XML;
using BriteMex.Data.Audiogram.AudCommon;
using TMeasCond = BriteMex.Data.Audiogram.Aud200.TMeasCond;

namespace IxbeVel.Audiometry.GndSiSiDataStore
{
    public class SiSiParser : SiSiTest
    {
        private List<SiSiMeasurement> _measurements;

        /// <summary>
        /// audSession is dereferenced directly, so it must not be null; a null SiSi audiogram only
        /// leaves the inherited properties unset.
        /// </summary>
        public SiSiParser(TAudioSession audSession)
        {
            _measurements = new List<SiSiMeasurement>();

            ParseSiSiAudiogram(audSession.SiSiAudiogram);
        }

        private void ParseSiSiAudiogram(BriteMex.Data.Audiogram.Aud200_6XML.TSiSiAudiogram2 sisiAudiogram)
        {
            // A missing SiSi audiogram or audiogram list returns before Measurements, CommentLeft
            // or CommentRight is assigned.
            if (sisiAudiogram?.Audiograms == null)
            {
                return;
            }

            for (int index = 0; index < sisiAudiogram.Audiograms.Count; index++)
            {
                SiSiMeasurement measurement = new SiSiMeasurement(
                    ParseMeasurementConditions(sisiAudiogram.Audiograms[index].MeasCond),
                    ParseCurve(sisiAudiogram.Audiograms[index].Curve, sisiAudiogram.Audiograms[index].MeasCond));
                
                _measurements.Add(measurement);
            }

            // Assigned after the loop, so Measurements lists every audiogram in source order.
            Measurements = _measurements;
            CommentLeft = sisiAudiogram.CommentLeft;
            CommentRight = sisiAudiogram.CommentRight;
        }

        private MeasurementConditions ParseMeasurementConditions(TMeasCond measCond)
        {
            bool channel1IsStimulus = ParserHelpers.Channel1IsStimulus(measCond);

            // Any ear value other than Ears.Right on the stimulus output becomes Ear.Left.
            Ear ear = ParserHelpers.GetEar(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2) ==
                      Ears.Right ? Ear.Right : Ear.Left;

            // Uses the stimulus channel's output and transducer type together with the description
            // shared by both channels.
            Transducer transducer = ParserHelpers.GetTransducer(
                channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                channel1IsStimulus ? measCond.TransType1 : measCond.TransType2, measCond.TransDescr);

            return new MeasurementConditionsHelper(ear, transducer);
        }

        private IEnumerable<SiSiPoint> ParseCurve(TSiSiPoint24 curvePoints, TMeasCond measCond)
        {
            List<SiSiPoint> points = new List<SiSiPoint>();

            // Recomputed from the same measCond, so it matches the channel chosen for ear and
            // transducer.
            bool channel1IsStimulus = ParserHelpers.Channel1IsStimulus(measCond);

            // One SiSiPoint per curve point, kept in curve order.
            for (int index = 0; index < curvePoints.Count; index++)
            {
                TSiSiPoint curvePoint = curvePoints[index];

                // Signal and masking use the weighting of the channel they are read from. Frequency,
                // modulation size, hits and increments are copied unchanged.
                points.Add(new SiSiPoint(
                    curvePoint.Freq1,
                    ParserHelpers.GetSignalIntensity(curvePoint, channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2, channel1IsStimulus),
                    ParserHelpers.GetMaskingIntensity(curvePoint, channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1, channel1IsStimulus),
                    curvePoint.ModSize,
                    curvePoint.NOFHits,
                    curvePoint.NOFIncrements
                ));
            }

            return points;
        }
    }
}
