/*
 * Adapts the shared REM base logic to the free-style test modality. The constructor maps seven
 * measure buttons to entries of the free-style button configuration. On its first call, GetUi
 * builds the control panel and the Components.FreeStyle view; later calls reuse them. Menu,
 * double-click and view-option events write into freeStyleViewSettings and the view, while the
 * player and record state overrides drive the control panel and menu items. In delta view, curves
 * work in partner pairs from Delta, so visibility toggles, deletes and clipboard copies act on
 * both curves of a pair. For file-based sounds, CalculateSignalReferenceSpectrum rescales the
 * sound's stored LTASS and percentile curves at 161 or 21 points.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic;
using static BriteMex.Plugin.Rem.Types;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using ErrorCode = BriteMex.Plugin.Rem.ErrorCode;
using System.Diagnostics;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// Re-declares IDisposable so that interface calls reach the Dispose defined here, which
    /// releases the view before the base cleanup.
    /// </summary>
    public class FreeStyle : RemBase, IDisposable
    {
        /// <summary>
        /// Stays null until the first GetUi call and is set back to null by Dispose, so anything
        /// that reads it, such as MainControl or the event wiring, depends on GetUi having run.
        /// </summary>
        private Components.FreeStyle freeStyle;
        /// <summary>
        /// Assigned in GetUi from the configuration service, so most handlers below that read it
        /// need GetUi to have been called first.
        /// </summary>
        private FreeStyleView freeStyleViewSettings;
        /// <summary>
        /// Holds the delta-view flag captured on attaching to the on-top window, so detaching can
        /// restore delta view even if attaching switched it off.
        /// </summary>
        private bool wasDeltaBeforeOTM;
        /// <summary>
        /// The three reference curves start at 161 points; CalculateSignalReferenceSpectrum may
        /// swap them for 21-point curves when the low curve resolution is configured.
        /// </summary>
        protected internal Curve curvePercentile_01 = new Curve(CurveType.CurveTypes.Resolution.R161);
        protected internal Curve curvePercentile_70 = new Curve(CurveType.CurveTypes.Resolution.R161);
        protected internal Curve curveLTASS = new Curve(CurveType.CurveTypes.Resolution.R161);

        /// <summary>
        /// Passes the free-style view and measurement settings to the base, then fills
        /// buttonConfigurations before any control panel or player configuration is built from it.
        /// </summary>
        public FreeStyle(Jalvetro.Framework.DI.Interface.ILazyResolve lazyResolver)
            : base(TestModality.FreeStyle,
                   LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings,
                   LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings, lazyResolver)
        {
            // Buttons map to FreeStyleButtonConfig by position: Left to 0, Right to 1, Chirp to 2,
            // Silence to 3, UserFile to 4, Multitone to 5. Play uses the separate
            // FreeStylePlayButton entry, so the collection needs at least six indexed entries.
            buttonConfigurations.Add(MeasureButton.Left, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[0]);
            buttonConfigurations.Add(MeasureButton.Right, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[1]);
            buttonConfigurations.Add(MeasureButton.Chirp, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[2]);
            buttonConfigurations.Add(MeasureButton.Silence, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[3]);
            buttonConfigurations.Add(MeasureButton.UserFile, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[4]);
            buttonConfigurations.Add(MeasureButton.Multitone, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig[5]);
            buttonConfigurations.Add(MeasureButton.Play, LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.FreeStyleButtonConfig.FreeStylePlayButton);
        }

        /// <summary>
        /// Returns the view built by GetUi, so it is null before that call and after Dispose.
        /// </summary>
        protected internal override UserControl MainControl
        {
            get { return freeStyle; }
        }

        public bool OnTopMode
        {
            get { return RunTimeState.OnTopMode; }
        }

        /// <summary>
        /// Diotic presentation forces the stereo ear selection before anything is redrawn. The
        /// one-time element initialisation runs only when memory optimisation is on and it has not
        /// run yet. Redraw is suspended around the graph, weighting and base updates so they show
        /// together, and the finally block resumes it even if one of them throws.
        /// </summary>
        protected internal override void EnableTestModality(bool updateAll)
        {
            if (configuration.FreeStyleViewSettings.PresentationMode == Aurality.Diotic)
            {
                RunTimeState.ViewEarSelection = EarStates.Stereo;
            }

            if (!_isInitialized && _isMemoryOptimizationEnabled)
            {
                RemBaseComponent.InitializeVisibleElements();
                _isInitialized = true;
            }

            RemBaseComponent.SuspendRedraw();

            try
            {
                freeStyle.SetPrimaryGraphs(freeStyleViewSettings.PrimaryGraphs);
                RemBaseComponent.ApplyFrequencyWeigthing(freeStyleViewSettings.FrequencyWeighting);
                base.EnableTestModality(updateAll);
            }
            finally
            {
                RemBaseComponent.ResumeRedraw();
            }
        }

        /// <summary>
        /// Outside on-top mode, a right-hand primary graph is moved back to the left before the
        /// base reacts to the new ear selection.
        /// </summary>
        protected override void RunTimeState_ViewEarSelectionChanged(TestModality testModality, EarStates newValue, EarStates oldValue)
        {
            if (freeStyleViewSettings.PrimaryGraphs == GraphLocation.Right && !RunTimeState.OnTopMode)
            {
                freeStyleViewSettings.PrimaryGraphs = GraphLocation.Left;
            }
            base.RunTimeState_ViewEarSelectionChanged(testModality, newValue, oldValue);
        }

        /// <summary>
        /// Builds the free-style player configuration on first access and then caches it. Its
        /// control panel is initialised and its events are attached only then, so repeated reads do
        /// not attach the events again.
        /// </summary>
        protected override PlayerConfigurationBase PlayerConfiguration
        {
            get
            {
                if (localPlayerConfiguration != null)
                {
                    return (PlayerConfigurationFreeStyle)localPlayerConfiguration;
                }
                localPlayerConfiguration = new PlayerConfigurationFreeStyle(RemBaseComponent.GetControlPanel(), buttonConfigurations);
                localPlayerConfiguration.InitializeControlPanel();
                AddPlayerConfigurationEvents();
                return (PlayerConfigurationFreeStyle)localPlayerConfiguration;
            }
        }

        /// <summary>
        /// Shows or hides the open calibration entry in both the measurement panel and the menu
        /// before the base handling runs. Reading PlayerConfiguration here may create the player
        /// configuration if it does not exist yet.
        /// </summary>
        protected internal override void EnableOpenREMCalibration(bool enable)
        {
            PlayerConfiguration.MeasurementExpando.SetOpenREMCalibrationVisible(enable);
            RemBaseComponent.EnableOpenRemCalibrationMenuItem(enable);
            base.EnableOpenREMCalibration(enable);
        }

        protected override void ShortcutPlayClicked(MeasureButton button)
        {
            StartShortcutPlay(button);
        }

        /// <summary>
        /// On the first call, builds the control panel and the view, subscribes to media cache
        /// changes and applies help, overlay and ear settings. On every call, re-reads the view
        /// settings from the configuration service.
        /// </summary>
        public ITestModalityUI GetUi()
        {
            OdsTrace.Instance.WriteInfo("FreeStyle GetUi");
            freeStyleViewSettings = LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings;

            if (freeStyle == null)
            {
                var controlPanelFeeStyle = new ControlPanelFreeStyle(TestModality.FreeStyle,
                                                                     LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState,
                                                                     LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(TestModalityFlag.WarbleTone),
                                                                     buttonConfigurations,
                                                                     LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings.Favorites.Sounds,
                                                                     LogicSingleton.ServiceInterface.Configuration,
                                                                     LogicSingleton.ServiceInterface.ApplyVocalEffort(null));

                // Subscribes only inside the first-build branch, so repeated GetUi calls add the
                // handler once. The handler assumes a player configuration already exists when the
                // cache changes.
                LogicSingleton.ServiceInterface.MediaConfigurations.MediaConfigurationCacheChanged += MediaConfigurations_MediaConfigurationCacheChanged;

                freeStyle = new Components.FreeStyle(controlPanelFeeStyle,
                                                     LogicSingleton.ServiceInterface.Configuration,
                                                     LogicSingleton.IsStandalone,
                                                     Data.StateStore.TestType.FreeStyle,
                                                     LogicSingleton.ServiceInterface.RuntimeState,
                                                     LogicSingleton.ServiceInterface.Storage,
                                                     LogicSingleton.ServiceInterface.AudiogramData,
                                                     LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea);

                // Redraw stays suspended while help data, overlays and ear selection are set. The
                // finally block resumes it even if one of these steps throws.
                freeStyle.SuspendRedraw();
                try
                {
                    freeStyle.HelpNamespace = LogicSingleton.GetHelpNamespace();
                    freeStyle.HelpKeyword = HelpInfo.strHelpKeywordFreeStyle;
                    currentOverlaySelection = freeStyleViewSettings.CurrentOverlaySelection;
                    // Passes the new view to the base overload, which the later overlay and
                    // ear-selection steps run after.
                    GetUi(freeStyle);
                    UpdateOverlaySelection();
                    InitViewEarSelection(freeStyleViewSettings.PresentationMode);
                }
                finally
                {
                    freeStyle.ResumeRedraw();
                }
            }
            else
            {
                // On later calls, only the existing player configuration's control panel is
                // re-initialised; the view is returned unchanged.
                localPlayerConfiguration.InitializeControlPanel();
            }
            return freeStyle;
        }

        /// <summary>
        /// Refreshes the player configuration's sound list with the warble-tone sounds whenever the
        /// media cache reports a change.
        /// </summary>
        private void MediaConfigurations_MediaConfigurationCacheChanged(object sender, System.EventArgs e)
        {
            localPlayerConfiguration.UpdateSounds(LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(TestModalityFlag.WarbleTone));
        }

        /// <summary>
        /// Handlers are attached by event name through eventContainer: the view menu items on the
        /// base component and graph double-clicks on the free-style view. The base listeners are
        /// added afterwards.
        /// </summary>
        protected override void AddEventListeners()
        {
            eventContainer.Add(RemBaseComponent, "remMnuViewREIGEvent", new EventHandler(freeStyle_remMnuViewREIG_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewPAAEvent", new EventHandler(freeStyle_remMnuViewPAA_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewGainEvent", new EventHandler(freeStyle_remMnuViewGain_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewResponseEvent", new EventHandler(freeStyle_remMnuViewResponse_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewSplEvent", new EventHandler(freeStyle_remMnuViewSpl_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewHlEvent", new EventHandler(freeStyle_remMnuViewHl_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewDeltaViewEvent", new EventHandler(freeStyle_remMnuViewDeltaView_Click));
            eventContainer.Add(freeStyle, "DoubleClick", new EventHandler<EventArgs<GraphLocation>>(freestyle_DoubleClick));
            base.AddEventListeners();
        }

        private void freeStyle_remMnuViewREIG_Click(object sender, System.EventArgs e)
        {
            commonView.ViewMode = ViewMode.ResponseIndependantGain;
        }

        /// <summary>
        /// Only flips the stored flag; the menu item itself makes no other change to the view here.
        /// </summary>
        private void freeStyle_remMnuViewDeltaView_Click(object sender, System.EventArgs e)
        {
            freeStyleViewSettings.DeltaView = !freeStyleViewSettings.DeltaView;
        }

        /// <summary>
        /// Outside on-top mode, the primary graph is reset to the left. The view then takes the
        /// stored delta flag, the Y unit follows the fitting mode and the overlays are refreshed.
        /// Recorded curves are rebuilt last with the current visibility and view mode.
        /// </summary>
        protected override void DeltaViewChanged(bool deltaView)
        {
            if (!RunTimeState.OnTopMode)
            {
                freeStyleViewSettings.PrimaryGraphs = GraphLocation.Left;
            }
            freeStyle.DeltaView = freeStyleViewSettings.DeltaView;
            RemBaseComponent.UpdateYUnit(LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode);
            UpdateOverlaySelection();
            // While the player is recording, the two flags passed to UpdateRecordedCurves are
            // false. In every other play state they are true.
            bool recording = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Recording;
            freeStyle.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage,
                                                                !recording,
                                                                !recording,
                                                                FilteredCurveVisibility(commonView.CurveVisibility),
                                                                CurveSelectability(commonView.CurveVisibility),
                                                                commonView.ViewMode);
        }

        private void freeStyle_remMnuViewPAA_Click(object sender, System.EventArgs e)
        {
            commonView.ViewMode = ViewMode.PredictedAidedAudiogram;
        }

        private void freeStyle_remMnuViewGain_Click(object sender, System.EventArgs e)
        {
            commonView.ViewMode = ViewMode.Gain;
        }

        private void freeStyle_remMnuViewResponse_Click(object sender, System.EventArgs e)
        {
            commonView.ViewMode = ViewMode.InsertionGain;
        }

        private void freeStyle_remMnuViewSpl_Click(object sender, System.EventArgs e)
        {
            commonView.ViewModeScale = GraphType.Spl;
        }

        private void freeStyle_remMnuViewHl_Click(object sender, System.EventArgs e)
        {
            commonView.ViewModeScale = GraphType.Hl;
        }

        /// <summary>
        /// A double-click makes the clicked graph location the primary one in the stored view
        /// settings.
        /// </summary>
        private void freestyle_DoubleClick(object sender, EventArgs<GraphLocation> e)
        {
            freeStyleViewSettings.PrimaryGraphs = e.Value;
        }

        /// <summary>
        /// A null argument is ignored. Primary-graph and presentation-mode notifications are
        /// handled here alone and never reach the base. Any other id applies the frequency
        /// weighting of a FreeStyleView value, if one is sent, and then calls the base.
        /// </summary>
        protected override void commonView_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            if (e != null)
            {
                switch (e.Id)
                {
                    // A frequency-weighting notification applies the stored setting first and
                    // then continues with the base handling.
                    case ViewOptionsNotificationID.FrequencyWeighting:
                        freeStyle.ApplyFrequencyWeigthing(freeStyleViewSettings.UseFrequencyWeighting);
                        base.commonView_OptionsChangedId(sender, e);
                        break;
                    case ViewOptionsNotificationID.PrimaryGraphs:
                        freeStyle.SetPrimaryGraphs((GraphLocation)e.ValueObject);
                        break;
                    case ViewOptionsNotificationID.PresentationMode:
                        freeStyle.ApplyFrequencyWeigthing(freeStyleViewSettings.UseFrequencyWeighting);
                        break;
                    default:
                        FreeStyleView freeStyleView = e.ValueObject as FreeStyleView;
                        if (freeStyleView != null)
                        {
                            freeStyle.ApplyFrequencyWeigthing(freeStyleView.UseFrequencyWeighting);
                        }
                        base.commonView_OptionsChangedId(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// Chirp buttons always give a single spectrum. Every other button gives a continuous
        /// spectrum only when LoopSignal is set; for example, a Left button with LoopSignal false
        /// returns Single.
        /// </summary>
        protected internal override SpectrumType GetSpectrumType(IButtonConfig buttonConfig)
        {
            if (buttonConfig.ButtonFunction == ButtonFunction.Chirp) // always single for these
            {
                return SpectrumType.Single;
            }

            return !configuration.FreeStyleMeasurementSettings.LoopSignal ? SpectrumType.Single : SpectrumType.Continues;
        }

        /// <summary>
        /// The reference spectrum is shown only if the free-style setting allows it and the base
        /// check also returns true.
        /// </summary>
        protected override bool ShowSignalReferenceSpectrum()
        {
            return configuration.FreeStyleViewSettings.ShowSignalSpectrum && base.ShowSignalReferenceSpectrum();
        }

        /// <summary>
        /// Returns true when the click is fully handled here and false to let the caller go on.
        /// Multitone and noise signal buttons return false at once. Record toggles recording,
        /// UserFile takes a snapshot, and all other buttons fall through to false.
        /// </summary>
        protected internal override bool HandleButtonClick(EventArgs<MeasureButton> e)
        {
            if (e.Value == MeasureButton.MultitoneSignal || e.Value == MeasureButton.NoiseSignal) return false;

            if (e.Value == MeasureButton.Record)
            {
                // Pressing Record while recording stops it. If a recording already exists, the
                // user must confirm with OK, and any other answer keeps recording and still
                // returns true. Pressing it while not recording starts a recording.
                if (LogicSingleton.ServiceInterface.PlayerControl.RecordingState == PlayState.Recording)
                {
                    if (LogicSingleton.ServiceInterface.PlayerControl.RecordingExists)
                    {
                        DialogResult result = LogicSingleton.ShowWarningDialog(
                                                                ErrorCode.RemFreestyleRecordExistingFileAtStop,
                                                                StringResource.strRecordingExists,
                                                                MessageBoxButtons.OKCancel);
                        if (result != DialogResult.OK) //result == DialogResult.Cancel => stay in play but record mode
                        {
                            return true;
                        }
                    }
                    LogicSingleton.ServiceInterface.PlayerControl.Record(PlayState.Stopped);
                }
                else
                {
                    LogicSingleton.ServiceInterface.PlayerControl.Record(PlayState.Recording);
                }
                return true;
            }
            else if (buttonConfigurations[e.Value].ButtonFunction == ButtonFunction.UserFile)
            {
                // Takes a snapshot into the slot given by the UserFile button's ButtonIndex.
                LogicSingleton.ServiceInterface.PlayerControl.SnapShot(buttonConfigurations[e.Value].ButtonIndex, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A stop with index -1 only updates the control panel and clears the current curve id,
        /// skipping the base handling. Any other state goes to the base. Afterwards, Playing resets
        /// peak hold, and every Stopped state, including the -1 case, records which stimulus
        /// channels the stopped button used.
        /// </summary>
        protected internal override void PlayerControl_PlayStateChangedSync(object sender, EventArgs<PlayStateInfo> e)
        {
            Debug.WriteLine($"  FreeStyle PlayerControl_PlayStateChangedSync 1: {e.Value.PlayState}");

            if (e.Value.PlayState == PlayState.Stopped && e.Value.Index == -1)
            {
                UpdateControlPanel(e);
                RemBaseComponent.CurrentCurveId = -1;
            }
            else
            {
                // Preserve the base behavior until the alternate condition becomes true.
                base.PlayerControl_PlayStateChangedSync(sender, e);
            }
            if (e.Value.PlayState == PlayState.Playing)
            {
                LogicSingleton.ServiceInterface.ResetPeakHold();
            }
            if (e.Value.PlayState == PlayState.Stopped)
            {
                // The tracked feature name ends in "Front+Back" when the button uses a secondary
                // signal, and in "Front" otherwise.
                TrackingAnalyst.Instance.TrackFeature(
                    $"PmmFreeStyleMeasurementStimulusChannels.{(e.Value.ButtonConfig.UseSecondarySignal ? "Front+Back" : "Front")}");
            }
        }

        /// <summary>
        /// On stop, the panel leaves play mode, measurement menu items are disabled and the signal
        /// text returns to the start-record prompt in black. On recording, the panel follows the
        /// device connection and the menu items are enabled. Init and other states change nothing
        /// before the shared updates at the end.
        /// </summary>
        protected internal override void PlayerControl_RecordStateChangedSync(object sender, EventArgs<PlayState> e)
        {
            switch (e.Value)
            {
                case PlayState.Stopped:
                    PlayerConfiguration.SetControlPanelInPlayMode(null, false, false);
                    EnableMeasurementAndConnectionDependentMenuItems(false);
                    EnableMeasurementDependentMenuItems(false);
                    PlayerConfiguration.MeasurementExpando.SetSignalOptionsForeColor(Color.Black);
                    PlayerConfiguration.MeasurementExpando.SetSignalOptions(StringResource.strStartRecord, "", new TimeSpan());
                    break;
                case PlayState.Recording:
                    if (LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState == ConnectionState.Connected)
                    {
                        PlayerConfiguration.SetControlPanelInConnectedMode();
                    }
                    else
                    {
                        PlayerConfiguration.SetControlPanelInDisconnectedMode();
                    }
                    EnableMeasurementAndConnectionDependentMenuItems(true);
                    EnableMeasurementDependentMenuItems(true);
                    // While recording, the signal options get empty texts and a span of minus one
                    // second, unlike the zero span set on stop.
                    PlayerConfiguration.MeasurementExpando.SetSignalOptions("", "", new TimeSpan(0, 0, -1));
                    break;
                case PlayState.Init:
                    break;
                default:
                    break;
            }
            // The record button and the merge menu are updated for every state, including
            // Init.
            PlayerConfiguration.MeasurementExpando.SetRecordButtonState(e.Value);
            PlayerConfiguration.UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// Only insertion gain and predicted aided audiogram views enable overlays, and several
        /// overlays need insertion gain alone. For example, Gain disables everything, and
        /// PredictedAidedAudiogram enables the pictures overlay but not the peak curve overlay.
        /// Target, used REUG and the measured REUR/REUG and REOR/REOG overlays are always disabled
        /// here.
        /// </summary>
        protected override void UpdateOverlaysAvailability(ViewMode viewMode)
        {
            RemBaseComponent.PicturesOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.SeverityOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.UnusableAreaOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.SpeechBananaOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.SpeechLettersOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.PeakCurveOverlayEnabled = viewMode == ViewMode.InsertionGain;
            RemBaseComponent.ReferenceCurveOverlayEnabled = viewMode == ViewMode.InsertionGain;
            RemBaseComponent.ReferencedAudiogramOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.PercentileOverlayEnabled = viewMode == ViewMode.InsertionGain;
            RemBaseComponent.TargetCurveOverlayEnabled = false;
            RemBaseComponent.UsedReugOverlayEnabled = false;
            RemBaseComponent.MeasuredReurReugOverlayEnabled = false;
            RemBaseComponent.MeasuredReorReogOverlayEnabled = false;
            RemBaseComponent.PersonalSpeechBananaOverlayEnabled = viewMode == ViewMode.InsertionGain || viewMode == ViewMode.PredictedAidedAudiogram;
            RemBaseComponent.CompressionRatioOverlayEnabled = viewMode == ViewMode.InsertionGain;
            RemBaseComponent.TinnitusOverlayEnabled = viewMode == ViewMode.InsertionGain;
        }

        /// <summary>
        /// Hides the base Dispose with new, so a call made through a RemBase-typed reference binds
        /// to the base method and skips this one. Disposing twice is harmless for the view because
        /// the field is set to null.
        /// </summary>
        public new void Dispose()
        {
            if (freeStyle != null)
            {
                freeStyle.Dispose();
                freeStyle = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Reads the settings fresh from the configuration service through a local variable that
        /// shadows the field, so the call works even before GetUi has set the field.
        /// </summary>
        protected override void SetCurveVisibility(Ear ear, int curveId, bool visible)
        {
            FreeStyleView freeStyleViewSettings = LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings;

            freeStyleViewSettings.CurveVisibility[ear][curveId] = visible;
        }

        /// <summary>
        /// In delta view, the curve and its Delta partner are each inverted on their own, so
        /// unequal flags stay unequal. For example, true and false become false and true.
        /// </summary>
        protected override void ToggleCurveVisibility(Ear ear, int curveId)
        {
            FreeStyleView freeStyleViewSettings = LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings;

            if (freeStyleViewSettings.DeltaView)
            {
                freeStyleViewSettings.CurveVisibility[ear][curveId] = !freeStyleViewSettings.CurveVisibility[ear][curveId];
                freeStyleViewSettings.CurveVisibility[ear][Delta.GetPartnerId(curveId)] = !freeStyleViewSettings.CurveVisibility[ear][
                        Delta.GetPartnerId(curveId)];
            }
            else
            {
                freeStyleViewSettings.CurveVisibility[ear][curveId] = !freeStyleViewSettings.CurveVisibility[ear][curveId];
            }
        }

        /// <summary>
        /// In delta view, a delete removes both the low and the high id of the Delta pair,
        /// whichever of the two was passed. Otherwise only the given id is deleted.
        /// </summary>
        protected override void DeleteCurve(EarStates ear, int id)
        {
            if (LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings.DeltaView)
            {
                LogicSingleton.ServiceInterface.DeleteEntry(ear, Delta.GetLowId(id));
                LogicSingleton.ServiceInterface.DeleteEntry(ear, Delta.GetHighId(id));
            }
            else
            {
                LogicSingleton.ServiceInterface.DeleteEntry(ear, id);
            }
        }

        /// <summary>
        /// Saves the delta flag first. A right-hand primary graph is moved to the left and delta
        /// view is left as it is; otherwise delta view is switched off if it was on. So at most one
        /// of the two settings changes.
        /// </summary>
        protected override void AttachToOnTopWindowTM_Specific()
        {
            wasDeltaBeforeOTM = freeStyleViewSettings.DeltaView;
            if (freeStyleViewSettings.PrimaryGraphs == GraphLocation.Right)
            {
                freeStyleViewSettings.PrimaryGraphs = GraphLocation.Left;
            }
            else if (freeStyleViewSettings.DeltaView)
            {
                freeStyleViewSettings.DeltaView = false;
            }
        }

        /// <summary>
        /// Delta view comes back on if it was on before attaching or is on now; for example, saved
        /// true and current false give true. The right graph becomes primary only when delta was on
        /// during on-top mode and the ears are shown in stereo.
        /// </summary>
        protected override void DetachFromOnTopModeWindowTM_Specific()
        {
            bool freeStyleDelta = freeStyleViewSettings.DeltaView;
            freeStyleViewSettings.DeltaView = wasDeltaBeforeOTM || freeStyleDelta;
            if (freeStyleDelta && RunTimeState.ViewEarSelection == EarStates.Stereo)
            {
                freeStyleViewSettings.PrimaryGraphs = GraphLocation.Right;
            }
        }

        #region percentile curve area

        /// <summary>
        /// Only file-based sounds produce curves; any other source fills all three curves with
        /// -32767. The level passed on is LevelRMSWithOffset divided by ten, so a stored 650
        /// becomes 65.0, and the target level is SoundLeveldB.
        /// </summary>
        protected internal override void CalculateSignalReferenceSpectrum(IButtonConfig buttonConfig)
        {
            double soundLevel = buttonConfig.Sound.LevelRMSWithOffset / 10d;
            double rescaleTo = buttonConfig.SoundLeveldB;
            Sound sound = buttonConfig.Sound;
            if (buttonConfig.SoundSource == SoundSource.File)
            {
                if (configuration.FreeStyleMeasurementSettings.CurveResolution == CurveResolution.High_161)
                {
                    if (CurveLTASS.Resolution != CurveType.CurveTypes.Resolution.R161) { CurveLTASS = new Curve(CurveType.CurveTypes.Resolution.R161); }

                    var applyVocalEffort = LogicSingleton.ServiceInterface.ApplyVocalEffort(buttonConfig);
                    CurveLTASS = LogicSingleton.ServiceInterface.CalculateCurrentReferenceSpectrum(sound.CurveLTASS161,
                                                                                                   null,
                                                                                                   rescaleTo,
                                                                                                   soundLevel,
                                                                                                   applyVocalEffort,
                                                                                                   LogicSingleton.ServiceInterface.ApplyP2S());
                    // The sound's percentile arrays are cloned so that its stored data stays
                    // unchanged. Each percentile is then shifted by the per-point difference
                    // between the rescaled and the stored LTASS. For example, a stored LTASS of
                    // 60, a rescaled 65 and a percentile of 70 give 75.
                    CurvePercentile_01 = new Curve(new CBCurve((int[])sound.CurvePercentile161_01.Clone()));
                    CurveHelpers.Add(CurvePercentile_01, CurveHelpers.Subtract(CurveLTASS, sound.CurveLTASS161));
                    CurvePercentile_70 = new Curve(new CBCurve((int[])sound.CurvePercentile161_70.Clone()));
                    CurveHelpers.Add(CurvePercentile_70, CurveHelpers.Subtract(CurveLTASS, sound.CurveLTASS161));
                    return;
                }
                // With low resolution, the target curves are made 21-point first, because the
                // conversions below write into their FftPoints arrays instead of replacing the
                // curves.
                if (CurvePercentile_01.Resolution != CurveType.CurveTypes.Resolution.R21) { CurvePercentile_01 = new Curve(CurveType.CurveTypes.Resolution.R21); }
                if (CurvePercentile_70.Resolution != CurveType.CurveTypes.Resolution.R21) { CurvePercentile_70 = new Curve(CurveType.CurveTypes.Resolution.R21); }
                if (CurveLTASS.Resolution != CurveType.CurveTypes.Resolution.R21) { CurveLTASS = new Curve(CurveType.CurveTypes.Resolution.R21); }
                var applyVocalEffort1 = LogicSingleton.ServiceInterface.ApplyVocalEffort(buttonConfig);

                // The rescaling and percentile shift are done at 161 points exactly as in the
                // high-resolution branch, and only the results are reduced to 21 points.
                Curve curveLTASS161 = LogicSingleton.ServiceInterface.CalculateCurrentReferenceSpectrum(sound.CurveLTASS161,
                                                                                                        null,
                                                                                                        rescaleTo,
                                                                                                        soundLevel,
                                                                                                        applyVocalEffort1,
                                                                                                        LogicSingleton.ServiceInterface.ApplyP2S());
                Curve curvePercentile1 = new Curve(new CBCurve((int[])sound.CurvePercentile161_01.Clone()));
                CurveHelpers.Add(curvePercentile1, CurveHelpers.Subtract(curveLTASS161, sound.CurveLTASS161));
                Curve curvePercentile2 = new Curve(new CBCurve((int[])sound.CurvePercentile161_70.Clone()));
                CurveHelpers.Add(curvePercentile2, CurveHelpers.Subtract(curveLTASS161, sound.CurveLTASS161));

                CurveHelpers.Convert161To21ResolutionReference(
                  ((BaseFftCurve)curveLTASS161.cB).FftPoints,
                  ((BaseFftCurve)CurveLTASS.cB).FftPoints);
                CurveHelpers.Convert161To21ResolutionReference(
                  ((BaseFftCurve)curvePercentile1.cB).FftPoints,
                  ((BaseFftCurve)CurvePercentile_01.cB).FftPoints);
                CurveHelpers.Convert161To21ResolutionReference(
                  ((BaseFftCurve)curvePercentile2.cB).FftPoints,
                  ((BaseFftCurve)CurvePercentile_70.cB).FftPoints);
                return;
            }
            // The same fill value covers all three curves, so the LTASS and both percentiles stay
            // consistent when no file sound is selected.
            CurveLTASS.Clear(-32767);
            CurvePercentile_01.Clear(-32767);
            CurvePercentile_70.Clear(-32767);
        }

        /// <summary>
        /// These properties read and write the protected internal fields directly, so code that
        /// sets the field bypasses any override of the property.
        /// </summary>
        protected internal override Curve CurvePercentile_01
        {
            get { return curvePercentile_01; }
            set { curvePercentile_01 = value; }
        }

        protected internal override Curve CurvePercentile_70
        {
            get { return curvePercentile_70; }
            set { curvePercentile_70 = value; }
        }

        protected internal override Curve CurveLTASS
        {
            get { return curveLTASS; }
            set { curveLTASS = value; }
        }

        #endregion percentile curve area
        /// <summary>
        /// In delta view, the clicked curve is copied together with its Delta partner; otherwise
        /// only the clicked curve is copied to the clipboard.
        /// </summary>
        protected override void remBase_CopyCurveToClipboardEvent(object sender, LegendEventArgs<EarStates> e)
        {
            if (freeStyleViewSettings.DeltaView)
            {
                int[] curveIds = new[] { e.Id, Delta.GetPartnerId(e.Id) };
                LogicSingleton.ServiceInterface.CopyCurvesToClipboard(e.Ear, curveIds);
            }
            else
            {
                LogicSingleton.ServiceInterface.CopyCurvesToClipboard(e.Ear, new[] { e.Id });
            }
        }
    }
}
