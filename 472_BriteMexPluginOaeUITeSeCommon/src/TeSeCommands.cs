using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    public class TeSeCommands : Commands
    {
        public TeSeCommands(IBusinessLogic logic, ITeSeProcessProperties processProperties, OaeMeasurementOptions oaeMeasurementOptions)
            : base(logic, processProperties, oaeMeasurementOptions)
        {
        }

        /// <summary>
        /// Resolve the command for the command id
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        protected override ICommand ProvideCommand(CommandDescriptor command)
        {
            // Only ToggleViewMode is handled here; every other id is left to the base class.
            CommandId commandId = command.CommandID;

            switch (commandId)
            {
                case CommandId.ToggleViewMode:
                    // The cast assumes the base stores the ITeSeProcessProperties given to this
                    // constructor; a new command is built on each request.
                    return new ToggleTeSeViewModeCommand(logic, (ITeSeProcessProperties)processProperties);
                default:
                    return base.ProvideCommand(command);
            }
        }


    }

    /// <summary>
    /// Toggles the TE/SE view mode
    /// </summary>
    class ToggleTeSeViewModeCommand : ICommand
    {
        IBusinessLogic logic;
        ITeSeProcessProperties processProperties;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logic">The business logic to use.</param>
        internal ToggleTeSeViewModeCommand(IBusinessLogic logic, ITeSeProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        #region ICommand Members

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <returns>Response of the command.</returns>
        public CommandResponse Execute()
        {
            // The toggle happens at once and the response always reports success; nothing is
            // checked first.
            processProperties.ToggleViewMode();
            return new CommandResponse(true);
        }

        #endregion
    }
}
