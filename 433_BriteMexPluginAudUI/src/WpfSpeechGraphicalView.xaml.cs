/*
 * Drives a speech-audiometry view. It plots speech scores against presentation level, shows tone
 * audiograms, and, when the speech feature is licensed, the Spin and Spiq graphs. It also lets the
 * user add, edit, delete and mark speech points through the graph's context menu. Configuration,
 * measurement-settings, audiogram and kernel notifications arrive through the base class overrides
 * and are passed on to the legend handler, player and graphs. Edits made in the context menu are
 * written back through SpeechTestHandler.Instance.Audiometer, either as new measurement settings
 * or as stored or deleted data. The view's own state is the context-menu model, the selected score
 * tab, the task-pane flag and the last menu location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Emf2Xaml;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UI.Speech;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.WpfGraph;
using Application = System.Windows.Application;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for WpfSpeechGraphicalView.xaml
    /// </summary>
    public partial class WpfSpeechGraphicalView : SpeechSubViewBase
    {
        /// <summary>
        /// Shared by every instance of the view; used only to turn the stimulus EMF file into a
        /// drawable symbol whenever the side colour changes.
        /// </summary>
        private static readonly EMF2Xaml Emf2Xaml = new EMF2Xaml();

        /// <summary>
        /// Defaults to false. It is set from the configuration's CalculateWordsScore flag on every
        /// configuration or measurement update.
        /// </summary>
        public static readonly DependencyProperty IsWordScoreVisibleProperty =
            DependencyProperty.Register("IsWordScoreVisible", typeof(bool), typeof(WpfSpeechGraphicalView), new UIPropertyMetadata(false));

        /// <summary>
        /// The default model instance is created once in the property metadata, so every view that
        /// never sets its own value shares that one instance.
        /// </summary>
        public static readonly DependencyProperty SpeechGraphContextMenuViewModelProperty =
            DependencyProperty.Register("SpeechGraphContextMenuViewModel", typeof(SpeechGraphContextMenuModel), typeof(WpfSpeechGraphicalView), new UIPropertyMetadata(new SpeechGraphContextMenuModel()));

        /// <summary>
        /// Holds the last relative symbol size applied to speechGraph1, so UpdateControl can detect
        /// a change and rescale and refresh only then.
        /// </summary>
        private double _currentRelativeSymbolSize;
        /// <summary>
        /// Starts as Transparent, so the first real side colour always differs and forces the
        /// stimulus symbol to be built.
        /// </summary>
        private Color _stimulusSymbolColor = Colors.Transparent;
        private const string StimulusSymbolFn = @"Images\Stimulus.emf";
        /// <summary>
        /// Resolved once in the constructor as the folder one level above
        /// SymbolAppearance.SymbolPath, combined with the relative stimulus file name.
        /// </summary>
        private readonly string _fullStimulusSymbolPath;

        private readonly SpeechUpdater _graphUpdater;
        private readonly Speech.GraphLegendHandler _graphLegendHandler;
        /// <summary>
        /// Tracks the TaskPaneShown and TaskPaneHidden notifications; GetTaskPaneWidth uses it to
        /// size the layout on small screens.
        /// </summary>
        private bool _taskPaneShown = true;

        /// <summary>
        /// Stays null until a configuration arrives. UpdateControl for measurement settings and the
        /// context-menu opening both read CalculateWordsScore from it.
        /// </summary>
        private IConfiguration _config;
        private IMeasurementSettings _measurementSettings;
        /// <summary>
        /// Mouse position relative to the view, recorded when the manual-entry menu is opened by a
        /// click. Each menu command clears it, so the manual-entry close handler only acts when the
        /// menu was dismissed without a command.
        /// </summary>
        private Point? _menuLocation;

        public WpfSpeechGraphicalView()
        {
            // Appending the parent-folder segment and normalising with GetFullPath yields the
            // directory that contains SymbolPath.
            var symbolDir = System.IO.Path.GetFullPath(SymbolAppearance.SymbolPath + @"\..");
            _fullStimulusSymbolPath = System.IO.Path.Combine(symbolDir, StimulusSymbolFn);

            // Must run before any named control (graphLegend1, MyPlayer, speechGraph1 and so on)
            // is touched below.
            InitializeComponent();

            ShowWordLists = true;

            // The legend handler is told whether the view is in designer mode so it can behave
            // accordingly.
            _graphLegendHandler = new Speech.GraphLegendHandler(graphLegend1,
                                                                SpeechTestHandler.Instance.SimpleAudiometer,
                                                                AudService.Instance,
                                                                DesignerProperties.GetIsInDesignMode(this));
            // Legend and player commands all go through the same OnCommand handler from the base
            // class.
            _graphLegendHandler.Command += OnCommand;
            _graphLegendHandler.CommandRequest += OnCommandRequest;

            MyPlayer.Command += OnCommand;
            MyAudiogramPanel3.MyStengerBox.Command += OnCommand;

            // The play tab's score control hides the tested lists, while the result tab shows
            // them; ShowTestedListsScoreControl returns the latter.
            MyPlayScoreControl.ShowTestedLists = false;
            ResultViewScoreControl.ShowTestedLists = true;
            ScoreControlTabs.SelectionChanged += scoreControlTabs_SelectionChanged;

            _currentRelativeSymbolSize = GeneralViewOptions.Instance.RelativeSymbolSize;


            // The speech graph takes its absolute size from SpeechGraphHelper. The tone graphs
            // below use GetSymbolSize, so the two can differ.
            speechGraph1.SymbolSize = SpeechGraphHelper.CalcAbsoluteSymbolSize(_currentRelativeSymbolSize);
            // The returned updater is kept so UpdateControl can later set or clear its
            // NormCurveOffsetdB.
            _graphUpdater = SpeechUpdater.SetAsTheUpdaterFor(speechGraph1, 13);
            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(MyAudiogramPanel1.MyToneGraph);
            MyAudiogramPanel1.MyToneGraph.SymbolSize = GetSymbolSize();
            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(MyAudiogramPanel2.MyToneGraph);
            MyAudiogramPanel2.MyToneGraph.SymbolSize = GetSymbolSize();
            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(MyAudiogramPanel3.MyToneGraph);
            MyAudiogramPanel3.MyToneGraph.SymbolSize = GetSymbolSize();

            // Spin and Spiq updaters are attached only when the speech feature is licensed; the
            // update paths below check the same licence before updating those graphs.
            if (AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.Speech) == true)
            {
                SpinqUpdater.SetAsTheUpdaterFor(MySpinSpiqPanel.SpinGraph, SpeechPointMethod.Spin, 13);
                SpinqUpdater.SetAsTheUpdaterFor(MySpinSpiqPanel.SpiqGraph, SpeechPointMethod.Spiq, 13);
                SpinqUpdater.SetAsTheUpdaterFor(MyPlaySpinGraph, SpeechPointMethod.Spin, 13);
                SpinqUpdater.SetAsTheUpdaterFor(MyPlaySpiqGraph, SpeechPointMethod.Spiq, 13);
            }
        }

        /// <summary>
        /// Keeps the configuration, then lets the base class process it, then hands the model's
        /// configuration to the legend and the raw one to the player.
        /// </summary>
        protected override void ConfigurationChanged(IConfiguration configuration)
        {
            _config = configuration;
            base.ConfigurationChanged(configuration);
            _graphLegendHandler.Configuration = Model.Configuration;
            MyPlayer.SetConfig(configuration);
        }

        public bool IsWordScoreVisible
        {
            get { return (bool)GetValue(IsWordScoreVisibleProperty); }
            set { SetValue(IsWordScoreVisibleProperty, value); }
        }

        #region Updates

        /// <summary>
        /// Reapplies every configuration-dependent setting. Tone graph symbol sizes are refreshed
        /// only if they changed. The speech graph's symbol size and norm curves are rebuilt, and
        /// the graph is redrawn once at the end if the size changed or any norm curve was added.
        /// </summary>
        protected override void UpdateControl(IConfiguration config)
        {
            _config = config;
            base.UpdateControl(config);
            MyPlayer.UpdateControl(config);
            _graphLegendHandler.UpdateControl(config);
            if (MyAudiogramPanel1.MyToneGraph.SymbolSize != GetSymbolSize())
            {
                MyAudiogramPanel1.MyToneGraph.SymbolSize = GetSymbolSize();
                MyAudiogramPanel1.MyToneGraph.Refresh();
            }
            if (MyAudiogramPanel2.MyToneGraph.SymbolSize != GetSymbolSize())
            {
                MyAudiogramPanel2.MyToneGraph.SymbolSize = GetSymbolSize();
                MyAudiogramPanel2.MyToneGraph.Refresh();
            }
            if (MyAudiogramPanel3.MyToneGraph.SymbolSize != GetSymbolSize())
            {
                MyAudiogramPanel3.MyToneGraph.SymbolSize = GetSymbolSize();
                MyAudiogramPanel3.MyToneGraph.Refresh();
            }
            // With word lists hidden the score tabs are forced to index 2, and the
            // PlayScoreControlIsSelected setter will not switch tabs.
            if (!ShowWordLists)
            {
                ScoreControlTabs.SelectedIndex = 2;
            }

            bool graphNeedsRefresh = false;
            if (_currentRelativeSymbolSize != config.GeneralViewOptions.RelativeSymbolSize)
            {
                _currentRelativeSymbolSize = config.GeneralViewOptions.RelativeSymbolSize;
                speechGraph1.SymbolSize = SpeechGraphHelper.CalcAbsoluteSymbolSize(_currentRelativeSymbolSize);
                graphNeedsRefresh = true;
            }
            // Norm curves are cleared and re-added on every call, so switching a norm-data setting
            // to an empty curve removes the old one.
            speechGraph1.NormCurveShape.GraphDataSeries.Clear();

            var normData1 = SpeechNormData.Load(config.SpeechViewOptions.NormDataCurve1);
            var normData2 = SpeechNormData.Load(config.SpeechViewOptions.NormDataCurve2);
            bool norm1Exist = SpeechGraphHelper.AddNormCurve(normData1, speechGraph1.NormCurveShape.GraphDataSeries);
            bool norm2Exist = SpeechGraphHelper.AddNormCurve(normData2, speechGraph1.NormCurveShape.GraphDataSeries);

            speechGraph1.SpeechHorisontalRulerShape.Series.Clear();
            // Cleared first so the offset stays unset unless a ruler is drawn below.
            _graphUpdater.NormCurveOffsetdB = null;

            // Only one ruler is drawn: curve 1 wins when both exist, and curve 2 is used only when
            // curve 1 is missing. The updater offset is the value from findX50Pcnt divided by 10.
            if (BaseViewOptionsSingleton<SpeechViewOptions>.Instance.ShowNormDataRuler)
            {
                if (norm1Exist)
                {
                    SpeechGraphHelper.AddRuler(normData1, speechGraph1.SpeechHorisontalRulerShape.Series, 15, null);
                    _graphUpdater.NormCurveOffsetdB = (double)(SpeechGraphHelper.findX50Pcnt(normData1) / 10);
                }
                else if (norm2Exist)
                {
                    SpeechGraphHelper.AddRuler(normData2, speechGraph1.SpeechHorisontalRulerShape.Series, 15, null);
                    _graphUpdater.NormCurveOffsetdB = (double)(SpeechGraphHelper.findX50Pcnt(normData2) / 10);
                }
            }
            // Adding any norm curve forces a redraw even if the symbol size did not change.
            graphNeedsRefresh |= (norm1Exist || norm2Exist);

            IsWordScoreVisible = _config.SpeechMeasurementSettings.CalculateWordsScore;

            if (graphNeedsRefresh)
            {
                speechGraph1.Refresh(true);
            }
        }

        /// <summary>
        /// Reacts to new measurement settings. It returns early unless one of the listed
        /// speech-point or measuring-condition deltas is non-null, so unrelated changes don't
        /// redraw the graph. Otherwise it rebuilds the stimulus marker, redraws the speech graph
        /// and, when licensed, updates the Spin and Spiq graphs.
        /// </summary>
        protected override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            _measurementSettings = meas;
            base.UpdateControl(meas, deltaMeas);
            MyPlayer.UpdateControl(meas, deltaMeas);
            _graphLegendHandler.UpdateControl(meas, deltaMeas);

            if (deltaMeas.SpeechPoint.Intensity1 == null
                && deltaMeas.SpeechPoint.Intensity2 == null
                && deltaMeas.SpeechPoint.Score == null
                && deltaMeas.MeasCond.SignalType1 == null
                && deltaMeas.MeasCond.SignalType2 == null
                && deltaMeas.MeasCond.TransType1 == null
                && deltaMeas.MeasCond.TransType2 == null
                && deltaMeas.MeasCond.SignalOutput1 == null
                && deltaMeas.MeasCond.SignalOutput2 == null
                && deltaMeas.MeasCond.MultiSpeakerSaveAs == null
                && deltaMeas.MeasCond.UseMultiSpeaker == null
                && deltaMeas.SpeechPoint.Method == null)
            {
                return;
            }

            // The stimulus symbol is reinterpreted from the EMF file only when the side colour
            // changes. The cached brush and symbol are reused for the marker below.
            Color color = MeasCondHelper.GetSide(meas.MeasCond).ToColor();
            if (!color.Equals(_stimulusSymbolColor))
            {
                _stimulusSymbolColor = color;
                speechGraph1.SideBrush = new SolidColorBrush(color);
                speechGraph1.StimulusSymbol = Emf2Xaml.Interpret(_fullStimulusSymbolPath, color, Colors.White, null, ToneShape.GetMediaColorFromStatus(ToneShape.PointStatus.NR, false, true));
            }

            // Integer division: a Score of 5000 gives 50, and an AveragedAdaptiveLevel of -35
            // gives -3 because C# truncates toward zero. The marker is placed at x = SNR and y =
            // score.
            int threshold = meas.SpeechPoint.Score / 100;
            int currentSnr = meas.SpeechPoint.AveragedAdaptiveLevel / 10;
            speechGraph1.StimulusShape.SymbolPoint = new WpfSymbolPoint(currentSnr, threshold, new Pen(speechGraph1.SideBrush, 1), speechGraph1.StimulusSymbol, new Point(0, 0));
            IsWordScoreVisible = _config.SpeechMeasurementSettings.CalculateWordsScore;
            // Applied before the refresh so the graph shown for play matches the measurement's
            // method.
            ToggleGraphInSelectedForPlay(meas.SpeechPoint.Method);
            speechGraph1.Refresh(true);

            // The summary Spin/Spiq panel is fed every stored speech measurement, while the play
            // graphs get only the current settings.
            var allSpeechMeasurement = AudService.Instance.Audiogram.Speech.SpeechMeasurements;
            if (allSpeechMeasurement != null && AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.Speech) == true)
            {
                MySpinSpiqPanel.SpinGraph.Update(allSpeechMeasurement);
                MySpinSpiqPanel.SpiqGraph.Update(allSpeechMeasurement);

                MyPlaySpinGraph.Update(meas);
                MyPlaySpiqGraph.Update(meas);
            }
        }

        /// <summary>
        /// Pushes a whole audiogram to all graphs. The three tone panels share the same tone list,
        /// and the play graphs reuse the last measurement settings seen by UpdateControl, which may
        /// still be null if none arrived.
        /// </summary>
        protected override void UpdateView(IAudioMeasurement audiogram)
        {
            _graphLegendHandler.UpdateView(audiogram);
            MyAudiogramPanel1.MyToneGraph.Update(audiogram.Tone.AudiogramList);
            MyAudiogramPanel2.MyToneGraph.Update(audiogram.Tone.AudiogramList);
            MyAudiogramPanel3.MyStengerBox.UpdateView(audiogram);
            MyAudiogramPanel3.MyToneGraph.Update(audiogram.Tone.AudiogramList);
            speechGraph1.Update(audiogram.Speech.SpeechMeasurements);
            if (AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.Speech) == true)
            {
                MySpinSpiqPanel.SpinGraph.Update(audiogram.Speech.SpeechMeasurements);
                MySpinSpiqPanel.SpiqGraph.Update(audiogram.Speech.SpeechMeasurements);
                MyPlaySpinGraph.Update(_measurementSettings);
                MyPlaySpiqGraph.Update(_measurementSettings);
            }
        }

        /// <summary>
        /// The legend handler sees each notification before this view's own layout handling.
        /// </summary>
        public override void UpdateFromKernel(NotificationId notification)
        {
            _graphLegendHandler.UpdateFromKernel(notification);
            UpdateThisFromKernel(notification);
        }

        /// <summary>
        /// Records task-pane visibility, then caps the layout width on screens no wider than 1500.
        /// For example, a 1366-wide working area with the pane shown gives OuterGrid a MaxWidth of
        /// 1366 - 240 = 1126, and MyTabPanel gets 1126 minus the splitter, the left grid and 20.
        /// Larger screens, or no screen found, leave the widths untouched.
        /// </summary>
        private void UpdateThisFromKernel(NotificationId notification)
        {
            switch (notification)
            {
                case NotificationId.TaskPaneHidden:
                    _taskPaneShown = false;
                    break;
                case NotificationId.TaskPaneShown:
                    _taskPaneShown = true;
                    break;
            }

            var screen = GuiTools.WpfUtil.GetCurrentScreen(this);
            if (screen == null || screen.WorkingArea.Width > 1500)
            {
                return;
            }

            MyTabPanel.HorizontalAlignment = HorizontalAlignment.Left;

            double taskPaneWidth = GetTaskPaneWidth();
            // The width never drops below 200, however narrow the working area.
            double maxWidth = Math.Max(200, screen.WorkingArea.Width - taskPaneWidth);
            OuterGrid.MaxWidth = maxWidth;
            MyTabPanel.MaxWidth = maxWidth - (MiddleSplitter.ActualWidth + LeftGrid.ActualWidth + 20);
        }

        /// <summary>
        /// Returns the fixed pane width 240 while the task pane is shown, otherwise 0.
        /// </summary>
        private int GetTaskPaneWidth()
        {
            if (!_taskPaneShown)
            {
                return 0;
            }
            return 240;
        }

        #endregion

        /// <summary>
        /// Turns a left click on the graph into a possible stored speech point. The clicked
        /// intensity is converted to tenths and snapped to the device's level step: 42.3 with a
        /// step of 50 gives round(423 / 50) * 50 = 400. The clicked score is rounded and converted
        /// with TPct100.
        /// </summary>
        private void speechGraph1_GraphMouseLeftButtonDown(object sender, SpeechPointArgs e)
        {
            IMeasurementSettings measurementSettings;
            SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out measurementSettings);
            short levelInt = (short)(Math.Round((e.Intensity * 10) / measurementSettings.LevelStep) * measurementSettings.LevelStep);
            short threshold = MeasurementSettingsHelper.TPct100((int)Math.Round(e.Score));
            bool deviceIsDCX750 = SpeechTestHandler.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.DC750;

            SpeechTestHandler.Instance.Audiometer.PossiblyStoreSpeechPoint(levelInt, threshold);

            // On the audiometer model checked by deviceIsDCX750, with masking on, the context menu
            // is opened in code. Its Closed event is hooked to the manual-entry handler, and the
            // mouse position is saved for that handler's bounds check.
            if (deviceIsDCX750 && MeasCondHelper.IsMaskingOn(measurementSettings))
            {
                speechGraph1_ContextMenuOpening(sender, new RoutedEventArgs());
                speechGraph1.ContextMenu.PlacementTarget = speechGraph1;
                speechGraph1.ContextMenu.IsOpen = true;
                speechGraph1.ContextMenu.Closed += speechGraph1_ContextMenuClosingManualEntry;
                _menuLocation = Mouse.GetPosition(this);
            }
        }

        /// <summary>
        /// Absolute tone-graph symbol size: twice the combined shape size scaled by the relative
        /// percentage. A combined size of 8 at 100 percent gives 16.
        /// </summary>
        static double GetSymbolSize()
        {
            return 2 * ShapeSettings.Default.SymbolSizeCombined * GeneralViewOptions.Instance.RelativeSymbolSize / 100;
        }

        public SpeechGraphContextMenuModel SpeechGraphContextMenuViewModel
        {
            get { return (SpeechGraphContextMenuModel)GetValue(SpeechGraphContextMenuViewModelProperty); }
            set { SetValue(SpeechGraphContextMenuViewModelProperty, value); }
        }

        #region Score controls

        /// <summary>
        /// Normally the content of the selected tab. During a tab change, the override field
        /// supplies the newly added tab's control instead.
        /// </summary>
        internal override SpeechScoreControl SelectedScoreControl
        {
            get
            {
                return theRealSelectedScoreControl ?? ScoreControlTabs.SelectedContent as SpeechScoreControl;
            }
        }
        private SpeechScoreControl theRealSelectedScoreControl;

        /// <summary>
        /// Sets the override only for the duration of FireScoreChanged, so listeners read the
        /// control of the tab just selected. It is then cleared so later reads fall back to
        /// SelectedContent. Changes with no added item, or whose tab does not hold a score control,
        /// are ignored.
        /// </summary>
        private void scoreControlTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            TabItem newSelectedTab = e.AddedItems[0] as TabItem;
            if (newSelectedTab == null || !(newSelectedTab.Content is SpeechScoreControl))
            {
                return;
            }
            theRealSelectedScoreControl = (SpeechScoreControl)newSelectedTab.Content;
            FireScoreChanged();
            theRealSelectedScoreControl = null;
        }

        internal override SpeechScoreControl ShowTestedListsScoreControl
        {
            get { return ResultViewScoreControl; }
        }

        internal override SpeechScoreControl PlayScoreControl
        {
            get { return MyPlayScoreControl; }
        }

        internal override void OnPlayStarting(object sender, EventArgs e)
        {
            PlayScoreControlIsSelected = true;
        }

        /// <summary>
        /// Compares against the play control. The setter switches to tab 0 (play) or 1 only when
        /// the value actually changes and word lists are shown.
        /// </summary>
        internal override bool PlayScoreControlIsSelected
        {
            get
            {
                return ((this.SelectedScoreControl == this.PlayScoreControl));
            }
            set
            {
                if (value != PlayScoreControlIsSelected && ShowWordLists)
                {
                    ScoreControlTabs.SelectedIndex = value ? 0 : 1;
                }
            }
        }
        #endregion

        protected override void SetPta(PtaInfo ptaInfo)
        {
            MyAudiogramPanel1.MyPtaTable.SetPta(ptaInfo);
            MyAudiogramPanel2.MyPtaTable.SetPta(ptaInfo);
            MyAudiogramPanel3.MyPtaTable.SetPta(ptaInfo);
        }

        protected override void SetSii(int siiLeft, int siiRight)
        {
            MyAudiogramPanel1.MyPtaTable.SetSii(siiLeft, siiRight);
            MyAudiogramPanel2.MyPtaTable.SetSii(siiLeft, siiRight);
            MyAudiogramPanel3.MyPtaTable.SetSii(siiLeft, siiRight);
        }

        /// <summary>
        /// Fills the shared context-menu model with the speech points under the cursor, or cancels
        /// the menu by setting Handled. The menu is suppressed when there is no connected
        /// audiometer, or one that can neither be controlled nor set a speech measurement type. It
        /// is also suppressed when nothing is hit and the masking fallback does not apply.
        /// </summary>
        private void speechGraph1_ContextMenuOpening(object sender, RoutedEventArgs e)
        {
            if(sender == null)
            {
                return;
            }

            // Moves keyboard focus to the graph, so the menu's key handling, such as Escape, goes
            // to this view.
            var parent = sender as FrameworkElement;
            if (parent != null)
            {
                Keyboard.Focus(parent);
            }

            IAudioDevice audiometer = SpeechTestHandler.Instance.Audiometer;
            if (audiometer == null || !audiometer.Connected || (!audiometer.DeviceCapabilities.CanBeControlled && !audiometer.DeviceCapabilities.CanSetSpeechMeasurementType))
            {
                e.Handled = true;
                return;
            }

            IMeasurementSettings meas;
            audiometer.GetMeasurementSettings(out meas);
            bool deviceIsDcx750 = audiometer.DeviceCapabilities.Audiometer == Audiometers.DC750;
            bool maskingOn = MeasCondHelper.IsMaskingOn(meas);
            bool visibleWordsScore = _config.SpeechMeasurementSettings.CalculateWordsScore;
            // Only a ContextMenuEventArgs carries a cursor. When the menu is opened from the
            // left-click path, no hit test is done and only the masking fallback can add a point.
            Point? cursorPos = null;
            if (e is ContextMenuEventArgs)
            {
                cursorPos = new Point((e as ContextMenuEventArgs).CursorLeft, (e as ContextMenuEventArgs).CursorTop);
            }

            SpeechGraphContextMenuModel model = SpeechGraphContextMenuViewModel;
            model.ContextMenuPoints.Clear();

            // The hit area is a square one symbol size wide, centred on the cursor after
            // converting it to data coordinates, with intensity in dB and score in percent.
            if (cursorPos != null && speechGraph1.PrimaryTransformer.CurveRect.Contains(cursorPos.Value))
            {
                Point dataPoint = speechGraph1.PrimaryTransformer.Canvas2Data(cursorPos.Value);
                var valueRect = new Rect(dataPoint, new Size(speechGraph1.SymbolSize, speechGraph1.SymbolSize));
                valueRect.Offset(-speechGraph1.SymbolSize / 2, -speechGraph1.SymbolSize / 2);
                var measurements = AudService.Instance.Audiogram.Speech.SpeechMeasurements;
                foreach (ISpeechMeasurement measurement in measurements)
                {
                    if (measurement.Type == SpeechMeasurementType.SpeechPresentationLevelDependentScore
                        || measurement.Type == SpeechMeasurementType.SpeechPresentationLevelIndependentScore)
                    {
                        // Score-type curves match a point whose intensity in tenths, divided by
                        // 10, and score percentage fall inside the square. At most one point per
                        // measurement is taken.
                        ISpeechPoint speechPoint = measurement.Curve.FirstOrDefault(p => valueRect.Contains(p.Intensity1 / 10, p.ScorePercentage));
                        if (speechPoint != null)
                        {
                            AddpointToContextMenu(model, measurement, speechPoint, visibleWordsScore);
                        }
                    }
                    else if (measurement.Type == SpeechMeasurementType.SISI
                        || measurement.Type == SpeechMeasurementType.DLI_experimental
                        || measurement.Type == SpeechMeasurementType.MLD_experimental)
                    {
                        double intensityMin = speechGraph1.PrimaryTransformer.YMin;
                        double intensityMax = speechGraph1.PrimaryTransformer.YMax;
                        // For SISI, DLI and MLD curves only the level matters. Each point becomes
                        // a vertical band one unit wide covering the whole Y range, so any cursor
                        // height at that level hits it.
                        ISpeechPoint speechPoint = measurement.Curve.FirstOrDefault(p => valueRect.IntersectsWith(new Rect(p.Intensity1 / 10.0, intensityMin, 1, intensityMax - intensityMin)));
                        if (speechPoint != null)
                        {
                            AddpointToContextMenu(model, measurement, speechPoint, visibleWordsScore);
                        }
                    }
                }
            }
            // When nothing was hit and this device has masking on, a point is built from the
            // current measurement settings, so the menu still opens for manual entry.
            if (maskingOn && deviceIsDcx750 && model.ContextMenuPoints.Count == 0)
            {
                var measurement = new SpeechMeasurement(new SpeechAudiogramCurve(), new MeasCond(meas.MeasCond));
                var speechPoint = new SpeechPoint(meas.SpeechPoint);
                AddpointToContextMenu(model, measurement, speechPoint, visibleWordsScore);
            }
            else if (model.ContextMenuPoints.Count == 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The order must line up with the ear index computed in AddpointToContextMenu: 0 left, 1
        /// right, 2 anything else.
        /// </summary>
        private static readonly string[] EarText = new string[] { WpfStringResource.Left, WpfStringResource.Right, WpfStringResource.Binaural };
        private static readonly string[] TransTypeText = new string[] { WpfStringResource.AC, WpfStringResource.BC, WpfStringResource.SF };
        /// <summary>
        /// Indexed directly by the integer value of measurement.Type, so this array has to follow
        /// that enum's order.
        /// </summary>
        private static readonly string[] MeasTypeText = new string[] { WpfStringResource.SDT, WpfStringResource.SRT, WpfStringResource.MCL, WpfStringResource.UCL, WpfStringResource.WRS, string.Empty };

        /// <summary>
        /// Builds one editable menu entry from a measurement and one of its points, adds it to the
        /// model and makes it the selected point, so the last one added ends up selected. Levels
        /// stored in tenths are shown in dB, and -32767 is shown as NaN. Score, words score and the
        /// NR/CNT/DNT inserts are enabled only for the two score-type measurements.
        /// </summary>
        private static void AddpointToContextMenu(SpeechGraphContextMenuModel model, ISpeechMeasurement measurement, ISpeechPoint sp, bool visibleWordsScore)
        {
            bool isSRT_SDT = measurement.Type == SpeechMeasurementType.SpeechPresentationLevelDependentScore
                             || measurement.Type == SpeechMeasurementType.SpeechPresentationLevelIndependentScore;

            var point = new SpeechGraphContextMenupoint();
            point.MeasurementId = measurement.Index;
            point.LevelEnabled = true;
            point.Level = sp.Intensity1 != -32767 ? sp.Intensity1 / 10.0 : double.NaN;

            point.Level2Enabled = (sp.Intensity2 != -32767);
            point.Level2 = point.Level2Enabled ? sp.Intensity2 / 10.0 : double.NaN;
            
            point.ScoreEnabled = isSRT_SDT;
            point.Score = point.ScoreEnabled ? sp.ScorePercentage : double.NaN;
            
            point.WordsScoreEnabled = isSRT_SDT;
            // The inner null check on the point sits after earlier dereferences of the same point,
            // so only the enabled flag decides the result here.
            point.WordsScore = point.WordsScoreEnabled
                ? sp != null ? CalculateTheWordsScore(sp) : double.NaN
                : double.NaN;

            point.WordsScoreVisibility = visibleWordsScore;
            point.SnrMode = measurement.MeasCond.SpeechMeasurementSnrMode;
            // SNR is shown only when the SNR mode is not Averaged; otherwise it is NaN.
            point.SNR = measurement.MeasCond.SpeechMeasurementSnrMode != SnrMode.Averaged
                ? measurement.MeasCond.SpeechMeasurementSNRinDB
                : double.NaN;

            point.DeletePointEnabled = true;
            point.DeleteCurveEnabled = true;
            point.InsertNREnabled = isSRT_SDT;
            point.InsertCNTEnabled = isSRT_SDT;
            point.InsertDNTEnabled = isSRT_SDT;

            var symbol = WpfSpeechSymbolProvider.Convert(measurement.MeasCond, sp);
            point.Symbol = WpfSpeechSymbolProvider.Instance.GetClonedCachedUIElement(symbol, Colors.White);
            // The transducer group's integer value indexes TransTypeText directly.
            int link = (int)measurement.MeasCond.GetTransducer().GetTransducerGroupFrom();
            int ear = measurement.MeasCond.IsLeft()? 0 : measurement.MeasCond.IsRight() ? 1 : 2;
            point.TestType = measurement.Type.Convert();
            point.Side = measurement.Side.Convert();
            point.Aided = measurement.Aiding.Convert();
            point.Text = MeasTypeText[(int)measurement.Type] + ", " + EarText[ear] + ", " + TransTypeText[link];

            // Snapshots the entry's values so RollBack can restore them when the menu is cancelled
            // with Escape or the cancel command.
            point.TransBegin();

            model.ContextMenuPoints.Add(point);
            model.SelectedPoint = point;
        }

        /// <summary>
        /// Percentage of presented sentences whose every item was scored: 4 presented with 3 fully
        /// scored gives round(75) = 75. With no presented sentences, both counts are 0 and the 0.0
        /// / 0 division yields NaN.
        /// </summary>
        private static double CalculateTheWordsScore(ISpeechPoint sp)
        {
            int total = sp.InternalSpeechSentenceList.SentenceDataList.ToList().Count(b => b.HasBeenPresented.Equals(true));
            int totalAllScored = 0;
            sp.InternalSpeechSentenceList.SentenceDataList.ToList().ForEach(a =>
            {
                if (a.HasBeenPresented && a.ScoreCount > 0 && a.ScoreCount == a.TotalCount)
                {
                    totalAllScored++;
                }
            });
            return Math.Round((double)totalAllScored / total * 100);
        }

        /// <summary>
        /// Runs when the menu opened by a left click closes. It unhooks itself first, so early
        /// returns still leave it detached. Input is applied only if the menu location was recorded
        /// and the mouse is inside the menu's bounds. It then pushes any changed values to the
        /// device, re-reads the settings and stores the point as a new manual entry.
        /// </summary>
        private void speechGraph1_ContextMenuClosingManualEntry(object sender, RoutedEventArgs e)
        {
            speechGraph1.ContextMenu.Closed -= speechGraph1_ContextMenuClosingManualEntry;
            SpeechGraphContextMenuModel model = SpeechGraphContextMenuViewModel;
            IMeasurementSettings meas1;
            SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas1);
            var newPoint = new SpeechPoint();

            var point = model.SelectedPoint;

            if (point != null)
            {
                var contextMenu = sender as ContextMenu;
                if (contextMenu == null || !_menuLocation.HasValue)
                    return;

                var menuBounds = new Rect(_menuLocation.Value, new Point(_menuLocation.Value.X + contextMenu.ActualWidth, _menuLocation.Value.Y + contextMenu.ActualHeight));
                if (!menuBounds.Contains(Mouse.GetPosition(this)))
                    return;

                // The menu works in dB and percent, while the stored point uses tenths of dB and
                // hundredths of percent: 42.5 dB becomes 425, and 50 percent becomes 5000.
                if (point.LevelEnabled)
                {
                    newPoint.Intensity1 = (short)(point.Level * 10);
                }
                if (point.Level2Enabled)
                {
                    newPoint.Intensity2 = (short)(point.Level2 * 10);
                }
                if (point.ScoreEnabled)
                {
                    newPoint.Score = (short)(point.Score * 100);
                }

                UpdateMeasurementSettings(newPoint, (short)point.SNR, meas1.SpeechPoint, meas1.MeasCond.SpeechMeasurementSNRinDB);
                // Re-read so the stored measuring condition reflects any settings just sent by
                // UpdateMeasurementSettings.
                SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas1);
                SpeechTestHandler.Instance.Audiometer.StoreDataManual(DataModifyType.Create, meas1.MeasCond, meas1.TonePoint, newPoint, null, null, null);
            }
            speechGraph1.ContextMenu.Closed -= speechGraph1_ContextMenuClosingManualEntry;
        }

        /// <summary>
        /// Sends new settings to the audiometer only when intensity 1, intensity 2, score or SNR
        /// differs from the old values. Only those four fields are copied into the otherwise fresh
        /// settings object.
        /// </summary>
        private void UpdateMeasurementSettings(SpeechPoint newSp, short newSnr, ISpeechPoint oldSp, short oldSnr)
        {
            var newMeas = new MeasurementSettings(false);
            if (oldSp.Intensity1 != newSp.Intensity1
                || oldSp.Intensity2 != newSp.Intensity2
                || oldSp.Score != newSp.Score
                || oldSnr != newSnr)
            {
                newMeas.MeasCond.SpeechMeasurementSNRinDB = newSnr;
                newMeas.SpeechPoint.Intensity1 = newSp.Intensity1;
                newMeas.SpeechPoint.Intensity2 = newSp.Intensity2;
                newMeas.SpeechPoint.Score = newSp.Score;
                SpeechTestHandler.Instance.Audiometer.SetMeasurementSettings(newMeas);
            }
        }

        /// <summary>
        /// Commits every modified menu entry when the context menu closes. Each entry's stored
        /// point is found by its original level. On the deviceIsDCX750 model, a missing measurement
        /// or point falls back to the current settings. If any modified entry still has no point,
        /// the loop stops there and the remaining entries are not stored. The model is cleared
        /// afterwards.
        /// </summary>
        private void speechGraph1_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            SpeechGraphContextMenuModel m = SpeechGraphContextMenuViewModel;
            IEnumerable<ISpeechMeasurement> measurements = AudService.Instance.Audiogram.Speech.SpeechMeasurements.ToList();
            IMeasurementSettings meas;
            SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas);
            bool deviceIsDCX750 = SpeechTestHandler.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.DC750;

            foreach (SpeechGraphContextMenupoint mp in m.ContextMenuPoints)
            {
                if (mp.IsPointModified())
                {
                    ISpeechMeasurement measurement = GetMeasurement(measurements, mp);
                    ISpeechPoint speechPoint = null;
                    if (measurement != null)
                    {
                        // Points are matched by exact intensity in tenths against the original
                        // level times 10, so a fractional level that does not map to a whole tenth
                        // will not match.
                        speechPoint = measurement.Curve.FirstOrDefault(p => p.Intensity1 == mp.OriginalPoint.Level*10);
                    }
                        
                    if(deviceIsDCX750 && speechPoint == null)
                    {
                        if (measurement == null)
                        {
                            measurement = new SpeechMeasurement(new SpeechAudiogramCurve(), new MeasCond(meas.MeasCond));
                        }
                        if (speechPoint == null)
                        {
                            speechPoint = meas.SpeechPoint;
                        }
                    }

                    if (speechPoint == null)
                    {
                        break;
                    }

                    var newPoint = new SpeechPoint(speechPoint);
                    if (mp.LevelEnabled)
                    {
                        newPoint.Intensity1 = (short)(mp.Level * 10);
                    }
                    if (mp.Level2Enabled)
                    {
                        newPoint.Intensity2 = (short)(mp.Level2 * 10);
                    }
                    if(mp.ScoreEnabled)
                    {
                        newPoint.Score = (short) (mp.Score*100);
                    }
                    var newMeasCond = new MeasCond(measurement.MeasCond);
                    if(mp.SNREnabled)
                    {
                        newMeasCond.SpeechMeasurementSNRinDB = (short)mp.SNR;
                    }
                    // On this device the edit is also applied as live settings, and the SNR stored
                    // is the one the device reports afterwards.
                    if (deviceIsDCX750)
                    {
                        UpdateMeasurementSettings(newPoint, newMeasCond.SpeechMeasurementSNRinDB.Value, meas.SpeechPoint, meas.MeasCond.SpeechMeasurementSNRinDB);
                        SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas);
                        newMeasCond.SpeechMeasurementSNRinDB = meas.MeasCond.SpeechMeasurementSNRinDB;
                    }

                    // A changed level records the original point in OldSpeechPoint and stores with
                    // DataModifyType.Delete. An unchanged level stores with Create.
                    bool createNewPoint = mp.LevelEnabled && (mp.Level != mp.OriginalPoint.Level);

                    if (createNewPoint)
                    {
                        SpeechTestHandler.Instance.OldSpeechPoint = GetPoint(mp, mp.OriginalPoint.Level);
                    }
                    var dataModifyType = createNewPoint 
                        ? DataModifyType.Delete 
                        : DataModifyType.Create;
                    SpeechTestHandler.Instance.Audiometer.StoreDataManual(dataModifyType, newMeasCond, meas.TonePoint, newPoint,
                                                                               null,
                                                                               null,
                                                                               null);
                }
            }

            m.SelectedPoint = null;
            m.ContextMenuPoints.Clear();
        }

        /// <summary>
        /// Clearing the menu location makes the manual-entry close handler ignore this close.
        /// </summary>
        private void DeletePoint_Click(object sender, RoutedEventArgs e)
        {
            _menuLocation = null;
            SpeechGraphContextMenuModel m = SpeechGraphContextMenuViewModel;

            DeletePoint(m.SelectedPoint);
        }

        /// <summary>
        /// Deletes the stored point that matches the entry's measurement and level. If no such
        /// point exists, nothing is done.
        /// </summary>
        private void DeletePoint(SpeechGraphContextMenupoint menuPoint)
        {
            var point = GetPoint(menuPoint);
            if (point == null)
            {
                return;
            }
            ISpeechMeasurement measurement = GetMeasurement(AudService.Instance.Audiogram.Speech.SpeechMeasurements, menuPoint);
            IMeasurementSettings meas;
            SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas);
            var deleteMeasSet = new MeasurementSettings(new MeasCond(measurement.MeasCond), (TonePoint)meas.TonePoint, (SpeechPoint)point, null, null, null, false);
            SpeechTestHandler.Instance.Audiometer.DeleteData(deleteMeasSet);
        }

        /// <summary>
        /// Looks up the point as it was at the given level rather than the entry's current,
        /// possibly edited, level.
        /// </summary>
        private ISpeechPoint GetPoint(SpeechGraphContextMenupoint menuPoint, double level)
        {
            var p = SpeechGraphContextMenupoint.CreatePoint(menuPoint, level);
            return GetPoint(p);
        }

        /// <summary>
        /// Finds the matching measurement, then the first point whose intensity in tenths equals
        /// the entry's level times 10. Returns null when either is missing.
        /// </summary>
        private ISpeechPoint GetPoint(SpeechGraphContextMenupoint menuPoint)
        {
            ISpeechMeasurement measurement = GetMeasurement(AudService.Instance.Audiogram.Speech.SpeechMeasurements, menuPoint);
            if (measurement == null)
                return null;
            return measurement.Curve.FirstOrDefault(p => p.Intensity1 == menuPoint.Level * 10);
        }

        /// <summary>
        /// Deletes the whole curve whose measuring condition matches the selected entry's
        /// measurement. If no measurement matches, nothing is done.
        /// </summary>
        private void DeleteCurve_Click(object sender, RoutedEventArgs e)
        {
            _menuLocation = null;
            SpeechGraphContextMenuModel m = SpeechGraphContextMenuViewModel;

            ISpeechMeasurement measurement = GetMeasurement(AudService.Instance.Audiogram.Speech.SpeechMeasurements, m.SelectedPoint);
            if (measurement == null)
                return;
            IMeasurementSettings meas;
            SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas);
            var deleteMeasSet = new MeasurementSettings(new MeasCond(measurement.MeasCond), new TonePoint(meas.TonePoint), null, null, null, null, false);
            SpeechTestHandler.Instance.Audiometer.DeleteCurve(deleteMeasSet);
        }

        private void InsertNR_Click(object sender, RoutedEventArgs e)
        {
            InsertPoint(TPointStatus.NR);
        }

        private void InsertDNT_Click(object sender, RoutedEventArgs e)
        {
            InsertPoint(TPointStatus.DNT);
        }

        private void InsertCNT_Click(object sender, RoutedEventArgs e)
        {
            InsertPoint(TPointStatus.CNT);
        }

        /// <summary>
        /// Stores a copy of the selected point with its status replaced by NR, DNT or CNT. On the
        /// deviceIsDCX750 model, a missing measurement or point is taken from the current settings;
        /// otherwise a missing point cancels the insert.
        /// </summary>
        private void InsertPoint(TPointStatus status)
        {
            _menuLocation = null;
            SpeechGraphContextMenuModel m = SpeechGraphContextMenuViewModel;
            ISpeechMeasurement measurement = GetMeasurement(AudService.Instance.Audiogram.Speech.SpeechMeasurements, m.SelectedPoint);
            ISpeechPoint speechPoint = null;
            if (measurement != null)
            {
                speechPoint = measurement.Curve.FirstOrDefault(candidate => candidate.Intensity1 == m.SelectedPoint.Level * 10);
            }
            IMeasurementSettings meas;
            SpeechTestHandler.Instance.Audiometer.GetMeasurementSettings(out meas);
            if (SpeechTestHandler.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.DC750)
            {
                if (measurement == null)
                {

                    measurement = new SpeechMeasurement(new SpeechAudiogramCurve(), new MeasCond(meas.MeasCond));
                }
                if (speechPoint == null)
                {

                    speechPoint = meas.SpeechPoint;
                }
            }
            if (speechPoint == null)
            {
                return;
            }
            var p = new SpeechPoint(speechPoint);
            p.Status = status;

            SpeechTestHandler.Instance.Audiometer.StoreDataManual(DataModifyType.Create, measurement.MeasCond, meas.TonePoint, p, null, null, null);
        }

        /// <summary>
        /// Returns the first measurement matching the entry, or null when none does.
        /// </summary>
        private static ISpeechMeasurement GetMeasurement(IEnumerable<ISpeechMeasurement> speechMeasurements, SpeechGraphContextMenupoint point)
        {
            return speechMeasurements.FirstOrDefault(speechMeasurement => Match(speechMeasurement, point));
        }

        /// <summary>
        /// A measurement matches only when its index, test type, aiding and side all agree with the
        /// entry.
        /// </summary>
        private static bool Match(ISpeechMeasurement sm, SpeechGraphContextMenupoint point)
        {
            return (sm.Index == point.MeasurementId)
                   && point.TestType.SpeechTestTypeEquality(sm.Type)
                   && point.Aided.AidedEquality(sm.Aiding)
                   && point.Side.EarEquality(sm.Side);
        }

        private void CancelMethod(object sender, ExecutedRoutedEventArgs e)
        {
            RollBack();
        }

        /// <summary>
        /// Restores the selected entry's values from the snapshot taken by TransBegin and clears
        /// the menu location.
        /// </summary>
        private void RollBack()
        {
            _menuLocation = null;
            SpeechGraphContextMenuViewModel.SelectedPoint.TransRollback();
        }

        /// <summary>
        /// Escape undoes the current entry's edits before the menu closes, so the closing handler
        /// sees the point as unmodified.
        /// </summary>
        private void ContextMenu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                RollBack();
            }
        }
    }
}
