/*
 * Turns a command descriptor into a DP-IO command object. ProvideCommand matches the command id,
 * unpacks Argument and Argument2 with SafeCast, and builds the command from the logic, process
 * properties and options held by this instance and its base. Any id it does not match goes to the
 * base DpCommands, so the shared commands stay available.
 */
using System;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// DP-IO specific UI commands
    /// </summary>
    public class DpIoCommands : DpCommon.DpCommands
    {
        /// <summary>
        /// Button configurations handed to the start and copy-settings commands; the copy-settings
        /// command writes into them.
        /// </summary>
        private DpIoMeasurementOptions dpIoMeasurementOptions;

        public DpIoCommands(IBusinessLogic logic, IProcessProperties processProperties, DpIoMeasurementOptions dpIoMeasurementOptions,
                            OaeMeasurementOptions oaeMeasurementOptions)
            : base(logic, processProperties, oaeMeasurementOptions)
        {
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
        }

        protected override ICommand ProvideCommand(CommandDescriptor command)
        {
            switch (command.CommandID)
            {
                case CommandId.CmdStartDpIoMeasurement:
                    // Argument is the button index to measure and Argument2 is the probe-fit flag.
                    return new StartDpIoMeasurementCommand(logic, processProperties, SafeCast<int>(command.Argument), dpIoMeasurementOptions, oaeMeasurementOptions, SafeCast<Boolean>(command.Argument2), this);                  
                case CommandId.CmdStartDpIoMeasurementSequence:
                    // The sequence command receives this instance and dispatches
                    // CmdStartDpIoMeasurement through it for the first button marked active in
                    // sequence, with true as the probe-fit argument.
                    return new StartDpIoSequenceMeasurementCommand(logic, processProperties, dpIoMeasurementOptions, this);
                // The four clipboard variants differ only in the two flags, allCurves and then
                // bothEars.
                case CommandId.CmdCopyToClipboard:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, false);                  
                case CommandId.CmdCopyToClipboardBothEars:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, true);                  
                case CommandId.CmdCopyToClipboardAllCurves:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, false);                  
                case CommandId.CmdCopyToClipboardAllCurvesBothEars:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, true);

                case CommandId.CmdCopyDpIoSettingsTo:
                    return new CopyDpIoSettingsToCommand(dpIoMeasurementOptions, SafeCast<Tuple<int, int[]>>(command.Argument));
            }

            return base.ProvideCommand(command);
        }
    }
}
