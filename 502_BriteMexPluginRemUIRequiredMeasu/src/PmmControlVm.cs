/*
 * Holds the list of per-test rows for the required-measurement view and converts it to and from an
 * IPmmDataRequirements. Populate rebuilds the rows from stored requirements, and GetRequirements
 * turns the current rows back into a new requirements object. In the designer, the constructor
 * fills sample rows instead, so the view can be laid out without data.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;


namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  [RegisterType(typeof (IPmmControlVm))]
  [RegisterResource("PmmResources.xaml")]
  public class PmmControlVm : ViewModelBase, IPmmControlVm, ISingletonInScopeDependency
  {
    public PmmControlVm()
    {
      // At run time the constructor assigns nothing, so PmmTests is only set once Populate runs.
      if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
      {
        this.PmmTests = new ObservableCollection<PmmTestVm>();
        PmmTests.Add(new PmmTestVm { TestType = TestType.StimulusVsNoise, StimulusLevel = 65, Supported = true, Selected = true, StimulusTitle = "White Noise", RequirementMet = true, EditorMode = true });
        PmmTests.Add(new PmmTestVm { TestType = TestType.SnrNoise, StimulusLevel = 85, Supported = true, Selected = true, StimulusTitle = "Pink Noise", RequirementMet = false });
        PmmTests.Add(new PmmTestVm { TestType = TestType.SnrSpeech, StimulusLevel = 65, Supported = true, Selected = true, StimulusTitle = "Pink Noise", RequirementMet = false });
        PmmTests.Add(new PmmTestVm { TestType = TestType.SnrSpeech, StimulusLevel = 75, Supported = true, Selected = true, StimulusTitle = "Babble", RequirementMet = false });
        PmmTests.Add(new PmmTestVm { TestType = TestType.SnrSpeech, StimulusLevel = 85, Supported = true, Selected = true, StimulusTitle = "Babble", RequirementMet = false });
      }
    }

    public ObservableCollection<PmmTestVm> PmmTests
    {
      get { return GetValue<ObservableCollection<PmmTestVm>>(); }
      private set { SetValue(value); }
    }

    public void Populate(IPmmDataRequirements requirements, bool editorMode, IMediaConfiguration mediaConfiguration = null)
    {

      // A new collection is assigned through the setter rather than cleared, so each call discards
      // every row from earlier calls.
      this.PmmTests = new ObservableCollection<PmmTestVm>();

      // requirements and its RequiredTests must be non-null, or the foreach throws.
      foreach (var requiredTest in requirements.RequiredTests)
      {
        var newTest = new PmmTestVm();
        newTest.Initialize(requiredTest, mediaConfiguration);

        // In editor mode each row is marked met and editable; ShowTest still returns true because
        // EditorMode is checked first.
        if (editorMode)
        {
          newTest.EditorMode = true;
          newTest.RequirementMet = true;
        }

        PmmTests.Add(newTest);
      }
    }

    /// <summary>
    /// Builds a fresh requirements object from the current rows, using only the fields that
    /// PmmTestVm.GetPmmTest copies.
    /// </summary>
    public IPmmDataRequirements GetRequirements()
    {
      return new PmmDataRequirements
      {
        RequiredTests = PmmTests.Select(x => x.GetPmmTest()).ToList()
      };
    }

  }
}
