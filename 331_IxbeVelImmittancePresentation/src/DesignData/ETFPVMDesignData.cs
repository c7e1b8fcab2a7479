/*
 * Builds ETFPVM design data by attaching a result updater and a graph updater, each wrapping a
 * design-data view model.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Presentation.ETFP;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;
using IxbeVel.Immittance.UIElements.ETFP;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  /// <summary>
  /// Design data for the ETFP test window.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class ETFPVMDesignData : ETFPVM
  {
    public ETFPVMDesignData()
    {
      this.EtfpResultUpdater = new ETFPResultUpdater(new ETFPResultTableVMDesignData());
      this.EtfpGraphUpdater = new ETFPGraphUpdater(new ETFPGraphDesignDataVM());
      // The three empty columns are added through the updater's ResultTableVm, so the result
      // updater must be created first, as the first constructor line does.
      this.EtfpResultUpdater.ResultTableVm.Results.Add(new ETFPResultColumnVM());
      this.EtfpResultUpdater.ResultTableVm.Results.Add(new ETFPResultColumnVM());
      this.EtfpResultUpdater.ResultTableVm.Results.Add(new ETFPResultColumnVM());
    }
  }
}
