/*
 * Drives the QuickSIN test modality. Activation lazily creates the modality UI and an audiometer
 * panel process and wires the WPF view's events back into this class; deactivation saves user
 * settings. Control-panel commands that belong to QuickSIN go to the view or to the audiometer
 * command executer, and all other commands go to the base class. Audiometer events for measurement
 * settings, sound status and the VU meter are forwarded to the panel process. ActivatingQuickSIN
 * is set for the length of ActivateTM and read by QuickSINModalityUI, and several handlers use the
 * panel process unchecked, assuming ActivateTM(true) has already run.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Properties;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Quick SIN User Interface
    /// </summary>
    public class QuickSINProcess : ProcessBase
    {
        private AudiometerPanelQuickSINProcess audiometerPanelProcess;
        private AudiometerControlCommands commandExecuter;
        private QuickSINModalityUI quickSinModalityUI;
        /// <summary>
        /// Static, so shared by all instances; QuickSINModalityUI reads it to force a full view
        /// update during activation.
        /// </summary>
        internal static bool ActivatingQuickSIN;

        private AudiometerControlCommands CommandExecuter
        {
            get
            {
                // Created on first use and reused for every later command, bound to the QuickSIN
                // test modality.
                return commandExecuter ?? (commandExecuter = new AudiometerControlCommands(Service.Audiometer,
                    Service.Configuration, TM.QuickSIN));
            }
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            try
            {
                CommandExecuter.Execute(e.Value);
            }
            catch (Exception ex)
            {
                // Command failures end in an exception dialog and are not rethrown to the event
                // source.
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }


        protected internal override TM TMType
        {
            get { return TM.QuickSIN; }
        }

        protected internal override void UI_OptionsChanged(object sender, EventArgs e)
        {
            base.UI_OptionsChanged(sender, e);
            // On-screen controls show only when the option is on and the audiometer is really
            // connected and controllable.
            audiometerPanelProcess.ShowOrHideOnScreenControls(
                GeneralViewOptions.OnScreenControls.ShowOnScreenControls && Service.Audiometer.RealConnectedControllable,
                GeneralViewOptions.OnScreenControls.ShowSilenceMode);
        }

        protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<string> e)
        {
            ActivateTM(e.Value == "QuickSINTest");
        }
        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            quickSinModalityUI.QuickSINTestModality.ShowOrHideAudiometerPanel(Service.Audiometer.Connected);
            base.Service_ConnectedChanged(sender, e);
            // After the base update, an active modality refreshes its view through the
            // license-only path.
            if (Active)
                quickSinModalityUI.UpdateView();
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Settings can arrive before activation creates the panel process; until then they are
            // dropped.
            if (audiometerPanelProcess == null)
                return;

            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            audiometerPanelProcess.CurrentSettings(e.Full, Configuration);

            bool? featureEnabled = Service.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityQsin);
            // With a null or false license, every settings update tells the view that playing is
            // not possible.
            if ((!featureEnabled.HasValue) || (!featureEnabled.Value))
                View.Display_No_Play_Possible();

            if (DerivedTestModalityUI != null)
                DerivedTestModalityUI.UpdateControl(e.Full, e.Delta);
        }

        protected override void Audiometer_SoundStatusChanged(object sender, Data.SoundStatusEventArgs e)
        {
            audiometerPanelProcess.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        protected override void HandleErrorFromAudiometer()
        {
            View.HandleErrorFromAudiometer();
        }

        #region Process Commands

        protected override void Process_Command(object sender, EventArgs e)
        {
            if (!ShouldWeProcessCommand(e))
            {
                base.Process_Command(sender, e);
                return;
            }

            var cpCommand = (EventArgs<CPCommandDescriptor>) e;
            ProcessCpCommand(cpCommand);
        }

        private bool ShouldWeProcessCommand(EventArgs e)
        {
            var cpCommand = e as EventArgs<CPCommandDescriptor>;
            // The as-cast makes other argument types return false instead of throwing.
            return cpCommand != null && cpCommand.Value.CommandID.IsQuickSinCommand();
        }

        private void ProcessCpCommand(EventArgs<CPCommandDescriptor> e)
        {
            CPCommandID c = e.Value.CommandID;
            
            if (c == CPCommandID.HearingLossSimulation)
            {
                // The descriptor is rebuilt with the same argument and sent to the audiometer
                // through ExecuteCommand, so a failure ends in the exception dialog.
                ExecuteCommand(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.HearingLossSimulation, e.Value.Argument)));
            }
            
            else if (c == CPCommandID.NewSession)
                PossiblyStoreAndResetTest();
            else if (c == CPCommandID.Play)
                Play();
            else if (c == CPCommandID.StopAndRewindSentence)
                PauseAndRewindSentence();
            
            // Only the sound-field command below needs the view; without one, that command is
            // ignored.
            if (View == null)
                return;

            if (c == CPCommandID.ActivateSoundFieldMode)
                View.Possibly_Reset();
        }

        #endregion



        public bool IsQuickSINTestRunning()
        {
            if (View == null)
                return false;

            // Read from a static on the view class, but reported only when this process has a
            // view.
            return WPFQuickSINView.IsATestUnderway;
        }


        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return quickSinModalityUI; }
            // The value must be a QuickSINModalityUI or the cast throws. The view's events are
            // subscribed here, once for each assignment made while a view exists.
            set
            {
                quickSinModalityUI = (QuickSINModalityUI)value;
                if (View != null)
                {
                    View.NumberOfScoredWordsHasChanged += UpdateAudiometerPanelCounters;
                    View.PlayStateHasChanged += View_PlayStateHasChanged;
                    View.CommandRequest += ExecuteCommand;
                }
            }
        }

        private WPFQuickSINView View
        {
            // Any missing link, or a host view of another type, yields null, which callers treat
            // as no view.
            get
            {
                if (quickSinModalityUI == null)
                    return null;
                if (quickSinModalityUI.QuickSINTestModality == null)
                    return null;
                var hostView =
                    quickSinModalityUI.QuickSINTestModality.QuickSINView as WPFHostView<WPFQuickSINView>;
                return hostView == null ? null : hostView.WPFElement;
            }
        }

        
        protected override void NewSession()
        {
            // The view gets the current audiogram and list selection is re-enabled before the base
            // starts the session.
            quickSinModalityUI.QuickSINTestModality.UpdateView(Service.Audiogram);
            UpdateQuickSINView();
            base.NewSession();
        }

        private void UpdateQuickSINView()
        {
            if (View != null)
                View.EnableListSelection();
        }

        #region View_PlayStateHasChanged

        private void View_PlayStateHasChanged(object sender, EventArgs e)
        {
            if (View == null)
                return;
            CPCommandDescriptor cpCommandDescriptor = new CPCommandDescriptor(CPCommandID.DisplayPlayState, WPFQuickSINView.PlayState);
            CommandEventArgs commandEventArgs = new CommandEventArgs("CPCommand", cpCommandDescriptor);
            // The play state is dispatched through Process_Command, the same route that
            // control-panel commands take.
            Process_Command(this, commandEventArgs);
        }



        #endregion

        private void UpdateAudiometerPanelCounters(object sender, EventArgs e)
        {
            if (View == null)
                return;

            audiometerPanelProcess.NumberOfWordsCurrentlyScored = View.NumberOfRealWordsCurrentlyScored;
            audiometerPanelProcess.NumberOfScorableWords = View.NumberOfScorableRealWords;
            // The panel's list index takes the number of storable lists, so with two lists stored
            // it is set to 2.
            audiometerPanelProcess.CurrentListIndex = View.NumberOfStorableListsInCurrentTest;
            
            audiometerPanelProcess.TotalNumberOfLists = View.NumberOfRealListsInCurrentTest;
        }



        #region Audiometer action


        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                // Set before anything is created so the work below takes the full-update path; it
                // is cleared at the end for both activation and deactivation.
                ActivatingQuickSIN = true;
                if (DerivedTestModalityUI == null)
                    DerivedTestModalityUI = new QuickSINModalityUI(Service);
                if (audiometerPanelProcess == null)
                {
                    // Module id 0 is used when the service has no audiogram yet.
                    audiometerPanelProcess = new AudiometerPanelQuickSINProcess(quickSinModalityUI.QuickSINTestModality.AudiometerPanel,
                                                                                ToneSymbolProvider.Instance,
                                                                                (Service.Audiogram != null) ? Service.Audiogram.ActionData.ModuleId : 0,
                                                                                Service.FeatureLicenseCntrl);
                    audiometerPanelProcess.SpinUpDownEvent += ChangeMeasurementSettings;
                }
                // The audiogram-changed handler runs with a null sender and null arguments while
                // ActivatingQuickSIN is still true.
                Service_AudiogramChanged(null, null);
            }
            else
            {
                Settings.Default.Save();
            }

            // Also runs on deactivation, so it relies on quickSinModalityUI having been created by
            // an earlier activation.
            quickSinModalityUI.QuickSINTestModality.ShowOrHideAudiometerPanel(Service.Audiometer.Connected);
            base.ActivateTM(activate);
            ActivatingQuickSIN = false;


        }



        protected internal override void Audiometer_VuMeterChanged(object sender, VUMeterChangedEventArgs e)
        {
            audiometerPanelProcess.VuMeter(Configuration, e.dBCh1, e.dBCh2);
            base.Audiometer_VuMeterChanged(sender, e);
        }

        private void ChangeMeasurementSettings(object sender, EventArgs<RightLeftUpDown> e)
        {

            bool useArrowKeys = Service.Configuration.QuickSINMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.StimulusLevel;

            // Arrow keys change the stimulus level only when so configured; the mapping also
            // depends on whether the stimulus is placed to the left.
            MeasurementSettingsChange change = EnumUtil.RightLeftUpDown2MeasurementSettingsChange(e.Value, useArrowKeys, Configuration.PlaceStimulusToLeft);

            Service.Audiometer.ChangeMeasurementSetting(change);
        }

        #endregion

        public override EndEditingResult CanEndEditing()
        {
            // With no UI or no view there is nothing to finish, so editing may end.
            if (quickSinModalityUI == null)
                return EndEditingResult.Ok;
            if (View != null)
                return View.CanEndEditing();
            return EndEditingResult.Ok;
        }

        public EndEditingResult HandleDeviceChange()
        {
            if (View != null)
                return View.HandleDeviceChange();
            return EndEditingResult.Ok;
        }

        public void PossiblyStoreAndResetTest()
        {
            if (!IsQuickSINTestRunning())
                return;
            if (quickSinModalityUI == null)
                return;
            if (View == null)
                return;
            View.Possibly_StoreAndReset();
        }

        public void Play()
        {
            // Unlike store and pause, play is not gated on a running test.
            if (quickSinModalityUI == null)
                return;
            if (View == null)
                return;
            View.Play();
        }

        public void PauseAndRewindSentence()
        {
            if (!IsQuickSINTestRunning())
                return;
            if (quickSinModalityUI == null)
                return;
            if (View == null)
                return;
            View.Pause_And_Rewind_To_Start_Of_Sentence();
        }


        protected internal override void UpdateState()
        {
            // The configuration reaches the modality UI, and so its test type, before the base
            // updates state.
            if (quickSinModalityUI != null)
                quickSinModalityUI.UpdateControl(Configuration);
            
            base.UpdateState();
        }

    }
}
