using System.Collections.Generic;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;
using IMldPoint = BriteMex.Plugin.Aud.IMldPoint;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// The MLD parser.
    /// </summary>
    internal static class MldParser
    {
        /// <summary>
        /// The parse MLD data.
        /// </summary>
        /// <param name="measurementData">
        /// The measurement data.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="Mld"/>.
        /// </returns>
        internal static Mld ParseMld(IAudioMeasurement measurementData, IDebug debug)
        {
            // The MLD report always holds exactly one test, built from the single MLD audiogram of
            // the measurement.
            return new Mld(new List<MldTest>
                                                       {
                                                           ParseMldTests(measurementData.MLDAudiogram, debug)
                                                       });
        }

        /// <summary>
        /// The parse MLD tests.
        /// </summary>
        /// <param name="mLDAudiogram">
        /// The m ld audiogram.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="MldTest"/>.
        /// </returns>
        private static MldTest ParseMldTests(BriteMex.Plugin.Aud.MLDAudiogram mLDAudiogram, IDebug debug)
        {
            // Measurement conditions and the curve points come from the same audiogram and are
            // combined into one test.
            return new MldTest
                (
                    ParseConditions(mLDAudiogram.MeasCond),
                    ParsePoints(mLDAudiogram.Curve, debug)
                );
        }

        /// <summary>
        /// The parse points.
        /// </summary>
        /// <param name="curve">
        /// The curve.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<MldPoint> ParsePoints(BriteMex.Plugin.Aud.MLDPointSortedList curve, IDebug debug)
        {
            var listPoints = new List<MldPoint>();
            // Points are taken in the enumeration order of the sorted curve, and that order is
            // kept in the report list.
            foreach (IMldPoint item in curve)
            {
                listPoints.Add(ParsePoint(item, debug));
            }
            return listPoints;
        }

        /// <summary>
        /// The parse point.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="MldPoint"/>.
        /// </returns>
        private static MldPoint ParsePoint(IMldPoint item, IDebug debug)
        {
            // Each frequency of a report point is paired with its own intensity; both intensities
            // are converted to dB.
            return new MldPoint(item.Freq1,
                                new Intensity(ParserHelper.GetIntensityInDb(item.Intensity1), Intensity.IntensityUnit.Db),
                                item.Freq2, 
                                new Intensity(ParserHelper.GetIntensityInDb(item.Intensity2),Intensity.IntensityUnit.Db),
                                ParsePresentationMode(item.MldPresentationMode, debug)
                                );
        }

        /// <summary>
        ///  The parse presentation mode.
        /// </summary>
        /// <param name="mldPresentationMode">
        /// The mld presentation mode.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="MldModel.Interface.MldPresentationMode"/>.
        /// </returns>
        private static MldModel.Interface.MldPresentationMode ParsePresentationMode(BriteMex.Data.Audiogram.AudCommon.MldPresentationMode mldPresentationMode, IDebug debug)
        {
            // Unknown presentation modes are reported through the debug service and fall back to
            // BeginFree so the point is still produced.
            switch (mldPresentationMode)
            {
                case BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.BeginFree:
                    return MldModel.Interface.MldPresentationMode.BeginFree;
                case BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.ToMax:
                    return MldModel.Interface.MldPresentationMode.ToMax;
                case BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.Simulated:
                    return MldModel.Interface.MldPresentationMode.Simulated;
                default:
                debug.Fail("Unexpected value for mldPresentationMode" + mldPresentationMode);
                    return MldModel.Interface.MldPresentationMode.BeginFree;
            }
        }

        /// <summary>
        /// The parse conditions.
        /// </summary>
        /// <param name="measCond">
        /// The meas cond.
        /// </param>
        /// <returns>
        /// The <see cref="MeasurementConditions"/>.
        /// </returns>
        private static MeasurementConditions ParseConditions(BriteMex.Plugin.Aud.MeasCond measCond)
        {
            // The conditions read only the first channel, and the nullable output, transducer type
            // and condition are read with .Value, so a missing value throws
            // InvalidOperationException; the third condition argument is always null.
            return new MeasurementConditions(
                ParserHelper.GetTransducer(measCond.SignalOutput1.Value, measCond.TransType1.Value),  
                ParserHelper.GetAidedCondition(measCond.Condition1.Value, measCond.HIDescr),
                null );
        }        
    }
}
