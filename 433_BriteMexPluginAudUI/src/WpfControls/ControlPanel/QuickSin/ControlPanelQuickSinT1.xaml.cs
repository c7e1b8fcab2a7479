using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin
{
    /// <summary>
    /// The T1 QuickSIN control panel (Astera, Alligator, T1 Demo), the QuickSIN counterpart of
    /// ControlPanelSpeechT1: its sections are bound to a ControlPanelQuickSinT1Vm, whose commands the panel
    /// raises as its own. QuickSINModalityUI creates it.
    /// </summary>
    public partial class ControlPanelQuickSinT1
    {
        private readonly ControlPanelQuickSinT1Vm _viewModel;

        public ControlPanelQuickSinT1()
        {
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelQuickSinT1Vm(this);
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
