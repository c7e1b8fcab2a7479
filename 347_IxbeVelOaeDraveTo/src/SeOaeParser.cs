/*
 * Turns a deserialized SOAE session and an optional probe-fit session into a TeSe aggregate. The
 * caller passes both sessions to the constructor and then calls ParseTeSe. ParseTeSe walks the
 * SOAE curves in order and pairs each with the probe-fit entry at the same position. It adds one
 * TeSeTest per valid curve to a shared list, which Tests also exposes. Helper methods map raw
 * setup fields and enums into model types.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Oae.AlleZa;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Data.Oae.ProbeFit200_2XML;
using BriteMex.Data.Oae.SOae200_1;
using BriteMex.Data.Oae.SOae200_1XML;
using BriteMex.Data.Oae.TeSeCommon200_1XML;
using IxbeVel.Oae.TeSeDataParser;
using SOaeSession = BriteMex.Data.Oae.SOae200_1XML.SOaeSession;

namespace IxbeVel.Oae.DraveTo
{
    public class SeOaeParser<T> : TeSeParser<T> where T : AggregateId
    {
        /// <summary>
        /// ParseTeSe fills this list and never clears it, so calling ParseTeSe twice on one
        /// instance adds each valid curve a second time.
        /// </summary>
        private List<TeSeTest> _internalTestList;
        ProbeFitSession _probeFitSession;
        SOaeSession _soaeSession;
        ProbeFitParser _probeFitParser = new ProbeFitParser();

        public List<TeSeTest> Tests
        {
            get { return _internalTestList; }
        }

        public bool IsOpen => true;

        public SeOaeParser(SOaeSession soaeSession, ProbeFitSession probeFitSession)
        {
            _internalTestList = new List<TeSeTest>();
            _probeFitSession = probeFitSession;
            _soaeSession = soaeSession;
        }

        public TeSe<T> ParseTeSe()
        {
            // Curve i is paired with ProbeFit6[i], so the two lists are expected to share the same
            // order. When there is no probe-fit session, the null-conditional passes null for
            // every curve.
            for (int i = 0; i < _soaeSession.SOae6.Count; i++)
            {
                ParseCurve(_soaeSession.SOae6[i], _probeFitSession?.ProbeFit6[i], i);
            }
            // The aggregate gets the default value of T as its id and the current local time.
            return new TeSe<T>(_internalTestList, default(T), DateTime.Now, true);
        }

        private void ParseCurve(SOae soaeCurve, ProbeFit probeFit, int index)
        {
            // Invalid curves are skipped, but the loop index is still used as the test number, so
            // numbers can have gaps: if only curves 0 and 2 are valid, the tests are numbered 0
            // and 2.
            if (soaeCurve.IsValid())
            {

                // Both sample buffers go through the same buffer helper, and signal and noise go
                // through the same spectrum helper; the accepted and rejected counts are cast to
                // int.
                var test = new TeSeTest(index, soaeCurve.CurveComment, ParseMeasurementSetup(soaeCurve.SOaeMeasurementSetup),
                    _probeFitParser.ParseMeatalResponse(probeFit), soaeCurve.Timestamp.DateAndTime,
                    soaeCurve.SamplePeriod, ParseBuffer(soaeCurve.SampleA1024), ParseBuffer(soaeCurve.SampleB1024), soaeCurve.FrequencyResolution,
                    ParseSpectrum(soaeCurve.Signal),
                    ParseSpectrum(soaeCurve.Noise), ParseResult(soaeCurve.TeSOaeResult), soaeCurve.Time,
                    (int) soaeCurve.AccMeas, (int) soaeCurve.RejMeas, null);
                _internalTestList.Add(test);
            }
        }

        private MeasurementSetup ParseMeasurementSetup(SOaeMeasurementSetup measSetup)
        {
            return new SeMeasurementSetup(measSetup.MeasurementTitle, measSetup.DeviceSerialNo,
                ParseStimulusCorrection(measSetup.StimulusCorrection), ParseLevel(measSetup.MaxLevelCorrection), measSetup.CalibrationDate,
                ParseLevel(measSetup.ArtifactRejectLevel), measSetup.StimulusLevel, (int) measSetup.NoOfAcceptedSweeps,
                ParseBool(measSetup.TimeoutEnabled), (int) measSetup.Timeout, measSetup.SweepRate,
                measSetup.StimulusDuration, ParseSpontaneousMeasurementMode(measSetup.MeasurementMode));
        }

        private TeSeStimulusCorrection ParseStimulusCorrection(TStimulusCorrection stimulusCorrection)
        {
            // Each value maps by name except InSitu, which becomes InSituTeSe; any other value
            // falls through to Unknown.
            switch (stimulusCorrection)
            {
                case TStimulusCorrection.CouplerCorrected:
                    return TeSeStimulusCorrection.CouplerCorrected;
                case TStimulusCorrection.CavityCorrected:
                    return TeSeStimulusCorrection.CavityCorrected;
                case TStimulusCorrection.InSitu:
                    return TeSeStimulusCorrection.InSituTeSe;
                default:
                    return TeSeStimulusCorrection.Unknown;
            }
        }

        /// <summary>
        /// The explicit Unknown case and the default give the same result. Any mode other than
        /// Async or Sync becomes Unknown.
        /// </summary>
        private SpontaneousMeasurementMode ParseSpontaneousMeasurementMode(TSpontaneousMeasurementMode spontaneousMode)
        {
            switch (spontaneousMode)
            {
                case TSpontaneousMeasurementMode.Async:
                    return SpontaneousMeasurementMode.Async;
                case TSpontaneousMeasurementMode.Sync:
                    return SpontaneousMeasurementMode.Sync;
                case TSpontaneousMeasurementMode.Unknown:
                    return SpontaneousMeasurementMode.Unknown;
                default:
                    return SpontaneousMeasurementMode.Unknown;
            }
        }
    }
}
