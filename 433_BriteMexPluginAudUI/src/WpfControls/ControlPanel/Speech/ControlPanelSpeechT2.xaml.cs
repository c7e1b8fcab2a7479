using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// The T2 speech control panel, the speech counterpart of ControlPanelToneT2: its sections are
    /// bound to a ControlPanelSpeechT2Vm, whose commands the panel raises as its own.
    /// </summary>
    public partial class ControlPanelSpeechT2
    {
        private readonly ControlPanelSpeechT2Vm _viewModel;

        public ControlPanelSpeechT2()
        {
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelSpeechT2Vm(this);
            _viewModel.Command += ExecuteCommand;
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
        }

        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            _viewModel.TheConnectionState = newConnectionState;
            UpdateLayout();
        }

        /// <summary>The T2 panel drives the same device family as the T2 tone panel.</summary>
        public override string DeviceName => "AURICAL Aud";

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
