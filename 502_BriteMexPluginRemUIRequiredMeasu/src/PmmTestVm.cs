/*
 * Row viewmodel for one required test. Initialize copies a PmmTest into the row and fills the
 * stimulus choices from the media configuration. GetPmmTest copies the row back out. The
 * constructor sets up the fixed list of selectable levels.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorsaVel.WpfMvvm;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  public class PmmTestVm : ViewModelBase
  {
    public PmmTestVm()
    {
      AvailableStimulusLevels = new ObservableCollection<StimulusLevelItem>();
      // Adds 50, 55, …, 90, which gives nine items; -1 is appended as a tenth, and
      // StimulusLevelConverter supplies its display text.
      for (int i = 50; i <= 90; i += 5)
      {
        AvailableStimulusLevels.Add(new StimulusLevelItem(i));
      }
      AvailableStimulusLevels.Add(new StimulusLevelItem(-1));
      AvailableStimuli = new ObservableCollection<ISound>();
    }

    public TestType TestType { get; set; }

    public string StimulusSignalId { get; set; }

    public int StimulusLevel { get; set; }
    public ObservableCollection<StimulusLevelItem> AvailableStimulusLevels { get; private set; }

    public bool Supported { get; set; }
    public bool Selected { get; set; }

    /// <summary>
    /// Editor mode shows every row; otherwise a row is shown only while its requirement is unmet.
    /// For example, EditorMode false with RequirementMet true gives false.
    /// </summary>
    public bool ShowTest
    {
      get
      {
        if (EditorMode)
          return true;

        if (RequirementMet)
          return false;

        return true;
      }
    }

    public bool EditorMode
    {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    public bool RequirementMet { get; set; }
    
    public string StimulusTitle { get; set; }

    public ObservableCollection<ISound> AvailableStimuli { get; private set; }

    private void PopulateStimulusList(IEnumerable<ISound> stimuli)
    {
      // A null source empties the existing collection in place, while a non-null source replaces
      // the collection object.
      if(stimuli == null)
      {
        AvailableStimuli.Clear();
        return;
      }

      AvailableStimuli = new ObservableCollection<ISound>(stimuli);
    }

    public void Initialize(PmmTest pmmTest, IMediaConfiguration mediaConfiguration)
    {
      TestType = pmmTest.TestType;
      Selected = pmmTest.Selected;
      Supported = pmmTest.Supported;
      StimulusLevel = pmmTest.StimulusLevel;
      StimulusSignalId = pmmTest.StimulusSignalId;
      StimulusTitle = pmmTest.StimulusTitle;
      RequirementMet = pmmTest.RequirementMet;

      // Without a media configuration, the row has no stimulus choices at all.
      PopulateStimulusList(mediaConfiguration == null ? null : GetSoundList(mediaConfiguration));
    }

    private IEnumerable<ISound> GetSoundList(IMediaConfiguration mediaConfiguration)
    {
      var modalities = mediaConfiguration.GetSoundList(GetTestModalityForRequiredMeasurent(TestType)).ToList();
      // A stub with an empty McfId is appended as the last choice, titled with the "any sound"
      // resource string.
      modalities.Add(new SoundStub("", StringResource.anySoundString));
      return modalities;
    }

    /// <summary>
    /// Both noise-type tests map to AudioMonaural and speech SNR maps to AcousticNoise; any other
    /// value yields Unknown.
    /// </summary>
    private TestModalityFlag GetTestModalityForRequiredMeasurent(TestType testType)
    {
      switch(testType)
      {
        case Interface.TestType.StimulusVsNoise:
        case Interface.TestType.SnrNoise:
          return TestModalityFlag.AudioMonaural;
        case Interface.TestType.SnrSpeech:
          return TestModalityFlag.AcousticNoise;
      }

      return TestModalityFlag.Unknown;
    }


    /// <summary>
    /// Returns a new object on each call; StimulusTitle is not among the copied fields.
    /// </summary>
    public PmmTest GetPmmTest()
    {
      return new PmmTest
      {
        Selected = Selected,
        StimulusLevel = StimulusLevel,
        StimulusSignalId =  StimulusSignalId,
        TestType = TestType,
        Supported = Supported,
        RequirementMet = RequirementMet
      };
    }
  }

  /// <summary>
  /// Minimal ISound whose id and title are fixed at construction.
  /// </summary>
  class SoundStub:ISound
  {
    public SoundStub(string mcfId, string title)
    {
      McfId = mcfId;
      Title = title;
    }

    #region Implementation of ISound

    public string McfId { get; private set; }
    public string Title { get; private set; }

    #endregion
  }
}
