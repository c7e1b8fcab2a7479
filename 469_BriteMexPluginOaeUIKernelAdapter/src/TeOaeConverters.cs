/*
 * Converts TE OAE curve data in both directions between the plugin's CurveContainer<TeSeOaeData>
 * and the TeOaeSession types. ToNoah walks the container and writes each curve into the session's
 * TeOae and TeOaeExt entries at the same index. FromNoah picks the session version, derives a
 * Creator from the payload type and module id, and rebuilds one TeSeOaeData per curve. Scalars
 * pass through NoahConvert scaling, and band statistics and acceptance criteria follow the band
 * order 1000, 1500, 2000, 3000, 4000 Hz. Fields shared with other curve kinds go through
 * TeSeCommonConverters, and imported curves get fresh titles, buffers and spectra computed by
 * MathUtil.
 */
using System;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeOae200;
using BriteMex.Data.Oae.TeOae200_1;
using BriteMex.Data.Oae.TeOae200_2;
using BriteMex.Data.Oae.TeSeCommon;
using BriteMex.Data.Oae.TeSeCommon200_1;
using BriteMex.Plugin.Oae.Common.Types;
// The band statistics of the curve extension (TTeSeCommonCurveExt, which TTEOAECurveExt extends).
using TBandStatistics8 = BriteMex.Data.Oae.TeSeCommon200_1.TBandStatistics8;
using TeOaeSession = BriteMex.Data.Oae.TeOae200_2.TeOaeSession;
using TeOaeSession200_1 = BriteMex.Data.Oae.TeOae200_1.TeOaeSession;
using TeOaeSession200 = BriteMex.Data.Oae.TeOae200.TeOaeSession;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    /// <summary>
    /// Stateless converter; every method works only on the objects passed in, so calls need no
    /// ordering beyond the call chains inside ToNoah and FromNoah.
    /// </summary>
    public static class TeOaeConverters
    {
        /// <summary>
        /// The cast throws InvalidCastException unless MeasurementData is a
        /// CurveContainer&lt;TeSeOaeData&gt;. It relies on the new session's TeOae and TeOaeExt
        /// lists having an entry for every container index.
        /// </summary>
        internal static TeOaeSession ToNoah(IAction action)
        {
            var noahTeCurveSet = new TeOaeSession();

            var curveContainer = (CurveContainer<TeSeOaeData>)action.MeasurementData;

            for (int i = 0; i < curveContainer.Count; i++)
                ToNoahTeCurveSet(curveContainer[i], noahTeCurveSet.TeOae[i], noahTeCurveSet.TeOaeExt[i]);
            
            return noahTeCurveSet;
        }

        private static void ToNoahTeCurveSet(TeSeOaeData teCurveSet, TTeOAECurve noahTeCurveSet, TTEOAECurveExt noahTeCurveSetExt)
        {
            // A null curve slot is skipped, so its session entries keep whatever the new session
            // gave them.
            if (teCurveSet == null)
                return;

            ToNoahStatistics(noahTeCurveSetExt.BandStatistics, teCurveSet.Statistics);
            // The overall entry gets -32767 as its frequency instead of a band frequency. The same
            // value marks a missing correlation in FromNoahBandStatistics and a missing stimulus
            // adjustment in FromNoahStimulusCorrection.
            ToNoahBandStatistics(noahTeCurveSetExt.OverAllStatistics, teCurveSet.Statistics[TeSeBand.Overall], -32767);
            // The common setup type is cast down to the TE-specific type. It throws if the setup
            // is a different concrete type.
            ToNoahTeMeasurementSetup((TeMeasurementSetup)teCurveSet.MeasurementSetup, noahTeCurveSet, noahTeCurveSetExt);
            TeSeCommonConverters.ToNoahTeSeCommonCurveExtSet(teCurveSet, noahTeCurveSetExt);

            // The sweep counts are narrowed to short, so a count above 32767 wraps to a negative
            // value.
            noahTeCurveSet.AccMeas = (short)teCurveSet.AcceptedSweeps;
            noahTeCurveSet.RejMeas = (short)teCurveSet.RejectedSweeps;
            noahTeCurveSet.NrLevel = NoahConvert.ToDb10(teCurveSet.MeasurementSetup.ArtifactRejectLevel);
            // The time resolution is divided by 1000: TimeResolution 25 becomes SamplePeriod
            // 0.025. FromNoahTeCurve multiplies by 1000 to get it back.
            noahTeCurveSet.SamplePeriod = (float)teCurveSet.TimeResolution/1000.0f;

            ToNoahBuffer(noahTeCurveSet.SampleA, teCurveSet.BufferA);
            ToNoahBuffer(noahTeCurveSet.SampleB, teCurveSet.BufferB);
        }

        /// <summary>
        /// Keeps every second source sample: teBuffer[0], [2], [4] and so on go to noahBuffer[0],
        /// [1], [2]. A 1024-sample buffer fills indices 0 to 511, and an odd length N fills (N+1)/2
        /// entries. FromNoahTeBuffer copies index for index and does not undo this step.
        /// </summary>
        public static void ToNoahBuffer(Samples512 noahBuffer, double[] teBuffer)
        {
            var bufferSize = teBuffer.Length;
            var noahIndex = 0;
            for (int i = 0; i < bufferSize; i += 2)
            {
                noahBuffer[noahIndex] = (float)teBuffer[i];
                noahIndex++;
            }
        }

        private static void ToNoahTeMeasurementSetup(TeMeasurementSetup teMeasurementSetup, TTeOAECurve noahTeCurveSet, TTEOAECurveExt noahTeCurveSetExt)
        {
            // Linear acquisition is the inverse of NonLinearStimulus. FromNoahTeMeasurementSetup
            // negates it again.
            noahTeCurveSet.LinAquisMode = NoahConvert.ToTBool(!teMeasurementSetup.NonLinearStimulus);
            noahTeCurveSet.StimAdj = ToNoahStimAdj(teMeasurementSetup.StimulusCorrection);
            noahTeCurveSet.StimLevel = NoahConvert.ToDb10(teMeasurementSetup.StimulusLevel);

            noahTeCurveSet.StimPar = new TTEOAEStimPar();
            // Only Click and PureTone set the stimulus type and parameters. Any other type leaves
            // the new TTEOAEStimPar at its defaults.
            if (teMeasurementSetup.StimulusType == StimulusType.Click)
            {
                noahTeCurveSet.StimPar.StimType = TTEOAEStimType.oaest_Click;
                // The format names no rectangular click type (Unknown); the negative-going click is the rarefaction phase.
                noahTeCurveSet.StimPar.Click = new TClick { ClkType = ClickType.Unknown, Polarity = Polarity.Rarefaction, Duration = (short)teMeasurementSetup.StimulusDuration, StimDelay = 0};
            }
            else if (teMeasurementSetup.StimulusType == StimulusType.PureTone)
            {
                noahTeCurveSet.StimPar.StimType = TTEOAEStimType.oaest_ToneBurst;
                var clk = new TToneBurst { Duration= (short)teMeasurementSetup.StimulusDuration, DecayTime = 0, RiseTime = 0, StimDelay = 0 };
                // Tone-burst parameters go into the same Click slot. FromNoahTeMeasurementSetup
                // reads Duration back from that slot for either stimulus type.
                noahTeCurveSet.StimPar.Click = (TClick)clk;
                // The tone-burst frequency is stored only in the extension, where
                // FromNoahTeMeasurementSetup reads it regardless of stimulus type.
                noahTeCurveSetExt.TeMeasurementSetup.ToneBurstFrequency = (short)teMeasurementSetup.Frequency;
            }
            // With StimSuppress 0, a curve written here and later read back as third-party data
            // ignores no leading samples, since nrOfIgnoredSamples comes out as 0.
            noahTeCurveSet.StimSuppress = 0f;

            ToNoahAcceptanceCriteria(noahTeCurveSetExt.TeMeasurementSetup.AcceptanceCriteria, teMeasurementSetup.AcceptanceCriteria);

            noahTeCurveSet.LinAquisMode = NoahConvert.ToTBool(!teMeasurementSetup.NonLinearStimulus);

            noahTeCurveSetExt.TeMeasurementSetup.StopWhenAccepted =
                NoahConvert.ToTBool(teMeasurementSetup.AcceptanceCriteria.StopWhenAccepted);

            BriteMex.Plugin.Oae.UI.KernelAdapter.TeSeCommonConverters.ToNoahTeSeCommonMeasurementSetup(teMeasurementSetup, noahTeCurveSetExt.TeMeasurementSetup);

        }

        /// <summary>
        /// Only selected bands are written, packed from slot 0 in ascending frequency. If only 1500
        /// and 4000 are selected, slot 0 gets 1500, slot 1 gets 4000, and the later slots are left
        /// untouched. FromNoahAcceptanceCriteria matches slots by their frequency, not their
        /// position, so this packing reads back correctly.
        /// </summary>
        private static void ToNoahAcceptanceCriteria(TAcceptanceCriteriaPerBand8 noahAcceptanceCriteria,
            TeSeAcceptanceCriteria AcceptanceCriteria)
        {
            var index = 0;
            if (AcceptanceCriteria.Band1000.Selected)
            {
                ToNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[index++], AcceptanceCriteria.Band1000, 1000);
            }

            if (AcceptanceCriteria.Band1500.Selected)
            {
                ToNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[index++], AcceptanceCriteria.Band1500, 1500);
            }

            if (AcceptanceCriteria.Band2000.Selected)
            {
                ToNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[index++], AcceptanceCriteria.Band2000, 2000);
            }

            if (AcceptanceCriteria.Band3000.Selected)
            {
                ToNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[index++], AcceptanceCriteria.Band3000, 3000);
            }

            if (AcceptanceCriteria.Band4000.Selected)
            {
                ToNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[index++], AcceptanceCriteria.Band4000, 4000);
            }

        }

        private static void ToNoahAcceptanceCriteriaPerBand(TAcceptanceCriteriaPerBand noahAcceptanceCriteriaPerBand, TeAcceptanceCriteriaPerBand acceptanceCriteriaPerBand, short frequency)
        {
            noahAcceptanceCriteriaPerBand.Frequency = frequency;
            // Cross-correlation goes through ToHundredths and the SN ratio through ToDb10.
            // FromNoahAcceptanceCriteriaPerBand applies the matching From conversions.
            noahAcceptanceCriteriaPerBand.MinimumCrossCorrelation = NoahConvert.ToHundredths(acceptanceCriteriaPerBand.MinimumCrossCorrelation);
            noahAcceptanceCriteriaPerBand.SnRatio = NoahConvert.ToDb10(acceptanceCriteriaPerBand.SNRatio);
        }

        /// <summary>
        /// Writes fixed slots 0 to 4 in ascending band order, each tagged with its frequency.
        /// FromNoahStatistics finds the band from that tag, not from the slot index.
        /// </summary>
        private static void ToNoahStatistics(TBandStatistics8 noahStatistics, TeSeStatistics teStatistics)
        {
            ToNoahBandStatistics(noahStatistics[0], teStatistics[TeSeBand.f1kHz], 1000);
            ToNoahBandStatistics(noahStatistics[1], teStatistics[TeSeBand.f1_5kHz], 1500);
            ToNoahBandStatistics(noahStatistics[2], teStatistics[TeSeBand.f2kHz], 2000);
            ToNoahBandStatistics(noahStatistics[3], teStatistics[TeSeBand.f3kHz], 3000);
            ToNoahBandStatistics(noahStatistics[4], teStatistics[TeSeBand.f4kHz], 4000);
        }

        private static void ToNoahBandStatistics(TBandStatistics noahBandStatistics,
            TeSeBandStatistics teSeBandStatistics, short frequency)
        {
            noahBandStatistics.Frequency = frequency;
            // Correlation is scaled by 10000 and truncated to short: 0.8523 becomes 8523.
            // FromNoahBandStatistics divides by 10000 again.
            noahBandStatistics.Correlation = (short)(teSeBandStatistics.Correlation * 10000.0);
            noahBandStatistics.EmissionStrength = NoahConvert.ToDb10(teSeBandStatistics.EmissionStrength);
            noahBandStatistics.SNRatio = NoahConvert.ToDb10(teSeBandStatistics.SNRatio);
            // Accepted and Failed map directly. Every other result, including
            // NoAcceptanceCriteria, becomes Undefined.
            noahBandStatistics.Accepted = teSeBandStatistics.Accepted == AcceptanceCriteriaResult.Accepted
                ? TAcceptanceCriteriaResult.Accepted
                : teSeBandStatistics.Accepted == AcceptanceCriteriaResult.Failed
                    ? TAcceptanceCriteriaResult.NotAccepted
                    : TAcceptanceCriteriaResult.Undefined;
        }

        /// <summary>
        /// Returns null when PublicData is none of the three session types. Otherwise it returns a
        /// container with one entry per stored curve, where rejected curves are null.
        /// </summary>
        internal static CurveContainer<TeSeOaeData> FromNoah(NoahAction noahAction)
        {
            var api = new CurveContainer<TeSeOaeData>();

            var creator = Creator.Other;
            TeOaeSession200_1 noahTeCurveSet = null;

            // Both later session versions count as written by ZalriVio. The cast to
            // TeOaeSession200 succeeds only if they are assignable to it. They are tested before
            // the plain 200 type, so they never reach the module-id branch.
            if (noahAction.PublicData is TeOaeSession || noahAction.PublicData is TeOaeSession200_1)
            {
                noahTeCurveSet = TeOaeSession.FromFormat200_X((TeOaeSession200)noahAction.PublicData);
                creator = Creator.ZalriVio;
            }
            else if (noahAction.PublicData is TeOaeSession200)
            {
                noahTeCurveSet = TeOaeSession.FromFormat200_X((TeOaeSession200)noahAction.PublicData);
                // ModuleId packs the exchange class in its high 16 bits and the product in its low
                // 16 bits.
                var basicExchangeClass = noahAction.ActionData.ModuleId >> 16;

                var basicProduct = noahAction.ActionData.ModuleId & 0xFFFF;

                // A product that carries the class as its hundreds is reduced to its last two
                // digits. For ModuleId (20 << 16) | 2008, the class is 20 and 2008 / 100 == 20, so
                // the product becomes 8 and the creator is Capella. A plain product 8 gives 8 /
                // 100 == 0, which does not match, so it stays 8.
                if (basicProduct / 100 == basicExchangeClass)
                    basicProduct %= 100;

                if (basicExchangeClass == 20 &&
                    basicProduct == 8) // CapellaModuleId:
                    creator = Creator.Capella;
                else
                    creator = Creator.Other;
            }

            // Reached only when no branch above matched the payload type.
            if (noahTeCurveSet == null)
                return null;

            var curveCount = noahTeCurveSet.TeOae.Count;

            // Each result is stored at the same index it had in the session, so a rejected curve
            // leaves a null at its position.
            for (var i = 0; i < curveCount; i++)
                api[i] = FromNoahTeCurve(noahTeCurveSet.TeOae[i], noahTeCurveSet.TeOaeExt[i], creator);

            return api;
        }

        /// <summary>
        /// Returns null for rejected curves. Capella data is rejected only when no sweeps were
        /// accepted, and all other data when IsValid fails.
        /// </summary>
        private static TeSeOaeData FromNoahTeCurve(TTeOAECurve noahTeCurve, TTEOAECurveExt noahTeCurveExt,
            Creator creator)
        {
            if (creator == Creator.Capella)
            {
                if (noahTeCurve.AccMeas == 0)
                    return null;
            }
            else
            {
                if (!((IBaseElement)noahTeCurve).IsValid())
                    return null;
            }

            var curve = new TeSeOaeData();

            // FromNoahTeMeasurementSetup always builds a TeMeasurementSetup, which is why the
            // later cast back to that type holds.
            curve.MeasurementSetup = (TeSeMeasurementSetupCommon)FromNoahTeMeasurementSetup(noahTeCurve, noahTeCurveExt);
            curve.Statistics = new TeSeStatistics();

            curve.AcceptedSweeps = (int)noahTeCurve.AccMeas;
            curve.RejectedSweeps = (int)noahTeCurve.RejMeas;
            // Multiplies by 1000, undoing ToNoahTeCurveSet's division: 0.025 becomes 25.
            curve.TimeResolution = noahTeCurve.SamplePeriod * 1000.0f;
            curve.MeasurementSetup.ArtifactRejectLevel = NoahConvert.FromDb10(noahTeCurve.NrLevel);

            // These copies truncate each sample to short. For imported curves the buffers are
            // replaced further down, so these copies last only for ZalriVio data.
            FromNoahTeBuffer(noahTeCurve.SampleA, curve.BufferA);
            FromNoahTeBuffer(noahTeCurve.SampleB, curve.BufferB);

            // Stored statistics are loaded first. For Capella imports the band fields are
            // overwritten below with recomputed values.
            FromNoahStatistics(noahTeCurveExt.BandStatistics, curve.Statistics);
            FromNoahBandStatistics(noahTeCurveExt.OverAllStatistics, curve.Statistics[TeSeBand.Overall]);
            TeSeCommonConverters.FromNoahTeSeCommonCurveSet(curve, noahTeCurveExt);

            // Sessions created by this application keep their stored title, statistics and spectra.
            // Imported data gets a title and recomputed statistics.
            if (creator != Creator.ZalriVio) //Data to be imported
            {
                if(creator == Creator.Capella)
                    curve.MeasurementSetup.Title = Resources.Resources.strImportedData;
                else
                    curve.MeasurementSetup.Title = Resources.Resources.strImportedThirdPartyData;

                // Counts the leading samples to drop as StimSuppress over SamplePeriod, rounded
                // up. StimSuppress 2.5 with SamplePeriod 0.5 gives 5, so indices 0 to 4 stay zero.
                var nrOfIgnoredSamples = (int)Math.Ceiling((double)(noahTeCurve.StimSuppress / noahTeCurve.SamplePeriod));
                // New arrays are sized to the stored sample counts, and their ignored prefix stays
                // 0. Values are copied as floats, without the short truncation FromNoahTeBuffer
                // applies.
                curve.BufferA = new double[noahTeCurve.SampleA.Count];
                curve.BufferB = new double[noahTeCurve.SampleB.Count];

                // The loop is bounded by SampleA.Count and also indexes SampleB, so SampleB must
                // hold at least as many samples.
                for (var i = nrOfIgnoredSamples; i < noahTeCurve.SampleA.Count; i++)
                {
                    curve.BufferA[i] = noahTeCurve.SampleA[i];
                    curve.BufferB[i] = noahTeCurve.SampleB[i];
                }

                // Analysis runs only if at least one sample remains after the ignored prefix.
                // Otherwise the spectra and statistics keep their stored values.
                if (nrOfIgnoredSamples < curve.BufferA.Length)
                {
                    // Defaults for non-Capella data: five bands 750–1250, 1250–1750, 1750–2500,
                    // 2500–3500 and 3500–4500, plus a sixth entry from maxFrequency to
                    // minFrequency (500 to 5500).
                    var maxFrequency = 500.0;
                    var minFrequency = 5500.0;
                    var f1 = 1.0;
                    var low_frequencies = new[] { 750.0d, 1250.0, 1750.0, 2500.0, 3500.0, maxFrequency };
                    var high_frequencies = new[] { 1250.0d, 1750.0, 2500.0, 3500.0, 4500.0, minFrequency };
                    // These arrays are passed to the MathUtil call and read back afterwards as
                    // per-band emission strengths and SN ratios, with the same six-entry layout as
                    // the band edges.
                    var emissionStrengths1 = new double[low_frequencies.Length];
                    var snRatios1 = new double[low_frequencies.Length];
                    double[] correlations;
                    if (creator == Creator.Capella)
                    {
                        CapellaMeasurementType capellaType;
                        // A linear stimulus makes the type Linear. For a non-linear stimulus, the
                        // length of the recorded data decides between NonLinear and FastScreen.
                        if (((TeMeasurementSetup)curve.MeasurementSetup).NonLinearStimulus)
                        {
                            // The length up to the last nonzero sample, times TimeResolution, is
                            // compared to 12500. With TimeResolution 25, a last nonzero sample at
                            // index 499 gives 500 × 25 = 12500, so the type is FastScreen. One
                            // more sample gives 12525, so the type is NonLinear.
                            if (GetCapellaClassicActualDataLength(curve.BufferA) * curve.TimeResolution > 12500)
                                capellaType = CapellaMeasurementType.NonLinear;
                            else
                                capellaType = CapellaMeasurementType.FastScreen;
                        }
                        else
                            capellaType = CapellaMeasurementType.Linear;

                        maxFrequency = 500.0;
                        minFrequency = 13000.0;

                        switch (capellaType)
                        {
                            case CapellaMeasurementType.FastScreen:
                                // FastScreen uses the 750–4500 band edges with a 500–13000 sixth
                                // band. NonLinear and Linear use 500–1500 up to 4500–5500 and
                                // differ only in the two integer arguments. All three pass the
                                // same fixed 38.4.
                                correlations = MathUtil.CapellaClassicGetBandCorrelations(curve.BufferA, curve.BufferB, 38.4, new double[] { 750, 1250, 1750, 2500, 3500, 500 }, new double[] { 1250, 1750, 2500, 3500, 4500, 13000 }, true, 2, 78, emissionStrengths1, snRatios1);
                                break;
                            case CapellaMeasurementType.NonLinear:
                                correlations = MathUtil.CapellaClassicGetBandCorrelations(curve.BufferA, curve.BufferB, 38.4, new double[] { 500, 1500, 2500, 3500, 4500, 500 }, new double[] { 1500, 2500, 3500, 4500, 5500, 13000 }, true, 2, 78, emissionStrengths1, snRatios1);
                                break;
                            case CapellaMeasurementType.Linear:
                                correlations = MathUtil.CapellaClassicGetBandCorrelations(curve.BufferA, curve.BufferB, 38.4, new double[] { 500, 1500, 2500, 3500, 4500, 500 }, new double[] { 1500, 2500, 3500, 4500, 5500, 13000 }, true, 1, 130, emissionStrengths1, snRatios1);
                                break;
                            default:
                                correlations = new double[low_frequencies.Length];
                                break;
                        }

                        switch (capellaType)
                        {
                            // FastScreen bands line up index for index with 1k to 4k, and index 5
                            // feeds Overall.
                            case CapellaMeasurementType.FastScreen:
                                curve.Statistics[TeSeBand.f1kHz].Correlation = correlations[0];
                                curve.Statistics[TeSeBand.f1_5kHz].Correlation = correlations[1];
                                curve.Statistics[TeSeBand.f2kHz].Correlation = correlations[2];
                                curve.Statistics[TeSeBand.f3kHz].Correlation = correlations[3];
                                curve.Statistics[TeSeBand.f4kHz].Correlation = correlations[4];
                                curve.Statistics[TeSeBand.Overall].Correlation = correlations[5];
                                curve.Statistics[TeSeBand.f1kHz].EmissionStrength = emissionStrengths1[0];
                                curve.Statistics[TeSeBand.f1_5kHz].EmissionStrength = emissionStrengths1[1];
                                curve.Statistics[TeSeBand.f2kHz].EmissionStrength = emissionStrengths1[2];
                                curve.Statistics[TeSeBand.f3kHz].EmissionStrength = emissionStrengths1[3];
                                curve.Statistics[TeSeBand.f4kHz].EmissionStrength = emissionStrengths1[4];
                                curve.Statistics[TeSeBand.Overall].EmissionStrength = emissionStrengths1[5];
                                curve.Statistics[TeSeBand.f1kHz].SNRatio = snRatios1[0];
                                curve.Statistics[TeSeBand.f1_5kHz].SNRatio = snRatios1[1];
                                curve.Statistics[TeSeBand.f2kHz].SNRatio = snRatios1[2];
                                curve.Statistics[TeSeBand.f3kHz].SNRatio = snRatios1[3];
                                curve.Statistics[TeSeBand.f4kHz].SNRatio = snRatios1[4];
                                curve.Statistics[TeSeBand.Overall].SNRatio = snRatios1[5];
                                break;
                            case CapellaMeasurementType.NonLinear:
                            case CapellaMeasurementType.Linear:
                                // These edges are centred on 1, 2, 3 and 4 kHz, so indices 0 to 3
                                // map there. 1.5 kHz has no band and is set to NaN, and index 5
                                // feeds Overall.
                                curve.Statistics[TeSeBand.f1kHz].Correlation = correlations[0];
                                curve.Statistics[TeSeBand.f1_5kHz].Correlation = Double.NaN;
                                curve.Statistics[TeSeBand.f2kHz].Correlation = correlations[1];
                                curve.Statistics[TeSeBand.f3kHz].Correlation = correlations[2];
                                curve.Statistics[TeSeBand.f4kHz].Correlation = correlations[3];
                                curve.Statistics[TeSeBand.Overall].Correlation = correlations[5];
                                curve.Statistics[TeSeBand.f1kHz].EmissionStrength = emissionStrengths1[0];
                                curve.Statistics[TeSeBand.f1_5kHz].EmissionStrength = Double.NaN;
                                curve.Statistics[TeSeBand.f2kHz].EmissionStrength = emissionStrengths1[1];
                                curve.Statistics[TeSeBand.f3kHz].EmissionStrength = emissionStrengths1[2];
                                curve.Statistics[TeSeBand.f4kHz].EmissionStrength = emissionStrengths1[3];
                                curve.Statistics[TeSeBand.Overall].EmissionStrength = emissionStrengths1[5];
                                curve.Statistics[TeSeBand.f1kHz].SNRatio = snRatios1[0];
                                curve.Statistics[TeSeBand.f1_5kHz].SNRatio = Double.NaN;
                                curve.Statistics[TeSeBand.f2kHz].SNRatio = snRatios1[1];
                                curve.Statistics[TeSeBand.f3kHz].SNRatio = snRatios1[2];
                                curve.Statistics[TeSeBand.f4kHz].SNRatio = snRatios1[3];
                                curve.Statistics[TeSeBand.Overall].SNRatio = snRatios1[5];
                                break;
                        }

                        // Linear curves pass f1 = 0.5 to the FFT analysis below, and the other
                        // Capella types pass 1.
                        if (capellaType == CapellaMeasurementType.Linear)
                            f1 = 0.5;
                        else
                            f1 = 1;
                    }
                    else
                    {
                        emissionStrengths1 = new double[low_frequencies.Length];
                        snRatios1 = new double[low_frequencies.Length];

                        // SamplePeriod × 1000 equals the curve.TimeResolution set above. f1 is
                        // still 1.0 on this path.
                        correlations =
                            MathUtil.GetBandCorrelations(
                                    curve.BufferA,
                                    curve.BufferB,
                                    noahTeCurve.SamplePeriod * 1000,
                                    low_frequencies,
                                    high_frequencies,
                                    true,
                                    f1,
                                    nrOfIgnoredSamples,
                                    emissionStrengths1,
                                    snRatios1);
                    }

                    double[] noiseSpectrum;
                    double[] signalSpectrum;
                    double frequencyResolution;
                    // Capella data uses the chosen f1 with no frequency-resolution extension.
                    // Other imports use 1 with ExtendPreserveLevel.
                    if (creator == Creator.Capella)
                    {
                        MathUtil.TeOeaFftAnalysis(
                            curve.BufferA,
                            curve.BufferB,
                            curve.TimeResolution,
                            nrOfIgnoredSamples,
                            f1,
                            out signalSpectrum,
                            out noiseSpectrum,
                            out frequencyResolution, MathUtil.FrequencyResolutionExtension.NoExtension, true);
                    }
                    else
                    {
                        MathUtil.TeOeaFftAnalysis(
                            curve.BufferA,
                            curve.BufferB,
                            curve.TimeResolution,
                            nrOfIgnoredSamples,
                            1,
                            out signalSpectrum,
                            out noiseSpectrum,
                            out frequencyResolution,
                            MathUtil.FrequencyResolutionExtension.ExtendPreserveLevel, true);
                    }

                    // Both spectra and their resolution come from the same analysis and are stored
                    // together.
                    curve.SignalSpectrum = signalSpectrum;
                    curve.NoiseSpectrum = noiseSpectrum;
                    curve.FrequencyResolution = frequencyResolution;
                }
            }

            return curve;
        }

        /// <summary>
        /// Returns the number of samples up to and including the last nonzero one. For {3, 0, 5, 0,
        /// 0} it returns 3, and an empty or all-zero buffer gives 0.
        /// </summary>
        private static int GetCapellaClassicActualDataLength(double[] data)
        {
            for (int i = data.Length - 1; i >= 0; i--)
            {
                if (data[i] != 0) return i + 1;
            }
            return 0;
        }

        /// <summary>
        /// Copies only the overlap of the two lengths. Each value is truncated to short, so 12.7
        /// becomes 12, and entries past the overlap are left unchanged.
        /// </summary>
        private static void FromNoahTeBuffer(Samples512 noahBuffer, double[] buffer)
        {
            var length = Math.Min(buffer.Length, noahBuffer.Count);
            for (var i = 0; i < length; i++)
                buffer[i] = (short)noahBuffer[i];
        }

        /// <summary>
        /// Illegal and any unlisted value both map to Unknown.
        /// </summary>
        private static StimulusType FromNoahTTEOAEStimType(TTEOAEStimType stimType)
        {
            if (stimType == TTEOAEStimType.Illegal)
                return StimulusType.Unknown;

            if (stimType == TTEOAEStimType.oaest_Click)
                return StimulusType.Click;

            if (stimType == TTEOAEStimType.oaest_ToneBurst)
                return StimulusType.PureTone;
            return StimulusType.Unknown;
        }

        private static TeMeasurementSetup FromNoahTeMeasurementSetup(TTeOAECurve noahTeCurve, TTEOAECurveExt noahTeCurveExt)
        {
            var teMeasurementSetup = new TeMeasurementSetup();
            teMeasurementSetup.StimulusCorrection = FromNoahStimulusCorrection(noahTeCurve.StimAdj);
            // Duration is read from the Click slot for both stimulus types, matching how
            // ToNoahTeMeasurementSetup stores tone bursts.
            teMeasurementSetup.StimulusDuration = noahTeCurve.StimPar.Click.Duration;
            teMeasurementSetup.StimulusType = FromNoahTTEOAEStimType(noahTeCurve.StimPar.StimType);
            teMeasurementSetup.Frequency = noahTeCurveExt.TeMeasurementSetup.ToneBurstFrequency;
            teMeasurementSetup.NonLinearStimulus = !NoahConvert.FromTBool(noahTeCurve.LinAquisMode);
            teMeasurementSetup.StimulusLevel = NoahConvert.FromDb10(noahTeCurve.StimLevel);
            // Criteria are read before StopWhenAccepted and the common fields, all into the same
            // new setup object.
            FromNoahAcceptanceCriteria(noahTeCurveExt.TeMeasurementSetup.AcceptanceCriteria,
                teMeasurementSetup.AcceptanceCriteria);
            teMeasurementSetup.AcceptanceCriteria.StopWhenAccepted =
                NoahConvert.FromTBool(noahTeCurveExt.TeMeasurementSetup.StopWhenAccepted);
            TeSeCommonConverters.FromNoahTeSeCommonMeasurementSetup(teMeasurementSetup, noahTeCurveExt.TeMeasurementSetup);
            return teMeasurementSetup;
        }

        /// <summary>
        /// Each slot is matched by its Frequency. A slot with any other frequency, such as an
        /// unused one, is skipped. If two slots share a frequency, the later one wins. Bands with
        /// no matching slot keep their current Selected value.
        /// </summary>
        private static void FromNoahAcceptanceCriteria(TAcceptanceCriteriaPerBand8 noahAcceptanceCriteria, TeSeAcceptanceCriteria acceptanceCriteria)
        {
            var numberOfCriteria = noahAcceptanceCriteria.Count;

            for (var i = 0; i < numberOfCriteria; i++)
            {
                switch (noahAcceptanceCriteria[i].Frequency)
                {
                    case 1000:
                        FromNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[i], acceptanceCriteria.Band1000);
                        break;
                    case 1500:
                        FromNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[i], acceptanceCriteria.Band1500);
                        break;
                    case 2000:
                        FromNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[i], acceptanceCriteria.Band2000);
                        break;
                    case 3000:
                        FromNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[i], acceptanceCriteria.Band3000);
                        break;
                    case 4000:
                        FromNoahAcceptanceCriteriaPerBand(noahAcceptanceCriteria[i], acceptanceCriteria.Band4000);
                        break;
                }
            }
        }

        private static void FromNoahAcceptanceCriteriaPerBand(TAcceptanceCriteriaPerBand noahAcceptanceCriteriaPerBand, TeAcceptanceCriteriaPerBand acceptanceCriteriaPerBand)
        {
            // Every band found in the session is marked selected. This mirrors
            // ToNoahAcceptanceCriteria, which writes only selected bands.
            acceptanceCriteriaPerBand.Selected = true;
            acceptanceCriteriaPerBand.MinimumCrossCorrelation = NoahConvert.FromHundredths(noahAcceptanceCriteriaPerBand.MinimumCrossCorrelation);
            acceptanceCriteriaPerBand.SNRatio = NoahConvert.FromDb10(noahAcceptanceCriteriaPerBand.SnRatio);
        }

        /// <summary>
        /// The Count &gt; 0 guard does not check for five entries, so slots 0 to 4 must all exist.
        /// A slot whose frequency matches no band resolves to TeSeBand.Unknown and is written to
        /// that entry.
        /// </summary>
        private static void FromNoahStatistics(TBandStatistics8 noahStatistics, TeSeStatistics teStatistics)
        {
            if (noahStatistics.Count > 0)
            {
                var index0 = FromNoahBand(noahStatistics[0].Frequency);
                var index1 = FromNoahBand(noahStatistics[1].Frequency);
                var index2 = FromNoahBand(noahStatistics[2].Frequency);
                var index3 = FromNoahBand(noahStatistics[3].Frequency);
                var index4 = FromNoahBand(noahStatistics[4].Frequency);

                FromNoahBandStatistics(noahStatistics[0], teStatistics[index0]);
                FromNoahBandStatistics(noahStatistics[1], teStatistics[index1]);
                FromNoahBandStatistics(noahStatistics[2], teStatistics[index2]);
                FromNoahBandStatistics(noahStatistics[3], teStatistics[index3]);
                FromNoahBandStatistics(noahStatistics[4], teStatistics[index4]);
            }
        }

        /// <summary>
        /// Exact-match lookup. Any frequency other than the five band values, including -32767,
        /// gives TeSeBand.Unknown.
        /// </summary>
        private static TeSeBand FromNoahBand(short frequency)
        {
            if (frequency == 1000)
                return TeSeBand.f1kHz;

            if (frequency == 1500)
                return TeSeBand.f1_5kHz;

            if (frequency == 2000)
                return TeSeBand.f2kHz;

            if (frequency == 3000)
                return TeSeBand.f3kHz;

            if (frequency == 4000)
                return TeSeBand.f4kHz;

            return TeSeBand.Unknown;
        }

        private static void FromNoahBandStatistics(TBandStatistics noahBandStatistics, TeSeBandStatistics teSeBandStatistics)
        {
            // -32767 is read as a missing correlation (NaN). Any other value is divided by 10000,
            // so 8523 becomes 0.8523.
            if (noahBandStatistics.Correlation != -32767)
                teSeBandStatistics.Correlation = noahBandStatistics.Correlation / 10000.0;
            else
                teSeBandStatistics.Correlation = double.NaN;

            teSeBandStatistics.EmissionStrength = NoahConvert.FromDb10(noahBandStatistics.EmissionStrength);
            teSeBandStatistics.SNRatio = NoahConvert.FromDb10(noahBandStatistics.SNRatio);
            // Undefined and any other value become NoAcceptanceCriteria. A round trip through
            // ToNoahBandStatistics therefore keeps NoAcceptanceCriteria.
            teSeBandStatistics.Accepted = noahBandStatistics.Accepted == TAcceptanceCriteriaResult.Accepted
                ? AcceptanceCriteriaResult.Accepted
                : noahBandStatistics.Accepted == TAcceptanceCriteriaResult.NotAccepted
                    ? AcceptanceCriteriaResult.Failed
                    : AcceptanceCriteriaResult.NoAcceptanceCriteria;
        }


        #region EntityHelpers

        /// <summary>
        /// Unknown and automatic both become sa_Unknown, so automatic reads back as Unknown. Any
        /// other value throws.
        /// </summary>
        private static TStimAdjust ToNoahStimAdj(TeSeStimulusCorrection stimulusCorrection)
        {
            switch (stimulusCorrection)
            {
                case TeSeStimulusCorrection.Unknown:
                case TeSeStimulusCorrection.automatic: // the options' default, which the format has no value for
                    return TStimAdjust.sa_Unknown; //0
                case TeSeStimulusCorrection.CouplerCorrected:
                    return TStimAdjust.sa_Coupler; //1;
                case TeSeStimulusCorrection.CavityCorrected:
                    return TStimAdjust.sa_VolumeCorrected; //2;
                case TeSeStimulusCorrection.InSituTeSe:
                    return TStimAdjust.sa_Insitu; //3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static TeSeStimulusCorrection FromNoahStimulusCorrection(TStimAdjust tStimAdjust)
        {
            // The -32767 sentinel is read as Unknown. Any other value outside the enum throws.
            if ((int)tStimAdjust == -32767)
                return TeSeStimulusCorrection.Unknown;

            if (tStimAdjust == TStimAdjust.sa_Unknown)
                return TeSeStimulusCorrection.Unknown;

            if (tStimAdjust == TStimAdjust.sa_Coupler)
                return TeSeStimulusCorrection.CouplerCorrected;

            if (tStimAdjust == TStimAdjust.sa_VolumeCorrected)
                return TeSeStimulusCorrection.CavityCorrected;

            if (tStimAdjust == TStimAdjust.sa_Insitu)
                return TeSeStimulusCorrection.InSituTeSe;


            throw new ArgumentOutOfRangeException();
        }

        #endregion
    }
}
