/*
 * Drives the one-button (Free1) control panel for REUR measurement. It listens to the REUR
 * settings, the first REUR button config, the shared view settings and the spectrum toggle.
 * Changes to the REUR settings object go to the inherited MeasurementSettings_OptionsChangedId
 * handler. Button changes refresh Free1 and the merge-menu names, and view changes reapply the
 * REUR curve colour.
 */
using System;
using System.Collections.Generic;
using BriteMex.SoundUtility;
using BriteMex.GuiTools;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.UI.Process
{
    public class PlayerConfigurationReur : PlayerConfigurationBase
    {
        public PlayerConfigurationReur(IControlPanel controlPanel, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations) :
            base(controlPanel, buttonConfigurations)
        {
        }

        protected override bool AddEventListeners()
        {
            base.AddEventListeners();
            // The REUR settings object is routed to the inherited settings handler, which the REOR
            // panel does not register.
            eventContainer.Add(Configuration.ReurMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(MeasurementSettings_OptionsChangedId));
            eventContainer.Add(Configuration.ReurMeasurementSettings.ReurButtonConfig.ReurButton1, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(ReurButtonConfig_OptionsChangedId));
            eventContainer.Add(Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(RemViewSettings_OptionsChangedId));
            eventContainer.Add(MeasurementExpando, "ShowSignalSpectrumChanged", new EventHandler<EventArgs<bool>>(MeasurementExpando_ShowSignalSpectrumChanged));
            return true;
        }

        private void MeasurementExpando_ShowSignalSpectrumChanged(object sender, EventArgs<bool> e)
        {
            Configuration.ReurViewSettings.ShowSignalSpectrum = e.Value;
        }

        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            UpdateButtonColors();
        }

        /// <summary>
        /// The title is written only while playing. Update and the merge-menu name refresh run
        /// whatever the play state is.
        /// </summary>
        private void ReurButtonConfig_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            if (PlayerControl.PlayingState == PlayState.Playing)
            {
                MeasurementExpando.SetButtonName(MeasureButton.Free1, Configuration.ReurMeasurementSettings.ReurButtonConfig.ReurButton1.Title);
            }

            MeasurementExpando.Update(MeasureButton.Free1);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        public override void InitializeControlPanel()
        {
            base.InitializeControlPanel();
            MeasurementExpando.SetShowSignalSpectrumChanged(Configuration.ReurViewSettings.ShowSignalSpectrum);
            UpdateButtonColors();
        }

        private void UpdateButtonColors()
        {
            // Uses the REUR curve colour from the shared view settings for the single Free1
            // button.
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free1, Configuration.RemViewSettings.CurveColors.ReurColor);
        }

        public override void SetControlPanelInPlayMode(IButtonConfig buttonConfig, bool disableActiveButton, bool sequenceActive)
        {
            base.SetControlPanelInPlayMode(buttonConfig, disableActiveButton, sequenceActive);
            // Updates the merge menu after the base has put the panel into play mode.
            UpdateBottonStateInMergeMenu();
        }
    }
}
