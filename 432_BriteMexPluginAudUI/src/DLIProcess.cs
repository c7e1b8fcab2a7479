/*
 * Runs the DLI test: it switches the DLI UI on and off and feeds audiometer events into it. When
 * the service makes "DLITest" the active modality, ActivateTM lazily creates the tone symbol
 * provider, the DLIModalityUI and an AudiometerPanelDLIProcess, then loads the tone audiograms.
 * Settings, sound status and patient responses from the audiometer go to the audiometer panel, the
 * control panel and the modality UI. The dliModalityUI and audiometerPanel fields are shared by
 * all handlers. Several handlers use them without a null check, so activation must happen first.
 * Arrow-key changes map to stimulus up or down while a DLI test is running.
 */
using System;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Data.Audiogram;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public class DLIProcess : SpecialTestsProcess
    {
        #region Private members
        /// <summary>
        /// Created on first activation and kept for the life of the process. The
        /// DerivedTestModalityUI setter can also replace it.
        /// </summary>
        private DLIModalityUI dliModalityUI;
        private AudiometerPanelDLIProcess audiometerPanel;
        /// <summary>
        /// Records whether DLI was last activated. Deactivation uses it to send the Off broadcast
        /// only once per active period.
        /// </summary>
        bool tmIsActive;

        #endregion

        #region Public interface (IAudProcess and IAudProcessEx)

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                // Create DLI-specific Gui stuff.
                if (dliModalityUI == null)
                {
                    // The shared symbol provider is created from the configured symbol selection
                    // before the UI, because the UI takes ToneSymbolProvider.Instance.
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
                    dliModalityUI = new DLIModalityUI(Service, ToneSymbolProvider.Instance);
                }

                if (Service.Audiogram != null)
                {
                    // Tone audiograms are handed to the DLI view before UpdateTMViews. With no
                    // audiogram they are cleared instead.
                    dliModalityUI.DLIModality.IDliView.ToneAudiograms = Service.Audiogram.Tone.Audiograms;
                    dliModalityUI.UpdateTMViews(Service.Audiogram);
                }
                else
                {
                    dliModalityUI.DLIModality.IDliView.ToneAudiograms = null;
                }
                
                if (audiometerPanel == null)
                {
                    // Module id falls back to 0 when there is no audiogram. SpinUpDownEvent is
                    // hooked only at creation, so the handler is attached once per panel instance.
                    audiometerPanel = new AudiometerPanelDLIProcess(dliModalityUI.DLIModality.AudiometerPanel,
                                                                    ToneSymbolProvider.Instance,
                                                                    Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0,
                                                                    Service.FeatureLicenseCntrl);
                    audiometerPanel.SpinUpDownEvent += ChangeMeasurementSettings;
                }

                dliModalityUI.DLIModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
                tmIsActive = true;
            }
            else
            {
                if (tmIsActive)
                {
                    // Only a transition from active to inactive sends InitAndBrodcast with
                    // MeasurementState.Off. Repeated deactivations send nothing.
                    var descr = new CPCommandDescriptor(CPCommandID.InitAndBrodcast, MeasurementState.Off);
                    ExecuteCommand(descr);
                }
                tmIsActive = false;
            }

            // Base activation runs after the DLI-specific setup or teardown in both directions.
            base.ActivateTM(activate);
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get
            {
                return dliModalityUI;
            }
            set
            {
                dliModalityUI = (DLIModalityUI)value;
            }
        }

        protected internal override TM TMType
        {
            get
            {
                return TM.DLI;
            }
        }

        #region Events from audiometer
        protected override void Audiometer_SoundStatusChanged(object sender, Plugin.Aud.Data.SoundStatusEventArgs e)
        {
            audiometerPanel.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }
        #endregion
        #endregion

        #region Event handlers
        protected override void Service_ActiveTestModalityChanged(object sender, Plugin.EventArgs<string> e)
        {
            // Any modality name other than exactly "DLITest" deactivates DLI.
            if (e.Value == "DLITest")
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
                // Recreate audiometerPanel when we have closed usb and created a new...
                if (audiometerPanel == null)
                {
                    // Same construction as in ActivateTM, repeated so that a reconnect with no
                    // panel gets one with the event hooked.
                    audiometerPanel = new AudiometerPanelDLIProcess(dliModalityUI.DLIModality.AudiometerPanel,
                                                                    ToneSymbolProvider.Instance,
                                                                    Service.Audiogram != null
                                                                        ? Service.Audiogram.ActionData.ModuleId
                                                                        : 0,
                                                                    Service.FeatureLicenseCntrl);
                    audiometerPanel.SpinUpDownEvent += ChangeMeasurementSettings;
                }
            }
            else
            {
                // On disconnect the view shows no ear selected.
                dliModalityUI.DLIModality.IDliView.SelectedEar = Plugin.EarStates.None;
            }

            // The measurement status panel is visible only while the audiometer is connected, in
            // both branches.
            dliModalityUI.DLIModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;

            base.Service_ConnectedChanged(sender, e);
        }

        protected internal override void Service_AudiogramChanged(object sender, EventArgs e)
        {
            if (Service.Audiogram != null)
            {
                // Only a non-null audiogram updates the tone audiograms. A null audiogram leaves
                // the previous ones in the view.
                dliModalityUI.DLIModality.IDliView.ToneAudiograms = Service.Audiogram.Tone.Audiograms;
            }
            base.Service_AudiogramChanged(sender, e);
        }
        #endregion Event handlers
        #region Process commands
        protected override void Process_Command(object sender, EventArgs e)
        {
            if ((e is CommandEventArgs))
            {
                var commandEventArgs = (CommandEventArgs)e;
                // Only command args whose Tag is set and is not a CPCommandDescriptor are built
                // and executed here. A null Tag, a descriptor Tag or any other EventArgs type goes
                // to the base class.
                if (commandEventArgs.Tag != null && !(commandEventArgs.Tag is CPCommandDescriptor))
                {
                    // The command type is resolved from CommandName and instantiated. The Tag is
                    // copied onto commands that implement ICommandEx.
                    var commandType = TypeFromName(commandEventArgs.CommandName);

                    var command = CreateCommand(commandType);
                    if (command is ICommandEx)
                    {
                        ((ICommandEx)command).Tag = commandEventArgs.Tag;
                    }

                    if (command != null)
                    {
                        // A name containing "TalkForwardSetPosition" also gets its start position
                        // copied from the args. If no command could be created, nothing is
                        // executed and the base class is not called.
                        if (commandEventArgs.CommandName.Contains("TalkForwardSetPosition"))
                        {
                            ((TalkForwardSetPosition)command).TalkForwardStartPosition = commandEventArgs.TalkForwardStartPosition;
                        }

                        Execute(command);
                        return;
                    }
                }
                else
                {
                    base.Process_Command(sender, e);
                    return;
                }
            }
            else
                base.Process_Command(sender, e); 
        }
        #endregion Process commands

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs ev)
        {
            var e = ev;
            var hackedMeasurementSettingsEvent = (MeasurementSettingsEventArgs)null;
            // Set when the incoming event is replaced by a paused version below.
            var insertAndStimulus = false;
            //Start AbsoluteThreshold only occur for USB audiometer when dli start in AbsoluteThresholdMode.
            if (e.Full.MeasCond.TestMode == AudiometerTestMode.AbsoluteThresholdMode &&
                e.Delta.MeasCond.TestMode != null && e.Delta.MeasCond.TestMode == AudiometerTestMode.AbsoluteThresholdMode &&
                e.Full.Channel1Reverse && e.Full.State != MeasurementState.Paused)
            {
                // This handler is attached only while the AbsoluteThreshold command executes. Any
                // settings change the audiometer raises during that call also reaches this method.
                Service.Audiometer.MeasurementSettingsChanged +=
                    Audiometer_MeasurementSettings;

                ControlPanelProcess.CommandExecuter.Execute(new CPCommandDescriptor(CPCommandID.AbsoluteThresdholdMode, true, default(Channel)));

                Service.Audiometer.MeasurementSettingsChanged -=
                    Audiometer_MeasurementSettings;

                //Modify the usb audiometer event to pause mode.
                var pauseMeasurementSettings = new MeasurementSettings(false) { State = MeasurementState.Paused };
                // The replacement event merges a copy of e.Full with a settings object whose only
                // change is State = Paused, and carries that object as its delta. The panel and
                // control panels therefore see a paused absolute-threshold start.
                hackedMeasurementSettingsEvent = new MeasurementSettingsEventArgs(
                    MeasurementSettingsMerger.CreateMergedMeasurementSettings(
                        new MeasurementSettings(e.Full),
                        pauseMeasurementSettings),
                    pauseMeasurementSettings);
                insertAndStimulus = true;
            }

            var finalMeasurementSettingsEvent = insertAndStimulus ? hackedMeasurementSettingsEvent : e;
            // Before the audiometer panel exists (before activation or connection), no UI is
            // updated. The absolute-threshold command above has still been executed.
            if(audiometerPanel == null)
            {
                return;
            }
            // The selected ear changes only when this delta carries a SignalOutput1 change. The
            // side is then read from the full settings.
            if (finalMeasurementSettingsEvent.Delta.MeasCond.SignalOutput1 != null)
            {
                dliModalityUI.DLIModality.IDliView.SelectedEar =
                    finalMeasurementSettingsEvent.Full.MeasCond.SignalOutput1.GetSide();
            }
            
            audiometerPanel.CurrentSettings(finalMeasurementSettingsEvent.Full, Configuration);

            // The control panel is updated before the DLI UI, with the same final full and delta
            // settings.
            ControlPanelProcess.UpdateControl(finalMeasurementSettingsEvent.Full, finalMeasurementSettingsEvent.Delta);
            if (dliModalityUI != null)
            {
                dliModalityUI.UpdateControl(finalMeasurementSettingsEvent.Full, finalMeasurementSettingsEvent.Delta);
            }
        }

        protected internal override void Audiometer_PatientResponse(object sender, Data.PatientResponseEventArgs e)
        {
            base.Audiometer_PatientResponse(sender, e);
            // After the base handling, the panel shows the left and right response flags from the
            // runtime state.
            audiometerPanel.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn,
                                           Service.Configuration.RuntimeState.RightResponseOn);
        }

        protected internal override void UpdateState()
        {
            dliModalityUI.UpdateControl(Configuration);
            base.UpdateState();
        }

        protected override Aud.MeasurementSettingsChange GetChangeToBePerformed(LowLevelUtility.RightLeftUpDown changeDescription, bool arrowupMeansIncrease)
        {
            IMeasurementSettings measSettings;
            Service.Audiometer.GetMeasurementSettings(out measSettings);

            // Remaps only while a DLI test is running and the key is the stimulus axis. Example:
            // with arrowupMeansIncrease true, Up or Right gives StimulusRightUp and Down or Left
            // gives StimulusLeftDown; with false the two are swapped. Any other case uses the base
            // mapping.
            if (measSettings.IsDliRunningATest && IsStimulusChange(changeDescription))
            {
                if (changeDescription == LowLevelUtility.RightLeftUpDown.Right ||
                    changeDescription == LowLevelUtility.RightLeftUpDown.Up)
                {
                    return arrowupMeansIncrease ? Aud.MeasurementSettingsChange.StimulusRightUp : Aud.MeasurementSettingsChange.StimulusLeftDown;
                }
                return arrowupMeansIncrease ? Aud.MeasurementSettingsChange.StimulusLeftDown : Aud.MeasurementSettingsChange.StimulusRightUp;
            }

            return base.GetChangeToBePerformed(changeDescription, arrowupMeansIncrease);
        }

        private bool IsStimulusChange(LowLevelUtility.RightLeftUpDown changeDescription)
        {
            // The stimulus axis depends on layout. Up and Down count when the stimulus is not
            // placed to the left; Left and Right count when it is. With PlaceStimulusToLeft false,
            // Left returns false.
            return (((changeDescription == LowLevelUtility.RightLeftUpDown.Up ||
                   changeDescription == LowLevelUtility.RightLeftUpDown.Down) && !Configuration.PlaceStimulusToLeft)
                   ||
                   ((changeDescription == LowLevelUtility.RightLeftUpDown.Right ||
                    changeDescription == LowLevelUtility.RightLeftUpDown.Left) && Configuration.PlaceStimulusToLeft));
        }
    }

}
