/*
 * Builds the special-test control panel that the DLI, SISI, ABLB and tinnitus panel classes share.
 * Each of those classes passes its own TM to the protected constructor. The panel creates a
 * SpecialTestControlPanelVm and shows its three child view models in expanders: transducer
 * settings, step size, and monitor levels, which start collapsed. Commands raised by the child
 * view models are forwarded to the panel view model, which forwards them in turn to OnCommand.
 * Settings, configuration and connection state flow the other way, from the panel into the view
 * model.
 */
using System.Windows.Controls;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.SpecialTest
{
    /// <summary>
    /// The control panel of the SISI, DLI, ABLB and tinnitus tests on the T1/T2 audiometers as 432's
    /// modality UIs create them (DLIControlPanelT1, ControlPanelSISIAstera, ControlPanelSisiSparc,
    /// ControlPanelAblbAstera, ControlPanelTinnitusAstera), laid out as the MLD and Bekesy panels: the transducer (no bone,
    /// special test), the special-test step size and the monitor levels; their commands are raised
    /// as the panel's own.
    /// </summary>
    public class SpecialTestControlPanel : ControlPanelWpf
    {
        private readonly SpecialTestControlPanelVm _viewModel;

        /// <summary>
        /// Protected, so the panel is only created through one of the derived classes below, each
        /// of which fixes the TM.
        /// </summary>
        protected SpecialTestControlPanel(TM tm)
        {
            DataContext = _viewModel = new SpecialTestControlPanelVm(this, tm);
            // Unpacks each command descriptor into OnCommand's separate command id, argument and
            // channel.
            _viewModel.Command += (sender, e) => OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel);
            Content = new NoNavigationScrollViewer
            {
                Content = new StackPanel
                {
                    Children =
                    {
                        new Expander { IsExpanded = true, Content = new TransducerSettingsControl { DataContext = _viewModel.TransducerSettingsViewModel } },
                        new Expander { IsExpanded = true, Content = _viewModel.StepSizeViewModel },
                        new Expander { Content = _viewModel.MonitorLevelViewModel }
                    }
                }
            };
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
        }

        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            _viewModel.TheConnectionState = newConnectionState;
            // Forces a layout pass right away, so anything whose size or visibility depends on the
            // new connection state is arranged at once.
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
    }

    public class SpecialTestControlPanelVm : ConnectionStateViewModel
    {
        public SpecialTestControlPanelVm(IEventRaiser eventRaiser, TM tm) : base(eventRaiser)
        {
            TransducerSettingsViewModel = new TransducerSettingsVm(false, true);
            StepSizeViewModel = new SpecialTestStepSizeVm();
            MonitorLevelViewModel = new MonitorLevelVm(tm, false);
            // Each child's commands are raised again as this view model's own commands. Each child
            // is also registered with AddUpdateControlViewModel.
            foreach (var viewModel in new UpdateControlViewModelBase[] { TransducerSettingsViewModel, StepSizeViewModel, MonitorLevelViewModel })
            {
                viewModel.Command += (sender, e) => RaiseCommand(e);
                AddUpdateControlViewModel(viewModel);
            }
        }

        public TransducerSettingsVm TransducerSettingsViewModel { get; private set; }

        public SpecialTestStepSizeVm StepSizeViewModel { get; private set; }

        public MonitorLevelVm MonitorLevelViewModel { get; private set; }

        /// <summary>
        /// Calls the inherited configuration update first, then passes the same configuration to
        /// the monitor-level view model through its own SetConfiguration.
        /// </summary>
        internal void SetConfiguration(IConfiguration value)
        {
            UpdateControl(value);
            MonitorLevelViewModel.SetConfiguration(value);
        }
    }
}

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.DLI
{
    public class DLIControlPanelT1 : SpecialTest.SpecialTestControlPanel
    {
        public DLIControlPanelT1() : base(TM.DLI) { }
    }
}

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.SISI
{
    public class ControlPanelSISIAstera : SpecialTest.SpecialTestControlPanel
    {
        public ControlPanelSISIAstera() : base(TM.SISI) { }
    }

    public class ControlPanelSisiSparc : SpecialTest.SpecialTestControlPanel
    {
        public ControlPanelSisiSparc() : base(TM.SISI) { }

        /// <summary>
        /// This is the only derived panel that overrides DeviceName, with a fixed string.
        /// </summary>
        public override string DeviceName { get { return "AURICAL Aud"; } }
    }
}

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Ablb
{
    public class ControlPanelAblbAstera : SpecialTest.SpecialTestControlPanel
    {
        public ControlPanelAblbAstera() : base(TM.ABLB) { }
    }
}

namespace BriteMex.Plugin.Aud.UI
{
    public class ControlPanelTinnitusAstera : WpfControls.ControlPanel.SpecialTest.SpecialTestControlPanel
    {
        public ControlPanelTinnitusAstera() : base(TM.Tinnitus) { }

        /// <summary>Switches the stimulus on (432's stimulus on/off command).</summary>
        public void Play()
        {
            // The (VirtualChannel?) cast gives the null channel a type, so the call binds to the
            // OnCommand overload that takes a VirtualChannel?.
            OnCommand(CPCommandID.StimulusOnOff, MeasurementSettingsChange.StimulusOnCh1, (VirtualChannel?)null);
        }

        /// <summary>
        /// Mirrors Play with the channel 1 off value and the same null channel.
        /// </summary>
        public void Stop()
        {
            OnCommand(CPCommandID.StimulusOnOff, MeasurementSettingsChange.StimulusOffCh1, (VirtualChannel?)null);
        }
    }
}
