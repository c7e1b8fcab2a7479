/*
 * Hosts three expanders (ChannelSettings, TestOptions, MonitorLevel) over a
 * LoudnessScalingControlPanelT1Vm that it creates and sets as DataContext. The constructor adds
 * the three minimum heights, each with a header allowance, into _totalHeight, the space all three
 * need when open. While the view model reports Connected, the first layout pass opens MonitorLevel
 * if there is room. Later layout passes and expand events close one expander when space is short.
 * Commands from the view model go out through OnCommand.
 */
using System;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling
{
    public partial class LoudnessScalingControlPanelT1 : ControlPanelWpf
    {
        public override string DeviceName { get { return "Astera"; } }

        /// <summary>
        /// The defaults 335, 116 and 155 of the three height properties are read once, in the
        /// constructor, to build _totalHeight; setting these properties later does not move that
        /// threshold.
        /// </summary>
        public double ChannelSettingsMinimumHeight
        {
            get { return (double)GetValue(ChannelSettingsMinimumHeightProperty); }
            set { this.SetValue(ChannelSettingsMinimumHeightProperty, value); }
        }

        public static readonly DependencyProperty ChannelSettingsMinimumHeightProperty =
           DependencyProperty.Register("ChannelSettingsMinimumHeight", typeof(double), typeof(LoudnessScalingControlPanelT1), new PropertyMetadata((double)335));


        public double TestOptionsMinimumHeight
        {
            get { return (double)GetValue(TestOptionsMinimumHeightProperty); }
            set { this.SetValue(TestOptionsMinimumHeightProperty, value); }
        }

        public static readonly DependencyProperty TestOptionsMinimumHeightProperty =
           DependencyProperty.Register("TestOptionsMinimumHeight", typeof(double), typeof(LoudnessScalingControlPanelT1), new PropertyMetadata((double)116));


        public double MonitorLevelMinimumHeight
        {
            get { return (double)GetValue(MonitorLevelMinimumHeightProperty); }
            set { this.SetValue(MonitorLevelMinimumHeightProperty, value); }
        }

        public static readonly DependencyProperty MonitorLevelMinimumHeightProperty =
           DependencyProperty.Register("MonitorLevelMinimumHeight", typeof(double), typeof(LoudnessScalingControlPanelT1), new PropertyMetadata((double)155));


        private readonly LoudnessScalingControlPanelT1Vm _viewModel;
        private readonly Thickness _margin;
        private double _totalHeight;
        /// <summary>
        /// Stays true until the first LayoutUpdated that runs while connected, so the start-up
        /// expansion check is made exactly once.
        /// </summary>
        private bool _startUp = true;

        public LoudnessScalingControlPanelT1()
        {
            this.InitializeComponent();
            this.DataContext = this._viewModel = new LoudnessScalingControlPanelT1Vm(this);
            // Each minimum height gets the allowance from CalculateExpanderHeight; with zero
            // margins that is 335 + 36 = 371, 116 + 36 = 152 and 155 + 36 = 191, for a total of
            // 714.
            this._totalHeight = this.CalculateExpanderHeight(ChannelSettingsMinimumHeight) + this.CalculateExpanderHeight(TestOptionsMinimumHeight) + this.CalculateExpanderHeight(MonitorLevelMinimumHeight);
 
            this.TestOptions.Expanded += TestOptions_Expanded;
            this.MonitorLevel.Expanded += TestOptions_Expanded;

            this.LayoutUpdated += ControlPanelToneT1_LayoutUpdated;
            _viewModel.Command += ExecuteCommand;
        }


        private double CalculateExpanderHeight(double contentHeight)
        {
            // For content height h the result is h + 36 + 2 × _margin.Top + 2 × Margin.Bottom,
            // because both margin terms appear in the header part and again in the return.
            var expanderHeaderHeight = 36.0 + this._margin.Top + this.Margin.Bottom; //magic number: sum of all UI items (including Margins inside the expander items) that add to the height as soon as an expander is expanded
            return contentHeight + this._margin.Top + this.Margin.Bottom + expanderHeaderHeight;
        }
        /// <summary>
        /// The state is stored on the view model before layout is forced, so the LayoutUpdated
        /// handler, which checks this state, sees the new value.
        /// </summary>
        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            this._viewModel.TheConnectionState = newConnectionState;
            this.UpdateLayout();
        }

        #region public methods
        public void SetConfiguration(IConfiguration config)
        {
            this._viewModel.SetConfiguration(config);
        }
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            this._viewModel.UpdateControl(measSettings, deltaMeasSettings);
        }
        public override void UpdateControl(IConfiguration config)
        {
            this._viewModel.UpdateControl(config);
        }
        #endregion public methods


        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            this.OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel);
        }

        private void ControlPanelToneT1_LayoutUpdated(object sender, EventArgs e)
        {
            // Nothing happens while not connected, and _startUp stays true, so the start-up check
            // waits for the first connected pass.
            if (this._viewModel.TheConnectionState == ConnectionState.Connected)
            {
                if (this._startUp)
                {
                    // At start-up MonitorLevel is opened only when the panel already fits all
                    // three, e.g. an ActualHeight of 720 against a total of 714.
                    if (this.ActualHeight >= this._totalHeight)
                    {
                        this.MonitorLevel.IsExpanded = true;
                    }
                }
                else 
                {
                    // After start-up, a panel shorter than the total closes MonitorLevel whenever
                    // TestOptions and ChannelSettings are both open; a tall enough panel is left
                    // as it is.
                    if (this.ActualHeight < this._totalHeight)
                    {
                        if (this.TestOptions.IsExpanded && this.ChannelSettings.IsExpanded)
                        {
                            this.MonitorLevel.IsExpanded = false;
                        }
                    }
                }

                this._startUp = false;
            }
        }

        void TestOptions_Expanded(object sender, RoutedEventArgs e)
        {
            var expander = sender as Expander;
            // Acts only when the panel is too short for all three and ChannelSettings is open; the
            // expander just opened stays open and the other of the pair is closed.
            if (expander != null && this.ActualHeight < this._totalHeight && this.ChannelSettings.IsExpanded)
            {
                if (expander.Name == this.TestOptions.Name && expander.IsExpanded)
                {
                    this.MonitorLevel.IsExpanded = false;
                }
                else if (expander.Name == this.MonitorLevel.Name && expander.IsExpanded)
                {
                    this.TestOptions.IsExpanded = false;
                }
                this.UpdateLayout();
            }
        }
    }
}
