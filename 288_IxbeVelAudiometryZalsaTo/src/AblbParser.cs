/*
 * Turns the first ABLB audiogram of an audio session into the test model that the class inherits.
 * The constructor reads the measurement conditions first, and the curve parsing then relies on
 * them. The ear found in the conditions decides which intensity channel fills each argument of
 * every point. Points are grouped by their Freq1 value, one collection per frequency, and the
 * collections are sorted by frequency.
 */
using BriteMex.Data.Audiogram.AudCommon;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.Aud200_12XML;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
using BriteMex.Data.Audiogram.Aud200;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.ZalsaTo
{
    public class AblbParser : AblbTest
    {
        public AblbParser(TAudioSession audSession) : base(null, null)
        {
            // With no ABLB audiogram present, neither conditions nor measurements are set.
            if (audSession.ABLBAudiogram.Count > 0)
            {
                // Must run before the curve is parsed, because that call reads
                // MeasurementConditions.Ear.
                ParseMeasurementConditions(audSession.ABLBAudiogram[0].MeasCond);
                ParseMeasurementmeasurements(audSession.ABLBAudiogram[0].Curve, this.MeasurementConditions.Ear);
            }
        }

        private void ParseMeasurementmeasurements(TTonePoint192 curve, Ear ch2ear)
        {
            List<AblbCollection> mes = new List<AblbCollection>();
            IEnumerable<TTonePoint> points = new IndexerWrapper<TTonePoint>(x => curve[x] ,curve.Count);
            // Each pass takes the frequency of the first remaining point, collects every point
            // with that frequency and then removes them, so the loop ends once each frequency has
            // its own collection.
            while (points.Any())
            {
                var freq = points.First().Freq1;
                var freqPoints = points.Where(x => x.Freq1 == freq);
                // For LEFT, the first argument is Intensity2 and the second Intensity1; for RIGHT
                // they swap.
                mes.Add(new AblbCollection(freq, freqPoints.Select(x => new AblbPoint(
                  ch2ear == Ear.LEFT ? x.Intensity2.ParseLevel() : x.Intensity1.ParseLevel()  ,
                  ch2ear == Ear.RIGHT ? x.Intensity2.ParseLevel() : x.Intensity1.ParseLevel()  ))));
                points = points.Except(freqPoints);
            }
            // Groups come out in first-seen order, so sorting is needed; Freq1 values 1000, 500,
            // 1000 give groups 1000 and 500, returned as 500 then 1000.
            this.Measurements = mes.OrderBy(x => x.Frequency);
        }

        private void ParseMeasurementConditions(TMeasCond measCond) =>
            this.MeasurementConditions = new MeasurementConditions(ParseEar(measCond), ParseTransducer(measCond));

        private Transducer ParseTransducer(TMeasCond measCond) =>
            ParserHelpers.GetTransducer(measCond.SignalOutput2, measCond.TransType2, measCond.TransDescr);

        /// <summary>
        /// Any result other than Ears.RIGHT, unknown values included, is mapped to Ear.LEFT.
        /// </summary>
        private Ear ParseEar(TMeasCond measCond) => ParserHelpers.GetEar(measCond.SignalOutput2) == Ears.RIGHT ? Ear.RIGHT : Ear.LEFT;

    }
}
