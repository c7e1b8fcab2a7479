/*
 * Drives a WPF view of fixed-frequency Bekesy results: one audiogram symbol graph and two scatter
 * graphs (LF and HF). Audiometer, Bekesy data and test-state events all end in UpdateView.
 * UpdateView reads the data on the calling thread and moves the redraw to the UI thread. Clicking
 * a graph sends a frequency and intensity to a connected audiometer. Audiometer setting changes
 * become the stimulus info drawn on the scatter graphs, and context menus clear single curves when
 * no test is running. Configuration must be set before any update reaches UpdateView_ThreadUnsafe,
 * which reads it.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Plugin.Aud.UI.Emf2Xaml;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UILibrary;


namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first. So would BriteMex.Plugin.Action (101) for the delegate Action.
    using Visibility = System.Windows.Visibility;
    using Action = System.Action;

    /// <summary>
    /// Interaction logic for BekesyFixedFrequency.xaml
    /// </summary>
    public partial class BekesyFixedFrequency : MeasureControl.MeasureControl, IBekesyContentView
    {
        readonly string fullStimulusSymbolPath;
        const string StimulusSymbolFn = @"Images\Stimulus.emf";


        private readonly EMF2Xaml emf2Xaml = new EMF2Xaml();

        private IConfiguration configuration;

                        
        /// <summary>
        /// Written only by UpdateStimulusSymbolPosition. UpdateView's queued delegate reads it when
        /// it runs, not when it is queued.
        /// </summary>
        private StimulusInfo currentStimulusInfo;
        
        public BekesyFixedFrequency()
        {            
            string projectImageamgeRoot1 = System.IO.Path.GetFullPath(SymbolAppearance.SymbolPath+@"\..");
            fullStimulusSymbolPath = System.IO.Path.Combine(projectImageamgeRoot1, StimulusSymbolFn);

            InitializeComponent();
            // The size is set again once a graph reports it is initialized, so a value computed
            // here is not final.
            wpfAudiogramSymbolGraph1.SymbolSize = SymbolSize;
            
            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(this.wpfAudiogramSymbolGraph1);

            BekesyFixedFrequencyUpdater.SetAsTheUpdaterFor(wpfXXYScatterGraphLF);
            BekesyFixedFrequencyUpdater.SetAsTheUpdaterFor(wpfXXYScatterGraphHF);


            ((WpfXXYScatterGraph)this.wpfXXYScatterGraphLF).GraphInitializedEvent += wpfXXYScatterGraphHF_GraphInitializedEvent;
            ((WpfXXYScatterGraph)this.wpfXXYScatterGraphHF).GraphInitializedEvent += wpfXXYScatterGraphHF_GraphInitializedEvent;

            this.wpfAudiogramSymbolGraph1.GraphInitializedEvent += wpfXXYScatterGraphHF_GraphInitializedEvent;

            ((WpfXXYScatterGraph)this.wpfXXYScatterGraphLF).ClickAtLogicalPoint += graph_ClickAtLogicalPoint;
            ((WpfXXYScatterGraph)this.wpfXXYScatterGraphHF).ClickAtLogicalPoint += graph_ClickAtLogicalPoint;
            this.wpfAudiogramSymbolGraph1.ClickAtLogicalPoint += graph_ClickAtLogicalPoint;
            

            // These singleton events may be raised off the UI thread. Their handlers rely on
            // UpdateView to marshal to the dispatcher.
            AudService.Instance.Audiometer.MeasurementSettingsChanged += Audiometer_MeasurementSettingsChanged;
            AudService.Instance.Audiometer.ConnectedChanged += Audiometer_ConnectedChanged;
            
            BekesyDataHandler.Instance.DataChanged+=Instance_DataChanged;
            BekesyTestHandler.Instance.TestStateChanged += Instance_TestStateChanged;
        }


        /// <summary>
        /// Worked example: a combined size of 5 at 100 percent relative size gives 2 * 5 * 100 /
        /// 100 = 10.
        /// </summary>
        private double SymbolSize { get { return (2f * ShapeSettings.Default.SymbolSizeCombined) * GeneralViewOptions.Instance.RelativeSymbolSize / 100f; } }

        private void Audiometer_ConnectedChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void Instance_TestStateChanged(object sender, Suite.Plugin.EventArgs<BekesyTestState> e)
        {
            UpdateView();
        }

        
        private void wpfXXYScatterGraphHF_GraphInitializedEvent(object sender, System.EventArgs e)
        {
            wpfAudiogramSymbolGraph1.SymbolSize = SymbolSize;

            if (AudService.Instance.Audiometer.Connected)
            {
                IMeasurementSettings full;
                
                // The full settings are fetched only while connected. They are passed as both the
                // full and the delta argument, so the frequency and intensity checks count as
                // changed and the stimulus is rebuilt.
                AudService.Instance.Audiometer.GetMeasurementSettings(out full);
                var fullMs = new MeasurementSettings(full);
                UpdateStimulusSymbolPosition(fullMs, fullMs);
            }


            UpdateView();
        }

        private void graph_ClickAtLogicalPoint(Point point)
        {
            if (AudService.Instance.Audiometer.Connected)
            {
                // Only the tone frequency and intensity are filled before the settings are sent.
                var ms = new MeasurementSettings(false);
                
                ms.TonePoint.Freq1 = (short?)point.X;
                // The graph Y is scaled to tenths, the inverse of the divide by 10 in
                // UpdateStimulusSymbolPosition. The cast truncates, so Y = 35.56 sends 355.
                ms.TonePoint.Intensity1 = (short?)(point.Y*10);
                AudService.Instance.Audiometer.SetMeasurementSettings(ms);
            }            
        }

        public IConfiguration Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                // Reassigning the same instance does nothing, which avoids a second subscription
                // to its events. A new value must be non-null, because its settings are read at
                // once.
                if (configuration != value)
                {
                    configuration = value;

                    ReversalsPerColumn = configuration.BekesyMeasurementSettings.Reversals;

                    configuration.BekesyMeasurementSettings.OptionsChanged += BekesyMeasurementSettings_OptionsChanged;
                    configuration.GeneralViewOptions.OptionsChanged += GeneralViewOptions_OptionsChanged;
                }
            }
        }

        private void GeneralViewOptions_OptionsChanged(object sender, EventArgs e)
        {
            // A refresh happens only when the computed size differs, so unrelated view-option
            // changes cause no redraw.
            if (wpfAudiogramSymbolGraph1.SymbolSize != SymbolSize)
            {
                wpfAudiogramSymbolGraph1.SymbolSize = SymbolSize;
                wpfAudiogramSymbolGraph1.Refresh();
            }
        }

        private void Audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            UpdateStimulusSymbolPosition(e.Full, e.Delta);
        }

        private void UpdateStimulusSymbolPosition( IMeasurementSettings fullMS, IDeltaMeasurementSettings deltaMs)
        {
            // Changes that touch neither tone frequency nor intensity leave the stimulus and the
            // view as they are.
            if(deltaMs.TonePoint.Intensity1 != null || deltaMs.TonePoint.Freq1 != null)
            {
                bool isLeft = MeasCondHelper.IsLeft(fullMS.MeasCond.SignalOutput1);
                // The level passes from tenths to whole units by integer division, so 355 becomes
                // 35.
                currentStimulusInfo = new StimulusInfo(fullMS.TonePoint.Freq1, 
                    fullMS.TonePoint.Intensity1 / 10, 
                    isLeft, fullMS.MeasCond.PresentType1);

                UpdateView();
            }            
        }

        private void BekesyMeasurementSettings_OptionsChanged(object sender, EventArgs e)
        {
            // The setter is used only on a real change. UpdateView_ThreadUnsafe reapplies the
            // value on every redraw anyway.
            if (configuration.BekesyMeasurementSettings.Reversals != ReversalsPerColumn)
            {
                ReversalsPerColumn = configuration.BekesyMeasurementSettings.Reversals;
            }
        }
        private int ReversalsPerColumn
        {
            set
            {
                // The column count never falls below the largest per-frequency count already in
                // the data. With Reversals 6 and a highest count of 8, the graphs get 8.
                var reversalsPerColumn = Math.Max(BekesyDataHandler.Instance.GetBekesyTestData().GetHighestFrequencyCount(), value);
                
                // Only LF is compared, because the setter always gives both graphs the same value.
                if (reversalsPerColumn != this.wpfXXYScatterGraphLF.ReversalsPerColumn)
                {
                    this.wpfXXYScatterGraphHF.ReversalsPerColumn=this.wpfXXYScatterGraphLF.ReversalsPerColumn = reversalsPerColumn;
                }
            }

            get
            {
                return this.wpfXXYScatterGraphLF.ReversalsPerColumn;
            }
        }

        private void Instance_DataChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        

        public void UpdateView()
        {
            // This returns until both scatter graphs have curve shapes. Their initialization event
            // calls UpdateView again.
            if(wpfXXYScatterGraphLF.CurveShapeIsNull ||  wpfXXYScatterGraphHF.CurveShapeIsNull)
            {
                return;
            }

            // Both data sets are read on the calling thread and captured for the queued delegate.
            var audiograms = BekesyDataHandler.Instance.GetBekesyToneAudiograms();
            var testData = BekesyDataHandler.Instance.GetBekesyTestData();


            if (!this.Dispatcher.CheckAccess())
            {
                // BeginInvoke queues the redraw and returns without waiting for it.
                this.Dispatcher.BeginInvoke((Action)(() => UpdateView_ThreadUnsafe(audiograms, testData, currentStimulusInfo)));
            }
            else
            {
                UpdateView_ThreadUnsafe(audiograms, testData, currentStimulusInfo);
            }

        }

        private void UpdateView_ThreadUnsafe(IList<IToneAudiogram> audiograms, BekesyTestData testData, StimulusInfo stimulusInfo)
        {
            // Reapplied on each redraw because new data can raise the highest per-frequency count.
            ReversalsPerColumn = configuration.BekesyMeasurementSettings.Reversals;

            wpfAudiogramSymbolGraph1.Update(audiograms);
            // Both scatter graphs get the same data and stimulus, each in its own tuple.
            wpfXXYScatterGraphLF.Update(new Tuple<BekesyTestData, StimulusInfo>(testData, stimulusInfo));
            wpfXXYScatterGraphHF.Update(new Tuple<BekesyTestData, StimulusInfo>(testData, stimulusInfo));
        }

        private void Grid_ContextMenuAudiogramOpening(object sender, ContextMenuEventArgs e)
        {
            var audiograms = BekesyDataHandler.Instance.GetBekesyToneAudiograms();
            // Marking the event handled with no audiograms keeps an empty menu from opening.
            if (audiograms.Count <= 0)
            {
                e.Handled = true;
                return;
            }

            
            bool testIsRunning = BekesyTestHandler.Instance.IsTestRunning;
            // Only the first audiogram per ear is offered. The Tag carries it to
            // contextMenuAudiogramClicked.
            var tmpLeft = audiograms.FirstOrDefault(a => MeasCondHelper.IsLeft(a.MeasCond.SignalOutput1));
            var tmpRight = audiograms.FirstOrDefault(a => MeasCondHelper.IsRight(a.MeasCond.SignalOutput1));

            menuItemClearLeftAudiogramCurve.Visibility = tmpLeft == null ? Visibility.Collapsed : Visibility.Visible;
            menuItemClearLeftAudiogramCurve.Tag = tmpLeft;
            // Items stay visible but disabled while a test runs, so nothing is cleared mid-test.
            menuItemClearLeftAudiogramCurve.IsEnabled = !testIsRunning;

            menuItemClearRightAudiogramCurve.Visibility = tmpRight == null ? Visibility.Collapsed : Visibility.Visible;
            menuItemClearRightAudiogramCurve.Tag = tmpRight;
            menuItemClearRightAudiogramCurve.IsEnabled = !testIsRunning;
        }

        private void Grid_ContextMenuBekesyOpening(object sender, ContextMenuEventArgs e)
        {
            var data = BekesyDataHandler.Instance.GetBekesyTestData();



            // Only OpenFix curves count here, so the menu is cancelled when none exist even if
            // other curves do.
            if (data.Curves.FirstOrDefault(c => c.FrequencyUpdateMethod == FrequencyUpdateMethod.OpenFix) == null)
            {
                e.Handled = true;
                return;
            }


            bool testIsRunning = BekesyTestHandler.Instance.IsTestRunning;
            // The four queries split OpenFix curves by ear and by pulsed or steady. The first
            // match in each group is stored in the matching item's Tag.
            var tmpLeftPulsed = data.Curves.FirstOrDefault(c => MeasCondHelper.IsLeft(c.SignalOutput1) && c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.OpenFix);
            var tmpLeftSteady = data.Curves.FirstOrDefault(c => MeasCondHelper.IsLeft(c.SignalOutput1) && !c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.OpenFix);
            var tmpRightPulsed = data.Curves.FirstOrDefault(c => MeasCondHelper.IsRight(c.SignalOutput1) && c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.OpenFix);
            var tmpRightSteady = data.Curves.FirstOrDefault(c => MeasCondHelper.IsRight(c.SignalOutput1) && !c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.OpenFix);

            menuItemClearLeftPulsedBekesyCurve.Visibility = tmpLeftPulsed == null ? Visibility.Collapsed : Visibility.Visible;
            menuItemClearLeftPulsedBekesyCurve.Tag = tmpLeftPulsed;
            menuItemClearLeftPulsedBekesyCurve.IsEnabled = !testIsRunning;

            menuItemClearLeftSteadyBekesyCurve.Visibility = tmpLeftSteady == null ? Visibility.Collapsed : Visibility.Visible;
            menuItemClearLeftSteadyBekesyCurve.Tag = tmpLeftSteady;
            menuItemClearLeftSteadyBekesyCurve.IsEnabled = !testIsRunning;

            menuItemClearRightPulsedBekesyCurve.Visibility = tmpRightPulsed == null ? Visibility.Collapsed : Visibility.Visible;
            menuItemClearRightPulsedBekesyCurve.Tag = tmpRightPulsed;
            menuItemClearRightPulsedBekesyCurve.IsEnabled = !testIsRunning;

            menuItemClearRightSteadyBekesyCurve.Visibility = tmpRightSteady == null ? Visibility.Collapsed : Visibility.Visible;
            menuItemClearRightSteadyBekesyCurve.Tag = tmpRightSteady;
            menuItemClearRightSteadyBekesyCurve.IsEnabled = !testIsRunning;


        }

        private void contextMenuAudiogramClicked(object sender, RoutedEventArgs e)
        {
            // The Tag was set when the menu opened. Items whose Tag would be null are collapsed,
            // so only visible items reach here.
            var tag = ((sender as MenuItem).Tag as IToneAudiogram);
            BekesyDataHandler.Instance.ClearAudiogram(tag.MeasCond);
        }

        private void contextMenuBekesyClicked(object sender, RoutedEventArgs e)
        {
            // The curve stored in the Tag at menu opening is the one removed.
            BekesyDataHandler.Instance.ClearBekesyCurve((sender as MenuItem).Tag as BekesyCurve);
        }
    }

    /// <summary>
    /// A value snapshot of the current stimulus that the scatter graphs receive alongside the test
    /// data. Level is in whole units, after the division by 10.
    /// </summary>
    struct StimulusInfo
    {
        internal readonly int Frequency;
        internal readonly int Level;
        internal readonly bool IsLeft;
        internal readonly TPresentType PresentType;

        internal StimulusInfo(int frequency, int level, bool isLeft, TPresentType presentType)
        {
            Frequency = frequency;
            Level = level;
            IsLeft = isLeft;
            PresentType = presentType;
        }
    }
}
