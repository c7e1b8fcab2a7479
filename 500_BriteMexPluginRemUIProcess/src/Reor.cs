/*
 * Reor is the UI process for the Reor test modality, built on RemBase. The constructor hands the
 * modality's view and measurement settings to the base and registers the replay button. GetUi
 * builds the control panel and component on its first call, with redraw suspended, and later calls
 * only reinitialize the control panel. The PlayerConfiguration getter creates and caches a
 * PlayerConfigurationReor. Menu events change the shared view mode or scale, and
 * UpdateOverlaysAvailability turns overlays on or off to match the mode. Curve visibility is
 * stored in the shared ReorViewSettings, not on this instance.
 */
namespace BriteMex.Plugin.Rem.UI.Process
{
  using System;
  using System.Windows.Forms;

  using Jalvetro.Framework.DI.Interface;
  using BriteMex.Diagnostics;
  using BriteMex.Plugin.Rem.Data.Configuration;
  using BriteMex.Plugin.Rem.Data.StateStore;
  using BriteMex.Plugin.Rem.DataTypes;
  using static BriteMex.Plugin.Rem.Types;
  using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
  using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
  using BriteMex.Plugin.Shared.Vsm.Types;

  public class Reor : RemBase, IDisposable
  {
    #region Fields

    private BriteMex.Plugin.Rem.UI.Components.Reor reor;
    private ReorView reorViewSettings;

    #endregion

    #region Con-/Destructors and Finalizers

    public Reor(ILazyResolve lazyResolver) : base(TestModality.Reor, LogicSingleton.ServiceInterface.Configuration.ReorViewSettings, LogicSingleton.ServiceInterface.Configuration.ReorMeasurementSettings, lazyResolver)
    {
      // Only the first entry of ReorButtonConfig is used for the replay button, so that array
      // needs at least one element.
      this.buttonConfigurations.Add(MeasureButton.ReorReplay, LogicSingleton.ServiceInterface.Configuration.ReorMeasurementSettings.ReorButtonConfig[0]);
    }

    #endregion

    #region Properties

    protected internal override UserControl MainControl
    {
      get
      { return this.reor; }
    }

    public bool OnTopMode
    {
      get
      { return RunTimeState.OnTopMode; }
    }

    protected override PlayerConfigurationBase PlayerConfiguration
    {
      get
      {
        // Once created, the cached instance is returned, so the control panel setup and event
        // wiring below run only on the first access.
        if (this.localPlayerConfiguration != null)
        {
          return (PlayerConfigurationReor)this.localPlayerConfiguration;
        }

        // The cast on return assumes localPlayerConfiguration was set by this getter, since only a
        // PlayerConfigurationReor is ever assigned here.
        this.localPlayerConfiguration = new PlayerConfigurationReor(
         this.RemBaseComponent.GetControlPanel(), this.buttonConfigurations);

        this.localPlayerConfiguration.InitializeControlPanel();
        this.AddPlayerConfigurationEvents();
        return (PlayerConfigurationReor)this.localPlayerConfiguration;
      }
    }

    #endregion

    #region Methods

    protected override void ShortcutPlayClicked(MeasureButton button)
    {
      StartShortcutPlay(button);
    }

    public ITestModalityUI GetUi()
    {
      OdsTrace.Instance.WriteInfo("Reor GetUi");

      // The settings are read again on every call, so later calls pick up the current
      // configuration object.
      this.reorViewSettings = LogicSingleton.ServiceInterface.Configuration.ReorViewSettings;

      // Only the first call subscribes to MediaConfigurationCacheChanged and builds the component,
      // so the handler is attached once per component.
      if (this.reor == null)
      {
        var cpReor = new ControlPanelReor(
          TestModality.Reor,
          LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState,
          LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(IxbeVel.MediaConfiguration.TestModalityFlag.Reor), this.buttonConfigurations);

        LogicSingleton.ServiceInterface.MediaConfigurations.MediaConfigurationCacheChanged += MediaConfigurations_MediaConfigurationCacheChanged;

        this.reor = new BriteMex.Plugin.Rem.UI.Components.Reor(
          cpReor, LogicSingleton.ServiceInterface.Configuration, LogicSingleton.IsStandalone, TestType.Reor,
          LogicSingleton.ServiceInterface.RuntimeState, LogicSingleton.ServiceInterface.Storage, LogicSingleton.ServiceInterface.AudiogramData,
          LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea);

        // Redraw stays suspended while help, overlays, ear selection and overlay availability are
        // applied, and the finally block resumes it even if a step throws.
        this.reor.SuspendRedraw();
        try
        {
          this.reor.HelpNamespace = LogicSingleton.GetHelpNamespace();
          this.reor.HelpKeyword = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordReor;

          // The overlay selection is copied from the view settings before the base GetUi and
          // UpdateOverlaySelection run.
          this.currentOverlaySelection = this.reorViewSettings.CurrentOverlaySelection;
          this.GetUi(this.reor);

          this.UpdateOverlaySelection();
          this.InitViewEarSelection(this.reorViewSettings.PresentationMode);
          this.UpdateOverlaysAvailability(this.reorViewSettings.ViewMode);
        }
        finally
        {
          this.reor.ResumeRedraw();
        }
      }
      else
      {
        // On later calls the cached player configuration only resets its control panel; the
        // component and its settings are left as they are.
        this.localPlayerConfiguration.InitializeControlPanel();
      }
      return this.reor;
    }

