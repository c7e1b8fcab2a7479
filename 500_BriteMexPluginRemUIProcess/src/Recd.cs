/*
 * The RECD screen: it builds the RECD view and its control panel once and wires them through the
 * base class. It passes curve visibility changes and deletions to the persisted RECD view settings
 * and the service. Its single measure button takes the first RECD button configuration. Before a
 * measurement, the button's identifier is set to the service's RECD sound presenter id. The player
 * configuration is created lazily on first use of PlayerConfiguration.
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
  using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
  using BriteMex.Plugin.Shared.Vsm.Types;

  /// <summary>
  /// The RECD screen: its view (493) with the RECD control panel, driven by the RECD player
  /// configuration; the RECD view settings keep the curves' visibility.
  /// </summary>
  public class Recd : RemBase, IDisposable
  {
    /// <summary>
    /// Null until the first GetUi and again after Dispose.
    /// </summary>
    private BriteMex.Plugin.Rem.UI.Components.Recd recd;

    public Recd(ILazyResolve lazyResolver) : base(TestModality.Recd, LogicSingleton.ServiceInterface.Configuration.RecdViewSettings, LogicSingleton.ServiceInterface.Configuration.RecdMeasurementSettings, lazyResolver)
    {
      // The RECD screen has one measure button, the first of the RECD button configuration.
      this.buttonConfigurations.Add(MeasureButton.Button1, LogicSingleton.ServiceInterface.Configuration.RecdMeasurementSettings.RecdButtonConfig[0]);
    }

    protected internal override UserControl MainControl
    {
      // Null before the first GetUi.
      get { return this.recd; }
    }

    protected override PlayerConfigurationBase PlayerConfiguration
    {
      get
      {
        // Created once, on first access, with its control panel and event wiring.
        if (this.localPlayerConfiguration == null)
        {
          // It shares the buttonConfigurations dictionary with the control panel built in GetUi.
          this.localPlayerConfiguration = new PlayerConfigurationRecd(this.RemBaseComponent.GetControlPanel(), this.buttonConfigurations);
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
      OdsTrace.Instance.WriteInfo("Recd GetUi");
      if (this.recd == null)
      {
        var controlPanel = new ControlPanelRecd(
          TestModality.Recd,
          LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState,
          LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(IxbeVel.MediaConfiguration.TestModalityFlag.Recd), this.buttonConfigurations);
        this.recd = new BriteMex.Plugin.Rem.UI.Components.Recd(
          controlPanel, LogicSingleton.ServiceInterface.Configuration, LogicSingleton.IsStandalone, TestType.Recd,
          LogicSingleton.ServiceInterface.RuntimeState, LogicSingleton.ServiceInterface.Storage, LogicSingleton.ServiceInterface.AudiogramData,
          LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea);
        this.recd.SuspendRedraw();
        try
        {
          this.recd.HelpNamespace = LogicSingleton.GetHelpNamespace();
          this.recd.HelpKeyword = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordRecd;
          // The overlay selection is read from the view settings before the base GetUi, so
          // UpdateOverlaySelection applies the stored choice.
          this.currentOverlaySelection = ((IViewBase)LogicSingleton.ServiceInterface.Configuration.RecdViewSettings).CurrentOverlaySelection;
          this.GetUi(this.recd);
          this.UpdateOverlaySelection();
          // The initial ear selection follows the stored presentation mode.
          this.InitViewEarSelection(((ICommonView)LogicSingleton.ServiceInterface.Configuration.RecdViewSettings).PresentationMode);
        }
        finally
        {
          this.recd.ResumeRedraw();
        }
      }
      else
      {
        this.localPlayerConfiguration.InitializeControlPanel();
      }
      return this.recd;
    }

    protected override void MeasurementExpando_ButtonClick(object sender, EventArgs<MeasureButton> e)
    {
      // The RECD curves are saved with the id of the sound presenter, the device's probes, as the IMC
      // link (486) gives its RECD button.
      this.buttonConfigurations[e.Value].Identifier = LogicSingleton.ServiceInterface.RecdSoundPresenterId;
      // The identifier is set before the base handler runs, so the measurement the base starts
      // already carries it.
      base.MeasurementExpando_ButtonClick(sender, e);
    }

    protected override void SetCurveVisibility(Ear ear, int curveId, bool visible)
    {
      // Writes straight into the persisted view settings, per ear and curve id.
      LogicSingleton.ServiceInterface.Configuration.RecdViewSettings.CurveVisibility[ear][curveId] = visible;
    }

    protected override void ToggleCurveVisibility(Ear ear, int curveId)
    {
      var visibility = LogicSingleton.ServiceInterface.Configuration.RecdViewSettings.CurveVisibility;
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
      if (this.recd != null)
      {
        this.recd.Dispose();
        this.recd = null;
      }
      base.Dispose();
    }
  }
}
