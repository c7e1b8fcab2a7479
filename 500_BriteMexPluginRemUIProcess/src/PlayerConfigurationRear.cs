/*
 * Keeps the rear-measurement control panel and the stored rear and REM settings in step, in both
 * directions. Handlers registered in AddEventListeners write the expando's edits into
 * Configuration: sequence checks, loop signal, fitting mode, button function and copied button
 * settings. Settings notifications push titles, sequence checks, loop state and colours back to
 * MeasurementExpando. The Seq entry in buttonState is worked out from each button's
 * ActiveInSequence flag and the connection state, then sent to the merge menu. The Set...Mode
 * overrides call the base first and then adjust the rear-only controls: LTASS, loop signal and
 * OpenREM calibration.
 */
using System;
using System.Collections.Generic;
using BriteMex.SoundUtility;
using BriteMex.GuiTools;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.UI.Process
{
    internal class PlayerConfigurationRear : PlayerConfigurationBase
    {
        public PlayerConfigurationRear(IControlPanel controlPanel, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations) :
            base(controlPanel, buttonConfigurations)
        {
            // Adds the Seq entry as disabled. SetButtonSequenceEnabled recomputes it later, and
            // play and calibration mode force it back to false.
            buttonState.Add(MeasureButton.Seq, false);
        }

        protected override bool AddEventListeners()
        {
            // Base listeners are registered first. This method then returns true whatever the base
            // call returned.
            base.AddEventListeners();

            // Notifications on the whole rear settings object go to the
            // MeasurementSettings_OptionsChangedId override below, which then passes them on to
            // the base.
            eventContainer.Add(Configuration.RearMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(MeasurementSettings_OptionsChangedId));
            // Each of the five rear button configs has its own handler, and each handler is tied
            // to one of Free1 to Free5.
            eventContainer.Add(Configuration.RearMeasurementSettings.RearButtonConfig.RearButton1, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RearButton1_OptionsChangedId));
            eventContainer.Add(Configuration.RearMeasurementSettings.RearButtonConfig.RearButton2, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RearButton2_OptionsChangedId));
            eventContainer.Add(Configuration.RearMeasurementSettings.RearButtonConfig.RearButton3, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RearButton3_OptionsChangedId));
            eventContainer.Add(Configuration.RearMeasurementSettings.RearButtonConfig.RearButton4, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RearButton4_OptionsChangedId));
            eventContainer.Add(Configuration.RearMeasurementSettings.RearButtonConfig.RearButton5, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RearButton5_OptionsChangedId));
            eventContainer.Add(Configuration.RemMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RemMeasurementSettings_OptionsChangedId));
            eventContainer.Add(Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(RemViewSettings_OptionsChangedId));
            // From here on the handlers carry user edits from the expando into Configuration. The
            // handlers above carry changes the other way.
            eventContainer.Add(MeasurementExpando, "SequenceCheckChanged", new EventHandler<SequenceCheckChangedEventArgs>(MeasurementExpando_SequenceCheckChanged));
            eventContainer.Add(MeasurementExpando, "ShowSignalSpectrumChanged", new EventHandler<EventArgs<bool>>(MeasurementExpando_ShowSignalSpectrumChanged));
            eventContainer.Add(MeasurementExpando, "LoopSignalChanged", new EventHandler<EventArgs<bool>>(MeasurementExpando_LoopSignalChanged));
            eventContainer.Add(MeasurementExpando, "FittingModeChanged", new EventHandler<EventArgs<FittingMode>>(MeasurementExpando_FittingModeChanged));
            eventContainer.Add(MeasurementExpando, "ButtonFunctionChanged", new EventHandler<ButtonFunctionChangedEventArgs>(MeasurementExpando_ButtonFunctionChanged));
            eventContainer.Add(MeasurementExpando, "CopySettingsToButtonsChanged", new EventHandler<EventArgs<Tuple<int, int[]>>>(MeasurementExpando_CopySettingsToButtonsChanged));

            return true;
        }

        private void MeasurementExpando_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
        {
            // Turns the UI button key into its stored slot through ButtonIndex. e.MeasureButton
            // must therefore be a key of buttonConfigurations.
            Configuration.RearMeasurementSettings.RearButtonConfig[buttonConfigurations[e.MeasureButton].ButtonIndex].ButtonFunction = e.ButtonFunction;
        }

        private void MeasurementExpando_LoopSignalChanged(object sender, EventArgs<bool> e)
        {
            Configuration.RearMeasurementSettings.LoopSignal = e.Value;
        }

        private void MeasurementExpando_FittingModeChanged(object sender, EventArgs<FittingMode> e)
        {
            // The event's value is ignored and the stored mode is flipped instead. Individual
            // becomes Combined and Combined becomes Individual. Any other mode is left unchanged.
            var fittingDetails = Configuration.RemMeasurementSettings.FittingDetails;
            switch (fittingDetails.FittingMode)
            {
                case Rem.Types.FittingMode.Individual:
                    fittingDetails.FittingMode = Rem.Types.FittingMode.Combined;
                    break;
                case Rem.Types.FittingMode.Combined:
                    fittingDetails.FittingMode = Rem.Types.FittingMode.Individual;
                    break;
            }
        }

        protected internal override void InitiateLTASSMeasurement()
        {
            PlayerControl.InitiateLTASSMeasurement(14);
        }

        private void MeasurementExpando_SequenceCheckChanged(object sender, SequenceCheckChangedEventArgs e)
        {
            // The flag is written before the Seq state is recomputed, because that check reads
            // ActiveInSequence from the button configs.
            Configuration.RearMeasurementSettings.RearButtonConfig[buttonConfigurations[e.MeasureButton].ButtonIndex].ActiveInSequence = e.IsChecked;
            SetButtonSequenceEnabled();
        }

        private void MeasurementExpando_ShowSignalSpectrumChanged(object sender, EventArgs<bool> e)
        {
            // Writes to the rear view settings, while colours come from the shared
            // RemViewSettings.
            Configuration.RearViewSettings.ShowSignalSpectrum = e.Value;
        }

        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            // Every view option change recolours all five buttons, whatever the notification id
            // is.
            UpdateButtonColors();
        }

        /// <summary>
        /// Rear button 1 is shown as Free1. The handlers for buttons 2 to 5 follow the same pattern
        /// for Free2 to Free5. The title is pushed whatever the play state is.
        /// </summary>
        private void RearButton1_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.SetButtonName(MeasureButton.Free1, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton1.Title);
            MeasurementExpando.SetButtonSequenceCheck(MeasureButton.Free1, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton1.ActiveInSequence);
            MeasurementExpando.Update(MeasureButton.Free1);
            // Rebuilds the merge menu play-button names from every button configuration, not only
            // the one that changed.
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        private void RearButton2_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.SetButtonName(MeasureButton.Free2, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton2.Title);
            MeasurementExpando.SetButtonSequenceCheck(MeasureButton.Free2, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton2.ActiveInSequence);
            MeasurementExpando.Update(MeasureButton.Free2);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        private void RearButton3_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.SetButtonName(MeasureButton.Free3, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton3.Title);
            MeasurementExpando.SetButtonSequenceCheck(MeasureButton.Free3, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton3.ActiveInSequence);
            MeasurementExpando.Update(MeasureButton.Free3);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        private void RearButton4_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.SetButtonName(MeasureButton.Free4, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton4.Title);
            MeasurementExpando.SetButtonSequenceCheck(MeasureButton.Free4, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton4.ActiveInSequence);
            MeasurementExpando.Update(MeasureButton.Free4);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        private void RearButton5_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.SetButtonName(MeasureButton.Free5, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton5.Title);
            MeasurementExpando.SetButtonSequenceCheck(MeasureButton.Free5, Configuration.RearMeasurementSettings.RearButtonConfig.RearButton5.ActiveInSequence);
            MeasurementExpando.Update(MeasureButton.Free5);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        protected internal override void MeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            switch (e.Id)
            {
                // For this id, ValueObject is expected to be a RearMeasurement. Any other type
                // makes the as-cast return null, and the update is skipped.
                case MeasurementSettingsNotificationID.ReorSettings:
                    RearMeasurement rearMeasurement = e.ValueObject as RearMeasurement;
                    if (rearMeasurement != null)
                    {
                        MeasurementExpando.SetLoopSignal(rearMeasurement.LoopSignal);
                        SetButtonSequenceEnabled();
                    }
                    break;
                case MeasurementSettingsNotificationID.LoopSignal:
                    // For this id, ValueObject is unboxed as a bool, so a value of another type
                    // throws here.
                    MeasurementExpando.SetLoopSignal((bool)e.ValueObject);
                    break;
            }
            // The base handler runs after the rear-specific handling, for every id.
            base.MeasurementSettings_OptionsChangedId(sender, e);
        }

        private void MeasurementExpando_CopySettingsToButtonsChanged(object sender, EventArgs<Tuple<int, int[]>> e)
        {
            // Item1 is the source button index and Item2 lists the destination indexes. Each
            // destination gets the source config through SetButtonConfig. An empty array changes
            // nothing.
            RearButtonConfig sourceButtonConfig = Configuration.RearMeasurementSettings.RearButtonConfig[e.Value.Item1];

            foreach (int destinationIndex in e.Value.Item2)
            {
                Configuration.RearMeasurementSettings.RearButtonConfig.SetButtonConfig(sourceButtonConfig, destinationIndex);
            }
        }

        private void UpdateButtonColors()
        {
            // Each button's expand colour comes from GetStandardColor for that button.
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free1, GetStandardColor(MeasureButton.Free1));
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free2, GetStandardColor(MeasureButton.Free2));
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free3, GetStandardColor(MeasureButton.Free3));
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free4, GetStandardColor(MeasureButton.Free4));
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free5, GetStandardColor(MeasureButton.Free5));
        }

        public override void InitializeControlPanel()
        {
            base.InitializeControlPanel();
            // Copies every stored ActiveInSequence flag onto its checkbox before the Seq state is
            // worked out from those same flags.
            foreach (var buttonConfig in buttonConfigurations)
            {
                MeasurementExpando.SetButtonSequenceCheck(buttonConfig.Key, buttonConfig.Value.ActiveInSequence);
            }
            SetButtonSequenceEnabled();

            MeasurementExpando.SetShowSignalSpectrumChanged(Configuration.RearViewSettings.ShowSignalSpectrum);

            // If playback is already running when the panel is built, the LTASS control starts
            // disabled.
            if (PlayerControl.PlayingState == PlayState.Playing)
            {
                MeasurementExpando.SetLTASS_ControlEnabled(false);
            }

            MeasurementExpando.SetOpenREMCalibrationVisible(Configuration.RemMeasurementSettings.FittingDetails.UseOpenRemCalibration);

            UpdateButtonColors();

            MeasurementExpando.SetFittingMode(Configuration.RemMeasurementSettings.FittingDetails.FittingMode);
            MeasurementExpando.SetCouplerType(Configuration.RemMeasurementSettings.FittingDetails.CouplerType);

            // The same ApplyVocalEffort(null) result drives both the vocal-effort support flag and
            // the context-menu entries.
            MeasurementExpando.SetSupportsVocalEffort(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
            MeasurementExpando.SetVocalEffortOnContextMenues(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
        }

        /// <summary>
        /// Works out whether the signal should loop. Seq and Trim never loop. If the first config's
        /// SoundLeveldB is above 80 in Individual fitting mode, the signal does not loop either.
        /// Otherwise the stored rear LoopSignal decides. Example: 85 in Individual gives false, 85
        /// in Combined gives the stored value, and exactly 80 also gives the stored value. An empty
        /// list skips the level check.
        /// </summary>
        protected override bool LoopSignal(MeasureButton measureButton, List<IButtonConfig> buttonConfigList)
        {
            bool retValue;

            if (measureButton == MeasureButton.Seq ||
                measureButton == MeasureButton.Trim)
            {
                retValue = false;
            }
            else if (buttonConfigList.Count > 0 && buttonConfigList[0].SoundLeveldB > 80 &&
            Configuration.RemMeasurementSettings.FittingDetails.FittingMode == Rem.Types.FittingMode.Individual)
            {
                retValue = false;
            }
            else
            {
                retValue = Configuration.RearMeasurementSettings.LoopSignal;
            }

            return retValue;
        }

        public override void Play(PlayState playState, MeasureButton measureButton, List<IButtonConfig> buttonConfigList)
        {
            // A sequence run turns LTASS off, unchecks loop and locks the loop checkbox.
            if (measureButton == MeasureButton.Seq)
            {
                MeasurementExpando.SetLTASS_ControlEnabled(false);
                MeasurementExpando.SetLoopSignal(false);
                MeasurementExpando.SetLoopSignalEnabled(false);
            }

            else
            {
                // The loop checkbox is set before base.Play runs. The value shown may differ from
                // the stored setting, and idle mode puts the stored value back.
                MeasurementExpando.SetLoopSignal(LoopSignal(measureButton, buttonConfigList));
            }

            base.Play(playState, measureButton, buttonConfigList);
        }

        public override void SetControlPanelInPlayMode(IButtonConfig buttonConfig, bool disableActiveButton, bool sequenceActive)
        {
            base.SetControlPanelInPlayMode(buttonConfig, disableActiveButton, sequenceActive);

            if (buttonConfig != null)
            {
                // Disables the sequence checkbox of every key whose ButtonIndex matches the
                // playing config. If more than one key shares that index, all of them are
                // disabled.
                foreach (var buttonConfigurationPair in buttonConfigurations)
                {
                    if (buttonConfigurationPair.Value.ButtonIndex == buttonConfig.ButtonIndex)
                    {
                        MeasurementExpando.SetButtonSequenceEnabled(buttonConfigurationPair.Key, false);
                    }
                }
            }

            // Seq is forced off for the whole play. Idle mode recomputes it.
            buttonState[MeasureButton.Seq] = false;
            MeasurementExpando.SetLoopSignalEnabled(false); 
            MeasurementExpando.SetOpenREMCalibrationEnabled(false);

            // LTASS is enabled only while a standard measurement plays from a button that is still
            // active, outside a sequence.
            if (buttonConfig != null &&
                !disableActiveButton &&
                buttonConfig.ButtonFunctionType == ButtonFunctionType.StandardMeasurement &&
                !sequenceActive)
            {
                MeasurementExpando.SetLTASS_ControlEnabled(true);
            }

            // Runs last so the merge menu shows Seq as false together with the other changes made
            // here.
            UpdateBottonStateInMergeMenu();
        }

        public override void SetControlPanelInIdleMode()
        {
            base.SetControlPanelInIdleMode();

            foreach (var buttonConfigurationPair in buttonConfigurations)
            {
                // Re-enables every sequence checkbox that play mode disabled, then recomputes Seq
                // from the flags and the connection.
                MeasurementExpando.SetButtonSequenceEnabled(buttonConfigurationPair.Key, true);
            }
            SetButtonSequenceEnabled();
            
            MeasurementExpando.SetLTASS_ControlEnabled(false);
            MeasurementExpando.SetLoopSignalEnabled(true);
            MeasurementExpando.SetOpenREMCalibrationEnabled(true);
            // Puts the stored loop setting back on the checkbox, replacing whatever Play
            // displayed.
            MeasurementExpando.SetLoopSignal(Configuration.RearMeasurementSettings.LoopSignal);
            UpdateBottonStateInMergeMenu();
        }

        public override void SetControlPanelInDisconnectedMode()
        {
            base.SetControlPanelInDisconnectedMode();
            // OpenREM calibration stays disabled both here and in connected mode. Only idle mode
            // enables it.
            MeasurementExpando.SetOpenREMCalibrationEnabled(false);
        }

        public override void SetControlPanelInConnectedMode()
        {
            base.SetControlPanelInConnectedMode();
            MeasurementExpando.SetOpenREMCalibrationEnabled(false);
        }

        public override void SetControlPanelInCalibrationMode()
        {
            base.SetControlPanelInCalibrationMode();

            // Calibration mode turns Seq off the same way play mode does.
            buttonState[MeasureButton.Seq] = false;
            MeasurementExpando.SetOpenREMCalibrationEnabled(false);
            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// Stores the computed Seq state and pushes it to the merge menu, so the two always change
        /// together.
        /// </summary>
        private void SetButtonSequenceEnabled()
        {
            bool sequenceEnabled = ShouldSequenceButtonBeEnabled();

            buttonState[MeasureButton.Seq] = sequenceEnabled;
            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// Returns true when the device is connected and at least one button config is
        /// ActiveInSequence. An empty configuration set, or a disconnected device, gives false.
        /// </summary>
        public override bool ShouldSequenceButtonBeEnabled()
        {
            bool sequenceEnabled = false;

            foreach (var buttonConfig in buttonConfigurations)
            {
                if (buttonConfig.Value.ActiveInSequence && ControlPanel.DeviceConnected == ConnectionState.Connected)
                {
                    sequenceEnabled = true;
                }
            }

            return sequenceEnabled;
        }

        /// <summary>
        /// Ignores buttonConfig and returns the single REM-wide fitting mode for every button.
        /// </summary>
        protected override FittingMode FittingMode(IButtonConfig buttonConfig)
        {
            return Configuration.RemMeasurementSettings.FittingDetails.FittingMode;
        }
    }
}
