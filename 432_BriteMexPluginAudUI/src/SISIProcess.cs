/*
 * Runs the SISI special test. It activates the SISI UI when the active test modality is
 * "SISITest". It keeps the tone audiograms and the measurement status panel in step with the
 * service, and builds an audiometer panel once the audiometer is connected. Audiometer events such
 * as sound status, measurement settings and patient responses are passed to that panel and to the
 * SISI view. Tagged commands from the modality are built and executed here, and the rest go to the
 * base process. The modality UI and the audiometer panel are created lazily and then reused.
 */
using System;
using NorsaVel.BinarySerializer;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{
    public class SISIProcess : SpecialTestsProcess
    {
        /// <summary>
        /// Created on first activation; the connection and audiogram handlers below use it without
        /// a null check, so they assume an activation has already happened.
        /// </summary>
        private SISIModalityUI sisiModalityUI;
        /// <summary>
        /// Exists only after an activation or a connection while the audiometer is connected; the
        /// sound status and patient response handlers call it without a null check.
        /// </summary>
        private AudiometerPanelSISIProcess audiometerPanel;

        public SISIProcess() : base()
        {
        }

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                // Built once and reused on later activations; deactivating does not dispose it.
                if (sisiModalityUI == null)
                {
                    //Must be called first to ensure color setting in Symbol Provider.
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);

                    sisiModalityUI = new SISIModalityUI(Service, ToneSymbolProvider.Instance);
                }
                

                // Without an audiogram the tone audiograms are cleared, so the view does not keep
                // data from the previous one.
                if (Service.Audiogram != null)
                {
                    sisiModalityUI.SISIModality.SISIView.ToneAudiograms = Service.Audiogram.Tone.Audiograms;
                    // This line will trigger an UpdateView in SISIView (as sisiAudiogram is a sub object, that TM object will update itself)
                    sisiModalityUI.UpdateTMViews(Service.Audiogram);
                }
                else
                    sisiModalityUI.SISIModality.SISIView.ToneAudiograms = null;

                // The null check keeps a single panel and a single SpinUpDownEvent subscription
                // however often the test is activated; with no audiogram the module id passed is
                // 0.
                if (Service.Audiometer.Connected && audiometerPanel == null)
                {
                    audiometerPanel = new AudiometerPanelSISIProcess(
                        sisiModalityUI.SISIModality.AudiometerPanel,
                        ToneSymbolProvider.Instance,
                        Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0,
                        Service.FeatureLicenseCntrl);
                      
                    // Arrow presses on the panel become measurement setting changes on the
                    // audiometer through ChangeMeasurementSettings.
                    audiometerPanel.SpinUpDownEvent += ChangeMeasurementSettings;
                }

                sisiModalityUI.SISIModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            }

            // Called for both activation and deactivation, after the SISI state above is set up.
            base.ActivateTM(activate);
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return sisiModalityUI; }
            set { sisiModalityUI = (SISIModalityUI)value; }
        }

        protected internal override TM TMType
        {
            get { return TM.SISI_Measurement; }
        }

        protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            audiometerPanel.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<string> e)
        {
            // Any modality name other than "SISITest" deactivates this test.
            if (e.Value == "SISITest")
                ActivateTM(true);
            else
                ActivateTM(false); 
            
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            // Fix connection problem to Diagra. -> We need to update the AudiometerPanel forms.
            if (Service.Audiometer.Connected)
            {
                // Need to create new audiometer panel because we need a new device type
                if (audiometerPanel == null)
                {
                    audiometerPanel = new AudiometerPanelSISIProcess(
                        sisiModalityUI.SISIModality.AudiometerPanel,
                        ToneSymbolProvider.Instance,
                        Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0,
                        Service.FeatureLicenseCntrl);

                    audiometerPanel.SpinUpDownEvent += ChangeMeasurementSettings;
                }
            }
            else
            {
                // On disconnect the selected ear is cleared, while the audiometer panel is kept
                // for the next connection.
                sisiModalityUI.SISIModality.SISIView.SelectedEar = EarStates.None;
            }

            sisiModalityUI.SISIModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            base.Service_ConnectedChanged(sender, e);
        }

        protected internal override void Service_AudiogramChanged(object sender, EventArgs e)
        {
            if (Service.Audiogram != null)
            {
                sisiModalityUI.SISIModality.SISIView.ToneAudiograms = Service.Audiogram.Tone.Audiograms;
            }
            base.Service_AudiogramChanged(sender, e);
        }

        protected override void Process_Command(object sender, EventArgs e)
        {
            // Behöver skicka med CommandEventArgs i Settings från TM som hanterar knapptryckningen.
            var commandArgs = e as CommandEventArgs;
            // Only commands whose Tag is set and is not a CPCommandDescriptor are built here, so
            // the Tag can be copied onto an ICommandEx; untagged commands and descriptor tags go
            // to the base process.
            if (commandArgs != null && commandArgs.Tag != null
                && !(commandArgs.Tag is CPCommandDescriptor))
            {
                var type = TypeFromName(commandArgs.CommandName);
                var command = (ICommand)CreateCommand(type);
                if (command is ICommandEx)
                {
                    ((ICommandEx)command).Tag = commandArgs.Tag;
                }

                if (command != null)
                {
                    // Contains matches any command name holding this text, and the cast then
                    // requires the created command to be a TalkForwardSetPosition.
                    if (commandArgs.CommandName.Contains("TalkForwardSetPosition"))
                    {
                        ((TalkForwardSetPosition)command).TalkForwardStartPosition = commandArgs.TalkForwardStartPosition;
                    }
                    // Execute calls Do on the command
                    Execute(command);
                }
            }
            else
            {
                base.Process_Command(sender, e);
            }
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Settings that arrive before any audiometer panel exists are ignored entirely,
            // including the view updates below.
            if (audiometerPanel == null)
            {
                return;
            }

            // The ear changes only when this update's delta carries SignalOutput1, but the side
            // itself is read from the full settings.
            if (e.Delta.MeasCond.SignalOutput1.HasValue)
            {
                sisiModalityUI.SISIModality.SISIView.SelectedEar = e.Full.MeasCond.SignalOutput1.GetSide();
            } 

            // The audiometer panel, the process control panel, the SISI view and the modality UI
            // are updated in this order with the same full settings and delta.
            audiometerPanel.CurrentSettings(e.Full, Configuration);
            ControlPanelProcess.UpdateControl(e.Full, e.Delta);

            if (sisiModalityUI != null)
            {
                sisiModalityUI.SISIModality.SISIView.UpdateControls(e.Full, e.Delta);
            }

            sisiModalityUI.UpdateControl(e.Full, e.Delta);
        }

        protected internal override void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            // The base handling runs first, then the panel shows the left and right response flags
            // from the runtime state.
            base.Audiometer_PatientResponse(sender, e);
            audiometerPanel.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn, Service.Configuration.RuntimeState.RightResponseOn);
        }

        protected internal override void UpdateState()
        {
            // Before the first activation there is no modality UI, so only the base state is
            // updated.
            if (sisiModalityUI != null)
            {
                sisiModalityUI.UpdateControl(Configuration);
            }
            base.UpdateState();
        }
    }
}
