using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.SoundUtility;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Singleton that runs the speech test beside the audiometer: it plays the speech source
    /// through the audiometer's sound control, keeps the score of the presented items (lines of
    /// text, phonemes) and sends it to the audiometer as its word and score counters, and stores
    /// the scored speech point. The speech material (word lists) follows the audiometer's file
    /// selection. The views follow it through its events.
    /// </summary>
    public class SpeechTestHandler
    {
        private IAudioDevice _audiometer;
        private PauseStopPlay _soundControlState = PauseStopPlay.Stop;

        private int _correctLines;
        private int _scoredLines;
        private int _correctPhonemes;
        private int _scoredPhonemes;

        /// <summary>Set by ResetScore(true): the next stored point starts a new speech measurement.</summary>
        private bool _startNewMeasurement = true;

        private string _lastFileSelection;
        private short? _lastIntensity1;
        private short? _lastIntensity2;
        private bool? _lastUsingWordLists;
        private bool? _lastUsingLiveSpeech;

        /// <summary>Lines of text scored since the score was reset, for the lot counter.</summary>
        private int _lotCount;
        private bool _lotCounterEnabled = true;
        private List<string> _soundFilesWithNoMaterial = new List<string>();

        private SpeechTestHandler()
        {
            LastAcTransducer = new TSignalOutput?[2];
        }

        #region Events

        public event EventHandler PlayStarting;
        public event EventHandler PlayPaused;
        public event EventHandler PlayStopped;
        /// <summary>True: only a score is accepted; false: playing on is allowed too.</summary>
        public event EventHandler<EventArgs<bool>> PlayWaitingForUserScore;
        public event EventHandler ScoreReset;
        public event EventHandler SoundFileChanged;
        public event EventHandler<EventArgs<ScoreInfo>> ScoreEvent;
        public event EventHandler<EventArgs<ISpeechMeasurement>> DisplaySpeechMeasurementEvent;
        public event EventHandler<EventArgs<int>> LineOfTextChanged;
        public event EventHandler LastLineOfTextHasEnded;
        public event System.Action UsingWordListsChanged;
        public event System.Action UsingLiveSpeechChanged;
        public event EventHandler AvailableSoundFilesChanged;
        /// <summary>The player went back to the start; the value is the line of text it left.</summary>
        public event EventHandler<EventArgs<int>> PlayerRewound;

        #endregion

        #region State

        /// <summary>
        /// The audiometer the speech test runs on; the service's audiometer unless one is set.
        /// </summary>
        public IAudioDevice Audiometer
        {
            get { return _audiometer ?? AudService.Instance.Audiometer; }
            set { _audiometer = value; }
        }

        public IAudioDeviceSimple SimpleAudiometer
        {
            get { return Audiometer as IAudioDeviceSimple; }
        }

        /// <summary>
        /// The speech point as it was before the user changed it in a view; the data change of the
        /// following store carries it as the old point.
        /// </summary>
        public ISpeechPoint OldSpeechPoint { get; set; }

        /// <summary>The last air-conduction transducers of channel 1 and 2 (index 0 and 1).</summary>
        public TSignalOutput?[] LastAcTransducer { get; private set; }

        public PauseStopPlay SoundControlState
        {
            get { return _soundControlState; }
        }

        public bool OnlyPlayOneLineOfText { get; set; }

        /// <summary>The word lists of the selected speech file, or null when it has none.</summary>
        public SpeechMaterial CurrentMaterial { get; private set; }

        public WordDefinition CurrentWord
        {
            get { return CurrentMaterial == null ? null : CurrentMaterial.SelectedWord; }
        }

        /// <summary>The selected word list of the material, or null.</summary>
        public Wordlist CurrentWordlist
        {
            get { return CurrentMaterial == null ? null : CurrentMaterial.GetSelectedWordlist(); }
        }

        /// <summary>The index of the selected line of text (word or sentence) in the word list.</summary>
        public int CurrentLineOfText
        {
            get { return CurrentMaterial == null ? 0 : CurrentMaterial.GetSelectedWordIndex(); }
        }

        /// <summary>A word list of a speech material, or a plain sound file with no material.</summary>
        public SoundFileType CurrentSoundFileType
        {
            get { return CurrentMaterial != null ? SoundFileType.WordList : SoundFileType.File; }
        }

        /// <summary>The wave file of the selected line of text of the word list, or null.</summary>
        public string CurrentWavFile
        {
            get { return CurrentMaterial == null ? null : CurrentMaterial.SelectedWavFile; }
        }

        /// <summary>
        /// The name of the selected word list; with no material the selected sound file, with its
        /// path when withPath.
        /// </summary>
        public string GetCurrentSoundFileName(bool withPath)
        {
            if (CurrentSoundFileType == SoundFileType.WordList)
            {
                Wordlist wordlist = CurrentWordlist;
                return wordlist == null ? null : wordlist.Name;
            }
            if (string.IsNullOrEmpty(_lastFileSelection))
            {
                return _lastFileSelection;
            }
            return withPath ? _lastFileSelection : Path.GetFileName(_lastFileSelection);
        }

        /// <summary>The file patterns of the sound files the player plays (its file graph plays WAV files).</summary>
        public IEnumerable<string> SoundFileExtensions
        {
            get { return new[] { "*.wav" }; }
        }

        /// <summary>The sound files of the folder selected when it holds no speech material.</summary>
        public IEnumerable<string> SoundFilesWithNoMaterial
        {
            get { return _soundFilesWithNoMaterial; }
        }

        public bool AreItemsIdentified
        {
            get { return CurrentMaterial != null && CurrentMaterial.AreItemsIdentified; }
        }

        public bool UsingWordLists
        {
            get { return AudService.Instance.Configuration.RuntimeState.UsingWordLists; }
        }

        /// <summary>The speech stimulus is the operator's microphone (live voice).</summary>
        public bool UsingLiveSpeech
        {
            get
            {
                IMeasurementSettings measSettings = GetMeasurementSettings();
                return measSettings != null && IsLive(measSettings);
            }
        }

        public bool HasAudSoundControl
        {
            get { return SoundControl != null; }
        }

        private IAudSoundControl SoundControl
        {
            get
            {
                IAudioDevice audiometer = Audiometer;
                return audiometer == null || !audiometer.Connected ? null : audiometer.AudSoundControl;
            }
        }

        #endregion

        #region Sound files

        /// <summary>
        /// Selects an entry of the word-list selector: a word list of the material by its name, or
        /// else a sound file of the folder with no material by its file name.
        /// </summary>
        public void SelectSoundFile(string name)
        {
            if (CurrentMaterial != null)
            {
                CurrentMaterial.SelectWordlist(name);
                SendFileSelection(CurrentMaterial.SelectedWavFile);
                OnEvent(SoundFileChanged);
                return;
            }
            string file = _soundFilesWithNoMaterial.FirstOrDefault(soundFile => Path.GetFileName(soundFile) == name);
            if (file != null)
            {
                SendFileSelection(file);
            }
        }

        /// <summary>
        /// Takes a sound file, or a folder, that has no speech material: the sound files of its
        /// folder become the ones offered, and the file (or the folder's first sound file) is selected.
        /// </summary>
        public void SelectSoundFileOrFolderWithNoMaterial(string fileOrFolder)
        {
            bool isFolder = Directory.Exists(fileOrFolder);
            string folder = isFolder ? fileOrFolder : Path.GetDirectoryName(fileOrFolder);
            List<string> soundFiles = folder != null && Directory.Exists(folder)
                ? SoundFileExtensions.SelectMany(pattern => Directory.GetFiles(folder, pattern)).OrderBy(file => file).ToList()
                : new List<string>();
            string selected = isFolder ? soundFiles.FirstOrDefault() : fileOrFolder;
            if (selected != null)
            {
                SendFileSelection(selected);
            }
            if (!soundFiles.SequenceEqual(_soundFilesWithNoMaterial))
            {
                _soundFilesWithNoMaterial = soundFiles;
                OnEvent(AvailableSoundFilesChanged);
            }
        }

        private void SendFileSelection(string file)
        {
            IAudioDevice audiometer = Audiometer;
            if (file == null || audiometer == null || !audiometer.Connected)
            {
                return;
            }
            var measSettings = new MeasurementSettings(false);
            measSettings.MeasCond.FileSelection = file;
            audiometer.SetMeasurementSettings(measSettings);
        }

        /// <summary>The letters of the CD drives the sound control can play from.</summary>
        public IEnumerable<char> GetCdDriveNames()
        {
            IAudSoundControl soundControl = SoundControl;
            return soundControl == null ? AudioCD.GetCDDriveLetters() : soundControl.AvailableCDDrives;
        }

        /// <summary>The tracks of the audio CD in the selected drive, or null.</summary>
        public ICdContent GetCdContent()
        {
            IAudSoundControl soundControl = SoundControl;
            return soundControl == null ? null : soundControl.GetCDContent();
        }

        /// <summary>
        /// Saves the present source A/B levels of the sound file source beside the selected speech
        /// files, where SpeechMaterialHelper.GetSelectedSpeechLevelPath finds them again.
        /// </summary>
        public void SaveCurrentLevelsToSpeechFilesLevel()
        {
            IMeasurementSettings measSettings = GetMeasurementSettings();
            string path = measSettings == null ? null : SpeechMaterialHelper.GetSelectedSpeechLevelPath(measSettings);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (Directory.Exists(path))
            {
                // No level file yet: one named after the folder.
                path = Path.Combine(path, new DirectoryInfo(path).Name + SpeechMaterialHelper.SpeechLevelExtension);
            }
            ISourceABLevel levels = AudService.Instance.Configuration.PluginConfiguration.MonitoringAndLevels.FileSourceLevels;
            var speechFilesLevel = new SpeechFilesLevel { SourceALevel = levels.SourceA.Value, SourceBLevel = levels.SourceB.Value };
            speechFilesLevel.ObjectToXmlFile(path);
        }

        #endregion

        #region Playing

        public void Play()
        {
            if (_soundControlState == PauseStopPlay.Play)
            {
                return;
            }
            OnEvent(PlayStarting);
            IAudSoundControl soundControl = SoundControl;
            if (soundControl != null)
            {
                soundControl.PlayingAutoStopped -= SoundControl_PlayingAutoStopped;
                soundControl.PlayingAutoStopped += SoundControl_PlayingAutoStopped;
                WordDefinition word = CurrentWord;
                if (word == null)
                {
                    soundControl.Play();
                }
                else
                {
                    // A word list presents its selected line of text; the sound control reports its end.
                    soundControl.PlayToEndOfStream = true;
                    soundControl.Play(word.StartPosition, word.Duration);
                }
            }
            _soundControlState = PauseStopPlay.Play;
        }

        /// <summary>
        /// The sound control has played the presented line of text (reported on its timer thread, or
        /// when it is stopped): the next line is selected and the player waits for the score of the
        /// line it played (the views play on when it is scored); after the last line it stops and the
        /// end of the list is reported. Handled after the present work on the main thread, so a stop
        /// made here or by the user is not taken for the end of a line.
        /// </summary>
        private void SoundControl_PlayingAutoStopped(object sender, EventArgs e)
        {
            Synchronizer.GetInstance().LazyCall(state =>
            {
                if (_soundControlState != PauseStopPlay.Play)
                {
                    return;
                }
                if (CurrentMaterial == null || !CurrentMaterial.IsWordSelected || CurrentMaterial.IsLastWordSelected)
                {
                    Stop();
                    SelectNextLineOfText();
                    return;
                }
                _soundControlState = PauseStopPlay.Pause;
                ((IAudSoundControl)sender).Stop();
                SelectNextLineOfText();
                var handler = PlayWaitingForUserScore;
                if (handler != null)
                {
                    handler(this, new EventArgs<bool>(true));
                }
            });
        }

        public void Pause()
        {
            if (_soundControlState != PauseStopPlay.Play)
            {
                return;
            }
            IAudSoundControl soundControl = SoundControl;
            if (soundControl != null)
            {
                soundControl.Pause();
            }
            _soundControlState = PauseStopPlay.Pause;
            OnEvent(PlayPaused);
        }

        public void Stop()
        {
            IAudSoundControl soundControl = SoundControl;
            if (soundControl != null && _soundControlState != PauseStopPlay.Stop)
            {
                soundControl.Stop();
            }
            _soundControlState = PauseStopPlay.Stop;
            OnEvent(PlayStopped);
        }

        /// <summary>Plays again when the state given was playing (after a stop to change the source).</summary>
        public void PossiblyPlay(PauseStopPlay? state)
        {
            if (state == PauseStopPlay.Play)
            {
                Play();
            }
        }

        /// <summary>Stops playing and starts the score over.</summary>
        public void Reset()
        {
            Stop();
            ResetScore(false);
        }

        /// <summary>Selects a line of text of the current word list.</summary>
        public void SelectLineOfText(int lineOfTextIndex)
        {
            if (CurrentMaterial == null)
            {
                return;
            }
            CurrentMaterial.SelectWord(lineOfTextIndex);
            OnLineOfTextChanged();
        }

        /// <summary>
        /// Moves on to the next line of text; after the last one the end of the list is reported
        /// instead.
        /// </summary>
        public void SelectNextLineOfText()
        {
            if (CurrentMaterial == null || !CurrentMaterial.IsWordSelected)
            {
                return;
            }
            if (CurrentMaterial.IsLastWordSelected)
            {
                OnEvent(LastLineOfTextHasEnded);
                return;
            }
            CurrentMaterial.SelectNextWord();
            OnLineOfTextChanged();
        }

        private void OnLineOfTextChanged()
        {
            var handler = LineOfTextChanged;
            if (handler != null)
            {
                handler(this, new EventArgs<int>(CurrentLineOfText));
            }
        }

        #endregion

        #region Scoring

        public bool AllowPlusScore(WordCounterMode wordCounterMode)
        {
            return wordCounterMode != WordCounterMode.IncorrectsOnly;
        }

        public bool AllowMinusScore(WordCounterMode wordCounterMode)
        {
            return wordCounterMode != WordCounterMode.CorrectsOnly;
        }

        /// <summary>The presented item was repeated correctly.</summary>
        public void ScorePlus()
        {
            _correctLines++;
            _scoredLines++;
            SendScore();
            OnScore(new ScoreInfo(null, ScoreState.Plus, null, null));
        }

        /// <summary>The presented item was not repeated correctly.</summary>
        public void ScoreMinus()
        {
            _scoredLines++;
            SendScore();
            OnScore(new ScoreInfo(null, ScoreState.Minus, null, null));
        }

        /// <summary>Scores a line of text (or one item of it) that was already shown as scored.</summary>
        public void ScorePlus(int? lineOfText, int? lotItem)
        {
            OnScore(new ScoreInfo(lineOfText, lotItem, ScoreState.Plus, null, null));
        }

        public void ScoreMinus(int? lineOfText, int? lotItem)
        {
            OnScore(new ScoreInfo(lineOfText, lotItem, ScoreState.Minus, null, null));
        }

        /// <summary>Takes the score of a line of text back.</summary>
        public void ScoreUndefined(int? lineOfText)
        {
            OnScore(new ScoreInfo(lineOfText, ScoreState.Undefined, null, null));
        }

        /// <summary>The number of phonemes repeated correctly, for the presented line or the one given.</summary>
        public void ScorePhoneme(int? phonemeCount, int? lineOfText = null)
        {
            OnScore(new ScoreInfo(lineOfText, ScoreState.Number, phonemeCount, null));
        }

        /// <summary>A view scored one more line of text.</summary>
        public void OnScoreCountIncreased()
        {
            _lotCount++;
        }

        /// <summary>As many lines of text were scored as the total word count asks for.</summary>
        public bool LotCountHasBeenReached
        {
            get
            {
                int totalWordCount = AudService.Instance.Configuration.SpeechMeasurementSettings.TotalWordCount;
                return _lotCounterEnabled && totalWordCount > 0 && _lotCount >= totalWordCount;
            }
        }

        /// <summary>Once the count is reached it stops the player once; playing on goes past it until the next reset.</summary>
        public void PossiblyDisableLotCounter()
        {
            if (LotCountHasBeenReached)
            {
                _lotCounterEnabled = false;
            }
        }

        /// <summary>Takes the counts of a view that scores the lines of text itself.</summary>
        public void UpdateScore(int nCorrectLines, int nScoredLines, int nCorrectPhonemes, int nScoredPhonemes)
        {
            _correctLines = nCorrectLines;
            _scoredLines = nScoredLines;
            _correctPhonemes = nCorrectPhonemes;
            _scoredPhonemes = nScoredPhonemes;
            SendScore();
        }

        /// <summary>
        /// Clears the score, here and in the audiometer's counters. With addSpeechMeasurement the
        /// next stored point starts a new speech measurement instead of adding to the last one.
        /// </summary>
        public void ResetScore(bool addSpeechMeasurement)
        {
            _correctLines = 0;
            _scoredLines = 0;
            _correctPhonemes = 0;
            _scoredPhonemes = 0;
            _lotCount = 0;
            _lotCounterEnabled = true;
            if (addSpeechMeasurement)
            {
                _startNewMeasurement = true;
            }

            IAudioDevice audiometer = Audiometer;
            if (audiometer != null && audiometer.Connected)
            {
                IConfiguration config = AudService.Instance.Configuration;
                var measSettings = new MeasurementSettings(false);
                MeasurementSettingsHelper.SetDeviceResetScoreCounter(measSettings,
                                                                     config.SpeechMeasurementSettings.WordCounterMode,
                                                                     (short)config.SpeechMeasurementSettings.TotalWordCount,
                                                                     config.RuntimeState.UsingWordLists);
                audiometer.SetMeasurementSettings(measSettings);
            }
            OnEvent(ScoreReset);
        }

        private void SendScore()
        {
            IAudioDevice audiometer = Audiometer;
            if (audiometer == null || !audiometer.Connected)
            {
                return;
            }
            var measSettings = new MeasurementSettings(false);
            MeasurementSettingsHelper.SetDeviceUpdateScoreCounter(measSettings,
                                                                  (short)_correctLines, (short)_scoredLines,
                                                                  (short)_correctPhonemes, (short)_scoredPhonemes,
                                                                  AudService.Instance.Configuration, UsingWordLists, AreItemsIdentified);
            audiometer.SetMeasurementSettings(measSettings);
        }

        private void OnScore(ScoreInfo scoreInfo)
        {
            var handler = ScoreEvent;
            if (handler != null)
            {
                handler(this, new EventArgs<ScoreInfo>(scoreInfo));
            }
        }

        #endregion

        #region Storing

        /// <summary>
        /// Stores the speech point at the audiometer's present level and score, with the scored
        /// sentences. Nothing is stored while nothing is scored, unless forceImmediateStore.
        /// </summary>
        public void Store(InternalSpeechSentenceList sentenceList, bool forceImmediateStore)
        {
            if (!forceImmediateStore && _scoredLines == 0 && _scoredPhonemes == 0)
            {
                return;
            }
            IMeasurementSettings measSettings = GetMeasurementSettings();
            if (measSettings == null)
            {
                return;
            }

            var measCond = new MeasCond(measSettings.MeasCond);
            if (_startNewMeasurement)
            {
                // A negative index asks for a new speech curve, as the audiometer's own speech store does.
                measCond.Index = -1;
            }
            var speechPoint = new SpeechPoint(measSettings.SpeechPoint);
            if (sentenceList != null)
            {
                speechPoint.InternalSpeechSentenceList = sentenceList;
            }

            Audiometer.StoreDataManual(DataModifyType.StorePoint, measCond, measSettings.TonePoint, speechPoint, null, null, null);
            _startNewMeasurement = false;
        }

        /// <summary>Asks the views to show a stored speech measurement.</summary>
        public void DisplaySpeechMeasurement(ISpeechMeasurement speechMeasurement)
        {
            var handler = DisplaySpeechMeasurementEvent;
            if (handler != null)
            {
                handler(this, new EventArgs<ISpeechMeasurement>(speechMeasurement));
            }
        }

        #endregion

        #region Device changes

        /// <summary>
        /// Follows the audiometer's settings: a new file selection loads its word lists, a level
        /// change resets the score when the configuration asks for it, and a change of word-list
        /// use or of live voice is passed on to the views.
        /// </summary>
        public void UpdateStatus(IMeasurementSettings full, IDeltaMeasurementSettings delta)
        {
            if (full == null)
            {
                return;
            }

            string fileSelection = full.MeasCond.FileSelection;
            if (fileSelection != _lastFileSelection)
            {
                _lastFileSelection = fileSelection;
                LoadMaterial(full);
            }

            short intensity1 = full.SpeechPoint.Intensity1;
            short intensity2 = full.SpeechPoint.Intensity2;
            bool levelChanged = (_lastIntensity1.HasValue && _lastIntensity1 != intensity1) ||
                                (_lastIntensity2.HasValue && _lastIntensity2 != intensity2);
            _lastIntensity1 = intensity1;
            _lastIntensity2 = intensity2;
            if (levelChanged && AudService.Instance.Configuration.SpeechMeasurementSettings.ResetScoreOnIntensityChange)
            {
                ResetScore(false);
            }

            bool usingWordLists = full.UsingWordLists;
            if (_lastUsingWordLists.HasValue && _lastUsingWordLists != usingWordLists)
            {
                OnEvent(UsingWordListsChanged);
            }
            _lastUsingWordLists = usingWordLists;

            bool usingLiveSpeech = IsLive(full);
            if (_lastUsingLiveSpeech.HasValue && _lastUsingLiveSpeech != usingLiveSpeech)
            {
                OnEvent(UsingLiveSpeechChanged);
            }
            _lastUsingLiveSpeech = usingLiveSpeech;
        }

        private void LoadMaterial(IMeasurementSettings measSettings)
        {
            SpeechMaterial material = null;
            try
            {
                string path = SoundControl == null ? null : SpeechMaterialHelper.GetSelectedSpeechPath(measSettings, SoundControl);
                material = string.IsNullOrEmpty(path) ? null : SpeechMaterialHelper.DeserializeFromFile(path);
                if (material != null)
                {
                    // The material's folder (the setter keeps the directory of the definition file): its wave files lie there.
                    material.FolderPath = path;
                    // The configured word list, else the first one, starting at its first line.
                    material.SelectWordlist(AudService.Instance.Configuration.SpeechMeasurementSettings.WordListName);
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteWarning("SpeechTestHandler.LoadMaterial says: no word lists for the selection: " + ex.Message);
            }
            CurrentMaterial = material;
            OnEvent(SoundFileChanged);
        }

        #endregion

        private IMeasurementSettings GetMeasurementSettings()
        {
            IAudioDevice audiometer = Audiometer;
            if (audiometer == null || !audiometer.Connected)
            {
                return null;
            }
            IMeasurementSettings measSettings;
            audiometer.GetMeasurementSettings(out measSettings);
            return measSettings;
        }

        private static bool IsLive(IMeasurementSettings measSettings)
        {
            Channel stimulusChannel = MeasCondHelper.GetStimulusChannel(measSettings.MeasCond);
            TSignalType stimulus = stimulusChannel == Channel.Ch1 ? measSettings.MeasCond.SignalType1 : measSettings.MeasCond.SignalType2;
            return stimulus == TSignalType.liveMono;
        }

        private void OnEvent(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static void OnEvent(System.Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        #region Singelton

        private static readonly object dataLock = new object();
        private static SpeechTestHandler instance;
        public static SpeechTestHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    return instance ?? (instance = new SpeechTestHandler());
                }
            }
        }
        #endregion
    }
}
