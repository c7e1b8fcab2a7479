/*
 * Holds the five speaker toggles (front left, front right, sockets 3 to 5) for one virtual channel
 * and turns each toggle click into a SetSpeakerConfiguration command request. Clicks do not change
 * the checked flags directly. Each click handler builds the full speaker set from the current
 * flags, with the clicked flag inverted, and raises it through RaiseCommand. Within this class the
 * flags are only written by the two UpdateControl overloads, which read them back from
 * measurement-setting deltas or from the stored configuration. The configuration overload also
 * decides which toggles are enabled, based on transducer availability.
 */
using System;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// Each instance is fixed to one of Ch1, Ch2 or TalkForward. That channel is attached to every
    /// command this instance raises and selects which part of the settings it reads.
    /// </summary>
    public class SpeakerVm : UpdateControlViewModelBase
    {
        /// <summary>
        /// Backing store for Channel; it is only written by the Channel setter after the value is
        /// validated.
        /// </summary>
        private VirtualChannel _channel;
        public SpeakerVm(VirtualChannel channel)
        {
            // Assigning through the property runs the channel check, so an unsupported channel
            // throws from the constructor before any command is created.
            Channel = channel;
            // Each click command wraps a private handler that sends a request rather than toggling
            // local state.
            FrontLeftClickCommand = new DelegateCommand(ExecuteFrontLeftClickCommand);
            FrontRightClickCommand = new DelegateCommand(ExecuteFrontRightClickCommand);
            Socket3ClickCommand = new DelegateCommand(ExecuteSocket3ClickCommand);
            Socket4ClickCommand = new DelegateCommand(ExecuteSocket4ClickCommand);
            Socket5ClickCommand = new DelegateCommand(ExecuteSocket5ClickCommand);
        }

        public VirtualChannel Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                // These three channels match the three branches in the configuration overload of
                // UpdateControl; for example, Ch1 reads SpeakerConfiguration.Channel1.
                if (value == VirtualChannel.Ch1 || value == VirtualChannel.Ch2 || value == VirtualChannel.TalkForward)
                {
                    _channel = value;
                }
                else
                {
                    // The reported parameter name is "channel" even when the setter is called
                    // directly rather than from the constructor.
                    throw new ArgumentOutOfRangeException("channel", "Must be Ch1, Ch2 or TalkForward");
                }
            }
        }

        #region IsFrontLeftChecked

        /// <summary>
        /// The checked flags mirror the last known speaker selection for this channel, and every
        /// click handler reads all five of them to build the next selection.
        /// </summary>
        public bool IsFrontLeftChecked
        {
            get
            {
                return GetValue<bool>("IsFrontLeftChecked");
            }
            set
            {
                SetValue("IsFrontLeftChecked", value);
            }
        }

        #endregion

        #region IsFrontRightChecked

        public bool IsFrontRightChecked
        {
            get
            {
                return GetValue<bool>("IsFrontRightChecked");
            }
            set
            {
                SetValue("IsFrontRightChecked", value);
            }
        }

        #endregion

        #region IsSocket3Checked

        public bool IsSocket3Checked
        {
            get
            {
                return GetValue<bool>("IsSocket3Checked");
            }
            set
            {
                SetValue("IsSocket3Checked", value);
            }
        }

        #endregion

        #region IsSocket4Checked

        public bool IsSocket4Checked
        {
            get
            {
                return GetValue<bool>("IsSocket4Checked");
            }
            set
            {
                SetValue("IsSocket4Checked", value);
            }
        }

        #endregion

        #region IsSocket5Checked

        public bool IsSocket5Checked
        {
            get
            {
                return GetValue<bool>("IsSocket5Checked");
            }
            set
            {
                SetValue("IsSocket5Checked", value);
            }
        }

        #endregion

        #region IsFrontLeftEnabled

        /// <summary>
        /// The enabled flags follow transducer availability and are set only by the configuration
        /// overload of UpdateControl, and only when device capabilities are present.
        /// </summary>
        public bool IsFrontLeftEnabled
        {
            get
            {
                return GetValue<bool>("IsFrontLeftEnabled");
            }
            set
            {
                SetValue("IsFrontLeftEnabled", value);
            }
        }

        #endregion

        #region IsFrontRightEnabled

        public bool IsFrontRightEnabled
        {
            get
            {
                return GetValue<bool>("IsFrontRightEnabled");
            }
            set
            {
                SetValue("IsFrontRightEnabled", value);
            }
        }

        #endregion

        #region IsSocket3Enabled

        public bool IsSocket3Enabled
        {
            get
            {
                return GetValue<bool>("IsSocket3Enabled");
            }
            set
            {
                SetValue("IsSocket3Enabled", value);
            }
        }

        #endregion

        #region IsSocket4Enabled

        public bool IsSocket4Enabled
        {
            get
            {
                return GetValue<bool>("IsSocket4Enabled");
            }
            set
            {
                SetValue("IsSocket4Enabled", value);
            }
        }

        #endregion

        #region IsSocket5Enabled

        public bool IsSocket5Enabled
        {
            get
            {
                return GetValue<bool>("IsSocket5Enabled");
            }
            set
            {
                SetValue("IsSocket5Enabled", value);
            }
        }

        #endregion

        #region FrontLeftClickCommand

        /// <summary>
        /// Bound to the front-left toggle and assigned once in the constructor.
        /// </summary>
        public ICommand FrontLeftClickCommand
        {
            get
            {
                return GetValue<ICommand>("FrontLeftClickCommand");
            }
            set
            {
                SetValue("FrontLeftClickCommand", value);
            }
        }

        /// <summary>
        /// Sends the whole selection, not a change. Every currently checked speaker is kept and
        /// only the front-left bit is inverted. Example: with FrontLeft unchecked and Socket3
        /// checked, the request carries FrontLeft | Socket3; with both checked, it carries only
        /// Socket3.
        /// </summary>
        private void ExecuteFrontLeftClickCommand()
        {
            SpeakerSelection newValue = SpeakerSelection.None; 
            
            // The negated test is what toggles front left; the other four tests copy their current
            // state unchanged.
            if (!IsFrontLeftChecked)
            {
                newValue |= SpeakerSelection.FrontLeft;
            }

            if (IsFrontRightChecked)
            {
                newValue |= SpeakerSelection.FrontRight;
            }

            if (IsSocket3Checked)
            {
                newValue |= SpeakerSelection.Socket3;
            }

            if (IsSocket4Checked)
            {
                newValue |= SpeakerSelection.Socket4;
            }

            if (IsSocket5Checked)
            {
                newValue |= SpeakerSelection.Socket5;
            }

            // The request carries the complete new selection together with this instance's
            // channel.
            var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetSpeakerConfiguration, newValue, Channel));
            RaiseCommand(args);
        }

        #endregion

        #region FrontRightClickCommand

        public ICommand FrontRightClickCommand
        {
            get
            {
                return GetValue<ICommand>("FrontRightClickCommand");
            }
            set
            {
                SetValue("FrontRightClickCommand", value);
            }
        }

        /// <summary>
        /// Same pattern as the front-left handler, with the front-right bit inverted instead; for
        /// example, if only FrontRight is checked, the request carries None.
        /// </summary>
        private void ExecuteFrontRightClickCommand()
        {
            SpeakerSelection newValue = SpeakerSelection.None;

            if (IsFrontLeftChecked)
            {
                newValue |= SpeakerSelection.FrontLeft;
            }

            if (!IsFrontRightChecked)
            {
                newValue |= SpeakerSelection.FrontRight;
            }

            if (IsSocket3Checked)
            {
                newValue |= SpeakerSelection.Socket3;
            }

            if (IsSocket4Checked)
            {
                newValue |= SpeakerSelection.Socket4;
            }

            if (IsSocket5Checked)
            {
                newValue |= SpeakerSelection.Socket5;
            }

            var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetSpeakerConfiguration, newValue, Channel));
            RaiseCommand(args);
        }

        #endregion

        #region Socket3ClickCommand

        public ICommand Socket3ClickCommand
        {
            get
            {
                return GetValue<ICommand>("Socket3ClickCommand");
            }
            set
            {
                SetValue("Socket3ClickCommand", value);
            }
        }

        /// <summary>
        /// Inverts Socket3 and keeps the other four; for example, FrontLeft checked and Socket3
        /// unchecked gives FrontLeft | Socket3.
        /// </summary>
        private void ExecuteSocket3ClickCommand()
        {
            SpeakerSelection newValue = SpeakerSelection.None;

            if (IsFrontLeftChecked)
            {
                newValue |= SpeakerSelection.FrontLeft;
            }

            if (IsFrontRightChecked)
            {
                newValue |= SpeakerSelection.FrontRight;
            }

            if (!IsSocket3Checked)
            {
                newValue |= SpeakerSelection.Socket3;
            }

            if (IsSocket4Checked)
            {
                newValue |= SpeakerSelection.Socket4;
            }

            if (IsSocket5Checked)
            {
                newValue |= SpeakerSelection.Socket5;
            }

            var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetSpeakerConfiguration, newValue, Channel));
            RaiseCommand(args);
        }

        #endregion

        #region Socket4ClickCommand

        public ICommand Socket4ClickCommand
        {
            get
            {
                return GetValue<ICommand>("Socket4ClickCommand");
            }
            set
            {
                SetValue("Socket4ClickCommand", value);
            }
        }

        /// <summary>
        /// Inverts Socket4 while copying the other four flags as they are.
        /// </summary>
        private void ExecuteSocket4ClickCommand()
        {
            SpeakerSelection newValue = SpeakerSelection.None;

            if (IsFrontLeftChecked)
            {
                newValue |= SpeakerSelection.FrontLeft;
            }

            if (IsFrontRightChecked)
            {
                newValue |= SpeakerSelection.FrontRight;
            }

            if (IsSocket3Checked)
            {
                newValue |= SpeakerSelection.Socket3;
            }

            if (!IsSocket4Checked)
            {
                newValue |= SpeakerSelection.Socket4;
            }

            if (IsSocket5Checked)
            {
                newValue |= SpeakerSelection.Socket5;
            }

            var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetSpeakerConfiguration, newValue, Channel));
            RaiseCommand(args);
        }

        #endregion

        #region Socket5ClickCommand

        public ICommand Socket5ClickCommand
        {
            get
            {
                return GetValue<ICommand>("Socket5ClickCommand");
            }
            set
            {
                SetValue("Socket5ClickCommand", value);
            }
        }

        /// <summary>
        /// Inverts Socket5 while copying the other flags; if all five are checked, the request
        /// drops only Socket5.
        /// </summary>
        private void ExecuteSocket5ClickCommand()
        {
            SpeakerSelection newValue = SpeakerSelection.None;

            if (IsFrontLeftChecked)
            {
                newValue |= SpeakerSelection.FrontLeft;
            }

            if (IsFrontRightChecked)
            {
                newValue |= SpeakerSelection.FrontRight;
            }

            if (IsSocket3Checked)
            {
                newValue |= SpeakerSelection.Socket3;
            }

            if (IsSocket4Checked)
            {
                newValue |= SpeakerSelection.Socket4;
            }

            if (!IsSocket5Checked)
            {
                newValue |= SpeakerSelection.Socket5;
            }

            var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetSpeakerConfiguration, newValue, Channel));
            RaiseCommand(args);
        }

        #endregion

        /// <summary>
        /// Refreshes the checked flags from a settings change, but only when the delta reports a
        /// new speaker configuration for this instance's channel, so changes on other channels
        /// leave these flags alone.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The base class handles the update first, before this channel's flags are touched.
            base.UpdateControl(measSettings, deltaMeasSettings);

            if (MeasurementSettingsHelper.NewValueSpeakerConfiguration(deltaMeasSettings, Channel))
            {
                SpeakerSelection value = MeasurementSettingsHelper.GetValueSpeakerConfiguration(deltaMeasSettings, Channel);
                // Each flag is decoded by masking its bit. For example, a value of FrontRight |
                // Socket4 sets IsFrontRightChecked and IsSocket4Checked to true and the other
                // three to false, so the flags are overwritten, never merged.
                IsFrontLeftChecked = (value & SpeakerSelection.FrontLeft) == SpeakerSelection.FrontLeft;
                IsFrontRightChecked = (value & SpeakerSelection.FrontRight) == SpeakerSelection.FrontRight;
                IsSocket3Checked = (value & SpeakerSelection.Socket3) == SpeakerSelection.Socket3;
                IsSocket4Checked = (value & SpeakerSelection.Socket4) == SpeakerSelection.Socket4;
                IsSocket5Checked = (value & SpeakerSelection.Socket5) == SpeakerSelection.Socket5;
            }
        }

        /// <summary>
        /// Loads the checked flags from the configuration section for this channel and, when device
        /// capabilities exist, also loads the enabled flags.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            // Because the setter allows only three channels, exactly one of these three branches
            // runs.
            if (Channel == VirtualChannel.Ch1)
            {
                IsFrontLeftChecked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel1.FrontLeft;
                IsFrontRightChecked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel1.FrontRight;
                IsSocket3Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel1.Socket3;
                IsSocket4Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel1.Socket4;
                IsSocket5Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel1.Socket5;
            }

            if (Channel == VirtualChannel.Ch2)
            {
                IsFrontLeftChecked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel2.FrontLeft;
                IsFrontRightChecked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel2.FrontRight;
                IsSocket3Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel2.Socket3;
                IsSocket4Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel2.Socket4;
                IsSocket5Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.Channel2.Socket5;
            }

            if (Channel == VirtualChannel.TalkForward)
            {
                IsFrontLeftChecked = config.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward.FrontLeft;
                IsFrontRightChecked = config.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward.FrontRight;
                IsSocket3Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward.Socket3;
                IsSocket4Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward.Socket4;
                IsSocket5Checked = config.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward.Socket5;
            }

            // Without device capabilities, the enabled flags keep their previous values rather
            // than being cleared.
            if(config.RuntimeState.DeviceCapabilities != null)
            {
                // Transducers Speaker1 and Speaker2 map to the front-left and front-right toggles,
                // and Speaker3 to Speaker5 map to sockets 3 to 5.
                IsFrontLeftEnabled = config.IsTransducerAvailable(Transducers.Speaker1);
                IsFrontRightEnabled = config.IsTransducerAvailable(Transducers.Speaker2);
                IsSocket3Enabled = config.IsTransducerAvailable(Transducers.Speaker3);
                IsSocket4Enabled = config.IsTransducerAvailable(Transducers.Speaker4);
                IsSocket5Enabled = config.IsTransducerAvailable(Transducers.Speaker5);
            }
        }
    }
}
