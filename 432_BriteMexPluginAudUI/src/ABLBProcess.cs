/*
 * Drives the ABLB test while it is the active test modality. The modality UI is built on the first
 * activation. The audiometer panel is built once the device is connected, from whichever of
 * activation or the connection change happens first. Sound status and patient responses go to the
 * panel. Measurement settings update the selected ear, the panel, the control panel and the
 * modality UI, in that order. Disconnecting resets the selected ear and hides the measurement
 * status panel.
 */
using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Ablb;

namespace BriteMex.Plugin.Aud.UI
{
    public class ABLBProcess : SpecialTestsProcess
    {
        private ABLBModalityUI ablbModalityUI;
        private AudiometerPanelABLBProcess audiometerPanel;

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                if (ablbModalityUI == null)
                {
                    // The return value is discarded; the panel constructors below read
                    // ToneSymbolProvider.Instance instead.
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
                    ISymbolProviderGeneric symbolProvider = SymbolProviderGeneric.Create(Service.Configuration.PluginConfiguration.SymbolSelection);

                    // Created only once; later activations reuse it, so the symbol selection is
                    // read at the first activation only.
                    ablbModalityUI = new ABLBModalityUI(Service, symbolProvider);
                }

                //Service initialized
                if (Service.Audiogram != null)
                {
                    // Runs on every activation, so the views pick up whatever audiogram is current
                    // at that moment.
                    ablbModalityUI.UpdateTMViews(Service.Audiogram);
                }

                //Audiometer panel created when Device Connected    
                if (Service.Audiometer.Connected && audiometerPanel == null)
                {
                    // The module id falls back to 0 when no audiogram is loaded. The same
                    // construction is repeated in Service_ConnectedChanged for a device that
                    // connects after activation.
                    audiometerPanel = new AudiometerPanelABLBProcess(ablbModalityUI.ABLBModality.AudiometerPanel, 
                        ToneSymbolProvider.Instance, this.Service.Audiogram != null ? this.Service.Audiogram.ActionData.ModuleId : 0, this.Service.FeatureLicenseCntrl);

                    //Eventhandler for tone manipulation
                    audiometerPanel.SpinUpDownEvent +=
                        new EventHandler<Plugin.EventArgs<RightLeftUpDown>>(ChangeMeasurementSettings);
                }
                ablbModalityUI.ABLBModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            }

            // Called for both activation and deactivation, after the local setup above.
            base.ActivateTM(activate);
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get
            {
                return ablbModalityUI;
            }
            set
            {
                ablbModalityUI = (ABLBModalityUI)value;
            }
        }

        protected internal override TM TMType
        {
            get
            {
                return TM.Ablb;
            }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            audiometerPanel.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        protected override void Service_ActiveTestModalityChanged(object sender, Plugin.EventArgs<string> e)
        {
            // The comparison is exact and case-sensitive; any other modality name deactivates this
            // one.
            if (e.Value == "ABLBTest")
            {
                ActivateTM(true);
            }
            else
            {
                ActivateTM(false);
            }
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            if (Service.Audiometer.Connected)
            {
                if (audiometerPanel == null)
                {
                    audiometerPanel = new AudiometerPanelABLBProcess(ablbModalityUI.ABLBModality.AudiometerPanel, ToneSymbolProvider.Instance, this.Service.Audiogram != null ? this.Service.Audiogram.ActionData.ModuleId : 0, this.Service.FeatureLicenseCntrl);

                    //Eventhandler for tone manipulation
                    audiometerPanel.SpinUpDownEvent +=
                        new EventHandler<Plugin.EventArgs<RightLeftUpDown>>(ChangeMeasurementSettings);
                }
            }
            else
            {               
                // On disconnect the view's ear selection is reset to EarStates.None.
                ablbModalityUI.ABLBModality.ABLBView.SelectedEar = EarStates.None;
            }
            ablbModalityUI.ABLBModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            base.Service_ConnectedChanged(sender, e);
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Settings that arrive before the panel exists, that is before a connection was seen,
            // are ignored entirely, including the control panel updates below.
            if (audiometerPanel == null)
                return;

            // The ear is derived again only when the delta changes the signal output on either
            // channel; the side itself is read from the full conditions, not from the delta.
            if (e.Delta.MeasCond.SignalOutput1.HasValue || e.Delta.MeasCond.SignalOutput2.HasValue)
            {
                ablbModalityUI.ABLBModality.ABLBView.SelectedEar = MeasCondHelper.GetSide(e.Full.MeasCond);
            }			
            ((AudiometerPanelABLBProcess)audiometerPanel).CurrentSettings(e.Full, this.Configuration);
            
            // Both receive the full settings and the delta, the control panel first and then the
            // modality UI.
            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            ablbModalityUI.UpdateControl(e.Full, e.Delta);
        }

        protected internal override void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            // The base handler runs before the panel is given the left and right response flags
            // from the runtime state.
            base.Audiometer_PatientResponse(sender, e);

            audiometerPanel.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn, Service.Configuration.RuntimeState.RightResponseOn);
        }

        protected internal override void UpdateState()
        {
            // Before the first activation there is no modality UI, so only the base state is
            // updated.
            if (ablbModalityUI != null)
            {
                ablbModalityUI.UpdateControl(Configuration);
            }       
            base.UpdateState();
        }
    }
}
