/*
 * Event handlers for the REM view's menus, connection states, ear selection, overlays and legend.
 * Menu handlers open calibration wizards, the signal debugger, the floating live video feed and
 * about boxes. Runtime-state events change the view ear or measurement ear, and measurement-state
 * events redraw the recorded curves while redraw is suspended. Connection events set the control
 * panel mode, stop the player and end open dialogs. OpenConnectionToDevice subscribes
 * ServiceInterface_ConnectionFailed; CloseConnection, AbortConnecting and
 * RemBase_ConnectActionChanged unsubscribe it. The overlay handlers store each checkbox state in
 * the shared currentOverlaySelection, which the redraw paths then pass on through
 * UpdateOverlaySelection.
 */
namespace BriteMex.Plugin.Rem.UI.Process
{
  using System;
  using System.Diagnostics;
  using System.Windows.Forms;
  using BriteMex.Modules.FftCurve.Interface;
  using BriteMex.Diagnostics;
  using BriteMex.Drivers.AuricalHit;
  using BriteMex.Drivers.AuricalHit.Ui;
  using BriteMex.MeasureControl;
  using BriteMex.Plugin.Rem.Data.Configuration;
  using BriteMex.Plugin.Rem.Data.StateStore;
  using static BriteMex.Plugin.Rem.Data.Storage;
  using BriteMex.Plugin.Rem.DataTypes;
  using BriteMex.Plugin.Rem.Logic.SoundControl;
  using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
  using BriteMex.Plugin.Rem.UI.ParkingSensor;
  using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
  using BriteMex.Plugin.Rem.Utility;
  using static BriteMex.Plugin.Rem.Types;
  using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
  using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
  using BriteMex.Plugin.Shared.Vsm.Types;
  using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration;
  using BriteMex.SoundUtility;
  using BriteMex.Utility;

  //--------------------------------------------------------------------------
  // RemBase
  //--------------------------------------------------------------------------

  public abstract partial class RemBase
  {
    //__________________________________________________________________________
    // RemBase

    private void remBase_SignalDebuggerChirpCalibration_Click(object sender, EventArgs e)
    {
      // This is the signal debugger's chirpCalibration handler. It always calibrates the primary
      // speaker, because StartChirpCalibration passes false for the secondary speaker.
      StartChirpCalibration();
    }

    private void remBase_MnuToolsAuricalHitCalNewRefMic_Click(object sender, EventArgs e)
    {
      // This opens the same wizard as the coupler entry below; only the HitBoxMicrophone value
      // differs. The REM component is passed as the IWin32Window argument.
      MicReplaceWizard.StartWizard(SupportedDevices.AuricalHit, HitBoxMicrophone.ReferenceMic, (IWin32Window)this.RemBaseComponent);
    }

    private void remBase_MnuToolsAuricalHitCalNewCouplerMic_Click(object sender, EventArgs e)
    {
      MicReplaceWizard.StartWizard(SupportedDevices.AuricalHit, HitBoxMicrophone.Coupler, (IWin32Window)this.RemBaseComponent);
    }

    private void remBase_MnuToolsCalibrationSignalDebug_Click(object sender, EventArgs e)
    {
      // A new debugger is created on each click. Its three events are wired to this class's own
      // menu handlers, so its buttons run the same speaker, probe tube and chirp calibrations as
      // the Tools menu.
      SignalDebugger ctrl = new SignalDebugger();
      ctrl.speakerCalibration += new EventHandler(this.remBase_remMnuToolsCalibrationSpeakerSystem_Click);
      ctrl.probeCalibration += new EventHandler(this.remBase_remMnuToolsCalibrationTube_Click);
      ctrl.chirpCalibration += remBase_SignalDebuggerChirpCalibration_Click;

      ctrl.Show(this.RemBaseComponent);
    }

