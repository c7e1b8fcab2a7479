/*
 * Drives the MLD test modality: on activation it builds the modality UI and an audiometer panel
 * wrapper on first use, then relays audiometer events (connection, sound status, measurement
 * settings, patient responses) and UI commands into them. Both objects are created once and kept
 * for the life of the process. The sound status, connection and patient response handlers use them
 * directly, so ActivateTM(true) must have built them first. Several overrides also call the
 * SpecialTestsProcess version, before or after their own work.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Aud.UI.Forms;
using System;
using TM = BriteMex.Plugin.Aud.TM;
using BriteMex.Plugin.Aud.Data.Configuration;


namespace BriteMex.Plugin.Aud.UI
{
	public class MLDProcess: SpecialTestsProcess
	{
	    private MLDModalityUI mldModalityUI;
 	    private AudiometerPanelMLDProcess audiometerPanel;

	    protected override void ActivateTM(bool activate)
	    {
	        if (activate)
	        {
	            // ToneSymbolProvider.Create runs before Instance is read, so the modality UI gets
	            // a provider built from the configured symbol selection; this happens on first
	            // activation only.
	            if (mldModalityUI == null) 
	            {
	                ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
	                mldModalityUI = new MLDModalityUI(Service, ToneSymbolProvider.Instance);
	            }
                    
	            if (Service.Audiogram != null)
	            {
	                mldModalityUI.UpdateTMViews(Service.Audiogram);
	            }

                if (audiometerPanel == null)
                {
                    // The module id is fixed when the panel is first created: the current
                    // audiogram's ModuleId, or 0 without an audiogram. Later audiogram changes do
                    // not rebuild the panel.
                    audiometerPanel = new AudiometerPanelMLDProcess(mldModalityUI.MLDModality.AudiometerPanel, ToneSymbolProvider.Instance,
                        Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0, Service.FeatureLicenseCntrl);
                }
                
	            // The status panel shows only while the audiometer is connected.
	            mldModalityUI.MLDModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
	        }

	        // Runs on both activation and deactivation, after the MLD objects exist.
	        base.ActivateTM(activate);
	    }
		
        protected internal override void Service_AudiogramChanged(object sender, EventArgs e)
	    {
	        base.Service_AudiogramChanged(sender, e);	
        }

	    protected internal override IAudTestModalityUI DerivedTestModalityUI 
        { 
            get { return mldModalityUI; }
            set { mldModalityUI = (MLDModalityUI)value; }
        }
	    protected internal override TM TMType { get { return TM.MLD; } }

	    protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            // Needs audiometerPanel from ActivateTM or a connection change; both sound-status
            // channels are passed on.
            audiometerPanel.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

	    protected override void Service_ActiveTestModalityChanged(object sender, BriteMex.Plugin.EventArgs<string> e)
		{
			// Any modality name other than "MLDTest" deactivates this process.
			if (e.Value == "MLDTest")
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
                    audiometerPanel = new AudiometerPanelMLDProcess(mldModalityUI.MLDModality.AudiometerPanel, ToneSymbolProvider.Instance,
                        Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0, Service.FeatureLicenseCntrl);
                }
	        }
	        else
	        {
	            // On disconnect the view falls back to the right ear.
	            mldModalityUI.MLDModality.MLDView.SelectedEar = EarStates.Right;
	        }
	        
            mldModalityUI.MLDModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
	        // Example: connected, controllable device, on-screen controls enabled in configuration
	        // and ManualEntry false gives true; any one failing hides the controls.
	        var controlPanel = Service.Audiometer.Connected &&  
                Service.Audiometer.DeviceCapabilities.CanBeControlled && 
                Configuration.GeneralViewOptions.OnScreenControls.ShowOnScreenControls && 
                !Service.Audiometer.ManualEntry;

	        mldModalityUI.MLDModality.AudiometerPanel.ControlsVisible = controlPanel;
            
            // Both ears share the single ShowSilenceMode setting.
            mldModalityUI.MLDModality.AudiometerPanel.LeftEnableSilentMode = mldModalityUI.MLDModality.AudiometerPanel.RightEnableSilentMode 
                                       = Configuration.GeneralViewOptions.OnScreenControls.ShowSilenceMode;

            base.Service_ConnectedChanged(sender, e);
	    }

	    protected override void Process_Command(object sender, EventArgs e)
	    {
	        if (e is CommandEventArgs)
	        {
	            var argv = (CommandEventArgs) e;

	            // Commands without a tag and control-panel descriptors go to the base class; only
	            // other tagged commands are built here.
	            if (argv.Tag == null || argv.Tag is CPCommandDescriptor)
	            {
	                base.Process_Command(sender, e);
	                return;
	            }
	            
	            // The command type is resolved from its name, and commands that implement
	            // ICommandEx receive the tag.
	            Type commandType = TypeFromName(argv.CommandName);
	            ICommand abstractNewCommand = CreateCommand(commandType);
	            
                var newCommand = abstractNewCommand as ICommandEx;
	            if (newCommand != null)
	            {
	                newCommand.Tag = argv.Tag;
	            }
                if (abstractNewCommand != null)
                {
                    // The name match decides the cast, so a command whose name contains
                    // TalkForwardSetPosition must be a TalkForwardSetPosition instance; its start
                    // position comes from the event args.
                    if (argv.CommandName.Contains("TalkForwardSetPosition"))
                    {
                        var talkForwardSetPosition = (TalkForwardSetPosition) abstractNewCommand;
                        talkForwardSetPosition.TalkForwardStartPosition = argv.TalkForwardStartPosition;
                    }
                    Execute(abstractNewCommand);
                }
            }
            else
            {
                base.Process_Command(sender, e);
            }
	    }

	    protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
	    {
	        // Until a panel exists the whole settings update is dropped, including the control
	        // panel and modality updates below.
	        if (audiometerPanel == null)
	        {
	            return;
	        }
            audiometerPanel.CurrentSettings(e.Full, Configuration);
	        ControlPanelProcess.UpdateControl(e.Full, e.Delta);
	        if (mldModalityUI != null)
	        {
	            mldModalityUI.UpdateControl(e.Full, e.Delta);
	        }
	    }

	    protected internal override void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
	    {
	        base.Audiometer_PatientResponse(sender, e);

	        // Reads the left and right response flags from runtime state after the base handler
	        // has run.
	        audiometerPanel.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn, 
	                                        Service.Configuration.RuntimeState.RightResponseOn);
	    }

        protected internal override void UpdateState()
        {
            if (mldModalityUI != null)
            {
                // The modality is refreshed before the base state update.
                mldModalityUI.UpdateControl(Configuration);
            }
            base.UpdateState();
        }
	}
}
