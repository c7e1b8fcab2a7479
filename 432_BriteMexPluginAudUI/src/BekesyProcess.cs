/*
 * Runs the Bekesy test modality screen: it lazily builds the modality UI, view options, tone
 * symbol provider and audiometer panel process on first activation, then forwards audiometer
 * events (measurement settings, sound status, patient response) to that panel process and the
 * control panel. Test-state changes from the Bekesy test handler are passed through Synchronizer
 * before they update the runtime state and control panel, and a TooLoud state asks the user
 * whether to restart or abort. Changes to the view options switch the fixed-test display, abort a
 * running test and adjust the frequency control mode. The three private fields are shared by all
 * handlers, so ActivateTM(true) has to run before the handlers that use them.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy;

namespace BriteMex.Plugin.Aud.UI
{
    public class BekesyProcess : ProcessBase
    {
        /// <summary>
        /// Created once by InitAudiometerPanelProcess and reused on every later activation.
        /// </summary>
        private AudiometerPanelBekesyProcess audiometerPanelProcess;
        /// <summary>
        /// Taken from Configuration on the first InitViewOptions call that finds it; it stays null
        /// until then.
        /// </summary>
        private IBekesyViewOptions bekesyViewOptions;
        /// <summary>
        /// Backing field of DerivedTestModalityUI; it is set on first activation.
        /// </summary>
        private BekesyModalityUI bekesyModalityUI;

        protected internal override TM TMType
        {
            get { return TM.Bekesy; }
        }

        public override EndEditingResult CanEndEditing()
        {
            // Before activation, or when the Bekesy view is not hosted as a WPFBekesyView, there
            // is no view, and editing ends with Cancel.
            return View == null ? EndEditingResult.Cancel : View.CanEndEditing();
        }

        protected internal override void CreateCommands()
        {
            base.CreateCommands();

            // The factory reads BekesyViewOptions, which runs InitViewOptions, so the command gets
            // the configuration's options even if activation has not run yet.
            Commands.Add(typeof(BekesyViewToggleCommand),
                    () => new BekesyViewToggleCommand(BekesyViewOptions));
        }

        protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<String> e)
        {
            // Only the exact name "BekesyTest" activates; any other modality name deactivates this
            // one, which aborts a running test.
            ActivateTM(e.Value == "BekesyTest");
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            base.Service_ConnectedChanged(sender, e);

            ((IUpdateControl)ControlPanelProcess.ControlPanel).UpdateControl(Service.Configuration);
            // The measurement status panel follows the connection: it is shown while connected and
            // hidden otherwise.
            bekesyModalityUI.BekesyTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            if (Service.Audiometer.Connected)
            {
                // Removing before adding keeps exactly one subscription, even when ActivateTM has
                // already subscribed or the connected flag is reported twice.
                Service.BekesyTestHandler.TestStateChanged -= BekesyTestHandler_TestStateChanged;
                Service.BekesyTestHandler.TestStateChanged += BekesyTestHandler_TestStateChanged;
            }
            else
                Service.BekesyTestHandler.TestStateChanged -= BekesyTestHandler_TestStateChanged;
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Settings that arrive before activation has created the panel process are ignored.
            if (audiometerPanelProcess == null) return;

            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            audiometerPanelProcess.CurrentSettings(e.Full, Configuration);

            // The modality UI gets both the full settings and the delta, just as the control panel
            // does.
            if (DerivedTestModalityUI != null)
            {
                ((IUpdateControl)DerivedTestModalityUI).UpdateControl(e.Full, e.Delta);
            }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, Data.SoundStatusEventArgs e)
        {
            audiometerPanelProcess.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        public IBekesyViewOptions BekesyViewOptions
        {
            get
            {
                InitViewOptions();
                return bekesyViewOptions;
            }
        }

        private void InitViewOptions()
        {
            // If Configuration or its options are still missing, the field stays null and the next
            // access tries again.
            if (bekesyViewOptions != null || Configuration == null || Configuration.BekesyViewOptions == null) return;

            bekesyViewOptions = Configuration.BekesyViewOptions;
            // Dispose removes this subscription.
            bekesyViewOptions.OptionsChanged += BekesyViewOptions_OptionsChanged;
        }

        private void BekesyViewOptions_OptionsChanged(object sender, EventArgs e)
        {
            // Only a real change of the fixed-test flag aborts the running test; other option
            // changes leave it running.
            if (bekesyModalityUI.ShowFixedTest != bekesyViewOptions.ShowFixedTest)
            {
                bekesyModalityUI.ShowFixedTest = bekesyViewOptions.ShowFixedTest;
                Service.BekesyTestHandler.AbortTest();
            }

            // A fixed test forces BekesyTone. Leaving fixed mode turns only BekesyTone back into
            // UserControl. Example: ShowFixedTest false with FreqControl BekesyTone gives
            // UserControl, while any other mode is kept.
            if (bekesyViewOptions.ShowFixedTest)
                Configuration.BekesyMeasurementSettings.FreqControl = BekesyFreqControl.BekesyTone;
            else
            {
                if (Configuration.BekesyMeasurementSettings.FreqControl == BekesyFreqControl.BekesyTone)
                    Configuration.BekesyMeasurementSettings.FreqControl = BekesyFreqControl.UserControl;
            }

            // Copies the resulting mode to the panel process so it matches the configuration.
            audiometerPanelProcess.BekesyFreqControl = Configuration.BekesyMeasurementSettings.FreqControl;
        }


        protected internal override void UpdateState()
        {
            // The fixed-test flag is copied from the options and the symbol cache is cleared
            // before base.UpdateState, so the views that follow are rebuilt from fresh symbols.
            bekesyModalityUI.ShowFixedTest = bekesyViewOptions.ShowFixedTest;
            WpfSymbolProviderBase.ClearWpfSymbolCache();
            base.UpdateState();
            bekesyModalityUI.UpdateTMViews(Service.Audiogram);
            bekesyModalityUI.UpdateControl(Configuration);
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return bekesyModalityUI; }
            // The setter casts, so assigning any other IAudTestModalityUI implementation throws
            // InvalidCastException.
            set { bekesyModalityUI = (BekesyModalityUI)value; }
        }

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                // On first activation the view options and symbol provider are set up before the
                // modality UI; the panel process later reads ToneSymbolProvider.Instance.
                if (DerivedTestModalityUI == null)
                {
                    InitViewOptions();
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
                    DerivedTestModalityUI = new BekesyModalityUI(Service);
                }
                // Same remove-then-add pattern as the connection handler, so there is never a
                // double subscription.
                Service.BekesyTestHandler.TestStateChanged -= BekesyTestHandler_TestStateChanged;
                Service.BekesyTestHandler.TestStateChanged += BekesyTestHandler_TestStateChanged;

                InitAudiometerPanelProcess();
                // Shows the patient-response indicators from the current runtime state straight
                // away.
                audiometerPanelProcess.PossiblyPatientResponse(Service.Configuration.RuntimeState.LeftResponseOn,
                        Service.Configuration.RuntimeState.RightResponseOn);
                bekesyModalityUI.BekesyTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
                // The loud fixed-frequency warning is switched back on at every activation.
                Service.BekesyTestHandler.WarnIfLoudFixedFrequency = true;
            }
            else
                Service.BekesyTestHandler.AbortTest();

            // The base is called after the Bekesy-specific work, in both branches.
            base.ActivateTM(activate);
        }

        private void InitAudiometerPanelProcess()
        {
            // Needs bekesyModalityUI, so it is only called after the modality UI exists; it is
            // built only once.
            if (audiometerPanelProcess == null)
                audiometerPanelProcess = new AudiometerPanelBekesyProcess(bekesyModalityUI.BekesyTestModality.AudiometerPanel,
                        ToneSymbolProvider.Instance, Service.FeatureLicenseCntrl);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both handlers are detached together, and only when view options were set up; the
                // field is cleared so a later access would set them up again.
                if (bekesyViewOptions != null)
                {
                    Service.BekesyTestHandler.TestStateChanged -= BekesyTestHandler_TestStateChanged;
                    bekesyViewOptions.OptionsChanged -= BekesyViewOptions_OptionsChanged;
                    bekesyViewOptions = null;
                }
            }
            base.Dispose(disposing);
        }

        protected internal override void Audiometer_PatientResponse(object sender, Data.PatientResponseEventArgs e)
        {
            base.Audiometer_PatientResponse(sender, e);
            // The base handling runs first, then the panel shows both ears' response flags.
            audiometerPanelProcess.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn,
                    Service.Configuration.RuntimeState.RightResponseOn);
        }

        private void BekesyTestHandler_TestStateChanged(object sender, EventArgs<BekesyTestState> e)
        {
            // The handler body only runs through Synchronizer.Invoke; the _ThreadUnsafe method is
            // never called directly.
            Synchronizer.GetInstance(null).Invoke(new ThreadStart(() => BekesyTestHandler_TestStateChanged_ThreadUnsafe(sender, e)));
        }

        private void BekesyTestHandler_TestStateChanged_ThreadUnsafe(object sender, EventArgs<BekesyTestState> e)
        {
            // The underway flag is set from IsTestRunning for every state, not just start and
            // stop.
            Configuration.RuntimeState.IsABekesyTestUnderway = e.Value.IsTestRunning();
            // The property is null when the control panel is not a ControlPanelBekesyAstera; the
            // update is then skipped.
            if (BekesyControlPanel != null)
                BekesyControlPanel.Update(e.Value);
            // TooLoud stops the flow until the user answers the 100 dB warning dialog.
            if (e.Value == BekesyTestState.TooLoud)
                StopOrRestartTest();
        }

        private void StopOrRestartTest()
        {
            // Yes restarts the test and No aborts it.
            if (GetAnswerFromUser())
                Service.BekesyTestHandler.RestartTest();
            else
                Service.BekesyTestHandler.AbortTest();
        }

        private bool GetAnswerFromUser()
        {
            var result = ButtonDialog.GetYesNoDialog_Warning(string.Empty, AudStringResources.Play100dB).JalvetroShowDialog(null);
            return result.Value;
        }

        private ControlPanelBekesyAstera BekesyControlPanel
        {
            get
            {
                // Returns null when there is no control panel process or when the panel is another
                // kind.
                return ControlPanelProcess != null
                    ? ControlPanelProcess.ControlPanel as ControlPanelBekesyAstera
                    : null;
            }
        }

        private WPFBekesyView View
        {
            get
            {
                // Each missing link in the chain of modality UI, test modality and WPF host gives
                // null instead of throwing.
                if (bekesyModalityUI == null) return null;
                if (bekesyModalityUI.BekesyTestModality == null) return null;
                var hostView = bekesyModalityUI.BekesyTestModality.BekesyView as WPFHostView<WPFBekesyView>;
                return hostView == null ? null : hostView.WPFElement;
            }
        }
    }
}
