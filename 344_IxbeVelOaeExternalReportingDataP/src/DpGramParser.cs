/*
 * Converts DP-gram curve data from the plug-in's types into the Dp<T> model. ParseDpGram passes
 * the curves and probe-fit data to DpParserBase<T>.ParseDp, together with ParseMeasurementSetup.
 * The shared parser calls that converter once for each non-null curve to translate the curve's
 * setup. The converter copies the fields every DP setup has, sends stimulus correction and sweep
 * direction through DpParserBase's shared converters, and then adds the fields only a DP-gram
 * setup carries: frequency range, levels, points per octave and the pass and stop options.
 */
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;
using PointsPerOctave = IxbeVel.Oae.DpModel.Interface.PointsPerOctave;
using DpMeasurementSetup = BriteMex.Plugin.Oae.Common.Types.DpMeasurementSetup;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    public static class DpGramParser<T> where T : AggregateId
    {
        /// <summary>
        /// This is the entry point ExternalReportingDpDataProvider calls for left and right DP-gram
        /// IDs. It keeps no state, so each call builds an independent Dp&lt;T&gt;.
        /// </summary>
        public static Dp<T> ParseDpGram(
            CurveContainer<DpCurve> measurementContent,
            MeatalResponseData probefitContent)
        {
            Dp<T> dp = DpParserBase<T>.ParseDp(
                measurementContent, probefitContent, ParseMeasurementSetup);

            return dp;
        }

        /// <summary>
        /// A setup that is not the plug-in's DpGramMeasurementSetup gives null, not an exception.
        /// That null is stored unchanged as the setup of the DpTest the shared parser builds.
        /// </summary>
        private static MeasurementSetup ParseMeasurementSetup(DpMeasurementSetup measurementSetup)
        {
            // The common fields are read through the base-typed parameter and the DP-gram fields
            // through this cast result, and both refer to the same object. A null setup also fails
            // the check and gives null.
            var setup = measurementSetup as BriteMex.Plugin.Oae.Common.Types.DpGramMeasurementSetup;
            if (setup != null)
            {
                var dpGramMeasurementSetup = new DpModel.Interface.DpGramMeasurementSetup(
                    measurementSetup.Title,
                    measurementSetup.DeviceSerialNo,
                    DpParserBase<T>.ParseStimulusCorrection(measurementSetup.StimulusCorrection),
                    measurementSetup.F2F1Ratio,
                    DpParserBase<T>.ParseSweepDirection(measurementSetup.SweepDirection),
                    measurementSetup.SweepsPerBlock,
                    measurementSetup.Sweeps,
                    measurementSetup.Blocks,
                    measurementSetup.Retry,
                    measurementSetup.ResponseAutoStop,
                    measurementSetup.ResponseDpIndex,
                    measurementSetup.AbsoluteDpAmplitude,
                    measurementSetup.SNRatio,
                    measurementSetup.SNRatioStdDev,
                    measurementSetup.CalibrationDate,
                    measurementSetup.MaxLevelCorrection,
                    measurementSetup.NoiseRejectLevel,
                    setup.LowerFrequency,
                    setup.UpperFrequency,
                    setup.L1,
                    setup.L2,
                    ParsePointsPerOctave(setup.PointsPerOctave),
                    setup.UseAdvandedFrequencySelection,
                    setup.AdvancedFrequencySelection,
                    setup.PercentPassedAllFrequencies,
                    setup.PercentPassedEachOctave,
                    setup.StopWhenPassed,
                    setup.StopWhenNoChanceToPass);

                return dpGramMeasurementSetup;
            }

            return null;
        }

        /// <summary>
        /// Only three plug-in values have a case here. Every other value, including a numeric value
        /// with no named member, falls through to Eight.
        /// </summary>
        private static PointsPerOctave ParsePointsPerOctave(BriteMex.Plugin.Oae.Common.Types.PointsPerOctave pointsPerOctave)
        {
            switch (pointsPerOctave)
            {
                // The plug-in's PointsPerOctave (461) names one, two and four points Fr_1, Two
                // and Fr_4 and has no zero, quarter, half or eight; its members are listed in the
                // DP setup's combo box, so no other names are added to it.
                case BriteMex.Plugin.Oae.Common.Types.PointsPerOctave.Fr_1: return PointsPerOctave.One;
                case BriteMex.Plugin.Oae.Common.Types.PointsPerOctave.Two: return PointsPerOctave.Two;
                case BriteMex.Plugin.Oae.Common.Types.PointsPerOctave.Fr_4: return PointsPerOctave.Four;
                default: return PointsPerOctave.Eight;
            }
        }
    }
}
