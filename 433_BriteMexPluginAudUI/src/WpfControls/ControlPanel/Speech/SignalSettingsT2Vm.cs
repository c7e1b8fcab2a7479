using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// View model of the signal of each channel in the T2 speech test options: a click sends a
    /// signal command for its channel (channel 1 is the left ear, channel 2 the right, as in the
    /// tone stimulus settings); the shown signals follow only the settings that come back.
    /// </summary>
    public class SignalSettingsT2Vm : UpdateControlViewModelBase
    {
        public SignalSettingsT2Vm()
        {
            Channel1SignalClickedCommand = new DelegateCommand<Signal>(signal => SendSignal(Channel.Left, signal));
            Channel2SignalClickedCommand = new DelegateCommand<Signal>(signal => SendSignal(Channel.Right, signal));
        }

        public Signal SelectedSignalChannel1
        {
            get { return GetValue<Signal>("SelectedSignalChannel1"); }
            set { SetValue<Signal>("SelectedSignalChannel1", value); }
        }

        public Signal SelectedSignalChannel2
        {
            get { return GetValue<Signal>("SelectedSignalChannel2"); }
            set { SetValue<Signal>("SelectedSignalChannel2", value); }
        }

        public System.Windows.Input.ICommand Channel1SignalClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("Channel1SignalClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("Channel1SignalClickedCommand", value); }
        }

        public System.Windows.Input.ICommand Channel2SignalClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("Channel2SignalClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("Channel2SignalClickedCommand", value); }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Left))
            {
                SelectedSignalChannel1 = MeasurementSettingsHelper.GetValueSignal(measSettings, Channel.Left);
            }
            if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Right))
            {
                SelectedSignalChannel2 = MeasurementSettingsHelper.GetValueSignal(measSettings, Channel.Right);
            }
        }

        private void SendSignal(Channel channel, Signal signal)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SignalChange, signal, channel)));
        }
    }
}
