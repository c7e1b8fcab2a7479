/*
 * Drives the measurement control panel for RECD measurements on top of the shared player
 * configuration. Listeners registered at setup keep the panel and the settings in step in both
 * directions. Choices the user makes in the measurement panel are written into the RECD and REM
 * settings. Change notifications from those settings push the values back into the panel and into
 * the coupler info on the service. The panel-mode overrides run the base behaviour first and then
 * adjust the RECD-specific controls, such as the coupler measurement link and the merge-menu
 * button state.
 */
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.SoundUtility;
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// The player configuration that takes care of the RECD version of the PMM
    /// </summary>
    internal class PlayerConfigurationRecd : PlayerConfigurationBase
    {
        public PlayerConfigurationRecd(IControlPanel controlPanel, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
            : base(controlPanel, buttonConfigurations)
        { }

        /// <summary>
        /// Base listeners are registered first. Each entry binds a handler to an event, named by a
        /// string, on the given source object, and the method always reports success.
        /// </summary>
        protected override bool AddEventListeners()
        {
            base.AddEventListeners();
            eventContainer.Add(Configuration.RecdMeasurementSettings, "OptionsChangedId", new EventHandler<BriteMex.Plugin.EventArgsId<MeasurementSettingsNotificationID>>(MeasurementSettings_OptionsChangedId));
            eventContainer.Add(Configuration.RemMeasurementSettings, "OptionsChangedId", new EventHandler<BriteMex.Plugin.EventArgsId<MeasurementSettingsNotificationID>>(RemMeasurementSettings_OptionsChangedId));
            eventContainer.Add(Configuration.RecdMeasurementSettings.RecdButtonConfig.RecdButton1, "OptionsChangedId", new EventHandler<BriteMex.Plugin.EventArgsId<MeasurementSettingsNotificationID>>(RecdButton1_OptionsChangedId));
            eventContainer.Add(Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<BriteMex.Plugin.EventArgsId<ViewOptionsNotificationID>>(RemViewSettings_OptionsChangedId));
            eventContainer.Add(MeasurementExpando, "ButtonFunctionChanged", new EventHandler<ButtonFunctionChangedEventArgs>(MeasurementExpando_ButtonFunctionChanged));
            eventContainer.Add(MeasurementExpando, "ApplyRecdBothEarsChanged", new EventHandler<BriteMex.Plugin.EventArgs<bool>>(MeasurementExpando_ApplyRecdBothEarsChanged));
            eventContainer.Add(MeasurementExpando, "RecdCouplerAdapterChanged", new EventHandler<BriteMex.Plugin.EventArgs<TCouplerAdapter>>(MeasurementExpando_RecdCouplerAdapterChanged));
            eventContainer.Add(MeasurementExpando, "RecdEarpieceTypeChanged", new EventHandler<BriteMex.Plugin.EventArgs<TEarpiece>>(MeasurementExpando_RecdEarpieceTypeChanged));

            return true;
        }

        void MeasurementExpando_ApplyRecdBothEarsChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            Configuration.RecdMeasurementSettings.ApplyRecdToBothEars = e.Value;
        }

        void MeasurementExpando_RecdCouplerAdapterChanged(object sender, BriteMex.Plugin.EventArgs<TCouplerAdapter> e)
        {
            Configuration.RemMeasurementSettings.CouplerAdapter = e.Value;
        }

        void MeasurementExpando_RecdEarpieceTypeChanged(object sender, BriteMex.Plugin.EventArgs<TEarpiece> e)
        {
            Configuration.RemMeasurementSettings.Earpiece = e.Value;
        }

        /// <summary>
        /// Translates the panel button into its configured index, then writes the new function into
        /// the RECD button collection at that index. The dictionary indexer throws if the button
        /// has no configuration, and the cast throws if the stored entry is not a ButtonConfig.
        /// </summary>
        void MeasurementExpando_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
        {
            RecdButtonCollection remButtonConfigurations = Configuration.RecdMeasurementSettings.RecdButtonConfig;
            int buttonIndex = buttonConfigurations[e.MeasureButton].ButtonIndex;
            ((ButtonConfig)remButtonConfigurations[buttonIndex]).ButtonFunction = e.ButtonFunction;
        }

        private void MeasurementExpando_ShowSignalSpectrumChanged(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            ((ICommonView)Configuration.RecdViewSettings).ShowSignalSpectrum = e.Value;

        }

        private void RemViewSettings_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<ViewOptionsNotificationID> e)
        {
            UpdateButtonColors();
        }

        /// <summary>
        /// Keeps the BCREM button's sequence check and its display in step with the first RECD
        /// button's ActiveInSequence flag whenever that button's options change.
        /// </summary>
        void RecdButton1_OptionsChangedId(object sender, EventArgs e)
        {
            MeasurementExpando.SetButtonSequenceCheck(MeasureButton.BCREM, Configuration.RecdMeasurementSettings.RecdButtonConfig.RecdButton1.ActiveInSequence);
            MeasurementExpando.Update(MeasureButton.BCREM);
            UpdateMergeMenuPlayButtonNames(buttonConfigurations); //Update button names in case of changes in button functions.
        }

        /// <summary>
        /// Only the two ids below touch the panel. Every notification, handled or not, is then
        /// passed on to the base handler.
        /// </summary>
        protected internal override void MeasurementSettings_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<MeasurementSettingsNotificationID> e)
        {
            switch (e.Id)
            {
                case MeasurementSettingsNotificationID.REM_RemMeasurement:
                    // The 'as' cast yields null when the payload is of another type, and the panel
                    // is then left as it is.
                    RecdMeasurement recdMeasurement = e.ValueObject as RecdMeasurement;
                    if (recdMeasurement != null)
                    {
                        MeasurementExpando.SetApplyRecdToBothEars(recdMeasurement.ApplyRecdToBothEars);
                    }
                    break;
                case MeasurementSettingsNotificationID.ApplyRecdToBothEars:
                    // For this id the payload must be a boxed bool, otherwise the unboxing cast
                    // throws.
                    MeasurementExpando.SetApplyRecdToBothEars((bool)e.ValueObject);
                    break;
            }

            base.MeasurementSettings_OptionsChangedId(sender,e);

        }

        /// <summary>
        /// Unlike the RECD handler, this one does not call the base implementation, and ids other
        /// than the three below are ignored.
        /// </summary>
        protected internal override void RemMeasurementSettings_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<MeasurementSettingsNotificationID> e)
        {
            switch (e.Id)
            {   
                case MeasurementSettingsNotificationID.CouplerAdapter:
                    MeasurementExpando.SetRecdCouplerAdapter((TCouplerAdapter)e.ValueObject);
                    // Only the coupler changed, so the earpiece is taken from the current
                    // settings. The coupler info is updated for both ears at once.
                    LogicSingleton.ServiceInterface.UpdateCouplerInfo((TCouplerAdapter)e.ValueObject, Configuration.RemMeasurementSettings.Earpiece, EarStates.Both);
                    break;
                case MeasurementSettingsNotificationID.Earpiece:
                    MeasurementExpando.SetRecdEarpiecetype((TEarpiece)e.ValueObject);
                    // Mirror of the coupler case: the new earpiece is paired with the coupler
                    // already in the settings.
                    LogicSingleton.ServiceInterface.UpdateCouplerInfo(Configuration.RemMeasurementSettings.CouplerAdapter, (TEarpiece)e.ValueObject, EarStates.Both);
                    break;
                case MeasurementSettingsNotificationID.REM_RemMeasurement:
                    RemMeasurement remMeasurement = e.ValueObject as RemMeasurement;
                    if (remMeasurement != null)
                    {
                        MeasurementExpando.SetRecdCouplerAdapter(remMeasurement.CouplerAdapter);
                        MeasurementExpando.SetRecdEarpiecetype(remMeasurement.Earpiece);
                        LogicSingleton.ServiceInterface.UpdateCouplerInfo(remMeasurement.CouplerAdapter, remMeasurement.Earpiece, EarStates.Both);
                    }
                    break;
            } 
        }


        /// <summary>
        /// Called at panel initialisation and on every REM view settings notification, whatever its
        /// id.
        /// </summary>
        private void UpdateButtonColors()
        {
            // The BCREM button always takes the RecordedRealEar colour, whichever ear is measured.
            MeasurementExpando.SetButtonExpandColor(MeasureButton.BCREM, Configuration.RemViewSettings.CurveColors.GetColor(TestType.RecordedRealEar, 0));
        }

        public override void InitializeControlPanel()
        {
            base.InitializeControlPanel();
            UpdateButtonColors();

            // The persisted setting decides whether the panel forces the coupler measurement to be
            // taken first.
            MeasurementExpando.SetForceMeasureCouplerFirst(Configuration.PersistedConfiguration.RecdAlwaysCouplerMeasurementFirst);
            
        }

        /// <summary>
        /// Gets a value whether the current RECD measurement shall be rerouted to the conflicting ear, ie is it a binaural measurement
        /// </summary>
        public override bool RouteMeasurementToBothEars
        {
            get
            {
                // The both-ears choice that the panel handler above writes into the RECD settings
                // is read directly here, so it decides the routing.
                return Configuration.RecdMeasurementSettings.ApplyRecdToBothEars;
            }
        }

        /// <summary>
        /// Example: a button with index 0 gets Manual, while buttons at index 1 or 2 get DSL.
        /// </summary>
        protected override FittingMode FittingMode(IButtonConfig buttonConfig)
        {
            if (buttonConfig.ButtonIndex == 0)
                return Rem.Types.FittingMode.Manual; //For RECD we set manual on S1S3S5 due RECD test is exclusive with DSL

            return Rem.Types.FittingMode.DSL;
        }

        public override void Play(PlayState playState, MeasureButton measureButton, List<IButtonConfig> buttonConfigList)
        {
            base.Play(playState, measureButton, buttonConfigList);

          
        }

        /// <summary>
        /// The LTASS control is enabled only for a Judge button that is not being disabled as
        /// active, and only while no sequence is running. The merge-menu button state is refreshed
        /// on every call.
        /// </summary>
        public override void SetControlPanelInPlayMode(IButtonConfig buttonConfig, bool disableActiveButton, bool sequenceActive)
        {
            base.SetControlPanelInPlayMode(buttonConfig, disableActiveButton, sequenceActive);

            if (buttonConfig != null && !disableActiveButton && buttonConfig.ButtonFunctionType == ButtonFunctionType.Judge && !sequenceActive)
                MeasurementExpando.SetLTASS_ControlEnabled(true);

            UpdateBottonStateInMergeMenu();

        }

        public override void SetControlPanelInIdleMode()
        {
            base.SetControlPanelInIdleMode();
            // The coupler measurement link is enabled in idle mode. The disconnected, connected
            // and calibration overrides below switch it off.
            MeasurementExpando.SetCouplerMeasurementLinkEnabled(true);
            UpdateBottonStateInMergeMenu();

        }

        public override void SetControlPanelInDisconnectedMode()
        {
            base.SetControlPanelInDisconnectedMode();
            MeasurementExpando.SetCouplerMeasurementLinkEnabled(false);
        }

        public override void SetControlPanelInConnectedMode()
        {
            base.SetControlPanelInConnectedMode();
            MeasurementExpando.SetCouplerMeasurementLinkEnabled(false);
        }

        public override void SetControlPanelInCalibrationMode()
        {
            base.SetControlPanelInCalibrationMode();
            MeasurementExpando.SetCouplerMeasurementLinkEnabled(false);
            UpdateBottonStateInMergeMenu();
        }

        /// <summary>
        /// Returns true when at least one configured button is active in sequence. The loop visits
        /// every entry, and an empty configuration gives false.
        /// </summary>
        public override bool ShouldSequenceButtonBeEnabled()
        {
            bool retVal = false;
            foreach (var iButtonConfig in buttonConfigurations)
            {
                if (iButtonConfig.Value.ActiveInSequence == true)
                    retVal = true;
            }

            return retVal;
        }

       
    }
}
