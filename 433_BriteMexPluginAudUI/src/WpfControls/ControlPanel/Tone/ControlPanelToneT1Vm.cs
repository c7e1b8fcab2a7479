/*
 * View model for the first tone panel. It creates the test-options, monitor-level and
 * channel-settings child view models, re-raises each child's Command event through RaiseCommand,
 * and registers each child through AddUpdateControlViewModel.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public class ControlPanelToneT1Vm : ConnectionStateViewModel
    {
        /// <summary>
        /// The panel passes itself as eventRaiser, and the base class receives it.
        /// </summary>
        public ControlPanelToneT1Vm(IEventRaiser eventRaiser) : base(eventRaiser)
        {
            ToneTestOptionsViewModel = new ToneTestOptionsVm();
            ToneTestOptionsViewModel.Command += ExecuteCommand;

            MonitorLevelViewModel = new MonitorLevelVm(TM.Tone, false);
            MonitorLevelViewModel.Command += ExecuteCommand;

            ToneChannelSettingsViewModel = new ToneChannelSettingsVm();
            ToneChannelSettingsViewModel.Command += ExecuteCommand;
            
            AddUpdateControlViewModel(ToneTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
            AddUpdateControlViewModel(ToneChannelSettingsViewModel);
        }

        public ToneTestOptionsVm ToneTestOptionsViewModel { get; set; }

        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        public ToneChannelSettingsVm ToneChannelSettingsViewModel { get; set; }

        internal void SetConfiguration(IConfiguration value)
        {
            // Only the monitor-level child receives the configuration.
            MonitorLevelViewModel.SetConfiguration(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
