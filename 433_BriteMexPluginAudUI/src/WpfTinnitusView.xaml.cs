/*
 * Shows a tinnitus evaluation panel beside an audiogram graph and keeps both in step with the
 * shared tinnitus data handler, redrawing whenever it raises DataChanged or the view is updated.
 * The constructor wires the graph, its date label and the handlers, then loads the current data
 * once. UpdateControl and Activate show or hide the graph's stimulus markers and mouse cross
 * depending on the audiometer's connection. A left click on the graph becomes a frequency and
 * level that are sent to the audiometer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for WpfTinnitusView.xaml
    /// </summary>
    public partial class WpfTinnitusView : WPFCommonView, IWPFView
    {
        /// <summary>
        /// Lives inside the graph as a foreign element, starts with the no-audiogram text and is
        /// repositioned on every layout pass.
        /// </summary>
        private readonly Label graphDateLabel;
        /// <summary>
        /// Last value passed to Activate, so repeated calls with the same value do nothing.
        /// </summary>
        private bool active;
        private static readonly DependencyProperty ShowGraphProperty = DependencyProperty.Register("ShowGraph", typeof(bool), typeof(WpfTinnitusView));
        public WpfTinnitusView()
        {
            InitializeComponent();

            ShowGraph = true;

            tinnitusEvaluation.Owner = this;

            graphDateLabel = new Label { FontSize = 12, FontWeight = FontWeights.Bold, Content = AudStringResources.NoAudiogramFound };
            audiogramGraph.AddForeignElement(graphDateLabel);

            TinnitusUpdater.SetAsTheUpdaterFor(audiogramGraph);
            LayoutUpdated += WpfTinnitusView_LayoutUpdated;

            Logic.TinnitusDataHandler.Instance.DataChanged += Tinnitus_DataChanged;

            // Fills the panel and graph with the current data before any DataChanged event
            // arrives.
            Tinnitus_DataChanged();

            audiogramGraph.StimulusCh1SymbolVisible = true;
            audiogramGraph.StimulusCh2SymbolVisible = false;
            audiogramGraph.SymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);

            audiogramGraph.PreviewMouseLeftButtonDown += audiogramGraph_PreviewMouseLeftButtonDown;
        }

        private double CalcAbsoluteSymbolSize(double relativeSymbolSize)
        {
            // With SymbolSizeCombined 200 and relative size 1 this gives 0.015 * 200 * 1 = 3.
            return 0.015 * ShapeSettings.Default.SymbolSizeCombined * relativeSymbolSize;
        }

        void WpfTinnitusView_LayoutUpdated(object sender, EventArgs e)
        {
            // Place the date label such that it is restricted to be inside the graph.
            graphDateLabel.SetValue(Canvas.LeftProperty, audiogramGraph.MaxXtickCoordinate - graphDateLabel.ActualWidth);
            // Subtracting the label's actual size puts its bottom-right corner on the largest tick
            // coordinates, so it stays inside the plot.
            graphDateLabel.SetValue(Canvas.TopProperty, audiogramGraph.MaxYtickCoordinate - graphDateLabel.ActualHeight);
        }

        public override void UpdateView(Logic.IAudioMeasurement audiogram)
        {
            base.UpdateView(audiogram);
            Tinnitus_DataChanged();
        }

        private void Tinnitus_DataChanged()
        {
            tinnitusEvaluation.UpdateWithData();

            audiogramGraph.Update(Logic.TinnitusDataHandler.Instance.GetEvaluations(true));
        }

        public override void UpdateControl(IConfiguration config)
        {
            tinnitusEvaluation.UpdateControl(config);

            audiogramGraph.SymbolSize = CalcAbsoluteSymbolSize(config.GeneralViewOptions.RelativeSymbolSize);
            audiogramGraph.Refresh();

            var astera = EnumUtil.IsAstera(Audiometer.DeviceCapabilities.Audiometer);
            // Markers and mouse cross appear only when EnumUtil.IsAstera is true for the device's
            // audiometer and it is connected.
            SetGraphStimMouseVisible(astera && Audiometer.Connected);

            base.UpdateControl(config);
        }

        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            audiogramGraph.UpdateStimulusSymbol(meas, deltaMeas);
            base.UpdateControl(meas, deltaMeas);
        }

        public override void Activate(bool activate)
        {
            if (active == activate)
                return;

            active = activate;
            // On deactivation the marker visibility is left as it was.
            if (activate)
            {
                if (Audiometer.Connected)
                {
                    SetGraphStimMouseVisible(true);

                    IMeasurementSettings measurementSettings;
                    Audiometer.GetMeasurementSettings(out measurementSettings);
                    // Update the control so it does not display invalid parameters for the current device
                    UpdateControl(measurementSettings, measurementSettings as IDeltaMeasurementSettings);
                    return;
                }
                SetGraphStimMouseVisible(false);
            }
        }

        private void SetGraphStimMouseVisible(bool visible)
        {
            audiogramGraph.StimulusMarkersVisible = visible;
            audiogramGraph.MouseCrossVisible = visible;
        }

        public bool ShowGraph
        {
            get { return (bool)GetValue(ShowGraphProperty); }
            set { SetValue(ShowGraphProperty, value); }
        }

        private void audiogramGraph_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks do nothing unless an audiometer is connected and reports it can be
            // controlled.
            if (!Audiometer.Connected || !Audiometer.DeviceCapabilities.CanBeControlled)
                return;

            IMeasurementSettings measurementSettings;
            Audiometer.GetMeasurementSettings(out measurementSettings);
            Point mousePosition = Mouse.GetPosition(audiogramGraph);

            // Adding 0.5 before the cast rounds a positive frequency to the nearest whole value,
            // e.g. 999.6 becomes 1000.
            short freq = (short)(audiogramGraph.PrimaryTransformer.Canvas2_P1(mousePosition.X) + 0.5);
            // Scaled by 10 for the _cB level lookup, so a graph value of 35 becomes 350.
            double intensity = audiogramGraph.PrimaryTransformer.Canvas2_P2(mousePosition.Y) * 10;

            // Only the fields set below are filled in from the click position.
            var measSettingsToSet = new MeasurementSettings(false);

            // The frequency is only set when the signal is not speech
            if (measurementSettings.MeasCond.SignalType1 != BriteMex.Data.Audiogram.AudCommon.TSignalType.stSpeech)
                measSettingsToSet.TonePoint.Freq1 = measurementSettings.FindNearestValidFrequency(freq);
            // The level is always snapped to a valid device level, even for speech signals.
            measSettingsToSet.TonePoint.Intensity1 = measurementSettings.FindNearestValidLevel_cB(intensity);

            Audiometer.SetMeasurementSettings(measSettingsToSet);
        }
    }
}
