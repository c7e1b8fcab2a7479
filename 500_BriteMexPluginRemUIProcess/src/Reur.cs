/*
 * The REUR screen: it builds the REUR view and control panel once and wires them through the base
 * class. It passes curve visibility changes and deletions to the persisted REUR view settings and
 * the service. It adds four menu handlers that switch the common view between response and gain
 * mode and between SPL and HL scale. Its single measure button is the REUR button configuration's
 * first button, under the Free1 key. The player configuration is created lazily on first use of
 * PlayerConfiguration.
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

  /// <summary>
  /// The REUR screen: its view (493) with the REUR control panel, driven by the REUR player
  /// configuration; its view menu switches the REUR view settings' mode (response or gain) and
  /// scale (SPL or HL), which also keep the curves' visibility.
  /// </summary>
  public class Reur : RemBase, IDisposable
  {
    /// <summary>
    /// Null until the first GetUi and again after Dispose.
    /// </summary>
    private BriteMex.Plugin.Rem.UI.Components.Reur reur;

    public Reur(ILazyResolve lazyResolver) : base(TestModality.Reur, LogicSingleton.ServiceInterface.Configuration.ReurViewSettings, LogicSingleton.ServiceInterface.Configuration.ReurMeasurementSettings, lazyResolver)
    {
      // The REUR screen has one measure button, the REUR button configuration's first.
      this.buttonConfigurations.Add(MeasureButton.Free1, LogicSingleton.ServiceInterface.Configuration.ReurMeasurementSettings.ReurButtonConfig.ReurButton1);
    }

    /// <summary>
    /// Read from the runtime state on every access; nothing is stored here.
    /// </summary>
    public bool OnTopMode
    {
      get { return RunTimeState.OnTopMode; }
    }

    protected internal override UserControl MainControl
    {
      // Null before the first GetUi.
      get { return this.reur; }
    }

    protected override PlayerConfigurationBase PlayerConfiguration
    {
      get
      {
        // Created once, on first access, with its control panel and event wiring.
        if (this.localPlayerConfiguration == null)
        {
          // It shares the buttonConfigurations dictionary with the control panel built in GetUi.
          this.localPlayerConfiguration = new PlayerConfigurationReur(this.RemBaseComponent.GetControlPanel(), this.buttonConfigurations);
          this.localPlayerConfiguration.InitializeControlPanel();
          this.AddPlayerConfigurationEvents();
        }
        return this.localPlayerConfiguration;
      }
    }

    /// <summary>
    /// The first call builds the control panel and view and configures them while redraw is
    /// suspended. The finally block resumes redraw even if configuring throws. Later calls reuse
    /// the view and only re-initialize the player configuration's control panel.
    /// </summary>
    public ITestModalityUI GetUi()
    {
      OdsTrace.Instance.WriteInfo("Reur GetUi");
      if (this.reur == null)
      {
        var controlPanel = new ControlPanelReur(
          TestModality.Reur,
          LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState,
          LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(IxbeVel.MediaConfiguration.TestModalityFlag.Reur), this.buttonConfigurations);
        this.reur = new BriteMex.Plugin.Rem.UI.Components.Reur(
          controlPanel, LogicSingleton.ServiceInterface.Configuration, LogicSingleton.IsStandalone, TestType.Reur,
          LogicSingleton.ServiceInterface.RuntimeState, LogicSingleton.ServiceInterface.Storage, LogicSingleton.ServiceInterface.AudiogramData,
          LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea);
        this.reur.SuspendRedraw();
        try
        {
          this.reur.HelpNamespace = LogicSingleton.GetHelpNamespace();
          this.reur.HelpKeyword = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordReur;
          // The overlay selection is read from the view settings before the base GetUi, so
          // UpdateOverlaySelection applies the stored choice.
          this.currentOverlaySelection = ((IViewBase)LogicSingleton.ServiceInterface.Configuration.ReurViewSettings).CurrentOverlaySelection;
          this.GetUi(this.reur);
          this.UpdateOverlaySelection();
          // The initial ear selection follows the stored presentation mode.
          this.InitViewEarSelection(((ICommonView)LogicSingleton.ServiceInterface.Configuration.ReurViewSettings).PresentationMode);
        }
        finally
        {
          this.reur.ResumeRedraw();
        }
      }
      else
      {
        this.localPlayerConfiguration.InitializeControlPanel();
      }
      return this.reur;
    }

    /// <summary>
    /// The view's menu raises these; the base's view-settings listener redraws.
    /// </summary>
    protected override void AddEventListeners()
    {
      // The handlers are registered by event name on the view and only set a property of the
      // common view; the base listeners are added after these four.
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewResponseEvent", new EventHandler((s, e) => this.commonView.ViewMode = ViewMode.Response));
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewGainEvent", new EventHandler((s, e) => this.commonView.ViewMode = ViewMode.Gain));
      // The scale is separate from the mode: response or gain can be shown in either SPL or HL.
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewSplEvent", new EventHandler((s, e) => this.commonView.ViewModeScale = GraphType.Spl));
      this.eventContainer.Add(this.RemBaseComponent, "remMnuViewHlEvent", new EventHandler((s, e) => this.commonView.ViewModeScale = GraphType.Hl));
      base.AddEventListeners();
    }

    protected override void SetCurveVisibility(Ear ear, int curveId, bool visible)
    {
      // Writes straight into the persisted view settings, per ear and curve id.
      LogicSingleton.ServiceInterface.Configuration.ReurViewSettings.CurveVisibility[ear][curveId] = visible;
    }

    protected override void ToggleCurveVisibility(Ear ear, int curveId)
    {
      var visibility = LogicSingleton.ServiceInterface.Configuration.ReurViewSettings.CurveVisibility;
      // Reads and writes the same entry, so a curve shown becomes hidden and the reverse.
      visibility[ear][curveId] = !visibility[ear][curveId];
    }

    protected override void DeleteCurve(EarStates ear, int id)
    {
      // Deletion goes to the service; the view is not updated here.
      LogicSingleton.ServiceInterface.DeleteEntry(ear, id);
    }

    public void Dispose()
    {
      // The field is nulled so a second Dispose skips the view, and a later GetUi would build a
      // new one.
      if (this.reur != null)
      {
        this.reur.Dispose();
        this.reur = null;
      }
      base.Dispose();
    }
  }
}
