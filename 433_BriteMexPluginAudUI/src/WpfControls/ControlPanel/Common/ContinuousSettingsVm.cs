/*
 * Holds the continuous-presentation state of channels 1 and 2 and turns a click into a Continuous
 * command for that channel. The command asks for the opposite of the state currently shown.
 * Nothing is changed locally on a click. The shown flags change only in UpdateControl, when the
 * incoming delta marks that channel's continuous value as new.
 */
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>
    /// View model of the continuous (steady) presentation switch of each channel. A click sends a
    /// Continuous command with the opposite state for its channel; the shown state follows only
    /// the settings that come back through UpdateControl.
    /// </summary>
    public class ContinuousSettingsVm : UpdateControlViewModelBase
    {
        public ContinuousSettingsVm()
        {
            // The lambdas read the flag when the click happens, not when they are created. For
            // example, if channel 1 shows false, a click sends true, and the display stays false
            // until a delta with a new channel 1 value arrives.
            Channel1ContinuousClickedCommand = new DelegateCommand(() => SendContinuous(Channel.Ch1, !Channel1Continuous));
            Channel2ContinuousClickedCommand = new DelegateCommand(() => SendContinuous(Channel.Ch2, !Channel2Continuous));
        }

        public bool Channel1Continuous
        {
            get { return GetValue<bool>("Channel1Continuous"); }
            set { SetValue<bool>("Channel1Continuous", value); }
        }

        public bool Channel2Continuous
        {
            get { return GetValue<bool>("Channel2Continuous"); }
            set { SetValue<bool>("Channel2Continuous", value); }
        }

        public System.Windows.Input.ICommand Channel1ContinuousClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("Channel1ContinuousClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("Channel1ContinuousClickedCommand", value); }
        }

        public System.Windows.Input.ICommand Channel2ContinuousClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("Channel2ContinuousClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("Channel2ContinuousClickedCommand", value); }
        }

        /// <summary>
        /// The base update runs first. Then each channel is copied on its own, only when the delta
        /// flags it as new. A delta that changes only channel 2 leaves the channel 1 value as it
        /// was.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            if (deltaMeasSettings.NewValueContinuous(Channel.Ch1))
            {
                Channel1Continuous = deltaMeasSettings.GetValueContinuous(Channel.Ch1);
            }
            if (deltaMeasSettings.NewValueContinuous(Channel.Ch2))
            {
                Channel2Continuous = deltaMeasSettings.GetValueContinuous(Channel.Ch2);
            }
        }

        private void SendContinuous(Channel channel, bool continuous)
        {
            // The channel goes into the descriptor so the receiver knows which channel's setting
            // to change.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.Continuous, continuous, channel)));
        }
    }
}
