/*
 * Holds the speech-audiometry measurement settings as one shared, observable object that other
 * code reads through a static Instance. Most property setters store a value and raise a change
 * notification through SetAndNotify, usually tagged with an AudNotificationID. Child objects (two
 * channels, the CD selection, the SNR settings and the persisted measurement conditions) are
 * created once and kept for the object's lifetime, and the constructor relays their OptionsChanged
 * events into this object's own notifications. Channel signals and the masking noise type are kept
 * consistent with each other: a change on either side can rewrite the other. Sound-file paths are
 * resolved when set, and when none is stored a default is found from the registry or the install
 * folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Utility;
using Microsoft.Win32;
using SpeechMeasurementType = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Speech settings object. Whole child objects assigned to it are copied into the existing
    /// fields rather than replacing them, so the event wiring made in the constructor stays
    /// attached.
    /// </summary>
    public class SpeechMeasurementSettings : BaseMeasurementSettings, ISpeechMeasurementSettings
    {
        #region statics
        /// <summary>
        /// Backing field for Instance. It stays null until the first read of Instance or an
        /// assignment to it.
        /// </summary>
        private static SpeechMeasurementSettings speechMeasurementSettings;

        /// <summary>
        /// Lazily created shared settings object. The first get builds a default instance, and
        /// later gets return that same object.
        /// </summary>
        public static SpeechMeasurementSettings Instance
        {
            get { return speechMeasurementSettings ?? (speechMeasurementSettings = new SpeechMeasurementSettings()); }
            // A non-null value is copied into the existing instance, so code already holding the
            // old reference sees the new settings. Assigning null drops the instance, and the next
            // get creates a fresh default one.
            set
            {
                if (speechMeasurementSettings != null && value != null)
                {
                    speechMeasurementSettings.Initialize(value);
                    return;
                }
                speechMeasurementSettings = value;
            }
        }

        /// <summary>
        /// Lets callers test for a shared instance without the Instance getter creating one as a
        /// side effect.
        /// </summary>
        public static bool IsInstantiated
        {
            get { return speechMeasurementSettings != null; }
        }
        #endregion

        const AidedCondition AidedConditionDefault = AidedCondition.Unaided;
        private AidedCondition aidedCondition = AidedCondition.Unaided;

        private SpeechMeasurementType _measurementType = SpeechMeasurementType.SPIN;
        private const SpeechMeasurementType MeasurementTypeDefault = SpeechMeasurementType.SPIN;

        /// <summary>
        /// Readonly because the constructor subscribes to its OptionsChanged event. The
        /// MeasurementSNR setter copies into it instead of replacing it.
        /// </summary>
        private readonly MeasurementSNR _measurementSnr = new MeasurementSNR();

        // Channel Settings
        private readonly TMChannel _channel1 = new TMSpeechChannel1();
        /// <summary>
        /// Both channel objects are readonly for the same reason. Their Signal values drive the
        /// masking-noise adjustments in channel_OptionsChanged and in the MaskingNoiseType setter.
        /// </summary>
        private readonly TMChannel _channel2 = new TMSpeechChannel2();

        private MaskingNoiseType _maskingNoiseType = MaskingNoiseType.Speech;
        private const MaskingNoiseType MaskingNoiseTypeDefault = MaskingNoiseType.Speech;

        private SoundSource _soundSourceSelection = SoundSource.SoundFile;
        private const SoundSource SoundSourceSelectionDefault = SoundSource.SoundFile;

        private SpeechStimulusSource _stimulusInputSourceSelection = SpeechStimulusSource.Internal;
        private const SpeechStimulusSource StimulusInputSourceSelectionDefault = SpeechStimulusSource.Internal;
        private readonly CdSelection _cdSelection = new CdSelection();
        /// <summary>
        /// An empty string means no file is chosen. FileSelection then computes a default path on
        /// every read instead of returning this field.
        /// </summary>
        private string _fileSelection = string.Empty;

        private ScoreCounterMode _scoreCounterMode = ScoreCounterMode.PerWord;
        private const ScoreCounterMode ScoreCounterModeDefault = ScoreCounterMode.PerWord;

        private bool _resetScoreOnIntensityChange = ResetScoreOnIntensityChangeDefault;
        private const bool ResetScoreOnIntensityChangeDefault = true;

        private bool _setLevelToPta = SetlevelToPtaDefault; // Speech SetLevelToPta should be off by default
        private const bool SetlevelToPtaDefault = false;

        private WordCounterMode _wordCounterMode = WordCounterMode.SinglePress;
        private const WordCounterMode WordCounterModeDefault = WordCounterMode.SinglePress;

        private WordListMode _wordListMode = WordListMode.Short;
        private const WordListMode WordListModeDefault = WordListMode.Short;

        private AutoScoreMode _autoScoreMode = AutoScoreMode.Transparent;
        private const AutoScoreMode AutoScoreModeDefault = AutoScoreMode.Transparent;

        private int _fixedNumberOfPhonemes = FixedNumberOfPhonemesDefault;
        private const int FixedNumberOfPhonemesDefault = 3;
        private const int MinPhonemes = 1;
        private const int MaxPhonemes = 9;

        private bool _alwaysScorePhonemesNumerically = AlwaysScorePhonemesNumericallyDefault;
        private const bool AlwaysScorePhonemesNumericallyDefault = false;

        private bool _calculateWordsScore = CalculateWordsScoreDefault;
        private const bool CalculateWordsScoreDefault = false;

        /// <summary>
        /// Scratch object exposed by WordListConfig. Its fields are refreshed from this class's own
        /// fields on every get, so this class's fields remain the values that are actually kept.
        /// </summary>
        private WordListConfig _wordListConfig = new WordListConfig();

        private int _pause = PauseDefault;
        private const int PauseDefault = 5;
        private const int MinPause = 1;
        private const int MaxPause = 99;

        private string _wordListName = WordListNameDefault;
        private const string WordListNameDefault = "";

        private int _totalWordCount = TotalWordCountDefault;
        private const int TotalWordCountDefault = 25;

        private ArrowKeys _stimulusLevelArrowKeys = StimulusLevelArrowKeysDefault;
        private const ArrowKeys StimulusLevelArrowKeysDefault = ArrowKeys.Null;

        private bool _fiveUpTenDown = FiveUpTenDownDefault;
        private const bool FiveUpTenDownDefault = false;

        private SpeechPointMethod _method = methodDefault;
        private const SpeechPointMethod methodDefault = SpeechPointMethod.SPIQ;

        /// <summary>
        /// Starts from the default speech test list. The constructor subscribes to its
        /// OptionsChanged event, so the SpeechMeasConds setter copies into it rather than swapping
        /// it out.
        /// </summary>
        private PersistedMeasConds speechMeasConds = PersistedMeasConds.GetDefaultSpeechTests();

        private short _incrementationLevelFirstWord = IncrementationLevelFirstWordDefault;
        private const short IncrementationLevelFirstWordDefault = 6;
        private const short IncrementationLevelFirstWordMin = 1;
        private const short IncrementationLevelFirstWordMax = 10;

        private short _adjustLevelAdaptiveProcedure = AdjustLevelAdaptiveProcedureDefault;
        private const short AdjustLevelAdaptiveProcedureDefault = 3;
        private const short AdjustLevelAdaptiveProcedureMin = 1;
        private const short AdjustLevelAdaptiveProcedureMax = 10;

        private short _minimumRequiredResponses = MinimumRequiredResponsesDefault;
        private const short MinimumRequiredResponsesDefault = 8;
        private const short MinimumRequiredResponsesMin = 8;
        private const short MinimumRequiredResponsesMax = 12;

        private short _levelAboveSRT = LevelAboveSRTDefault;
        private const short LevelAboveSRTDefault = 15;
        private const short LevelAboveSRTMin = 5;
        private const short LevelAboveSRTMax = 30;

        /// <summary>
        /// As with _fileSelection, empty means no file is chosen, and WordlistIntelligibilityTest
        /// falls back to the computed default.
        /// </summary>
        private string _wordlistIntelligibilityTest = string.Empty;

        #region Constructors
        /// <summary>
        /// Field initializers have already created every child object, so the event subscriptions
        /// here can be made without null checks.
        /// </summary>
        public SpeechMeasurementSettings()
        {
            _channel1.OptionsChanged += channel1_OptionsChanged;
            _channel2.OptionsChanged += channel2_OptionsChanged;

            _cdSelection.OptionsChanged += cdSelection_OptionsChanged;
            // The SNR settings reuse the CD-selection handler because it simply forwards the event
            // arguments unchanged to Notify.
            _measurementSnr.OptionsChanged += cdSelection_OptionsChanged;
            speechMeasConds.OptionsChanged += SpeechMeasConds_OptionsChanged;
        }

        private void SpeechMeasConds_OptionsChanged(object sender, EventArgs e)
        {
            Notify(e);
        }

        private void cdSelection_OptionsChanged(object sender, EventArgs e)
        {
            Notify(e);
        }

        #endregion Constructors

        /// <summary>
        /// channel2_OptionsChanged and channel1_OptionsChanged only tag the event with the channel
        /// number, so one shared routine can map it.
        /// </summary>
        private void channel2_OptionsChanged(object sender, EventArgs e)
        {
            channel_OptionsChanged(e, 2);
        }

        private void channel1_OptionsChanged(object sender, EventArgs e)
        {
            channel_OptionsChanged(e, 1);
        }

        /// <summary>
        /// Turns a channel's local notification into a channel-specific AudNotificationID. Any
        /// other kind of event argument is forwarded unchanged.
        /// </summary>
        private void channel_OptionsChanged(EventArgs e, int channelNo)
        {
            if (e is EventArgs<TMChannel.TMLocalNotificationID>)
            {
                var args = (EventArgs<TMChannel.TMLocalNotificationID>) e;

                AudNotificationID id;

                switch (args.Value)
                {
                    case TMChannel.TMLocalNotificationID.Signal:
                        // For a Signal change the masking noise is corrected through the
                        // MaskingNoiseType property rather than its field, so that change is also
                        // notified. The setter may then rewrite the Signal of either channel. For
                        // example, channel 1 switched to External1 while the noise is Speech sets
                        // the noise to White, and the White branch of the setter then moves any
                        // channel still on Speech to External1.
                        id = channelNo == 1 ? AudNotificationID.Channel1Signal : AudNotificationID.Channel2Signal;

                        if (channelNo == 1)
                        {
                            //adjust masking noise type so it's not illegal; we don't want speech noise on an external stimulus
                            if (_channel1.Signal == Signal.External1 && MaskingNoiseType == MaskingNoiseType.Speech)
                                MaskingNoiseType = MaskingNoiseType.White;
                            // The reverse case: a channel switched back to Speech while the noise
                            // is White restores speech noise, and the setter then moves any
                            // External1 channel back to Speech.
                            if (_channel1.Signal == Signal.Speech && MaskingNoiseType == MaskingNoiseType.White)
                                MaskingNoiseType = MaskingNoiseType.Speech;
                        }
                        // Channel 2 gets the same two adjustments, so a signal change on either
                        // channel can change the shared masking noise type.
                        if (channelNo == 2)
                        {
                            if (_channel2.Signal == Signal.External1 && MaskingNoiseType == MaskingNoiseType.Speech)
                                MaskingNoiseType = MaskingNoiseType.White;
                            if (_channel2.Signal == Signal.Speech && MaskingNoiseType == MaskingNoiseType.White)
                                MaskingNoiseType = MaskingNoiseType.Speech;
                        }
                        break;
                    case TMChannel.TMLocalNotificationID.Inverse:
                        id = channelNo == 1 ? AudNotificationID.Channel1Inverse : AudNotificationID.Channel2Inverse;
                        break;
                    default:
                        // Local notification IDs other than Signal and Inverse are reported with
                        // the zero value of AudNotificationID instead of a channel-specific ID.
                        id = 0;
                        break;
                }

                // Runs after any masking-noise adjustment, so the noise-type notification goes out
                // before the channel's own notification.
                Notify(id);
            }
            else
            {
                // Events that do not carry a channel notification ID pass through to Notify
                // unchanged.
                Notify(e);
            }
        }


        #region Overridden Parameters

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithItera, VisibleWithManual, VisibleWithSparc>))]
        [DefaultValue(AidedConditionDefault)]
        [TypeConverter(typeof(SpeechAidedConditionEnumTypeConverter))]
        [GlobalizedProperty("AidedCondition", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public AidedCondition AidedCondition
        {
            get { return aidedCondition; }
            set { SetAndNotify(ref aidedCondition, value, AudNotificationID.SpeechAidedCondition); }
        }

        /// <summary>
        /// Write-only way to change the aided condition without raising a notification. It is
        /// hidden from the property grid and from XML serialization, so it is only reachable from
        /// code.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public AidedCondition AidedConditionNoNotify
        {
            set { aidedCondition = value; }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithItera, VisibleWithManual, VisibleWithSparc>))]
        [DefaultValue(MeasurementTypeDefault)]
        [TypeConverter(typeof(SpeechMeasurementTypeConverter))]
        [GlobalizedProperty("MeasurementType", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public SpeechMeasurementType MeasurementType
        {
            get { return _measurementType; }
            set { SetAndNotify(ref _measurementType, value, AudNotificationID.SpeechMeasurementType); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithItera, VisibleWithManual, VisibleWithSparc>))]
        [GlobalizedProperty("WrsSrsInNoise", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public MeasurementSNR MeasurementSNR
        {
            get { return _measurementSnr; }
            // Copies the incoming values into the existing SNR object, which keeps the
            // constructor's event subscription working after a load or an assignment.
            set { _measurementSnr.Initialize(value); }
        }

        /// <summary>
        /// The explicit interface members expose the same child objects through their interface
        /// types.
        /// </summary>
        ISpeechMeasurementSNR ISpeechMeasurementSettings.MeasurementSNR
        {
            get { return MeasurementSNR; }
        }

        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel Channel1
        {
            get { return _channel1; }
            // Copies into the existing channel instead of replacing it, so the OptionsChanged
            // handler and the StimulusChannel alias keep pointing at the live object.
            set { _channel1.Initialize(value); }
        }

        ITMChannel ISpeechMeasurementSettings.Channel1
        {
            get { return Channel1; }

        }
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel Channel2
        {
            get { return _channel2; }
            set { _channel2.Initialize(value); }
        }

        ITMChannel ISpeechMeasurementSettings.Channel2
        {
            get { return Channel2; }

        }
        /// <summary>
        /// StimulusChannel and MaskingChannel are alternate views of channel 1 and channel 2 for a
        /// different visibility profile. They are marked XmlIgnore so the same channel data is not
        /// serialized twice.
        /// </summary>
        [XmlIgnore]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [GlobalizedProperty("StimulusChannel", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel StimulusChannel
        {
            get { return _channel1; }
        }

        [XmlIgnore]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [GlobalizedProperty("MaskingStimulus2Channel", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel MaskingChannel
        {
            get { return _channel2; }
        }

        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [DefaultValue(MaskingNoiseTypeDefault)]
        [TypeConverter(typeof(SpeechNoiseTypeEnumTypeConverter))]
        [GlobalizedProperty("MaskingNoiseType", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public MaskingNoiseType MaskingNoiseType
        {
            get { return _maskingNoiseType; }
            set
            {
                // The new noise type is stored and notified first, and only then are the channel
                // signals brought into line with it. Noise types other than Speech and White leave
                // the channels untouched.
                SetAndNotify(ref _maskingNoiseType, value, AudNotificationID.MaskingNoiseType);
                if (value == MaskingNoiseType.Speech)
                {
                    // Speech noise is paired with a Speech signal, so any channel on External1 is
                    // switched over. This assignment can in turn raise the channel's own change
                    // event.
                    if (_channel1.Signal == Signal.External1)
                        _channel1.Signal = Signal.Speech;
                    if (_channel2.Signal == Signal.External1)
                        _channel2.Signal = Signal.Speech;
                }
                // White noise goes with the external signal, so any channel on Speech is switched
                // to External1. This mirrors the mapping in channel_OptionsChanged.
                if (value == MaskingNoiseType.White)
                {
                    if (_channel1.Signal == Signal.Speech)
                        _channel1.Signal = Signal.External1;
                    if (_channel2.Signal == Signal.Speech)
                        _channel2.Signal = Signal.External1;
                }
            }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(SoundSourceSelectionDefault)]
        [GlobalizedProperty("SoundSourceSelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public virtual SoundSource SoundSourceSelection
        {
            get { return _soundSourceSelection; }
            set { SetAndNotify(ref _soundSourceSelection, value, AudNotificationID.SoundSourceSelection); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(StimulusInputSourceSelectionDefault)]
        [GlobalizedProperty("StimulusInputSourceSelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public virtual SpeechStimulusSource StimulusInputSourceSelection
        {
            get { return _stimulusInputSourceSelection; }
            set { SetAndNotify(ref _stimulusInputSourceSelection, value, AudNotificationID.StimulusInputSourceSelection); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("CdSelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public CdSelection CdSelection
        {
            get { return _cdSelection; }
            set { _cdSelection.Initialize(value); }
        }

        ICdSelection ISpeechMeasurementSettings.CdSelection
        {
            get { return CdSelection; }

        }

        /// <summary>
        /// Finds a default sound file. It reads a path from a value in the local-machine registry,
        /// then falls back to a WordLists folder under InstalledInfo.BaseDirectory, and finally to
        /// that base folder itself.
        /// </summary>
        private string GetDefaultFileSelection()
        {

            string result = string.Empty;

            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("Software\\GN Jaltatec\\ZalriVio\\WordLists");
                if (rk != null)
                    result = Convert.ToString(rk.GetValue("WordList Path", ""));

                // An empty registry value, a missing key (result stays empty) or a path that no
                // longer exists all lead to the install-folder fallbacks.
                if (result == string.Empty || !Directory.Exists(result))
                {
                    result = Path.Combine(InstalledInfo.BaseDirectory, "WordLists");

                    if (!Directory.Exists(result))
                    {
                        result = InstalledInfo.BaseDirectory;
                    }
                }

                // With no subfolders, the first .wav file in the chosen folder is returned.
                // Otherwise only files one level down, inside the subfolders, are searched, and
                // files in the folder itself are skipped. The extension test is a case-sensitive
                // string comparison, so ".WAV" does not match.
                if (Directory.GetDirectories(result).Length == 0)
                {
                    foreach (string filename in Directory.GetFiles(result))
                    {
                        if (Path.GetExtension(filename) == ".wav")
                        {
                            return filename;
                        }
                    }
                }
                else
                {
                    // Subfolders are scanned in the order Directory.GetDirectories returns them,
                    // and the first match ends the search.
                    foreach (string directory in Directory.GetDirectories(result))
                    {
                        foreach (string filename in Directory.GetFiles(directory))
                        {
                            if (Path.GetExtension(filename) == ".wav")
                            {
                                return filename;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }


            // Reached when no .wav file was found or an exception was swallowed. In either case
            // the result is whatever path had been chosen so far, which may be a folder or an
            // empty string.
            return result;

        }

        /// <summary>
        /// Normalizes a path before it is stored. Null or empty becomes empty, and a rooted path is
        /// kept as given. A relative path is resolved against the folder of the executing assembly
        /// and kept only if a file exists there, so a relative path that resolves to no file is
        /// stored as empty.
        /// </summary>
        private static string GetAppliedValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (Path.IsPathRooted(value))
            {
                return value;
            }
            else
            {
                // Path.GetFullPath collapses segments such as ".." after combining. For example,
                // "Lists\a.wav" with the assembly in folder D becomes D\Lists\a.wav.
                var path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), value));
                if (!File.Exists(path))
                {
                    return string.Empty;
                }
                return path;
            }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [Editor(typeof(SoundFileNameEditor), typeof(UITypeEditor))]
        [GlobalizedProperty("FileSelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public string FileSelection
        {
            // An empty stored value is not returned as-is: each read computes the default again,
            // which repeats the registry lookup and the folder scan.
            get
            {
                if (_fileSelection == string.Empty)
                {
                    return GetDefaultFileSelection();
                }
                else
                    return _fileSelection;
            }
            set
            {
                // The path is resolved before SetAndNotify, so the stored and notified value is
                // the resolved path or empty. An empty value makes the getter fall back to the
                // default file.
                var appliedValue = GetAppliedValue(value);
                SetAndNotify(ref _fileSelection, appliedValue, AudNotificationID.FileSelection);
            }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>)), DefaultValue(ScoreCounterModeDefault), Browsable(false)]
        [GlobalizedProperty("ScoreCounterMode", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public ScoreCounterMode ScoreCounterMode
        {
            get { return _scoreCounterMode; }
            set { SetAndNotify(ref _scoreCounterMode, value, AudNotificationID.ScoreCounterMode); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(ResetScoreOnIntensityChangeDefault)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ResetScoreOnIntensityChange", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        public bool ResetScoreOnIntensityChange
        {
            get { return _resetScoreOnIntensityChange; }
            set { SetAndNotify(ref _resetScoreOnIntensityChange, value, AudNotificationID.ResetScoreOnIntensityChange); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(SetlevelToPtaDefault)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("SetLevelToPta", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        public bool SetLevelToPta
        {
            get { return _setLevelToPta; }
            set { SetAndNotify(ref _setLevelToPta, value, AudNotificationID.SetLevelToPta); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(WordCounterModeDefault)]
        [GlobalizedProperty("WordCounterMode", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [Browsable(false)]
        public virtual WordCounterMode WordCounterMode
        {
            get { return _wordCounterMode; }
            set { SetAndNotify(ref _wordCounterMode, value, AudNotificationID.WordCounterMode); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(WordListModeDefault), Browsable(false)]
        public virtual WordListMode WordListMode
        {
            get { return _wordListMode; }
            set { SetAndNotify(ref _wordListMode, value, AudNotificationID.WordListMode); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(AutoScoreModeDefault), Browsable(false)]
        public virtual AutoScoreMode AutoScoreMode
        {
            get { return _autoScoreMode; }
            set { SetAndNotify(ref _autoScoreMode, value); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>)), Browsable(false)]
        [DefaultValue(FixedNumberOfPhonemesDefault)]
        public int FixedNumberOfPhonemes
        {
            get { return _fixedNumberOfPhonemes; }
            // This SetAndNotify overload takes the allowed range 1 to 9 instead of a notification
            // ID.
            set { SetAndNotify(ref _fixedNumberOfPhonemes, value, MinPhonemes, MaxPhonemes); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>)), Browsable(false)]
        [DefaultValue(AlwaysScorePhonemesNumericallyDefault)]
        public bool AlwaysScorePhonemesNumerically
        {
            get { return _alwaysScorePhonemesNumerically; }
            set { SetAndNotify(ref _alwaysScorePhonemesNumerically, value); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(CalculateWordsScoreDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("CalculateWordsScore", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool CalculateWordsScore
        {
            get { return _calculateWordsScore; }
            set { SetAndNotify(ref _calculateWordsScore, value); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [Editor(typeof(WordListSetup), typeof(UITypeEditor))]
        [GlobalizedProperty("WordListConfiguration", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [XmlIgnore]
        public WordListConfig WordListConfig
        {
            // Copies the current word-list fields into the shared config object on every read, so
            // the returned object is always current, and the same instance is returned each time.
            get
            {
                _wordListConfig.ScoreCounterMode = _scoreCounterMode;
                _wordListConfig.Pause = _pause;
                _wordListConfig.WordCounterMode = _wordCounterMode;
                _wordListConfig.WordListMode = _wordListMode;
                _wordListConfig.AutoScoreMode = _autoScoreMode;
                _wordListConfig.FixedNumberOfPhonemes = _fixedNumberOfPhonemes;
                _wordListConfig.TotalWordCount = _totalWordCount;
                _wordListConfig.AlwaysScorePhonemesNumerically = _alwaysScorePhonemesNumerically;
                _wordListConfig.CalculateWordScore = _calculateWordsScore;
                return _wordListConfig;
            }
            set
            {
                // The value must not be null. The new object replaces the stored one, and then
                // each field is pushed through SetAndNotify so the individual properties update.
                // Pause, AutoScoreMode and the word-score flag use overloads without a
                // notification ID. WordListName is not taken from the config.
                _wordListConfig = value;
                SetAndNotify(ref _scoreCounterMode, value.ScoreCounterMode, AudNotificationID.ScoreCounterMode);
                SetAndNotify(ref _wordCounterMode, value.WordCounterMode, AudNotificationID.WordCounterMode);
                SetAndNotify(ref _wordListMode, value.WordListMode, AudNotificationID.WordListMode);
                SetAndNotify(ref _pause, value.Pause);
                SetAndNotify(ref _autoScoreMode, value.AutoScoreMode);
                SetAndNotify(ref _fixedNumberOfPhonemes, value.FixedNumberOfPhonemes, AudNotificationID.FixedNumberOfPhonemes);
                SetAndNotify(ref _totalWordCount, value.TotalWordCount, AudNotificationID.TotalWordCount);
                SetAndNotify(ref _alwaysScorePhonemesNumerically, value.AlwaysScorePhonemesNumerically, AudNotificationID.AlwaysScorePhonemesNumerically);
                SetAndNotify(ref _calculateWordsScore, value.CalculateWordScore);


            }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>)), DefaultValue(PauseDefault)]
        [GlobalizedProperty("Pause", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [Browsable(false)]
        public int Pause
        {
            get { return _pause; }
            // Pause is limited to the range 1 to 99 through the range overload of SetAndNotify.
            set { SetAndNotify(ref _pause, value, MinPause, MaxPause); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>)), DefaultValue(WordListNameDefault)]
        [Browsable(false)]
        public string WordListName
        {
            get { return _wordListName; }
            set { SetAndNotify(ref _wordListName, value, AudNotificationID.WordListName); }
        }

        [PropertyVisible(typeof(VisibleWithAsteraOrDemo)), Browsable(false), DefaultValue(TotalWordCountDefault)]
        public int TotalWordCount
        {
            get { return _totalWordCount; }
            set { SetAndNotify(ref _totalWordCount, value, MinPause, MaxPause); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(StimulusLevelArrowKeysDefault)]
        [GlobalizedProperty("StimulusLevelArrowKeysSpeech", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public ArrowKeys StimulusLevelArrowKeys
        {
            get { return _stimulusLevelArrowKeys; }
            set { SetAndNotify(ref _stimulusLevelArrowKeys, value, AudNotificationID.ArrowKeys); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue(FiveUpTenDownDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("FiveUpTenDownSpeech", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public bool FiveUpTenDown
        {
            get { return _fiveUpTenDown; }
            set { SetAndNotify(ref _fiveUpTenDown, value, AudNotificationID.FiveUpTenDown); }
        }

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [DefaultValue("")]
        [Browsable(false)]
        public PersistedMeasConds SpeechMeasConds
        {
            get { return speechMeasConds; }
            // Copies the incoming conditions into the existing list, keeping the constructor's
            // OptionsChanged subscription attached.
            set { speechMeasConds.Initialize(value); }
        }

        /// <summary>
        /// Adds to, and RemoveSpeechMeasCond removes from, the persisted list, whose OptionsChanged
        /// event is relayed through this object's Notify.
        /// </summary>
        public void AddSpeechMeasCond(IMeasCond mc)
        {
            SpeechMeasConds.Add(mc);
        }

        public void RemoveSpeechMeasCond(int speechRowId)
        {
            SpeechMeasConds.Remove(speechRowId);
        }

        [PropertyVisible(typeof(VisibleWithAnlLicense))]
        [DefaultValue(methodDefault)]
        [GlobalizedProperty("SpeechPointMethodSpeech", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]

        public SpeechPointMethod Method
        {
            get { return _method; }
            set { SetAndNotify(ref _method, value, AudNotificationID.Method); }
        }

        [PropertyVisible(typeof(VisibleWithAnlLicense))]
        [DefaultValue(IncrementationLevelFirstWordDefault)]
        [TypeConverter(typeof(DecibelConverter))]
        [GlobalizedProperty("SpeechIncrementationLevelFirstWord", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "SPIQCategory")]
        [PropertyOrder(1)]
        public short IncrementationLevelFirstWord
        {
            get { return _incrementationLevelFirstWord; }
            // Each of these four short settings checks its range before anything is stored. An
            // out-of-range value is passed to ThrowRangeException and never reaches SetAndNotify.
            // Here the range is 1 to 10.
            set
            {
                if (!CheckRange(value, IncrementationLevelFirstWordMin, IncrementationLevelFirstWordMax))
                {
                    ThrowRangeException(MeasurementSettings.SpeechIncrementationLevelFirstWord, value, IncrementationLevelFirstWordMin, IncrementationLevelFirstWordMax);
                }
                SetAndNotify(ref _incrementationLevelFirstWord, value, AudNotificationID.IncrementationLevelFirstWord);
            }
        }

        [PropertyVisible(typeof(VisibleWithAnlLicense))]
        [DefaultValue(AdjustLevelAdaptiveProcedureDefault)]
        [TypeConverter(typeof(DecibelConverter))]
        [GlobalizedProperty("SpeechAdjustLevelAdaptiveProcedure", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "SPIQCategory")]
        [PropertyOrder(2)]
        public short AdjustLevelAdaptiveProcedure
        {
            get { return _adjustLevelAdaptiveProcedure; }
            set
            {
                // Same check with the range 1 to 10.
                if (!CheckRange(value, AdjustLevelAdaptiveProcedureMin, AdjustLevelAdaptiveProcedureMax))
                {
                    ThrowRangeException(MeasurementSettings.SpeechAdjustLevelAdaptiveProcedure, value, AdjustLevelAdaptiveProcedureMin, AdjustLevelAdaptiveProcedureMax);
                }
                SetAndNotify(ref _adjustLevelAdaptiveProcedure, value, AudNotificationID.AdjustLevelAdaptiveProcedure);
            }
        }

        [PropertyVisible(typeof(VisibleWithAnlLicense))]
        [DefaultValue(MinimumRequiredResponsesDefault)]
        [GlobalizedProperty("SpeechMinimumRequiredResponses", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "SPIQCategory")]
        [PropertyOrder(3)]
        public short MinimumRequiredResponses
        {
            get { return _minimumRequiredResponses; }
            set
            {
                // Range 8 to 12, matching the default of 8. For example, 12 is stored, while 13
                // goes to ThrowRangeException.
                if (!CheckRange(value, MinimumRequiredResponsesMin, MinimumRequiredResponsesMax))
                {
                    ThrowRangeException(MeasurementSettings.SpeechMinimumRequiredResponses, value, MinimumRequiredResponsesMin, MinimumRequiredResponsesMax);
                }
                SetAndNotify(ref _minimumRequiredResponses, value, AudNotificationID.MinimumRequiredResponses);
            }
        }
        [PropertyVisible(typeof(VisibleWithAnlLicense))]
        [DefaultValue(LevelAboveSRTDefault)]
        [TypeConverter(typeof(DecibelConverter))]
        [GlobalizedProperty("SpeechLevelAboveSRT", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "SPIQCategory")]
        [PropertyOrder(4)]
        public short LevelAboveSRT
        {
            get { return _levelAboveSRT; }
            set
            {
                // Range 5 to 30 around the default of 15.
                if (!CheckRange(value, LevelAboveSRTMin, LevelAboveSRTMax))
                {
                    ThrowRangeException(MeasurementSettings.SpeechLevelAboveSRT, value, LevelAboveSRTMin, LevelAboveSRTMax);
                }
                SetAndNotify(ref _levelAboveSRT, value, AudNotificationID.LevelAboveSRT);
            }
        }
        [PropertyVisible(typeof(VisibleWithAnlLicense))]
        [Editor(typeof(SoundFileNameEditor), typeof(UITypeEditor))]
        [PropertyOrder(6)]
        [GlobalizedProperty("SpeechWordlistIntelligibilityTest", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "SPIQCategory")]

        public string WordlistIntelligibilityTest
        {
            // Falls back to the same computed default file as FileSelection whenever nothing is
            // stored.
            get
            {
                if (_wordlistIntelligibilityTest == string.Empty)
                {
                    return GetDefaultFileSelection();
                }
                else
                    return _wordlistIntelligibilityTest;
            }
            set
            {
                // Resolved through the same rules as FileSelection, so an invalid relative path is
                // stored as empty and reads then return the default.
                var appliedValue = GetAppliedValue(value);
                SetAndNotify(ref _wordlistIntelligibilityTest, appliedValue, AudNotificationID.WordlistIntelligibilityTest);
            }
        }

        #endregion Overridden Parameters

        /// <summary>
        /// Reports only the aided condition, not the full settings.
        /// </summary>
        public override string ToString()
        {
            return "AidedCondition: " + this.AidedCondition;
        }

        #region Cloning
        /// <summary>
        /// Passes this instance to the Clone overload that takes the object to copy.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }
        #endregion Cloning
    }
}
