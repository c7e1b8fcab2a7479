/*
 * Command that forwards a historical curve id paired with a nullable flag, unchanged and
 * unchecked, to SetSelectedHistoricalCurve on the process properties. It reports success once that
 * call returns.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class SelectHistoricalCurveCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        Tuple<HistoricalCurveId, bool?> highlightedCurve;

        internal SelectHistoricalCurveCommand(IBusinessLogic logic, IProcessProperties processProperties, Tuple<HistoricalCurveId, bool?> highlightedCurve)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.highlightedCurve = highlightedCurve;
        }

        public CommandResponse Execute()
        {
            this.processProperties.SetSelectedHistoricalCurve(this.highlightedCurve);

            return new CommandResponse(true);
        }
    }
}
