/*
 * Code-behind for a loudness-scaling control panel with three expanders, which keeps them from all
 * staying open when the panel is too short. It creates its view model with itself as the event
 * raiser, forwards configuration and settings to it, and passes the model's commands on through
 * OnCommand. A total height for all three expanders is fixed once in the constructor from the
 * minimum-height properties. The LayoutUpdated handler compares ActualHeight with that total only
 * while the view model reports Offline, and the Expanded handler compares it in any state.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling;

namespace BriteMex.Plugin.Aud.UI.WpfControls.LoudnessScaling {
    public partial class LoudnessScalingControlPanelT2 {
        /// <summary>
        /// Minimum content heights for the three expanders, defaulting to 335, 116 and 155
        /// device-independent units.
        /// </summary>
        public static readonly DependencyProperty ChannelSettingsMinimumHeightProperty = DependencyProperty.Register(nameof(ChannelSettingsMinimumHeight), typeof(double), typeof(LoudnessScalingControlPanelT2), new PropertyMetadata(335.0));
        public static readonly DependencyProperty TestOptionsMinimumHeightProperty = DependencyProperty.Register("TestOptionsMinimumHeight", typeof(double), typeof(LoudnessScalingControlPanelT2), new PropertyMetadata(116.0));
        public static readonly DependencyProperty MonitorLevelMinimumHeightProperty = DependencyProperty.Register("MonitorLevelMinimumHeight", typeof(double), typeof(LoudnessScalingControlPanelT2), new PropertyMetadata(155.0));

        private readonly LoudnessScalingControlPanelT2Vm _viewModel;
        private readonly Thickness _margin;
        private double _totalHeight;

        public LoudnessScalingControlPanelT2() {
            InitializeComponent();
            DataContext = _viewModel = new LoudnessScalingControlPanelT2Vm(this);

            // Computed once, after InitializeComponent, so later changes to the minimum-height
            // properties do not move the threshold. With every margin zero it is
            // (335+36)+(116+36)+(155+36) = 714.
            _totalHeight = CalculateExpanderHeight(this.ChannelSettingsMinimumHeight) + CalculateExpanderHeight(TestOptionsMinimumHeight) + CalculateExpanderHeight(MonitorLevelMinimumHeight);
            TestOptions.Expanded += TestOptions_Expanded;
            // Both expanders share one handler, which tells them apart by name.
            MonitorLevel.Expanded += TestOptions_Expanded;
            ((UIElement) this).LayoutUpdated += ControlPanelToneT1_LayoutUpdated;
            _viewModel.Command += new EventHandler<Suite.Plugin.EventArgs<CPCommandDescriptor>>(this.ExecuteCommand);
        }

        private double CalculateExpanderHeight(double contentHeight) {
            double headerFooterHeight = 36 + this._margin.Top + base.Margin.Bottom;//Magic numer that describe the difference in height between the expander in AR (Avaialble Rectangle) and in the VS design section.
            // Top and bottom margins are counted twice, once in the header and footer share and
            // once around the content; with zero margins, 116 becomes 152.
            return contentHeight + this._margin.Top + base.Margin.Bottom + headerFooterHeight;
        }

        public override string DeviceName {
            get {
                return "Aurical";
            }
        }
        public double ChannelSettingsMinimumHeight
        {
            get
            {
                return (double)GetValue(ChannelSettingsMinimumHeightProperty);
            }
            set
            {
                SetValue(ChannelSettingsMinimumHeightProperty, value);
            }
        }

        public double TestOptionsMinimumHeight {
            get {
                return (double) this.GetValue(TestOptionsMinimumHeightProperty);
            }
            set {
                this.SetValue(TestOptionsMinimumHeightProperty, value);
            }
        }
        public double MonitorLevelMinimumHeight {
            get {
                return (double) this.GetValue(MonitorLevelMinimumHeightProperty);
            }
            set {
                this.SetValue(MonitorLevelMinimumHeightProperty, value);
            }
        }

        private bool _startUp = true;
        protected override void UpdateConnectionState(ConnectionState newConnectionState) {
            // The state is stored first because the LayoutUpdated handler reads it once
            // UpdateLayout forces a layout pass.
            _viewModel.TheConnectionState = newConnectionState;
            UpdateLayout(); 
        }
        public void SetConfiguration(IConfiguration config) {
            _viewModel.SetConfiguration(config);
        }


        public override void UpdateControl(Plugin.Aud.IMeasurementSettings measSettings, Plugin.Aud.IDeltaMeasurementSettings deltaMeasSettings) {
            _viewModel.UpdateControl(measSettings, deltaMeasSettings); 
        }
        public override void UpdateControl(IConfiguration config) {
            _viewModel.UpdateControl(config);
        }

        private void ExecuteCommand(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> e) {
            OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel);
        }

        private void ControlPanelToneT1_LayoutUpdated(object sender, EventArgs e) {

            // Any state other than Offline leaves the expanders as they are.
            if (_viewModel.TheConnectionState != Aud.ConnectionState.Offline)
            {
                return;
            }
            //It is a bit wird to handle the layout this way, but it is what the later releases of .net forsed upon us. We failed to fins a better solution.
            if (_startUp)
            {
                // On the first offline pass, the monitor-level expander opens only if all three
                // expanders fit. Later passes only close it, and only when the panel is short and
                // the other two are both open.
                if (ActualHeight >= _totalHeight)
                {
                    MonitorLevel.IsExpanded = true;
                }
            }
            else if (ActualHeight < _totalHeight && TestOptions.IsExpanded && ChannelSettings.IsExpanded)
            {
                MonitorLevel.IsExpanded = false;
            }
            // Cleared after the first offline pass, so the opening rule above runs at most once.
            _startUp = false;
        }

        private void TestOptions_Expanded(object sender, RoutedEventArgs e) {
            Expander expander;
            // Nothing happens when the sender is not an Expander, when all three expanders fit, or
            // when the channel settings are collapsed.
            if ((expander = sender as Expander) == null || ActualHeight >= _totalHeight || !ChannelSettings.IsExpanded) {
                return;
            }

            // Opening one of the two lower expanders closes the other, so while channel settings
            // are open at most two of the three stay expanded.
            if (expander.Name == TestOptions.Name && expander.IsExpanded) {
                MonitorLevel.IsExpanded = false;
            }
            else if (expander.Name == MonitorLevel.Name && expander.IsExpanded) {
                TestOptions.IsExpanded = false;
            }
            UpdateLayout();
        }
    }
}
