/*
 * Builds ReflexThresholdVM design data for the threshold window: fixed ear and stimulus settings,
 * left and right graph collection updaters, live graphs and a result table updater. Both updaters
 * share one pair of demo settings objects. These objects answer some members with constants and
 * throw from the rest. Neither helper class stores any state.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Reflex;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  public class ReflexThresholdVMDesignData : ReflexThresholdVM
  {
    public ReflexThresholdVMDesignData()
    {
      SelectedEar = Ear.Left;
      MeasuringReflexStimulusLevel = 85;
      MeasuringReflexSignalType = "1k";
      MeasuringReflexSignalRoutning = StimulusOutput.Contralateral;
      CurrentProbeToneFrequencyRt = 500;
      ShowReflexMeasurementSettings = true;
      ShowProbeStatus = false;
      ProbeStatus = "Leak";

      DemodataGeneralMeasurementSettings demoGeneralMeasurementSettings = new DemodataGeneralMeasurementSettings();
      DemodataReflexThresholdViewOptions demoReflexThresholdViewOptions = new DemodataReflexThresholdViewOptions();
      ReflexGraphDesignDataVM blueGraphVm;
      // The assignment inside the collection initializer keeps a reference to the graph, so its
      // DesignSize can still be set after the updater has taken the collection.
      this.LeftReflexGraphCollectionUpdater = new ReflexGraphCollectionUpdater(
        new ObservableCollection<ReflexGraphVM>() {(blueGraphVm = new ReflexGraphDesignDataVM())},
        demoGeneralMeasurementSettings, demoReflexThresholdViewOptions, "Blue graph updater (created from DesignData subclass)");
      blueGraphVm.DesignSize = new System.Windows.Size(460, 93); // 93 according to measurements.
      // Each side's updater receives the same reflex criterion of -0.020 once it has been
      // constructed.
      LeftReflexGraphCollectionUpdater.UpdateReflexCriteria(-0.020);

      this.RightReflexGraphCollectionUpdater = new ReflexGraphCollectionUpdater(
        new ObservableCollection<ReflexGraphVM>() { new ReflexGraphDesignDataVM() },
        demoGeneralMeasurementSettings, demoReflexThresholdViewOptions,"No debug string");
      this.RightReflexGraphCollectionUpdater.UpdateReflexCriteria(-0.020);

      this.ReflexLiveGraphVm = new ReflexLiveGraphDesignDataVM() { DesignSize = new System.Windows.Size(210, 111) };
      this.LiveValueIndicatorVm = new LiveValueIndicatorVMDesignDataVM() { DesignSize = new System.Windows.Size(10, 111) };
      this.LivePressureIndicatorVm = new LiveValueIndicatorVMDesignDataVM() { DesignSize = new System.Windows.Size(10, 111)};

      var resultVm = new ReflexProbeToneResultsTableDesignDataVM();
      ResultTableUpdater = new ReflexThresholdResultUpdater(resultVm,"No debug string");
    }
  }

  /// <summary>
  /// Returns fixed answers: Right ear and probe tone 226. Tymp and threshold are included in the
  /// auto sequence, decay is excluded, and the sequence does not start from the shoulder box.
  /// </summary>
  public class DemodataGeneralMeasurementSettings : IGeneralMeasurementSettings, ISettings
  {
    #region IGeneralMeasurementSettings Members

    public Ear Ear
    {
      get
      {
        return Ear.Right;
      }
    }

    public bool IncludeTympInAutoSequence
    {
      get
      {
        return true;
      }
    }

    public bool IncludeThresholdInAutoSequence
    {
      get
      {
        return true;
      }
    }

    public bool IncludeDecayInAutoSequence
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// PressureOffset, StimulusPresentationOrder and GetProperty throw NotImplementedException, so
    /// any code given this object must not read them.
    /// </summary>
    public double PressureOffset
    {
      get { throw new System.NotImplementedException(); }
    }

    public int ProbeToneFrequency
    {
      get
      {
        return 226;
      }
    }

    public ReflexSignalType[] StimulusPresentationOrder
    {
      get { throw new System.NotImplementedException();  }
    }

    public bool StartSequenceFromShoulderBox
    {
      get 
      { 
        return false; 
      }
    }
    public object GetProperty(GeneralMeasurementSettingId id)
    {
      throw new System.NotImplementedException();
    }

    #endregion
  }

  /// <summary>
  /// DeflectionScale is always 0.0, and reading AlwaysShowThresholdFrequencies throws.
  /// </summary>
  public class DemodataReflexThresholdViewOptions : IReflexThresholdViewOptions, ISettings
  {
    #region IReflexThresholdViewOptions Members

    public System.Collections.Generic.SortedList<ReflexSignalType, bool> AlwaysShowThresholdFrequencies
    {
      get { throw new System.NotImplementedException(); }
    }

    public double DeflectionScale
    {
      get 
      {
        return 0.0;
      }
    }

    #endregion
  }
  
}
