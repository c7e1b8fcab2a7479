using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.MLD
{
    /// <summary>
    /// The MLD control panel of the T1 audiometers (Astera, Alligator, T1 Demo) that 432's
    /// MLDModalityUI creates, written like ControlPanelQuickSinT1 on a ControlPanelMLDAlligatorVm
    /// whose commands the panel raises as its own.
    /// </summary>
    public partial class ControlPanelMLDAlligator
    {
        private readonly ControlPanelMLDAlligatorVm _viewModel;

        public ControlPanelMLDAlligator()
        {
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelMLDAlligatorVm(this);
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
