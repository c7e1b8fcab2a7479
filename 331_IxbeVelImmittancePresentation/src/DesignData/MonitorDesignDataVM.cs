/*
 * Populates MonitorVM with a design-data graph and a design-data results table for the monitoring
 * window in the designer.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Presentation.Monitoring;
using IxbeVel.Immittance.UIElements.DesignData;


namespace IxbeVel.Immittance.Presentation.DesignData
{
  /// <summary>
  /// Design data for the YMON test window.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class MonitorDesignDataVM : MonitorVM
  {
    public MonitorDesignDataVM()
    {
      this.YMonGraphVm = new YMonGraphDesignDataVM();
      this.YMonResultTableVm = new YMonResultTableDesignDataVM();
    }
  }
}
