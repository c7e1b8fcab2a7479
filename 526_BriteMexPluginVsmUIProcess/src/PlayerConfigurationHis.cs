/*
 * Binds the common player configuration to the hearing instrument measurement settings. Sound
 * source, file and CD track read and write those settings. Their change events push the file and
 * track into the signal control, and output destination changes refresh the simulation radio
 * buttons and volume sliders. The simulation ear buttons are enabled from the valid ear states of
 * the instrument modality.
 */
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.Data.Configuration;
using System;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public class PlayerConfigurationHis : PlayerConfigurationCommon

    {

        public PlayerConfigurationHis(IControlPanel controlPanel)
            : base(controlPanel)
        {
        }

        protected override SoundSource SoundSourceSelection
        {
            get { return Configuration.HisMeasurementSettings.SoundSourceSelection; }
            set { Configuration.HisMeasurementSettings.SoundSourceSelection = value; }
        }

        /// <summary>
        /// HIS events are registered first, then the base registers its shared ones.
        /// </summary>
        protected override void AddSpecificEvents()
        {
            eventContainer.Add(Configuration.HisMeasurementSettings, "FileSelectionChanged", new Shared.Vsm.Types.StringEventHandler(Settings_FileSelectionChanged));
            eventContainer.Add(Configuration.HisMeasurementSettings, "CdTrackIndexChanged", new Shared.Vsm.Types.IntEventHandler(Settings_CdTrackIndexChanged));
            eventContainer.Add(Configuration.HisMeasurementSettings, "OutputDestinationChanged", new CommonMeasurement.OutputDestinationChangedEventHandler(HisMeasurementSettings_OutputDestinationChanged));
            eventContainer.Add(Configuration, "HisViewSettingsChanged", new EventHandler(configuration_ViewSettingsChanged));
            base.AddSpecificEvents();
        }

        #region Event Cb

        /// <summary>
        /// Ignores senders that are not HIS measurement settings and skips updating when no signal
        /// control exists.
        /// </summary>
        private void Settings_FileSelectionChanged(object sender, Shared.Vsm.Types.StringEventArgs e)
        {
            if (signal != null && sender is Vsm.Data.Configuration.HisMeasurement)
                signal.File = e.TheString;
        }

        private void HisMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            UpdateSimulationRadioButtons();
            SetSlider();
        }

        /// <summary>
        /// With a single speaker and output OutLeft, only the master volume can be used. In every
        /// other case, including multiple speakers with OutLeft, only the normal volume can be
        /// used.
        /// </summary>
        public override void SetSlider()
        {
            if (Configuration.PersistedConfiguration.Devices.SingleSpeaker && Configuration.HisMeasurementSettings.OutputDestination == OutputSelection.OutLeft)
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

        protected void Settings_CdTrackIndexChanged(object sender, Shared.Vsm.Types.IntEventArgs e)
        {
            if (signal != null && sender is Vsm.Data.Configuration.HisMeasurement)
                signal.CdIndex = e.Value;
        }

        #endregion



        /// <summary>
        /// If storing the new file throws, a warning is shown, the exception is not rethrown, and
        /// the signal control is reset to the previous selection. That previous value is an empty
        /// string if reading it also failed.
        /// </summary>
        protected override string FileSelection
        {
            get { return Configuration.HisMeasurementSettings.FileSelection; }
            set
            {
                string currentSelection = "";
                try
                {
                    currentSelection = Configuration.HisMeasurementSettings.FileSelection;
                    Configuration.HisMeasurementSettings.FileSelection = value;
                }
                catch (Exception ex)
                {
                    string messageText = OdsResourceManager.Instance.GetString("strFileSelectionException") + ex.Message;

                    ShowWarningDialog( messageText, System.Windows.Forms.MessageBoxButtons.OK);
                    signal.File = currentSelection;
                }

            }
        }

        protected override int CdTrackSelection
        {
            get { return Configuration.HisMeasurementSettings.CdTrackIndex; }
            set { Configuration.HisMeasurementSettings.CdTrackIndex = value; }
        }

        /// <summary>
        /// The snapshot mode button stays hidden for this modality.
        /// </summary>
        protected override bool SnapshotModeButtonVisible
        {
            get { return false; }
        }

        protected override bool SignalIndicatorEnabled(SoundSource soundSource)
        {
            // HIS must always show the signal indicator (TT #159197)
            return true;
        }

        /// <summary>
        /// A button is enabled only if every bit of its ear flag is set in the instrument
        /// modality's valid ear states. For example, the Both button needs all of Both's bits, not
        /// just one ear.
        /// </summary>
        public override void UpdateSimulationButtons()
        {
            simulation.SimulationHisBothButtonEnabled = ((int)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[VsmTypes.TestModality.Instrument] & (int)Plugin.EarStates.Both) == (int)Plugin.EarStates.Both;
            simulation.SimulationHisLeftButtonEnabled = ((int)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[VsmTypes.TestModality.Instrument] & (int)Plugin.EarStates.Left) == (int)Plugin.EarStates.Left;
            simulation.SimulationHisRightButtonEnabled = ((int)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[VsmTypes.TestModality.Instrument] & (int)Plugin.EarStates.Right) == (int)Plugin.EarStates.Right;
        }
    }
}
