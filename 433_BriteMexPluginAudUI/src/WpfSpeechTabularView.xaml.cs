/*
 * Speech sub-view that holds three audiogram panels, Spin and Spiq graphs, a speech player, score
 * control tabs and a result table, and passes every configuration, measurement-settings and
 * audiogram update on to them. A ResultHandler owns the result table, and its commands and store
 * requests are relayed out through this view's events. Tone graph symbol sizes follow the current
 * view options. The result table is resized when the view's size changes and on each view update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UI.Speech;
using BriteMex.Plugin.Aud.UI.Speech.View;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for WpfSpeechTabularView.xaml
    /// </summary>
    public partial class WpfSpeechTabularView : SpeechSubViewBase
    {
        /// <summary>
        /// Created once in the constructor around resultTable1; its Command and StoreRequested
        /// events are relayed out through this view.
        /// </summary>
        private readonly ResultHandler _resultHandler;
        /// <summary>
        /// Last settings received by UpdateControl(meas, deltaMeas). UpdateView passes them to the
        /// play graphs, so the field is null until that overload has run.
        /// </summary>
        private IMeasurementSettings _measurementSettings;

        /// <summary>
        /// When non-null, it takes precedence over the tab-based choice in SelectedScoreControl.
        /// </summary>
        private SpeechScoreControl _theRealSelectedScoreControl;

        /// <summary>
        /// The XAML is loaded first because every later step uses named controls. Then command
        /// relays are wired, each score control is told whether it shows tested lists, and updaters
        /// are registered for all tone, Spin and Spiq graphs.
        /// </summary>
        public WpfSpeechTabularView()
        {
            InitializeComponent();

            ShowWordLists = true;

            // The design-mode flag and the user-test lock state are read once, at construction.
            _resultHandler = new ResultHandler(resultTable1, SpeechTestHandler.Instance.SimpleAudiometer, AudService.Instance, AudKernelAccess.Instance.GetIfUserTestsAreLocked(), DesignerProperties.GetIsInDesignMode(this));

            _resultHandler.Command += OnCommand;
            _resultHandler.StoreRequested += (sender, e) => FireStoreRequested(e.Value);

            MySpeechPlayer.Command += OnCommand;

            MyAudiogramPanel3.MyStengerBox.Command += OnCommand;

            MyPlayScoreControl.ShowTestedLists = false;
            ResultViewScoreControl.ShowTestedLists = true;

            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(MyAudiogramPanel1.MyToneGraph);
            MyAudiogramPanel1.MyToneGraph.SymbolSize = GetSymbolSize();
            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(MyAudiogramPanel2.MyToneGraph);
            MyAudiogramPanel2.MyToneGraph.SymbolSize = GetSymbolSize();
            UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(MyAudiogramPanel3.MyToneGraph);
            MyAudiogramPanel3.MyToneGraph.SymbolSize = GetSymbolSize();

            SpinqUpdater.SetAsTheUpdaterFor(MySpinSpiqPanel.SpinGraph, SpeechPointMethod.Spin, 13);
            SpinqUpdater.SetAsTheUpdaterFor(MySpinSpiqPanel.SpiqGraph, SpeechPointMethod.Spiq, 13);
            SpinqUpdater.SetAsTheUpdaterFor(MyPlaySpinGraph, SpeechPointMethod.Spin, 13);
            SpinqUpdater.SetAsTheUpdaterFor(MyPlaySpiqGraph, SpeechPointMethod.Spiq, 13);
        }

        /// <summary>
        /// After the base class has handled the change, the model's configuration, not the
        /// argument, goes to the player and the result handler.
        /// </summary>
        protected override void ConfigurationChanged(IConfiguration configuration)
        {
            base.ConfigurationChanged(configuration);
            MySpeechPlayer.SetConfig(Model.Configuration);
            _resultHandler.Configuration = Model.Configuration;
        }

        protected override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            MySpeechPlayer.UpdateControl(config);
            _resultHandler.UpdateControl(config);

            // Each graph is set and refreshed only when its symbol size differs from the value
            // currently derived from the view options.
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

            // Without word lists, the tab at index 2 is forced selected, outside the 0/1 switching
            // done by PlayScoreControlIsSelected.
            if (!ShowWordLists)
            {
                ScoreControlTabs.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// The audiogram's tone list goes to all three panels and its speech measurements to the
        /// Spin/Spiq panel, while the play graphs use the cached measurement settings.
        /// </summary>
        protected override void UpdateView(IAudioMeasurement audiogram)
        {
            _resultHandler.UpdateView(audiogram);
            MyAudiogramPanel1.MyToneGraph.Update(audiogram.Tone.AudiogramList);
            MyAudiogramPanel2.MyToneGraph.Update(audiogram.Tone.AudiogramList);

            MyAudiogramPanel3.MyStengerBox.UpdateView(audiogram);
            MyAudiogramPanel3.MyToneGraph.Update(audiogram.Tone.AudiogramList);


            MySpinSpiqPanel.SpinGraph.Update(audiogram.Speech.SpeechMeasurements);
            MySpinSpiqPanel.SpiqGraph.Update(audiogram.Speech.SpeechMeasurements);

            MyPlaySpinGraph.Update(_measurementSettings);
            MyPlaySpiqGraph.Update(_measurementSettings);

            UpdateTheResultTableWidth();
        }

        /// <summary>
        /// Subtracts 5 more than the size-change handler does. Example: ActualWidth 900 and tab
        /// width 300 give 900 - 5 - 315 = 580.
        /// </summary>
        private void UpdateTheResultTableWidth()
        {
            int newWidthForResultTable = (int)ActualWidth - 5 - ((int)ScoreControlTabs.ActualWidth + 15);
            ResizeTheResultTable(this, (int)ActualWidth, newWidthForResultTable);
        }

        protected override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            _measurementSettings = meas;
            base.UpdateControl(meas, deltaMeas);
            MySpeechPlayer.UpdateControl(meas, deltaMeas);
            _resultHandler.UpdateControl(meas, deltaMeas);

            ToggleGraphInSelectedForPlay(meas.SpeechPoint.Method);

            // Speech measurements come from the service's current audiogram, not from a parameter.
            // When that list is null, none of the four graphs is updated here.
            IList<SpeechMeasurement> speechMeasurements = AudService.Instance.Audiogram.Speech.SpeechMeasurements;
            if (speechMeasurements != null)
            {
                MySpinSpiqPanel.SpinGraph.Update(speechMeasurements);
                MySpinSpiqPanel.SpiqGraph.Update(speechMeasurements);
                MyPlaySpinGraph.Update(meas);
                MyPlaySpiqGraph.Update(meas);
            }
        }

        public override void UpdateFromKernel(NotificationId notification)
        {
            _resultHandler.UpdateFromKernel(notification);
        }

        /// <summary>
        /// Doubles the combined symbol size and scales it by the relative size percentage. Example:
        /// combined 6 at relative 50 gives 2 * 6 * 50 / 100 = 6.
        /// </summary>
        private static double GetSymbolSize()
        {
            return (2f * ShapeSettings.Default.SymbolSizeCombined * GeneralViewOptions.Instance.RelativeSymbolSize / 100f);
        }

        internal override SpeechScoreControl SelectedScoreControl
        {
            // Falls back to the content of the selected tab, which is null if that content is not
            // a SpeechScoreControl.
            get { return _theRealSelectedScoreControl ?? ScoreControlTabs.SelectedContent as SpeechScoreControl; }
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
        /// The getter compares against the play control. The setter switches tabs only when the
        /// value differs and word lists are shown, selecting tab 0 for true and tab 1 for false.
        /// </summary>
        internal override bool PlayScoreControlIsSelected
        {
            get
            {
                return SelectedScoreControl == PlayScoreControl;
            }

            set
            {
                if (value != PlayScoreControlIsSelected && ShowWordLists)
                {
                    ScoreControlTabs.SelectedIndex = value ? 0 : 1;
                }
            }
        }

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
        /// Example: a new width of 900 and a tab width of 300 request 900 - 315 = 585 for the
        /// table.
        /// </summary>
        private void SpeechSubViewBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            int newWidthForResultTable = (int)e.NewSize.Width - ((int)ScoreControlTabs.ActualWidth + 15);
            ResizeTheResultTable(sender, (int)e.NewSize.Width, newWidthForResultTable);
        }

        /// <summary>
        /// Keeps the table at least as wide as the speech player plus the table's info column.
        /// Example: player 400 and info 120 give a minimum of 520, so a request of 480 becomes 520
        /// and a request of 600 stays 600. The sender is cast to this view type, so it must be one.
        /// </summary>
        private void ResizeTheResultTable(object sender, int newWidth, int newWidthForResultTable)
        {
            int infoWidth = resultTable1.GetTheInfoWidth();
            
            int minimumWidth = (int)((WpfSpeechTabularView)sender).MySpeechPlayer.ActualWidth + infoWidth;
            
            if (newWidth < minimumWidth)
            {
                resultTable1.Width = ((int)((WpfSpeechTabularView)sender).MySpeechPlayer.ActualWidth + infoWidth);
            }
            else if (newWidthForResultTable < minimumWidth)
            {
                resultTable1.Width = minimumWidth;
            }
            else
            {
                resultTable1.Width = newWidthForResultTable;
            }
        }
    }
}
