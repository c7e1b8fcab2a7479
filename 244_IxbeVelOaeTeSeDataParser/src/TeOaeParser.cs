/*
 * Converts a deserialized transient-evoked OAE session, with an optional probe-fit session, into
 * the TeSe model. ParseTeSe walks the curves, pairs each with the probe-fit entry at the same
 * position and hands them to ParseCurve. ParseCurve builds a TeSeTest for each valid curve from
 * the shared TeSeParser conversions plus TEOAE-specific parts: a measurement setup that mixes
 * setup and curve fields, acceptance criteria for five fixed frequency bands, and per-band and
 * overall statistics. The tests gather in a list created in the constructor and passed to the
 * resulting TeSe. Scaled integer fields become doubles, and the shared sentinel value becomes NaN.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.AlleZa;
using IxbeVel.Oae.TeSeModel.Interface;
using BriteMex.Data.Oae.TeSeCommon200_1;
using BriteMex.Data.Oae.TeOae200_1XML;
using BriteMex.Data.Oae.TeOae200_1;
using BriteMex.Data.Oae.TeOae200;
using System;
using System.Collections.Generic;
using XmlClasses = BriteMex.Data.Oae.ProbeFit200_2XML;

namespace IxbeVel.Oae.TeSeDataParser
{
    public class TeOaeParser<T> : TeSeParser<T> where T : AggregateId
    {
        /// <summary>
        /// Filled by ParseCurve and never cleared, so repeated ParseTeSe calls append the curves
        /// again.
        /// </summary>
        private List<TeSeTest> _tests;
        private BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession _teOaeSession;
        private XmlClasses.ProbeFitSession _probeFitSession;
        ProbeFitParser probeFitParser = new ProbeFitParser();

        /// <summary>
        /// Constructor of the TE parser.
        /// </summary>
        /// <param name="teOaeSession">
        ///     TE OAE session data
        /// </param>
        /// <param name="probeFitSession">
        ///     ProbeFit session data
        /// </param>
        public TeOaeParser(BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession teOaeSession, XmlClasses.ProbeFitSession probeFitSession)
        {
            _tests = new List<TeSeTest>();
            _teOaeSession = teOaeSession;
            _probeFitSession = probeFitSession;
        }

        /// <summary>
        /// Same flow as the SOAE parser: curve i is paired with ProbeFit6[i] when a probe-fit
        /// session exists, so that list needs at least as many entries as TeOaeCurve6. The result
        /// carries a default aggregate id, the current local time and a true flag.
        /// </summary>
        public TeSe<T> ParseTeSe()
        {
            for (int curveIndex = 0; curveIndex < _teOaeSession.TeOaeCurve6.Count; ++curveIndex)
            {
                ParseCurve(_teOaeSession.TeOaeCurve6[curveIndex], 
                                    (_probeFitSession != null) ? _probeFitSession.ProbeFit6[curveIndex] : null, 
                                     curveIndex);
            }
            return new TeSe<T>(_tests, default(T), DateTime.Now, true);
        }

        #region Private members
        /// <summary>
        /// Parses an OAE curve
        /// </summary>
        /// <param name="teOaeCurve">
        ///     The internal TEOAE curve.
        /// </param>
        /// <param name="probeFit">
        ///     The internal probeFit object
        /// </param>
        private void ParseCurve(TEOAECurve teOaeCurve, XmlClasses.ProbeFit probeFit, int index)
        {
            #region TE parsing (TEOAE)
            // Invalid curves add nothing but keep their index slot, so test indexes follow the
            // curve's position in the session, not the count of tests.
            if ((teOaeCurve.IsValid()))
            {
                // Unlike SOAE tests, these carry band statistics as the last argument.
                TeSeTest test = new TeSeTest(index,
                    teOaeCurve.CurveComment,
                    ParseMeasurementSetup(teOaeCurve.MeasurementSetup, teOaeCurve),
                    probeFitParser.ParseMeatalResponse(probeFit),
                    teOaeCurve.Timestamp.DateAndTime,
                    teOaeCurve.SamplePeriod,
                    ParseBuffer(teOaeCurve.SampleA1024),
                    ParseBuffer(teOaeCurve.SampleB1024),
                    teOaeCurve.FrequencyResolution,
                    ParseSpectrum(teOaeCurve.Signal),
                    ParseSpectrum(teOaeCurve.Noise),
                    ParseResult(teOaeCurve.TeSOaeResult),
                    teOaeCurve.Time,
                    teOaeCurve.AccMeas,
                    teOaeCurve.RejMeas,
                    ParseTeOaeStatics(teOaeCurve));
                _tests.Add(test);
            }
            #endregion
        }

        /// <summary>
        /// Takes most values from the setup record, but the stimulus correction, stimulus level and
        /// stimulus parameters from the curve itself. The stimulus level is in tenths of dB, so 700
        /// becomes 70.0 and the sentinel becomes NaN.
        /// </summary>
        private MeasurementSetup ParseMeasurementSetup(BriteMex.Data.Oae.TeOae200_1XML.TeMeasurementSetup xmlMeasurementSetup, TEOAECurve teOaeCurve)
        {
            // The click duration is read even when the stimulus type is tone burst. The linear
            // acquisition flag is inverted after ParseBool, so a false or Undefined LinAquisMode
            // yields true and only TTrue yields false.
            return new TeSeModel.Interface.TeMeasurementSetup(                        
                    xmlMeasurementSetup.MeasurementTitle,
                    xmlMeasurementSetup.DeviceSerialNo,
                    ParseStimulusCorrection(teOaeCurve.StimAdj),
                    ParseLevel(xmlMeasurementSetup.MaxLevelCorrection),
                    xmlMeasurementSetup.CalibrationDate,
                    ParseLevel(xmlMeasurementSetup.ArtifactRejectLevel),
                    ParseLevel(teOaeCurve.StimLevel),
                    xmlMeasurementSetup.NoOfAcceptedSweeps,
                    ParseBool(xmlMeasurementSetup.TimeoutEnabled),
                    xmlMeasurementSetup.Timeout,
                    xmlMeasurementSetup.SweepRate,
                    
                    teOaeCurve.StimPar.Click.Duration,
                    !ParseBool(teOaeCurve.LinAquisMode),
                    ParseStimulasType(teOaeCurve.StimPar.StimType),
                    xmlMeasurementSetup.ToneBurstFrequency,
                    ParseTeSeAcceptanceCriteria(xmlMeasurementSetup.AcceptanceCriteria));
        }

        /// <summary>
        /// Any stimulus type other than click or tone burst gives Unknown.
        /// </summary>
        private StimulusType ParseStimulasType(BriteMex.Data.Oae.TeOae200.TTEOAEStimType tstimulasType)
        {
            StimulusType stimType = StimulusType.Unknown;
            switch (tstimulasType)
            {
                case BriteMex.Data.Oae.TeOae200.TTEOAEStimType.oaest_Click:
                    {
                        stimType = StimulusType.Click;
                        break;
                    }
                case BriteMex.Data.Oae.TeOae200.TTEOAEStimType.oaest_ToneBurst:
                    {
                        // Tone burst is reported as PureTone in the model.
                        stimType = StimulusType.PureTone;
                        break;
                    }
            }
            return stimType;
        }
        /// <summary>
        /// Fills five fixed slots by exact frequency match: 1000, 1500, 2000, 3000 and 4000 Hz go
        /// to band1 through band5. Entries with other frequencies are ignored, and a slot with no
        /// matching entry stays null. When two entries share a frequency, the later one wins.
        /// </summary>
        private TeSeAcceptanceCriteria ParseTeSeAcceptanceCriteria(TAcceptanceCriteriaPerBand8 acceptanceCriteriaPerBand8)
        {
            int count = acceptanceCriteriaPerBand8.Count;
            TeAcceptanceCriteriaPerBand band1 = null;
            TeAcceptanceCriteriaPerBand band2 = null;
            TeAcceptanceCriteriaPerBand band3 = null;
            TeAcceptanceCriteriaPerBand band4 = null;
            TeAcceptanceCriteriaPerBand band5 = null;
            for (int i = 0; i < count; i++)
            {
                if (acceptanceCriteriaPerBand8[i].Frequency == 1000)
                {
                    // Each matched band is flagged true. Cross correlation is scaled from
                    // hundredths (85 becomes 0.85) and the S/N ratio from tenths of dB (60 becomes
                    // 6.0).
                    band1 = new TeAcceptanceCriteriaPerBand(true, ParseValue100(acceptanceCriteriaPerBand8[i].MinimumCrossCorrelation), ParseLevel(acceptanceCriteriaPerBand8[i].SnRatio));
                }
                else if (acceptanceCriteriaPerBand8[i].Frequency == 1500)
                {
                    band2 = new TeAcceptanceCriteriaPerBand(true, ParseValue100(acceptanceCriteriaPerBand8[i].MinimumCrossCorrelation), ParseLevel(acceptanceCriteriaPerBand8[i].SnRatio));
                }
                else if (acceptanceCriteriaPerBand8[i].Frequency == 2000)
                {
                    band3 = new TeAcceptanceCriteriaPerBand(true, ParseValue100(acceptanceCriteriaPerBand8[i].MinimumCrossCorrelation), ParseLevel(acceptanceCriteriaPerBand8[i].SnRatio));
                }
                else if (acceptanceCriteriaPerBand8[i].Frequency == 3000)
                {
                    band4 = new TeAcceptanceCriteriaPerBand(true, ParseValue100(acceptanceCriteriaPerBand8[i].MinimumCrossCorrelation), ParseLevel(acceptanceCriteriaPerBand8[i].SnRatio));
                }
                else if (acceptanceCriteriaPerBand8[i].Frequency == 4000)
                {
                    band5 = new TeAcceptanceCriteriaPerBand(true, ParseValue100(acceptanceCriteriaPerBand8[i].MinimumCrossCorrelation), ParseLevel(acceptanceCriteriaPerBand8[i].SnRatio));
                }
            }
            // The trailing argument is always false here.
            return new TeSeAcceptanceCriteria(band1, band2, band3, band4, band5, false);          
        }

        /// <summary>
        /// Scales a value kept in hundredths, so 150 becomes 1.5; the shared sentinel gives NaN
        /// instead of -327.67.
        /// </summary>
        private double ParseValue100(short value100)
        {
            if(value100 == NON_INITIALIZED_TE_OAE_VALUE)
            {
                return double.NaN;
            }
            return value100/100.0;
        }
        
        /// <summary>
        /// Builds a dictionary keyed by band: up to five per-band entries, plus an Overall entry
        /// when overall statistics exist. An empty band list together with a null overall record
        /// gives an empty dictionary.
        /// </summary>
        private TeSeStatistics ParseTeOaeStatics(TEOAECurve teOaeCurve)
        {
            TeBandStatistics8 tebandStatistics8 = teOaeCurve.BandStatistics;
            TeBandStatistic teBandStatistic = teOaeCurve.OverAllStatistics;

            IDictionary<TeSeBand, TeSeBandStatistics> teSeBandStatisticsDict = new Dictionary<TeSeBand, TeSeBandStatistics>();

            // Reads at most the first five entries as the bands. An entry whose band was already
            // seen replaces the earlier one; unknown frequencies all map to Undefined.
            if (tebandStatistics8.Count > 0)
            {
                for (int i = 0; i < Math.Min(5, tebandStatistics8.Count); i++)
                {
                    TeSeBand teSeTSeBand = FromNoahBand(tebandStatistics8[i].Frequency);
                    // The entry's frequency is passed as a double, so the 1500 Hz entry records
                    // 1500.0 while its key is f1_5kHz.
                    TeSeBandStatistics teSeBandStatistic = FromNoahBandStatistics(tebandStatistics8[i], tebandStatistics8[i].Frequency);
                    teSeBandStatisticsDict[teSeTSeBand] = teSeBandStatistic;
                }
            }
            if(teBandStatistic != null)
            {
                TeSeBandStatistics teSeBandStatistics = FromNoahBandStatistics(teBandStatistic, double.NaN);
                // FromNoahBand never returns Overall, so this Add cannot hit an existing key; the
                // overall record gets NaN as its frequency.
                teSeBandStatisticsDict.Add(TeSeBand.Overall, teSeBandStatistics);
            }
            
            TeSeStatistics result = new TeSeStatistics(teSeBandStatisticsDict);

            return result;
        }

        /// <summary>
        /// Inverse of FromNoahBand for the five named bands; Overall and any other band have no
        /// single frequency and give NaN.
        /// </summary>
        internal Double GetBandValue(TeSeBand band)
        {
            switch (band)
            {
                case TeSeBand.f1kHz:
                    return 1000;
                case TeSeBand.f1_5kHz:
                    return 1500;
                case TeSeBand.f2kHz:
                    return 2000;
                case TeSeBand.f3kHz:
                    return 3000;
                case TeSeBand.f4kHz:
                    return 4000;
                case TeSeBand.Overall:
                    return double.NaN;
                default:
                    return double.NaN;
            }
        }

        /// <summary>
        /// Exact match only: 1200, for example, gives Unknown, and several such entries then share
        /// one dictionary key in ParseTeOaeStatics.
        /// </summary>
        private static TeSeBand FromNoahBand(short frequency)
        {
            switch (frequency)
            {
                case 1000:
                    return TeSeBand.f1kHz;
                case 1500:
                    return TeSeBand.f1_5kHz;
                case 2000:
                    return TeSeBand.f2kHz;
                case 3000:
                    return TeSeBand.f3kHz;
                case 4000:
                    return TeSeBand.f4kHz;
                default:
                    return TeSeBand.Unknown;
            }
        }

        /// <summary>
        /// Converts one raw statistics record. Correlation is held in ten-thousandths, so 9500
        /// becomes 0.95. Emission strength and S/N ratio are tenths of dB read through ParseLevel.
        /// The sentinel gives NaN for each of these values.
        /// </summary>
        private TeSeBandStatistics FromNoahBandStatistics(TBandStatistics noahBandStatistics, double teSeBandFrequency)
        {
            double ceValue = double.NaN;
            double seValue = double.NaN;
            double snrValue = double.NaN;
            if (noahBandStatistics.Correlation != NON_INITIALIZED_TE_OAE_VALUE)
            {
                ceValue = (double)noahBandStatistics.Correlation / 10000;
            }
            else
            {
                ceValue = double.NaN;
            }
            seValue = ParseLevel(noahBandStatistics.EmissionStrength);
            snrValue = ParseLevel(noahBandStatistics.SNRatio);

            // Undefined means not tested, NotAccepted means fail, and every other value,
            // including unknown ones, counts as pass.
            AcceptanceCriteriaResult acceptanceCriteriaResult =
                (noahBandStatistics.Accepted == TAcceptanceCriteriaResult.Undefined) ?
                    AcceptanceCriteriaResult.NoAcceptanceCriteria :
                    ((noahBandStatistics.Accepted == TAcceptanceCriteriaResult.NotAccepted) ?
                        AcceptanceCriteriaResult.NotAccepted :
                        AcceptanceCriteriaResult.Accepted);

            // Constructor order here is frequency, emission strength, S/N ratio, correlation, then
            // the acceptance result.
            TeSeBandStatistics teSeBandStatistics = new TeSeBandStatistics(teSeBandFrequency, seValue, snrValue, ceValue, acceptanceCriteriaResult);

            return teSeBandStatistics;
        }

        /// <summary>
        /// Converts the same fields as the overload above but takes the frequency from an existing
        /// statistics object. Here the constructor receives correlation before emission strength
        /// and S/N ratio.
        /// </summary>
        private TeSeBandStatistics FromNoahBandStatistics(TBandStatistics noahBandStatistics, TeSeBandStatistics teSeBandStatistics)
        {
            double ceValue = double.NaN;
            double seValue = double.NaN;
            double snrValue = double.NaN;
            if (noahBandStatistics.Correlation != NON_INITIALIZED_TE_OAE_VALUE)
            {
                ceValue = (double)noahBandStatistics.Correlation / 10000;
            }
            else
            {
                ceValue = double.NaN;
            }
            seValue = ParseLevel(noahBandStatistics.EmissionStrength);
            snrValue = ParseLevel(noahBandStatistics.SNRatio);

            AcceptanceCriteriaResult acceptanceCriteriaResult =
                (noahBandStatistics.Accepted == TAcceptanceCriteriaResult.Undefined) ?
                    AcceptanceCriteriaResult.NoAcceptanceCriteria :
                    ((noahBandStatistics.Accepted == TAcceptanceCriteriaResult.NotAccepted) ?
                        AcceptanceCriteriaResult.NotAccepted :
                        AcceptanceCriteriaResult.Accepted);

            TeSeBandStatistics TeSeoverAllBandStatistics = new TeSeBandStatistics(teSeBandStatistics.Frequency, ceValue, seValue, snrValue, acceptanceCriteriaResult);

            return TeSeoverAllBandStatistics;
        }

        /// <summary>
        /// Any adjustment value not listed here maps to Unknown.
        /// </summary>
        private TeSeStimulusCorrection ParseStimulusCorrection(TStimAdjust stimAdjust)
        {
            // Volume-corrected maps to CavityCorrected and in-situ to InSituTeSe, so the names
            // differ between the file format and the model.
            switch (stimAdjust)
            {
                case TStimAdjust.sa_Coupler:
                    return TeSeStimulusCorrection.CouplerCorrected;
                case TStimAdjust.sa_VolumeCorrected:
                    return TeSeStimulusCorrection.CavityCorrected;
                case TStimAdjust.sa_Insitu:
                    return TeSeStimulusCorrection.InSituTeSe;
                default:
                    return TeSeStimulusCorrection.Unknown;
            }
        }
        #endregion
    }
}