    private void MediaConfigurations_MediaConfigurationCacheChanged(object sender, EventArgs e)
    {
      // Reloads the Reor sounds into the player configuration whenever the media cache reports a
      // change.
      this.localPlayerConfiguration.UpdateSounds(LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(IxbeVel.MediaConfiguration.TestModalityFlag.Reor));
    }

    protected internal override void EnableTestModality(bool updateAll)
    {
      base.EnableTestModality(updateAll);
    }

    protected override void MeasurementExpando_ButtonClick(object sender, EventArgs<MeasureButton> e)
    {
      // Clears Storage.IDToOverwrite to 0 before the base handles the button.
      LogicSingleton.ServiceInterface.Storage.IDToOverwrite = 0;
      base.MeasurementExpando_ButtonClick(sender, e);
    }

    protected override bool ShowSignalReferenceSpectrum()
    {
      // Both must be true, and when ShowSignalSpectrum is false the base check is not evaluated at
      // all.
      return this.configuration.ReorViewSettings.ShowSignalSpectrum && base.ShowSignalReferenceSpectrum();
    }

    #region Eventhandling

    protected override void AddEventListeners()
    {
      // Menu events are bound by name on RemBaseComponent through eventContainer, and the base
      // listeners are added after these four.
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewResponseEvent", new EventHandler(this.occlusion_remMnuViewResponse_Click));
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewGainEvent", new EventHandler(this.occlusion_remMnuViewGain_Click));
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewSplEvent", new EventHandler(this.occlusion_remMnuViewSpl_Click));
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewHlEvent", new EventHandler(this.occlusion_remMnuViewHl_Click));

      base.AddEventListeners();
    }

    private void occlusion_remMnuViewGain_Click(object sender, EventArgs e)
    {
      // The Gain menu item selects ViewMode.Rog on the shared view.
      this.commonView.ViewMode = ViewMode.Rog;
      this.commonView.ViewMode = ViewMode.Rog;
    }

    private void occlusion_remMnuViewResponse_Click(object sender, EventArgs e)
    {
      this.commonView.ViewMode = ViewMode.Response;
    }

    private void occlusion_remMnuViewSpl_Click(object sender, EventArgs e)
    {
      // The Spl and Hl items change only the graph scale, not the view mode.
      this.commonView.ViewModeScale = GraphType.Spl;
    }

    private void occlusion_remMnuViewHl_Click(object sender, EventArgs e)
    {
      this.commonView.ViewModeScale = GraphType.Hl;
    }
    #endregion

    protected override void UpdateOverlaysAvailability(ViewMode viewMode)
    {
      // Example: with Response, every overlay is enabled except UsedReug, ReferenceCurve,
      // MeasuredReorReog, TargetCurve and CompressionRatio. With Rog, only MeasuredReurReug and
      // UsedReug are enabled.
      var isResponse = viewMode == ViewMode.Response;
      this.RemBaseComponent.PicturesOverlayEnabled = isResponse;
      this.RemBaseComponent.SeverityOverlayEnabled = isResponse;
      this.RemBaseComponent.UnusableAreaOverlayEnabled = isResponse;
      this.RemBaseComponent.SpeechBananaOverlayEnabled = isResponse;
      this.RemBaseComponent.SpeechLettersOverlayEnabled = isResponse;
      this.RemBaseComponent.PeakCurveOverlayEnabled = isResponse;
      this.RemBaseComponent.ReferenceCurveOverlayEnabled = false;
      this.RemBaseComponent.ReferencedAudiogramOverlayEnabled = isResponse;
      this.RemBaseComponent.PercentileOverlayEnabled = isResponse;
      this.RemBaseComponent.MeasuredReurReugOverlayEnabled = true;
      this.RemBaseComponent.UsedReugOverlayEnabled = viewMode == ViewMode.Rog;
      this.RemBaseComponent.MeasuredReorReogOverlayEnabled = false;
      this.RemBaseComponent.TargetCurveOverlayEnabled = false;
      this.RemBaseComponent.PersonalSpeechBananaOverlayEnabled = isResponse;
      this.RemBaseComponent.CompressionRatioOverlayEnabled = false;
      this.RemBaseComponent.TinnitusOverlayEnabled = isResponse;
    }

    protected override void SetCurveVisibility(Ear ear, int curveId, bool visibible)
    {
      // Visibility is written into the configuration's dictionary by ear and curve id, so it
      // outlives this instance.
      LogicSingleton.ServiceInterface.Configuration.ReorViewSettings.CurveVisibility[ear][curveId] = visibible;
    }

    protected override void ToggleCurveVisibility(Ear ear, int curveId)
    {
      // Flips the stored flag for that ear and curve in place.
      LogicSingleton.ServiceInterface.Configuration.ReorViewSettings.CurveVisibility[ear][curveId] =
        !LogicSingleton.ServiceInterface.Configuration.ReorViewSettings.CurveVisibility[ear][curveId];
    }

    protected override void DeleteCurve(EarStates ear, int id)
    {
      // Deletion is passed to the service interface with the ear state and curve id.
      LogicSingleton.ServiceInterface.DeleteEntry(ear, id);
    }

    #endregion

    public void Dispose()
    {
      // The null check and reset make a second Dispose call skip the component and go straight to
      // the base cleanup.
      if (this.reor != null)
      {
        this.reor.Dispose();
        this.reor = null;
      }
      base.Dispose();
    }
  }
}
