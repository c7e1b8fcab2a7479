using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin
{
    /// <summary>
    /// View model of the T2 QuickSIN panel, the QuickSIN counterpart of ControlPanelSpeechT2Vm: as
    /// the WinForms ControlPanelQuickSINSparc (155) it has no channel settings, only the QuickSIN
    /// test options and the monitor levels; every command of its sections is relayed through
    /// RaiseCommand.
    /// </summary>
    public class ControlPanelQuickSinT2Vm : ConnectionStateViewModel
    {
        public ControlPanelQuickSinT2Vm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            QuickSinTestOptionsViewModel = new QuickSinTestOptionsVm();
            QuickSinTestOptionsViewModel.Command += ExecuteCommand;

            // The sentences and the babble come from the material's wave files, not from the
            // speech inputs A and B.
            MonitorLevelViewModel = new MonitorLevelVm(TM.QuickSIN, false);
            MonitorLevelViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(QuickSinTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
        }

        public QuickSinTestOptionsVm QuickSinTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            QuickSinTestOptionsViewModel.SetConfiguration(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