    private void remBase_remMnuToolsLiveVideoOtoscopyEvent_Click(object sender, EventArgs e)
    {
      // The IsLiveVideoOtoscopyActive setting is the only record of whether the floating feed is
      // open. Each branch flips it after the close or show call, so the next click does the
      // opposite action.
      if (this.configuration.RemViewSettings.IsLiveVideoOtoscopyActive)
      {
        LogicSingleton.ServiceInterface.CloseFloatingLiveFeed(this.RemBaseComponent.Handle);
        this.configuration.RemViewSettings.IsLiveVideoOtoscopyActive = false;
      }
      else
      {
        // The stored window position and state are passed back in, so the feed reopens where it
        // last was. The feature is counted only when the feed is opened, not when it is closed.
        LogicSingleton.ServiceInterface.ShowFloatingLiveFeed(this.RemBaseComponent.Handle, LogicSingleton.ServiceInterface.FlooatingLiveFeedWindowPositionAndState, true);
        this.configuration.RemViewSettings.IsLiveVideoOtoscopyActive = true;
        TrackingAnalyst.Instance.TrackFeature("PmmLiveVideoOtoscopy.TimesDialogOpened");
      }
    }

    private void StartChirpCalibration()
    {
      this.StartChirpCalibrationOneSpeaker(false);
    }

    private void StartChirpCalibrationOneSpeaker(bool calibrateSecondarySpeaker)
    {
      // Both configuration views are read before the calibration starts and are handed to
      // PerformCalibration together.
      var readOnlyConfiguration = LogicSingleton.ServiceInterface.Configuration.ReadOnly;
      var persistedConfiguration = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration;
      RemSoundControl remSoundControl;

      // For example, true picks PlayerControl.SecondarySoundControl and false picks the primary
      // SoundControl. The same flag is also passed on to the dialog and to PerformCalibration.
      remSoundControl = calibrateSecondarySpeaker ? LogicSingleton.ServiceInterface.PlayerControl.SecondarySoundControl : LogicSingleton.ServiceInterface.PlayerControl.SoundControl;

      // The open REM calibration dialog exists only while it is shown. When it is open, its status
      // is set to MeasuringTube for the chosen speaker before the calibration starts.
      if (this.openRemCalibrationDialog != null)
      {
        this.openRemCalibrationDialog.SetCalibrationStatus(Components.CalibrationState.MeasuringTube, calibrateSecondarySpeaker);
      }

      // The calibration uses the current measurement ear selection from the runtime state.
      LogicSingleton.ServiceInterface.ChirpCalibration.PerformCalibration(remSoundControl, persistedConfiguration, readOnlyConfiguration, this.runtimeState.MeasurementEarSelection, calibrateSecondarySpeaker);
    }

    protected internal virtual UserControl MainControl
    {
      get
      {
        // Subclasses must override this property. remBase_remMnuHelpAboutDevice_Click reads it, so
        // on a subclass that does not override it the About Device menu throws.
        throw new NotImplementedException("Inheriter must implement this method");
      }
    }

    #region Help Menu Items

    private void remBase_remMnuHelpAboutDevice_Click(object sender, EventArgs e)
    {
      Logic.ServiceInterface.AboutDevice.GetInstance(LogicSingleton.ServiceInterface).Run(this.MainControl);
    }

    private void remBase_remMnuHelpAboutAuricalHit_Click(object sender, EventArgs e)
    {
      AboutDeviceHelper.ShowAboutDevice(SupportedDevices.AuricalHit);
    }

    #endregion

    #region Tools Menu Items

    private void LogicSingleton_RemoveAllEventListeners(object sender, TestModalityEventArgs e)
    {
      // This handler is raised for every test modality. Only the instance whose own modality is
      // named in the event disables itself, so the views of other modalities keep their listeners.
      if (e.CurrentTestModality == this._testModality)
      {
        this.DisableTestModality();
      }
    }

    private void LogicSingleton_AddEventListeners(object sender, TestModalityEventArgs e)
    {
      // This is the counterpart of LogicSingleton_RemoveAllEventListeners: only the instance for
      // the named modality calls EnableTestModality.
      if (_testModality == e.CurrentTestModality)
      {
        EnableTestModality(true);
      }
    }
    #endregion

    #region Listeners of EventSync interface

    protected virtual void RunTimeState_ViewEarSelectionChanged(TestModality testModality, EarStates newValue, EarStates oldValue)
    {
      // The event carries no tab data, so UpdateViewEar uses its defaults: tabVisible false and
      // tabIndex 0.
      UpdateViewEar(testModality, newValue);
    }

