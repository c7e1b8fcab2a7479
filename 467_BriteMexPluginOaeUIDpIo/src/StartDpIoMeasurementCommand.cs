/*
 * Starts one DP-IO measurement for a chosen button. Execute records the current ear and the curve
 * index as the ongoing measurement, makes sure the data can be edited (asking the user through
 * NewActionDialog when it cannot), then builds a DpIoMeasurementSetup from the general OAE options
 * and the button's configuration, prepares the process properties and hands the setup to the
 * business logic. Usage tracking follows the start. The curve id doubles as the button index, so
 * curve n is measured with the settings of button n.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// Command for starting a DP-IO measurement. 
    /// </summary>
    internal class StartDpIoMeasurementCommand : ICommand
    {
        private IBusinessLogic logic;
        private IProcessProperties processProperties;
        private DpIoMeasurementOptions dpIoMeasurementOptions;
        private OaeMeasurementOptions oaeMeasurementOptions;
        /// <summary>
        /// Index of the curve to measure and also of the button whose configuration supplies the
        /// settings.
        /// </summary>
        private int measureCurveId;
        /// <summary>
        /// Passed unchanged to logic.StartDpIoMeasurement.
        /// </summary>
        private bool doProbeFit;
        private DpIoCommands dpIoCommands;

        /// <summary>
        /// Constructor. Do not call. Is called implicitely by DpIoCommands.ProvideCommand
        /// for command.ID==CommandId.CmdStartDpIoMeasurement.
        /// </summary>
        /// <param name="logic">Business logic</param>
        /// <param name="processProperties">User-Interface process properties object</param>
        /// <param name="measureCurveId">Id of the curve to measure</param>
        /// <param name="dpIoMeasurementOptions">DP-IO measurement options</param>
        /// <param name="oaeMeasurementOptions">Oae measurement options</param>
        /// <param name="doProbeFit">Whether a probe fit is done</param>
        /// <param name="dpIoCommands">UI commands object</param>
        internal StartDpIoMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties, int measureCurveId,
                                             DpIoMeasurementOptions dpIoMeasurementOptions,
                                             OaeMeasurementOptions oaeMeasurementOptions, bool doProbeFit,
                                             DpIoCommands dpIoCommands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.measureCurveId = measureCurveId;
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.doProbeFit = doProbeFit;
            this.dpIoCommands = dpIoCommands;
        }

        /// <summary>
        /// Executes the command. Gets called automatically by the UI command executer.
        /// </summary>
        /// <returns>A command response object. Always true.</returns>
        public CommandResponse Execute()
        {
            // The ear is fixed here before anything else, because every later step reads
            // SelectedEarForOngoingMeasurement rather than SelectedEar.
            processProperties.SelectedEarForOngoingMeasurement = processProperties.SelectedEar;
            processProperties.SelectedCurveIdForOngoingMeasurement = measureCurveId;

            // A first attempt with false as the third argument; when it fails, the user is asked,
            // and only an explicit true from the dialog leads to a second call with true.
            if (!logic.OpenForEdit(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, false))
            {
                NewActionDialog newActionDialog =
                    new NewActionDialog(processProperties.SelectedEarForOngoingMeasurement);

                bool? response = newActionDialog.JalvetroShowDialogNonTopMost(Diagnostics.ExceptionHandler.Owner);
                
                // A null result counts the same as false: the command then ends without starting a
                // measurement, yet the response is still true.
                if (response.HasValue == true && response.Value == true)
                {
                    logic.OpenForEdit(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, true);
                }
                else
                    return new CommandResponse(true);
            }

            // The setup is built before SetNormArea because that call needs its TestFrequency.
            DpIoMeasurementSetup dpIoMeasurementSetup = GetMeasurementSetup(measureCurveId);
            processProperties.SetSelectedCurveAndPoint(new PointId(measureCurveId, -1, processProperties.SelectedEarForOngoingMeasurement), true);
            processProperties.PrepareForStartMeasurement(processProperties.SelectedEarForOngoingMeasurement, measureCurveId, false);
            processProperties.SetNormArea(processProperties.SelectedEarForOngoingMeasurement, dpIoMeasurementSetup.TestFrequency, -1d);

            // Starts the measurement only after the curve is selected, prepared and its norm area
            // set.
            logic.StartDpIoMeasurement(dpIoMeasurementSetup, doProbeFit);

            // Tracking runs after the start, and any exception in it is swallowed, so a failure
            // here cannot affect the started measurement or the response.
            try
            {
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeStartMeasurement.{0}", OaeDataType.DPIOOAE));
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeDPIoMeasurementL1L2StepDiffers.{0}", !(dpIoMeasurementSetup.L1Step == dpIoMeasurementSetup.L2Step)));
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeDPIoMeasurementL1Step.{0}", dpIoMeasurementSetup.L1Step));
                // Reports the smaller of the two ranges divided by their steps, truncated: L1 from
                // 40 to 70 with step 5 gives 6, L2 from 30 to 60 with step 10 gives 3, so 3 is
                // reported.
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeDPIoMeasurementNumberOfPoints.{0}", Math.Truncate(Math.Min((dpIoMeasurementSetup.L1Maximum - dpIoMeasurementSetup.L1Minimum) / dpIoMeasurementSetup.L1Step, (dpIoMeasurementSetup.L2Maximum - dpIoMeasurementSetup.L2Minimum) / dpIoMeasurementSetup.L2Step))));

            }
            catch { }

            return new CommandResponse(true);
        }

        /// <summary>
        /// Creates a measurement setup object with the measurement parameters to use.
        /// </summary>
        /// <param name="measureCurveId">Id of the curve to measure</param>
        /// <returns>DP-IO Measurement setup instance</returns>
        private DpIoMeasurementSetup GetMeasurementSetup(int measureCurveId)
        {
            // A fresh setup on each call; any field whose source is null keeps the setup's
            // default.
            DpIoMeasurementSetup mset = new DpIoMeasurementSetup();

            IDpIoButtonConfig buttonConfig = dpIoMeasurementOptions.DpIoButtonCollection.GetButtonConfig(measureCurveId);
            // General options come from the remote configuration object at index 0; when that is
            // null, the block, sweep, retry and correction settings are left unset.
            IOaeMeasurementOptions measurementOptions = (IOaeMeasurementOptions)oaeMeasurementOptions.GetRemoteObject(ConfigurationId.GeneralMeasuremenOptions, 0);
            if (measurementOptions != null)
            {
                mset.F2F1Ratio = measurementOptions.F2F1Ratio;
                mset.Blocks = measurementOptions.Blocks;
                mset.SweepsPerBlock = measurementOptions.SweepsPerBlock;
                mset.Sweeps = measurementOptions.Sweeps;
                mset.Retry = measurementOptions.Retry;
                mset.StimulusCorrection = measurementOptions.StimulusCorrection;
                mset.MaxLevelCorrection = measurementOptions.MaxLevelCorrection;
                mset.NoiseRejectLevel = measurementOptions.NoiseRejectLevel;
                mset.ResponseDpIndex = 0;
            }
            // If there is no button config, the level, frequency and criteria fields keep their
            // defaults, and Execute then uses that default TestFrequency for the norm area.
            if (buttonConfig != null)
            {
                mset.TestFrequency = buttonConfig.Frequency;
                mset.L1Minimum = buttonConfig.L1Minimum;
                mset.L1Maximum = buttonConfig.L1Maximum;
                mset.L1Step = buttonConfig.L1Step;
                mset.L2Minimum = buttonConfig.L2Minimum;
                mset.L2Maximum = buttonConfig.L2Maximum;
                mset.L2Step = buttonConfig.L2Step;
                mset.SweepDirection = buttonConfig.SweepDirection;
               // Each acceptance criterion that is not evaluated is written as -99 instead of its
               // configured value; for example, with SNRatioEvaluation off, SNRatio becomes -99
               // whatever SNRatio is stored.
               if (buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation)
                {
                    mset.AbsoluteDpAmplitude = buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitude;
                }
                else
                {
                    mset.AbsoluteDpAmplitude = -99;
                }
                if (buttonConfig.AcceptanceCriteriaPoint.SNRatioEvaluation)
                {
                    mset.SNRatio = buttonConfig.AcceptanceCriteriaPoint.SNRatio;
                }
                else
                {
                    mset.SNRatio = -99;
                }
                if (buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation)
                {
                    mset.SNRatioStdDev = buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDev;
                }
                else
                {
                    mset.SNRatioStdDev = -99;
                }
                // Auto-stop needs both StopWhenPointAccepted and at least one evaluated criterion;
                // with StopWhenPointAccepted set but all three evaluations off, it stays false.
                if (buttonConfig.AcceptanceCriteriaPoint.StopWhenPointAccepted && (buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation || buttonConfig.AcceptanceCriteriaPoint.SNRatioEvaluation || buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation))
                {
                    mset.ResponseAutoStop = true;
                }
                else
                {
                    mset.ResponseAutoStop = false;
                }
                mset.Title = buttonConfig.Title;
            }

            return mset;    
        }
    }
}
