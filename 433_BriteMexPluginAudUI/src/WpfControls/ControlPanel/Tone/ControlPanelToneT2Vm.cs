/*
 * View model for the second tone control panel. It builds test-options, monitor-level and
 * quick-select child models and funnels every command they raise into its own Command event
 * through RaiseCommand. All three are registered so that control updates reach them.
 */
using Suite = BriteMex; // the old root name of these namespaces
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone {
    public class ControlPanelToneT2Vm : ConnectionStateViewModel {

        /// <summary>
        /// The event raiser goes to the connection-state base class; this class keeps no reference
        /// of its own.
        /// </summary>
        public ControlPanelToneT2Vm(IEventRaiser eventRaiser) : base(eventRaiser) {
            this.ToneTestOptionsViewModel = new ToneTestOptionsT2Vm();
            this.ToneTestOptionsViewModel.Command += new System.EventHandler<Suite.Plugin.EventArgs<CPCommandDescriptor>>(this.ExecuteCommand);
            this.MonitorLevelViewModel = new MonitorLevelVm(TM.Left, false);
            this.MonitorLevelViewModel.Command += new System.EventHandler<Suite.Plugin.EventArgs<CPCommandDescriptor>>(this.ExecuteCommand);
            this.ToneQuickSelectViewModel = new ToneQuickSelectVm();
            this.ToneQuickSelectViewModel.Command += new System.EventHandler<Suite.Plugin.EventArgs<CPCommandDescriptor>>(this.ExecuteCommand);
            AddUpdateControlViewModel(ToneTestOptionsViewModel);
            AddUpdateControlViewModel(MonitorLevelViewModel);
            AddUpdateControlViewModel(ToneQuickSelectViewModel);
        }

        /// <summary>
        /// Only the monitor-level and quick-select models take the configuration; the test-options
        /// model is not given it here.
        /// </summary>
        internal void SetConfiguration(IConfiguration value) {
            this.MonitorLevelViewModel.SetConfiguration(value);
            this.ToneQuickSelectViewModel.SetConfiguration(value);
        }

        public ToneTestOptionsT2Vm ToneTestOptionsViewModel { get; set; }
        public MonitorLevelVm MonitorLevelViewModel { get; set; }
        public ToneQuickSelectVm ToneQuickSelectViewModel { get; set; }

        private void ExecuteCommand(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> e) {
            this.RaiseCommand(e);
        }
    }
}
