/*
 * Binds the common player configuration to the speech mapping measurement settings. Sound source,
 * file and CD track read and write those settings, and their change events push file and track
 * changes into the signal control. Unlike the simulators, it listens to no output destination or
 * view settings events. It shows the snapshot button and enables the signal indicator only for the
 * static source. Stop notifications are passed on only outside static speech mapping recording.
 */
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.Data.Configuration;
using System;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public class PlayerConfigurationSpeechMapping : PlayerConfigurationCommon

    {

        public PlayerConfigurationSpeechMapping(IControlPanel controlPanel)
            : base(controlPanel)
        {
        }

        protected override SoundSource SoundSourceSelection
        {
            get { return Configuration.SpeechMappingMeasurementSettings.SoundSourceSelection; }
            set { Configuration.SpeechMappingMeasurementSettings.SoundSourceSelection = value; }
        }

        /// <summary>
        /// Only file and track events are registered before the base adds its shared ones.
        /// </summary>
        protected override void AddSpecificEvents()
        {
            eventContainer.Add(Configuration.SpeechMappingMeasurementSettings, "FileSelectionChanged", new Shared.Vsm.Types.StringEventHandler(Settings_FileSelectionChanged));
            eventContainer.Add(Configuration.SpeechMappingMeasurementSettings, "CdTrackIndexChanged", new Shared.Vsm.Types.IntEventHandler(Settings_CdTrackIndexChanged));
            base.AddSpecificEvents();
        }

        /// <summary>
        /// Expects e to be Plugin.EventArgs&lt;bool&gt;; any other type makes the cast throw. The
        /// stop is forwarded only when that value is false and the record mode is not
        /// StaticSpeechMapping.
        /// </summary>
        protected override void signal_SignalStopButtonPressedPlayerStopped(object sender, EventArgs e)
        {
            if ((!((Plugin.EventArgs<bool>)e).Value) && currentRecordMode != RecordMode.StaticSpeechMapping)
            {
                OnSignalStopButtonPressedPlayerStopped(sender, e);
            }
        }

        #region Event Cb

        /// <summary>
        /// Ignores senders that are not speech mapping settings and skips updating when no signal
        /// control exists.
        /// </summary>
        private void Settings_FileSelectionChanged(object sender, Shared.Vsm.Types.StringEventArgs e)
        {
            if (signal != null && sender is Vsm.Data.Configuration.SpeechMappingMeasurement)
                signal.File = e.TheString;
        }


        /// <summary>
        /// Forwards the track index only from speech mapping settings and only when a signal
        /// control exists.
        /// </summary>
        protected void Settings_CdTrackIndexChanged(object sender, Shared.Vsm.Types.IntEventArgs e)
        {
            if (signal != null && sender is Vsm.Data.Configuration.SpeechMappingMeasurement)
                signal.CdIndex = e.Value;
        }

        #endregion

        /// <summary>
        /// A failing store shows a warning and resets the signal control to the prior file, or to
        /// an empty string if reading it failed; the exception is not rethrown.
        /// </summary>
        protected override string FileSelection
        {
            get { return Configuration.SpeechMappingMeasurementSettings.FileSelection; }
            set
            {
                string currentSelection = "";
                try
                {
                    currentSelection = Configuration.SpeechMappingMeasurementSettings.FileSelection;
                    Configuration.SpeechMappingMeasurementSettings.FileSelection = value;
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
            get { return Configuration.SpeechMappingMeasurementSettings.CdTrackIndex; }
            set { Configuration.SpeechMappingMeasurementSettings.CdTrackIndex = value; }
        }

        protected override bool SnapshotModeButtonVisible
        {
            get { return true; }
        }


        /// <summary>
        /// The signal indicator is enabled for the Static sound source and disabled for every other
        /// source.
        /// </summary>
        protected override bool SignalIndicatorEnabled(SoundSource soundSource)
        {
            return soundSource == SoundSource.Static;
        }

        /// <summary>
        /// Changes no simulation button state for this modality.
        /// </summary>
        public override void UpdateSimulationButtons()
        {
        }

        /// <summary>
        /// Depends only on the single speaker setting. The output destination is not checked here,
        /// so a single speaker always gives master-only volume.
        /// </summary>
        public override void SetSlider()
        {
            if (Configuration.PersistedConfiguration.Devices.SingleSpeaker)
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

    }
}
