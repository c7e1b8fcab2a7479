/*
 * Fills TympScreeningVm with design data for the screening window: sample tymp settings, a
 * design-data result table, probe status text and a reflex probe-tone graph. All ten base
 * constructor dependencies are passed as null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation.TympScreening;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  #region TympScreeningVmDesignData
  
  /// <summary>
  /// Design data for the screening test window.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public sealed class TympScreeningVmDesignData : TympScreeningVm
  {
    public TympScreeningVmDesignData()
      : base(null, null, null, null, null, null, null, null, null, null)
    {
      var graphVm = new TympGraphDesignVm(new Size(351,351));
      graphVm.AddLegend("Magnitude compensated", "Y", Brushes.Red,false);
      graphVm.TympUnit = "ml";
      TympResultTable = new TympResultTableDesignVM();
      TympSweepSpeed = 600;
      ShowTympMeasurementSettings = true;
      ShowProbeStatus = false;
      ShowProbeStatusAsLeak = false;
      ProbeStatus = "1.2";
      TympUnitText = "ml";
      // This second assignment overrides the earlier false, so ShowProbeStatus ends up true with
      // the text "1.2".
      ShowProbeStatus = true;
      SelectedEar = Ear.Left;
      ReflexProbeToneGraphVm = new ReflexScreeningProbeToneGraphVM();
      // Replaces the graph assigned on the line above, so the design-data version is the one that
      // stays set.
      ReflexProbeToneGraphVm = new ReflexScreeningProbeToneGraphDesignDataVM();
    }
  }
  #endregion
}
