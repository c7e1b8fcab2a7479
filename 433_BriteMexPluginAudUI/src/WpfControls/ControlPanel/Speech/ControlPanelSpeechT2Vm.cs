using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// View model for the T2 speech panel, the speech counterpart of ControlPanelToneT2Vm: the T2
    /// speech test options (signals, step size, transducers, test input) and the monitor levels.
    /// </summary>
    public class ControlPanelSpeechT2Vm : ConnectionStateViewModel
    {
        public ControlPanelSpeechT2Vm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            SpeechTestOptionsViewModel = new SpeechTestOptionsT2Vm();
            SpeechTestOptionsViewModel.Command += ExecuteCommand;

            MonitorLevelViewModel = new MonitorLevelVm(TM.Speech, true);
            MonitorLevelViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(SpeechTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
        }

        public SpeechTestOptionsT2Vm SpeechTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            SpeechTestOptionsViewModel.SetConfiguration(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
