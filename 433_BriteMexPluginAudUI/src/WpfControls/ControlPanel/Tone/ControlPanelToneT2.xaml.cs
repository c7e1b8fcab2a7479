/*
 * Code-behind for the second tone panel. It works like the first, but its expanders are quick
 * select, test options and monitor level. The fit check is done by an ExpanderHeightCalculator
 * that is built once in the constructor. Once connected, the layout handler opens Monitor Level at
 * startup if everything fits and later closes it when space runs short. The Expanded handler keeps
 * Test Options and Monitor Level from both being open when space is short. Commands, connection
 * state and settings are passed between the view model and the base class as in the first panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public partial class ControlPanelToneT2
    {
        #region Dependency Properties
        public static readonly DependencyProperty QuickSelectMinimumHeightMinimumHeightProperty =  // Height required by expanded Quick Select so that it isn't pushed out.
            DependencyProperty.Register("QuickSelectMinimumHeightMinimumHeight", typeof(double), typeof(ControlPanelToneT2), new PropertyMetadata(310.0));

        public static readonly DependencyProperty TestOptionsMinimumHeightProperty =  // Height required by expanded Test Options so that it isn't pushed out.
            DependencyProperty.Register("TestOptionsMinimumHeight", typeof(double), typeof(ControlPanelToneT2), new PropertyMetadata(160.0));

        public static readonly DependencyProperty MonitorLevelMinimumHeightProperty =  // Height required by expanded Monitor Level so that it isn't pushed out.
            DependencyProperty.Register("MonitorLevelMinimumHeight", typeof(double), typeof(ControlPanelToneT2), new PropertyMetadata(155.0));

        public double QuickSelectMinimumHeight
        {
            get => (double)GetValue(QuickSelectMinimumHeightMinimumHeightProperty);
            set => SetValue(QuickSelectMinimumHeightMinimumHeightProperty, value);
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
        private readonly ControlPanelToneT2Vm _viewModel;
        /// <summary>
        /// Built once from the standard top margin and the three minimum heights in effect after
        /// InitializeComponent. It answers whether this control has room for every expander.
        /// </summary>
        private readonly ExpanderHeightCalculator _expanderHeightCalculator;
        /// <summary>
        /// Clears on the first layout pass while connected, so Monitor Level is opened at most
        /// once.
        /// </summary>
        private bool _startUp = true;

        public ControlPanelToneT2()
        {
            InitializeComponent();
            var margin = (Thickness)Resources["standardMargin"];
            _expanderHeightCalculator = new ExpanderHeightCalculator(margin.Top, QuickSelectMinimumHeight, TestOptionsMinimumHeight, MonitorLevelMinimumHeight);
            DataContext = _viewModel = new ControlPanelToneT2Vm(this);
            _viewModel.Command += ExecuteCommand;
            TestOptions.Expanded += TestOptions_Or_MonitorLevel_Expanded;
            MonitorLevel.Expanded += TestOptions_Or_MonitorLevel_Expanded;
            LayoutUpdated += OnLayoutUpdated;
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
        
        /// <summary>
        /// A fixed device name replaces the base value.
        /// </summary>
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

        void OnLayoutUpdated(object sender, System.EventArgs e)
        {
            if (_viewModel.TheConnectionState is ConnectionState.Connected)
            {
                // The first connected pass may open Monitor Level. Later passes close it when
                // space is short and the other two expanders are open.
                if (_startUp)
                {
                    if (_expanderHeightCalculator.IsThereRoomForAllExpanders(this))
                    {
                        MonitorLevel.IsExpanded = true;
                    }
                }
                
                else if (!_expanderHeightCalculator.IsThereRoomForAllExpanders(this) && TestOptions.IsExpanded && QuickSelect.IsExpanded)
                {
                    MonitorLevel.IsExpanded = false;
                }

                _startUp = false;
            }
        }

        private void TestOptions_Or_MonitorLevel_Expanded(object sender, RoutedEventArgs e)
        {
            // Returns early unless the sender is an Expander, space is short, and quick select is
            // open.
            if (!(sender is Expander)) return;
            if (_expanderHeightCalculator.IsThereRoomForAllExpanders(this)) return;
            if (!QuickSelect.IsExpanded) return;

            // The expander that was just opened closes the other one, so at most one of the two
            // stays open.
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
