/*
 * Drives the one-button (Free1) control panel for REOR measurement. It listens for changes to the
 * first REOR button config and the shared view settings, and writes the spectrum toggle into the
 * REOR view settings. Initialisation and play mode extend the base with the spectrum flag, the
 * REOR curve colour and a merge-menu refresh.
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
    public class PlayerConfigurationReor : PlayerConfigurationBase
    {
        public PlayerConfigurationReor(IControlPanel controlPanel, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations) :
            base(controlPanel, buttonConfigurations)
        {
        }

        protected override bool AddEventListeners()
        {
            base.AddEventListeners();
            // Only ReorButton1 is watched, because this panel has just the Free1 button.
            eventContainer.Add(Configuration.ReorMeasurementSettings.ReorButtonConfig.ReorButton1, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(ReorButtonConfig_OptionsChangedId));
            eventContainer.Add(Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(RemViewSettings_OptionsChangedId));
            eventContainer.Add(MeasurementExpando, "ShowSignalSpectrumChanged", new EventHandler<EventArgs<bool>>(MeasurementExpando_ShowSignalSpectrumChanged));
            return true;
        }

        private void MeasurementExpando_ShowSignalSpectrumChanged(object sender, EventArgs<bool> e)
        {
            Configuration.ReorViewSettings.ShowSignalSpectrum = e.Value;
        }

        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            UpdateButtonColors();
        }

        /// <summary>
        /// The title is pushed only while playing. The button update and the merge-menu names are
        /// refreshed in every state.
        /// </summary>
        private void ReorButtonConfig_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            if (PlayerControl.PlayingState == PlayState.Playing)
            {
                MeasurementExpando.SetButtonName(MeasureButton.Free1, Configuration.ReorMeasurementSettings.ReorButtonConfig.ReorButton1.Title);
            }

            MeasurementExpando.Update(MeasureButton.Free1);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations);
        }

        public override void InitializeControlPanel()
        {
            base.InitializeControlPanel();
            MeasurementExpando.SetShowSignalSpectrumChanged(Configuration.ReorViewSettings.ShowSignalSpectrum);
            UpdateButtonColors();
        }

        private void UpdateButtonColors()
        {
            // The colour comes directly from the REOR curve colour rather than from
            // GetStandardColor.
            MeasurementExpando.SetButtonExpandColor(MeasureButton.Free1, Configuration.RemViewSettings.CurveColors.ReorColor);
        }

        public override void SetControlPanelInPlayMode(IButtonConfig buttonConfig, bool disableActiveButton, bool sequenceActive)
        {
            base.SetControlPanelInPlayMode(buttonConfig, disableActiveButton, sequenceActive);
            // Refreshes the merge menu once the base has switched the panel to play mode.
            UpdateBottonStateInMergeMenu();
        }
    }
}
