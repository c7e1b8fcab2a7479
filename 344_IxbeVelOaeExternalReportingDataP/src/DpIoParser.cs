/*
 * Converts DpIo curve data into the Dp<T> model by giving the shared DpParserBase<T>.ParseDp a
 * setup converter for the DpIo setup type. That converter copies the common DP setup fields and
 * then the DpIo-only level limits, level steps and test frequency.
 */
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;
using DpMeasurementSetup = BriteMex.Plugin.Oae.Common.Types.DpMeasurementSetup;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    public class DpIoParser<T> where T : AggregateId
    {
        /// <summary>
        /// ExternalReportingDpIoDataProvider calls this for left and right DpIo IDs. The result
        /// holds only what ParseDp builds, with a default ID and date.
        /// </summary>
        public static Dp<T> ParseDpIo(
            CurveContainer<DpCurve> measurementContent,
            MeatalResponseData probefitContent)
        {
            Dp<T> dp = DpParserBase<T>.ParseDp(
                measurementContent, probefitContent, ParseMeasurementSetup);

            return dp;
        }

        internal static MeasurementSetup ParseMeasurementSetup(DpMeasurementSetup measurementSetup)
        {
            // This is a direct cast, unlike the type test in the DP-gram converter. A setup of any
            // other type throws InvalidCastException, which ends the parsing of the whole Dp. A
            // null setup passes the cast and then throws on the first property read.
            var diag = (BriteMex.Plugin.Oae.Common.Types.DpIoMeasurementSetup)measurementSetup;

            return new DpModel.Interface.DpIoMeasurementSetup(
                diag.Title,
                diag.DeviceSerialNo,
                DpParserBase<T>.ParseStimulusCorrection(diag.StimulusCorrection),
                diag.F2F1Ratio,
                DpParserBase<T>.ParseSweepDirection(diag.SweepDirection),
                diag.SweepsPerBlock,
                diag.Sweeps,
                diag.Blocks,
                diag.Retry,
                diag.ResponseAutoStop,
                diag.ResponseDpIndex,
                diag.AbsoluteDpAmplitude,
                diag.SNRatio,
                diag.SNRatioStdDev,
                diag.CalibrationDate,
                diag.MaxLevelCorrection,
                diag.NoiseRejectLevel,
                diag.L1Minimum,
                diag.L1Maximum,
                diag.L2Minimum,
                diag.L2Maximum,
                diag.L1Step,
                diag.L2Step,
                diag.TestFrequency);
        }
    }
}
