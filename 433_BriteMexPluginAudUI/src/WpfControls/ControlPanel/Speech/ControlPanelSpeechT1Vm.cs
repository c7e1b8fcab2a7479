using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// View model for the T1 speech panel, the speech counterpart of ControlPanelToneT1Vm: the
    /// stimulus channel settings and the transducer of each channel, the speech test options and the
    /// monitor levels; every command of its sections is relayed through RaiseCommand.
    /// </summary>
    public class ControlPanelSpeechT1Vm : ConnectionStateViewModel
    {
        public ControlPanelSpeechT1Vm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            SpeechStimChannelSettingsViewModel = new SpeechStimChannelSettingsVm();
            SpeechStimChannelSettingsViewModel.Command += ExecuteCommand;

            TransducerChannel1ViewModel = new TransducerTypeSettingsControlVm(Channel.Ch1);
            TransducerChannel1ViewModel.Command += ExecuteCommand;

            TransducerChannel2ViewModel = new TransducerTypeSettingsControlVm(Channel.Ch2);
            TransducerChannel2ViewModel.Command += ExecuteCommand;

            SpeechTestOptionsViewModel = new SpeechTestOptionsT1Vm();
            SpeechTestOptionsViewModel.Command += ExecuteCommand;

            // Speech sources A and B are the speech inputs, so the monitor levels offer them.
            MonitorLevelViewModel = new MonitorLevelVm(TM.Speech, true);
            MonitorLevelViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(SpeechStimChannelSettingsViewModel);
            AddUpdateControlViewModel(TransducerChannel1ViewModel);
            AddUpdateControlViewModel(TransducerChannel2ViewModel);
            AddUpdateControlViewModel(SpeechTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
        }

        public SpeechStimChannelSettingsVm SpeechStimChannelSettingsViewModel { get; set; }

        public TransducerTypeSettingsControlVm TransducerChannel1ViewModel { get; set; }

        public TransducerTypeSettingsControlVm TransducerChannel2ViewModel { get; set; }

        public SpeechTestOptionsT1Vm SpeechTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            SpeechStimChannelSettingsViewModel.SetConfiguration(value);
            TransducerChannel1ViewModel.SetConfiguration(value);
            TransducerChannel2ViewModel.SetConfiguration(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
