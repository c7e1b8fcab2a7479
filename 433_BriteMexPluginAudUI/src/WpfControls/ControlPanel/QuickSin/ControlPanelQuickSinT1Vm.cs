using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin
{
    /// <summary>
    /// View model of the T1 QuickSIN panel, the QuickSIN counterpart of ControlPanelSpeechT1Vm (and
    /// the sections of the WinForms ControlPanelQuickSINAstera in 155): the transducer of each
    /// channel (air or sound field, no bone: QuickSIN's transducer group has none), the QuickSIN
    /// test options and the monitor levels; every command of its sections is relayed through
    /// RaiseCommand.
    /// </summary>
    public class ControlPanelQuickSinT1Vm : ConnectionStateViewModel
    {
        public ControlPanelQuickSinT1Vm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            TransducerChannel1ViewModel = new TransducerTypeSettingsControlVm(Channel.Ch1, false);
            TransducerChannel1ViewModel.Command += ExecuteCommand;

            TransducerChannel2ViewModel = new TransducerTypeSettingsControlVm(Channel.Ch2, false);
            TransducerChannel2ViewModel.Command += ExecuteCommand;

            QuickSinTestOptionsViewModel = new QuickSinTestOptionsVm();
            QuickSinTestOptionsViewModel.Command += ExecuteCommand;

            // The sentences and the babble come from the material's wave files, not from the
            // speech inputs A and B.
            MonitorLevelViewModel = new MonitorLevelVm(TM.QuickSIN, false);
            MonitorLevelViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(TransducerChannel1ViewModel);
            AddUpdateControlViewModel(TransducerChannel2ViewModel);
            AddUpdateControlViewModel(QuickSinTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
        }

        public TransducerTypeSettingsControlVm TransducerChannel1ViewModel { get; set; }

        public TransducerTypeSettingsControlVm TransducerChannel2ViewModel { get; set; }

        public QuickSinTestOptionsVm QuickSinTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            TransducerChannel1ViewModel.SetConfiguration(value);
            TransducerChannel2ViewModel.SetConfiguration(value);
            QuickSinTestOptionsViewModel.SetConfiguration(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
