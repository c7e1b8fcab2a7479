using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy
{
    /// <summary>
    /// The Bekesy control panel of the T1 audiometers (Astera, Alligator, T1 Demo) that 432's
    /// BekesyModalityUI creates: channel settings with the play buttons, test options and monitor
    /// levels, bound to a ControlPanelBekesyAsteraVm whose commands the panel raises as its own;
    /// the Bekesy process passes each test state on (Update).
    /// </summary>
    public partial class ControlPanelBekesyAstera
    {
        private readonly ControlPanelBekesyAsteraVm _viewModel;

        public ControlPanelBekesyAstera()
        {
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelBekesyAsteraVm(this);
            _viewModel.Command += ExecuteCommand;
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
        }

        public void Update(BekesyTestState state)
        {
            _viewModel.BekesyChannelSettingsViewModel.UpdateState(state);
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
