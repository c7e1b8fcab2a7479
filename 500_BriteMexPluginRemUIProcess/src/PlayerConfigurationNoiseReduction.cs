/*
 * Adapts the shared player control panel to noise-reduction measurements, keeping three
 * noise-reduction buttons in step with the configuration. Configuration change notifications flow
 * into the expando UI: titles, snapshot colors and the adaptation interval. Expando events flow
 * back into configuration: signal spectrum, adaptation interval, fitting mode and copying button
 * settings. Each mode override runs the base behavior first, then enables or disables the OpenREM
 * calibration and adaptation interval controls.
 */
namespace BriteMex.Plugin.Rem.UI.Process
{
    using System;
    using System.Collections.Generic;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
    using BriteMex.Plugin.Shared.Vsm.Types;

    internal class PlayerConfigurationNoiseReduction : PlayerConfigurationBase
    {
        public PlayerConfigurationNoiseReduction(IControlPanel controlPanel, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
            : base(controlPanel, buttonConfigurations)
        {
            // Seeds the base button-state map with NoiseReduction off; Dictionary.Add throws if
            // the key is already present, so the base constructor must not have added it.
            this.buttonState.Add(MeasureButton.NoiseReduction, false);
        }

        protected override bool AddEventListeners()
        {
            // Base listeners are registered first; the subscriptions below add noise-reduction
            // handlers on top of them.
            base.AddEventListeners();

            // Routes to the override of MeasurementSettings_OptionsChangedId below, which syncs
            // the adaptation interval and then still calls the base handler.
            this.eventContainer.Add(Configuration.NoiseReductionMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.MeasurementSettings_OptionsChangedId));
            // Each button's settings get their own handler, because the handler must know which
            // MeasureButton to rename.
            this.eventContainer.Add(Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.NoiseReductionButton1, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.NoiseReductionButton1_OptionsChangedId));
            this.eventContainer.Add(Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.NoiseReductionButton2, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.NoiseReductionButton2_OptionsChangedId));
            this.eventContainer.Add(Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.NoiseReductionButton3, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.NoiseReductionButton3_OptionsChangedId));
            this.eventContainer.Add(Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(this.RemViewSettings_OptionsChangedId));
            this.eventContainer.Add(Configuration.RemMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(this.RemMeasurementSettings_OptionsChangedId));

            // These expando events carry user edits from the control panel back into
            // configuration.
            this.eventContainer.Add(this.MeasurementExpando, "ShowSignalSpectrumChanged", new EventHandler<EventArgs<bool>>(this.MeasurementExpando_ShowSignalSpectrumChanged));
            this.eventContainer.Add(this.MeasurementExpando, "AdaptationIntervalChanged", new EventHandler<EventArgs<int>>(this.MeasurementExpando_AdaptationIntervalChanged));
            this.eventContainer.Add(this.MeasurementExpando, "FittingModeChanged", new EventHandler<EventArgs<FittingMode>>(this.MeasurementExpando_FittingModeChanged));
            this.eventContainer.Add(this.MeasurementExpando, "CopySettingsToButtonsChanged", new EventHandler<EventArgs<Tuple<int, int[]>>>(this.MeasurementExpando_CopySettingsToButtonsChanged));

            return true;
        }

        /// <summary>
        /// Item1 is the source button index and Item2 lists the target indices. For example, (0,
        /// [1, 2]) reads button 0's config and writes it into buttons 1 and 2 through
        /// SetButtonConfig. An empty target array copies nothing, and a target equal to the source
        /// is not skipped.
        /// </summary>
        private void MeasurementExpando_CopySettingsToButtonsChanged(object sender, EventArgs<Tuple<int, int[]>> e)
        {
            NoiseReductionButtonConfig nrSettings = Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig[e.Value.Item1];

            foreach (int buttonIndex in e.Value.Item2)
            {
                Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.SetButtonConfig(nrSettings, buttonIndex);
            }
        }

        /// <summary>
        /// The event value is ignored. The handler toggles the stored mode instead: Custom becomes
        /// MidFitting and MidFitting becomes Custom. Any other mode is left unchanged.
        /// </summary>
        private void MeasurementExpando_FittingModeChanged(object sender, EventArgs<BriteMex.Plugin.Rem.Types.FittingMode> e)
        {
            switch (Configuration.RemMeasurementSettings.FittingDetails.FittingMode)
            {
                case Rem.Types.FittingMode.Custom: Configuration.RemMeasurementSettings.FittingDetails.FittingMode = Rem.Types.FittingMode.MidFitting; break;
                case Rem.Types.FittingMode.MidFitting: Configuration.RemMeasurementSettings.FittingDetails.FittingMode = Rem.Types.FittingMode.Custom; break;
            }
        }

        private void MeasurementExpando_AdaptationIntervalChanged(object sender, EventArgs<int> e)
        {
            Configuration.NoiseReductionMeasurementSettings.AdaptationInterval = e.Value;
        }

        private void MeasurementExpando_ShowSignalSpectrumChanged(object sender, EventArgs<bool> e)
        {
            this.Configuration.NoiseReductionViewSettings.ShowSignalSpectrum = e.Value;
        }

        /// <summary>
        /// Every view-settings change recolors the buttons, whatever its Id.
        /// </summary>
        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            this.UpdateButtonColors();
        }

        /// <summary>
        /// Renames and refreshes button 1 from its configured title, then rebuilds the merge-menu
        /// play-button names for all configured buttons, since that title may appear there.
        /// </summary>
        private void NoiseReductionButton1_OptionsChangedId(object sender, EventArgs e)
        {
            this.MeasurementExpando.SetButtonName(MeasureButton.NoiseReduction1, Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.NoiseReductionButton1.Title);
            this.MeasurementExpando.Update(MeasureButton.NoiseReduction1);

            this.UpdateMergeMenuPlayButtonNames(this.buttonConfigurations);
        }

        private void NoiseReductionButton2_OptionsChangedId(object sender, EventArgs e)
        {
            this.MeasurementExpando.SetButtonName(MeasureButton.NoiseReduction2, Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.NoiseReductionButton2.Title);
            this.MeasurementExpando.Update(MeasureButton.NoiseReduction2);

            this.UpdateMergeMenuPlayButtonNames(this.buttonConfigurations);
        }

        private void NoiseReductionButton3_OptionsChangedId(object sender, EventArgs e)
        {
            this.MeasurementExpando.SetButtonName(MeasureButton.NoiseReduction3, Configuration.NoiseReductionMeasurementSettings.NoiseReductionButtonConfig.NoiseReductionButton3.Title);
            this.MeasurementExpando.Update(MeasureButton.NoiseReduction3);

            this.UpdateMergeMenuPlayButtonNames(this.buttonConfigurations);
        }

        /// <summary>
        /// Only two notification Ids touch the expando here, and the base handler runs afterwards
        /// for every Id.
        /// </summary>
        internal protected override void MeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            switch (e.Id)
            {
                case MeasurementSettingsNotificationID.NoiseReductionMeasurement:

                    // The 'as' cast leaves the expando untouched when ValueObject is null or not a
                    // NoiseReductionMeasurement.
                    NoiseReductionMeasurement noiseReductionMeasurementSettings = e.ValueObject as NoiseReductionMeasurement;

                    if (noiseReductionMeasurementSettings != null)
                    {
                        this.MeasurementExpando.SetAdaptationInterval(noiseReductionMeasurementSettings.AdaptationInterval);
                    }

                    break;

                case MeasurementSettingsNotificationID.AdaptationInterval:
                    // Unboxing cast: a ValueObject that is not a boxed int throws
                    // InvalidCastException before the base handler runs.
                    this.MeasurementExpando.SetAdaptationInterval((int)e.ValueObject);
                    break;
            }

            base.MeasurementSettings_OptionsChangedId(sender, e);
        }

        /// <summary>
        /// Each button gets a pair of curve colors: button 1 uses curves 1 and 2, button 2 uses 3
        /// and 4, and button 3 uses 5 and 6.
        /// </summary>
        private void UpdateButtonColors()
        {
            this.MeasurementExpando.SetSnapShotColor(MeasureButton.NoiseReduction1, Configuration.RemViewSettings.CurveColors.Curve1Color, Configuration.RemViewSettings.CurveColors.Curve2Color);
            this.MeasurementExpando.SetSnapShotColor(MeasureButton.NoiseReduction2, Configuration.RemViewSettings.CurveColors.Curve3Color, Configuration.RemViewSettings.CurveColors.Curve4Color);
            this.MeasurementExpando.SetSnapShotColor(MeasureButton.NoiseReduction3, Configuration.RemViewSettings.CurveColors.Curve5Color, Configuration.RemViewSettings.CurveColors.Curve6Color);
        }

        public override void InitializeControlPanel()
        {
            // Base initialization runs first so these noise-reduction settings overlay it.
            base.InitializeControlPanel();

            this.MeasurementExpando.SetShowSignalSpectrumChanged(this.Configuration.NoiseReductionViewSettings.ShowSignalSpectrum);
            this.MeasurementExpando.SetOpenREMCalibrationVisible(Configuration.RemMeasurementSettings.FittingDetails.UseOpenRemCalibration);
            this.MeasurementExpando.SetAdaptationIntervalEnabled(true);

            this.UpdateButtonColors();
            // Assigns the stored adaptation interval back to itself, so whatever the assignment
            // triggers runs once with the current value.
            Configuration.NoiseReductionMeasurementSettings.AdaptationInterval = Configuration.NoiseReductionMeasurementSettings.AdaptationInterval;
            this.MeasurementExpando.SetFittingMode(Configuration.RemMeasurementSettings.FittingDetails.FittingMode);
            this.MeasurementExpando.SetCouplerType(Configuration.RemMeasurementSettings.FittingDetails.CouplerType);
            // The same ApplyVocalEffort(null) query decides both vocal-effort support and the
            // context-menu option.
            this.MeasurementExpando.SetSupportsVocalEffort(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
            this.MeasurementExpando.SetVocalEffortOnContextMenues(LogicSingleton.ServiceInterface.ApplyVocalEffort(null));
        }

        /// <summary>
        /// Play mode is driven by the base button of the pressed button's pair, not by the pressed
        /// button itself.
        /// </summary>
        public override void SetControlPanelInPlayMode(IButtonConfig buttonConfig, bool disableActiveButton, bool sequenceActive)
        {
            IButtonConfig baseButtonConfig = null;
            int baseKey = 0;

            // Pairs map to a base key: 0 and 1 give 0, 2 and 3 give 1, 4 and 5 give 2. For
            // example, index 3 gives key 1. Any other index keeps the default key 0.
            switch (buttonConfig.ButtonIndex)
            {
                case 0:
                case 1:
                    baseKey = 0;
                    break;
                case 2:
                case 3:
                    baseKey = 1;
                    break;
                case 4:
                case 5:
                    baseKey = 2;
                    break;
            }

            // Finds the configuration whose ButtonIndex equals the key. If several match, the last
            // one enumerated wins. If none match, baseButtonConfig stays null and is passed to the
            // base as null.
            foreach (KeyValuePair<MeasureButton, IButtonConfig> item in this.buttonConfigurations)
            {
                if (item.Value.ButtonIndex == baseKey)
                {
                    baseButtonConfig = item.Value;
                }
            }

            base.SetControlPanelInPlayMode(baseButtonConfig, disableActiveButton, sequenceActive);

            this.MeasurementExpando.SetOpenREMCalibrationEnabled(false);
            // Adaptation interval and OpenREM calibration are locked while playing. The merge
            // menu's button states are then refreshed to match.
            this.MeasurementExpando.SetAdaptationIntervalEnabled(false);

            this.UpdateBottonStateInMergeMenu();
        }

        public override void SetControlPanelInIdleMode()
        {
            base.SetControlPanelInIdleMode();

            // Among the mode overrides, only idle mode enables OpenREM calibration and the
            // adaptation interval.
            this.MeasurementExpando.SetOpenREMCalibrationEnabled(true);
            this.MeasurementExpando.SetAdaptationIntervalEnabled(true);

            this.UpdateBottonStateInMergeMenu();
        }

        public override void SetControlPanelInDisconnectedMode()
        {
            base.SetControlPanelInDisconnectedMode();

            // OpenREM calibration stays disabled on disconnect; the adaptation interval enablement
            // is left as it was.
            this.MeasurementExpando.SetOpenREMCalibrationEnabled(false);
        }

        public override void SetControlPanelInConnectedMode()
        {
            base.SetControlPanelInConnectedMode();

            // Connecting also leaves OpenREM calibration disabled; it is enabled only on entering
            // idle mode.
            this.MeasurementExpando.SetOpenREMCalibrationEnabled(false);
        }

        public override void SetControlPanelInCalibrationMode()
        {
            base.SetControlPanelInCalibrationMode();

            // Both controls are locked during calibration, as in play mode.
            this.MeasurementExpando.SetOpenREMCalibrationEnabled(false);
            this.MeasurementExpando.SetAdaptationIntervalEnabled(false);
        }

        public override bool ShouldSequenceButtonBeEnabled()
        {
            // This panel never offers the sequence button.
            return false;
        }

        /// <summary>
        /// Returns the fitting mode of the current measurement settings.
        /// </summary>
        protected override BriteMex.Plugin.Rem.Types.FittingMode FittingMode(IButtonConfig buttonConfig)
        {
            // The buttonConfig argument is ignored, so every button reports the one global fitting
            // mode.
            return Configuration.RemMeasurementSettings.FittingDetails.FittingMode;
        }
    }
}
