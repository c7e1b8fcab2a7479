/*
 * Turns the ABLB part of an audio measurement into an AblbTest. GetEar decides the ear once, from
 * the second signal output, and that result controls both halves. When the ear is null, the curve
 * list and the conditions both come back null instead of being built. Each curve keeps its integer
 * key and becomes a list of points whose two levels are placed according to that ear. Unexpected
 * ear values are reported through IDebug and fall back to Left so parsing still finishes.
 */
using System.Collections.Generic;

using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class AblbParser
    {
        internal static AblbTest ParseAblb(IAudioMeasurement measurementData, IDebug debug)
        {
            Ear? ear = GetEar(measurementData, debug);
            return new AblbTest(
                                ParseMeasurements(measurementData?.ABLBAudiogram?.Curves, ear),
                                ParseMeasurementConditions(measurementData?.ABLBAudiogram?.MeasCond, ear));
        }

        /// <summary>
        /// Null when the measurement is missing, its ABLB audiogram is absent or empty, or no
        /// second signal output is set; the parsers below treat null as no ABLB data.
        /// </summary>
        static Ear? GetEar(IAudioMeasurement measurementData, IDebug debug)
        {
            if (measurementData != null && measurementData.ABLBAudiogram?.IsEmpty == false && measurementData?.ABLBAudiogram?.MeasCond?.SignalOutput2 != null)
            {
                return ParseEar(ParserHelper.GetEar(measurementData.ABLBAudiogram.MeasCond.SignalOutput2.Value), debug);
            }
            return null;
        }

        static Ear ParseEar(Ears ears, IDebug debug)
        {
            switch (ears)
            {
                case Ears.Right:
                    return Ear.Right;
                case Ears.Left:
                    return Ear.Left;
                case Ears.None:
                case Ears.Both:
                default:
                    // None, Both or an unknown value is reported, and Left is still returned so a
                    // result can be built.
                    debug.Fail("Unexpected value of ears");
                    return Ear.Left;
            }
        }

        static IEnumerable<AblbCollection> ParseMeasurements(ABLBCurvesSortedList curves, Ear? ear)
        {
            // When measurementData or its audiogram is null the ear is null too, so this early
            // return also keeps a null curves collection from being enumerated.
            if (ear == null) { return null; }

            List<AblbCollection> list = new List<AblbCollection>();
            foreach (KeyValuePair<int, TonePointList> curve in curves)
            {
                list.Add(new AblbCollection(curve.Key, ParsePoints(curve.Value, ear.Value)));
            }
            return list;
        }

        static MeasurementConditions ParseMeasurementConditions(MeasCond measCond, Ear? ear)
        {
            if (measCond == null || ear == null) { return null; }

            // GetEar already checked SignalOutput2 for the same measurement; together with
            // TransType2 it selects the transducer.
            return new MeasurementConditions(ear.Value,
                                            ParserHelper.GetTransducer(measCond.SignalOutput2.Value, measCond.TransType2.Value));
        }

        static IEnumerable<AblbPoint> ParsePoints(TonePointList pointList, Ear ear)
        {
            List<AblbPoint> list = new List<AblbPoint>();
            foreach (TonePoint point in pointList)
            {
                // Intensity2 goes into the first argument for Left and the second for Right, and
                // Intensity1 fills the other slot; for example, converted values Intensity2 = 40
                // and Intensity1 = 60 give (40, 60) for Left and (60, 40) for Right.
                list.Add(new AblbPoint(
                    ear == Ear.Left ? ParserHelper.GetIntensityInDb(point.Intensity2.Value) : ParserHelper.GetIntensityInDb(point.Intensity1.Value),
                    ear == Ear.Right ? ParserHelper.GetIntensityInDb(point.Intensity2.Value) : ParserHelper.GetIntensityInDb(point.Intensity1.Value)));
            }
            return list;
        }
    }
}
