/*
 * Converts a set of plug-in TE OAE measurement curves, plus optional probe-fit data, into the
 * reporting model's TeSe aggregate. The shared TeSeParserBase walks the curves and builds each
 * test. It calls back into ParseMeasurementSetup here for the part that belongs to this
 * measurement type. That method then maps the plug-in's stimulus correction, stimulus type and
 * per-band acceptance criteria into the model's own enums and records.
 */
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    using TeMeasurementSetup = IxbeVel.Oae.TeSeModel.Interface.TeMeasurementSetup;
    using TeSeStimulusCorrection = IxbeVel.Oae.TeSeModel.Interface.TeSeStimulusCorrection;
    using StimulusType = IxbeVel.Oae.TeSeModel.Interface.StimulusType;
    using TeSeAcceptanceCriteria = IxbeVel.Oae.TeSeModel.Interface.TeSeAcceptanceCriteria;
    using TeAcceptanceCriteriaPerBand = IxbeVel.Oae.TeSeModel.Interface.TeAcceptanceCriteriaPerBand;
    
    public class TeOaeParser<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// Hands the whole conversion to the shared base parser, passing ParseMeasurementSetup as
        /// the setup callback that the base invokes once for each non-null curve.
        /// </summary>
        public static TeSe<TModelId> ParseTeOae(CurveContainer<TeSeOaeData> measurementContent, MeatalResponseData probefitContent)
        {
            return TeSeParserBase<TModelId>.ParseTeSe(measurementContent, probefitContent, ParseMeasurementSetup);
        }

        /// <summary>
        /// Takes the common setup base type because the shared parser is not tied to one
        /// measurement kind. Only a plug-in TeMeasurementSetup is converted, field by field in
        /// constructor order, with enums and acceptance criteria translated by the helpers below.
        /// </summary>
        private static TeSeMeasurementSetup ParseMeasurementSetup(TeSeMeasurementSetupCommon measurementSetup)
        {
            if (measurementSetup is BriteMex.Plugin.Oae.Common.Types.TeMeasurementSetup oaeMeasurementSetup)
            {
                return new TeMeasurementSetup(
                    oaeMeasurementSetup.Title,
                    oaeMeasurementSetup.DeviceSerialNo,
                    ParseStimulusCorrection(oaeMeasurementSetup.StimulusCorrection),
                    oaeMeasurementSetup.MaxLevelCorrection,
                    oaeMeasurementSetup.CalibrationDate,
                    oaeMeasurementSetup.ArtifactRejectLevel,
                    oaeMeasurementSetup.StimulusLevel,
                    oaeMeasurementSetup.NoOfAcceptedSweeps,
                    oaeMeasurementSetup.TimeoutEnabled,
                    oaeMeasurementSetup.Timeout,
                    oaeMeasurementSetup.SweepRate,
                    oaeMeasurementSetup.StimulusDuration,
                    oaeMeasurementSetup.NonLinearStimulus,
                    ParseStimulusType(oaeMeasurementSetup.StimulusType),
                    oaeMeasurementSetup.Frequency,
                    ParseAcceptanceCriteria(oaeMeasurementSetup.AcceptanceCriteria)
                );
            }

            // A null setup, or a setup of any other subtype, fails the type pattern and yields
            // null, so the resulting test carries no measurement setup instead of raising an
            // error.
            return null;
        }

        private static TeSeStimulusCorrection ParseStimulusCorrection(BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection teSeStimulusCorrection)
        {
            // Maps member by member rather than by cast, so the two enums need not share numeric
            // values.
            switch (teSeStimulusCorrection)
            {
                case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.Calculated:
                    return TeSeStimulusCorrection.Calculated;
                case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.Calibration:
                    return TeSeStimulusCorrection.Calibration;
                case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.Etymotic:
                    return TeSeStimulusCorrection.Etymotic;
                // An explicit None and any value not listed above both become None; for example, a
                // plug-in member missing from this switch is reported as no correction.
                case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.None:
                default:
                    return TeSeStimulusCorrection.None;
            }
        }

        private static StimulusType ParseStimulusType(BriteMex.Plugin.Oae.Common.Types.StimulusType stimulusType)
        {
            switch (stimulusType)
            {
                case BriteMex.Plugin.Oae.Common.Types.StimulusType.LinearSwept:
                    return StimulusType.LinearSwept;
                case BriteMex.Plugin.Oae.Common.Types.StimulusType.Tonal:
                    return StimulusType.Tonal;
                // ClickWave is also the fallback, so any unlisted stimulus type is reported as
                // ClickWave.
                case BriteMex.Plugin.Oae.Common.Types.StimulusType.ClickWave:
                default:
                    return StimulusType.ClickWave;
            }
        }

        /// <summary>
        /// Builds the model criteria from the five fixed bands, Band1000 through Band4000, in that
        /// constructor order, plus the stop-when-accepted flag copied unchanged.
        /// </summary>
        private static TeSeAcceptanceCriteria ParseAcceptanceCriteria(BriteMex.Plugin.Oae.Common.Types.TeSeAcceptanceCriteria teSeAcceptanceCriteria)
        {
            return new TeSeAcceptanceCriteria(
                ParseTeAcceptanceCriteriaPerBand(teSeAcceptanceCriteria.Band1000),
                ParseTeAcceptanceCriteriaPerBand(teSeAcceptanceCriteria.Band1500),
                ParseTeAcceptanceCriteriaPerBand(teSeAcceptanceCriteria.Band2000),
                ParseTeAcceptanceCriteriaPerBand(teSeAcceptanceCriteria.Band3000),
                ParseTeAcceptanceCriteriaPerBand(teSeAcceptanceCriteria.Band4000),
                teSeAcceptanceCriteria.StopWhenAccepted
            );
        }

        /// <summary>
        /// Copies the selection flag, the minimum cross-correlation and the signal-to-noise ratio
        /// unchanged; no range check or unit conversion happens here.
        /// </summary>
        private static TeAcceptanceCriteriaPerBand ParseTeAcceptanceCriteriaPerBand(BriteMex.Plugin.Oae.Common.Types.TeAcceptanceCriteriaPerBand band)
        {
            return new TeAcceptanceCriteriaPerBand(
                band.Selected,
                band.MinimumCrossCorrelation,
                band.SNRatio
            );
        }
    }
}
