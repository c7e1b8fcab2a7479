/*
 * Binds the common player configuration to the hearing loss measurement settings. Sound source,
 * file and CD track read and write those settings, and their events push file and track changes
 * into the signal control. Output destination changes switch simulation off and refresh the radio
 * buttons and sliders. The simulation ear buttons follow the valid ear states of the hearing loss
 * modality, and binaural mode is turned off for a single speaker on the left output.
 */
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.Data.Configuration;
using System;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public class PlayerConfigurationHls : PlayerConfigurationCommon

    {

        public PlayerConfigurationHls(IControlPanel controlPanel)
            : base(controlPanel)
        {
        }

        protected override SoundSource SoundSourceSelection
        {
            get { return Configuration.HlsMeasurementSettings.SoundSourceSelection; }
            set { Configuration.HlsMeasurementSettings.SoundSourceSelection = value; }
        }

        /// <summary>
        /// Hearing loss events are registered first, then the base adds its shared ones.
        /// </summary>
        protected override void AddSpecificEvents()
        {
            eventContainer.Add(Configuration.HlsMeasurementSettings, "FileSelectionChanged", new Shared.Vsm.Types.StringEventHandler(Settings_FileSelectionChanged));
            eventContainer.Add(Configuration.HlsMeasurementSettings, "CdTrackIndexChanged", new Shared.Vsm.Types.IntEventHandler(Settings_CdTrackIndexChanged));
            eventContainer.Add(Configuration.HlsMeasurementSettings, "OutputDestinationChanged", new CommonMeasurement.OutputDestinationChangedEventHandler(HlsMeasurementSettings_OutputDestinationChanged));
            eventContainer.Add(Configuration, "HlsViewSettingsChanged", new EventHandler(configuration_ViewSettingsChanged));
            base.AddSpecificEvents();
        }

        #region Event Cb

        /// <summary>
        /// Reacts only to hearing loss measurement settings, and only when a signal control exists.
        /// </summary>
        private void Settings_FileSelectionChanged(object sender, Shared.Vsm.Types.StringEventArgs e)
        {
            if (signal != null && sender is Vsm.Data.Configuration.HlsMeasurement)
                signal.File = e.TheString;
        }

        /// <summary>
        /// Simulation mode is switched off before the radio buttons and sliders are refreshed, so
        /// any change of output destination leaves simulation off.
        /// </summary>
        private void HlsMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            simulation.SimulationMode = false;
            UpdateSimulationRadioButtons();
            SetSlider();
        }

        /// <summary>
        /// Only a single speaker combined with OutLeft gives master-only volume; every other
        /// combination enables the normal volume instead.
        /// </summary>
        public override void SetSlider()
        {
            if (Configuration.PersistedConfiguration.Devices.SingleSpeaker && Configuration.HlsMeasurementSettings.OutputDestination == OutputSelection.OutLeft)
            {
                volume.VolumeEnabled = false;
                volume.VolumeMasterEnabled = true;
            }
            else
            {
                volume.VolumeMasterEnabled = false;
                volume.VolumeEnabled = true;
            }
        }

        /// <summary>
        /// Forwards the new CD track index only for hearing loss settings and only when a signal
        /// control exists.
        /// </summary>
        protected void Settings_CdTrackIndexChanged(object sender, Shared.Vsm.Types.IntEventArgs e)
        {
            if (signal != null && sender is Vsm.Data.Configuration.HlsMeasurement)
                signal.CdIndex = e.Value;
        }

        #endregion

        /// <summary>
        /// When storing the file throws, the user is warned and the signal control is reset to the
        /// previous value, or to an empty string if reading that value failed; the exception is not
        /// rethrown.
        /// </summary>
        protected override string FileSelection
        {
            get { return Configuration.HlsMeasurementSettings.FileSelection; }
            set
            {
                string currentSelection = "";

                try
                {
                    currentSelection = Configuration.HlsMeasurementSettings.FileSelection;
                    Configuration.HlsMeasurementSettings.FileSelection = value;
                }
                catch (Exception ex)
                {
                    string messageText = OdsResourceManager.Instance.GetString("strFileSelectionException") + ex.Message;
                    ShowWarningDialog(messageText, System.Windows.Forms.MessageBoxButtons.OK);
                    signal.File = currentSelection;
                }
            }
        }

        protected override int CdTrackSelection
        {
            get { return Configuration.HlsMeasurementSettings.CdTrackIndex; }
            set { Configuration.HlsMeasurementSettings.CdTrackIndex = value; }
        }

        /// <summary>
        /// The snapshot mode button is hidden for this modality.
        /// </summary>
        protected override bool SnapshotModeButtonVisible
        {
            get { return false; }
        }


        protected override bool SignalIndicatorEnabled(SoundSource soundSource)
        {
            // HLS must always show the signal indicator (TT #159197)
            return true;
        }


        /// <summary>
        /// Each ear button is enabled only if all bits of its flag are present in the hearing loss
        /// valid ear states. The binaural flag uses the same single-speaker-and-OutLeft test as
        /// SetSlider.
        /// </summary>
        public override void UpdateSimulationButtons()
        {
            simulation.SimulationHlsBothButtonEnabled = ((int)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[VsmTypes.TestModality.HearingLoss] & (int)Plugin.EarStates.Both) == (int)Plugin.EarStates.Both;
            simulation.SimulationHlsLeftButtonEnabled = ((int)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[VsmTypes.TestModality.HearingLoss] & (int)Plugin.EarStates.Left) == (int)Plugin.EarStates.Left;
            simulation.SimulationHlsRightButtonEnabled = ((int)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[VsmTypes.TestModality.HearingLoss] & (int)Plugin.EarStates.Right) == (int)Plugin.EarStates.Right;

            if (Configuration.PersistedConfiguration.Devices.SingleSpeaker && Configuration.HlsMeasurementSettings.OutputDestination == OutputSelection.OutLeft)
                simulation.Binaural = false;
            else
                simulation.Binaural = true;

        }
    }
}
