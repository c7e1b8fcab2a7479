namespace BriteMex.Plugin.Rem.UI.Process
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Diagnostics;
    using Jalvetro.Framework.DI.Interface;
    using IxbeVel.MediaConfiguration;
    using BriteMex.Plugin.Rem.UI.Components;
    using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
    using BriteMex.Plugin.Rem.UI.ComponentTools;
    using static BriteMex.Plugin.Rem.Types;
    using Utility;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Logic.ServiceInterface;
    using ExceptionHandler = BriteMex.Plugin.Rem.UI.ComponentTools.ExceptionHandler;

    /// <summary>
    /// NoiseReduction is a class that implements script for control the
    /// TestModalityNoiseReduction User Interface.
    ///
    /// <para>This part of class file contains the initialization,
    /// IDispose implementation and all event handlers.</para>
    /// </summary>
    /// <seealso cref="RemBase" />
    public class NoiseReduction : RemBase, IDisposable
    {
        /// <summary>
        /// The noise reduction control
        /// </summary>
        private Components.NoiseReduction noiseReduction;

        /// <summary>
        /// The noise reduction view settings
        /// </summary>
        private NoiseReductionView noiseReductionViewSettings;

        /// <summary>
        /// The current button configuration
        /// </summary>
        private IButtonConfig currentButtonConfig;

        /// <summary>
        /// The timer variable
        /// </summary>
        private Timer timer;

        /// <summary>
        ///  Initializes a new instance of the <see cref="NoiseReduction" /> class.
        /// </summary>
        /// <param name="lazyResolver">for the Ioc container resolve</param>
        public NoiseReduction(ILazyResolve lazyResolver) : base(TestModality.RE_NoiseReduction, LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings, LogicSingleton.ServiceInterface.Configuration.NoiseReductionMeasurementSettings, lazyResolver)
        {
            // The three buttons map to the first three entries of NoiseReductionButtonConfig in
            // order, so that list must hold at least three items or construction throws.
            this.buttonConfigurations.Add(MeasureButton.NRIG, LogicSingleton.ServiceInterface.Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig[0]);
            this.buttonConfigurations.Add(MeasureButton.NRA, LogicSingleton.ServiceInterface.Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig[1]);
            this.buttonConfigurations.Add(MeasureButton.NRB, LogicSingleton.ServiceInterface.Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig[2]);
        }

        /// <summary>
        /// Visibles the UI.
        /// </summary>
        protected override void BorrowToolBarForOTM()
        {
            base.BorrowToolBarForOTM();
            this.noiseReduction.ShowDeltaButton = true;
        }

        /// <summary>
        /// Enables the Noise Reduction test modality.
        /// </summary>
        /// <param name="updateAll">if set to <c>true</c> [update all].</param>
        protected internal override void EnableTestModality(bool updateAll)
        {
            // Binaural presentation always forces both ears into view before the modality is
            // enabled.
            if (this.configuration.NoiseReductionViewSettings.PresentationMode == Aurality.BINAURAL)
            {
                this.RunTimeState.ViewEarSelection = EarStates.Both;
            }

            // Visible elements are built once, on the first enable, and only when memory
            // optimization is on.
            if (!this._isInitialized && this._isMemoryOptimizationEnabled)
            {
                RemBaseComponent.InitializeVisibleElements();
                this._isInitialized = true;
            }

            // Redraw is held off while the primary graph and base state change, and the finally
            // block resumes it even if enabling throws.
            base.RemBaseComponent.SuspendRedraw();
            try
            {
                this.noiseReduction.SetPrimaryGraphs(this.noiseReductionViewSettings.PrimaryGraphs);
                base.EnableTestModality(updateAll);
            }
            finally
            {
                base.RemBaseComponent.ResumeRedraw();
            }
        }

       /// <summary>
       /// Handles the ViewEarSelectionChanged event of the RunTimeState control.
       /// </summary>
       /// <param name="testModality">The test modality.</param>
       /// <param name="newValue">The new value.</param>
       /// <param name="oldValue">The old value.</param>
       protected override void RunTimeState_ViewEarSelectionChanged(TestModality testModality, EarStates newValue, EarStates oldValue)
        {
            // The binaural graph needs both ears, so choosing a single ear falls back to graph A
            // before the base handler runs.
            if (this.noiseReductionViewSettings.PrimaryGraphs == GraphLocation.GraphBinaural && newValue != EarStates.Both)
            {
                this.noiseReductionViewSettings.PrimaryGraphs = GraphLocation.GraphA;
            }

        base.RunTimeState_ViewEarSelectionChanged(testModality, newValue, oldValue);
        }

        /// <summary>
        /// Gets the main control.
        /// </summary>
        protected internal override UserControl MainControl
        {
            get
            {
                return this.noiseReduction;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [on top mode].
        /// </summary>
        public bool OnTopMode
        {
            get
            {
                return RunTimeState.OnTopMode;
            }
        }

        /// <summary>
        /// Gets the player configuration.
        /// </summary>
        /// <value>
        /// The player configuration.
        /// </value>
        protected override PlayerConfigurationBase PlayerConfiguration
        {
            get
            {
                // The player configuration is built lazily once; after that the cached instance is
                // returned and events are not wired again.
                if (this.localPlayerConfiguration != null)
                {
                    return (PlayerConfigurationNoiseReduction)this.localPlayerConfiguration;
                }

                this.localPlayerConfiguration = new PlayerConfigurationNoiseReduction(this.RemBaseComponent.GetControlPanel(), this.buttonConfigurations);
                this.localPlayerConfiguration.InitializeControlPanel();
                this.AddPlayerConfigurationEvents();
                return (PlayerConfigurationNoiseReduction)this.localPlayerConfiguration;
            }
        }

        /// <summary>
        /// Enables the open REM calibration.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        protected internal override void EnableOpenREMCalibration(bool enable)
        {
            this.PlayerConfiguration.MeasurementExpando.SetOpenREMCalibrationVisible(enable);
            this.RemBaseComponent.EnableOpenRemCalibrationMenuItem(enable);
            base.EnableOpenREMCalibration(enable);
        }

        /// <summary> Shortcut play button clicked. </summary>
        /// <param name="button">
        /// The measure Button.
        /// </param>
        protected override void ShortcutPlayClicked(MeasureButton button)
        {
            this.StartShortcutPlay(button);
        }

        /// <summary>
        /// Handles the click for buttons.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        /// <returns>Returns bool.</returns>
        protected internal override bool HandleButtonClick(EventArgs<MeasureButton> e)
        {
            if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Stop)
            {
                var config = (NoiseReductionButtonConfig)this.buttonConfigurations[e.Value];
                // The warning is only shown while the player is stopped, so clicks during playback
                // never prompt.
                if (config.DurationTime > config.Sound.Duration)
                {
                    if (ExceptionHandler.ShowWarningDialog(ErrorCode.InfoError, StringResource.NoiseReductionDurationWarning, MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        // Returning true tells the caller the click was consumed, so a cancelled
                        // warning stops the measurement from starting.
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get ButtonConfig for TM tabs
        /// </summary>
        /// <param name="button">measure button</param>
        /// <returns>button config list</returns>
        protected internal override List<IButtonConfig> CreateButtonConfigList(MeasureButton button)
        {
            List<IButtonConfig> config = null;

            try
            {
                switch (button)
                {
                    case MeasureButton.NRIG:
                    case MeasureButton.NRA:
                    case MeasureButton.NRB:
                        NoiseReductionButtonConfig masterConfigLabel = (NoiseReductionButtonConfig)this.buttonConfigurations[button];
                        config = new List<IButtonConfig>();

                        NoiseReductionButtonConfig labelConfigSpectraRecordingPlayback = (NoiseReductionButtonConfig)masterConfigLabel.Clone();
                        // Each button owns two consecutive curve slots, so the label copy uses
                        // ButtonIndex * 2, for example 0, 2 and 4 for the three buttons.
                        labelConfigSpectraRecordingPlayback.SetButtonIndex(masterConfigLabel.ButtonIndex * 2);
                        labelConfigSpectraRecordingPlayback.SpectrumType = Data.StateStore.SpectrumType.LABEL;

                        // The label copy is remembered so the play timer can snapshot into the
                        // slot that follows it.
                        this.currentButtonConfig = labelConfigSpectraRecordingPlayback;
                        config.Add(CloneButtonConfig(labelConfigSpectraRecordingPlayback));
                        break;
                }
            }
            catch
            {
                config = null;
            }

            return config;
        }

        /// <summary>
        /// Deletes the curves in pair.
        /// </summary>
        /// <param name="measureButton">The measure button.</param>
        protected internal override void DeleteCurvesInPair(MeasureButton measureButton)
        {
            // Deletes the first slot of the button's pair; in delta view DeleteCurve then removes
            // both its low and high partners.
            this.DeleteCurve(this.RunTimeState.MeasurementEarSelection, this.buttonConfigurations[measureButton].ButtonIndex * 2);
        }

        /// <summary>
        /// Handles the PlayStateChanged event of the PlayerControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs{PlayStateInfo}"/> instance containing the event data.</param>
        protected internal override void PlayerControl_PlayStateChangedSync(object sender, EventArgs<PlayStateInfo> e)
        {
            if (e.Value.PlayState == BriteMex.SoundUtility.PlayState.Play)
            {
                // A new one-shot timer is created on each Play; any earlier timer is stopped
                // first, so a second Play without a stop in between does not leave it running.
                this.StopTimer();
                this.timer = new Timer();
                this.timer.Interval = 1000;
                this.timer.Start();
                // The handler is attached after Start, which is harmless because a Windows Forms
                // timer ticks on the UI thread only after this method returns.
                this.timer.Tick += this.Timer_Tick;
            }
            else
            {
                this.StopTimer();
            }

            base.PlayerControl_PlayStateChangedSync(sender, e);
        }

        /// <summary>
        /// Updates the curve visibility.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs{PlayStateInfo}"/> instance containing the event data.</param>
        protected internal override void UpdateCurveVisibility(EventArgs<PlayStateInfo> e)
        {
            // Curve ids shown on the graph are one higher than the play index, for example index 2
            // highlights curve 3.
            this.RemBaseComponent.CurrentCurveId = e.Value.Index + 1;
            if (e.Value.EarStates == EarStates.Left || e.Value.EarStates == EarStates.Both)
            {
                this.SetCurveVisibility(Ear.Left, e.Value.Index, true);
                this.RemBaseComponent.HighlightCurve(Ear.Left, e.Value.Index + 1, LogicSingleton.ServiceInterface.Storage[Ear.Left].Record);
            }

            if (e.Value.EarStates == EarStates.Right || e.Value.EarStates == EarStates.Both)
            {
                this.SetCurveVisibility(Ear.Right, e.Value.Index, true);
                this.RemBaseComponent.HighlightCurve(Ear.Right, e.Value.Index + 1, LogicSingleton.ServiceInterface.Storage[Ear.Right].Record);
            }
        }

        /// <summary>
        /// Event gets called when recorded data is changed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        protected override void Storage_RecordedDataChanged(object sender, System.EventArgs e)
        {
            this.RecalculatePredictedUcl();

            this.RemBaseComponent.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, false, false, FilteredCurveVisibility(this.commonView.CurveVisibility), CurveSelectability(this.commonView.CurveVisibility), this.commonView.ViewMode);

            if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Play && !LogicSingleton.ServiceInterface.Configuration.RemViewSettings.ShowRecordedCurves)
            {
                // The left ear's curve count is used for both ears, so both arrays are assumed to
                // be the same length.
                int numCurves = this.commonView.CurveVisibility[Ear.Left].Length;
                Visibility visibility = new Visibility(numCurves);

                foreach (Ear ear in EarValues)
                {
                    for (int i = 0; i < numCurves; i++)
                    {
                        // During playback with recorded curves hidden, only the curve at
                        // CurrentCurveId stays visible on each ear.
                        if (i == this.RemBaseComponent.CurrentCurveId)
                        {
                            visibility[ear][i] = true;
                        }
                        else
                        {
                            visibility[ear][i] = false;
                        }
                    }
                }

                this.RemBaseComponent.SetCurvesVisibility(visibility);
            }

            this.UpdateREUGAvailabilityTextOnGraph();

            this.UpdateRECDAvailabilityTextOnGraph();

            this.UpdateOverlaySelection();
        }

        /// <summary>
        /// Gets the button configuration.
        /// </summary>
        /// <param name="buttonIndex">The button index.</param>
        /// <returns></returns>
        protected override IButtonConfig GetButtonConfig(int buttonIndex)
        {
            IButtonConfig config = null;
            foreach (var item in this.buttonConfigurations)
            {
                // The test depends only on buttonIndex, so the loop body runs at most once;
                // indexes 0-1, 2-3 and 4-5 map to the three buttons and anything else returns
                // null, including when the dictionary is empty.
                if (buttonIndex == 0 || buttonIndex == 1)
                {
                    config = this.buttonConfigurations[MeasureButton.NRIG];
                    break;
                }
                else if (buttonIndex == 2 || buttonIndex == 3)
                {
                    config = this.buttonConfigurations[MeasureButton.NRA];
                    break;
                }
                else if (buttonIndex == 4 || buttonIndex == 5)
                {
                    config = this.buttonConfigurations[MeasureButton.NRB];
                    break;
                }
            }

            return config;
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        private void StopTimer()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// Timer tick method to take snapshot of activated curve beyond max index of RemView.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped first so the snapshot is taken exactly once, about one second
            // after playback started.
            this.StopTimer();
            if (this.currentButtonConfig != null)
            {
                // Snapshot index is the label index plus one; for example NRA with ButtonIndex 1
                // gives label 2 and snapshot 3.
                LogicSingleton.ServiceInterface.PlayerControl.SnapShot(this.currentButtonConfig.ButtonIndex + 1, false);
            }
        }

        /// <summary>
        /// Gets the noise reduction user interface.
        /// </summary>
        /// <returns></returns>
        public new ITestModalityUI GetUi()
        {
            OdsTrace.Instance.WriteInfo("NoiseReduction GetUi");
            this.noiseReductionViewSettings = LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings;

            if (this.noiseReduction == null)
            {
                ControlPanelNoiseReduction controlPanel = new ControlPanelNoiseReduction(TestModality.RE_NoiseReduction, LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState, LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(IxbeVel.MediaConfiguration.TestModalityFlag.NoiseReduction), this.buttonConfigurations, LogicSingleton.ServiceInterface.Configuration);
                // This handler is added only when the control is first created, so it is
                // subscribed once per instance.
                LogicSingleton.ServiceInterface.MediaConfigurations.MediaConfigurationCacheChanged += this.MediaConfigurations_MediaConfigurationCacheChanged;
                this.noiseReduction = new Components.NoiseReduction(controlPanel, LogicSingleton.ServiceInterface.Configuration, LogicSingleton.IsStandalone, Data.StateStore.TestType.NoiseReduction, LogicSingleton.ServiceInterface.RuntimeState, LogicSingleton.ServiceInterface.Storage, LogicSingleton.ServiceInterface.AudiogramData, LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea);
                this.noiseReduction.SuspendRedraw();
                try
                {
                    this.noiseReduction.HelpNamespace = LogicSingleton.GetHelpNamespace();
                    this.noiseReduction.HelpKeyword = HelpInfo.strHelpKeywordNoiseReduction;

                    // The overlay selection must be loaded from settings before the base GetUi
                    // builds the view that uses it.
                    this.currentOverlaySelection = this.noiseReductionViewSettings.CurrentOverlaySelection;
                    this.GetUi(this.noiseReduction);

                    this.UpdateOverlaySelection();
                    this.InitViewEarSelection(this.noiseReductionViewSettings.PresentationMode);
                }
                finally
                {
                    this.noiseReduction.ResumeRedraw();
                }
            }
            else
            {
                // On later calls the control already exists, so only the control panel is
                // reinitialized; this assumes the player configuration has been created by then.
                this.localPlayerConfiguration.InitializeControlPanel();
            }

            return this.noiseReduction;
        }

        /// <summary>
        /// Handles the MediaConfigurationCacheChanged event of the MediaConfigurations control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MediaConfigurations_MediaConfigurationCacheChanged(object sender, System.EventArgs e)
        {
            // Sounds are reloaded from the media cache so the control panel lists the current
            // noise reduction sounds.
            this.localPlayerConfiguration.UpdateSounds(LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(IxbeVel.MediaConfiguration.TestModalityFlag.NoiseReduction));
        }

        /// <summary>
        /// Adds the event listeners.
        /// </summary>
        protected override void AddEventListeners()
        {
            this.eventContainer.Add(
                this.RemBaseComponent,
                "remMnuViewGainEvent",
                new System.EventHandler(this.noiseReduction_remMnuViewGain_Click));

            this.eventContainer.Add(
                this.RemBaseComponent,
                "remMnuViewResponseEvent",
                new System.EventHandler(this.noiseReduction_remMnuViewResponse_Click));

            this.eventContainer.Add(
                this.RemBaseComponent,
                "remMnuViewSplEvent",
                new System.EventHandler(this.noiseReduction_remMnuViewSpl_Click));

            this.eventContainer.Add(
                this.RemBaseComponent,
                "remMnuViewHlEvent",
                new System.EventHandler(this.noiseReduction_remMnuViewHl_Click));

            this.eventContainer.Add(
                this.RemBaseComponent,
                "remMnuViewDeltaViewEvent",
                new System.EventHandler(this.noiseReduction_remMnuViewDeltaView_Click));

            this.eventContainer.Add(
                this.noiseReduction,
                "DoubleClick",
                new EventHandler<EventArgs<GraphLocation>>(this.noiseReduction_DoubleClick));

            base.AddEventListeners();
        }

        /// <summary>
        /// Visibility of the Delta View
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void noiseReduction_remMnuViewDeltaView_Click(object sender, System.EventArgs e)
        {
            this.noiseReductionViewSettings.DeltaView = !this.noiseReductionViewSettings.DeltaView;
        }

        /// <summary>
        /// Handle the change in delta view
        /// </summary>
        /// <param name="deltaView">The delta view</param>
        protected override void DeltaViewChanged(bool deltaView)
        {
            this.noiseReduction.DeltaView = this.noiseReductionViewSettings.DeltaView;

            this.RemBaseComponent.UpdateYUnit(LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode);

            this.UpdateOverlaySelection();

            // The name reads the other way round: this is true when playback is stopped, so the
            // two flags passed below are true only while something is playing.
            bool isPlaying = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Stop;
            this.noiseReduction.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, !isPlaying, !isPlaying, FilteredCurveVisibility(this.commonView.CurveVisibility), CurveSelectability(this.commonView.CurveVisibility), this.commonView.ViewMode);
        }

        /// <summary>
        /// Set View Mode by context menu for REIG.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void noiseReduction_remMnuViewREIG_Click(object sender, System.EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.ORIG;
        }

        /// <summary>
        /// Set View Mode by context menu for PAA.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void noiseReduction_remMnuViewPAA_Click(object sender, System.EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.PAA;
        }

        /// <summary>
        /// Set View Mode by context menu for Gain.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void noiseReduction_remMnuViewGain_Click(object sender, System.EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.Gain;
        }

        /// <summary>
        /// Set View Mode by context menu for Response.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void noiseReduction_remMnuViewResponse_Click(object sender, System.EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.Response;
        }

        /// <summary>
        /// Set Scale of SPL Mode by context menu.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void noiseReduction_remMnuViewSpl_Click(object sender, System.EventArgs e)
        {
            this.commonView.ViewModeScale = Shared.Vsm.Types.GraphType.SplLin;
        }

        /// <summary>
        /// Set Scale of HL Mode by context menu.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void noiseReduction_remMnuViewHl_Click(object sender, System.EventArgs e)
        {
            this.commonView.ViewModeScale = Shared.Vsm.Types.GraphType.FittingLin;
        }

        /// <summary>
        /// Handles the DoubleClick event of the noiseReduction control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs{GraphLocation}"/> instance containing the event data.</param>
        private void noiseReduction_DoubleClick(object sender, EventArgs<GraphLocation> e)
        {
            this.noiseReductionViewSettings.PrimaryGraphs = e.Value;
        }

        /// <summary>
        /// Handles the OptionsChangedId event of the commonView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgsId{ViewOptionsNotificationID}"/> instance containing the event data.</param>
        protected override void commonView_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            if (e != null)
            {
                switch (e.Id)
                {
                    case ViewOptionsNotificationID.SetREMGraphTypeNRBinaural:
                        // The binaural graph choice is handled here; every other option id goes to
                        // the base handler.
                        this.noiseReduction.SetPrimaryGraphs((GraphLocation)e.ValueObject);
                        break;
                    default:
                        base.commonView_OptionsChangedId(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// Shoulds the show signal reference spectrum.
        /// </summary>
        /// <returns></returns>
        protected override bool ShowSignalReferenceSpectrum()
        {
            // The signal spectrum shows only when both this test's setting and the base rule allow
            // it.
            return this.configuration.NoiseReductionViewSettings.ShowSignalSpectrum && base.ShowSignalReferenceSpectrum();
        }

        /// <summary>
        /// Event handling of Updates the overlays availability.
        /// </summary>
        /// <param name="viewMode">The view mode.</param>
        protected override void UpdateOverlaysAvailability(ViewMode viewMode)
        {
            // Audiogram-style overlays are only offered in Response view; curve-based overlays are
            // always off for this test.
            var availability = viewMode == ViewMode.Response;
            this.RemBaseComponent.PicturesOverlayEnabled = availability;
            this.RemBaseComponent.SeverityOverlayEnabled = availability;
            this.RemBaseComponent.UnusableAreaOverlayEnabled = availability;
            this.RemBaseComponent.SpeechBananaOverlayEnabled = availability;
            this.RemBaseComponent.SpeechLettersOverlayEnabled = availability;
            this.RemBaseComponent.ReferencedAudiogramOverlayEnabled = availability;
            this.RemBaseComponent.PercentileOverlayEnabled = false;
            this.RemBaseComponent.PeakCurveOverlayEnabled = false;
            this.RemBaseComponent.ReferenceCurveOverlayEnabled = false;
            this.RemBaseComponent.TargetCurveOverlayEnabled = false;
            this.RemBaseComponent.UsedReugOverlayEnabled = false;
            this.RemBaseComponent.MeasuredReurReugOverlayEnabled = false;
            this.RemBaseComponent.MeasuredReorReogOverlayEnabled = false;
            this.RemBaseComponent.PersonalSpeechBananaOverlayEnabled = viewMode == ViewMode.Response;
            this.RemBaseComponent.CompressionRatioOverlayEnabled = false;
            this.RemBaseComponent.TinnitusOverlayEnabled = availability;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the NoiseReduction user interfae.
        /// </summary>
        public void Dispose()
        {
            // The control is disposed and cleared before the base, so a second Dispose call skips
            // it.
            if (this.noiseReduction != null)
            {
                this.noiseReduction.Dispose();
                this.noiseReduction = null;
            }

            base.Dispose();
        }
        #endregion

        /// <summary>
        /// Sets the visibility of the specified curve.
        /// </summary>
        /// <param name="curveId">defines the <see cref="int"/> to use.</param>
        /// <param name="visible">defines the <see cref="bool"/> to use.</param>
        protected override void SetCurveVisibility(Ear ear, int curveId, bool visible)
        {
            NoiseReductionView view = LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings;
            if (view.DeltaView)
            {
                // In delta view a curve and its partner always share one visibility state.
                view.CurveVisibility[ear][curveId] = visible;
                view.CurveVisibility[ear][Utility.Delta.GetPartnerId(curveId)] = visible;
            }
            else
            {
                view.CurveVisibility[ear][curveId] = visible;
            }
        }

        /// <summary>
        /// Toggles the curve visibility.
        /// </summary>
        protected override void ToggleCurveVisibility(Ear ear, int curveId)
        {
            NoiseReductionView view = LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings;
            if (view.DeltaView)
            {
                view.CurveVisibility[ear][curveId] = !view.CurveVisibility[ear][curveId];
                // Each of the pair is inverted on its own, so if the two were out of step they
                // stay out of step.
                view.CurveVisibility[ear][Utility.Delta.GetPartnerId(curveId)] = !view.CurveVisibility[ear][Utility.Delta.GetPartnerId(curveId)];
            }
            else
            {
                view.CurveVisibility[ear][curveId] = !view.CurveVisibility[ear][curveId];
            }
        }

        /// <summary>
        /// Deletes the curve. For the Noise Reduction with comparison modes we must consider low and high pairs
        /// </summary>
        /// <param name="ear">the ear</param>
        /// <param name="id">the id</param>
        protected override void DeleteCurve(EarStates ear, int id)
        {
            // In delta view a deletion removes both the low and high curve of the pair.
            if (LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings.DeltaView)
            {
                LogicSingleton.ServiceInterface.DeleteEntry(ear, Utility.Delta.GetLowId(id));
                LogicSingleton.ServiceInterface.DeleteEntry(ear, Utility.Delta.GetHighId(id));
            }
            else
            {
                LogicSingleton.ServiceInterface.DeleteEntry(ear, id);
            }
        }

        /// <summary>
        /// Attaches the TM specific.
        /// </summary>
        protected override void AttachToOnTopWindowTM_Specific()
        {
            // The binaural graph is switched to graph A before delta view is checked, so when
            // binaural was primary, delta view is left as it was.
            if (this.noiseReductionViewSettings.PrimaryGraphs == GraphLocation.GraphBinaural)
            {
                this.noiseReductionViewSettings.PrimaryGraphs = GraphLocation.GraphA;
            }
            else if (this.noiseReductionViewSettings.DeltaView)
            {
                this.noiseReductionViewSettings.DeltaView = false;
            }
        }

        /// <summary>
        /// Detaches the from on top window.
        /// </summary>
        protected override void DetachFromOnTopModeWindowTM_Specific()
        {
            bool restoreDeltaView = this.noiseReductionViewSettings.DeltaView;
            // Delta view is forced on whenever the window is detached; the earlier value is kept
            // only to decide whether the binaural graph comes back.
            this.noiseReductionViewSettings.DeltaView = true; // this is needed, since the diagrams will be badly displayed otherwise.
            // The binaural graph is restored only if delta view was already on before detaching
            // and both ears are being viewed.
            if (restoreDeltaView && this.RunTimeState.ViewEarSelection == EarStates.Both)
            {
                this.noiseReductionViewSettings.PrimaryGraphs = GraphLocation.GraphBinaural;
            }
        }

        /// <summary>
        /// Handles the CopyCurveToClipboardEvent event of the remBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LegendEventArgs{EarStates}"/> instance containing the event data.</param>
        protected override void remBase_CopyCurveToClipboardEvent(object sender, LegendEventArgs<EarStates> e)
        {
            // The partner curve is always copied along with the chosen one, whether or not delta
            // view is on.
            LogicSingleton.ServiceInterface.CopyCurvesToClipboard(e.Ear, new int[] { e.Id, Utility.Delta.GetPartnerId(e.Id) });
        }
    }
}
