/*
 * Runs the lip-reading test. It connects the LipReadModalityUI's WPF view to the audiometer, an
 * on-screen audiometer panel and the control panel. When the service makes "LipReadTest" active,
 * ActivateTM creates the modality UI and then the panel process, in that order, because the panel
 * is built from the modality's audiometer panel. Setting DerivedTestModalityUI also subscribes to
 * the view's word-count and command-request events. Control panel commands and the display-video
 * command are filtered by ShouldWeProcessCommand and carried out on the view; all other commands
 * go to the base class. Audiometer settings, sound status and VU meter events update the panel
 * while it exists.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public class LipReadProcess : ProcessBase
    {
        private AudiometerPanelLipReadProcess audiometerPanelProcess;
        private AudiometerControlCommands commandExecuter;        
        private LipReadModalityUI lipReadModalityUI;

        #region Properties

        private AudiometerControlCommands CommandExecuter
        {
            get
            {
                // Created on first use and kept, bound to the lip-read test modality.
                return commandExecuter ?? (commandExecuter = new AudiometerControlCommands(Service.Audiometer, Service.Configuration, TM.LipRead));
            }
        }

        private void ExecuteCommand(object sender, BriteMex.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            try
            {
                // A failing command does not propagate to the view that raised it. The exception
                // is shown in a dialog instead.
                CommandExecuter.Execute(e.Value);
            }
            catch (Exception exc)
            {
                ExceptionHandler.ShowExceptionDialog(exc);
            }
        }

        protected internal override TM TMType { get { return TM.LipRead; } }

        #endregion Properties

        protected override void Service_ActiveTestModalityChanged(object sender, Plugin.EventArgs<string> e)
        {
            // Activates only for exactly "LipReadTest"; any other name deactivates.
            ActivateTM(e.Value == "LipReadTest");
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            lipReadModalityUI.LipReadTestModality.ShowOrHideAudiometerPanel(Service.Audiometer.Connected);
            base.Service_ConnectedChanged(sender, e);
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Until the panel process exists (first activation), settings events are ignored
            // entirely.
            if (audiometerPanelProcess == null)
            {
                return;
            }
            ControlPanelProcess.UpdateControl(e.Full,e.Delta);
            audiometerPanelProcess.CurrentSettings(e.Full, Configuration);
            // IsFeatureEnabled returns a nullable bool; a null result counts as not licensed. In
            // that case the view shows that playback is not possible.
            if (!(Service.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.LipReadMeasure) ?? false))
            {
                View.Display_No_Play_Possible();
            }

            if (DerivedTestModalityUI != null)
            {
                DerivedTestModalityUI.UpdateControl(e.Full, e.Delta);
            }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, Plugin.Aud.Data.SoundStatusEventArgs e)
        {
            audiometerPanelProcess.Stimulus(Configuration, e.SoundStatus1,e.SoundStatus2);
        }

        protected internal override void Audiometer_VuMeterChanged(object sender, VUMeterChangedEventArgs e)
        {
            audiometerPanelProcess.VuMeter(Configuration, e.dBCh1,e.dBCh2);
            base.Audiometer_VuMeterChanged(sender, e);
        }

        #region Process commands
        protected override void Process_Command(object sender, EventArgs e)
        {
            if (!ShouldWeProcessCommand(e))
            {
                base.Process_Command(sender, e);
                return;
            }
            var commandEventArgs = e as CommandEventArgs;
            if (commandEventArgs != null)
            {
                // Only ChangeDisplayVideo reaches this branch, and its Tag must be a bool or the
                // cast throws.
                Configuration.LipReadViewOptions.DisplayVideo = (bool)commandEventArgs.Tag;
                return;
            }
            // CP Command
            BriteMex.Plugin.EventArgs<CPCommandDescriptor> eventArgs = (BriteMex.Plugin.EventArgs<CPCommandDescriptor>)e;
            ProcessCpCommand(eventArgs.Value.CommandID);
        }

        private bool ShouldWeProcessCommand(EventArgs e)
        {
            // Accepts a standard command only when its name is ChangeDisplayVideo. A control panel
            // command is accepted only for the four lip-read ids. Any other args are rejected and
            // handled by the base class.
            var isCommandsEventArgs = e is CommandEventArgs;
            var isCpCommandEventArgs = e is BriteMex.Plugin.EventArgs<CPCommandDescriptor>;

            if (isCommandsEventArgs)
            {
                // This is a standard command.
                return ((CommandEventArgs)e).CommandName == CommandNames.ChangeDisplayVideo;

            }
            if (isCpCommandEventArgs)
            {
                // This is a control panel command
                return ((BriteMex.Plugin.EventArgs<CPCommandDescriptor>)e).Value.CommandID.IsLipReadCommand();

            }
            return false;
        }

        public void ProcessCpCommand(CPCommandID commandId)
        {
            // With no view, every command is dropped. Otherwise each id triggers at most one view
            // action.
            if (View == null) return;
            if (commandId == CPCommandID.Store)
            {
                View.PossiblyResetAndStore();
            }
            if (commandId == CPCommandID.ClearAndRestart)
            {
                View.PossiblyReset();
            }
            if (commandId == CPCommandID.StartLipRead)
            {
                View.PossiblyPlay();
            }
            if (commandId == CPCommandID.StopLipRead)
            {
                View.PossiblyStop();
            }
        }

        #endregion Process commands

        public bool IsLipReadTestRunning()
        {
            if (View == null) return false;
            // Reads a static flag on the view class, so it reflects any running lip-read view, not
            // only this process's instance.
            return WpfLipReadView.IsATestUnderway;
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get
            {
                return lipReadModalityUI;
            }
            set
            {
                // The UI field is set first because View is derived from it. View's events are
                // subscribed only when it resolves, and each assignment subscribes again.
                lipReadModalityUI = (LipReadModalityUI)value;
                if (View != null)
                {
                    View.NumberOfScoredWordsHasChanged += UpdateAudiometerPanelCounters;
                    View.CommandRequest += ExecuteCommand;
                }
            }
        }

        protected internal override void UI_OptionsChanged(object sender, EventArgs e)
        {
            base.UI_OptionsChanged(sender, e);

            // Nothing past the base handling runs until configuration and container exist and the
            // process is active.
            if (Configuration == null || Container == null || !Active)
            {
                return;
            }
            UpdateGUI();
            // On-screen controls appear only when the option is on and the audiometer is really
            // connected and controllable. The silence-mode option is passed through as is.
            audiometerPanelProcess.ShowOrHideOnScreenControls(
                GeneralViewOptions.OnScreenControls.ShowOnScreenControls && Service.Audiometer.RealConnectedControllable,
                GeneralViewOptions.OnScreenControls.ShowSilenceMode);

            // The control panel is refreshed only when the change came from the lip-read view
            // options.
            if (Configuration == null || !(sender is ILipReadViewOptions))
            {
                return;
            }
            ControlPanelProcess.UpdateControl(Configuration);
        }

        
        /// <summary>
        /// Helper method called to update the lipread GUI (as defined in the configuration structure)
        /// </summary>
        public void UpdateGUI()
        {
            if (View != null)
            {
                View.UpdateSelectedListFromConfig();
            }
        }

        private WpfLipReadView View
        {
            get
            {
                // Null when the UI or its modality is missing, or when LipReadView is not a
                // WPFHostView of WpfLipReadView. Callers check for null.
                if (lipReadModalityUI == null) { return null; }
                if (lipReadModalityUI.LipReadTestModality == null) { return null; }
                var wpfHostView = lipReadModalityUI.LipReadTestModality.LipReadView as WPFHostView<WpfLipReadView>;

                return wpfHostView != null ? wpfHostView.WPFElement : null;
            }
        }

        protected override void NewSession()
        {
            if (View != null)
            {
                // The view is cleared before it is reloaded from the current audiogram, then the
                // base starts the session.
                View.ClearAndReset();
            }
            lipReadModalityUI.LipReadTestModality.UpdateView(Service.Audiogram);

            base.NewSession();
        }

        protected override void ActivateTM(bool activate)
        {
            if(activate)
            {
                // Order matters: the modality UI must exist before the panel process is built from
                // its audiometer panel, and View must resolve before InitConfiguration.
                InitTestModalityUI();
                InitAudiometerPanelProcess();

                View.InitConfiguration();
                if (WpfLipReadView.IsATestUnderway)
                {
                    // A test that is already running gets its streaming level reapplied when the
                    // modality is activated again.
                    View.SetStreamingLevel();
                }
                // Called with null sender and args to refresh the views from the current
                // audiogram.
                Service_AudiogramChanged(null, null);
            }
            // Runs on activation and deactivation alike, so the panel tracks the connection state.
            lipReadModalityUI.LipReadTestModality.ShowOrHideAudiometerPanel(Service.Audiometer.Connected);
            base.ActivateTM(activate);
        }

        private void InitTestModalityUI()
        {
            if (DerivedTestModalityUI == null)
            {
                // The setter wires the view's events. PlayStateChanged is then hooked once, only
                // when the UI is first created.
                DerivedTestModalityUI = new LipReadModalityUI(Service);
                View.PlayStateChanged += View_PlayStateChanged;
            }
        }

        private void InitAudiometerPanelProcess()
        {
            if (audiometerPanelProcess == null)
            {
                audiometerPanelProcess = new AudiometerPanelLipReadProcess(lipReadModalityUI.LipReadTestModality.AudiometerPanel, ToneSymbolProvider.Instance, Service.FeatureLicenseCntrl);
                audiometerPanelProcess.SpinUpDownEvent += ChangeMeasurementSettings;
            }
            // Score counters are shown only while a lip-read test is under way, and this is
            // re-evaluated on every activation.
            audiometerPanelProcess.CounterVisibility = WpfLipReadView.IsATestUnderway;
        }

        private void UpdateAudiometerPanelCounters(object sender, EventArgs e)
        {
            if (View == null)
            {
                return;
            }
            // Copies the view's word count, scorable words, score percentage and list name into
            // the panel each time the scored count changes.
            audiometerPanelProcess.NumberOfWordsCurrentlyScored = View.NumberOfWordsCurrentlyScored;
            audiometerPanelProcess.NumberOfScorableWords = View.NumberOfScorableWords;
            audiometerPanelProcess.ScorePercentage = View.CurrentScorePercentage;
            audiometerPanelProcess.CurrentListName = View.CurrentListName;
        }

        private void View_PlayStateChanged(object sender, EventArgs e)
        {
            if (audiometerPanelProcess != null)
            {
                audiometerPanelProcess.CounterVisibility = WpfLipReadView.IsATestUnderway;
            }

            // The play state is wrapped in a command named "CPCommand". Its name is not
            // ChangeDisplayVideo, so ShouldWeProcessCommand rejects it and Process_Command passes
            // it to the base class.
            var desc = new CPCommandDescriptor(CPCommandID.SetPlayStateLipRead,WpfLipReadView.PlayState);
            var cea = new CommandEventArgs("CPCommand",desc);
            Process_Command(this, cea);
        }

        private void ChangeMeasurementSettings(object sender, BriteMex.Plugin.EventArgs<LowLevelUtility.RightLeftUpDown> e)
        {
            // Whether Up/Down or Left/Right change the stimulus comes from the lip-read settings.
            // The mapping also depends on whether the stimulus is placed to the left.
            var arrowUpDownSelected = Service.Configuration.LipReadMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.UpDown;
            var changeToBePerformed = EnumUtil.RightLeftUpDown2MeasurementSettingsChange(e.Value, arrowUpDownSelected, Configuration.PlaceStimulusToLeft);
            Service.Audiometer.ChangeMeasurementSetting(changeToBePerformed);
        }

        protected internal override void UpdateState()
        {
            if (lipReadModalityUI != null)
            {
                lipReadModalityUI.UpdateControl(Configuration);
            }
            base.UpdateState();
        }
    }

    internal static class LipReadCommands
    {
        /// <summary>The control panel commands the lip-reading process carries out (ProcessCpCommand).</summary>
        internal static bool IsLipReadCommand(this CPCommandID commandId)
        {
            return commandId == CPCommandID.Store || commandId == CPCommandID.ClearAndRestart
                || commandId == CPCommandID.StartLipRead || commandId == CPCommandID.StopLipRead;
        }
    }
}
