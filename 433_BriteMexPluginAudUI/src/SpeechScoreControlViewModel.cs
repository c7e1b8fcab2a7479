/*
 * Connects a WPF speech-score view to the shared SpeechTestHandler. It exposes the list of lines
 * being scored (MyLineOfTextList), the collection the view shows (LineOfTextLists) and the line
 * waiting for a score (TopLine) as dependency properties. SetShowTestedlists picks one of two
 * modes and subscribes to the handler events for that mode; DetachEvents must later run in the
 * same mode. In play mode, handler events switch MyState between not-playing, playing, waiting and
 * live state objects, mark play states on lines, and route each score to the top line or to a
 * named line before deciding to stop, play on or advance. In tested-lists mode, a stored
 * measurement is rebuilt into read-only lists for display.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.GeneralScoreControlNs;

namespace BriteMex.Plugin.Aud.UI {
    public class SpeechScoreControlViewModel : DependencyObject {
        /// <summary>
        /// When a different list is assigned, the change callback runs InitTopLine, so the top line
        /// and its index are reset.
        /// </summary>
        private static readonly DependencyProperty MyLineOfTextListProperty = DependencyProperty.Register("MyLineOfTextList",
                                                                              typeof(LineOfTextList), typeof(SpeechScoreControlViewModel),
                                                                              new FrameworkPropertyMetadata(new LineOfTextList(), OnMyLineOfTextListChanged));

        /// <summary>
        /// Holds only the current list in play mode, or one list per valid stored speech point in
        /// tested-lists mode.
        /// </summary>
        private static readonly DependencyProperty LineOfTextListsProperty = DependencyProperty.Register("LineOfTextLists",
                                                                             typeof(ObservableCollection<LineOfTextList>), typeof(SpeechScoreControlViewModel));

        private static readonly DependencyProperty TopLineProperty = DependencyProperty.Register("TopLine", typeof(LineOfText),
                                                                     typeof(SpeechScoreControlViewModel));

        /// <summary>
        /// Written only by UpdateVisibilityForEmptyWordListText and has no property wrapper.
        /// </summary>
        private static readonly DependencyProperty ShowEmptyWordListTextProperty = DependencyProperty.Register("ShowEmptyWordListText",
                                                                                   typeof(Boolean), typeof(SpeechScoreControlViewModel));

        private static readonly DependencyProperty EmptyWordListTextProperty = DependencyProperty.Register("EmptyWordListText", typeof(String),
                                                                               typeof(SpeechScoreControlViewModel));

        /// <summary>
        /// Used for scrolling, so it must be set before UpdateLineOfTextList, OnScoreReset or a
        /// line change runs; Config is read by most handlers and must be set first too.
        /// </summary>
        internal SpeechScoreControl ScoreControl;
        internal IConfiguration Config;
        /// <summary>
        /// Set by SetShowTestedlists and chooses which handler events are attached; it must not
        /// change before DetachEvents, or the wrong set would be removed.
        /// </summary>
        private bool showTestedLists;
        /// <summary>
        /// Handles line changes and the end of the last line, and reports WaitingForUserScore to
        /// OnScoreEvent.
        /// </summary>
        private ISpeechScoreControlState MyState;
        /// <summary>
        /// Index in MyLineOfTextList of the real top line; null while TopLine is null or only a
        /// blank placeholder.
        /// </summary>
        private int? topLineIndex;
        /// <summary>
        /// Counter mode seen on the last UpdateControl; null until the first call.
        /// </summary>
        private ScoreCounterMode? oldScoreCounterMode;

        /// <summary>
        /// Starts with an empty delegate, so raising the event never meets a null delegate.
        /// </summary>
        internal event EventHandler ScoreChanged = delegate { };

        /// <summary>
        /// Call once per instance. Play mode needs every playback, scoring and line event.
        /// Tested-lists mode only needs stored measurements pushed for display. Both modes listen
        /// for score resets.
        /// </summary>
        internal void SetShowTestedlists(bool showTestedListsParam) {
            showTestedLists = showTestedListsParam;
            if (showTestedLists == false) {
                SpeechTestHandler.Instance.SoundFileChanged += OnSoundFileChanged;
                SpeechTestHandler.Instance.PlayStarting += OnPlayStarting;
                SpeechTestHandler.Instance.PlayPaused += OnPlayPaused;
                SpeechTestHandler.Instance.PlayStopped += OnPlayStopped;
                SpeechTestHandler.Instance.PlayWaitingForUserScore += OnPlayWaitingForUserScore;
                SpeechTestHandler.Instance.ScoreEvent += OnScoreEvent;
                SpeechTestHandler.Instance.LineOfTextChanged += LineOfTextChanged;
                SpeechTestHandler.Instance.LastLineOfTextHasEnded += LastLineOfTextEnded;
                SpeechTestHandler.Instance.PlayerRewound += OnPlayerRewound;
                SpeechTestHandler.Instance.UsingWordListsChanged += OnUsingWordListsChanged;
                SpeechTestHandler.Instance.UsingLiveSpeechChanged += OnUsingLiveSpeechChanged;
                EmptyWordListText = WpfStringResource.strSpeechSelectedForPlayEmpty;
            } else {
                SpeechTestHandler.Instance.DisplaySpeechMeasurementEvent += DisplaySpeechMeasurement;
                EmptyWordListText = WpfStringResource.strSpeechTestedListsEmpty;
            }
            SpeechTestHandler.Instance.ScoreReset += OnScoreReset;
            // Runs after the mode is stored, because visibility depends on it.
            UpdateVisibilityForEmptyWordListText();
        }

        /// <summary>
        /// Mirrors SetShowTestedlists. An event subscription holds a reference to this instance, so
        /// without this the singleton handler keeps it alive and keeps calling it.
        /// </summary>
        internal void DetachEvents() {
            if (showTestedLists == false) {
                SpeechTestHandler.Instance.SoundFileChanged -= OnSoundFileChanged;
                SpeechTestHandler.Instance.PlayStarting -= OnPlayStarting;
                SpeechTestHandler.Instance.PlayPaused -= OnPlayPaused;
                SpeechTestHandler.Instance.PlayStopped -= OnPlayStopped;
                SpeechTestHandler.Instance.PlayWaitingForUserScore -= OnPlayWaitingForUserScore;
                SpeechTestHandler.Instance.ScoreEvent -= OnScoreEvent;
                SpeechTestHandler.Instance.LineOfTextChanged -= LineOfTextChanged;
                SpeechTestHandler.Instance.LastLineOfTextHasEnded -= LastLineOfTextEnded;
                SpeechTestHandler.Instance.PlayerRewound -= OnPlayerRewound;
                SpeechTestHandler.Instance.UsingWordListsChanged -= OnUsingWordListsChanged;
                SpeechTestHandler.Instance.UsingLiveSpeechChanged -= OnUsingLiveSpeechChanged;
            } else {
                SpeechTestHandler.Instance.DisplaySpeechMeasurementEvent -= DisplaySpeechMeasurement;
            }
            SpeechTestHandler.Instance.ScoreReset -= OnScoreReset;
        }

        /// <summary>
        /// Starts with an empty list and collection, no top line and the not-playing state.
        /// Assigning the list runs InitTopLine, and with zero lines TopLine stays null.
        /// </summary>
        public SpeechScoreControlViewModel() {
            MyLineOfTextList = new LineOfTextList();
            LineOfTextLists = new ObservableCollection<LineOfTextList>();
            TopLine = null;
            MyState = new SpeechScoreControlNotPlayingState(this);
        }

        /// <summary>
        /// The score used when the top line becomes defined and its items are not identified. Live
        /// speech gives Undefined_Plus. Word counting gives the opposite of the configured
        /// WordCounterMode. Anything else gives Error_Undefined.
        /// </summary>
        internal ScoreState DefaultScoreState {
            get {
                if (SpeechTestHandler.Instance.UsingLiveSpeech) {
                    return ScoreState.Undefined_Plus;
                }
                if (Config.SpeechMeasurementSettings.ScoreCounterMode == ScoreCounterMode.Word) {
                    return WpfEnumUtil.GetOppositeScoreState(Config.SpeechMeasurementSettings.WordCounterMode);
                }
                return ScoreState.Error_Undefined;
            }
        }

        public LineOfTextList MyLineOfTextList {
            get {
                return (LineOfTextList)GetValue(MyLineOfTextListProperty);
            }
            set {
                SetValue(MyLineOfTextListProperty, value);
            }
        }

        /// <summary>
        /// Returns an empty list when there is no list, so Store never passes null to the handler.
        /// </summary>
        internal InternalSpeechSentenceList SentenceListForStoring {
            get {
                if (MyLineOfTextList != null) {
                    return MyLineOfTextList.SpeechSentenceListForStoring;
                }
                return new InternalSpeechSentenceList();
            }
        }

        private static void OnMyLineOfTextListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (SpeechScoreControlViewModel)d;
            control.InitTopLine();
        }

        internal void ClearScores() {
            if (MyLineOfTextList != null) {
                MyLineOfTextList.ClearAllScores();
            }
        }

        internal void Store(bool noResponse) {
            SpeechTestHandler.Instance.Store(SentenceListForStoring, noResponse);
        }

        /// <summary>
        /// True when there is no collection, no lists, or the first list has no lines; lists after
        /// the first are not checked.
        /// </summary>
        public bool IsEmpty {
            get {
                ObservableCollection<LineOfTextList> lineOfTextLists = LineOfTextLists;
                return lineOfTextLists == null || lineOfTextLists.Count == 0 || lineOfTextLists[0].Count == 0;
            }
        }

        public ObservableCollection<LineOfTextList> LineOfTextLists {
            get {
                return (ObservableCollection<LineOfTextList>)GetValue(LineOfTextListsProperty);
            }
            set {
                SetValue(LineOfTextListsProperty, value);
            }
        }

        public LineOfText TopLine {
            get {
                return (LineOfText)GetValue(TopLineProperty);
            }
            set {
                SetValue(TopLineProperty, value);
            }
        }

        /// <summary>
        /// Needs a real top line chosen through SetTopLine. For example, with 10 lines a top index
        /// of 9 gives true; a null index never equals Count - 1.
        /// </summary>
        internal bool IsTopLineTheLastLine {
            get {
                return TopLine != null && MyLineOfTextList != null && topLineIndex == MyLineOfTextList.Count - 1;
            }
        }

        /// <summary>
        /// A null topLineIndex matches no index, so with only a placeholder or no top line, no
        /// scored line counts as the top line.
        /// </summary>
        internal bool IsTopLine(int lineOfTextIndex) {
            return topLineIndex == lineOfTextIndex;
        }

        /// <summary>
        /// In play mode with lines, TopLine becomes a blank LineOfText with no index, not null.
        /// That lets the view show an empty top line, and OnScoreEvent ignores top-line scores
        /// while it has no items.
        /// </summary>
        private void InitTopLine() {
            topLineIndex = null;
            if (showTestedLists || MyLineOfTextList.Count == 0) {
                TopLine = null;
            } else {
                TopLine = new LineOfText();
            }
        }

        internal void SetTopLine(int index) {
            if (showTestedLists) {
                InitTopLine();
                return;
            }
            if (index < 0 || index >= MyLineOfTextList.Count) {
                OdsTrace.Instance.WriteErrorAndFail("SetTopLine says: Bad index: " + index);
                return;
            }
            topLineIndex = index;
            TopLine = MyLineOfTextList[index];
            for (var i = 0; i < MyLineOfTextList.Count; i++) {
                MyLineOfTextList[i].IsScorableFromTopLine = index == i;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the text shows when tested-lists mode has no lists,
        /// or when play mode is not using word lists. A play-mode list with no lines does not show
        /// it. The property is written only when the value changes.
        /// </summary>
        public void UpdateVisibilityForEmptyWordListText() {
            var show = false;
            if (showTestedLists && LineOfTextLists.Count == 0 || showTestedLists == false && SpeechTestHandler.Instance.UsingWordLists == false) {
                show = true;
            }
            if ((Boolean)GetValue(ShowEmptyWordListTextProperty) != show) {
                SetValue(ShowEmptyWordListTextProperty, show);
            }
        }

        public String EmptyWordListText {
            get {
                return (String)GetValue(EmptyWordListTextProperty);
            }
            set {
                SetValue(EmptyWordListTextProperty, value);
            }
        }

        /// <summary>
        /// Does nothing without word lists. Under live speech it switches to the live state, marks
        /// the current line NotReadyToPlay and makes it the top line. Otherwise it rebuilds or
        /// clears through OnUsingWordListsChanged. UpdateLineOfTextList calls this only when live
        /// speech is on, so that path takes the live branch and does not loop back.
        /// </summary>
        private void OnUsingLiveSpeechChanged() {
            if (SpeechTestHandler.Instance.UsingWordLists == false) {
                return;
            }
            if (SpeechTestHandler.Instance.UsingLiveSpeech) {
                MyState = new SpeechScoreControlLiveState(this);
                if (SpeechTestHandler.Instance.CurrentMaterial != null) {
                    MyLineOfTextList.SetLineOfTextPlayState(SpeechTestHandler.Instance.CurrentLineOfText, LineOfTextPlayState.NotReadyToPlay);
                }
                SetTopLine(SpeechTestHandler.Instance.CurrentLineOfText);
            } else {
                OnUsingWordListsChanged();
            }
        }

        /// <summary>
        /// Rebuilds the list from the current material, or clears it when word lists are off, then
        /// refreshes the empty-text visibility for the new state.
        /// </summary>
        private void OnUsingWordListsChanged() {
            if (SpeechTestHandler.Instance.UsingWordLists) {
                UpdateLineOfTextList();
            } else {
                Clear();
            }
            UpdateVisibilityForEmptyWordListText();
        }

        /// <summary>
        /// Applies the stored Config first, then may display the single stored measurement. Scores
        /// are cleared only when the corrector reports that speech must reset for these settings.
        /// </summary>
        internal void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas) {
            UpdateControl(Config);
            PossiblyDisplaySpeechMeasurement();
            if (MeasurementSettingsCorrector.ShouldWeResetSpeech(meas, deltaMeas, false)) {
                ClearScores();
            }
        }

        /// <summary>
        /// Only the Tested view mode shows a stored measurement here.
        /// </summary>
        private void PossiblyDisplaySpeechMeasurement() {
            if (Config.SpeechViewOptions.SpeechViewMode != MeasurementViewMode.Tested) {
                return;
            }
            ISpeechMeasurement sm = GetSpeechMeasurementToDisplay();
            if (sm != null) {
                SpeechTestHandler.Instance.DisplaySpeechMeasurement(sm);
            }
        }

        /// <summary>
        /// Returns a measurement only when exactly one exists and its curve has at least one point.
        /// Zero or several measurements, or an empty curve, return null and nothing is displayed.
        /// Single cannot throw after the count check.
        /// </summary>
        private static ISpeechMeasurement GetSpeechMeasurementToDisplay() {
            var allSpeechMeasurements = AudService.Instance.Audiogram.Speech.SpeechMeasurements;
            if (allSpeechMeasurements.Count() != 1) {
                return null;
            }
            ISpeechMeasurement sm = allSpeechMeasurements.Single();
            if (sm.Curve != null && sm.Curve.Count > 0) {
                return sm;
            }
            return null;
        }

        /// <summary>
        /// The counter-mode check comes first, because it may clear scores. The phoneme flag and
        /// the fixed phoneme count are then applied to the list.
        /// </summary>
        internal void UpdateControl(IConfiguration configParam) {
            UpdateFromScoreCounterMode(configParam);
            MyLineOfTextList.SetIsScorableWithPhonemes(configParam.SpeechMeasurementSettings.ScoreCounterMode == ScoreCounterMode.Phoneme);
            MyLineOfTextList.UpdateScorablePhonemeCount(configParam.SpeechMeasurementSettings.FixedNumberOfPhonemes);
        }

        /// <summary>
        /// The first call only records the mode. After that, a change records the new mode and
        /// clears all scores; for example Word to Phoneme clears, while Phoneme to Phoneme returns
        /// early.
        /// </summary>
        private void UpdateFromScoreCounterMode(IConfiguration configParam) {
            if (oldScoreCounterMode != null && configParam.SpeechMeasurementSettings.ScoreCounterMode == oldScoreCounterMode) {
                return;
            }
            if (oldScoreCounterMode == null) {
                oldScoreCounterMode = configParam.SpeechMeasurementSettings.ScoreCounterMode;
            } else {
                oldScoreCounterMode = configParam.SpeechMeasurementSettings.ScoreCounterMode;
                ClearScores();
            }
        }

        /// <summary>
        /// Unscorable items and phoneme-scored items are ignored, because phoneme scores go through
        /// ChangePhonemeScore. A null item index addresses the whole parent line. Minus and
        /// Undefined_Plus go to Plus. Plus on a whole line goes to undefined. Plus on an individual
        /// item is passed to ScorePlus again with its item index.
        /// </summary>
        internal void ToggleScore(LineOfTextItem lotItem) {
            if (lotItem.IsScorable == false) {
                return;
            }
            if (lotItem.IsScorableWithPhonemes) {
                return;
            }
            int? lineOfTextIndex = lotItem.Parent == null ? (int?)null : lotItem.Parent.Index;
            int? lineOfTextItemIndex = lotItem.IsIndividuallyScorable == false ? (int?)null : lotItem.Index;
            switch (lotItem.ScoreState) {
            case ScoreState.Minus:
                SpeechTestHandler.Instance.ScorePlus(lineOfTextIndex, lineOfTextItemIndex);
                break;

            case ScoreState.Plus:
                if (lineOfTextItemIndex == null) {
                    SpeechTestHandler.Instance.ScoreUndefined(lineOfTextIndex);
                } else {
                    SpeechTestHandler.Instance.ScorePlus(lineOfTextIndex, lineOfTextItemIndex);
                }
                break;

            case ScoreState.Undefined_Plus:
                SpeechTestHandler.Instance.ScorePlus(lineOfTextIndex, lineOfTextItemIndex);
                break;

            default:
                // Any other state, such as Error_Undefined, cannot be toggled and throws.
                throw new ArgumentOutOfRangeException("Unexpected ScoreState: " + lotItem.ScoreState);
            }
            OnScoreChanged();
        }

        /// <summary>
        /// Only individually scorable items are accepted, yet the whole parent line is made
        /// undefined, because no item index is passed.
        /// </summary>
        internal void MakeScoreUndefined(LineOfTextItem lotItem) {
            if (lotItem.IsIndividuallyScorable == false) {
                return;
            }
            int? lineOfTextIndex = lotItem.Parent == null ? (int?)null : lotItem.Parent.Index;
            SpeechTestHandler.Instance.ScoreUndefined(lineOfTextIndex);
            OnScoreChanged();
        }

        /// <summary>
        /// Unlike ToggleScore, this raises no ScoreChanged itself.
        /// </summary>
        internal void ChangePhonemeScore(LineOfText lot, int? phonemeScore) {
            SpeechTestHandler.Instance.ScorePhoneme(phonemeScore, lot.Index);
        }

        /// <summary>
        /// Needs TopLine and Config to be set. Identified items start as Undefined_Unsettled;
        /// otherwise DefaultScoreState applies. The result is whatever TopLine.PossiblyMakeDefined
        /// reports.
        /// </summary>
        internal bool PossiblyMakeTopLineDefined() {
            int? phonemeCount = GetPhonemeCount();
            ScoreState score = TopLine.AreItemsIdentified ? ScoreState.Undefined_Unsettled : DefaultScoreState;
            return TopLine.PossiblyMakeDefined(score, phonemeCount, Config.SpeechMeasurementSettings.AutoScoreMode);
        }

        /// <summary>
        /// Word counting gives null. Under phoneme counting, None gives null and LetAllBeWrong
        /// gives 0. RightExceptAFewWrongOnes gives the line's scorable count, so a line with 4
        /// scorable phonemes starts at 4. An unknown mode throws.
        /// </summary>
        private int? GetPhonemeCount() {
            if (Config.SpeechMeasurementSettings.ScoreCounterMode == ScoreCounterMode.Word) {
                return null;
            }
            switch (Config.SpeechMeasurementSettings.AutoScoreMode) {
            case AutoScoreMode.None:
                return null;

            case AutoScoreMode.LetAllBeWrong:
                return 0;

            case AutoScoreMode.RightExceptAFewWrongOnes:
                return TopLine.ScorablePhonemeCount;

            default:
                throw new ArgumentOutOfRangeException("Unknown AutoScoreMode: " + Config.SpeechMeasurementSettings.AutoScoreMode);
            }
        }

        internal void OnScoreChanged() {
            ScoreChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The line is selected and the flag set before Play starts. With the flag on, OnScoreEvent
        /// stops playback after the first score and clears the flag.
        /// </summary>
        internal void Play(int lineOfTextIndex, bool playOnlyOneLineOfText) {
            SpeechTestHandler.Instance.SelectLineOfText(lineOfTextIndex);
            SpeechTestHandler.Instance.OnlyPlayOneLineOfText = playOnlyOneLineOfText;
            SpeechTestHandler.Instance.Play();
        }

        /// <summary>
        /// With live speech as the source, sound file changes do not touch the list.
        /// </summary>
        private void OnSoundFileChanged(object sender, EventArgs e) {
            if (Config.SpeechMeasurementSettings.SoundSourceSelection == SoundSource.SoundFile) {
                UpdateLineOfTextList();
            }
        }

        /// <summary>
        /// Builds the list using the phoneme flag, the fixed phoneme count and the identified flag.
        /// Assigning it runs InitTopLine, and the shown collection is replaced by one holding only
        /// this list. Without material, both are emptied in place. Listeners are then notified,
        /// live speech is applied again, and the view scrolls to the first line.
        /// </summary>
        internal void UpdateLineOfTextList() {
            if (SpeechTestHandler.Instance.CurrentMaterial != null) {
                MyLineOfTextList =
                    LineOfTextList.GetFrom(SpeechTestHandler.Instance.CurrentMaterial, Config.SpeechMeasurementSettings.ScoreCounterMode == ScoreCounterMode.Phoneme,
                                           Config.SpeechMeasurementSettings.FixedNumberOfPhonemes, SpeechTestHandler.Instance.AreItemsIdentified);
                LineOfTextLists = new ObservableCollection<LineOfTextList> { MyLineOfTextList };
            } else {
                Clear();
                LineOfTextLists.Clear();
            }
            OnScoreChanged();
            if (SpeechTestHandler.Instance.UsingLiveSpeech) {
                OnUsingLiveSpeechChanged();
            }
            ScoreControl.PossiblyScroll(0);
        }

        /// <summary>
        /// Only sound file playback counts. The state becomes playing even without material, but a
        /// line can only be marked Playing when material exists.
        /// </summary>
        private void OnPlayStarting(object sender, EventArgs e) {
            if (Config.SpeechMeasurementSettings.SoundSourceSelection != SoundSource.SoundFile) {
                return;
            }
            MyState = new SpeechScoreControlPlayingState(this);
            if (SpeechTestHandler.Instance.CurrentMaterial == null) {
                return;
            }
            MyLineOfTextList.SetLineOfTextPlayState(SpeechTestHandler.Instance.CurrentLineOfText, LineOfTextPlayState.Playing);
        }

        /// <summary>
        /// Returns to the not-playing state and marks the current line Paused.
        /// </summary>
        private void OnPlayPaused(object sender, EventArgs e) {
            if (Config.SpeechMeasurementSettings.SoundSourceSelection != SoundSource.SoundFile) {
                return;
            }
            MyState = new SpeechScoreControlNotPlayingState(this);
            if (SpeechTestHandler.Instance.CurrentMaterial != null) {
                MyLineOfTextList.SetLineOfTextPlayState(SpeechTestHandler.Instance.CurrentLineOfText, LineOfTextPlayState.Paused);
            }
        }

        /// <summary>
        /// The waiting state has no reference back to this model. OnScoreEvent checks it to decide
        /// whether a top-line score resumes playback; the current line is marked Stopped.
        /// </summary>
        private void OnPlayWaitingForUserScore(object sender, EventArgs e) {
            if (Config.SpeechMeasurementSettings.SoundSourceSelection != SoundSource.SoundFile) {
                return;
            }
            MyState = new SpeechScoreControlWaitingForUserScoreState();
            if (SpeechTestHandler.Instance.CurrentMaterial != null) {
                MyLineOfTextList.SetLineOfTextPlayState(SpeechTestHandler.Instance.CurrentLineOfText, LineOfTextPlayState.Stopped);
            }
        }

        /// <summary>
        /// Under live speech, stopping enters the live state and the current line becomes
        /// NotReadyToPlay; otherwise the line becomes Stopped. Lines are marked only while word
        /// lists are in use.
        /// </summary>
        private void OnPlayStopped(object sender, EventArgs e) {
            if (Config.SpeechMeasurementSettings.SoundSourceSelection != SoundSource.SoundFile) {
                return;
            }
            if (SpeechTestHandler.Instance.UsingLiveSpeech) {
                MyState = new SpeechScoreControlLiveState(this);
                if (SpeechTestHandler.Instance.UsingWordLists) {
                    MyLineOfTextList.SetLineOfTextPlayState(SpeechTestHandler.Instance.CurrentLineOfText, LineOfTextPlayState.NotReadyToPlay);
                }
            } else {
                MyState = new SpeechScoreControlNotPlayingState(this);
                if (SpeechTestHandler.Instance.UsingWordLists) {
                    MyLineOfTextList.SetLineOfTextPlayState(SpeechTestHandler.Instance.CurrentLineOfText, LineOfTextPlayState.Stopped);
                }
            }
        }

        /// <summary>
        /// A null line index means the score is for the top line; such scores are dropped while
        /// there is no top line or it has no items. The scored-line count before and after Score
        /// detects an increase, which is reported at most once on each path. Live speech reports
        /// and, for the top line, moves to the next line. Single-line playback clears its flag and
        /// stops. A top-line score on the last line, or once the line count is reached, stops and
        /// may disable the counter; for example, with 10 lines, scoring index 9 stops. Otherwise, a
        /// top-line score while waiting resumes playback.
        /// </summary>
        private void OnScoreEvent(object sender, EventArgs<ScoreInfo> e) {
            if (SpeechTestHandler.Instance.UsingWordLists == false) {
                return;
            }
            ScoreInfo scoreInfo = e.Value;
            bool scoringTopLine = scoreInfo.ScoredLineOfText == null || IsTopLine(scoreInfo.ScoredLineOfText.Value);
            if (scoringTopLine && (TopLine == null || TopLine.Any() == false)) {
                return;
            }
            int nofScoredLinesBeforeScore = MyLineOfTextList.NofScoredLines;
            Score(scoreInfo);
            bool scoreCountIncreased = MyLineOfTextList.NofScoredLines > nofScoredLinesBeforeScore;

            if (SpeechTestHandler.Instance.UsingLiveSpeech) {
                if (scoreCountIncreased) {
                    SpeechTestHandler.Instance.OnScoreCountIncreased();
                }
                if (scoringTopLine) {
                    SpeechTestHandler.Instance.SelectNextLineOfText();
                }
                return;
            }
            if (SpeechTestHandler.Instance.OnlyPlayOneLineOfText) {
                SpeechTestHandler.Instance.OnlyPlayOneLineOfText = false;
                SpeechTestHandler.Instance.Stop();
                if (scoreCountIncreased) {
                    SpeechTestHandler.Instance.OnScoreCountIncreased();
                }
                return;
            }
            if (scoringTopLine && (IsTopLineTheLastLine || SpeechTestHandler.Instance.LotCountHasBeenReached)) {
                SpeechTestHandler.Instance.Stop();
                SpeechTestHandler.Instance.PossiblyDisableLotCounter();
                if (scoreCountIncreased) {
                    SpeechTestHandler.Instance.OnScoreCountIncreased();
                }
                return;
            } else {
                if (scoringTopLine && MyState.WaitingForUserScore && IsTopLineTheLastLine == false && SpeechTestHandler.Instance.LotCountHasBeenReached == false) {
                    SpeechTestHandler.Instance.Play();
                }
            }
            if (scoreCountIncreased) {
                SpeechTestHandler.Instance.OnScoreCountIncreased();
            }
        }

        /// <summary>
        /// The absence of a line index routes the score to the top line; otherwise a specific line
        /// and item are scored.
        /// </summary>
        private void Score(ScoreInfo scoreInfo) {
            var score = scoreInfo.Score;
            if (scoreInfo.ScoredLineOfText == null) {
                ScoreTopLine(score, scoreInfo.PhonemeCount);
            } else {
                ScoreLine(scoreInfo.ScoredLineOfText.Value, scoreInfo.ScoredLotItem, score, scoreInfo.PhonemeCount);
            }
        }

        /// <summary>
        /// Does nothing without a top line, and identified items are scored item by item. Otherwise
        /// the phoneme count is capped at the line's scorable count. For example, 5 scored with 3
        /// scorable stores 3. A null count stays null, because a lifted comparison with null is
        /// false.
        /// </summary>
        internal void ScoreTopLine(ScoreState score, int? scoredPhonemeCount) {
            if (TopLine == null) {
                return;
            }
            if (TopLine.AreItemsIdentified) {
                ScoreTopLine_ItemSpecific(score);
                return;
            }
            var scorablePhonemeCount = MyLineOfTextList[topLineIndex.Value].ScorablePhonemeCount;
            TopLine.ScoredPhonemeCount = scoredPhonemeCount > scorablePhonemeCount ? scorablePhonemeCount : scoredPhonemeCount;
            TopLine.ScoreState = score;
            OnScoreChanged();
        }

        /// <summary>
        /// Plus, Minus and Undefined_Plus are applied to every item. Error_Undefined lets
        /// AutoScoreMode pick each item's score. Any other score is only logged, with no change and
        /// no notification. The line itself ends as Undefined_Plus only when that was the score;
        /// otherwise it ends as Undefined_Unsettled.
        /// </summary>
        private void ScoreTopLine_ItemSpecific(ScoreState score) {
            switch (score) {
            case ScoreState.Plus:
            case ScoreState.Minus:
            case ScoreState.Undefined_Plus:
                TopLine.ScoreAllItems(score);
                break;

            case ScoreState.Error_Undefined:
                TopLine.ScoreAllItems(Config.SpeechMeasurementSettings.AutoScoreMode);
                break;

            default:
                OdsTrace.Instance.WriteWarning("ScoreTopLine says: I did not expect this score: " + score);
                return;
            }
            ScoreState newScore = (score == ScoreState.Undefined_Plus) ? ScoreState.Undefined_Plus : ScoreState.Undefined_Unsettled;
            TopLine.ScoreState = newScore;
            OnScoreChanged();
        }

        /// <summary>
        /// The list finds the line by lineOfTextId and, when lotItemId is not null, the item inside
        /// it.
        /// </summary>
        private void ScoreLine(int lineOfTextId, int? lotItemId, ScoreState score, int? phonemeCount) {
            MyLineOfTextList.ScoreLineOfText(lineOfTextId, lotItemId, score, phonemeCount);
            OnScoreChanged();
        }

        /// <summary>
        /// In play mode this restores the blank top line, clears the scores and notifies. It then
        /// applies live speech again, which makes the current line the top line when live speech
        /// and word lists are on, and scrolls to the start. In tested-lists mode only the
        /// empty-text visibility changes.
        /// </summary>
        private void OnScoreReset(object sender, EventArgs e) {
            if (showTestedLists == false) {
                InitTopLine();
                ClearScores();
                OnScoreChanged();
                OnUsingLiveSpeechChanged();
                ScoreControl.PossiblyScroll(0);
            } else {
                UpdateVisibilityForEmptyWordListText();
            }
        }

        /// <summary>
        /// The view scrolls first. The state object then gets the event's index together with the
        /// handler's current index.
        /// </summary>
        private void LineOfTextChanged(object sender, EventArgs<int> e) {
            ScoreControl.PossiblyScroll(SpeechTestHandler.Instance.CurrentLineOfText);
            MyState.HandleLineOfTextChange(e.Value, SpeechTestHandler.Instance.CurrentLineOfText);
        }

        /// <summary>
        /// Exchanges the play states of the line given by the event and the first line.
        /// </summary>
        private void OnPlayerRewound(object sender, EventArgs<int> e) {
            MyLineOfTextList.SwapPlayStates(e.Value, 0);
        }

        private void LastLineOfTextEnded(object sender, EventArgs e) {
            MyState.HandleLastLineOfTextEnded(SpeechTestHandler.Instance.CurrentLineOfText);
        }

        /// <summary>
        /// Builds one list per curve point whose stored sentence list is valid; a null measurement
        /// gives an empty collection. When LineOfTextList.Equality finds the result equal to the
        /// shown lists, nothing is assigned or raised.
        /// </summary>
        private void DisplaySpeechMeasurement(object sender, EventArgs<ISpeechMeasurement> eventArgs) {
            var newLists = new ObservableCollection<LineOfTextList>();
            if (eventArgs.Value != null) {
                foreach (ISpeechPoint sp in eventArgs.Value.Curve) {
                    if (sp.InternalSpeechSentenceList.IsValid) {
                        var lineOfTextList = LineOfTextList.GetFrom(sp, eventArgs.Value.Type);
                        newLists.Add(lineOfTextList);
                    }
                }
            }
            if (LineOfTextList.Equality(LineOfTextLists, newLists)) {
                return;
            }
            LineOfTextLists = newLists;
            OnScoreChanged();
        }

        /// <summary>
        /// The list is emptied in place, not replaced, so the change callback does not fire; that
        /// is why the top line and its index are reset here directly.
        /// </summary>
        internal void Clear() {
            topLineIndex = null;
            TopLine = null;
            MyLineOfTextList.Clear();
        }
    }
}