    private void UpdateViewEar(TestModality testModality, EarStates newValue, bool tabVisible=false, int tabIndex=0)
    {
      // A view ear change for another modality is ignored, because each modality's view handles
      // its own.
      if (testModality == this._testModality)
      {
        // All the updates below are batched while redraw is suspended. The finally block resumes
        // redraw even if one of them throws, so the view is not left frozen.
        this.RemBaseComponent.SuspendRedraw();
        try
        {
          // commonView is told first, because the curve visibility, selectability and view mode
          // that UpdateRecordedCurves needs are read from it afterwards.
          this.commonView.ViewEarSelectionChanged(newValue);
          this.RemBaseComponent.SetViewEarSelection(newValue);

          // The overlay selection is refreshed before the curves are redrawn for the new ear.
          this.UpdateOverlaySelection();

          this.RemBaseComponent.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, false, false, this.FilteredCurveVisibility(this.commonView.CurveVisibility), CurveSelectability(this.commonView.CurveVisibility), this.commonView.ViewMode);

          this.RemBaseComponent.UpdateYUnit(LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode);

          this.RemBaseComponent.UpdateFittingTypeLabel();
          UpdateHTLAvailabilityTextOnGraph();

          // The legend tab is set from the tabIndex and tabVisible arguments. Calls made from
          // RunTimeState_ViewEarSelectionChanged always pass tab 0 and not visible.
          UpdateLegendTabSelection(tabIndex, tabVisible, LogicSingleton.ServiceInterface.Storage);

          // In on-top mode the minimum window size is applied again after the ear change.
          if (this.RunTimeState.OnTopMode)
          {
            SetOnTopModeMinimumSize();
          }
        }
        finally
        {
          this.RemBaseComponent.ResumeRedraw();
        }
      }
    }

