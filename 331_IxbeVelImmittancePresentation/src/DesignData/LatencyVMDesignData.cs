/*
 * Gives LatencyVM a tympanogram graph, a decay graph, a live reflex graph and two live indicators
 * for the latency window in the designer. Each is a design-data view model with a fixed size.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Presentation.Reflex;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  /// <summary>
  /// Design data for the reflex latency test window.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class LatencyVMDesignData : LatencyVM
  {
    public LatencyVMDesignData()
    {
      this.TympGraphVmInLatency = new TympGraphDesignVm(new System.Windows.Size(265, 277));


      this.DecayGraphVm = new DecayGraphDesignDataVM(new System.Windows.Size(370, 110));
      // Sets the decay graph's admittance unit text to "ml"; the decay design data does not set
      // this property.
      DecayGraphVm.AdmittanceUnitString = "ml";


      this.ReflexLiveGraphVm = new ReflexLiveGraphDesignDataVM() { DesignSize = new System.Windows.Size(210, 111) };
      this.LiveValueIndicatorVm = new LiveValueIndicatorVMDesignDataVM() { DesignSize = new System.Windows.Size(10, 111) };
      this.LivePressureIndicatorVm = new LiveValueIndicatorVMDesignDataVM() { DesignSize = new System.Windows.Size(10, 111) };


    }
  }
}
