/*
 * Command that calls GetCurvesForOneAction on the process properties with a stored summary time
 * and reports success once that call returns.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class GetActionsCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        /// <summary>
        /// The time that identifies the action summary passed on in Execute.
        /// </summary>
        DateTime summaryId;

        internal GetActionsCommand(IBusinessLogic logic, IProcessProperties processProperties, DateTime summaryId)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.summaryId = summaryId;
        }

        public CommandResponse Execute()
        {
            this.processProperties.GetCurvesForOneAction(this.summaryId);
            return new CommandResponse(true);
        }
    }
}
