/*
 * Connects the abstract PlayerConfiguration panel logic to the LogicSingleton service interface,
 * which supplies its configuration, view settings, runtime state, player control and warning
 * dialog. Panel actions such as a peak-hold reset or a CD drive choice are forwarded into the
 * service. AddSpecificEvents subscribes to configuration and player events so the panel follows
 * play state and single-speaker changes. Subclasses provide UpdateSimulationButtons, and
 * UpdateSimulationRadioButtons calls it only when a simulation control exists and the selected
 * source is not a missing recording.
 */
using System;

using BriteMex.SoundUtility;

using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;

using BriteMex.Plugin.Vsm.UI.Components;

using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Vsm.UI.Process
{
	public abstract class PlayerConfigurationCommon : PlayerConfiguration
	{
        #region ---------- Constructors ----------

        /// <summary>
        /// Subclasses implement this; UpdateSimulationRadioButtons calls it only after the
        /// missing-recording case has been ruled out.
        /// </summary>
        public abstract void UpdateSimulationButtons();

        public PlayerConfigurationCommon(Shared.Vsm.UI.Components.IControlPanel controlPanel)
            : base(controlPanel)
        {
        }
        #endregion

        #region ---------- Properties ----------

        /// <summary>
        /// Both properties read LogicSingleton on every access, so they reflect the service
        /// interface current at that moment.
        /// </summary>
        private VsmServiceInterface ServiceInterface
	    {
	        get { return LogicSingleton.ServiceInterface; }
        }
        protected internal Configuration Configuration
        {
            get { return LogicSingleton.ServiceInterface.Configuration; }
        }
	    #endregion

		#region ---------- Event handlers ----------

        protected override void measurement_ResetPeakHoldChange(object sender, EventArgs e)
        {
            ServiceInterface.ResetPeakHold();
        }

        /// <summary>
        /// The event arguments are cast to CdDriveEventArgs, so any other EventArgs type throws
        /// InvalidCastException.
        /// </summary>
        protected override void signal_CDDriveChange(object sender, EventArgs e)
        {
            Configuration.VsmMeasurementSettings.CurrentCdDrive = ((CdDriveEventArgs)e).Drive;
        }

        public override void UpdateSimulationRadioButtons()
        {
            if (simulation == null)
                return;

            // When Recording is selected but no recording exists, the left/right/both choice is
            // disabled and subclasses are not asked to update the buttons.
            if (SoundSourceSelection == SoundSource.Recording && !((Shared.Vsm.Logic.ServiceInterface.IPlayerControlBase)PlayerControl).RecordingExists)
            {
                simulation.LeftRightBothEnabled = false;
                return;
            }
            UpdateSimulationButtons();
        }

        protected override BriteMex.Plugin.Shared.Vsm.Data.Configuration.IVsmView ViewSettings
        {
            get { return Configuration.VsmViewSettings; }
        }

        protected override IRuntimeState RuntimeState
        {
            get { return ServiceInterface.RuntimeState; }
        }

        protected override DialogResult ShowWarningDialog(string warningText, MessageBoxButtons buttons)
        {
            return LogicSingleton.ShowWarningDialog(warningText, buttons);
        }

        protected override Logic.ServiceInterface.IPlayerControl PlayerControl
        {
            get { return ServiceInterface.PlayerControl; }
        }

        protected override void AddSpecificEvents()
        {
            // Handlers are attached through eventContainer by event name.
            eventContainer.Add(Configuration, "AudiogramViewSettingsChanged", new EventHandler(AudiogramMeasurementSettings_Changed));
            eventContainer.Add(PlayerControl, "PlayStateChangedSync", new EventHandler<EventArgs<PlayState>>(PlayerControl_PlayStateChanged));
            eventContainer.Add(Configuration.PersistedConfiguration, "SingleSpeakerChanged", new EventHandler<EventArgs<bool>>(persistedConfiguration_SingleSpeakerChanged));
        }
        #endregion

        #region ---------- Event handlers ----------
        
        /// <summary>
        /// Refreshes the simulation buttons and the slider when the single-speaker setting changes;
        /// e.Value is not read.
        /// </summary>
        protected void persistedConfiguration_SingleSpeakerChanged(object sender, EventArgs<bool> e)
        {
            UpdateSimulationRadioButtons();
            SetSlider();
        }

        protected void PlayerControl_PlayStateChanged(object sender, EventArgs<PlayState> e)
        {
            // Play-state changes during calibration are ignored, so the signal and measurement
            // buttons stay as they are.
            if (!PlayerControl.Calibration)
            {
                // Example: Stop sets Play to false and this flag to false, which disables reset
                // peak hold and enables clear-all-curves and snapshot mode; Play and Pause leave
                // the opposite states.
                bool resetPeakHoldEnabled = true;
                switch (e.Value)
                {
                    case PlayState.Play:
                        signal.Play = true;
                        break;
                    case PlayState.Stop:
                        signal.Play = false;
                        resetPeakHoldEnabled = false;
                        break;
                    case PlayState.Pause:
                        signal.Pause = true;
                        break;
                    default:
                        break;
                }
                if (measurement != null)
                {
                    measurement.ResetPeakHoldEnabled = resetPeakHoldEnabled;
                    // Reset peak hold and clear-all-curves always take opposite states, so only
                    // one of them is usable at a time.
                    measurement.ClearAllCurvesEnabled = !resetPeakHoldEnabled;
                }
                if (signal != null)
                    signal.SnapshotModeButtonEnabled = !resetPeakHoldEnabled;
            }
        }
        #endregion
    }
}
