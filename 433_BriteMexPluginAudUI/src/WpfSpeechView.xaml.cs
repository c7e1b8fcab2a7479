/*
 * Hosts one speech sub-view, tabular or graphical according to the configured view mode, around a
 * single SpeechModel that receives the ear, audiometer, configuration, PTA, SII and update calls
 * made here. UpdateControl with a configuration has to run first. It builds the sub-view and wires
 * two score control view models, one for the play list and one for tested lists, which the
 * measurement-settings overload and scoring depend on. Scores reach SpeechTestHandler.UpdateScore
 * from one of two sources: the selected view model's line list when word lists are in use, and
 * otherwise local counters driven by the handler's score events.
 */
using System;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for WpfSpeechView.xaml
    /// </summary>
    public partial class WpfSpeechView : WPFCommonView, IWPFView
    {
        /// <summary>
        /// Shared by every sub-view this control creates; CreateView gives it to each new view as
        /// its Model.
        /// </summary>
        private readonly SpeechModel speechModel = new SpeechModel();
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(SpeechSubViewBase), typeof(WpfSpeechView), new UIPropertyMetadata(null));

        /// <summary>
        /// Makes the first configured UpdateControl build a view even when the mode equals the
        /// initial currentViewMode.
        /// </summary>
        private bool firstTime = true;

        /// <summary>
        /// Holds the enum's default value until the first view is built.
        /// </summary>
        private MeasurementViewMode currentViewMode;
        /// <summary>
        /// Both view models are taken from the current sub-view's score controls in CreateView and
        /// replaced whenever the view is rebuilt.
        /// </summary>
        private SpeechScoreControlViewModel playScoreControlVm;
        private SpeechScoreControlViewModel showTestedListsScoreControlVm;

        /// <summary>
        /// Running totals for scoring without word lists, changed only by OnScoreEvent and
        /// OnScoreReset.
        /// </summary>
        private short nofCorrectLines_NoList;
        private short nofScoredLines_NoList;
        private short nofCorrectPhonemes_NoList;
        private short nofScoredPhonemes_NoList;

        /// <summary>
        /// Subscribes to the model and to the SpeechTestHandler singleton before the XAML is
        /// loaded.
        /// </summary>
        public WpfSpeechView()
        {
            speechModel.Command += OnCommand;
            speechModel.CommandRequest += speechModel_CommandRequest;
            SpeechTestHandler.Instance.ScoreEvent += OnScoreEvent;
            SpeechTestHandler.Instance.ScoreReset += OnScoreReset;
            SpeechTestHandler.Instance.PlayStarting += OnPlayStarting;
            InitializeComponent();
        }

        void speechModel_CommandRequest(object sender, EventArgs<CPCommandDescriptor> e)
        {
            OnCommandRequest(e);
        }

        public SpeechSubViewBase View
        {
            get { return (SpeechSubViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// Does nothing until CreateView has produced a sub-view.
        /// </summary>
        private void OnPlayStarting(object sender, EventArgs e)
        {
            if (View != null)
            {
                View.OnPlayStarting(this, e);
            }
        }

        /// <summary>
        /// Reads come from the model, and writes go to both the base class and the model.
        /// Audiometer and Configuration below follow the same pattern.
        /// </summary>
        public override EarStates SelectedEar
        {
            get { return speechModel.SelectedEar; }
            set
            {
                base.SelectedEar = value;
                speechModel.SelectedEar = value;
            }
        }

        public override void SetPta(PtaInfo ptaInfo)
        {
            speechModel.SetPta(ptaInfo);
        }

        public override void SetSii(int siiLeft, int siiRight)
        {
            speechModel.SetSii(siiLeft, siiRight);
        }

        public override IAudioDevice Audiometer
        {
            get
            {
                return speechModel.Audiometer;
            }
            set
            {
                base.Audiometer = value;
                speechModel.Audiometer = value;
            }
        }
        public override Plugin.Aud.Data.Configuration.IConfiguration Configuration
        {
            get { return speechModel.Configuration; }
            set
            {
                base.Configuration = value;
                speechModel.Configuration = value;
            }
        }

        /// <summary>
        /// Always the service's current audiogram, used to repaint after a view rebuild.
        /// </summary>
        private IAudioMeasurement GetAudiogram()
        {
            return AudService.Instance.Audiogram;
        }

        public override void UpdateView(IAudioMeasurement audiogram)
        {
            speechModel.UpdateView(audiogram);
        }

        public override void UpdateReadonlyPartOfView(IAudioMeasurement audiogram)
        {
            speechModel.UpdateReadonlyPartOfView(audiogram);
        }

        /// <summary>
        /// Before the new view is built, the old view's events are unhooked, its Model is cleared
        /// and both view models are detached, so the old instances stop feeding this control.
        /// Removing each handler before adding it keeps a single subscription. The tested-lists
        /// view model is set to show tested lists and the play view model is not; both take the
        /// current Configuration and report ScoreChanged here. The model is attached last.
        /// </summary>
        private void CreateView(Plugin.Aud.MeasurementViewMode viewMode)
        {
            if (View != null)
            {
                View.StoreRequested -= Store;
                View.ScoreChanged -= ScoreChangedFromView;
                View.Model = null;
            }
            if (showTestedListsScoreControlVm != null)
            {
                showTestedListsScoreControlVm.DetachEvents();
                showTestedListsScoreControlVm = null;
            }
            if (playScoreControlVm != null)
            {
                playScoreControlVm.DetachEvents();
                playScoreControlVm = null;
            }         
            if (viewMode == MeasurementViewMode.Tabular)
            {
                TrackingAnalyst.Instance.TrackFeature("AudView.Speech Tabular");
                View = new WpfSpeechTabularView();
            }
            else
            {
                TrackingAnalyst.Instance.TrackFeature("AudView.Speech Graphical");
                View = new WpfSpeechGraphicalView();
            }

            View.StoreRequested -= Store;
            View.StoreRequested += Store;

            View.ScoreChanged -= ScoreChangedFromView;
            View.ScoreChanged += ScoreChangedFromView;

            showTestedListsScoreControlVm = View.ShowTestedListsScoreControl.MyViewModel;
            showTestedListsScoreControlVm.ScoreControl = View.ShowTestedListsScoreControl;
            showTestedListsScoreControlVm.SetShowTestedlists(true);
            showTestedListsScoreControlVm.Config = Configuration;
            showTestedListsScoreControlVm.ScoreChanged += ScoreControlChanged;

            playScoreControlVm = View.PlayScoreControl.MyViewModel;
            playScoreControlVm.ScoreControl = View.PlayScoreControl;
            playScoreControlVm.SetShowTestedlists(false);
            playScoreControlVm.Config = Configuration;
            playScoreControlVm.ScoreChanged += ScoreControlChanged;

            View.Model = speechModel;
        }

        /// <summary>
        /// Does nothing until Configuration is set. The first call, and any call with a different
        /// view mode, rebuilds the view and repaints it from the service's audiogram. Other calls
        /// just forward the configuration to the model and the play view model.
        /// </summary>
        public override void UpdateControl(Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            if (Configuration == null)
            {
                // Speech panel probably has not got its configuration set yet.
                return;
            }

            bool viewModeChanged = config.SpeechViewOptions.SpeechViewMode != currentViewMode;
            if (firstTime || viewModeChanged)
            {
                if (viewModeChanged)
                {
                    OdsTrace.Instance.WriteInfo("WpfSpeechView says: Viewmode changed from " + currentViewMode + " to " + config.SpeechViewOptions.SpeechViewMode);
                    // A mode change resets the score before the view is rebuilt; the first build
                    // does not reset.
                    SpeechTestHandler.Instance.ResetScore(true);
                }
                CreateView(config.SpeechViewOptions.SpeechViewMode);
                currentViewMode = config.SpeechViewOptions.SpeechViewMode;
                firstTime = false;

                // Assigning the model its own Configuration runs its setter again, now that the
                // new view is attached.
                speechModel.Configuration = speechModel.Configuration;
                speechModel.UpdateControl(config);

                IMeasurementSettings meas = null;
                // meas stays null without a connected audiometer, which also skips the play view
                // model's settings update below.
                if (Audiometer != null && Audiometer.Connected)
                {
                    Audiometer.GetMeasurementSettings(out meas);
                    speechModel.UpdateControl(meas, meas as IDeltaMeasurementSettings);
                }

                if (viewModeChanged)
                {
                    playScoreControlVm.UpdateControl(config);
                    View.PlayScoreControl.MyViewModel.UpdateControl(config);
                    if (meas != null)
                    {
                        playScoreControlVm.UpdateControl(meas, meas as IDeltaMeasurementSettings);
                        View.PlayScoreControl.MyViewModel.UpdateControl(meas,
                                                                        meas as IDeltaMeasurementSettings);
                    }
                    View.PlayScoreControl.MyViewModel.UpdateLineOfTextList();
                }
                UpdateView(GetAudiogram());
            }
            else
            {
                speechModel.UpdateControl(config);
                playScoreControlVm.UpdateControl(config);
            }
        }

        /// <summary>
        /// Depends on playScoreControlVm, which exists only after the configuration overload has
        /// built a view.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            speechModel.UpdateControl(meas, deltaMeas);
            playScoreControlVm.UpdateControl(meas, deltaMeas);
        }

        /// <summary>
        /// Returns (correct, scored) lines as doubles, or (0, 0) when the sub-view has no selected
        /// score control. View must already exist.
        /// </summary>
        public Tuple<double, double> GetCorrectedScoredLines()
        {
            if (View.SelectedScoreControl != null)
            {
                return Tuple.Create((double) NofCorrectLines,
                                    (double) NofScoredLines);
            }
            return Tuple.Create(0.0, 0.0);
        }

        /// <summary>
        /// On deactivation, SpeechTestHandler is stopped before the model is deactivated.
        /// </summary>
        public override void Activate(bool activate)
        {
            if (!activate)
            {
                SpeechTestHandler.Instance.Stop();
            }
            speechModel.Activate(activate);
        }

        /// <summary>
        /// Returns the tested-lists view model only when the selected control shows tested lists.
        /// Otherwise it returns the play view model, including when nothing is selected.
        /// </summary>
        private SpeechScoreControlViewModel SelectedScoreControlVm
        {
            get
            {
                return (View.SelectedScoreControl != null && View.SelectedScoreControl.ShowTestedLists) ?
                    showTestedListsScoreControlVm :
                    playScoreControlVm;
            }
        }
        public InternalSpeechSentenceList SentenceListForStoring
        {
            get
            {
                return playScoreControlVm.SentenceListForStoring;
            }
        }
        /// <summary>
        /// e.Value requests an immediate store. The play view model's list is stored, whichever
        /// score control is selected.
        /// </summary>
        private void Store(object sender, EventArgs<bool> e)
        {
            bool forceImmediateStore = e.Value;
            InternalSpeechSentenceList currentlyTestedList = SentenceListForStoring;
            SpeechTestHandler.Instance.Store(currentlyTestedList, forceImmediateStore);
        }

        private void ScoreChangedFromView(object sender, EventArgs e)
        {
            UpdateScore();
        }

        /// <summary>
        /// A change from the play view model selects the play control and pushes the score. A
        /// change from the tested-lists view model deselects the play control without pushing.
        /// </summary>
        private void ScoreControlChanged(object sender, EventArgs e)
        {
            bool scoreControlChanged = (sender == playScoreControlVm);
            View.PlayScoreControlIsSelected = scoreControlChanged;
            if (scoreControlChanged)
            {
                UpdateScore();
            }
        }

        private void UpdateScore()
        {
            SpeechTestHandler.Instance.UpdateScore(NofCorrectLines, NofScoredLines, NofCorrectPhonemes, NofScoredPhonemes);
        }

        /// <summary>
        /// Ignored in word-list mode. Otherwise each known state adds one scored line after the
        /// switch, Correct also adds a correct line, and Scored adds phoneme counts. Example:
        /// Correct, Wrong, Correct gives 2 correct of 3 scored. An unknown state throws before any
        /// counter changes.
        /// </summary>
        private void OnScoreEvent(object sender, EventArgs<ScoreInfo> e)
        {
            var score = e.Value;

            if (SpeechTestHandler.Instance.UsingWordLists)
            {
                // This will not be reported this way if we're using the word lists
                // instead the number of correct lines and scored lines are updated based on the model's view of the world
                return;
            }

            switch (score.Score)
            {
                case ScoreState.Correct:
                    nofCorrectLines_NoList++;
                    break;
 
                case ScoreState.Scored:
                    nofScoredPhonemes_NoList += (short)score.PhonemesScored.Value;
                    nofCorrectPhonemes_NoList += (short)score.PhonemeCount.Value;
                    break;

                case ScoreState.Skipped:
                    break;

                case ScoreState.Wrong:
                     break;

                case ScoreState.PartlyCorrect:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Unknown BriteMex.Plugin.Aud.Logic.ScoreState: " + score.Score);

            }
            nofScoredLines_NoList++;
            UpdateScore();
        }

        /// <summary>
        /// All four counters are zeroed in either mode, but the score is pushed only without word
        /// lists, because word-list totals come from the selected view model.
        /// </summary>
        private void OnScoreReset(object sender, EventArgs e)
        {
            nofCorrectLines_NoList = nofScoredLines_NoList =
                            nofCorrectPhonemes_NoList = nofScoredPhonemes_NoList = 0;
            if (!SpeechTestHandler.Instance.UsingWordLists)
            {
                UpdateScore();
            }
        }

        /// <summary>
        /// In word-list mode the total comes from the selected view model's line list, or 0 when
        /// either is missing; otherwise it comes from the local counter. The three properties below
        /// work the same way for their own totals.
        /// </summary>
        private short NofCorrectLines
        {
            get
            {
                if (SpeechTestHandler.Instance.UsingWordLists)
                {
                    return SelectedScoreControlVm != null && SelectedScoreControlVm.MyLineOfTextList != null
                               ? (short) SelectedScoreControlVm.MyLineOfTextList.NofCorrectLines
                               : (short) 0;
                }
                return nofCorrectLines_NoList;
            }
        }

        /// <summary>
        /// Same source rules as NofCorrectLines, applied to scored lines.
        /// </summary>
        private short NofScoredLines
        {
            get
            {
                if (SpeechTestHandler.Instance.UsingWordLists)
                {
                    return SelectedScoreControlVm != null && SelectedScoreControlVm.MyLineOfTextList != null
                               ? (short) SelectedScoreControlVm.MyLineOfTextList.NofScoredLines
                               : (short) 0;
                }
                return nofScoredLines_NoList;
            }
        }

        private short NofCorrectPhonemes
        {
            get
            {
                if (SpeechTestHandler.Instance.UsingWordLists)
                {
                    return SelectedScoreControlVm != null && SelectedScoreControlVm.MyLineOfTextList != null
                               ? (short) SelectedScoreControlVm.MyLineOfTextList.NofCorrectPhonemes
                               : (short) 0;
                }
                return nofCorrectPhonemes_NoList;
            }
        }

        private short NofScoredPhonemes
        {
            get
            {
                if (SpeechTestHandler.Instance.UsingWordLists)
                {
                    return SelectedScoreControlVm != null && SelectedScoreControlVm.MyLineOfTextList != null
                               ? (short) SelectedScoreControlVm.MyLineOfTextList.NofScoredPhonemes
                               : (short) 0;
                }
                return nofScoredPhonemes_NoList;
            }
        }
    }
}
