/*
 * Code-behind for a tone control panel with three expanders (channel settings, test options,
 * monitor level) that opens or closes them to fit the panel's height. The constructor works out
 * the height all three need when open and creates a view model bound to this control. Commands
 * from the view model are passed to the base OnCommand. Once connected, the layout and Expanded
 * handlers use that height to decide which expanders stay open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public partial class ControlPanelToneT1
    {
        #region Dependency Properties
        public static readonly DependencyProperty ChannelSettingsMinimumHeightProperty =  // Height required by Channel Settings so that it isn't pushed out.
            DependencyProperty.Register("ChannelSettingsMinimumHeight", typeof(double), typeof(ControlPanelToneT1), new PropertyMetadata(335.0));

        public static readonly DependencyProperty TestOptionsMinimumHeightProperty =  // Height required by Test Options so that it isn't pushed out.
            DependencyProperty.Register("TestOptionsMinimumHeight", typeof(double), typeof(ControlPanelToneT1), new PropertyMetadata(116.0));

        public static readonly DependencyProperty MonitorLevelMinimumHeightProperty =  // Height required by Monitor Level so that it isn't pushed out.
            DependencyProperty.Register("MonitorLevelMinimumHeight", typeof(double), typeof(ControlPanelToneT1), new PropertyMetadata(155.0));

        public double ChannelSettingsMinimumHeight
        {
            get => (double)GetValue(ChannelSettingsMinimumHeightProperty);
            set => SetValue(ChannelSettingsMinimumHeightProperty, value);
        }

        public double TestOptionsMinimumHeight
        {
            get => (double)GetValue(TestOptionsMinimumHeightProperty);
            set => SetValue(TestOptionsMinimumHeightProperty, value);
        }

        public double MonitorLevelMinimumHeight
        {
            get => (double)GetValue(MonitorLevelMinimumHeightProperty);
            set => SetValue(MonitorLevelMinimumHeightProperty, value);
        }
        #endregion
        private readonly ControlPanelToneT1Vm _viewModel;
        private readonly Thickness _margin;
        /// <summary>
        /// Height needed with all three expanders open. It is fixed at construction from the
        /// minimum-height values in effect after InitializeComponent, so later changes to them are
        /// ignored.
        /// </summary>
        private readonly double _totalHeight;
        /// <summary>
        /// Stays true until the first layout pass that happens while connected, so the one-time
        /// opening of Monitor Level waits for a connection.
        /// </summary>
        private bool _startUp = true;

        public ControlPanelToneT1()
        {
            InitializeComponent();
            // Must come before _totalHeight, because CalculateExpanderHeight reads _margin. The
            // resources must hold standardMargin as a Thickness or this unboxing cast throws.
            _margin = (Thickness) Resources["standardMargin"];
            _totalHeight = CalculateExpanderHeight(ChannelSettingsMinimumHeight)
                         + CalculateExpanderHeight(TestOptionsMinimumHeight)
                         + CalculateExpanderHeight(MonitorLevelMinimumHeight);

            DataContext = _viewModel = new ControlPanelToneT1Vm(this);
            _viewModel.Command += ExecuteCommand;
            TestOptions.Expanded += TestOptions_Expanded;
            MonitorLevel.Expanded += TestOptions_Expanded;
            LayoutUpdated += ControlPanelToneT1_LayoutUpdated;
        }
        
        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            _viewModel.TheConnectionState = newConnectionState;
            // Runs any pending layout now, so the LayoutUpdated handler can respond to the new
            // state.
            UpdateLayout();
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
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

        private double CalculateExpanderHeight(double contentHeight)
        {
            const double height = 36; // Height of Expander Header
            // Counts the content and the 36-unit header, each plus the standard top margin and
            // this control's own bottom margin. For example, a top of 5, a bottom of 0 and content
            // of 335 give 335 + 5 + 0 + 36 + 5 + 0 = 381.
            return contentHeight + _margin.Top + Margin.Bottom + (height + _margin.Top + Margin.Bottom);
        }

        private void ControlPanelToneT1_LayoutUpdated(object sender, System.EventArgs e)
        {
            if (_viewModel.TheConnectionState == ConnectionState.Connected)
            {
                if (_startUp)
                {
                    // On the first connected pass, Monitor Level opens only if the panel is tall
                    // enough for all three expanders.
                    if (ActualHeight >= _totalHeight)
                    {
                        MonitorLevel.IsExpanded = true;
                    }
                }
                else
                {
                    // On later passes, Monitor Level closes when space is short and the other two
                    // expanders are open.
                    if (ActualHeight < _totalHeight
                        && TestOptions.IsExpanded
                        && ToneChannelSettings.IsExpanded)
                    {
                        MonitorLevel.IsExpanded = false;
                    }
                }

                _startUp = false;
            }
        }

        private void TestOptions_Expanded(object sender, RoutedEventArgs e)
        {
            if (sender is Expander)
            {
                // When space is short and channel settings are open, the expander just opened
                // closes the other one, so only one of the two stays open.
                if (ActualHeight < _totalHeight
                    && ToneChannelSettings.IsExpanded)
                {
                    if ((sender as Expander).Name == TestOptions.Name && (sender as Expander).IsExpanded)
                    {
                        MonitorLevel.IsExpanded = false;
                    }

                    else if ((sender as Expander).Name == MonitorLevel.Name && (sender as Expander).IsExpanded)
                    {
                        TestOptions.IsExpanded = false;
                    }

                    UpdateLayout();
                }
            }
        }
    }
}
