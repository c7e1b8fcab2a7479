/*
 * Design-time view model for the report: it inherits TympGraphReportVM and sets GraphVM to a
 * TympGraphDesignVm when constructed.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.UIElements.DesignData;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    [ExcludeFromCodeCoverage]
    public class TympGraphReportDesignData : TympGraphReportVM
    {
        public TympGraphReportDesignData()
        {
            GraphVM = new TympGraphDesignVm();
        }
    }
}
