/*
 * Code-behind for the manual-entry tone panel. It creates its view model with itself as the event
 * raiser, makes that model the data context, and forwards configuration, measurement settings and
 * audiogram updates to it. Commands the view model raises come back through ExecuteCommand and
 * leave through the base class OnCommand.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone {
    public partial class ControlPanelToneManualEntry {
        private ControlPanelToneManualEntryVm _viewModel;
        
        public ControlPanelToneManualEntry() {
            InitializeComponent();

            // The control itself is the IEventRaiser, so test-option and UI commands reach it
            // directly. Quick-select commands arrive through the Command event subscribed on the
            // next line.
            this.DataContext = this._viewModel = new ControlPanelToneManualEntryVm(this);
            this._viewModel.Command += new EventHandler<Suite.Plugin.EventArgs<CPCommandDescriptor>>(this.ExecuteCommand);
        }

        public void SetConfiguration(Suite.Plugin.Aud.Data.Configuration.IConfiguration config) {
            this._viewModel.SetConfiguration(config);
        }

        /// <summary>
        /// A connection change only triggers a layout pass; the new state is not handed to the view
        /// model.
        /// </summary>
        protected override void UpdateConnectionState(ConnectionState newConnectionState) {
            UpdateLayout();
        }

        public override void UpdateViews(Logic.IAudioMeasurement audiogram) {
            this._viewModel.UpdateViews(audiogram);
        }

        public override string DeviceName {
            get {
                return "Manual";
            }
        }

        public override void UpdateControl(Plugin.Aud.IMeasurementSettings measSettings, Plugin.Aud.IDeltaMeasurementSettings deltaMeasSettings) {
            _viewModel.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateControl(IConfiguration config) {
            _viewModel.UpdateControl(config);
        }

        private void ExecuteCommand(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> e) {
            this.OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel);
        }
    }
}
