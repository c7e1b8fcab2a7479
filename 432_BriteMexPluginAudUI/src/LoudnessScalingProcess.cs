/*
 * Acts as the process for the loudness scaling test. It creates the modality UI lazily when this
 * test modality becomes active and routes audiometer and service events to it. The private View
 * property walks from the modality UI to the hosted WPF view, returning null at any missing step,
 * and most view calls go through it. Activation subscribes PossiblyProcessCommand to the shared
 * LoudnessScalingEventHandler, and deactivation removes it. Commands pass through a filter that
 * blocks the calibration tone while a test runs, and the new-test command is tagged with this
 * process.
 */
using System;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Properties;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Plugin.Aud.UI.WpfControls.LoudnessScaling;
using Aud = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The LoudnessScalingProcess is the top object in the view model of the loudness scaling test.
    /// </summary>
    public sealed class LoudnessScalingProcess : ProcessBase
    {

        /// <summary>
        /// Filled lazily from the configuration by InitViewOptions.
        /// </summary>
        private ILoudnessScalingViewOptions loudnessScalingViewOptions;
        /// <summary>
        /// Backing field of DerivedTestModalityUI; null until the test modality is first activated.
        /// </summary>
        private LoudnessScalingModalityUI loudnessScalingModalityUI;

        protected internal override Aud.TM TMType
        {
            get
            {
                return Aud.TM.LoudnessScaling;
            }
        }

        /// <summary>
        /// Determines wheher the test modality can end its edit mode.
        /// </summary>
        /// <returns>The status.</returns>
        public override BriteMex.Plugin.EndEditingResult CanEndEditing()
        {
            // Without a view there is nothing to check, so ending edit mode is allowed.
            if (View!=null) {
                return View.CanEndEditing();
            }
            return BriteMex.Plugin.EndEditingResult.AllowEndEditing;
        }

        /// <summary>
        /// React on the change of the current active test modality.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The property changed args.</param>
        protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<string> e)
        {
            // Any other test modality name deactivates this one, so switching away runs the
            // deactivation path.
            ActivateTM(e.Value == "LoudnessScalingTest");
        }

        /// <summary>
        /// Notifies the test modality process on a connection change of the audiomter device.
        /// </summary>
        /// <param name="sender">Object that fired the event</param>
        /// <param name="e">Event args</param>
        protected internal override void Service_ConnectedChanged(object sender, System.EventArgs e)
        {
            // After the base handling, the control panel is refreshed from the configuration so it
            // shows the new connection.
            base.Service_ConnectedChanged(sender, e);
            ((IUpdateControl)ControlPanelProcess.ControlPanel).UpdateControl(Service.Configuration);

            // The measurement status panel is visible exactly while the audiometer is connected.
            loudnessScalingModalityUI.LoudnessScalingTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;

            // A running test is stopped when the connection drops; reconnecting does not restart
            // it.
            if (LoudnessScalingTestHandler.Instance.IsTestRunning && !Service.Audiometer.Connected)
            {
                LoudnessScalingTestHandler.Instance.StopTest(false);
            }

            // After every connection change, both sound status values are reset to Offline with
            // zero.
            View.UpdateSoundStatus(new SoundStatusEventArgs(SoundStatus.Offline, SoundStatus.Offline, 0));
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // The control panel always receives the settings, but the modality UI receives them
            // only once it has been created.
            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            if (DerivedTestModalityUI != null) //we don't show the TM-view when it is not active, but the controlpanel is always visible... 
            {
                ((IUpdateControl)DerivedTestModalityUI).UpdateControl(e.Full, e.Delta);
            }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            View.UpdateSoundStatus(e);
        }

        /// <summary>
        /// Gets the options for the LoudnessScaling test modality.
        /// </summary>
        /// 
        /// <value>
        /// The options for the LoudnessScaling test modality.
        /// </value>
        public ILoudnessScalingViewOptions LoudnessScalingViewOptions
        {
            get
            {
                InitViewOptions();
                return loudnessScalingViewOptions;
            }
        }

        /// <summary>
        /// After a successful assignment the early return skips later calls, so OptionsChanged is
        /// subscribed only once. If the configuration or its options are null, the property returns
        /// null and the next access tries again.
        /// </summary>
        private void InitViewOptions()
        {
            if (loudnessScalingViewOptions != null || Configuration == null
                || Configuration.LoudnessScalingViewOptions == null)
            {
                return;
            }
            loudnessScalingViewOptions = Configuration.LoudnessScalingViewOptions;
            loudnessScalingViewOptions.OptionsChanged += LoudnessScalingViewOptions_OptionsChanged;
        }

        private void LoudnessScalingViewOptions_OptionsChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The WPF symbol cache is cleared before the views are redrawn from the audiogram. The
        /// configuration is then pushed to the modality UI.
        /// </summary>
        protected internal override void UpdateState()
        {
            base.UpdateState();
            if (DerivedTestModalityUI != null)
            {
                WpfSymbolProviderBase.ClearWpfSymbolCache();
                if (Service.Audiogram != null)
                {
                    DerivedTestModalityUI.UpdateTMViews(Service.Audiogram);
                }
                ((IUpdateControl)DerivedTestModalityUI).UpdateControl(Configuration);
            }
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get
            {
                return loudnessScalingModalityUI;
            }
            set
            {
                loudnessScalingModalityUI = (LoudnessScalingModalityUI)value;
            }
        }

        /// <summary>
        /// The license is refreshed on every activation and deactivation, before any view work.
        /// </summary>
        protected override void ActivateTM(bool activate)
        {
            Service.UpdateLicense(false);

            if (activate)
            {
                // On the first activation, the tone symbol provider is created from the configured
                // symbol selection and then the modality UI; later activations reuse that UI.
                if (DerivedTestModalityUI == null)
                {
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
                    DerivedTestModalityUI = new LoudnessScalingModalityUI(Service);
                }

                LoudnessScalingEventHandler.Instance.CommandRequest += PossiblyProcessCommand;

                // Each activation sets the status panel visibility from the connection and redraws
                // the views from the current audiogram, if there is one.
                loudnessScalingModalityUI.LoudnessScalingTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
                if (Service.Audiogram != null)
                {
                    loudnessScalingModalityUI.UpdateTMViews(Service.Audiogram);
                }

            }
            // The hosted view is told the activation state on both paths. This happens before the
            // command subscription is removed on deactivation and before the base handling.
            loudnessScalingModalityUI.LoudnessScalingTestModality.LoudnessScalingView.Activate(activate);

            if (!activate)
            {
                LoudnessScalingEventHandler.Instance.CommandRequest -= PossiblyProcessCommand;
            }

            base.ActivateTM(activate);
        }

        protected override void Process_Command(object sender, System.EventArgs e)
        {
            // For the new-loudness-scaling command, this process is stored in the args' Tag before
            // the base class handles them.
            CommandEventArgs CEA = e as CommandEventArgs;
            if (CEA != null && CEA.CommandName == ReflectedCommandNames.NewLoudnessScalingCommand)
            {
                CEA.Tag = this;
            }
            if (AllowCommand(e))
            {
                base.Process_Command(sender, e);
            }
        }

        /// <summary>
        /// Only the PlayCalibrationTone command descriptor is checked, and every other event is
        /// allowed. That command is refused while LoudnessScalingTestHandler reports a running
        /// test.
        /// </summary>
        private bool AllowCommand(System.EventArgs e)
        {
            EventArgs<CPCommandDescriptor> args = e as EventArgs<CPCommandDescriptor>;
            if (args != null && args.Value != null && args.Value.CommandID == CPCommandID.PlayCalibrationTone) //this is the CHECK button for lscal
            {
                return !LoudnessScalingTestHandler.Instance.IsTestRunning;
            }
            return true;
        }

        protected internal override void CreateCommands()
        {
            base.CreateCommands();
            // Registers a factory, keyed by command type, that builds NewLoudnessScalingCommand
            // with the service.
            Commands.Add(typeof(NewLoudnessScalingCommand), () => new NewLoudnessScalingCommand(Service));
        }

        protected override void Dispose(bool disposing)
        {
            // The view's own cleanup runs only on explicit disposal, and before the base class
            // disposes.
            if (disposing && View != null)
            {
                View.MyDispose();
            }
            base.Dispose(disposing);

        }

        /// <summary>
        /// Does nothing while no view exists.
        /// </summary>
        internal void PossiblyAddEmptyTab()
        {
            if (View != null)
            {
                View.PossiblyAddEmptyTab();
            }
        }

        /// <summary>
        /// Returns the WPF element behind the modality's hosted view. It returns null when the
        /// modality UI, its test modality or the host is missing.
        /// </summary>
        private WPFLoudnessScalingView View
        {
            get
            {
                if (loudnessScalingModalityUI == null)
                {
                    return null;
                }
                if (loudnessScalingModalityUI.LoudnessScalingTestModality == null)
                {
                    return null;
                }
                WPFHostView<WPFLoudnessScalingView> wpfView = loudnessScalingModalityUI.LoudnessScalingTestModality.LoudnessScalingView;
                if (wpfView != null)
                {
                    return wpfView.WPFElement;
                }
                return null;
            }
        }

        public void GotoNextTab(bool reverse)
        {
            View.GotoNextTab(reverse);
        }
    }
}
