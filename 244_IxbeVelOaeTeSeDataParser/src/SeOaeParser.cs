/*
 * Turns a deserialized spontaneous OAE session, optionally paired with a probe-fit session, into
 * the TeSe model. The constructor stores both sessions. ParseTeSe walks the SOAE curves in order
 * and pairs each with the probe-fit entry at the same position. ParseCurve converts each valid
 * curve into a TeSeTest, using the shared conversions in TeSeParser and the ProbeFitParser.
 * Accepted tests collect in one list, which is passed to the result and also exposed by Tests.
 */
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.AlleZa;
using IxbeVel.Oae.TeSeModel.Interface;
using System;
using System.Collections.Generic;
using XmlClasses = BriteMex.Data.Oae.ProbeFit200_2XML;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Data.Oae.SOae200_1XML;

namespace IxbeVel.Oae.TeSeDataParser
{
    public class SeOaeParser<T> : TeSeParser<T> where T : AggregateId
    {

        #region Private/Public members
        /// <summary>
        /// One ProbeFitParser instance serves every curve this object parses.
        /// </summary>
        private ProbeFitParser _probeFitParser = new ProbeFitParser();

        /// <summary>
        /// Created once in the constructor and never cleared, so each ParseTeSe call appends to
        /// what earlier calls added.
        /// </summary>
        private List<TeSeTest> _internalTestList;

        private XmlClasses.ProbeFitSession _probeFitSession;
        private BriteMex.Data.Oae.SOae200_1XML.SOaeSession _soaeSession;
        /// <summary>
        /// List of internal OAE tests
        /// </summary>
        public List<TeSeTest> Tests
        {
            get
            {
                return _internalTestList;
            }
        }

        /// <summary>
        /// Returns true unconditionally; nothing in this class changes it.
        /// </summary>
        public bool IsOpen
        {
            get { return true; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the SOAE parser.
        /// </summary>
        /// <param name="soaeSession">
        ///     SOAE session data
        /// </param>
        /// <param name="probeFitSession">
        ///     ProbeFit session data
        /// </param>
        public SeOaeParser(SOaeSession soaeSession, XmlClasses.ProbeFitSession probeFitSession)
        {

            _internalTestList = new List<TeSeTest>();
            _probeFitSession = probeFitSession;
            _soaeSession = soaeSession;
        }
        #endregion
        /// <summary>
        /// Makes one ParseCurve call per SOAE curve, then wraps the collected tests with a default
        /// aggregate id, the current local time and a true flag. With a null probe-fit session
        /// every test gets ParseMeatalResponse(null). Otherwise curve i takes ProbeFit6[i], so the
        /// probe-fit list needs at least as many entries as there are curves.
        /// </summary>
        public TeSe<T> ParseTeSe()
        {
            for (int curveIndex = 0; curveIndex < _soaeSession.SOae6.Count; ++curveIndex)
            {
                ParseCurve(_soaeSession.SOae6[curveIndex], (_probeFitSession != null) ? _probeFitSession.ProbeFit6[curveIndex] : null, curveIndex);
            }
            return new TeSe<T>(_internalTestList, default(T), DateTime.Now, true);
        }

        private void ParseCurve(SOae curve, XmlClasses.ProbeFit probeFit, int index)
        {
            #region SOAE parsing
            // Invalid curves are dropped but still use up their index, so test indexes can have
            // gaps: with curves 0 and 2 valid and curve 1 invalid, the tests carry indexes 0 and
            // 2.
            if (curve.IsValid())
            {
                // The last argument is null because SOAE curves carry no per-band statistics,
                // unlike the TEOAE path.
                TeSeTest test = new TeSeTest(index,
                    curve.CurveComment,
                    ParseMeasurementSetup(curve.SOaeMeasurementSetup),
                    _probeFitParser.ParseMeatalResponse(probeFit),
                    curve.Timestamp.DateAndTime,
                    curve.SamplePeriod,
                    ParseBuffer(curve.SampleA1024),
                    ParseBuffer(curve.SampleB1024),
                    curve.FrequencyResolution,
                    ParseSpectrum(curve.Signal),
                    ParseSpectrum(curve.Noise),
                    ParseResult(curve.TeSOaeResult),
                    curve.Time,
                    curve.AccMeas,
                    curve.RejMeas,
                    null);
                _internalTestList.Add(test);
            }
            #endregion
        }

        /// <summary>
        /// Copies the setup fields, converting enums through the helpers below and the tenth-of-dB
        /// level fields through ParseLevel; StimulusLevel is passed through unscaled. A
        /// TimeoutEnabled of Undefined becomes false.
        /// </summary>
        private MeasurementSetup ParseMeasurementSetup(SOaeMeasurementSetup measSetup)
        {
            return new SeMeasurementSetup(measSetup.MeasurementTitle,
                                    measSetup.DeviceSerialNo,
                                    ParseStimulusCorrection(measSetup.StimulusCorrection),
                                    ParseLevel(measSetup.MaxLevelCorrection),
                                    measSetup.CalibrationDate,
                                    ParseLevel(measSetup.ArtifactRejectLevel),
                                    measSetup.StimulusLevel,
                                    measSetup.NoOfAcceptedSweeps,
                                    ParseBool(measSetup.TimeoutEnabled),
                                    measSetup.Timeout,
                                    measSetup.SweepRate,
                                    measSetup.StimulusDuration,
                                    ParseSpontaneousMeasurementMode(measSetup.MeasurementMode));
        }

        /// <summary>
        /// NoAdjustment, RevEar and CalEar map to their model counterparts; any other value gives
        /// Undefined.
        /// </summary>
        private TeSeStimulusCorrection ParseStimulusCorrection(BriteMex.Data.Oae.SOae200_1.TStimulusCorrection stimulusCorrection)
        {
            if (stimulusCorrection == BriteMex.Data.Oae.SOae200_1.TStimulusCorrection.NoAdjustment)
                return TeSeStimulusCorrection.None;
            else if (stimulusCorrection == BriteMex.Data.Oae.SOae200_1.TStimulusCorrection.RevEar)
                return TeSeStimulusCorrection.ReversedProbe;
            else if (stimulusCorrection == BriteMex.Data.Oae.SOae200_1.TStimulusCorrection.CalEar)
                return TeSeStimulusCorrection.Calibrated;
            else
                return TeSeStimulusCorrection.Undefined;
        }
        /// <summary>
        /// SOAE and SOAErms have direct counterparts; every other mode, including unexpected
        /// values, falls back to Transient.
        /// </summary>
        private SpontaneousMeasurementMode ParseSpontaneousMeasurementMode(BriteMex.Data.Oae.SOae200_1.TSpontaneousMeasurementMode spontaneousMode)
        {
            if (spontaneousMode == BriteMex.Data.Oae.SOae200_1.TSpontaneousMeasurementMode.SOAE)
                return SpontaneousMeasurementMode.SpontaneousOaeMode;
            else if (spontaneousMode == BriteMex.Data.Oae.SOae200_1.TSpontaneousMeasurementMode.SOAErms)
                return SpontaneousMeasurementMode.SpontaneousOaeRMode;
            else
                return SpontaneousMeasurementMode.Transient;

        }

    }
}
