using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin
{
    /// <summary>
    /// The T2 QuickSIN control panel (the AURICAL family), the QuickSIN counterpart of
    /// ControlPanelSpeechT2: its sections are bound to a ControlPanelQuickSinT2Vm, whose commands the panel
    /// raises as its own. QuickSINModalityUI creates it.
    /// </summary>
    public partial class ControlPanelQuickSinT2
    {
        private readonly ControlPanelQuickSinT2Vm _viewModel;

        public ControlPanelQuickSinT2()
        {
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelQuickSinT2Vm(this);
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

        /// <summary>The T2 panel drives the same device family as the T2 speech panel.</summary>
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
