using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.MLD
{
    /// <summary>
    /// View model of the T1 MLD panel: the transducer (no bone, special test), the MLD test options
    /// (step sizes, presentation mode, pulsed) and the monitor levels (tone test: no speech
    /// inputs); every command of its sections is relayed through RaiseCommand.
    /// </summary>
    public class ControlPanelMLDAlligatorVm : ConnectionStateViewModel
    {
        public ControlPanelMLDAlligatorVm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            TransducerSettingsViewModel = new TransducerSettingsVm(false, true);
            TransducerSettingsViewModel.Command += ExecuteCommand;

            MLDTestOptionsViewModel = new MLDTestOptionsVm();
            MLDTestOptionsViewModel.Command += ExecuteCommand;

            MonitorLevelViewModel = new MonitorLevelVm(TM.MLD, false);
            MonitorLevelViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(TransducerSettingsViewModel);
            AddUpdateControlViewModel(MLDTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
        }

        public TransducerSettingsVm TransducerSettingsViewModel { get; set; }

        public MLDTestOptionsVm MLDTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            TransducerSettingsViewModel.UpdateControl(value);
            MLDTestOptionsViewModel.SetConfiguration(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
