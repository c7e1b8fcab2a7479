/*
 * Command that forwards a historical curve id with a nullable checked flag, unchanged, to
 * SetHistoricalCurveVisibility on the process properties, then reports success once that call
 * returns.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class SetHistoricalCurveVisibilityCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        Tuple<HistoricalCurveId, bool?> checkedCurve;

        internal SetHistoricalCurveVisibilityCommand(IBusinessLogic logic, IProcessProperties processProperties, Tuple<HistoricalCurveId, bool?> checkedCurve)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.checkedCurve = checkedCurve;
        }

        public CommandResponse Execute()
        {
            this.processProperties.SetHistoricalCurveVisibility(this.checkedCurve);

            return new CommandResponse(true); ;
        }
    }
}
