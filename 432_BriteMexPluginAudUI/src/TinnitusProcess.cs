/*
 * Connects the tinnitus screen to the audiometer service. On activation it creates the modality UI
 * and its audiometer panel once and then reuses them. After that it forwards measurement settings,
 * sound status and patient responses to the control panel, the audiometer panel and the screen.
 * Audiometer events that arrive before the first activation are dropped, because the panel is
 * still null. Connection changes and state updates show or hide the measurement status panel and
 * refresh the screen from the current audiogram and configuration.
 */
using System;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Process of the tinnitus test (TinnitusTest, container name "TinnitusProcess"): the tinnitus
    /// screen and its audiometer panel, driven by the audiometer's settings and sound status.
    /// </summary>
    public class TinnitusProcess : ProcessBase
    {
        /// <summary>
        /// Null until the first activation, and kept after that. The audiometer handlers check it
        /// to skip events that arrive too early.
        /// </summary>
        private AudiometerPanelTinnitusProcess audiometerPanelProcess;
        private TinnitusModalityUI tinnitusModalityUI;

        /// <summary>
        /// Whether a timed residual-inhibition run is going on. This version's tinnitus screen has none (the
        /// residual inhibition is entered by hand, TinnitusDataHandler.NewManualEntryResidualInhibition).
        /// </summary>
        public bool IsRiTestrunning
        {
            get { return false; }
        }

        protected internal override TM TMType
        {
            get { return TM.Tinnitus; }
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return tinnitusModalityUI; }
            // The cast means assigning any other IAudTestModalityUI type throws
            // InvalidCastException.
            set { tinnitusModalityUI = (TinnitusModalityUI)value; }
        }

        protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<String> e)
        {
            // Any other modality name deactivates this one, so switching to another screen passes
            // false.
            ActivateTM(e.Value == "TinnitusTest");
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            base.Service_ConnectedChanged(sender, e);
            if (tinnitusModalityUI != null)
            {
                // The status panel is shown only while the audiometer is connected.
                tinnitusModalityUI.TinnitusTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            }
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            if (audiometerPanelProcess == null) return;

            // The control panel and the screen get both the full and the delta settings. The
            // audiometer panel gets the full settings with the configuration.
            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            audiometerPanelProcess.CurrentSettings(e.Full, Configuration);

            if (DerivedTestModalityUI != null)
            {
                DerivedTestModalityUI.UpdateControl(e.Full, e.Delta);
            }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, Data.SoundStatusEventArgs e)
        {
            if (audiometerPanelProcess == null) return;

            // The sound status of both channels is passed to the panel in one call.
            audiometerPanelProcess.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        protected internal override void Audiometer_PatientResponse(object sender, Data.PatientResponseEventArgs e)
        {
            // Base handling runs before the early return, so it happens even when no panel exists
            // yet.
            base.Audiometer_PatientResponse(sender, e);
            if (audiometerPanelProcess == null) return;

            audiometerPanelProcess.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn,
                    Service.Configuration.RuntimeState.RightResponseOn);
        }

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                if (DerivedTestModalityUI == null)
                {
                    // Created before the panel below, which is given ToneSymbolProvider.Instance.
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
                    DerivedTestModalityUI = new TinnitusModalityUI(Service);
                }

                if (audiometerPanelProcess == null)
                {
                    // The DerivedTestModalityUI setter just above has filled tinnitusModalityUI,
                    // so the panel is built on that screen's own audiometer panel.
                    audiometerPanelProcess = new AudiometerPanelTinnitusProcess(tinnitusModalityUI.TinnitusTestModality.AudiometerPanel,
                            ToneSymbolProvider.Instance, Service.FeatureLicenseCntrl);
                }
                // Runs on every activation, not only the first, so a screen shown again catches up
                // on response flags and connection changes made while it was hidden.
                audiometerPanelProcess.PossiblyPatientResponse(Service.Configuration.RuntimeState.LeftResponseOn,
                        Service.Configuration.RuntimeState.RightResponseOn);
                tinnitusModalityUI.TinnitusTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            }

            // Base activation runs last, after the UI exists, for both activation and
            // deactivation.
            base.ActivateTM(activate);
        }

        protected internal override void UpdateState()
        {
            base.UpdateState();
            // Before the first activation the UI is null and only the base update runs.
            if (tinnitusModalityUI != null)
            {
                tinnitusModalityUI.UpdateTMViews(Service.Audiogram);
                tinnitusModalityUI.UpdateControl(Configuration);
            }
        }
    }
}
