/*
 * Starts a single TEOAE measurement for one button, whose index doubles as the curve id. Execute
 * pins the selected ear and curve as those of the ongoing measurement and makes sure that ear's
 * data is open for editing, asking the user when the first try fails. It then builds a
 * TeMeasurementSetup from the button's configuration and the general OAE options, selects the
 * curve, prepares the process properties and hands the setup to the business logic. Usage tracking
 * runs last and its failures are swallowed. The command reports success both when the measurement
 * starts and when the user declines the dialog.
 */
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    class StartTeMeasurementCommand : BriteMex.Plugin.Oae.UI.ICommand
    {
        private readonly Logic.BusinessLogic.IBusinessLogic logic;
        private readonly ITeSeProcessProperties processProperties;
        private readonly TeMeasurementOptions teMeasurementOptions;
        private readonly OaeMeasurementOptions oaeMeasurementOptions;
        /// <summary>
        /// Used both as the curve id for selection and as the index into TeButtonCollection.
        /// </summary>
        private readonly int measureCurveId;
        private readonly bool doProbeFit;
        private readonly TeCommands teCommands;

        #region Constructor
        internal StartTeMeasurementCommand(Logic.BusinessLogic.IBusinessLogic logic, ITeSeProcessProperties processProperties, int measureCurveId, TeMeasurementOptions teMeasurementOptions, OaeMeasurementOptions oaeMeasurementOptions, bool doProbeFit, TeCommands teCommands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.measureCurveId = measureCurveId;
            this.teMeasurementOptions = teMeasurementOptions;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.doProbeFit = doProbeFit;
            this.teCommands = teCommands;
        }
        #endregion

        #region Public methods
        public BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse Execute()
        {
            // Every later step reads the ear and curve from these ongoing-measurement properties,
            // so they are fixed here first.
            processProperties.SelectedEarForOngoingMeasurement = processProperties.SelectedEar;
            processProperties.SelectedCurveIdForOngoingMeasurement = measureCurveId;

            TeMeasurementSetup teMeasurementSetup;

            // The first attempt passes false; only if it fails is the dialog shown, and a
            // confirmed dialog repeats the call with true.
            if (!logic.OpenForEdit(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, false))
            {
                bool? dialogResult = new NewActionDialog(processProperties.SelectedEarForOngoingMeasurement).JalvetroShowDialogNonTopMost(ExceptionHandler.Owner);

                // A null result is handled like false.
                if (dialogResult != null && (bool) dialogResult)
                {
                    logic.OpenForEdit(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, true);
                }
                else
                {
                    // Declining ends the command without touching the selection or starting
                    // anything, yet the response is still success.
                    return new BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse(true);
                }
            }

            teMeasurementSetup = GetMeasurementSetup(measureCurveId);

            // The curve is selected and the process properties prepared before the business logic
            // starts measuring.
            processProperties.SetSelectedCurveAndPoint(new PointId(measureCurveId, -1,
                processProperties.SelectedEarForOngoingMeasurement), true);

            processProperties.PrepareForStartMeasurement(processProperties.SelectedEarForOngoingMeasurement,
                measureCurveId, false);
            logic.StartTeMeasurement(teMeasurementSetup, doProbeFit);
            // Tracking errors are caught and dropped, so the response stays success once the
            // measurement has been started.
            try
            {
                TrackingAnalyst.Instance.TrackFeature(string.Format("OaeStartMeasurement.{0}", OaeDataType.TEOAE));
            }
            catch { }
            return new BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse(true);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Starts from a default TeMeasurementSetup. The general options supply artifact rejection,
        /// stimulus and maximum-level corrections and refresh rate, and the button configuration
        /// supplies the rest. Whichever source is null leaves its fields at the setup's defaults.
        /// </summary>
        private TeMeasurementSetup GetMeasurementSetup(int measureCurveId)
        {
            var teMeasurementSetup = new TeMeasurementSetup();

            ITeButtonConfig buttonConfig = teMeasurementOptions.TeButtonCollection.GetButtonConfig(measureCurveId);
            // Reads the general measurement options stored under GeneralMeasuremenOptions at index
            // 0; the result is checked for null before any use below.
            var oaeMeasurementOptionConfig = (IOaeMeasurementOptions)oaeMeasurementOptions.GetRemoteObject(ConfigurationId.GeneralMeasuremenOptions, 0);

            if (oaeMeasurementOptionConfig != null)
            {
                teMeasurementSetup.ArtifactRejectLevel = oaeMeasurementOptionConfig.ArtifactRejectLevel;
                teMeasurementSetup.StimulusCorrection = oaeMeasurementOptionConfig.TeSeStimulusCorrection;
                teMeasurementSetup.MaxLevelCorrection = oaeMeasurementOptionConfig.TeSeMaxLevelCorrection;
                teMeasurementSetup.MeasurementRefreshRate = oaeMeasurementOptionConfig.MeasurementRefreshRate;
            }

            if (buttonConfig != null)
            {
                // The nonlinear stimulus is used for contralateral mode at any level, but for
                // plain nonlinear mode only from level 65 upward. For example, nonlinear at 60
                // gives a linear stimulus.
                // (Automatic: nonlinear from 65 upward, NonLinear: at any level.)
                if ((buttonConfig.MeasurementMode == MeasurementMode.Automatic && buttonConfig.Level >= 65) || buttonConfig.MeasurementMode == MeasurementMode.NonLinear)
                {
                    teMeasurementSetup.NonLinearStimulus = true;
                }
                else
                {
                    teMeasurementSetup.NonLinearStimulus = false;
                }
                // Clicks get frequency 0; tone stimuli take PureToneFrequency from the button.
                teMeasurementSetup.Frequency = buttonConfig.StimulusType == StimulusType.Click ? 0 : buttonConfig.PureToneFrequency;
                // For clicks the duration comes from the general options; when those are not
                // available the default duration of the setup is kept.
                if (buttonConfig.StimulusType != StimulusType.Click || oaeMeasurementOptionConfig != null)
                {
                    teMeasurementSetup.StimulusDuration = buttonConfig.StimulusType == StimulusType.Click ? oaeMeasurementOptionConfig.ClickDuration : buttonConfig.PureToneDuration;
                }
                teMeasurementSetup.StimulusType = buttonConfig.StimulusType;
                teMeasurementSetup.Timeout = buttonConfig.Timeout;
                teMeasurementSetup.TimeoutEnabled = buttonConfig.TimeoutEnabled;
                teMeasurementSetup.StimulusLevel = buttonConfig.Level;
                // The button's SampleRate is stored in the setup's SweepRate.
                teMeasurementSetup.SweepRate = buttonConfig.SampleRate;
                teMeasurementSetup.Title = buttonConfig.Title;

                // Each of the five bands is copied field by field through
                // SetAcceptanceCriteriaOneBand.
                SetAcceptanceCriteriaOneBand(teMeasurementSetup.AcceptanceCriteria.Band1000,
                    buttonConfig.AcceptanceCriteria.Band1000);
                SetAcceptanceCriteriaOneBand(teMeasurementSetup.AcceptanceCriteria.Band1500,
                    buttonConfig.AcceptanceCriteria.Band1500);
                SetAcceptanceCriteriaOneBand(teMeasurementSetup.AcceptanceCriteria.Band2000,
                    buttonConfig.AcceptanceCriteria.Band2000);
                SetAcceptanceCriteriaOneBand(teMeasurementSetup.AcceptanceCriteria.Band3000,
                    buttonConfig.AcceptanceCriteria.Band3000);
                SetAcceptanceCriteriaOneBand(teMeasurementSetup.AcceptanceCriteria.Band4000,
                    buttonConfig.AcceptanceCriteria.Band4000);
                teMeasurementSetup.AcceptanceCriteria.StopWhenAccepted = buttonConfig.AcceptanceCriteria.StopWhenAccepted;
                // Integer division rounds the sweep count down to a multiple of 8: 100 becomes 8 *
                // 12 = 96, and any value from 0 to 7 becomes 0.
                teMeasurementSetup.NoOfAcceptedSweeps = 8 * (buttonConfig.AcceptedSweeps / 8);
            }

            return teMeasurementSetup;
        }

        #endregion
        #region Private helper methods
        /// <summary>
        /// Copies the minimum cross-correlation, selected flag and signal-to-noise ratio from the
        /// configuration type into the same-named per-band type of the setup.
        /// </summary>
        private void SetAcceptanceCriteriaOneBand(Common.Types.TeAcceptanceCriteriaPerBand destination,
            Common.OaeConfiguration.TeAcceptanceCriteriaPerBand source)
        {
            destination.MinimumCrossCorrelation = source.MinimumCrossCorrelation;
            destination.Selected = source.Selected;
            destination.SNRatio = source.SNRatio;
        }

        #endregion
    }

}
