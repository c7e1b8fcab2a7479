using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy
{
    /// <summary>
    /// View model of the T1 Bekesy panel: the Bekesy channel settings (transducer, routing,
    /// continuous, play one/many, -20 dB), the Bekesy test options and the monitor levels (tone
    /// test: no speech inputs); every command of its sections is relayed through RaiseCommand.
    /// </summary>
    public class ControlPanelBekesyAsteraVm : ConnectionStateViewModel
    {
        public ControlPanelBekesyAsteraVm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            BekesyChannelSettingsViewModel = new BekesyChannelSettingsVm(eventRaiser);
            BekesyChannelSettingsViewModel.Command += ExecuteCommand;

            BekesyTestOptionsViewModel = new BekesyTestOptionsVm();
            BekesyTestOptionsViewModel.Command += ExecuteCommand;

            MonitorLevelViewModel = new MonitorLevelVm(TM.Bekesy, false);
            MonitorLevelViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(BekesyChannelSettingsViewModel);
            AddUpdateControlViewModel(BekesyTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
        }

        public BekesyChannelSettingsVm BekesyChannelSettingsViewModel { get; set; }

        public BekesyTestOptionsVm BekesyTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            BekesyChannelSettingsViewModel.SetConfiguration(value);
            BekesyTestOptionsViewModel.SetConfiguration(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
