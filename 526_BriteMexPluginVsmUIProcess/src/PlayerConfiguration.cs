/*
 * Binds a control panel's signal, simulation, volume and measurement sub-panels, any of which may
 * be null, to a player object that a subclass supplies through PlayerControl, and keeps the two in
 * step in both directions. The constructor takes the sub-panels, writes default panel values,
 * tries to set up the player and then copies the current player and runtime state onto the panels.
 * StartPlayer drops every listener, copies settings again, subscribes again through
 * eventContainer, applies the stored sound source and runs test-modality setup. From then on,
 * panel events become player calls, runtime-state writes or re-raised events of this class with
 * this class as sender. Player and runtime-state events are written back into panel properties,
 * and StopPlayer halts playback and drops all listeners.
 */
using System;
using System.Text;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Utility;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.GuiTools;
using SoundControl = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public abstract class PlayerConfiguration
    {
        #region Fields (11) 

        /// <summary>
        /// Shared by all instances; each constructor takes its current value and then increments
        /// it.
        /// </summary>
        private static int cnt;
        /// <summary>
        /// Per-instance sequence number: the first instance built gets 0, the second 1, and so on.
        /// </summary>
        private int myId;

        /// <summary>
        /// Set to true only by StartPlayer and back to false only by StopPlayer; StopPlayer does
        /// nothing while it is false.
        /// </summary>
        private bool started;

        #endregion Fields 

        #region Protected Fields (1) 

        /// <summary>
        /// Holds every subscription made in AddEventListeners (and any a subclass adds here), so
        /// that RemoveEventListeners can drop them all with one RemoveAll call.
        /// </summary>
        protected EventContainer eventContainer = new EventContainer();
        /// <summary>
        /// Written only when the signal panel reports a stop press that did not stop the player; it
        /// then copies RuntimeState.RecordMode.
        /// </summary>
        protected RecordMode currentRecordMode;
        /// <summary>
        /// Taken from the control panel; null when the panel has no measurement part, and each use
        /// in this class checks for that.
        /// </summary>
        protected IMeasurement measurement;

        #endregion Protected Fields 
        #region Public Fields (1) 

        /// <summary>
        /// The three public sub-panel fields are filled from the control panel in InitControlPanel
        /// and may be null when the panel lacks that part.
        /// </summary>
        public ISignal signal;
        public ISimulation simulation;
        public IVolume volume;
        /// <summary>
        /// Kept so that PlayerTestModalitySetup can enable the whole panel once setup succeeds.
        /// </summary>
        private IControlPanel controlPanel;

        #endregion Public Fields 

        #region Constructors (1) 

        /// <summary>
        /// The steps run in a fixed order: sub-panels first, then defaults that write to them, then
        /// player setup, then settings read from the player. Abstract members such as
        /// PlayerControl, SetSlider and UpdateSimulationRadioButtons are called here. In C# this
        /// happens before a derived constructor body runs, so they must work without anything that
        /// body sets.
        /// </summary>
        public PlayerConfiguration(IControlPanel controlPanel)
        {
            // Post-increment: with cnt at 3, this instance gets 3 and cnt becomes 4.
            this.myId = cnt++;

            this.InitControlPanel(controlPanel);
            this.InitDefaultSettings();

            // The finally block makes InitSettings run even when InitPlayer throws; the exception
            // still leaves the constructor afterwards. A false result from InitPlayer, meaning no
            // validated configuration, is ignored.
            try
            {
                InitPlayer();
            }
            finally
            {
                this.InitSettings();
            }
        }

        #endregion Constructors 

        #region Events (4) 

        public event EventHandler ButtonSignalPlayPauseEnabledChanged;

        public event EventHandler ButtonSignalRecordingEnabledChanged;

        public event EventHandler CheckBoxRepeatEnabledChanged;

        public event EventHandler CheckBoxSnapshotModeChanged;

        public event EventHandler CheckBoxSnapshotModeEnabledChanged;

        /// <summary>
        /// Raised with this class as sender and EventArgs.Empty when the measurement panel asks to
        /// clear all curves.
        /// </summary>
        public event EventHandler MeasurementClearAllCurvesChange;

        /// <summary>
        /// Raised just before a running recording is stopped and started again because the ear
        /// selection changed.
        /// </summary>
        public event EventHandler PlayerStopStartInitiated;

        public event EventHandler SignalPlayChange;

        /// <summary>
        /// Raised only through OnSignalStopButtonPressedPlayerStopped, which subclasses can call.
        /// </summary>
        public event EventHandler SignalStopButtonPressedPlayerStopped;
        public event EventHandler SnapshotClick;

        #endregion Events 

        #region External Methods (2) 

        /// <summary>
        /// Returns true at once when the player is already set up, unless forceGetValidated is set.
        /// Otherwise it asks for a validated configuration: null gives false, and anything else is
        /// passed to SetupPlayer and gives true.
        /// </summary>
        public bool IsSetup(bool forceGetValidated)
        {
            if (!forceGetValidated && PlayerControl.PlayerIsSetup)
            {
                return true;
            }

            // Every listener is dropped before validation and none is added back here, so
            // StartPlayer is needed afterwards to resume event flow.
            RemoveEventListeners();
            DeviceConfiguration configuration = PlayerControl.GetValidatedDeviceConfiguration();
            if (configuration == null)
            {
                return false;
            }

            PlayerControl.SetupPlayer(configuration);
            return true;
        }

        /// <summary>
        /// Removing before adding keeps one subscription per event even when StartPlayer is called
        /// again. The result of SoundSourceChangedUpdate is not checked, so started becomes true
        /// even if, for example, the CD source finds no drive. The owner only parents the message
        /// box shown in that CD case.
        /// </summary>
        public void StartPlayer(IWin32Window owner)
        {
            this.RemoveEventListeners();
            this.InitSettings();
            this.AddEventListeners();
            this.SoundSourceChangedUpdate(this.SoundSourceSelection, owner);
            this.PlayerTestModalitySetup();
            this.started = true;
        }

        /// <summary>
        /// Stops playback only when the player exists and is not already stopped, then drops all
        /// listeners, including any a subclass added through eventContainer.
        /// </summary>
        public void StopPlayer()
        {
            if (!started)
            {
                return;
            }

            if (PlayerControl != null && PlayerControl.PlayingState != PlayState.Stopped)
            {
                PlayerControl.Play(PlayState.Stopped);
            }

            RemoveEventListeners();

            started = false;
        }

        #endregion External Methods 

        #region Gets And Sets (4) 

        /// <summary>
        /// Reads and writes pass straight to the signal panel, so this needs a non-null signal.
        /// </summary>
        public bool SnapshotMode
        {
            get { return this.signal.SnapshotMode; }
            set { signal.SnapshotMode = value; }
        }

        /// <summary>
        /// All player calls and player-event subscriptions go through this property. Subscriptions
        /// attach to the instance returned when AddEventListeners runs, so a different instance
        /// later gets no handlers until StartPlayer runs again.
        /// </summary>
        protected abstract IPlayerControl PlayerControl{ get; }
        /// <summary>
        /// Used for two prompts: the overwrite question before recording, with Yes/No, where No
        /// cancels, and the player-problem warning, with OK.
        /// </summary>
        protected abstract System.Windows.Forms.DialogResult ShowWarningDialog(string warningText, System.Windows.Forms.MessageBoxButtons buttons);
        protected abstract BriteMex.Plugin.Vsm.Data.Configuration.IRuntimeState RuntimeState { get; }
        /// <summary>
        /// Supplies VuMeterReferenceLevel and DualGraphView, which this class reads when copying
        /// settings and on view changes.
        /// </summary>
        protected abstract IVsmView ViewSettings { get; }
        protected abstract bool SnapshotModeButtonVisible { get; }
       
        #endregion Gets And Sets 
        #region Protected Methods (11) 

        /// <summary>
        /// Called from AddEventListeners after the panel and volume subscriptions and before
        /// TestModalitySetupRequired. eventContainer is protected, so subscriptions added to it
        /// here are dropped by the same RemoveAll.
        /// </summary>
        protected abstract void AddSpecificEvents();
       
        /// <summary>
        /// The three selection properties are kept by the subclass. FileSelection is written when
        /// the signal panel picks a file and read when the File source is chosen.
        /// SoundSourceSelection is written only after a successful source switch.
        /// </summary>
        protected abstract string FileSelection { get; set; }
        protected abstract int CdTrackSelection { get; set; }
        protected abstract SoundControl.SoundSource SoundSourceSelection { get; set; }

        /// <summary>
        /// Called during construction and whenever the record state or player sound source changes.
        /// </summary>
        public abstract void UpdateSimulationRadioButtons();

        /// <summary>
        /// Uses the same scaling as InitSettings: a VuMeterReferenceLevel of 65 gives an indicator
        /// level of 650. It is not subscribed in this class, so a subclass has to wire it.
        /// </summary>
        protected void AudiogramMeasurementSettings_Changed(object sender, System.EventArgs e)
        {
            if (signal != null)
            {
                signal.SignalIndicatorReferenceLevel = this.ViewSettings.VuMeterReferenceLevel * 10;
            }
        }

        protected void OnSignalStopButtonPressedPlayerStopped(object sender, System.EventArgs e)
        {
            if (SignalStopButtonPressedPlayerStopped != null)
            {
                SignalStopButtonPressedPlayerStopped(sender, e);
            }
        }

        protected abstract void signal_CDDriveChange(object sender, System.EventArgs e);

        /// <summary>
        /// Subscribed to the signal panel's stop-pressed event; the base version does nothing, so
        /// overriding it is the hook for that event.
        /// </summary>
        protected virtual void signal_SignalStopButtonPressedPlayerStopped(object sender, System.EventArgs e)
        {
        }

        protected abstract void measurement_ResetPeakHoldChange(object sender, System.EventArgs e);

        /// <summary>
        /// Asked once per successful source switch; its result sets the signal panel's indicator
        /// state for that source.
        /// </summary>
        protected abstract bool SignalIndicatorEnabled(SoundControl.SoundSource soundSource);

        #endregion Protected Methods 
        #region Private Methods (29) 

        /// <summary>
        /// Subscriptions are grouped by which sub-panels exist; the player and runtime-state events
        /// tied to a panel are subscribed only inside that panel's null check. Event names are
        /// passed as strings, so they must match the source's event names exactly, and the compiler
        /// does not check them. Always returns true.
        /// </summary>
        private bool AddEventListeners()
        {
            if (signal != null)
            {
             
                // When the signal panel reports Disposed, every listener registered here is
                // removed.
                eventContainer.Add(signal, "Disposed", new System.EventHandler(this.PlayerConfiguration_Disposed));

                eventContainer.Add(signal, "RepeatPlayingChange", new System.EventHandler<EventArgs<bool>>(this.signal_RepeatPlayingChange));
                eventContainer.Add(signal, "SnapshotModeChange", new System.EventHandler<EventArgs<bool>>(this.signal_SnapshotModeChange));
                eventContainer.Add(signal, "CheckBoxRepeatEnabledChanged", new System.EventHandler<EventArgs<bool>>(this.signal_CheckBoxRepeatEnabledChanged));
                eventContainer.Add(signal, "CheckBoxSnapshotModeEnabledChanged", new System.EventHandler<EventArgs<bool>>(this.signal_CheckBoxSnapshotModeEnabledChanged));
                eventContainer.Add(signal, "SnapshotClick", new System.EventHandler(this.signal_SnapshotClick));
                eventContainer.Add(signal, "ButtonSignalRecordingEnabledChanged", new System.EventHandler<EventArgs<bool>>(this.signal_ButtonSignalRecordingEnabledChanged));
                eventContainer.Add(signal, "ButtonSignalPlayPauseEnabledChanged", new System.EventHandler<EventArgs<bool>>(this.signal_ButtonSignalPlayPauseEnabledChanged));
                
                
                eventContainer.Add(signal, "PlayChange", new System.EventHandler<EventArgs<bool>>(signal_PlayChange));
                eventContainer.Add(signal, "SignalStopButtonPressedPlayerStopped", new System.EventHandler<EventArgs<bool>>(this.signal_SignalStopButtonPressedPlayerStopped));
                eventContainer.Add(signal, "SignalStopButtonPressedPlayerNotStopped", new System.EventHandler<EventArgs<bool>>(this.signal_SignalStopButtonPressedPlayerNotStopped));
                eventContainer.Add(signal, "SoundFileChange", new System.EventHandler<EventArgs<String>>(this.signal_SoundFileChange));
                eventContainer.Add(signal, "SoundSourceChange", new System.EventHandler(this.signal_SoundSourceChange));
                eventContainer.Add(signal, "PauseChange", new System.EventHandler<EventArgs<bool>>(this.signal_PauseChange));
                eventContainer.Add(signal, "RecordChange", new System.EventHandler<EventArgs<bool>>(this.signal_RecordChange));
                eventContainer.Add(signal, "RecordPauseChange", new System.EventHandler<EventArgs<bool>>(this.signal_RecordPauseChange));
                eventContainer.Add(signal, "CDDriveChange", new System.EventHandler(this.signal_CDDriveChange));
                eventContainer.Add(signal, "CDTrackNoChange", new System.EventHandler(this.signal_CDTrackNoChange));
                eventContainer.Add(signal, "RefreshCdList", new System.EventHandler(this.signal_RefreshCdList));

                // These player subscriptions sit inside the signal check, so a panel without a
                // signal part gets no player playback, CD, record-state or VU updates.
                eventContainer.Add(this.PlayerControl, "RepeatPlayingChanged", new System.EventHandler<EventArgs<bool>>(this.PlayerControl_RepeatPlayingChanged));
                eventContainer.Add(this.PlayerControl, "CdIsPresentChangedAsync", new System.EventHandler<EventArgs<bool>>(this.PlayerControl_CdIsPresentChanged));

                eventContainer.Add(this.PlayerControl, "RemainingTimeChangedSync", new System.EventHandler<EventArgs<TimeSpan>>(this.PlayerControl_RemainingTimeChanged));
                eventContainer.Add(this.PlayerControl, "MicrophoneSensitivityChanged", new System.EventHandler<EventArgs<double>>(this.PlayerControl_MicrophoneSensitivityChanged));
                
                eventContainer.Add(this.PlayerControl, "RecordStateChangedSync", new System.EventHandler<EventArgs<PlayState>>(this.PlayerControl_RecordStateChanged));
                eventContainer.Add(this.PlayerControl, "SoundSourceSelectionChanged", new System.EventHandler<EventArgs<SoundControl.SoundSource>>(this.PlayerControl_SoundSourceSelectionChanged));
                eventContainer.Add(this.PlayerControl, "CurrentCdDriveChanged", new System.EventHandler<EventArgs<char>>(this.PlayerControl_CurrentCdDriveChanged));

                eventContainer.Add(this.PlayerControl, "VuDataChangedSync", new System.EventHandler<EventArgs<BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData>>(this.PlayerControl_VuDataChanged));

                eventContainer.Add(this.RuntimeState, "LiveSourceEnableChanged", new BoolEventHandler(runtimeState_LiveSourceEnableChanged));

            }

            if (volume != null)
            {
                eventContainer.Add(volume, "VolumeChange", new System.EventHandler(volume_VolumeChange));
                eventContainer.Add(volume, "SingleSpeakerVolumeChange", new System.EventHandler(this.volume_SingleSpeakerVolumeChange));
                eventContainer.Add(volume, "MicrophoneChange", new System.EventHandler(this.volume_MicrophoneChange));
                // The microphone-sensitivity enable flag is tracked only when a volume panel
                // exists to show it.
                eventContainer.Add(RuntimeState, "MicrophoneSensitivityEnableChanged", new BoolEventHandler(runtimeState_MicrophoneSensitivityEnableChanged));
            }
            if (this.simulation != null)
            {
                eventContainer.Add(simulation, "EarSelectionChange", new System.EventHandler<EventArgs<EarStates>>(this.simulation_EarSelectionChange));
                eventContainer.Add(simulation, "SimulatedChange", new System.EventHandler<EventArgs<bool>>(this.simulation_SimulatedChange));
                eventContainer.Add(simulation, "TalkOverChange", new System.EventHandler<EventArgs<bool>>(this.simulation_TalkOverChange));

                // Simulation mode and talk-over changes from the player are subscribed only with a
                // simulation panel. PlayerControl_TalkOverStateChanged relies on this, since it
                // writes to simulation without a null check.
                eventContainer.Add(this.PlayerControl, "SimulationModeChanged", new System.EventHandler<EventArgs<bool>>(this.PlayerControl_SimulationModeChanged));
                eventContainer.Add(this.PlayerControl, "TalkOverStateChanged", new System.EventHandler<EventArgs<bool>>(this.PlayerControl_TalkOverStateChanged));

                eventContainer.Add(this.RuntimeState, "EarSelectionChanged", new EarSelectionEventHandler(this.RuntimeState_EarSelectionChanged));
                eventContainer.Add(this.RuntimeState, "TalkOverEnableChanged", new BoolEventHandler(runtimeState_TalkOverEnableChanged));
            }

            if (this.measurement != null)
            {
                eventContainer.Add(measurement, "ResetPeakHoldChange", new System.EventHandler(this.measurement_ResetPeakHoldChange));
                eventContainer.Add(measurement, "ClearAllCurvesChange", new System.EventHandler(this.measurement_ClearAllCurvesChange));
                eventContainer.Add(measurement, "EarSelectionChange", new System.EventHandler<EventArgs<EarStates>>(this.measurement_EarSelectionChange));
                eventContainer.Add(this.RuntimeState, "EarSelectionChanged", new EarSelectionEventHandler(this.RuntimeState_EarSelectionChanged));
            }
            eventContainer.Add(this.PlayerControl, "CurrentVolumeChanged", new System.EventHandler<EventArgs<Volume>>(this.PlayerControl_CurrentVolumeChanged));
            eventContainer.Add(this.PlayerControl, "SingleSpeakerVolumeChanged", new System.EventHandler<EventArgs<double>>(this.PlayerControl_SingleSpeakerVolumeChanged));

            // Subclass subscriptions are added here, after the shared ones and before
            // TestModalitySetupRequired.
            AddSpecificEvents();

            eventContainer.Add(this.PlayerControl, "TestModalitySetupRequired", new System.EventHandler(this.PlayerControl_TestModalitySetupRequired));

            return true;
        }

        /// <summary>
        /// Stores the panel and its four parts, then refreshes the simulation radio buttons and
        /// slider for the parts that exist. Always returns true.
        /// </summary>
        private bool InitControlPanel(IControlPanel controlPanel)
        {
            this.controlPanel = controlPanel;
            signal = controlPanel.Signal;
            simulation = controlPanel.Simulation;
            volume = controlPanel.Volume;
            measurement = controlPanel.Measurement;

            if (simulation != null)
            {
                UpdateSimulationRadioButtons();
            }
            if (volume != null)
            {
                this.SetSlider();
            }

            return true;
        }

        /// <summary>
        /// Puts the signal panel on File source with play off and fixed volume-view limits. It
        /// seeds the volume and microphone sliders from the player's current levels, so
        /// PlayerControl must be usable during construction. SetSlider runs a second time here when
        /// a volume panel exists. Always returns true.
        /// </summary>
        private bool InitDefaultSettings()
        {
            if (signal != null)
            {
                signal.SoundSource = SoundControl.SoundSource.File;
                signal.Play = false;
                signal.VolumeView.MeanPeakOn = false;
                signal.VolumeView.WarningThresholdOn = true;
                signal.VolumeView.WarningThresholdValue = 650;
                signal.VolumeView.Minimum = 400;
                signal.VolumeView.Maximum = 900;
                signal.VolumeView.Value = 0;

            }
            if (volume != null)
            {
                this.volume.SetVolumeSliders(-21, 21, this.PlayerControl.CurrentVolume.LeftVolume, this.PlayerControl.CurrentVolume.RightVolume, 0, 3, true);
                this.volume.SetMicrophoneSlider(0, 1, this.PlayerControl.MicrophoneLevel, 0.5, 0.1);
                this.SetSlider();
            }
            if (simulation != null)
            {
                simulation.PanelEnabled = true;
            }
            if (measurement != null)
            {
                measurement.PanelEnabled = true;
            }

            return true;
        }

        /// <summary>
        /// Same setup path as IsSetup, without removing listeners; it returns false only when no
        /// validated configuration is available and leaves an already set-up player untouched.
        /// </summary>
        private bool InitPlayer()
        {
           if (!this.PlayerControl.PlayerIsSetup)
            {
                DeviceConfiguration configuration = this.PlayerControl.GetValidatedDeviceConfiguration();
                if (configuration == null)
                {
                    return false;
                }
                this.PlayerControl.SetupPlayer(configuration);
            }
            return true;
        }

        /// <summary>
        /// Copies repeat mode, snapshot-button visibility and reference level from the player and
        /// view settings. Ear selection comes from RuntimeState. LeftRightOrder is false for
        /// BinauralMode.Single and true for any other mode, on both measurement and simulation.
        /// Always returns true.
        /// </summary>
        private bool InitSettings()
        {
            if (signal != null)
            {
                signal.RepeatPlaying = this.PlayerControl.RepeatPlaying;
                signal.SnapshotModeButtonVisible = this.SnapshotModeButtonVisible;
                // Scaled by 10: a reference level of 70 becomes 700.
                signal.SignalIndicatorReferenceLevel = this.ViewSettings.VuMeterReferenceLevel * 10;
            }
            if (this.measurement != null)
            {
                measurement.EarSelection = this.RuntimeState.CurrentEarSelection; 
                if (this.ViewSettings.DualGraphView == BinauralMode.Single)
                {
                    measurement.LeftRightOrder = false;
                }
                else
                {
                    measurement.LeftRightOrder = true;
                }
            }
          
            if (this.simulation != null)
            {
                simulation.EarSelection = this.RuntimeState.CurrentEarSelection;
                if (this.ViewSettings.DualGraphView == BinauralMode.Single)
                {
                    simulation.LeftRightOrder = false;
                }
                else
                {
                    simulation.LeftRightOrder = true;
                }

            }

            return true;
        }

        /// <summary>
        /// The original sender and arguments are not passed on; listeners get this class and
        /// EventArgs.Empty.
        /// </summary>
        private void measurement_ClearAllCurvesChange(object sender, System.EventArgs e)
        {
            if (this.MeasurementClearAllCurvesChange != null)
            {
                this.MeasurementClearAllCurvesChange(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// An ear change on the panel goes to the shared runtime state, not to the player; panels
        /// are updated back through RuntimeState_EarSelectionChanged when that event fires.
        /// </summary>
        private void measurement_EarSelectionChange(object sender, EventArgs<EarStates> e)
        {
            this.RuntimeState.CurrentEarSelection = e.Value;
        }

        private void PlayerConfiguration_Disposed(object sender, System.EventArgs e)
        {
            RemoveEventListeners();
        }

        /// <summary>
        /// This handler and the drive-change handler below do the same thing: reload the CD content
        /// list and reapply the stored track index.
        /// </summary>
        private void PlayerControl_CdIsPresentChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            signal.CdContent = PlayerControl.CdContent;
            signal.CdIndex = this.CdTrackSelection;
        }

        private void PlayerControl_CurrentCdDriveChanged(object sender, BriteMex.Plugin.EventArgs<char> e)
        {
            signal.CdContent = PlayerControl.CdContent;
            signal.CdIndex = this.CdTrackSelection;
        }

        private void PlayerControl_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            this.volume.Volume = e.Value;
        }

        private void PlayerControl_SingleSpeakerVolumeChanged(object sender, EventArgs<double> e)
        {
            this.volume.SingleSpeakerVolume = e.Value;
        }

        /// <summary>
        /// Time updates are dropped while the player is in calibration, and whenever no signal
        /// panel exists.
        /// </summary>
        private void PlayerControl_RemainingTimeChanged(object sender, BriteMex.Plugin.EventArgs<TimeSpan> e)
        {
            if (signal != null && !this.PlayerControl.Calibration)
            {
                signal.TimeCount = e.Value;
            }
        }

        private void PlayerControl_MicrophoneSensitivityChanged(object sender, BriteMex.Plugin.EventArgs<double> e)
        {
            if (this.volume != null)
            {
                this.volume.Microphone = e.Value;
            }
        }

        /// <summary>
        /// Maps the player's record state onto panel buttons. Recording turns off both peak-hold
        /// reset and clear-curves and locks left/right. Stopped turns off only peak-hold reset.
        /// Paused, or any other state, leaves both enabled. For example, Stopped gives
        /// ResetPeakHoldEnabled false, ClearAllCurvesEnabled true and LeftRightEnabled true.
        /// </summary>
        private void PlayerControl_RecordStateChanged(object sender, BriteMex.Plugin.EventArgs<PlayState> e)
        {
            bool resetPeakHold = true;
            bool clearAllCurves = true;
            switch (e.Value)
            {
                case PlayState.Recording:
                    signal.Record = true;
                    resetPeakHold = clearAllCurves = false;
                    break;
                case PlayState.Stopped:
                    signal.Record = false;
                    resetPeakHold = false;
                    clearAllCurves = true;
                    break;
                case PlayState.Paused:
                    signal.Pause = true;
                    break;
            }

            if (this.simulation != null)
            {
                this.UpdateSimulationRadioButtons();
                if (this.simulation != null)
                {
                    // The HIS or HLS button panel, whichever matches the current test modality, is
                    // enabled only when a recording exists.
                    if (this.RuntimeState.CurrentTestModality == TestModality.His)
                    {
                        this.simulation.HisButtonPanelEnable = this.PlayerControl.RecordingExists;
                    }
                    if (this.RuntimeState.CurrentTestModality == TestModality.Hls)
                    {
                        this.simulation.HlsButtonPanelEnable = this.PlayerControl.RecordingExists;
                    }
                }
            }

            if (this.measurement != null)
            {
                measurement.ResetPeakHoldEnabled = resetPeakHold;
                measurement.ClearAllCurvesEnabled = clearAllCurves;
                measurement.LeftRightEnabled = PlayState.Recording != e.Value;
            }

        }

        /// <summary>
        /// Ignored during calibration, so the panel's repeat box keeps its value then.
        /// </summary>
        private void PlayerControl_RepeatPlayingChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (!this.PlayerControl.Calibration)
            {
                this.signal.RepeatPlaying = e.Value;
            }
        }

        private void PlayerControl_SimulationModeChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            this.simulation.SimulationMode = e.Value;
        }

        private void PlayerControl_SnapshotModeChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            signal.SnapshotMode = e.Value;
        }

        /// <summary>
        /// The signal panel is checked for null here. The simulation panel is not, because this
        /// handler is subscribed only when simulation exists.
        /// </summary>
        private void PlayerControl_TalkOverStateChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (signal != null)
            {
                signal.TalkOver = e.Value;
            }

            this.simulation.TalkOver = e.Value;
        }

        /// <summary>
        /// Pushes the new ear selection to whichever panels exist and refreshes the slider. If the
        /// player is recording, it raises PlayerStopStartInitiated, then stops and starts recording
        /// again under the new selection.
        /// </summary>
        private void RuntimeState_EarSelectionChanged(object sender, EarSelectionEventArgs e)
        {
            if (this.measurement != null)
            {
                this.measurement.EarSelection = e.EarSelection;
                this.SetSlider();

                if (this.PlayerControl.PlayingState == PlayState.Recording)
                {
                    if (this.PlayerStopStartInitiated != null)
                    {
                        this.PlayerStopStartInitiated(this, e);
                    }

                    this.PlayerControl.Play(PlayState.Stopped);
                    this.PlayerControl.Play(PlayState.Recording);
                }
            }

            if (this.simulation != null)
            {
                this.simulation.EarSelection = e.EarSelection;
                this.SetSlider();
            }
        }

        private void runtimeState_LiveSourceEnableChanged(object sender, BoolEventArgs e)
        {
            if (signal != null)
            {
                signal.LiveEnabled = e.State;
            }
        }

        private void runtimeState_MicrophoneSensitivityEnableChanged(object sender, BoolEventArgs e)
        {
            if (this.volume != null)
            {
                this.volume.MicrophoneEnabled = e.State;
            }
        }

        /// <summary>
        /// Turning talk-over off also clears an active TalkOver on the simulation and signal
        /// panels. Turning it on only re-enables the control and leaves TalkOver as it was. The
        /// condition at 556 is true only when flag is false and TalkOver is true.
        /// </summary>
        private void runtimeState_TalkOverEnableChanged(object sender, BoolEventArgs e)
        {
            if (simulation != null)
            {
                bool flag = e.State;
                simulation.TalkoverEnabled = flag;
                if (!flag && (simulation.TalkOver != flag))
                {
                    simulation.TalkOver = false;
                }
            }
            if ((signal != null) && (!e.State))
            {
                this.signal.TalkOver = e.State;
            }
        }

        private void signal_ButtonSignalPlayPauseEnabledChanged(object sender, System.EventArgs e)
        {
            if (this.ButtonSignalPlayPauseEnabledChanged != null)
            {
                this.ButtonSignalPlayPauseEnabledChanged(this, e);
            }
        }

        private void signal_ButtonSignalRecordingEnabledChanged(object sender, System.EventArgs e)
        {
            if (this.ButtonSignalRecordingEnabledChanged != null)
            {
                this.ButtonSignalRecordingEnabledChanged(this, e);
            }
        }

        /// <summary>
        /// e is expected to be CdTrackNoEventArgs; any other type makes the cast null and the
        /// property access throw. The track number is stored first. With no CD, the list is cleared
        /// and time set to zero; otherwise time becomes the track's length when TrackCount is at
        /// least the number, and zero otherwise. For example, 10 tracks and number 12 give zero.
        /// </summary>
        private void signal_CDTrackNoChange(object sender, System.EventArgs e)
        {
            int tmpCdIndex = (e as CdTrackNoEventArgs).TrackNo;
            this.CdTrackSelection = tmpCdIndex;
            ICdContent cd = this.PlayerControl.CdContent;
            if (cd == null)
            {
                signal.CdContent = cd;
                signal.TimeCount = TimeSpan.Zero;
            }
            else
            {
                TimeSpan a = cd.TrackCount >= tmpCdIndex ? cd[tmpCdIndex].Length : TimeSpan.Zero;

                signal.TimeCount = a;
            }
        }
        
        private void signal_CheckBoxRepeatEnabledChanged(object sender, System.EventArgs e)
        {
            if (this.CheckBoxRepeatEnabledChanged != null)
            {
                CheckBoxRepeatEnabledChanged(this, e);
            }
        }

        private void signal_CheckBoxSnapshotModeEnabledChanged(object sender, System.EventArgs e)
        {
            if (this.CheckBoxSnapshotModeEnabledChanged != null)
            {
                CheckBoxSnapshotModeEnabledChanged(this, e);
            }
        }


        /// <summary>
        /// e is expected to be EventArgs&lt;bool&gt;. True sends PlayState.Paused to the player and
        /// false sends PlayState.Recording.
        /// </summary>
        private void signal_PauseChange(object sender, System.EventArgs e)
        {
            if (signal == null)
            {
                return;
            }

            if ((e as EventArgs<bool>).Value)
            {
                PlayerControl.Play(PlayState.Paused);

            }
            else
            {
                PlayerControl.Play(PlayState.Recording);
            }
        }


        private void signal_PlayChange(object sender, System.EventArgs e)
        {
            if (this.SignalPlayChange != null)
            {
                this.SignalPlayChange(this, e);
            }
        }


        /// <summary>
        /// Passes the requested state straight to the player.
        /// </summary>
        public void Play(BriteMex.SoundUtility.PlayState playState)
        {
            this.PlayerControl.Play(playState);
        }

        /// <summary>
        /// If the signal panel shows recording, only recording is stopped, through Record, and the
        /// flag is cleared; otherwise playback is stopped. In both cases the panel's Play flag is
        /// cleared. Needs a non-null signal.
        /// </summary>
        public void Stop()
        {
            if (signal.Record)
            {
                this.PlayerControl.Record(PlayState.Stopped);
                signal.Record = false;
            }
            else
            {
                this.PlayerControl.Play(PlayState.Stopped);
            }

            signal.Play = false;
        }

        /// <summary>
        /// Before starting, an existing recording triggers the overwrite prompt. Answering No
        /// returns without starting and without changing signal.Record. Unchecking stops recording
        /// and clears the flag.
        /// </summary>
        private void signal_RecordChange(object sender, System.EventArgs e)
        {
            if (signal == null)
            {
                return;
            }

            if ((e as EventArgs<bool>).Value)
            {
                if (PlayerControl.RecordingExists)
                {
                    string text = OdsResourceManager.Instance.GetString("strRecordingExists");

                    DialogResult dialogResult = ShowWarningDialog(text, MessageBoxButtons.YesNo);

                    if (dialogResult == DialogResult.No)
                    {
                        return;
                    }
                }
                PlayerControl.Record(PlayState.Recording);
                signal.Record = true;
            }
            else
            {
                this.PlayerControl.Record(PlayState.Stopped);
                signal.Record = false;
            }
        }

        /// <summary>
        /// Pausing stops recording through Record(Stopped) and marks the panel paused; resuming
        /// calls Record(Recording) and clears the pause mark.
        /// </summary>
        private void signal_RecordPauseChange(object sender, System.EventArgs e)
        {
            if (signal == null)
            {
                return;
            }

            if ((e as EventArgs<bool>).Value)
            {
                PlayerControl.Record(PlayState.Stopped);
                signal.Pause = true;

            }
            else
            {
                PlayerControl.Record(PlayState.Recording);
                signal.Pause = false;
            }
        }

        private void signal_RefreshCdList(object sender, System.EventArgs e)
        {
            signal.CdContent = PlayerControl.CdContent;
        }

        private void signal_RepeatPlayingChange(object sender, System.EventArgs e)
        {
            PlayerControl.RepeatPlaying = (e as EventArgs<bool>).Value;
        }

        private void signal_SnapshotModeChange(object sender, System.EventArgs e)
        {
            if (this.CheckBoxSnapshotModeChanged != null)
            {
                this.CheckBoxSnapshotModeChanged(this, e);
            }
        }

        private void signal_SnapshotClick(object sender, System.EventArgs e)
        {
           
            if (this.SnapshotClick != null)
            {
                this.SnapshotClick(this, e);
            }
            
        }

        private void signal_SoundFileChange(object sender, EventArgs<string> e)
        {
            FileSelection = e.Value;
        }

        /// <summary>
        /// The record mode is captured only when the event value is false.
        /// </summary>
        private void signal_SignalStopButtonPressedPlayerNotStopped(object sender, EventArgs<bool> e)
        {
            if (!e.Value)
            {
                currentRecordMode = this.RuntimeState.RecordMode;
            }
        }

        /// <summary>
        /// Shared pre-steps run first and re-enable left/right and the HIS/HLS panel. The switch
        /// configures the chosen source; if it fails, the common steps after it are skipped. It
        /// returns false for CD with no drive, after showing a message, and for any other source
        /// value. In both cases the earlier pre-steps have already run.
        /// </summary>
        private bool SoundSourceChangedUpdate(SoundControl.SoundSource sndSrc, IWin32Window owner)
        {
            if (this.measurement != null)
            {
                measurement.LeftRightEnabled = true;
            }

            if (this.simulation != null)
            {
                if (this.RuntimeState.CurrentTestModality == TestModality.His)
                {
                    this.simulation.HisButtonPanelEnable = true;
                }
                if (this.RuntimeState.CurrentTestModality == TestModality.Hls)
                {
                    this.simulation.HlsButtonPanelEnable = true;
                }
            }

            switch (sndSrc)
            {
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.CD:
                    // A null or empty drive list counts as no CD player: the content is cleared,
                    // the message shown and the source left unchanged.
                    char[] cdDrives = this.PlayerControl.AvailableCdDrives();
                    if ((cdDrives != null) && (cdDrives.Length > 0))
                    {
                        this.signal.SetAvailableCDDrives(cdDrives);
                        signal.CdContent = PlayerControl.CdContent;
                    }
                    else
                    {
                        signal.CdContent = null;
                        // owner can be null, for instance when the signal sender is not a Control;
                        // the message box is then shown without a parent window.
                        System.Windows.Forms.MessageBox.Show(owner, "No Available CD-Player", "Play CD");
                        return false;
                    }
                    signal.SoundSource = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.CD;
                    signal.CdIndex = this.CdTrackSelection;
                    signal.RepeatPlaying = this.PlayerControl.RepeatPlaying;
                    if (this.volume != null)
                    {
                        this.volume.SliderLREnabled = true;
                    }
                    break;
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.File:
                    // The signal panel is disabled while source and file are changed and enabled
                    // again after.
                    signal.PanelEnabled = false;
                    signal.SoundSource = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.File;
                    signal.File = FileSelection;
                    signal.PanelEnabled = true;
                    signal.RepeatPlaying = this.PlayerControl.RepeatPlaying;

                    if (this.volume != null)
                    {
                        this.volume.SliderLREnabled = true;
                    }
                    break;
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.LiveSource:
                    signal.PlayRecordEnabled = true;
                    signal.SoundSource = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.LiveSource;
                    if (this.volume != null)
                    {
                        this.volume.SliderLREnabled = true;
                    }
                    break;
                // Bus behaviour depends on whether a recording exists. Without one, repeat is
                // forced off, play/pause is disabled, the HIS/HLS panel for the current modality
                // is disabled and left/right stays locked.
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.Bus:
                    signal.PlayRecordEnabled = true;

                    if (this.PlayerControl.RecordingExists)
                    {
                        signal.RecordedFileExists = true;
                        signal.RepeatPlaying = this.PlayerControl.RepeatPlaying;

                        if (this.volume != null)
                        {
                            this.volume.SliderLREnabled = true;
                        }

                        signal.PlayPauseBtnEnabled = true;
                    }
                    else
                    {
                        signal.RecordedFileExists = false;
                        signal.RepeatPlaying = false;

                        if (this.volume != null)
                        {
                            this.volume.SliderLREnabled = true;
                        }

                        if (this.simulation != null)
                        {
                            this.UpdateSimulationRadioButtons();
                            if (this.simulation != null)
                            {
                                if (this.RuntimeState.CurrentTestModality == TestModality.His)
                                {
                                    this.simulation.HisButtonPanelEnable = false;
                                }
                                if (this.RuntimeState.CurrentTestModality == TestModality.Hls)
                                {
                                    this.simulation.HlsButtonPanelEnable = false;
                                }
                            }
                        }

                        
                        

                        signal.PlayPauseBtnEnabled = false;
                    }

                    if (this.measurement != null)
                    {
                        measurement.LeftRightEnabled = PlayerControl.RecordingExists;
                    }

                    signal.SoundSource = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.Bus;
                    break;
                default:
                    return false;
            }

            // These common steps run only after a successful switch; they copy the live,
            // microphone, volume, simulation and talk-over state from the runtime state and
            // player.
            signal.LiveEnabled = this.RuntimeState.LiveSourceEnable;

            signal.SignalIndicatorEnabled = this.SignalIndicatorEnabled(sndSrc);


            if (this.volume != null)
            {
                this.volume.MicrophoneEnabled = this.RuntimeState.MicrophoneSensitivityEnable;
                this.volume.Volume = this.PlayerControl.CurrentVolume;
                this.volume.Microphone = this.PlayerControl.MicrophoneLevel;
            }

            if (this.measurement != null)
            {
                this.measurement.ResetPeakHoldEnabled = false;
                this.measurement.ClearAllCurvesEnabled = true;
            }

            if (this.simulation != null)
            {
                this.simulation.SimulationMode = this.PlayerControl.Simulation;
                bool talkOverEnabled = this.RuntimeState.TalkOverEnable;
                this.simulation.TalkoverEnabled = talkOverEnabled;
                // Same rule as in runtimeState_TalkOverEnableChanged: a disabled talk-over clears
                // an active TalkOver on the simulation panel.
                if (!talkOverEnabled && ((this.simulation.TalkOver) != talkOverEnabled))
                {
                    this.simulation.TalkOver = false;
                }
            }

            return true;
        }

        /// <summary>
        /// The stored selection changes only when the switch succeeds, so a failed CD switch leaves
        /// SoundSourceSelection at its previous value. The sender, cast to Control, becomes the
        /// owner of any message box.
        /// </summary>
        private void signal_SoundSourceChange(object sender, System.EventArgs e)
        {
            SoundControl.SoundSource soundSource = (e as SoundSourceSelectionEventArgs).SoundSourceSelection;

            bool flag = this.SoundSourceChangedUpdate(soundSource, sender as Control);

            if (!flag)
            {
                return;
            }

            this.SoundSourceSelection = soundSource;
        }

        private void PlayerControl_SoundSourceSelectionChanged(object sender, EventArgs<BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource> e)
        {
            this.signal.SoundSource = e.Value;
            this.UpdateSimulationRadioButtons();
        }

        private void PlayerControl_TestModalitySetupRequired(object sender, System.EventArgs e)
        {
            this.PlayerTestModalitySetup();
        }

        /// <summary>
        /// On success the whole control panel is enabled. A MissingComponentException with a link
        /// shows an install dialog and returns. Any other failure, including that exception without
        /// a URL, shows the player-problem warning with the exception message and clears the signal
        /// panel's file. After a failure the panel's enabled state is left as it was.
        /// </summary>
        private void PlayerTestModalitySetup()
        {
            try
            {
                this.PlayerControl.TestModalitySetup();
                this.controlPanel.PanelEnabled = true;
            }
            catch (Exception ex)
            {
                if (ex is MissingComponentException)
                {
                    ComponentInstallInfo installInfo = (ex as MissingComponentException).InstallInfo;
                    if (installInfo.Url != null)
                    {
                        MessageBoxWithLink messageBox = 
                            new MessageBoxWithLink(
                                installInfo.Title,
                                installInfo.LeadingText,
                                installInfo.LinkText,
                                installInfo.TrailingText,
                                installInfo.Url);
                        messageBox.ShowDialog();
                        return;
                    }
                }
                string warningText = OdsResourceManager.Instance.GetString("strPlayerProblem") + ex.Message;
                this.ShowWarningDialog(warningText, MessageBoxButtons.OK);

                if (signal != null)
                {
                    this.signal.File = "";
                }
            }
        }

        /// <summary>
        /// The meter shows the louder channel: left 0.4 and right 0.7 give 0.7.
        /// </summary>
        private void PlayerControl_VuDataChanged(object sender, EventArgs<BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData> e)
        {
            signal.VUMeterValue = (float) Math.Max(e.Value.VuLeft, e.Value.VuRight);
        }

        private void RemoveEventListeners()
        {
            this.eventContainer.RemoveAll();
        }

        private void simulation_EarSelectionChange(object sender, EventArgs<EarStates> e)
        {
            this.RuntimeState.CurrentEarSelection = e.Value;
        }

        private void simulation_SimulatedChange(object sender, EventArgs<bool> e)
        {
            this.PlayerControl.Simulation = e.Value;
        }

        private void simulation_TalkOverChange(object sender, EventArgs<bool> e)
        {
            this.PlayerControl.TalkOver(e.Value);
        }

        private void volume_MicrophoneChange(object sender, System.EventArgs e)
        {
            this.PlayerControl.MicrophoneLevel = (e as EventArgs<double>).Value;
        }

        private void volume_SingleSpeakerVolumeChange(object sender, System.EventArgs e)
        {
            this.PlayerControl.SingleSpeakerVolume = (e as EventArgs<double>).Value;
        }

        /// <summary>
        /// The player's existing volume object is updated in place through Initialize instead of
        /// being replaced.
        /// </summary>
        private void volume_VolumeChange(object sender, System.EventArgs e)
        {
            this.PlayerControl.CurrentVolume.Initialize((e as EventArgs<Volume>).Value);
        }

        #endregion Private Methods 

        #region Default Properties (1) 

        public bool Started
        {
            get { return started; }
        }

        #endregion Default Properties 



        /// <summary>
        /// Applies the same Single-to-false, otherwise-true LeftRightOrder mapping as InitSettings;
        /// it is not subscribed in this class, so a subclass has to wire it to its view-settings
        /// event.
        /// </summary>
        protected void configuration_ViewSettingsChanged(object sender, System.EventArgs e)
        {
            if (this.simulation != null)
            {
                if (this.ViewSettings.DualGraphView == BinauralMode.Single)
                {
                    simulation.LeftRightOrder = false;
                }
                else
                {
                    simulation.LeftRightOrder = true;
                }
            }

            if (this.measurement != null)
            {
                if (ViewSettings.DualGraphView == BinauralMode.Single)
                {
                    this.measurement.LeftRightOrder = false;
                }
                else
                {
                    this.measurement.LeftRightOrder = true;
                }
            }
        }

        /// <summary>
        /// Called during construction and on every ear-selection change, so it must work before the
        /// derived constructor has run.
        /// </summary>
        public abstract void SetSlider();
    }
}
