/*
 * Runs a loudness-scaling screen that ties two contour graphs, a player, an audiometer panel and a
 * tab view to their own controllers, and passes configuration and measurement-settings updates on
 * to each of them. A left click on a contour graph becomes a frequency and a level, which are
 * snapped to the nearest values the current measurement allows and sent to the audiometer as new
 * settings. Clicks are dropped while the device is disconnected or not controllable, while an
 * automatic test runs, or during a manual test on the other side. Activate tracks its own state,
 * so deactivating saves the responder settings and stops the test only once, while activating with
 * a connected device loads the current settings into the controls. The audiometer and the test
 * state live in LoudnessScalingTestHandler.Instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using NorsaVel.CommonControls;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.LoudnessScaling;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for WPFLoudnessScalingView.xaml
    /// </summary>
    public sealed partial class WPFLoudnessScalingView : WPFCommonView, IWPFView, IUpdateControl
    {
        /// <summary>
        /// Each controller is built once in the constructor, and the UpdateControl overloads and
        /// the other public methods pass their calls on to it.
        /// </summary>
        readonly LoudnessScalingResponderController lsResponderController;
        readonly LoudnessScalingPlayerController lsPlayerController;
        readonly LoudnessScalingAudiometerPanelController lsAudiometerPanelController;
        readonly LoudnessScalingGraphController lsGraphController;
        readonly LoudnessScalingTabController lsTabController;

        /// <summary>
        /// Holds the last value passed to Activate, so a repeated call with the same value returns
        /// at once instead of saving settings or stopping the test again.
        /// </summary>
        bool active;

        public WPFLoudnessScalingView()
        {
            InitializeComponent();

            MyTabView.Owner = this;

            List<LsContourGraph> contourGraphs = new List<LsContourGraph> { LsContourGraphBlue, LsContourGraphRed};

            foreach (LsContourGraph graph in contourGraphs)
            {
                // The size is relative size × 0.02 × ShapeSettings.Default.SymbolSizeSplit; for
                // example, a split of 10 and a relative size of 1.5 give 0.3.
                graph.SymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);
                graph.StimulusCh1SymbolVisible = true;
                graph.StimulusCh2SymbolVisible = false;

                // Because this is the tunnelling Preview event, the view sees the click before the
                // graph's child elements handle it.
                graph.PreviewMouseLeftButtonDown += lsGraph_PreviewMouseLeftButtonDown;
            }

            lsResponderController = new LoudnessScalingResponderController(this);
            lsPlayerController = new LoudnessScalingPlayerController(MyPlayer);
            lsAudiometerPanelController = new LoudnessScalingAudiometerPanelController(MyAudiometerPanel);
            lsGraphController = new LoudnessScalingGraphController(LsContourGraphBlue, LsContourGraphRed, LsFunctionGraphBlue, LsFunctionGraphRed);
            lsTabController = new LoudnessScalingTabController(MyTabView);

            LoudnessScalingDataHandler.Instance.Init();
        }

        public void GotoNextTab(bool reverse)
        {
            // The index wraps around. With 4 tabs, going back from index 0 gives (0 + 4 − 1) % 4 =
            // 3, and going forward from 3 gives 0.
            int maxLen = MyTabView.MyTabControl.Items.Count;
            int selIdx = MyTabView.MyTabControl.SelectedIndex;

            // Nothing changes when no tab is selected (−1) or the control is empty, which also
            // avoids a modulo by zero.
            if (selIdx != -1 && maxLen > 0)
                MyTabView.MyTabControl.SelectedIndex = reverse ? (selIdx + maxLen - 1) % maxLen :
                                                                 (selIdx + 1) % maxLen;
        }

        private void Audiometer_ConnectedChanged(object sender, EventArgs e)
        {
            // Tabs are pruned when the device drops its connection or is switched to manual entry.
            if (!Audiometer.Connected || Audiometer.ManualEntry == true)
                lsTabController.Prune(false);
        }

        private void lsGraph_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LsContourGraph clickContourGraph = (LsContourGraph)sender;

            if (!ShouldWeHandleMouseLeftButtonDown(clickContourGraph))
                return;

            Point mousePoint = Mouse.GetPosition(clickContourGraph);

            // Adding 0.5 before the cast to short rounds a positive frequency to the nearest
            // integer; for example, 999.6 becomes 1000.1 and then 1000.
            short freq_Hz = (short)(clickContourGraph.PrimaryTransformer.Canvas2_P1(mousePoint.X) + 0.5);
            // The Y value is scaled by 10 before FindNearestValidLevel_cB receives it; for
            // example, 65.0 becomes 650.0.
            double level_dB = clickContourGraph.PrimaryTransformer.Canvas2_P2(mousePoint.Y) * 10;

            IMeasurementSettings currentMeasurement;
            Audiometer.GetMeasurementSettings(out currentMeasurement);

            // MeasCond is read-only: the new settings get a copy of the current one through the
            // constructor (a copy, so switching its output below leaves the current settings alone).
            MeasurementSettings newMeasurement = new MeasurementSettings(new MeasCond(currentMeasurement.MeasCond), null);
            // Both tone frequencies get the same snapped value, and only Intensity1 is set from
            // the click.
            newMeasurement.TonePoint.Freq1 = newMeasurement.TonePoint.Freq2 = currentMeasurement.FindNearestValidFrequency(freq_Hz);
            newMeasurement.TonePoint.Intensity1 = currentMeasurement.FindNearestValidLevel_cB(level_dB);

            // The check is by reference: the red graph stands for the right ear, and any other
            // graph stands for the left.
            EarStates clickSide = ((object)clickContourGraph == (object)LsContourGraphRed) ? EarStates.Right : EarStates.Left;

            // The output is moved only when the clicked side differs from the current side;
            // otherwise the copied output stays as it is.
            if (currentMeasurement.MeasCond.GetSide() != clickSide)
                newMeasurement.MeasCond.SignalOutput1 = currentMeasurement.MeasCond.SignalOutput1.ChangeToSide(clickSide);

            Audiometer.SetMeasurementSettings(newMeasurement);
        }

        /// <summary>
        /// Each check returns false as soon as it fails, so connection and control come first, then
        /// the test state, then the state of the current tab.
        /// </summary>
        private bool ShouldWeHandleMouseLeftButtonDown(LsContourGraph clickedGraph)
        {
            if (!Audiometer.Connected)
                return false;

            if (!Audiometer.DeviceCapabilities.CanBeControlled)
                return false;

            // Get current tab
            if (LoudnessScalingTestHandler.Instance.IsAutomaticTestRunning)
            {
                return false;
            }
            LsTabItem tab = LoudnessScalingTestHandler.Instance.GetCurrentTab();
            // A tab that holds old data accepts clicks only on a graph whose stimulus markers are
            // shown.
            if (tab != null && tab.HasOldData )
            {
                if (!clickedGraph.StimulusMarkersVisible)
                    return false;
            }
            
            if (LoudnessScalingTestHandler.Instance.IsManualTestRunning)
            {
                // The red graph maps to 0 and the blue graph to 1, and this is compared with the
                // integer value of ManualMeasurementSide, so only the graph for the side being
                // measured accepts clicks.
                int myId = (((object)clickedGraph) == ((object)LsContourGraphRed)) ? 0 : 1;
                RightLeft lsMeasside = LoudnessScalingTestHandler.Instance.ManualMeasurementSide;

                return myId == (int)lsMeasside;
            }

            return true;
        }

        public override void Activate(bool activate)
        {
            if (active == activate)
                return;
            
            active = activate;

            // When the view is deactivated, the responder settings are saved before the running
            // test is stopped.
            if (!activate)
            {
                lsResponderController.PersistResponderSettings();
                LoudnessScalingTestHandler.Instance.StopTest(false);
            }
            else if (Audiometer.Connected)
            {
                IDeltaMeasurementSettings fmonsInfo;
                // The current frequency is stored in the configuration as DisconnectedFrequency.
                // fmonsInfo is null when the settings do not implement IDeltaMeasurementSettings.
                IMeasurementSettings meas = Audiometer.GetMeasurementSettings();
                fmonsInfo = meas as IDeltaMeasurementSettings;
                AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency = meas.TonePoint.Freq1; 
                UpdateControl(meas, fmonsInfo);
            }

            // This runs for both activation and deactivation, so the stimulus cross follows the
            // device state each time.
            lsGraphController.SetGraphMouseStimCrossVisible(Audiometer);
        }

        public override IAudioDevice Audiometer
        {
            get
            {
                // The value is read from the test handler, which the setter keeps in step with the
                // base property.
                return LoudnessScalingTestHandler.Instance.Audiometer;
            }
            
            set
            {
                base.Audiometer = value;
                LoudnessScalingTestHandler.Instance.Audiometer = value;

                if (value != null)
                {
                    //ensure no double regs
                    value.ConnectedChanged -= Audiometer_ConnectedChanged;
                    // Removing the handler before adding it keeps one subscription when the same
                    // device is assigned again.
                    value.ConnectedChanged += Audiometer_ConnectedChanged;
                }
            }
        }

        public Plugin.EndEditingResult CanEndEditing()
        {
            // Editing always ends with Accept; a running test is stopped first.
            if (LoudnessScalingTestHandler.Instance.IsTestRunning)
                LoudnessScalingTestHandler.Instance.StopTest(false);

            return Plugin.EndEditingResult.Accept;
        }

        public void MyDispose()
        {
            // Any exception during cleanup is swallowed, so disposal carries on past a failing
            // responder or test stop.
            try
            {
                if (lsResponderController != null)
                    lsResponderController.NullifyResponder();

                if (LoudnessScalingTestHandler.Instance.IsTestRunning)
                {
                    LoudnessScalingTestHandler.Instance.StopTest(true);
                }
            }
            catch { }
        }

        public override void UpdateView(IAudioMeasurement audiogram)
        {
            lsPlayerController.UpdateButtonState(Audiometer, audiogram, AudService.Instance.Configuration);
        }

        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            lsResponderController.UpdateControl(config);
            lsPlayerController.UpdateControl(Audiometer, config);
            lsAudiometerPanelController.UpdateControl(config, Audiometer);
            lsGraphController.UpdateControl(config, Audiometer);
            lsTabController.UpdateTabs(true);

            // The graphs are redrawn only when the recomputed symbol size differs from the size
            // the blue graph already has.
            double absoluteSymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);

            if (absoluteSymbolSize != LsContourGraphBlue.SymbolSize)
            {
                LsContourGraphBlue.SymbolSize = absoluteSymbolSize;
                LsContourGraphRed.SymbolSize = absoluteSymbolSize;
                LsContourGraphBlue.Refresh();
                LsContourGraphRed.Refresh();
            }

            base.UpdateControl(config);
        }

        private double CalcAbsoluteSymbolSize(double relativeSymbolSize)
        {
            return 0.02 * ShapeSettings.Default.SymbolSizeSplit * relativeSymbolSize;
        }

        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            
            lsAudiometerPanelController.UpdateControl(meas, deltaMeas);
            lsTabController.UpdateTabs(meas, deltaMeas);

            List<LsContourGraph> contourGraphs = new List<LsContourGraph> { LsContourGraphBlue, LsContourGraphRed};
            foreach (LsContourGraph graph in contourGraphs)
            {
                GraphExtensions.UpdateStimulusSymbol(graph, meas, deltaMeas);
            }
            // The brushes are set after the stimulus symbols are updated, which fixes both
            // channels of each graph to that graph's colour.
            LsContourGraphBlue.BrushCh1 = LsContourGraphBlue.BrushCh2 = System.Windows.Media.Brushes.Blue;
            LsContourGraphRed.BrushCh1 = LsContourGraphRed.BrushCh2 = System.Windows.Media.Brushes.Red;

            base.UpdateControl(meas, deltaMeas);
        }

        public void UpdateSoundStatus(SoundStatusEventArgs status)
        {
            lsAudiometerPanelController.UpdateSoundStatus(status);
            
        }

        public override void SetStimulusDescription(string description)
        {
            lsAudiometerPanelController.SetStimulusDescription(description);
        }

        public void PossiblyAddEmptyTab()
        {
            lsTabController.PossiblyAddEmptyTab();
        }

        protected void OnCommand(CPCommandID commandId, object argument, VirtualChannel channel)
        {
            // The command id, argument and channel are wrapped in a descriptor and raised through
            // the base class's command-request event.
            var desc = new CPCommandDescriptor(commandId, argument, channel);
            OnCommandRequest(new BriteMex.Plugin.EventArgs<CPCommandDescriptor>(desc));
        }
    }
}
