/*
 * Supplies a parameterless subclass of the ETFP graph report view model whose ViewModel is preset
 * to fixed sample data.
 */
using IxbeVel.Immittance.Reporting.Etfp;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Reporting.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ETFPGraphReportDesignVM : ETFPGraphReportVM
    {
        public ETFPGraphReportDesignVM()
        {
            ViewModel = new Immittance.UIElements.DesignData.ETFPGraphDesignDataVM();
        }
    }
}