    private void runTimeState_measurementEarSelectionChanged(EarStates newValue, EarStates oldValue)
    {
      // Unlike the view ear handler, this handler does not filter by test modality. It repeats the
      // curve, unit and label refresh, but not the HTL text or the legend tab.
      this.RemBaseComponent.SuspendRedraw();
      try
      {
        this.RemBaseComponent.SetMeasurementEarSelection(newValue, LogicSingleton.ServiceInterface.Storage);

        if (this.RunTimeState.OnTopMode)
        {
          // The on-top window gets RunTimeState.MeasurementEarSelection rather than the newValue
          // argument, together with the current fitting mode.
          LogicSingleton.OnTopWindow.UpdateMeasurementEarSelection(this.RunTimeState.MeasurementEarSelection, LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode);
        }

        this.UpdateOverlaySelection();

        this.RemBaseComponent.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, false, false, this.FilteredCurveVisibility(this.commonView.CurveVisibility), CurveSelectability(this.commonView.CurveVisibility), this.commonView.ViewMode);
        this.RemBaseComponent.UpdateYUnit(LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode);
        this.RemBaseComponent.UpdateFittingTypeLabel();
      }
      finally
      {
        this.RemBaseComponent.ResumeRedraw();
      }
    }

    private void ServiceInterface_measurementStateChanged(MeasurementState newState, MeasurementState oldState)
    {
      // The parking check runs as a measurement: its dialog's start and stop follow it.
      _parkingSensorDialog?.SetMeasurementState(newState == MeasurementState.Measuring);

      // When data or a recording has finished playing, only the retained feedback info is cleared.
      // For any other state, the curves and overlays are refreshed and the VU meter is cleared,
      // but only while the player is in Play. Otherwise nothing happens.
      if (newState == MeasurementState.DataPlayed || newState == MeasurementState.RecordingPlayed)
      {
        this.RemBaseComponent.ClearRetainedFeedbackInfo(this.feedbackInfo);
      }
      else if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Play)
      {
        RemBaseComponent.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, false, false, this.FilteredCurveVisibility(this.commonView.CurveVisibility),
          this.CurveSelectability(this.commonView.CurveVisibility), this.commonView.ViewMode);
        this.UpdateOverlaySelection();
        RemBaseComponent.ClearVUMeter();
      }
    }

    private void RuntimeState_ControlPanelConnectionChanged(object sender, ConnectionStatesEventArgs e)
    {
      // This returns early only when a connect event belongs to another modality. Disconnect
      // events pass for every instance, so each view closes its side of the connection.
      if (LogicSingleton.ServiceInterface.RuntimeState.CurrentTestModality != _testModality && e.ConnectionStates == ConnectionStates.Connected)
      {
        return;
      }

      this.RemBaseComponent.GetControlPanel().ControlPanelConnectionState = e.ConnectionStates;
      if (e.ConnectionStates == ConnectionStates.Connected)
      {
        // The speaker calibration check applies only to the FreeFit device in RealEarUnaided mode.
        // A calibration that is missing or outdated raises a warning, and OK starts the speaker
        // calibration.
        if ((LogicSingleton.ServiceInterface.RuntimeState.CurrentMeasurementDevice == MeasurementDevice.FreeFit) && (this.configuration.RemMeasurementSettings.FittingDetails.FittingMode == BriteMex.Plugin.Rem.Types.FittingMode.RealEarUnaided))
        {
          if (!LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated)
          {
            DialogResult result = LogicSingleton.ShowWarningDialog(ErrorCode.CalibrationMissing, StringResource.NoRoomCalibration, MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
              DoSpeakerCalibration();
            }
          }
          else if (LogicSingleton.ServiceInterface.CheckSpeakerCalibration() == BriteMex.Plugin.Rem.Logic.Interfaces.CalibrationStatus.Outdated)
          {
            DialogResult result = LogicSingleton.ShowWarningDialog(ErrorCode.SpeakerCalalibrationOverdue, StringResource.SpeakerCalibrationOverdue, MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
              DoSpeakerCalibration();
            }
          }

        }

        // After the calibration prompts, the device connection is opened in every case, so Cancel
        // skips only the calibration.
        OpenConnectionToDevice();
      }
      else
      {
        // CloseConnection(false) keeps the view's event listeners. Both the FreeFit and the HitBox
        // connections are then closed.
        this.CloseConnection(false);
        LogicSingleton.ServiceInterface.CloseConnectionToFreeFit();
        LogicSingleton.ServiceInterface.ConnectHitBox(ConnectAction.Close, null);
      }
    }

    protected internal virtual void RuntimeState_DeviceConnectionStateChanged(MeasurementDevice measurementDevice, ConnectionState connectionState)
    {
      // Connecting is treated like Disconnected here, so the control panel leaves connected mode
      // as soon as a reconnect starts.
      switch (connectionState)
      {
        case ConnectionState.Connected:
          this.PlayerConfiguration.SetControlPanelInConnectedMode();
          break;
        case ConnectionState.Connecting:
        case ConnectionState.Disconnected:
          this.PlayerConfiguration.SetControlPanelInDisconnectedMode();
          break;
      }

      EnableMeasurementAndConnectionDependentMenuItems(true);
      // The shortcut play items are enabled only in the Connected state.
      EnableShortcutPlayMenuItems(connectionState == ConnectionState.Connected);

      RemBaseComponent.EnableOpenRemCalibrationMenuItem(this.configuration.RemMeasurementSettings.FittingDetails.UseOpenRemCalibration);
      ((UI.ControlPanelComponentsWpf.IControlPanel)RemBaseComponent.ControlPanelEx).DeviceConnected = connectionState;
      if (connectionState == ConnectionState.Connected && this.localPlayerConfiguration != null)
      {
        this.localPlayerConfiguration.SetControlPanelInIdleMode();
      }

      switch (connectionState)
      {
        case ConnectionState.Connected:
          // The tube calibration prompt runs only for RealEarUnaided. The list of client changes
          // is cleared whatever the mode, so one set of changes triggers at most one prompt.
          if (LogicSingleton.ClientModifiedDetails.Count > 0 && LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings.TubeCalibrationPrompt)
          {
            if (this.configuration.RemMeasurementSettings.FittingDetails.FittingMode == BriteMex.Plugin.Rem.Types.FittingMode.RealEarUnaided)
            {
              this.ProbeTubeCalib(true, false, true, this.RemBaseComponent);
            }

            LogicSingleton.ClientModifiedDetails.Clear();
            if (this.localPlayerConfiguration != null)
            {
              this.localPlayerConfiguration.UpdateBottonStateInMergeMenu();
            }
          }
          break;

        case ConnectionState.Connecting:
          // A player that is still running is stopped when a connection starts, and the play items
          // stay disabled until Connected arrives.
          if (this.PlayerConfiguration.Started)
          {
            this.PlayerConfiguration.StopPlayer();

          }
          RemBaseComponent.DisablePlayButtonMenuItems();
          break;

        case ConnectionState.Disconnected:
          // On disconnect, the player and any recording are stopped first. Then the open dialogs
          // are told that the hardware is gone.
          if (this.PlayerConfiguration.Started)
          {
            this.PlayerConfiguration.StopPlayer();
          }

          if (this.PlayerConfiguration.Recording)
          {
            this.PlayerConfiguration.StopRecording();
          }

          // A probe tube calibration still open is ended with a not-connected result so it does not
          // wait on hardware that is gone; dialogs that are closing or disposed are skipped.
          if (this.probeTubeCalib != null && !this.probeTubeCalib.Disposing && !this.probeTubeCalib.IsDisposed)
          {
            this.probeTubeCalib.TubeCalibrationComplete(TubeCalibrationResult.NotConnected);
          }

          if (this._parkingSensorDialog != null)
          {
            // An open parking sensor dialog is told that the FreeFit device disconnected.
            _parkingSensorDialog.FreeFitDisconnected();
          }

          // The reference spectrum is cleared because it no longer matches any connected device.
          RemBaseComponent.ClearSignalReferenceSpectrum();
          RemBaseComponent.DisablePlayButtonMenuItems();
          break;

      }

      // The mono probe text on the graph is refreshed for every connection state.
      UpdateShowMonoProbeTextOnGraph();
    }

    private void EnableShortcutPlayMenuItems(bool connected)
    {
      // This only ever turns repeat off. Connecting never sets MeasurementRepeatEnabled back to
      // true here, and the merge menu buttons are refreshed in both cases.
      if (!connected)
      {
        RemBaseComponent.MeasurementRepeatEnabled = false;
      }

      PlayerConfiguration.UpdateBottonStateInMergeMenu();
    }
    #endregion

    #region Connecting to the hardware (HitBox)

    private void ServiceInterface_ConnectionFailed(object sender, EventArgs e)
    {
      // After a failed connection, auto connect is switched off. RemBase_ConnectActionChanged sets
      // it again when the user asks to connect.
      this.CloseConnection(false);
      LogicSingleton.ControlPanelAutoConnect = false;
    }

    private void CloseConnection(bool removeListeners)
    {
      // A new delegate built on the same target and method compares equal, so this removes the
      // subscription added in OpenConnectionToDevice.
      LogicSingleton.ServiceInterface.ConnectionFailedSync -= new EventHandler(this.ServiceInterface_ConnectionFailed);

      if (removeListeners)
      {
        // Only AbortConnecting, when it finds the device already connected, passes true to also
        // remove the view's event listeners.
        this.RemoveEventListeners();
      }

      RemBaseComponent.DisablePlayButtonMenuItems();
    }

    /// <summary>
    /// Returns true if connection process is initiated. The return value does not indicate the result of connecting.
    /// </summary>
    protected virtual bool OpenConnectionToDevice()
    {
      // When a connection already exists or is in progress, no new device connection is opened.
      // The panel mirrors the current state, the sound devices are connected, and true is
      // returned.
      if (LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState != ConnectionState.Disconnected)
      {
        RemBaseComponent.GetControlPanel().DeviceConnected = LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState;
        LogicSingleton.ServiceInterface.ConnectSoundDevices(ConnectAction.Connect, this.RemBaseComponent);
        return true;
      }

      else if (LogicSingleton.ServiceInterface.CheckConfiguration(this.RunTimeState.CurrentMeasurementDevice, false) != ConfigurationStatus.Ok)
      {
        // The configuration is checked only when the device is disconnected. Any status other than
        // Ok leaves the panel showing Disconnected and returns false, meaning no attempt started.
        RemBaseComponent.GetControlPanel().DeviceConnected = ConnectionState.Disconnected;
        return false;
      }

      // The failure handler is subscribed before the connection opens, so a failure raised during
      // the open reaches ServiceInterface_ConnectionFailed.
      LogicSingleton.ServiceInterface.ConnectionFailedSync += this.ServiceInterface_ConnectionFailed;

      if (LogicSingleton.ServiceInterface.FirmwareUpgradeInterface != null)
      {
        // The firmware handler is subscribed only for the duration of OpenConnectionToDevice
        // below. A new-firmware notice raised while connecting starts the upgrade, but one raised
        // after this method returns does not.
        LogicSingleton.ServiceInterface.FirmwareUpgradeInterface.NewFirmwareAvailableSync += this.DongleFirmwareUpgradeLaunch;
      }

      LogicSingleton.ServiceInterface.OpenConnectionToDevice(RemBaseComponent);

      // The state is read again after the open call, so the panel shows whatever state the
      // connection reached.
      RemBaseComponent.GetControlPanel().DeviceConnected = LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState;

      if (LogicSingleton.ServiceInterface.FirmwareUpgradeInterface != null)
      {
        LogicSingleton.ServiceInterface.FirmwareUpgradeInterface.NewFirmwareAvailableSync -= this.DongleFirmwareUpgradeLaunch;
      }

      return true;
    }

    private bool AbortConnecting()
    {

      // If the device is already connected, this closes the connection instead and returns false.
      // Otherwise it stops the player, cancels the FreeFit connect, resets the panel and returns
      // true. The only caller shown here ignores the result.
      if (LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState == ConnectionState.Connected)
      {
        this.CloseConnection(true);
        LogicSingleton.ServiceInterface.CloseConnectionToDevice();
        return false;
      }
      else
      {
        if (this.PlayerConfiguration.Started)
        {
          this.PlayerConfiguration.StopPlayer();
        }

        LogicSingleton.ServiceInterface.ConnectionFailedSync -= new EventHandler(this.ServiceInterface_ConnectionFailed);
        LogicSingleton.ServiceInterface.ConnectFreeFit(ConnectAction.AbortConnection, null);
        RemBaseComponent.GetControlPanel().AbortConnecting(true);
        return true;
      }

    }

    private void RemBase_ConnectActionChanged(object sender, ConnectActionEventArgs e)
    {
      if (e.ConnectAction == ConnectAction.Connect)
      {
        // Any earlier failure subscription is removed first, so the += in OpenConnectionToDevice
        // leaves exactly one. Any other ConnectAction is ignored.
        LogicSingleton.ServiceInterface.ConnectionFailedSync -= new EventHandler(this.ServiceInterface_ConnectionFailed);
        LogicSingleton.ControlPanelAutoConnect = true;

        OpenConnectionToDevice();
      }
      else if (e.ConnectAction == ConnectAction.AbortConnection)
      {
        LogicSingleton.ServiceInterface.ConnectionFailedSync -= new EventHandler(this.ServiceInterface_ConnectionFailed);
        this.AbortConnecting();
      }
    }

    private void remBase_UserCommentChanged(object sender, BriteMex.Plugin.Rem.Types.UserCommentEventArgs<int> e)
    {
      // In delta view on the Delta modality, one legend id stands for a pair of curves. The
      // comment is saved to both ids, from Delta.GetLowId and Delta.GetHighId, and the single save
      // below is skipped.
      if (this.RemBaseComponent.DeltaView && this._testModality == TestModality.Delta)
      {
        LogicSingleton.ServiceInterface.SaveComment(Delta.GetLowId(e.Id), e.Ear, e.Comment);
        LogicSingleton.ServiceInterface.SaveComment(Delta.GetHighId(e.Id), e.Ear, e.Comment);
        return;
      }

      LogicSingleton.ServiceInterface.SaveComment(e.Id, e.Ear, e.Comment);
    }
    #endregion

    #region Overlays

    private void remBase_PicturesSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {

      // This only stores the flag; nothing is redrawn here.
      this.currentOverlaySelection.Pictures = e.Value;
    }

    private void remBase_SeveritySelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.Severity = e.Value;
      // The severity overlay is rebuilt from storage only when it is turned on; turning it off
      // just clears the flag.
      if (e.Value)
      {
        RemBaseComponent.UpdateSeverityOverlay(LogicSingleton.ServiceInterface.Storage);
      }
    }

    private void remBase_UnusableAreaSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.UnheardArea = e.Value;
    }

    private void remBase_SpeechBananaSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {

      // Both ears are redrawn before SpeechBanana is stored, and e.Value is not used in the
      // redraw. The first argument is the negation of PersonalSpeechBanana, so it is true when the
      // personal banana is off.
      RemBaseComponent.GraphsView.UpdateSpeechBananaOverlay(LogicSingleton.ServiceInterface.GetSpeechBanana(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.RightEar), Ear.Right);
      RemBaseComponent.GraphsView.UpdateSpeechBananaOverlay(LogicSingleton.ServiceInterface.GetSpeechBanana(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.LeftEar), Ear.Left);

      this.currentOverlaySelection.SpeechBanana = e.Value;
    }

    private void remBase_PersonalSpeechBananaSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      // The flag is stored first, so the banana and letter overlays of both ears are rebuilt with
      // the new choice.
      this.currentOverlaySelection.PersonalSpeechBanana = e.Value;
      RemBaseComponent.GraphsView.UpdateSpeechBananaOverlay(LogicSingleton.ServiceInterface.GetSpeechBanana(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.RightEar), Ear.Right);
      RemBaseComponent.GraphsView.UpdateSpeechBananaOverlay(LogicSingleton.ServiceInterface.GetSpeechBanana(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.LeftEar), Ear.Left);

      RemBaseComponent.GraphsView.UpdateSpeechLetterOverlay(LogicSingleton.ServiceInterface.GetSpeechLetters(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.RightEar), Ear.Right);
      RemBaseComponent.GraphsView.UpdateSpeechLetterOverlay(LogicSingleton.ServiceInterface.GetSpeechLetters(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.LeftEar), Ear.Left);
    }

    private void remBase_SpeechLettersSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      // As in the banana handler, both ears are redrawn with the current PersonalSpeechBanana
      // choice before the letters flag is stored.
      RemBaseComponent.GraphsView.UpdateSpeechLetterOverlay(LogicSingleton.ServiceInterface.GetSpeechLetters(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.RightEar), Ear.Right);
      RemBaseComponent.GraphsView.UpdateSpeechLetterOverlay(LogicSingleton.ServiceInterface.GetSpeechLetters(!this.currentOverlaySelection.PersonalSpeechBanana, EarStates.LeftEar), Ear.Left);
      this.currentOverlaySelection.SpeechLetters = e.Value;
    }

    private void remBase_TargetCurveSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.TargetCurve = e.Value;
    }

    private void remBase_PreviewTargetCurveSelection_Changed(object sender, BriteMex.Plugin.EventArgs<Tuple<int, bool>> e)
    {
      // Item1 is a zero-based index. For example, index 2 sets PreviewTargetCurve3 to Item2, and
      // an index outside 0 to 4 changes nothing.
      switch (e.Value.Item1)
      {
        case 0:
          this.currentOverlaySelection.PreviewTargetCurve1 = e.Value.Item2;
          break;
        case 1:
          this.currentOverlaySelection.PreviewTargetCurve2 = e.Value.Item2;
          break;
        case 2:
          this.currentOverlaySelection.PreviewTargetCurve3 = e.Value.Item2;
          break;
        case 3:
          this.currentOverlaySelection.PreviewTargetCurve4 = e.Value.Item2;
          break;
        case 4:
          this.currentOverlaySelection.PreviewTargetCurve5 = e.Value.Item2;
          break;

      }
    }

    private void remBase_PeakCurveSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.PeakCurve = e.Value;
    }

    private void remBase_ReferenceCurveSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.ReferenceCurve = e.Value;
    }

    private void remBase_ReferencedAudiogramSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.ReferencedAudiogram = e.Value;
    }

    private void remBase_UsedReugSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.UsedReug = e.Value;
    }

    private void remBase_TubeCalibrationTabSelected(object sender, EventArgs e)
    {
      // Selecting the tube calibration tab refreshes its legend from the current storage.
      RemBaseComponent.UpdateLegendProbeTubeCalibration(LogicSingleton.ServiceInterface.Storage);
    }


    private void remBase_MeasuredReorReogSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.MeasuredReorReog = e.Value;
    }

    private void remBase_MeasuredReurReugSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.MeasuredReurReug = e.Value;
    }

    private void remBase_PercentileSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.Percentile = e.Value;
    }

    private void remBase_CompressionRatioSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.CompressionRatio = e.Value;
    }

    private void remBase_TinnitusSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
    {
      this.currentOverlaySelection.Tinnitus = e.Value;
    }

    private void remBase_OverlaySelection_Changed(object sender, EventArgs e)
    {
    }

    private void remBase_LegendChanged(object sender, EventArgs e)
    {
    }

    private void remBase_LegendLineClick(object sender, EventArgsId<int> e)
    {
      // Curves are highlighted only while the player is in Play. The ear arrives boxed in
      // ValueObject and selects both the curve and that ear's record.
      if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Play)
      {
        this.RemBaseComponent.HighlightCurve((Ear)e.ValueObject, e.Id, LogicSingleton.ServiceInterface.Storage[(Ear)e.ValueObject].Record);
      }
    }

    private void remBase_CurveSelectionChanged(object sender, LegendEventArgs<EarStates> e)
    {
      // The legend reports the ear as EarStates; Types.ToEar converts it to the Ear that
      // ToggleCurveVisibility takes.
      this.ToggleCurveVisibility(Types.ToEar(e.Ear), e.Id);
    }

    private void remBase_CommentButtonClick(object sender, LegendEventArgs<EarStates> e)
    {
      // The comment form opens read-only whenever EditAllowed(false, ear) returns false.
      this.RemBaseComponent.LaunchCommentForm(Types.ToEar(e.Ear), e.Id, !this.EditAllowed(false, e.Ear));
    }

    private void remBase_FittingDetailsButtonClick(object sender, LegendEventArgs<EarStates> e)
    {
      var record = LogicSingleton.ServiceInterface.Storage[Types.ToEar(e.Ear)].Record;
      // The legend id is looked up among the hearing-aid fitting entries; an id that is not found gives
      // null and nothing is shown.
      RecordEntry recordEntry = record[TestType.HearingAidFitting].GetValueOrNull(e.Id);

      if (recordEntry != null)
      {
        // The applied REUR and RECD come from the ear's record, the mode, coupler and rule come
        // from the entry, and the client gender comes from the current measurement settings.
        IFittingDetailsCommon fittingDetailsCommon = new FittingDetailsCommonHelper(
            record.AppliedReur,
            record.AppliedRecd,
            recordEntry.FittingMode,
            recordEntry.FittingDetailsPublic.CouplerType,
            recordEntry.FittingDetailsPublic.FittingRule,
            recordEntry.FittingDetailsPublic.RuleName,
            this.remMeasurementSettings.FittingDetails.ClientGender);

        this.ShowFittingDetails(
            recordEntry,
            fittingDetailsCommon,
            e.Ear,
            LogicSingleton.ServiceInterface.Storage);
      }
    }

    private void remBase_DeleteAllCurvesEvent(object sender, BriteMex.Plugin.EventArgs<EarStates> e)
    {
      // All FFT curves of the ear are deleted only when EditAllowed(true, ear) allows it.
      if (EditAllowed(true, e.Value))
      {
        LogicSingleton.ServiceInterface.DeleteAllFftCurves(e.Value);
      }
    }

    protected virtual void remBase_DeleteCurveEvent(object sender, LegendEventArgs<EarStates> e)
    {
      // Subclasses may override this handler. The base version deletes the curve only when
      // EditAllowed(true, ear) allows it.
      if (EditAllowed(true, e.Ear))
      {
        this.DeleteCurve(e.Ear, e.Id);
      }
    }

    #endregion
  }
}
