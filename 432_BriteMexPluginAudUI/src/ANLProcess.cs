/*
 * Drives the ANL test while it is the active test modality. Activation creates the ANLModalityUI
 * if it does not exist yet, and creates the audiometer panel if the device is connected. A later
 * connection change also creates the panel and refreshes the device info. While the test is
 * active, measurement settings are sent to the control panel, the speech test handler, the
 * audiometer panel, the modality UI and its hosted WPF view. VU meter and sound status events go
 * to the panel.
 */
using System;
using BriteMex.Plugin.Aud.UI.ANL;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Diagnostics;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
    public class ANLProcess : ProcessBase
    {
        private AudiometerPanelANLProcess _audiometerPanel;

        internal ANLModalityUI ANLModalityUI { get; set; }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return this.ANLModalityUI; }
            set { this.ANLModalityUI = (ANLModalityUI)value; }
        }

        protected internal override TM TMType
        {
            get { return TM.Anl; }
        }

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                // Assigning through DerivedTestModalityUI stores the UI in ANLModalityUI through
                // the setter's cast.
                if (DerivedTestModalityUI == null)
                {
                    DerivedTestModalityUI = new ANLModalityUI(this.Service);
                }

                //Audiometer panel created when Device Connected    
                if (Service.Audiometer.Connected && _audiometerPanel == null)
                {
                    // The module id is 0 when no audiogram is loaded; the same construction
                    // appears in Service_ConnectedChanged.
                    _audiometerPanel = new AudiometerPanelANLProcess(this.ANLModalityUI.ANLTestModality.AudiometerPanel,
                    ToneSymbolProvider.Instance, this.Service.Audiogram != null ? this.Service.Audiogram.ActionData.ModuleId : 0, this.Service.FeatureLicenseCntrl);
                }

                this.ANLModalityUI.ANLTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            }
            base.ActivateTM(activate);
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Settings that arrive while this test is inactive are dropped, so nothing below is
            // updated.
            if (!Active)
            {
                return;
            }

            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            // SpeechTestHandler is reached through its shared Instance, so it also receives the
            // full and delta settings here.
            SpeechTestHandler.Instance.UpdateStatus(e.Full, e.Delta);

            if (_audiometerPanel != null)
            {
                _audiometerPanel.CurrentSettings(e.Full, Configuration);
            }

            if (this.ANLModalityUI != null)
            {
                ANLModalityUI.UpdateControl(e.Full, e.Delta);

                // The hosted control gets the settings only when View is a WPFHostView of
                // WpfANLView; otherwise the as-cast yields null.
                WPFHostView<WpfANLView> wpfHostView = ANLModalityUI.View as WPFHostView<WpfANLView>;
                if (wpfHostView != null)
                {
                    wpfHostView.UpdateControl(e.Full, e.Delta);
                }
            }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            _audiometerPanel.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        protected override void Service_ActiveTestModalityChanged(object sender, Plugin.EventArgs<string> e)
        {
            // True only for the exact name ANLTest; any other name deactivates this test.
            ActivateTM(e.Value == "ANLTest");
        }

        protected internal override void UpdateState()
        {
            if (this.ANLModalityUI != null)
            {
                ANLModalityUI.UpdateControl(Configuration);
                // Configuration is applied first, then the view is refreshed, and the audiogram is
                // pushed only when one is loaded.
                ANLModalityUI.ANLTestModality.RefreshView();

                if (Service.Audiogram != null)
                {
                    ANLModalityUI.UpdateTMViews(this.Service.Audiogram);
                }
            }
            base.UpdateState();
        }

        protected internal override void Audiometer_VuMeterChanged(object sender, VUMeterChangedEventArgs e)
        {
            // The channel 1 and channel 2 levels go to the panel before the base handler runs.
            _audiometerPanel.VuMeter(e.dBCh1, e.dBCh2);
            base.Audiometer_VuMeterChanged(sender, e);
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            if (Service.Audiometer.Connected)
            {
                if (_audiometerPanel == null)
                {
                    _audiometerPanel = new AudiometerPanelANLProcess(this.ANLModalityUI.ANLTestModality.AudiometerPanel,
                        ToneSymbolProvider.Instance, this.Service.Audiogram != null ? this.Service.Audiogram.ActionData.ModuleId : 0, this.Service.FeatureLicenseCntrl);
                }

                // Device info is refreshed only on connect, not on disconnect.
                this.UpdateDeviceInfo();
            }
            else
            {
                ANLModalityUI.View.SelectedEar = EarStates.None;
            }
            this.ANLModalityUI.ANLTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            // Both the status panel visibility and the Connected flag follow the audiometer's
            // current state, whichever branch ran.
            this.ANLModalityUI.Connected = Service.Audiometer.Connected;
            base.Service_ConnectedChanged(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            OdsTrace.Instance.WriteInfo("ANLProcess Dispose - BEGIN");
            if (disposing)
            {
                // With disposing false the panel reference is kept, but base.Dispose still runs.
                _audiometerPanel = null;
            }
            base.Dispose(disposing);
            OdsTrace.Instance.WriteInfo("ANLProcess Dispose - END");
        }
    }
}
