using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// Command for starting the left-over parts of a DPIO sequence measurement.
    /// </summary>
    internal class StartDpIoSequenceMeasurementCommand : ICommand
    {
        private IBusinessLogic logic;
        private IProcessProperties processProperties;
        private DpIoMeasurementOptions dpIoMeasurementOptions;
        private Commands commands;

        /// <summary>
        /// Constructor. Do not call. Is called implicitely by DpIoCommands.ProvideCommand
        /// for command.ID==CommandId.CmdStartDpIoMeasurementSequence.
        /// </summary>
        /// <param name="logic">Business logic</param>
        /// <param name="processProperties">User-Interface process properties object</param>
        /// <param name="dpIoMeasurementOptions">DP measurement options</param>
        /// <param name="commands">UI commands object</param>
        internal StartDpIoSequenceMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties, DpIoMeasurementOptions dpIoMeasurementOptions, Commands commands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
            this.commands = commands;
        }

        /// <summary>
        /// Executes the command. Gets called automatically by the UI command executer.
        /// </summary>
        /// <returns>A command response object. Always true.</returns>
        public CommandResponse Execute()
        {
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeStartMeasurementSequence.{0}", OaeDataType.DPIOOAE));
            // Only the first five buttons are scanned, and only the first one marked active in the
            // sequence is started; this command starts one step, and the following parts are
            // started by later calls.
            for (int i = 0; i < 5; i++)
            {
                if (dpIoMeasurementOptions.DpIoButtonCollection[i].ActiveInSequence)
                {
                    // The running flag is set before the measurement command is executed, so that
                    // command and later steps see a sequence in progress.
                    processProperties.IsSequenceRunning = true;
                    // The final argument true asks for a probe fit on this step.
                    commands.Execute(new CommandDescriptor(CommandId.CmdStartDpIoMeasurement, i, true));
                    break;
                }
            }

            return new CommandResponse(true);
        }
    }
}
