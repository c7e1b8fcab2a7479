/*
 * Runs the free-style measurement control panel. It subscribes to configuration, CD, volume and
 * player events and copies the changed values into the MeasurementExpando view. Edits the user
 * makes in that view are written back into Configuration. Each button's enabled flag is kept in
 * the inherited buttonState dictionary, and UpdateBottonStateInMergeMenu pushes these flags to the
 * merge menu after most changes. The volume handlers are attached only if InitializeControlPanel
 * has already set the volume field by the time AddEventListeners runs. The play, idle, calibration
 * and connection overrides call the base class first and then adjust the button, loop, LTASS,
 * record and calibration controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.SoundUtility;
using FittingMode = BriteMex.Plugin.Rem.Types.FittingMode;
using RemMeasurement = BriteMex.Plugin.Rem.Data.Configuration.RemMeasurement;

namespace BriteMex.Plugin.Rem.UI.Process
{
    class PlayerConfigurationFreeStyle : PlayerConfigurationBase
    {
        /// <summary>
        /// Taken from ControlPanel.Volume in InitializeControlPanel, so it stays null until then,
        /// or if the panel has no volume control. The event handlers check it for null before use.
        /// </summary>
        private IVolume volume;

        public PlayerConfigurationFreeStyle(ControlPanelComponentsWpf.IControlPanel controlPanel, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
            : base(controlPanel, buttonConfigurations)
        {
            // Sequence starts disabled. SetButtonSequenceEnabled enables it later, once a button
            // is active in the sequence and the device is connected.
            buttonState.Add(MeasureButton.Sequence, false);
        }

        protected override bool AddEventListeners()
        {
            // The base registrations come first, and the free-style specific subscriptions are
            // added to the same eventContainer after them.
            base.AddEventListeners();

            // Changes at the settings level go to MeasurementSettings_OptionsChangedId, which
            // handles the loop signal before it defers to the base handler.
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(MeasurementSettings_OptionsChangedId));
            // Each of the six button configs has its own handler, so that handler knows which
            // MeasureButton to refresh; the same eventContainer.Add pattern is used for each.
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton1, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStyleButton1_OptionsChangedId));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton2, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStyleButton2_OptionsChangedId));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton3, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStyleButton3_OptionsChangedId));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton4, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStyleButton4_OptionsChangedId));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton5, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStyleButton5_OptionsChangedId));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton6, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStyleButton6_OptionsChangedId));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStylePlayButton, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(FreeStylePlayButton_OptionsChangedId));
            eventContainer.Add(Configuration.RemMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RemMeasurementSettings_OptionsChangedId));
            eventContainer.Add(Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(RemViewSettings_OptionsChangedId));
            // When the CD content changes, the track list in the view is rebuilt.
            eventContainer.Add(RemMeasurement.CdHandler, "CdContentChanged", new EventHandler(CdHandler_CdContentChanged));
            eventContainer.Add(Configuration.FreeStyleMeasurementSettings.Favorites, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(Favorites_OptionsChangedId));

            // These events come from the view, and their handlers write the user's edits into
            // Configuration instead of updating the view directly.
            eventContainer.Add(MeasurementExpando, "SequenceCheckChanged", new EventHandler<SequenceCheckChangedEventArgs>(MeasurementExpando_SequenceCheckChanged));
            eventContainer.Add(MeasurementExpando, "ShowSignalSpectrumChanged", new EventHandler<EventArgs<bool>>(MeasurementExpando_ShowSignalSpectrumChanged));
            eventContainer.Add(MeasurementExpando, "LoopSignalChanged", new EventHandler<EventArgs<bool>>(MeasurementExpando_LoopSignalChanged));
            eventContainer.Add(MeasurementExpando, "FittingModeChanged", new EventHandler<EventArgs<FittingMode>>(MeasurementExpando_FittingModeChanged));
            eventContainer.Add(MeasurementExpando, "ButtonFunctionChanged", new EventHandler<ButtonFunctionChangedEventArgs>(MeasurementExpando_ButtonFunctionChanged));
            eventContainer.Add(MeasurementExpando, "CopySettingsToButtonsChanged", new EventHandler<EventArgs<Tuple<int, int[]>>>(MeasurementExpando_CopySettingsToButtonsChanged));

            // The volume field is only assigned in InitializeControlPanel, so these three
            // subscriptions are skipped when it is still null.
            if (volume != null)
            {
                eventContainer.Add(volume, "VolumeChange", new EventHandler(volume_VolumeChange));
                eventContainer.Add(volume, "SingleSpeakerVolumeChange", new EventHandler(volume_SingleSpeakerVolumeChange));
                eventContainer.Add(volume, "MicrophoneChange", new EventHandler(volume_MicrophoneChange));
            }

            eventContainer.Add(PlayerControl, "VuDataChangedSync", new EventHandler<EventArgs<VuData>>(PlayerControl_VuDataChanged));

            return true;
        }

        private void PlayerControl_VuDataChanged(object sender, EventArgs<VuData> e)
        {
            // The meter shows input only while recording; otherwise it is forced to zero. The
            // louder channel is shown, e.g. left 0.4 and right 0.7 gives 0.7.
            if (PlayerControl.RecordingState == PlayState.Playing)
            {
                MeasurementExpando.VUMeterValue = (float)Math.Max(e.Value.VuLeft, e.Value.VuRight);
            }
            else
            {
                MeasurementExpando.VUMeterValue = 0;
            }
        }

        /// <summary>
        /// Item1 is the index of the source button and Item2 lists the target indices. For example,
        /// (0, [2, 4]) copies the first button's config onto indices 2 and 4. An empty array
        /// changes nothing.
        /// </summary>
        private void MeasurementExpando_CopySettingsToButtonsChanged(object sender, EventArgs<Tuple<int, int[]>> e)
        {
            var origButtonConfig = Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[e.Value.Item1];

            foreach (var buttonIndex in e.Value.Item2)
            {
                Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.SetButtonConfig(origButtonConfig, buttonIndex);
            }
        }

        /// <summary>
        /// The view's MeasureButton is mapped to a configuration index through the ButtonIndex in
        /// buttonConfigurations. The cast to ButtonConfig throws InvalidCastException if the stored
        /// config is a different type.
        /// </summary>
        private void MeasurementExpando_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
        {
            ((ButtonConfig)Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[buttonConfigurations[e.MeasureButton].ButtonIndex]).ButtonFunction = e.ButtonFunction;
        }

        /// <summary>
        /// Starts the LTASS measurement through the player with the fixed argument 14.0.
        /// </summary>
        protected internal override void InitiateLTASSMeasurement()
        {
            this.PlayerControl.InitiateLTASSMeasurement(14.0);
        }
        private void MeasurementExpando_LoopSignalChanged(object sender, EventArgs<bool> e)
        {
            Configuration.FreeStyleMeasurementSettings.LoopSignal = e.Value;
        }

        /// <summary>
        /// e.Value is ignored and the current mode is flipped instead: Auto becomes Manual and
        /// Manual becomes Auto. Any other mode value is left as it is.
        /// </summary>
        private void MeasurementExpando_FittingModeChanged(object sender, EventArgs<FittingMode> e)
        {
            switch (Configuration.RemMeasurementSettings.FittingDetails.FittingMode)
            {
                case Rem.Types.FittingMode.Auto:
                    Configuration.RemMeasurementSettings.FittingDetails.FittingMode = Rem.Types.FittingMode.Manual;
                    break;

                case Rem.Types.FittingMode.Manual:
                    Configuration.RemMeasurementSettings.FittingDetails.FittingMode = Rem.Types.FittingMode.Auto;
                    break;
            }
        }

        /// <summary>
        /// The Sequence button depends on whether any button is active in the sequence, so it is
        /// recomputed after this flag changes.
        /// </summary>
        private void MeasurementExpando_SequenceCheckChanged(object sender, SequenceCheckChangedEventArgs e)
        {
            ((ButtonConfig)Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[buttonConfigurations[e.MeasureButton].ButtonIndex]).ActiveInSequence = e.IsChecked;

            SetButtonSequenceEnabled();
        }

        private void MeasurementExpando_ShowSignalSpectrumChanged(object sender, EventArgs<bool> e)
        {
            Configuration.FreeStyleViewSettings.ShowSignalSpectrum = e.Value;
        }

        /// <summary>
        /// Only the left channel of the Volume payload is used. The cast throws if the event args
        /// are of another type.
        /// </summary>
        private void volume_VolumeChange(object sender, EventArgs e)
        {
            this.PlayerControl.CurrentVolume = ((EventArgs<Volume>)e).Value.LeftVolume;
        }

        /// <summary>
        /// The payload is a single double, used directly as the player's current volume.
        /// </summary>
        private void volume_SingleSpeakerVolumeChange(object sender, EventArgs e)
        {
            this.PlayerControl.CurrentVolume = ((EventArgs<double>)e).Value;
        }

        /// <summary>
        /// The microphone slider value becomes the player's microphone level unchanged.
        /// </summary>
        private void volume_MicrophoneChange(object sender, EventArgs e)
        {
            this.PlayerControl.MicrophoneLevel = ((EventArgs<double>)e).Value;
        }

        /// <summary>
        /// The base handler runs first. After that, this method only resynchronises the volume and
        /// microphone sliders or refreshes the play buttons.
        /// </summary>
        protected internal override void RemMeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            base.RemMeasurementSettings_OptionsChangedId(sender, e);

            switch (e.Id)
            {
                // Same slider range and arguments as in InitializeControlPanel, here fed from the
                // new gain value.
                case MeasurementSettingsNotificationID.MicrophoneGain:
                    if (volume != null)
                        volume.SetMicrophoneSlider(0, 1, (double)e.ValueObject, 0.5, 0.1);
                    break;
                // Both channels get the same value, on the same -21 to 21 range used in
                // InitializeControlPanel.
                case MeasurementSettingsNotificationID.CurrentVolume:
                    if (volume != null)
                        volume.SetVolumeSliders(-21, 21, (double)e.ValueObject, (double)e.ValueObject, 0, 3, true);
                    break;
                // This case and the default case both refresh every play button.
                case MeasurementSettingsNotificationID.UseMovingAverage:
                    UpdateAllPlayButtons();
                    break;
                default:
                    UpdateAllPlayButtons();
                    break;
            }
        }

        /// <summary>
        /// The loop checkbox is updated before the base handler runs.
        /// </summary>
        protected internal override void MeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            switch (e.Id)
            {
                case MeasurementSettingsNotificationID.FreeStyleMeasurement:
                    // The whole FreeStyleMeasurement object was replaced. Because of "as", a null
                    // or differently typed value skips the update.
                    var freeStyleMeasurement = e.ValueObject as FreeStyleMeasurement;
                    if (freeStyleMeasurement != null)
                    {
                        MeasurementExpando.SetLoopSignal(freeStyleMeasurement.LoopSignal);
                    }
                    break;

                case MeasurementSettingsNotificationID.LoopSignal:
                    // The payload is unboxed as a bool, so any other type throws
                    // InvalidCastException.
                    MeasurementExpando.SetLoopSignal((bool)e.ValueObject);
                    break;
            }

            base.MeasurementSettings_OptionsChangedId(sender, e);
        }

        /// <summary>
        /// Every view-option id, whatever it is, recolours all six free-style buttons.
        /// </summary>
        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            UpdateButtonColors();
        }

        private void CdHandler_CdContentChanged(object sender, EventArgs e)
        {
            MeasurementExpando.UpdateCdTracks();
        }

        /// <summary>
        /// sender and e are ignored. The handler only ties this config object to its MeasureButton;
        /// handlers 2 to 6 below do the same for their buttons.
        /// </summary>
        private void FreeStyleButton1_OptionsChangedId(object sender, EventArgs e)
        {
            OnButtonOptionsChanged(MeasureButton.FreeStyleButton1, Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton1);
        }

        private void FreeStyleButton2_OptionsChangedId(object sender, EventArgs e)
        {
            OnButtonOptionsChanged(MeasureButton.FreeStyleButton2, Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton2);
        }

        private void FreeStyleButton3_OptionsChangedId(object sender, EventArgs e)
        {
            OnButtonOptionsChanged(MeasureButton.FreeStyleButton3, Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton3);
        }

        private void FreeStyleButton4_OptionsChangedId(object sender, EventArgs e)
        {
            OnButtonOptionsChanged(MeasureButton.FreeStyleButton4, Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton4);
        }

        private void FreeStyleButton5_OptionsChangedId(object sender, EventArgs e)
        {
            OnButtonOptionsChanged(MeasureButton.FreeStyleButton5, Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton5);
        }

        private void FreeStyleButton6_OptionsChangedId(object sender, EventArgs e)
        {
            OnButtonOptionsChanged(MeasureButton.FreeStyleButton6, Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStyleButton6);
        }

        /// <summary>
        /// Only the view of the favourite play button is refreshed; no button state is recomputed.
        /// </summary>
        private void FreeStylePlayButton_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.Update(MeasureButton.FreeStyleFavoritePlayButton);
        }

        /// <summary>
        /// The favourite sound list in the view is replaced first, then every button is refreshed.
        /// </summary>
        private void Favorites_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            MeasurementExpando.SetFavoriteSignalTypes(Configuration.FreeStyleMeasurementSettings.Favorites.Sounds);
            UpdateAllPlayButtons();
        }

        /// <summary>
        /// Covers the six free-style buttons and the favourite play button. Sequence and
        /// RecordSound are not refreshed here.
        /// </summary>
        private void UpdateAllPlayButtons()
        {
            MeasurementExpando.Update(MeasureButton.FreeStyleButton1);
            MeasurementExpando.Update(MeasureButton.FreeStyleButton2);
            MeasurementExpando.Update(MeasureButton.FreeStyleButton3);
            MeasurementExpando.Update(MeasureButton.FreeStyleButton4);
            MeasurementExpando.Update(MeasureButton.FreeStyleButton5);
            MeasurementExpando.Update(MeasureButton.FreeStyleButton6);
            MeasurementExpando.Update(MeasureButton.FreeStyleFavoritePlayButton);
        }

        /// <summary>
        /// The order matters. The checkbox is set, then the Sequence and favourite-play enablement
        /// is recomputed from all configs, then this button's own state is set, and the view
        /// refresh comes last so it shows all of these values.
        /// </summary>
        private void OnButtonOptionsChanged(MeasureButton button, FreeStyleButtonConfig buttonConfig)
        {
            MeasurementExpando.SetButtonSequenceCheck(button, buttonConfig.ActiveInSequence);
            SetButtonSequenceEnabled();
            SetButtonSnapshotEnabled();
            SetButtonState(button, buttonConfig);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
            MeasurementExpando.Update(button);
        }


        /// <summary>
        /// Snapshot buttons get a snapshot image in their standard colour, and the image is cleared
        /// for other functions.
        /// </summary>
        private void SetButtonState(MeasureButton measureButton, IButtonConfig buttonConfig)
        {
            if (buttonConfig.ButtonFunction == ButtonFunction.SnapShot)
                MeasurementExpando.SetButtonLeftImage(measureButton, SnapshotImage.GetSnapshotImage(GetStandardColor(measureButton), false));
            else
                MeasurementExpando.SetButtonLeftImage(measureButton, null);

            MeasurementExpando.SetButtonName(measureButton, buttonConfig.Title);
            // The sequence checkbox is enabled only for functions other than SnapShot and None.
            // OpenRemCalibration also needs an existing recording: without one the checkbox is
            // disabled, while the button itself can still be enabled.
            MeasurementExpando.SetButtonSequenceEnabled(measureButton, buttonConfig.ButtonFunction != ButtonFunction.SnapShot && buttonConfig.ButtonFunction != ButtonFunction.None && (buttonConfig.ButtonFunction != ButtonFunction.OpenRemCalibration || LogicSingleton.ServiceInterface.PlayerControl.RecordingExists));
            // The button is enabled only when its function is not SnapShot and the device is
            // connected.
            buttonState[measureButton] = buttonConfig.ButtonFunction != ButtonFunction.SnapShot && ControlPanel.DeviceConnected == Shared.Vsm.Types.ConnectionState.Connected;
            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// The expand area is grey for Fitting buttons, but the left colour image always uses the
        /// standard colour.
        /// </summary>
        private void UpdateButtonColors(MeasureButton measureButton, ButtonFunctionType buttonFunctionType)
        {
            MeasurementExpando.SetButtonExpandColor(measureButton, GetColor(measureButton, buttonFunctionType));
            MeasurementExpando.SetButtonLeftColorImage(measureButton, GetStandardColor(measureButton));
        }


        private void UpdateButtonColors()
        {
            // Assumes config indices 0 to 5 map in order to FreeStyleButton1 to FreeStyleButton6.
            var buttonConfig = Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig;
            UpdateButtonColors(MeasureButton.FreeStyleButton1, buttonConfig[0].ButtonFunctionType);
            UpdateButtonColors(MeasureButton.FreeStyleButton2, buttonConfig[1].ButtonFunctionType);
            UpdateButtonColors(MeasureButton.FreeStyleButton3, buttonConfig[2].ButtonFunctionType);
            UpdateButtonColors(MeasureButton.FreeStyleButton4, buttonConfig[3].ButtonFunctionType);
            UpdateButtonColors(MeasureButton.FreeStyleButton5, buttonConfig[4].ButtonFunctionType);
            UpdateButtonColors(MeasureButton.FreeStyleButton6, buttonConfig[5].ButtonFunctionType);
        }

        /// <summary>
        /// Fitting buttons get DarkGray; every other function type gets the button's standard
        /// colour.
        /// </summary>
        private Color GetColor(MeasureButton measureButton, ButtonFunctionType buttonFunctionType)
        {
            if (buttonFunctionType == ButtonFunctionType.Fitting)
                return Color.DarkGray;

            return GetStandardColor(measureButton);
        }

        /// <summary>
        /// The base initialises first. This method then makes the view match Configuration and the
        /// player's current state.
        /// </summary>
        public override void InitializeControlPanel()
        {
            base.InitializeControlPanel();

            // Per-button checkbox and image, using the same snapshot-image rule as SetButtonState.
            foreach (var item in buttonConfigurations)
            {
                MeasurementExpando.SetButtonSequenceCheck(item.Key, item.Value.ActiveInSequence);
                if (item.Value.ButtonFunction == ButtonFunction.SnapShot)
                    MeasurementExpando.SetButtonLeftImage(item.Key, SnapshotImage.GetSnapshotImage(GetStandardColor(item.Key), false));
                else
                    MeasurementExpando.SetButtonLeftImage(item.Key, null);
            }

            SetButtonSequenceEnabled();
            SetButtonSnapshotEnabled();

            MeasurementExpando.SetShowSignalSpectrumChanged(Configuration.FreeStyleViewSettings.ShowSignalSpectrum);

            // If playback is already running, the LTASS control starts disabled.
            if (PlayerControl.PlayingState == PlayState.Playing)
                MeasurementExpando.SetLTASS_ControlEnabled(false);

            MeasurementExpando.SetOpenREMCalibrationVisible(Configuration.RemMeasurementSettings.FittingDetails.UseOpenRemCalibration);

            // This is the only place volume is assigned.
            this.volume = ControlPanel.Volume;
            if (volume != null)
            {
                // Uses the same ranges as RemMeasurementSettings_OptionsChangedId, seeded from the
                // player's current values.
                this.volume.SetVolumeSliders(-21, 21, PlayerControl.CurrentVolume, PlayerControl.CurrentVolume, 0, 3, true);
                this.volume.SetMicrophoneSlider(0, 1, PlayerControl.MicrophoneLevel, 0.5, 0.1);
                SetSlider();
            }

            UpdateButtonColors();

            MeasurementExpando.SetFittingMode(Configuration.RemMeasurementSettings.FittingDetails.FittingMode);
            MeasurementExpando.SetCouplerType(Configuration.RemMeasurementSettings.FittingDetails.CouplerType);

            // Support for vocal effort is queried with a null argument, and the same result is
            // used for the button and for the context menus.
            MeasurementExpando.SetSupportsVocalEffort(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
            MeasurementExpando.SetVocalEffortOnContextMenues(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
        }

        /// <summary>
        /// Disables the per-channel volume and enables only the master control. It dereferences
        /// volume, so it needs a non-null volume.
        /// </summary>
        public void SetSlider()
        {
            volume.VolumeEnabled = false;
            volume.VolumeMasterEnabled = true;
        }

        /// <summary>
        /// Sequence and RecordSound never loop. If the first config's level is above 80 dB, looping
        /// is also off: 85 returns false, while 80 falls through to the stored LoopSignal setting.
        /// An empty list also uses the stored setting.
        /// </summary>
        protected override bool LoopSignal(MeasureButton measureButton, List<IButtonConfig> buttonConfigList)
        {
            if (measureButton == MeasureButton.Sequence || measureButton == MeasureButton.RecordSound)
                return false;

            if (buttonConfigList.Count > 0 && buttonConfigList[0].SoundLeveldB > 80)
                return false;

            return Configuration.FreeStyleMeasurementSettings.LoopSignal;
        }

        public override void Play(PlayState playState, MeasureButton measureButton, List<IButtonConfig> buttonConfigList)
        {
            // While a sequence plays, LTASS and looping are switched off and the loop checkbox is
            // locked.
            if (measureButton == MeasureButton.Sequence)
            {
                MeasurementExpando.SetLTASS_ControlEnabled(false);
                MeasurementExpando.SetLoopSignal(false);
                MeasurementExpando.SetLoopSignalEnabled(false);
            }
            else
            {
                // For other buttons the checkbox shows the result of LoopSignal, not just the
                // stored setting.
                MeasurementExpando.SetLoopSignal(LoopSignal(measureButton, buttonConfigList));
            }

            // The loop checkbox is adjusted first, then base.Play runs.
            base.Play(playState, measureButton, buttonConfigList);
        }

        public override void SetControlPanelInPlayMode(IButtonConfig buttonConfig, bool disableActiveButton, bool sequenceActive)
        {
            // Set only on the ButtonIndex -1 path, where it keeps the LTASS control from being
            // enabled further down.
            bool isLtass = false;

            // A ButtonIndex of -1 takes this path, 0 to 5 or null take the base path, and any
            // other index throws.
            if (buttonConfig != null && buttonConfig.ButtonIndex == -1)
            {
                // Plays a configured signal without affecting the button configurations
                foreach (var item in buttonConfigurations)
                {
                    // Entries matching index -1 and Fitting buttons follow disableActiveButton
                    // (disabled when it is true, enabled otherwise). All other buttons are
                    // disabled.
                    if (item.Value.ButtonIndex == buttonConfig.ButtonIndex || item.Value.ButtonFunctionType == ButtonFunctionType.Fitting)
                    {
                        if (disableActiveButton)
                            buttonState[item.Key] = false;
                        else
                            buttonState[item.Key] = true;
                    }
                    else
                    {
                        buttonState[item.Key] = false;
                    }

                    if (item.Value.ButtonIndex == buttonConfig.ButtonIndex)
                    {
                        MeasurementExpando.SetButtonShowStop(item.Key, true);
                        // The matching dictionary entry replaces the incoming config, so
                        // ShowSignalOptions and the checks below use that entry.
                        buttonConfig = item.Value;
                    }
                }

                ShowSignalOptions(buttonConfig);
                isLtass = true;

                MeasurementExpando.SetRecordEnabled(false);
            }
            else if (buttonConfig == null || (buttonConfig.ButtonIndex >= 0 && buttonConfig.ButtonIndex <= 5))
            {
                // On this path the base sets up play mode, and then the active button's sequence
                // checkbox is locked.
                base.SetControlPanelInPlayMode(buttonConfig, disableActiveButton, sequenceActive);

                if (buttonConfig != null)
                {
                    foreach (var item in buttonConfigurations)
                    {
                        if (item.Value.ButtonIndex == buttonConfig.ButtonIndex)
                        {
                            MeasurementExpando.SetButtonSequenceEnabled(item.Key, false);
                        }
                    }
                }

                // The favourite play button is always disabled here. Recording is disabled only
                // when an actual button is playing.
                buttonState[MeasureButton.FreeStyleFavoritePlayButton] = false;
                if (buttonConfig != null)
                    MeasurementExpando.SetRecordEnabled(false);
            }
            else
            {
                // For example, index 6 gives "unexpected button index: 6". A null config cannot
                // reach this branch.
                throw new NotImplementedException("unexpected button index: " + (buttonConfig == null ? "null" : buttonConfig.ButtonIndex.ToString()));
            }

            // Applies on both paths: Sequence, the loop checkbox and the calibration control are
            // disabled during play.
            buttonState[MeasureButton.Sequence] = false;
            MeasurementExpando.SetLoopSignalEnabled(false);
            MeasurementExpando.SetOpenREMCalibrationEnabled(false);

            // The LTASS control is enabled only for ShowSignalOptions or LoopRecording, when the
            // active button stays enabled, no sequence is running and the -1 path was not taken.
            if (buttonConfig != null && !disableActiveButton)
            {
                if (buttonConfig.ButtonFunction == ButtonFunction.ShowSignalOptions ||
                    buttonConfig.ButtonFunction == ButtonFunction.LoopRecording)
                {
                    if (!sequenceActive && !isLtass)
                    {
                        MeasurementExpando.SetLTASS_ControlEnabled(true);
                    }
                }
            }

            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// Idle mode disables snapshot buttons and enables all others. A None button has its
        /// sequence checkbox disabled.
        /// </summary>
        public override void SetControlPanelInIdleMode()
        {
            base.SetControlPanelInIdleMode();

            foreach (var item in buttonConfigurations)
            {
                if (item.Value.ButtonFunction == ButtonFunction.SnapShot)
                    buttonState[item.Key] = false;
                else
                {
                    buttonState[item.Key] = true;

                    if (item.Value.ButtonFunction == ButtonFunction.None)
                        MeasurementExpando.SetButtonSequenceEnabled(item.Key, false);
                    else
                        MeasurementExpando.SetButtonSequenceEnabled(item.Key, true);
                }
            }

            // These recompute Sequence and the favourite play button from all configs after the
            // loop above.
            SetButtonSequenceEnabled();
            SetButtonSnapshotEnabled();

            MeasurementExpando.SetLTASS_ControlEnabled(false);
            MeasurementExpando.SetLoopSignalEnabled(true);
            MeasurementExpando.SetOpenREMCalibrationEnabled(true);

            // The loop checkbox goes back to the stored setting, undoing the per-button value set
            // by Play.
            MeasurementExpando.SetLoopSignal(Configuration.FreeStyleMeasurementSettings.LoopSignal);

            MeasurementExpando.SetRecordEnabled(true);

            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// Both disconnected mode and connected mode disable the calibration control after the base
        /// handler runs.
        /// </summary>
        public override void SetControlPanelInDisconnectedMode()
        {
            base.SetControlPanelInDisconnectedMode();

            MeasurementExpando.SetOpenREMCalibrationEnabled(false);
        }

        public override void SetControlPanelInConnectedMode()
        {
            base.SetControlPanelInConnectedMode();

            MeasurementExpando.SetOpenREMCalibrationEnabled(false);
        }
        /// <summary>
        /// During calibration, Sequence, the calibration control and recording are disabled, and
        /// the merge menu is updated last.
        /// </summary>
        public override void SetControlPanelInCalibrationMode()
        {
            base.SetControlPanelInCalibrationMode();

            buttonState[MeasureButton.Sequence] = false;
            MeasurementExpando.SetOpenREMCalibrationEnabled(false);
            MeasurementExpando.SetRecordEnabled(false);
            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// The favourite play button is enabled only when some button has the SnapShot function and
        /// the device is connected.
        /// </summary>
        private void SetButtonSnapshotEnabled()
        {
            var snapShotButtonEnabled = ShouldSnapshotButtonBeEnabled();

            buttonState[MeasureButton.FreeStyleFavoritePlayButton] = snapShotButtonEnabled;

            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// The result goes to both the view's Sequence control and buttonState, then to the merge
        /// menu.
        /// </summary>
        private void SetButtonSequenceEnabled()
        {
            bool sequenceButtonEnabled = ShouldSequenceButtonBeEnabled();

            MeasurementExpando.SetSequenceEnabled(sequenceButtonEnabled);

            buttonState[MeasureButton.Sequence] = sequenceButtonEnabled;

            UpdateBottonStateInMergeMenu();
        }

        private void SetRecordButtonState(PlayState state)
        {
            MeasurementExpando.SetRecordButtonState(state);
        }

        /// <summary>
        /// True if any button is active in the sequence while the device is connected. The loop
        /// checks every entry without breaking, and an empty dictionary gives false.
        /// </summary>
        public override bool ShouldSequenceButtonBeEnabled()
        {
            var result = false;
            foreach (var item in buttonConfigurations)
            {
                if (item.Value.ActiveInSequence && ControlPanel.DeviceConnected == Shared.Vsm.Types.ConnectionState.Connected)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Side effect: when connected, each SnapShot button's entry in buttonState is set to false
        /// while the result is computed.
        /// </summary>
        private bool ShouldSnapshotButtonBeEnabled()
        {
            var result = false;
            foreach (var item in buttonConfigurations)
            {
                if (item.Value.ButtonFunction == ButtonFunction.SnapShot && ControlPanel.DeviceConnected == Shared.Vsm.Types.ConnectionState.Connected)
                {
                    buttonState[item.Key] = false;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// buttonConfig is ignored, and the global fitting mode is returned for every button.
        /// </summary>
        protected override FittingMode FittingMode(IButtonConfig buttonConfig)
        {
            return Configuration.RemMeasurementSettings.FittingDetails.FittingMode;
        }
    }
}
