/*
 * Holds the measurement-independent part of turning plug-in TE/SE OAE curves into a TeSe
 * aggregate. ParseTeSe wraps the parsed tests in the aggregate, leaving its id, timestamp and
 * boolean at their default values. ParseTests pairs each curve with a probe-fit response by index.
 * ParseCurve builds one test and delegates the setup to the caller-supplied setupParser. The
 * remaining methods translate the plug-in's result, band and acceptance enums and per-band
 * statistics into the model's types.
 */
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Collections.Generic;
using MeatalResponse = BriteMex.Plugin.Oae.Common.Types.MeatalResponse;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    using MeasurementResult = IxbeVel.Oae.Interface.MeasurementResult;
    using TeBand = BriteMex.Plugin.Oae.Common.Types.TeSeBand;
    using TeSeBand = IxbeVel.Oae.TeSeModel.Interface.TeSeBand;
    using TeSeStatistics = IxbeVel.Oae.TeSeModel.Interface.TeSeStatistics;
    using TeSeBandStatistics = IxbeVel.Oae.TeSeModel.Interface.TeSeBandStatistics;
    using AcceptanceCriteriaResult = IxbeVel.Oae.TeSeModel.Interface.AcceptanceCriteriaResult;

    internal static class TeSeParserBase<TModelId>
        where TModelId : AggregateId
    {
        internal static TeSe<TModelId> ParseTeSe(CurveContainer<TeSeOaeData> measurementContent, MeatalResponseData probefitContent,
             Func<TeSeMeasurementSetupCommon, TeSeMeasurementSetup> setupParser)
        {
            // The id is default(TModelId) and the date is default(DateTime), which is
            // DateTime.MinValue; nothing in this class sets them to real values.
            return new TeSe<TModelId>(
                ParseTests(measurementContent, probefitContent, setupParser),
                default(TModelId),
                default(DateTime),
                false
            );
        }

        private static IEnumerable<TeSeTest> ParseTests(CurveContainer<TeSeOaeData> measurementData, MeatalResponseData probeFitData, Func<TeSeMeasurementSetupCommon, TeSeMeasurementSetup> setupParser)
        {
            var oaeTests = new List<TeSeTest>();

            for (var ix = 0; ix < measurementData.Count; ix++)
            {
                MeatalResponse probeFitContent = null;
                // Probe-fit data is used only when it has exactly one entry per curve. With a
                // count mismatch, for example three curves and two responses, every curve gets
                // null, so responses are never paired through a partial index.
                if (probeFitData != null && measurementData.Count == probeFitData.Count)
                {
                    probeFitContent = probeFitData[ix];
                }

                // ix is passed even though null curves are skipped below, so test numbers keep
                // their container position: curves [a, null, c] give tests numbered 0 and 2.
                var test = ParseCurve(measurementData[ix], probeFitContent, ix, setupParser);
                if (test != null)
                {
                    oaeTests.Add(test);
                }
            }

            return oaeTests;
        }

        private static TeSeTest ParseCurve(TeSeOaeData curve, MeatalResponse meatalResponse, int ix, Func<TeSeMeasurementSetupCommon, TeSeMeasurementSetup> setupParser)
        {
            // A null curve yields null, which ParseTests leaves out of the result list.
            if (curve != null)
            {
                return new TeSeTest(
                    ix,
                    curve.Comment,
                    setupParser(curve.MeasurementSetup),
                    ProbeFitParser.ParseMeatalResponse(meatalResponse),
                    curve.Timestamp,
                    curve.TimeResolution,
                    curve.BufferA,
                    curve.BufferB,
                    curve.FrequencyResolution,
                    curve.SignalSpectrum,
                    curve.NoiseSpectrum,
                    ParseTeSeResult(curve.TeSeResult),
                    curve.Time,
                    curve.AcceptedSweeps,
                    curve.RejectedSweeps,
                    ParseTeSeStatics(curve.Statistics));
            }

            return null;
        }

        private static MeasurementResult ParseTeSeResult(BriteMex.Plugin.Oae.Common.Types.MeasurementResult measurementResult)
        {
            switch (measurementResult)
            {
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.ManuallyAccepted:
                    return MeasurementResult.ManuallyAccepted;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.PassNotRef:
                    return MeasurementResult.PassNotRef;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Fail:
                    return MeasurementResult.Fail;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Stopped:
                    return MeasurementResult.Stopped;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Pass:
                // Pass is also the fallback, so any result value not listed above is reported as
                // Pass.
                default:
                    return MeasurementResult.Pass;
            }
        }

        private static TeSeStatistics ParseTeSeStatics(BriteMex.Plugin.Oae.Common.Types.TeSeStatistics statistics)
        {
            var dict = new Dictionary<TeSeBand, TeSeBandStatistics>();
            // Enum.GetValues lists every plug-in band member, including Overall and Unknown, so
            // the statistics object is read for each of them and the dictionary gets one entry per
            // distinct mapped band.
            foreach (TeBand band in Enum.GetValues(typeof(TeBand)))
            {
                var newBand = ParseBand(band);
                // Assigning through the indexer rather than Add means two source members that map
                // to the same model band overwrite each other instead of throwing; the one later
                // in GetValues order wins.
                dict[newBand] = ParseStatisticsBand(statistics[band], band);
            }
            return new TeSeStatistics(dict);
        }

        private static TeSeBandStatistics ParseStatisticsBand(BriteMex.Plugin.Oae.Common.Types.TeSeBandStatistics bandStatistics, TeBand band)
        {
            // Copies frequency, emission strength, SNR and correlation unchanged and translates
            // only the accepted result into the model's enum.
            return new TeSeBandStatistics(
                bandStatistics.Frequency,
                bandStatistics.EmissionStrength,
                bandStatistics.SNRatio,
                bandStatistics.Correlation,
                ParseAcceptanceCriteria(bandStatistics.Accepted)
            );
        }

        private static TeSeBand ParseBand(TeBand band)
        {
            // The plug-in's bands (461) are named f1kHz ... Overall and Unknown; other names are
            // not added to them, as their members are iterated as the list of bands.
            switch (band)
            {
                case TeBand.f1kHz:
                    return TeSeBand.B1000;
                case TeBand.f1_5kHz:
                    return TeSeBand.B1500;
                case TeBand.f2kHz:
                    return TeSeBand.B2000;
                case TeBand.f3kHz:
                    return TeSeBand.B3000;
                case TeBand.f4kHz:
                    return TeSeBand.B4000;
                case TeBand.Overall:
                    return TeSeBand.Total;
                case TeBand.Unknown:
                // Unknown and any band not listed above map to None.
                default:
                    return TeSeBand.None;
            }
        }

        private static AcceptanceCriteriaResult ParseAcceptanceCriteria(BriteMex.Plugin.Oae.Common.Types.AcceptanceCriteriaResult acceptanceCriteriaResult)
        {
            switch (acceptanceCriteriaResult)
            {
                case BriteMex.Plugin.Oae.Common.Types.AcceptanceCriteriaResult.Pass:
                    return AcceptanceCriteriaResult.Pass;
                case BriteMex.Plugin.Oae.Common.Types.AcceptanceCriteriaResult.Fail:
                    return AcceptanceCriteriaResult.Fail;
                // Placing default before the None label changes nothing: both paths return None,
                // so unlisted values are reported as no result.
                default:
                case BriteMex.Plugin.Oae.Common.Types.AcceptanceCriteriaResult.None:
                    return AcceptanceCriteriaResult.None;
            }
        }
    }
}
