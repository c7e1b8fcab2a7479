/*
 * Drives a measurement control panel for the sound player. For each measure button it keeps the
 * button's configuration and an enabled flag, and it pushes titles, Stop icons, signal details and
 * enabled states to the panel's measure expando. EnableTestModality prepares the panel and
 * subscribes to the player's remaining-time event. DisableTestModality unsubscribes, marks the
 * measurement as not to be saved, and stops playback and recording. Play and the Set...Mode
 * methods change buttonState, and UpdateBottonStateInMergeMenu copies it to the panel and to menu
 * listeners. The player and the configuration are fetched from LogicSingleton.ServiceInterface on
 * every access, and subclasses change looping, ear routing and fitting mode through virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NorsaVel.BinarySerializer;
using IxbeVel.MediaConfiguration;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.UI.Process;
using Rem = BriteMex.Plugin.Rem;
using RemOptions = BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.SoundUtility;
using BriteMex.Utility;


namespace BriteMex.Plugin.Rem.UI.Process
{
    public class PlayerConfigurationBase
    {
        #region members

        private ControlPanelComponentsWpf.IControlPanel controlPanel;
        /// <summary>
        /// Maps each measure button to its configuration. Its keys decide which buttons the
        /// constructor seeds in buttonState, and the loops below iterate over it.
        /// </summary>
        protected internal Dictionary<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> buttonConfigurations;
        /// <summary>
        /// Enabled flag per button. The panel sees these values only when
        /// UpdateBottonStateInMergeMenu runs, so changing a flag alone does not change the UI.
        /// </summary>
        public Dictionary<ControlPanelComponentsWpf.MeasureButton, bool> buttonState = new Dictionary<ControlPanelComponentsWpf.MeasureButton,bool>();
        /// <summary>
        /// A single instance, starting in binaural mode, that is reused by every Play call; Play
        /// overwrites its fields each time before handing it to the player.
        /// </summary>
        protected BriteMex.Plugin.Rem.MeasurementProperties measurementProperties = 
            new BriteMex.Plugin.Rem.MeasurementProperties(Rem.Types.FittingMode.BinauralMeasurement);
        /// <summary>
        /// Holds the subscriptions made in AddEventListeners so that RemoveEventListeners can drop
        /// all of them in one call.
        /// </summary>
        protected BriteMex.Utility.EventContainer eventContainer = 
            new BriteMex.Utility.EventContainer();

        #endregion
 
        #region events

        /// <summary>
        /// Raised by UpdateBottonStateInMergeMenu, with buttonState passed as both arguments.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<Dictionary<ControlPanelComponentsWpf.MeasureButton, bool>, Dictionary<ControlPanelComponentsWpf.MeasureButton, bool>>> RequestMenuItemsStateUpdate;
        /// <summary>
        /// Raised by UpdateMergeMenuPlayButtonNames with the dictionary given to that method, not
        /// the stored one.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<Dictionary<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig>>> RequestMenuItemsTitleUpdate;

        #endregion

        /// <summary>
        /// Keeps the given dictionary by reference and starts every configured button disabled.
        /// Because the source is a dictionary, its keys are unique and the Add calls cannot
        /// collide.
        /// </summary>
        public PlayerConfigurationBase(ControlPanelComponentsWpf.IControlPanel controlPanel, Dictionary<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> buttonConfigurations)
        {
            this.ControlPanel = controlPanel;
            this.buttonConfigurations = buttonConfigurations;
            foreach (KeyValuePair<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> kvp in buttonConfigurations)
                buttonState.Add(kvp.Key, false);
        }

        #region Properties

        public ControlPanelComponentsWpf.IControlPanel ControlPanel
        {
            get { return this.controlPanel; }
            set { this.controlPanel = value; }
        }
        /// <summary>
        /// Reads through ControlPanel on each access, so it needs a panel to be set before any
        /// method that updates the UI is called.
        /// </summary>
        public ControlPanelComponentsWpf.IMeasureExpando MeasurementExpando { get { return this.ControlPanel.MeasureExpando; } }
        #endregion

        #region protected convenience functions

        protected RemOptions.Configuration Configuration
        {
            get
            {
                // Unlike PlayerControl below, this does not check ServiceInterface for null.
                return LogicSingleton.ServiceInterface.Configuration;
            }
        }

        protected BriteMex.Plugin.Rem.Logic.ServiceInterface.PlayerControl PlayerControl
        {
            get
            {
                // Returns null while no service interface is available. Started, Recording,
                // StopPlayer and StopRecording handle that case; Play, DisableTestModality and the
                // recording branch of ShowSignalOptions expect a player to exist.
                if (LogicSingleton.ServiceInterface != null)
                    return LogicSingleton.ServiceInterface.PlayerControl;
                else
                    return null;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Pair this with DisableTestModality, which removes every listener added here, including
        /// any listener added by overrides of AddEventListeners.
        /// </summary>
        public void EnableTestModality()
        {
            InitializeControlPanel();
            AddEventListeners();
        }
        public void DisableTestModality()
        {
            RemoveEventListeners();
            // The flag is set before StopPlayer and StopRecording, so it is already in place when
            // the player handles those stops.
            PlayerControl.DontSaveMeasurement = true;
            StopPlayer();
            StopRecording();
        }

        #endregion

        #region virtual public methods

        /// <summary>
        /// First tells the panel whether vocal effort is supported, by calling ApplyVocalEffort
        /// with null. Then it refreshes each configured button and shows that button's title.
        /// </summary>
        public virtual void InitializeControlPanel()
        {
            MeasurementExpando.SetSupportsVocalEffort(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
            foreach (KeyValuePair<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> kvp in buttonConfigurations)
            {
                MeasurementExpando.Update(kvp.Key);
                MeasurementExpando.SetButtonName(kvp.Key, kvp.Value.Title);
            }
        }
        #endregion


        #region player
        /// <summary>
        /// True for any player state other than Stopped; false when there is no player.
        /// </summary>
        public bool Started
        {
            get
            {
                return 
                          (PlayerControl != null) 
                       && PlayerControl.PlayingState != PlayState.Stopped;
            }
        }
        /// <summary>
        /// Does nothing if there is no player or it is already stopped, so repeated calls are
        /// harmless.
        /// </summary>
        public void StopPlayer()
        {
            if ((PlayerControl != null) && PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stopped)
            {
                PlayerControl.Play(BriteMex.SoundUtility.PlayState.Stopped);
            }
        }
        /// <summary>
        /// True for any recording state other than Stopped; false when there is no player.
        /// </summary>
        public bool Recording
        {
            get
            {
                return
                          (PlayerControl != null)
                       && PlayerControl.RecordingState != PlayState.Stopped;
            }

        }
        /// <summary>
        /// Does nothing if there is no player or recording has already stopped.
        /// </summary>
        public void StopRecording()
        {
            if ((PlayerControl != null) && PlayerControl.RecordingState != BriteMex.SoundUtility.PlayState.Stopped)
            {
                PlayerControl.Record(BriteMex.SoundUtility.PlayState.Stopped);
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Subscribes by event name through eventContainer and returns true unconditionally.
        /// Overrides can register further subscriptions in the same container.
        /// </summary>
        protected virtual bool AddEventListeners()
        {
            eventContainer.Add(PlayerControl, "RemainingTimeChangedSync", new EventHandler<BriteMex.Plugin.EventArgs<TimeSpan>>(playerControl_RemainingTimeChangedSync));
            return true;
        }
        /// <summary>
        /// Empty hook for overrides.
        /// </summary>
        protected internal virtual void MeasurementSettings_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<Rem.Data.Configuration.MeasurementSettingsNotificationID> e)
        {
        }
        /// <summary>
        /// Re-reads fitting mode, coupler type and vocal-effort support from the configuration and
        /// pushes them to the panel.
        /// </summary>
        protected internal virtual void RemMeasurementSettings_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<Rem.Data.Configuration.MeasurementSettingsNotificationID> e)
        {
            MeasurementExpando.SetFittingMode(Configuration.RemMeasurementSettings.FittingDetails.FittingMode);
            MeasurementExpando.SetCouplerType(Configuration.RemMeasurementSettings.FittingDetails.CouplerType);
            MeasurementExpando.SetSupportsVocalEffort(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
            MeasurementExpando.SetVocalEffortOnContextMenues(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
        }
        /// <summary>
        /// Shows the remaining time only while the player is playing or recording. Updates that
        /// arrive otherwise are ignored, so the text last shown stays on the panel.
        /// </summary>
        private void playerControl_RemainingTimeChangedSync(object sender, BriteMex.Plugin.EventArgs<TimeSpan> e)
        {
            if (PlayerControl != null)
            {
                if (PlayerControl.PlayingState == PlayState.Playing || (PlayerControl.RecordingState == PlayState.Playing))
                {
                    MeasurementExpando.SetSignalOptionsForeColor(Color.Black);
                    MeasurementExpando.SetSignalOptions(e.Value);
                }
            }
        }

        #endregion

        public void UpdateSounds(Sounds sounds)
        {
            MeasurementExpando.UpdateSounds(sounds);
        }
        /// <summary>
        /// Only the Processed view enables the signal spectrum; every other view mode disables it.
        /// </summary>
        public void ViewModeChanged(Rem.Types.ViewMode viewMode)
        {
            // Show/Hide
            if (viewMode == Rem.Types.ViewMode.Processed)
                MeasurementExpando.SetShowSignalSpectrumEnabled(true);
            else
                MeasurementExpando.SetShowSignalSpectrumEnabled(false);
        }

        #region private methods

        private void RemoveEventListeners()
        {
            eventContainer.RemoveAll();
        }
        #endregion

        #region public methods

        /// <summary>
        /// Passes the state straight to the player without button configurations or measurement
        /// properties, unlike the overload below.
        /// </summary>
        public void Play(PlayState playState)
        {
            PlayerControl.Play(playState);
        }

        #endregion

        #region virtual protected methods
        /// <summary>
        /// Empty hook for overrides.
        /// </summary>
        protected internal virtual void InitiateLTASSMeasurement()
        {
        }

        #endregion

        #region protected methods

        /// <summary>
        /// By default a signal never loops; Play copies the result into RepeatPlaying.
        /// </summary>
        protected virtual bool LoopSignal(
            ControlPanelComponentsWpf.MeasureButton measureButton, 
            List<RemOptions.IButtonConfig> buttonConfigList )
        {
            return false;
        }

        #endregion

        #region virtual public methods

        /// <summary>
        /// Play copies this into measurementProperties. The default routes the measurement to a
        /// single ear.
        /// </summary>
        public virtual bool RouteMeasurementToBothEars
        {
            get { return false; }
        }

        /// <summary>
        /// Play passes the first button configuration here. The default always returns binaural,
        /// whatever that configuration holds.
        /// </summary>
        protected virtual Rem.Types.FittingMode FittingMode(RemOptions.IButtonConfig buttonConfig)
        {
            return Rem.Types.FittingMode.BinauralMeasurement;
        }

        /// <summary>
        /// Does nothing for an empty list. Otherwise the first configuration decides which button
        /// shows Stop and which fitting mode is used, and the active button is always disabled
        /// here. Example: pressing Sequence with configurations [A, B] switches the panel to A's
        /// signal details, sets SequenceActive to true, and sends both configurations to the
        /// player.
        /// </summary>
        public virtual void Play( 
            PlayState playState, 
            ControlPanelComponentsWpf.MeasureButton measureButton, 
            List<RemOptions.IButtonConfig> buttonConfigList )
        {
            if( buttonConfigList.Count > 0 )
            {
                // The panel is switched to play mode before the measurement properties are filled
                // in and the player is started.
                SetControlPanelInPlayMode(
                    buttonConfigList[0], true, measureButton == ControlPanelComponentsWpf.MeasureButton.Sequence ? true : false);

                measurementProperties.RepeatPlaying = LoopSignal(measureButton, buttonConfigList);
                measurementProperties.SequenceActive = measureButton == ControlPanelComponentsWpf.MeasureButton.Sequence;
                measurementProperties.RouteMeasurementToBothEars = 
                    RouteMeasurementToBothEars;

                measurementProperties.FittingMode = 
                    FittingMode(buttonConfigList[0]);
                        
                OdsTrace.Instance.WriteVerbose(
                    String.Format("Control Panel in play mode with RepeatPlayint: {0} - SequenceActive: {1} - RouteMeasurementToBothEars: {2} - FittingMode: {3} - playState: {4} "
                    , measurementProperties.RepeatPlaying.ToString(), measurementProperties.SequenceActive.ToString(), measurementProperties.RouteMeasurementToBothEars.ToString(),
                    measurementProperties.FittingMode.ToString(), playState.ToString()));
                PlayerControl.Play(
                    playState, 
                    buttonConfigList, 
                    measurementProperties);
            }
        }
        /// <summary>
        /// Buttons whose ButtonIndex equals that of buttonConfig lose their title, show Stop, and
        /// are enabled only when disableActiveButton is false. Every other button gets its title
        /// back, hides Stop and is disabled. A null buttonConfig puts every button in the second
        /// group and shows no signal options. Call UpdateBottonStateInMergeMenu afterwards to push
        /// the new flags.
        /// </summary>
        public virtual void SetControlPanelInPlayMode(
            RemOptions.IButtonConfig buttonConfig,
            bool disableActiveButton,
            bool sequenceActive)
        {
            foreach (KeyValuePair<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> kvp in buttonConfigurations)
            {
                // Buttons are matched by ButtonIndex, not by reference, so all buttons that share
                // an index switch to Stop together.
                if (buttonConfig != null && kvp.Value.ButtonIndex == buttonConfig.ButtonIndex)
                {
                    MeasurementExpando.SetButtonName(kvp.Key, "");
                    MeasurementExpando.SetButtonShowStop(kvp.Key, true);
                    if (disableActiveButton == true)
                    {
                        buttonState[kvp.Key] = false;
                    }
                    else
                    {
                        buttonState[kvp.Key] = true;
                    }
                }
                else
                {
                    MeasurementExpando.SetButtonName(kvp.Key, kvp.Value.Title);
                    MeasurementExpando.SetButtonShowStop(kvp.Key, false);
                    buttonState[kvp.Key] = false;
                }
            }

            if (buttonConfig != null)
                ShowSignalOptions(buttonConfig);
        }

        /// <summary>
        /// Uses the dictionary passed in, which may differ from the one this instance holds.
        /// Nothing happens when no handler is attached.
        /// </summary>
        public void UpdateMergeMenuPlayButtonNames(Dictionary<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> buttonConfigurations)
        {
            if (RequestMenuItemsTitleUpdate != null)
                RequestMenuItemsTitleUpdate(this, new BriteMex.Plugin.EventArgs<Dictionary<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig>>(buttonConfigurations));
        }
        /// <summary>
        /// Pushes each configured button's flag to the panel, then the Sequence and Snapshot flags
        /// to their own setters, and finally lets menu listeners mirror buttonState.
        /// </summary>
        public void UpdateBottonStateInMergeMenu()
        {
            foreach (var button in buttonConfigurations)
                MeasurementExpando.SetButtonEnabled(button.Key, buttonState[button.Key]);
            // ContainsKey guards these two lookups because Sequence and Snapshot need not be
            // configured buttons.
            if(buttonState.ContainsKey(ControlPanelComponentsWpf.MeasureButton.Sequence))
            MeasurementExpando.SetSequenceEnabled(buttonState[ControlPanelComponentsWpf.MeasureButton.Sequence]);
            if(buttonState.ContainsKey(ControlPanelComponentsWpf.MeasureButton.Snapshot))
            MeasurementExpando.SetSnapShotEnabled(buttonState[ControlPanelComponentsWpf.MeasureButton.Snapshot]);
            if (RequestMenuItemsStateUpdate != null)
                RequestMenuItemsStateUpdate(this, new BriteMex.Plugin.EventArgs<Dictionary<ControlPanelComponentsWpf.MeasureButton, bool>, Dictionary<ControlPanelComponentsWpf.MeasureButton, bool>>(buttonState, buttonState));
        }
        /// <summary>
        /// Works out a title, a level text and a duration from the button's function, then shows
        /// them in black. A null configuration changes nothing. Presets and a missing recording get
        /// a duration of -1 seconds, and the level text stays empty except for recordings and plain
        /// sounds.
        /// </summary>
        public void ShowSignalOptions(RemOptions.IButtonConfig buttonConfig)
        {
            string title;
            string soundLeveldB = "";
            TimeSpan duration;
            if (buttonConfig != null)
            {
                if (buttonConfig.ButtonFunction == RemOptions.ButtonFunction.AudioCD)
                {
                    if (buttonConfig.CdContent == null)
                    {
                        title = StringResource.strNoCd;
                        duration = new TimeSpan(0, 0, 0);
                    }
                    else
                    {
                        // CdTrackIndex must be a valid index into CdContent.
                        CdTrack cdTrack = buttonConfig.CdContent[buttonConfig.CdTrackIndex];
                        double cdTrackDuration = cdTrack.Length.TotalSeconds;
                        title = EnumTypeConverter.ConvertToString(BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.AudioCD) + " - " + cdTrack.Title;
                        // A DurationTime of 0, or one longer than the track, means the whole
                        // track. Seconds round half up: a 183.6 s track with DurationTime 0 shows
                        // 184 s, while a DurationTime of 90.2 shows 90 s.
                        if (buttonConfig.DurationTime == 0 || buttonConfig.DurationTime > cdTrackDuration)
                            duration = new TimeSpan(0, 0, (int)(cdTrackDuration + 0.5));
                        else
                            duration = new TimeSpan(0, 0, (int)(buttonConfig.DurationTime + 0.5));
                    }
                }
                else if (buttonConfig.ButtonFunction == RemOptions.ButtonFunction.SoundPreset)
                {
                    title = EnumTypeConverter.ConvertToString(BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.SoundPreset);
                    duration = new TimeSpan(0, 0, -1);
                }
                else if (buttonConfig.ButtonFunction == RemOptions.ButtonFunction.Recording)
                {
                    if (PlayerControl.RecordingExists)
                    {
                        title = StringResource.strRecording;
                        // The same rule applies, measured against the recorded length instead of a
                        // track length.
                        if (buttonConfig.DurationTime == 0 || buttonConfig.DurationTime > PlayerControl.SoundControl.RecordingLength.TotalSeconds)
                            duration = new TimeSpan(0, 0, (int)(PlayerControl.SoundControl.RecordingLength.TotalSeconds + 0.5));
                        else
                            duration = new TimeSpan(0, 0, (int)(buttonConfig.DurationTime + 0.5));
                        soundLeveldB = buttonConfig.SoundLeveldB.ToString();
                    }
                    else
                    {
                        title = StringResource.strNoRecording;
                        duration = new TimeSpan(0, 0, -1);
                    }
                }
                else
                {
                    // Any other function falls back to buttonConfig.Sound and uses the same
                    // duration rule as the CD branch.
                    title = buttonConfig.Sound.Title;
                    if (buttonConfig.DurationTime == 0 || buttonConfig.DurationTime > buttonConfig.Sound.Duration)
                        duration = new TimeSpan(0, 0, (int)(buttonConfig.Sound.Duration + 0.5));
                    else
                        duration = new TimeSpan(0, 0, (int)(buttonConfig.DurationTime + 0.5));
                    soundLeveldB = buttonConfig.SoundLeveldB.ToString();
                }
                MeasurementExpando.SetSignalOptions(title, soundLeveldB, duration);
                MeasurementExpando.SetSignalOptionsForeColor(Color.Black);
            }
        }
        /// <summary>
        /// CornflowerBlue marks the cleared state; ShowSignalOptions and the remaining-time handler
        /// set the text back to black.
        /// </summary>
        protected void ClearSignalOptions()
        {
            MeasurementExpando.ClearSignalOptions();
            MeasurementExpando.SetSignalOptionsForeColor(Color.CornflowerBlue);
        }
        /// <summary>
        /// Enables every configured button, restores its title and hides Stop, then publishes the
        /// states and clears the signal area.
        /// </summary>
        public virtual void SetControlPanelInIdleMode()
        {
            foreach (KeyValuePair<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> kvp in buttonConfigurations)
            {
                MeasurementExpando.SetButtonName(kvp.Key, kvp.Value.Title);
                buttonState[kvp.Key] = true;
                MeasurementExpando.SetButtonShowStop(kvp.Key, false);
            }
            UpdateBottonStateInMergeMenu();
            ClearSignalOptions();
        }
        /// <summary>
        /// Disables all configured buttons and publishes that, leaving titles and Stop icons as
        /// they were.
        /// </summary>
        public virtual void SetControlPanelInCalibrationMode()
        {
            foreach (KeyValuePair<ControlPanelComponentsWpf.MeasureButton, RemOptions.IButtonConfig> kvp in buttonConfigurations)
            {
                buttonState[kvp.Key] = false;
            }
            UpdateBottonStateInMergeMenu();
        }
        public virtual void SetVocalEffortOnContextMenues(bool enabled)
        {
            // The flag is passed on as given, so enabled=true turns the context-menu
            // vocal effort on.
            MeasurementExpando.SetVocalEffortOnContextMenues(enabled);
        }
        public virtual void SetControlPanelInDisconnectedMode()
        {
            if (buttonState != null)
            {
                // The loop runs over a copy of the keys so that the dictionary can be written
                // during it.
                foreach (var button in new List<ControlPanelComponentsWpf.MeasureButton>(buttonState.Keys))
                {
                    // Every key present in buttonState is cleared, whatever its enum value.
                    // Only buttonState changes; the panel is not refreshed
                    // here.
                    buttonState[button] = false;
                }
            }
        }
        /// <summary>
        /// Enables every key in buttonState without pushing the change to the panel; the UI shows
        /// it only after UpdateBottonStateInMergeMenu runs.
        /// </summary>
        public virtual void SetControlPanelInConnectedMode()
        {
            if (buttonState != null)
            {
                foreach (var button in new List<ControlPanelComponentsWpf.MeasureButton>(buttonState.Keys))
                {
                    buttonState[button] = true;
                }
            }
        }
        /// <summary>
        /// By default the Sequence button is always allowed.
        /// </summary>
        public virtual bool ShouldSequenceButtonBeEnabled()
        {
            return true;
        }
        /// <summary>
        /// Looks up the button's ButtonIndex and returns the curve color for the Standard test type
        /// at that index. A button missing from buttonConfigurations throws KeyNotFoundException.
        /// </summary>
        protected internal virtual Color GetStandardColor(ControlPanelComponentsWpf.MeasureButton measureButton)
        {
            int index = buttonConfigurations[measureButton].ButtonIndex;
            return Configuration.RemViewSettings.CurveColors.GetColor( Rem.Data.StateStore.TestType.Standard, index);
        }
        #endregion
    }
}
