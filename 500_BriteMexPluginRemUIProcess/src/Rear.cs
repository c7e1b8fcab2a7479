namespace BriteMex.Plugin.Rem.UI.Process
{
    using Jalvetro.Framework.DI.Interface;
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers.AuricalHit.Ui;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.UI.Components;
    using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using BriteMex.Plugin.Rem.DataTypes;
    using static BriteMex.Plugin.Rem.Types;
    using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
    using BriteMex.Plugin.Rem.UI.ComponentTools;
    using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
    using static BriteMex.Plugin.Rem.UI.Process.LogicSingleton;
    using TestModality = BriteMex.Plugin.Rem.Types.TestModality;
#if WITH_PARKING_SENSOR
    using BriteMex.Plugin.Rem.UI.ParkingSensor;
#endif
    using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.SoundUtility;
    using IxbeVel.MediaConfiguration;

    public class Rear : RemBase, IDisposable
    {
        private Components.Rear rear;
        private RearView rearViewSettings;
        private bool hasLoggedPmmOnTargetViewStartUp;
        private bool wasDeltaBeforeOTM;

        /// <summary>
        /// Constructor to build this UI ( Rear in this case ) using the required dependencies.
        /// </summary>
        /// <param name="lazyResolver">Dependency Resolver.</param>
        public Rear(ILazyResolve lazyResolver) : base(TestModality.Rear, LogicSingleton.ServiceInterface.Configuration.RearViewSettings, LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings, lazyResolver)
        {
            this.buttonConfigurations.Add(MeasureButton.remButton4, LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig[0]);
            this.buttonConfigurations.Add(MeasureButton.remButton5, LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig[1]);
            this.buttonConfigurations.Add(MeasureButton.remButton6, LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig[2]);
            this.buttonConfigurations.Add(MeasureButton.remButton7, LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig[3]);
            this.buttonConfigurations.Add(MeasureButton.remButton8, LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig[4]);
        }

        /// <summary>
        /// Gets the main control property for this UI.
        /// </summary>
        protected override internal UserControl MainControl
        {
            get
            {
                return this.rear;
            }
        }

        public bool OnTopMode
        {
            get { return RunTimeState.OnTopMode; }
        }

        protected override PlayerConfigurationBase PlayerConfiguration
        {
            get
            {
                if (this.localPlayerConfiguration == null)
                {
                    this.localPlayerConfiguration = new PlayerConfigurationRear(this.RemBaseComponent.GetControlPanel(), this.buttonConfigurations);
                    this.localPlayerConfiguration.InitializeControlPanel();
                    AddPlayerConfigurationEvents();
                }

                return (this.localPlayerConfiguration as PlayerConfigurationRear);
            }
        }

        protected override internal void EnableOpenREMCalibration(bool enable)
        {
            PlayerConfiguration.MeasurementExpando.SetOpenREMCalibrationVisible(enable);
            RemBaseComponent.EnableOpenRemCalibrationMenuItem(enable);
            base.EnableOpenREMCalibration(enable);
        }

        protected override void ShortcutPlayClicked(BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.MeasureButton button)
        {
            StartShortcutPlay(button);
        }

        protected internal override void EnableTestModality(bool updateAll)
        {
            if (this.configuration.RearViewSettings.PresentationMode == Aurality.Monaural)
            {
                RunTimeState.ViewEarSelection = EarStates.Both;
            }

            // This should only happen once - when the UI is created.
            if ((!_isInitialized) && _isMemoryOptimizationEnabled)
            {
                RemBaseComponent.InitializeVisibleElements();
                _isInitialized = true;
            }

            RemBaseComponent.SuspendRedraw();
            try
            {
                this.rear.SetPrimaryGraphs(this.rearViewSettings.PrimaryGraphs);

                //Only required if the software is already connected to one device and the 2nd device is connected, since the connection event wont trigger
                if (RunTimeState.DeviceConnectionState == ConnectionState.Connected)
                {
                    ShowFittingDetailsDialogOnce();
                }

                base.EnableTestModality(updateAll);
            }
            finally{
                RemBaseComponent.ResumeRedraw();
            }
        }

        protected override void RunTimeState_ViewEarSelectionChanged(TestModality testModality, EarStates newValue, EarStates oldValue)
        {
            if (rearViewSettings.PrimaryGraphs == GraphLocation.Overlays && !RunTimeState.OnTopMode)
            {
                rearViewSettings.PrimaryGraphs = GraphLocation.Separated;
            }

            base.RunTimeState_ViewEarSelectionChanged(testModality, newValue, oldValue);
        }

        public BriteMex.Plugin.ITestModalityUI GetUi()
        {

            OdsTrace.Instance.WriteInfo("Rear GetUi");
            rearViewSettings = LogicSingleton.ServiceInterface.Configuration.RearViewSettings;

            if (this.rear == null)
            {
                ControlPanelRear cp = new ControlPanelRear(TestModality.Rear, LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionState, LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(TestModalityFlag.Rear), this.buttonConfigurations, LogicSingleton.ServiceInterface.Configuration);
                LogicSingleton.ServiceInterface.MediaConfigurations.MediaConfigurationCacheChanged += this.MediaConfigurations_MediaConfigurationCacheChanged;

                this.rear = new Components.Rear((IControlPanelEx)cp, LogicSingleton.ServiceInterface.Configuration, LogicSingleton.IsStandalone, TestType.Rear, 
                    LogicSingleton.ServiceInterface.RuntimeState, LogicSingleton.ServiceInterface.Storage, LogicSingleton.ServiceInterface.AudiogramData, LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea);

                this.rear.SuspendRedraw();
                try
                {
                    this.rear.HelpNamespace = LogicSingleton.GetHelpNamespace();
                    this.rear.HelpKeyword = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordRear;

                    // have to set currentOverlaySelection before this.GetUi is called so
                    // that all overlays can get at the currentOverlaySelection during creation.
                    this.currentOverlaySelection = this.rearViewSettings.CurrentOverlaySelection;

                    // get overlays etc
                    this.GetUi(this.rear);

                    this.UpdateOverlaySelection();

                    this.InitViewEarSelection(rearViewSettings.PresentationMode);
                }
                finally
                {
                    this.rear.ResumeRedraw();
                }
            }
            else
            {
                this.localPlayerConfiguration.InitializeControlPanel();
            }
            
            return this.rear;
        }

        private void MediaConfigurations_MediaConfigurationCacheChanged(object sender, System.EventArgs e)
        {
            this.localPlayerConfiguration.UpdateSounds(LogicSingleton.ServiceInterface.MediaConfigurations.GetSounds(TestModalityFlag.Rear));
        }

        #region autofit

        /// <summary>
        /// Overridden to add subcomponent event listeners In addition to its native You
        /// must be aware of the ordering for this to work - this (or all) events are added
        /// after the controlback has been configured!
        /// Again - the same comment is true for the front end
        /// </summary>
        protected override void AddEventListeners()
        { 
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewREIGEvent", new EventHandler(this.rear_remMnuViewREIG_Click));
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewPAAEvent", new EventHandler(this.rear_remMnuViewPAA_Click));
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewGainEvent", new EventHandler(this.rear_remMnuViewGain_Click));
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewResponseEvent", new EventHandler(this.rear_remMnuViewResponse_Click));
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewSplEvent", new EventHandler(this.rear_remMnuViewSpl_Click));
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewHlEvent", new EventHandler(this.rear_remMnuViewHl_Click));
            this.eventContainer.Add(this.RemBaseComponent, "remMnuViewOnTargetViewEvent", new EventHandler(this.rear_remMnuViewOnTargetViewEvent_Click));
            this.eventContainer.Add(this.rear, "DoubleClick", new EventHandler<Plugin.EventArgs<GraphLocation>>(this.rear_DoubleClick));
            this.eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig.RearButton1, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.RearButton1_OptionsChangedId));
            this.eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig.RearButton2, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.RearButton2_OptionsChangedId));
            this.eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig.RearButton3, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.RearButton3_OptionsChangedId));
            this.eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig.RearButton4, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.RearButton4_OptionsChangedId));
            this.eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings.RearButtonConfig.RearButton5, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.RearButton5_OptionsChangedId));
            base.AddEventListeners();
        }

        #endregion

        /// <summary>
        /// Handle configuration chagnes!
        /// </summary>
        protected override void commonView_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            base.commonView_OptionsChangedId(sender, e);
            switch (e.Id)
            {
                case ViewOptionsNotificationID.ShowSymbolOnTargetCurve:
                    var isRuntime = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Playing;
                    this.rear.SetSymbolsOnTargetCurve((bool)e.ValueObject, LogicSingleton.ServiceInterface.Storage, !isRuntime, !isRuntime);
                    break;
                case ViewOptionsNotificationID.PrimaryGraphs:
                    this.rear.SetPrimaryGraphs((GraphLocation)e.ValueObject);
                    break;
            };
        }

        /// <summary>
        /// The rest of overlayselection is handled independently by each Overlay! This is
        /// because only the overlays know if they are just MODE dependnt of some other
        /// criterion - for the moment only done for fitting 0.2!
        /// </summary>
        protected internal override void UpdateOverlaySelection()
        {   
            if (this.currentOverlaySelection != null)
            {
                base.UpdateOverlaySelection();
                var isRuntime = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Playing;
                this.RemBaseComponent.SetSymbolsOnTargetCurve(this.currentOverlaySelection != null &&
                                                                this.currentOverlaySelection.TargetCurve &&
                                                                this.RemBaseComponent.TargetCurveOverlayEnabled &&
                                                                LogicSingleton.ServiceInterface.Configuration.RearViewSettings.ShowSymbolOnTargetCurve,
                                                                LogicSingleton.ServiceInterface.Storage, !isRuntime, !isRuntime);
            }
        }

        private void rear_remMnuViewREIG_Click(object sender, EventArgs e)
        {
            if (this.configuration.RemMeasurementSettings.FittingDetails.FittingMode == FittingMode.FittingMode_0_2)
            {
                this.commonView.ViewMode = ViewMode.ModeReurReug;
            }
            else
            {
                this.commonView.ViewMode = ViewMode.ModeLorentzError;
            }
        }

        protected override void OnTargetViewChanged(bool onTargetView)
        {
            if((this.rear.OnTargetView == false || this.hasLoggedPmmOnTargetViewStartUp == false) && onTargetView == true)//If ontargetview is changed this has been be done once the start up default
            {
                TrackingAnalyst.Instance.TrackFeature("PmmOntargetView.OnTargetViewEnabled");
                this.hasLoggedPmmOnTargetViewStartUp = true;
            }

            if(RunTimeState.OnTopMode == false)
            {
                rearViewSettings.PrimaryGraphs = GraphLocation.Separated;
            }
            this.rear.OnTargetView = onTargetView;
            RemBaseComponent.UpdateYUnit(LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode);
            this.UpdateOverlaySelection();
            var isRuntime = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Playing;
            this.rear.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, !isRuntime, !isRuntime,
                this.FilteredCurveVisibility(this.commonView.CurveVisibility),
                this.CurveSelectability(this.commonView.CurveVisibility), rearViewSettings.ViewMode);
        }

        private void rear_remMnuViewPAA_Click(object sender, EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.ModeLorentzError;
        }

        private void rear_remMnuViewGain_Click(object sender, EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.ModeGain;
        }

        private void rear_remMnuViewResponse_Click(object sender, EventArgs e)
        {
            this.commonView.ViewMode = ViewMode.ModeResponse;
        }

        private void rear_remMnuViewSpl_Click(object sender, EventArgs e)
        {
            this.commonView.ViewModeScale = GraphType.Spl;
        }

        private void rear_remMnuViewHl_Click(object sender, EventArgs e)
        {
            this.commonView.ViewModeScale = GraphType.Hl;
        }

        private void rear_remMnuViewOnTargetViewEvent_Click(object sender, EventArgs e)
        {
            rearViewSettings.OnTargetView = !rearViewSettings.OnTargetView;
        }

        private void rear_DoubleClick(object sender, Plugin.EventArgs<GraphLocation> e)
        {
            this.rearViewSettings.PrimaryGraphs = e.Value;
        }

        private void RearButton1_OptionsChangedId(object sender, EventArgs e)
        {
            this.UpdateTargetCurvesOverlays();
        }

        private void RearButton2_OptionsChangedId(object sender, EventArgs e)
        {
            this.UpdateTargetCurvesOverlays();
        }

        private void RearButton3_OptionsChangedId(object sender, EventArgs e)
        {
            this.UpdateTargetCurvesOverlays();
        }

        private void RearButton4_OptionsChangedId(object sender, EventArgs e)
        {
            this.UpdateTargetCurvesOverlays();
        }

        private void RearButton5_OptionsChangedId(object sender, EventArgs e)
        {
            this.UpdateTargetCurvesOverlays();
        }

        private void UpdateTargetCurvesOverlays()
        {
            var isRuntime = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == PlayState.Playing;
            this.SetOverlaysPreviewTargetCurves(this.currentOverlaySelection, this.currentOverlaySelection.TargetCurve && this.RemBaseComponent.TargetCurveOverlayEnabled, LogicSingleton.ServiceInterface.Storage, !isRuntime, !isRuntime);
        }

        protected internal override void RuntimeState_DeviceConnectionStateChanged(MeasurementDevice measurementDevice, BriteMex.Plugin.Shared.Vsm.Types.ConnectionState connectionState)
        {
            if (connectionState == ConnectionState.Connected)
            {
                this.ShowFittingDetailsDialogOnce();
            }

            base.RuntimeState_DeviceConnectionStateChanged(measurementDevice, connectionState);
        }

        //Both of which can be avoided by listening to the connection state but for some reason the module is not always present when the device is connected
        private void ShowFittingDetailsDialogOnce()
        {
            if (LogicSingleton.ClientChangedForFittingDetails == true && configuration.RemMeasurementSettings.FittingDetails.ShowFittingDetailsForEachNewClient)
            {
                this.ShowFittingDetails(LogicSingleton.ServiceInterface.Storage);
                LogicSingleton.ClientChangedForFittingDetails = false;
            }
        }

        protected internal override Data.StateStore.SpectrumType GetSpectrumType(IButtonConfig buttonConfig)
        {
            if (this.configuration.RearMeasurementSettings.LoopSignal == false)
            {
                return Data.StateStore.SpectrumType.BeforeAmplification;
            }
            else
            {
                return Data.StateStore.SpectrumType.AfterAmplification;
            }
        }

        protected override bool ShowSignalReferenceSpectrum()
        {
            return this.configuration.RearViewSettings.ShowSignalSpectrum && base.ShowSignalReferenceSpectrum();
        }

        /// <summary>
        /// Sets visibility for each overlay based on the current view mode.
        /// </summary>
        protected override void UpdateOverlaysAvailability(ViewMode viewMode)
        {
            base.RemBaseComponent.PicturesOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.SeverityOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.UnusableAreaOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.SpeechBananaOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.SpeechLettersOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.PeakCurveOverlayEnabled = viewMode == ViewMode.ModeResponse;
            this.RemBaseComponent.ReferenceCurveOverlayEnabled = false;
            this.RemBaseComponent.ReferencedAudiogramOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.PercentileOverlayEnabled = viewMode == ViewMode.ModeResponse;
            this.RemBaseComponent.MeasuredReurReugOverlayEnabled = viewMode != ViewMode.ModeLorentzError;
            this.RemBaseComponent.UsedReugOverlayEnabled = viewMode == ViewMode.ModeGain || viewMode == ViewMode.ModeReurReug;
            this.RemBaseComponent.MeasuredReorReogOverlayEnabled = viewMode != ViewMode.ModeLorentzError;
            this.RemBaseComponent.PersonalSpeechBananaOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
            this.RemBaseComponent.CompressionRatioOverlayEnabled = viewMode == ViewMode.ModeResponse;
            this.RemBaseComponent.TinnitusOverlayEnabled = viewMode == ViewMode.ModeResponse || viewMode == ViewMode.ModeLorentzError;
        }

        public new void Dispose()
        {
            if (this.rear != null)
            {
                this.rear.Dispose();
                this.rear = null;
            }
            base.Dispose();
        }

        protected override void SetCurveVisibility(DataTypes.Ear ear, int curveId, bool visibible)
        {
            LogicSingleton.ServiceInterface.Configuration.RearViewSettings.CurveVisibility[ear][curveId] = visibible;
        }

        protected override void ToggleCurveVisibility(DataTypes.Ear ear, int curveId)
        {
            LogicSingleton.ServiceInterface.Configuration.RearViewSettings.CurveVisibility[ear][curveId] = !LogicSingleton.ServiceInterface.Configuration.RearViewSettings.CurveVisibility[ear][curveId];
        }

        protected override void DeleteCurve(EarStates ear, int id)
        {
            LogicSingleton.ServiceInterface.DeleteEntry(ear, id);
        }

        protected override void AttachToOnTopWindowTM_Specific()
        {
            this.wasDeltaBeforeOTM = this.rearViewSettings.DeltaView;
            if (this.rearViewSettings.PrimaryGraphs == GraphLocation.Overlays)
            {
                this.rearViewSettings.PrimaryGraphs = GraphLocation.Separated;
            }
            else if (this.rearViewSettings.DeltaView)
            {
                this.rearViewSettings.DeltaView = false;
            }
        }

        protected override void DetachFromOnTopModeWindowTM_Specific()
        {
            var oldDelta = this.rearViewSettings.DeltaView;
            this.rearViewSettings.DeltaView = this.wasDeltaBeforeOTM || oldDelta;
            if (oldDelta && this.RunTimeState.ViewEarSelection == EarStates.Both)
            {
                this.rearViewSettings.PrimaryGraphs = GraphLocation.Overlays;
            }
        }
    }
}
