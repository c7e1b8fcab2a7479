/*
 * Starts a TEOAE measurement sequence by finding the first of buttons 0 to 4 marked
 * ActiveInSequence. For that button it sets the sequence-running flag and dispatches a StartTe
 * command for its index through the shared Commands object. Tracking is recorded before the
 * search, so it happens even when no button is active. In that case nothing starts, the flag is
 * left as it was, and the response is still success.
 */
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    class StartTeSeSequenceMeasurementCommand : BriteMex.Plugin.Oae.UI.ICommand
    {
        private readonly Logic.BusinessLogic.IBusinessLogic logic;
        private readonly ITeSeProcessProperties processProperties;
        private readonly TeMeasurementOptions teMeasurementOptions;
        private readonly Commands commands;

        #region Constructor
        internal StartTeSeSequenceMeasurementCommand(Logic.BusinessLogic.IBusinessLogic logic, ITeSeProcessProperties processProperties, TeMeasurementOptions teMeasurementOptions, Commands commands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.teMeasurementOptions = teMeasurementOptions;
            this.commands = commands;
        }
        #endregion

        #region Public methods

        public BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse Execute()
        {
            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeStartMeasurementSequence.{0}", OaeDataType.TEOAE));
            int idx;
            for (idx = 0; idx < 5; idx++)
            {
                if (teMeasurementOptions.TeButtonCollection[idx].ActiveInSequence)
                {
                    // The flag is set before the start command is dispatched, so it is already
                    // true while that command runs.
                    processProperties.IsSequenceRunning = true;
                    commands.Execute(new CommandDescriptor(CommandId.StartTe, idx, true));
                    break;
                }
            }
            return new BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse(true);
        }
        #endregion
    }

}
