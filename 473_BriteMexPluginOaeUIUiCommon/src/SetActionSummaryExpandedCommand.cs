/*
 * Command that passes a summary time with a nullable flag to SetActionSummaryExpanded on the
 * process properties without checking either value, and reports success once that call returns.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class SetActionSummaryExpandedCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        Tuple<DateTime, bool?> expandedSummary;

        internal SetActionSummaryExpandedCommand(IBusinessLogic logic, IProcessProperties processProperties, Tuple<DateTime, bool?> expandedSummary)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.expandedSummary = expandedSummary;
        }

        public CommandResponse Execute()
        {
            this.processProperties.SetActionSummaryExpanded(this.expandedSummary);
            return new CommandResponse(true);
        }
    }
}
