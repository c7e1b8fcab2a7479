/*
 * Builds DP-OAE commands from command descriptors and runs the ones that start measurements.
 * DpOaeCommands.ProvideCommand turns each CommandId into a new command object, passes on the
 * shared logic, process properties and option objects, and hands unknown ids to the base class.
 * StartDpOaeMeasurementCommand records the ear and curve of the ongoing measurement and makes sure
 * the data is open for editing. It then builds a DpGramMeasurementSetup from the hardware options
 * and the chosen button configuration and starts the measurement.
 * StartDpOaeSequenceMeasurementCommand marks a sequence as running and sends one start back
 * through DpOaeCommands, so it reuses the single-measurement path.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.GuiTools.WpfControls;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;



namespace BriteMex.Plugin.Oae.UI.DpOae
{
    public class DpOaeCommands : DpCommands
    {
        /// <summary>
        /// DP-OAE specific options that the base class does not hold; they are passed to the
        /// measurement, sequence and settings-copy commands.
        /// </summary>
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;

        public DpOaeCommands(IBusinessLogic logic, IProcessProperties processProperties, DpOaeMeasurementOptions dpOaeMeasurementOptions, 
                OaeMeasurementOptions oaeMeasurementOptions) : base(logic, processProperties, oaeMeasurementOptions)
        {
            this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;
        }

        protected override ICommand ProvideCommand(CommandDescriptor command)
        {
            // Each call builds a new command object, so no command state carries over from one
            // execution to the next.
            switch (command.CommandID)
            {
               case CommandId.StartDpOaeMeasurement:
                    return new StartDpOaeMeasurementCommand(logic, processProperties, SafeCast<int>(command.Argument), 
                        dpOaeMeasurementOptions, oaeMeasurementOptions, SafeCast<bool>(command.Argument2), this);
                case CommandId.StartDpOaeSequenceMeasurement:
                    return new StartDpOaeSequenceMeasurementCommand(logic, processProperties, dpOaeMeasurementOptions, this);
                // The four save and copy ids share one command type. The first flag is true for
                // the ids ending in ToClipboard, and the second is true for the table ids; for
                // example, CopyTableToExcelToClipboard gives (true, true).
                case CommandId.SaveChartAsPicture:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, false);
                case CommandId.SaveTableAsExcel:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, true);
                case CommandId.CopyChartAsPictureToClipboard:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, false);
                case CommandId.CopyTableToExcelToClipboard:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, true);
                case CommandId.CopyEditSettingsTo:
                    // The argument is cast as a Tuple<int, int[]> and passed on together with the
                    // DP-OAE options.
                    return new CopyDpOaeSettingsToCommand(dpOaeMeasurementOptions, SafeCast<Tuple<int,int[]>>(command.Argument));
                default:
                    // Ids not listed here are resolved by the base command factory.
                    return base.ProvideCommand(command);
            }
        }
    }

    /// <summary>
    /// Starts one DP-gram measurement for the button index measureCurveId, with an optional probe
    /// fit.
    /// </summary>
    class StartDpOaeMeasurementCommand : ICommand
    {
        private IBusinessLogic logic;
        private IProcessProperties processProperties;
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;
        private OaeMeasurementOptions oaeMeasurementOptions;
        private int measureCurveId;
        private bool doProbeFit;
        private DpOaeCommands dpOaeCommands;

        internal StartDpOaeMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties, int measureCurveId, 
            DpOaeMeasurementOptions dpOaeMeasurementOptions, OaeMeasurementOptions oaeMeasurementOptions, bool doProbeFit, 
            DpOaeCommands dpOaeCommands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.measureCurveId = measureCurveId;
            this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.doProbeFit = doProbeFit;
            this.dpOaeCommands = dpOaeCommands;
        }

        public CommandResponse Execute()
        {
            // The ongoing ear and curve are stored first because every later step reads
            // SelectedEarForOngoingMeasurement, not SelectedEar, which keeps the measurement tied
            // to the ear chosen at start.
            processProperties.SelectedEarForOngoingMeasurement = processProperties.SelectedEar;
            processProperties.SelectedCurveIdForOngoingMeasurement = measureCurveId;

            DpGramMeasurementSetup measurementSetup;

            // If the data cannot be opened for editing with the last argument false, the user is
            // asked through NewActionDialog. Only an explicit true result retries the open with
            // true. A false or null result ends the command with a response of true and no
            // measurement started.
            if (!logic.OpenForEdit(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, false))
            {
                var result =  new NewActionDialog(processProperties.SelectedEarForOngoingMeasurement).JalvetroShowDialogNonTopMost(
                Diagnostics.ExceptionHandler.Owner);

                if (result.HasValue && result.Value == true)
                    logic.OpenForEdit(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, true);
                else
                    return new CommandResponse(true);
            }

            // The setup is built before the norm area is set, because SetNormArea reads its L1 and
            // L2 levels.
            measurementSetup = GetMeasurementSetup(measureCurveId);
            processProperties.SetSelectedCurveAndPoint(new PointId(measureCurveId, -1, processProperties.SelectedEarForOngoingMeasurement), true);
            processProperties.PrepareForStartMeasurement(processProperties.SelectedEarForOngoingMeasurement, measureCurveId, false);
            processProperties.SetNormArea(processProperties.SelectedEarForOngoingMeasurement, measurementSetup.L1,
                                          measurementSetup.L2); 

            // The measurement starts only after the process properties have been prepared for this
            // ear and curve.
            logic.StartDpGramMeasurement(measurementSetup, doProbeFit);

            // track the measurement 
            try
            {
                // The empty catch discards tracking errors, so they cannot change the command
                // result once the measurement has started.
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeStartMeasurement.{0}", OaeDataType.DPGram));
                // Records either the advanced-selection label or the points-per-octave count. For
                // example, PointsPerOctave 6 without advanced selection tracks
                // "OaeDPGramMeasurementPointsPerOctave.6".
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeDPGramMeasurementPointsPerOctave.{0}", measurementSetup.UseAdvandedFrequencySelection ? "AdvandedFrequencySelection": measurementSetup.PointsPerOctave.ToString()));
            }
            catch { }
            return new CommandResponse(true);
        }

        /// <summary>
        /// Fills a fresh setup from two sources: first the hardware-wide general measurement
        /// options, then the per-button values. If a source is missing, its fields keep the
        /// DpGramMeasurementSetup defaults.
        /// </summary>
        private DpGramMeasurementSetup GetMeasurementSetup(int measureCurveId)
        {
            DpGramMeasurementSetup measurementSetup = new DpGramMeasurementSetup();
     

            IDpOaeButtonConfig buttonConfiguration = this.dpOaeMeasurementOptions.DpOaeButtonCollection.GetButtonConfig(
                measureCurveId);
           // The remote object is cast explicitly, so an object of another type throws
           // InvalidCastException, while null skips the hardware block.
           IOaeMeasurementOptions hardwareOptions =
              (IOaeMeasurementOptions)this.oaeMeasurementOptions.GetRemoteObject(ConfigurationId.GeneralMeasuremenOptions, 0);
            if (hardwareOptions != null)
                {
                    measurementSetup.F2F1Ratio = hardwareOptions.F2F1Ratio;
                    measurementSetup.Blocks = hardwareOptions.Blocks;
                    measurementSetup.SweepsPerBlock = hardwareOptions.SweepsPerBlock;
                    measurementSetup.Sweeps = hardwareOptions.Sweeps;
                    measurementSetup.Retry = hardwareOptions.Retry;
                    measurementSetup.StimulusCorrection = hardwareOptions.StimulusCorrection;
                    measurementSetup.MaxLevelCorrection = hardwareOptions.MaxLevelCorrection ;
                    measurementSetup.NoiseRejectLevel = hardwareOptions.NoiseRejectLevel;
                    // ResponseDpIndex is set to 0 only when hardware options are present.
                    measurementSetup.ResponseDpIndex = 0;
                }

            if (buttonConfiguration != null)
            {
                measurementSetup.LowerFrequency = buttonConfiguration.MinimumFrequency;
                measurementSetup.UpperFrequency = buttonConfiguration.MaximumFrequency;
                measurementSetup.L1 = buttonConfiguration.L1;
                measurementSetup.L2 = buttonConfiguration.L2;
                measurementSetup.PointsPerOctave = buttonConfiguration.PointsPerOctave;
                measurementSetup.SweepDirection = buttonConfiguration.SweepDirection;
                measurementSetup.UseAdvandedFrequencySelection = buttonConfiguration.UseAdvandedFrequencySelection;
                // Array.Copy writes into the setup's existing array, so that array must be at
                // least as long as the button's AdvancedFrequencySelection, or an
                // ArgumentException is thrown.
                Array.Copy(buttonConfiguration.AdvancedFrequencySelection, measurementSetup.AdvancedFrequencySelection, buttonConfiguration.AdvancedFrequencySelection.Length);

                // A disabled acceptance criterion is written as -99 in place of its configured
                // value. The same pattern repeats for SNRatio, SNRatioStdDev and the two overall
                // percentages.
                if (buttonConfiguration.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation)
                {
                    measurementSetup.AbsoluteDpAmplitude = buttonConfiguration.AcceptanceCriteriaPoint.AbsoluteDpAmplitude;
                }
                else
                {
                    measurementSetup.AbsoluteDpAmplitude = -99;
                }

                if (buttonConfiguration.AcceptanceCriteriaPoint.SNRatioEvaluation)
                {
                    measurementSetup.SNRatio = buttonConfiguration.AcceptanceCriteriaPoint.SNRatio;
                }
                else
                {
                    measurementSetup.SNRatio = -99;
                }

                if (buttonConfiguration.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation)
                {
                    measurementSetup.SNRatioStdDev = buttonConfiguration.AcceptanceCriteriaPoint.SNRatioStdDev;
                }
                else
                {
                    measurementSetup.SNRatioStdDev = -99;
                }

                // Auto stop needs StopWhenPointAccepted and at least one enabled point criterion.
                // For example, StopWhenPointAccepted true with all three evaluations off gives
                // false, and with only SNRatioEvaluation on gives true.
                if (buttonConfiguration.AcceptanceCriteriaPoint.StopWhenPointAccepted)
                {
                    if (buttonConfiguration.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation
                        || buttonConfiguration.AcceptanceCriteriaPoint.SNRatioEvaluation
                        || buttonConfiguration.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation)
                    {
                        measurementSetup.ResponseAutoStop = true;
                    }
                    else
                    {
                        measurementSetup.ResponseAutoStop = false;
                    }
                }
                else
                {
                    measurementSetup.ResponseAutoStop = false;
                }

                if (buttonConfiguration.AcceptanceCriteriaOverall.PercentPassedAllFrequenciesEnabled)
                {
                    measurementSetup.PercentPassedAllFrequencies =
                        buttonConfiguration.AcceptanceCriteriaOverall.PercentPassedAllFrequencies;
                }
                else
                {
                    measurementSetup.PercentPassedAllFrequencies = -99;
                }

                if (buttonConfiguration.AcceptanceCriteriaOverall.PercentPassedEachOctaveEnabled)
                {
                    measurementSetup.PercentPassedEachOctave = buttonConfiguration.AcceptanceCriteriaOverall.PercentPassedEachOctave;
                }
                else
                {
                    measurementSetup.PercentPassedEachOctave = -99;
                }

                // These two stop flags are copied as they are, with no enabled check.
                measurementSetup.StopWhenPassed = buttonConfiguration.AcceptanceCriteriaOverall.StopWhenPassed;
                measurementSetup.StopWhenNoChanceToPass = buttonConfiguration.AcceptanceCriteriaOverall.StopWhenNoChanceToPass;

                measurementSetup.Title = buttonConfiguration.Title;

             }
            return measurementSetup;
        }
    }


    /// <summary>
    /// Starts a measurement sequence by launching the first button that is active in the sequence.
    /// </summary>
    class StartDpOaeSequenceMeasurementCommand : ICommand
    {
        private IBusinessLogic logic;
        private IProcessProperties processProperties;
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;
        private DpOaeCommands dpOaeCommands;

        internal StartDpOaeSequenceMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties, 
            DpOaeMeasurementOptions dpOaeMeasurementOptions, DpOaeCommands dpOaeCommands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;
            this.dpOaeCommands = dpOaeCommands;
        }

        public CommandResponse Execute()
        {
            // track this 
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeStartMeasurementSequence.{0}", OaeDataType.DPGram));

            // Only the first five buttons, indices 0 to 4, are checked, and the break starts just
            // the first active one. If none is active, IsSequenceRunning is left unchanged and the
            // response is still true.
            for (int i = 0; i < 5; i++)
            {
                if (dpOaeMeasurementOptions.DpOaeButtonCollection[i].ActiveInSequence)
                {
                    // The running flag is set before dispatch, so it is already true while the
                    // single measurement starts.
                    processProperties.IsSequenceRunning = true;
                    // The descriptor carries i and true, which the StartDpOaeMeasurement case
                    // reads as its int curve id and bool probe-fit arguments.
                    dpOaeCommands.Execute(new CommandDescriptor(CommandId.StartDpOaeMeasurement, i, true));
                    break;
                }
            }
            return new CommandResponse(true);
        }
    }
}
