/*
 * Code-behind of the XAML speech panel for T1. It creates a ControlPanelSpeechT1Vm with the panel
 * itself as the event raiser. Settings, configuration and connection-state updates pass straight
 * through to that view model. Each command the view model raises is unpacked into OnCommand.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// The T1 speech control panel, the speech counterpart of ControlPanelToneT1: its sections are
    /// bound to a ControlPanelSpeechT1Vm, whose commands the panel raises as its own.
    /// </summary>
    public partial class ControlPanelSpeechT1
    {
        private readonly ControlPanelSpeechT1Vm _viewModel;

        public ControlPanelSpeechT1()
        {
            // InitializeComponent builds the XAML-declared sections first. The DataContext set
            // afterwards then reaches them through WPF property inheritance.
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelSpeechT1Vm(this);
            _viewModel.Command += ExecuteCommand;
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
        }

        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            _viewModel.TheConnectionState = newConnectionState;
            // Forces an immediate layout pass so the sections reflect the new connection state at
            // once.
            UpdateLayout();
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            _viewModel.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateControl(IConfiguration config)
        {
            _viewModel.UpdateControl(config);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel);
        }
    }
}
