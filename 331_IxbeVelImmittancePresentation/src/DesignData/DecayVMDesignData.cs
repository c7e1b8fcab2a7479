/*
 * Fills DecayVM with fixed ear, probe-tone and stimulus settings and with design-data child view
 * models, so the reflex decay window shows content in the designer. Each graph and indicator is
 * given a fixed size. The result updater wraps a results table built with the "Decay" label.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Presentation.Reflex;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  /// <summary>
  /// Design data for the reflex decay test window.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class DecayVMDesignData : DecayVM
  {
    public DecayVMDesignData()
    {
      SelectedEar = Ear.Left;

      CurrentProbeToneFrequencyRd = 226;
      MeasuringReflexSignalRoutning = StimulusOutput.Contralateral;
      MeasuringReflexSignalType = "1000";
      MeasuringReflexStimulusLevel = 85;
      ShowReflexMeasurementSettings = true;

      // The decay graph takes its size through its constructor, while the live graph and the
      // indicators below use DesignSize initialisers.
      this.DecayGraphVm = new DecayGraphDesignDataVM(new System.Windows.Size(370, 110));

      this.ReflexLiveGraphVm = new ReflexLiveGraphDesignDataVM() { DesignSize = new System.Windows.Size(210, 111) };
      this.LiveValueIndicatorVm = new LiveValueIndicatorVMDesignDataVM() { DesignSize = new System.Windows.Size(10, 111) };
      // The value and pressure indicators use the same type and size and differ only in the
      // property they fill.
      this.LivePressureIndicatorVm = new LiveValueIndicatorVMDesignDataVM() { DesignSize = new System.Windows.Size(10, 111) };

      this.DecayResultUpdater = new ReflexDecayResultUpdater(new ReflexProbeToneResultsTableDesignDataVM("Decay"));
    }
  }
}
