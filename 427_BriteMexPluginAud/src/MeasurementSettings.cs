/*
 * Holds one complete set of audiometer measurement settings: a group of part objects (condition,
 * tone, speech and special-test points, intercom, streaming, user frequency range and two
 * max-level tables) plus many nullable scalar fields, where null means the value has not been set.
 * Constructors either fill the scalars from the constants at the top, leave them null, copy them
 * from another IMeasurementSettings, or take them as arguments. The IMeasurementSettings view
 * unwraps the scalars with .Value, so a null field throws when it is read that way. Frequency
 * stepping works on sorted frequency tables chosen by FrequencyResolution and the audiometer,
 * bounded by EffectiveMinFreq and EffectiveMaxFreq, which depend on which channel carries the
 * stimulus. CorrectFreqAndLevel runs a fixed chain of correctors over one instance and ends by
 * copying the tone point's frequency and intensities into the speech and special-test points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    using System.Diagnostics;
    using BriteMex.Diagnostics;

    /// <summary>
    /// The debugger shows each instance through DebugString, which returns MeasCond's own debug
    /// text. The class is exposed both as IMeasurementSettings, whose scalar members return plain
    /// unwrapped values, and as IDeltaMeasurementSettings, whose part getters return the same part
    /// objects under delta interfaces.
    /// </summary>
    [DebuggerDisplay("{" + nameof(DebugString) + "}")]
    public sealed class MeasurementSettings : IMeasurementSettings, ICloneable, IDeltaMeasurementSettings
    {
        /// <summary>
        /// Defaults written by Initialize. The long argument constructor also writes several of
        /// them (five-up-ten-down, pulse timing, stimulus duration, soundcard mode, user-defined
        /// levels) directly, because it has no parameters for them.
        /// </summary>
        private const bool ResetScoreOnIntensityChangeDefault = true;
        private const bool UsingWordListsDefault = false;
        private const WordListPlayMode WordListPlayModeDefault = Aud.WordListPlayMode.PlaySingleWord;
        private const WordCounterMode WordCounterModeDefault = Aud.WordCounterMode.Both;
        private const WordListMode WordListModeDefault = Aud.WordListMode.TimerOn;
        /// <summary>
        /// Word counts and the phoneme count start at -32767. That is the same value that
        /// PossiblySetLastIntensity2 skips, that Frequency2Index rejects, and that GetEffectiveSnr
        /// returns when no SNR applies.
        /// </summary>
        private const short TotalWordCountDefault = -32767;
        private const short CurrentWordCountDefault = -32767;
        private const short PresentedPhonemesDefault = -32767;
        private const bool Channel1OnDefault = false;
        private const bool Channel2OnDefault = false;
        private const bool Channel1ReverseDefault = false;
        private const bool Channel2ReverseDefault = false;
        /// <summary>
        /// Both the measurement state and the play state begin at Stop, which IsDliRunningATest
        /// reads as no Dli test running.
        /// </summary>
        private const MeasurementState MeasurementStateDefault = MeasurementState.Stop;
        private const MeasurementState MeasurementPlayStateDefault = MeasurementState.Stop;
        /// <summary>
        /// Channel level limits and talk-forward maxima share the scale of the intensity fields, on
        /// which SetIntensitiesTo20dB writes 200.
        /// </summary>
        private const short Channel1MinLevelDefault = -200;
        private const short Channel1MaxLevelDefault = 1100;
        private const short Channel2MinLevelDefault = -200;
        private const short Channel2MaxLevelDefault = 1100;
        private const short TalkForwardMaxLevel1Default = 1200;
        private const short TalkForwardMaxLevel2Default = 1200;
        private const short UserDefinedMinLevelDefault = -200;
        private const short UserDefinedMaxLevelDefault = 1200;
        /// <summary>
        /// Step size defaults. EffectiveLevelStepUp and EffectiveLevelStepDown also use
        /// LevelStepDefault directly, as 50 up and 100 down, whenever five-up-ten-down is active,
        /// whatever LevelStep holds.
        /// </summary>
        private const short LevelStepDefault = 50;
        private const short LevelStepAblbDefault = 50;
        private const short LevelStepMldDefault = 50;
        private const bool FiveUpTenDownToneDefault = false;
        private const bool FiveUpTenDownSpeechDefault = false;
        private const bool LevelLockDefault = false;
        private const bool StimLockDefault = false;
        /// <summary>
        /// Pulse timing and stimulus duration defaults. No constructor parameter carries these, so
        /// only the copy constructor and the property setters give them other values.
        /// </summary>
        private const short PulseOnDurationDefault = 225;
        private const short PulseOffDurationDefault = 225;
        private const StimulusDurationEnum StimulusDurationDefault = StimulusDurationEnum.Manual;
        private const bool SoundcardModeDefault = false;
        /// <summary>
        /// The default range of 125 to 20000 matches the first and last entries of
        /// StandardFrequencyT1 and of each octave table below.
        /// </summary>
        private const short MinFreqDefault = 125;
        private const short MaxFreqDefault = 20000;
        private const FrequencyResolution FrequencyResolutionDefault = Aud.FrequencyResolution.Standard;
        private const Audiometers AudiometerDefault = Audiometers.Demo;

        /// <summary>
        /// Part objects are readonly references fixed at construction. The public getters hand out
        /// these same instances, so a caller that changes them changes this settings object. Every
        /// constructor assigns each one, creating a new part when none is supplied.
        /// </summary>
        private readonly MeasCond _measCond;
        private readonly TonePoint _tonePoint;        
        private readonly SpeechPoint _speechPoint;
        private readonly SisiPoint _sisiPoint;
        private readonly DLIPoint _dliPoint;
        private readonly MldPoint _mldPoint;
        private readonly InterCom _interCom;
        private readonly StreamingCond _streamingCond;        
        private readonly UserDefinedFrequencyRange _userDefinedFrequencyRange;

        /// <summary>
        /// Initialize and the long argument constructor both set this to 12500. The bool
        /// constructor with false leaves it null, and the copy constructor takes the source's
        /// value.
        /// </summary>
        private short? _maxFrequencyForFresh;
        /// <summary>
        /// Bone-conduction max-level tables. Most constructors create them empty; only the copy
        /// constructor fills them, through MaxLevelTable.Initialize with the source's tables. Clone
        /// goes through the long constructor, so a clone starts with empty tables.
        /// </summary>
        private readonly MaxLevelTable _bcMastiodMaxLevels;
        private readonly MaxLevelTable _bcForeheadMaxLevels;

        /// <summary>
        /// Scalar settings are nullable so that a settings object can carry only some values. The
        /// IMeasurementSettings getters unwrap them with .Value, which throws
        /// InvalidOperationException on null. UsingWordLists is the one exception: it falls back to
        /// false.
        /// </summary>
        private MeasurementState? _measurementState;
        private MeasurementState? _measurementPlayState;

        private bool? _channel1On;
        private bool? _channel2On;

        private bool? _channel1Reverse;
        private bool? _channel2Reverse;

        /// <summary>
        /// Initialize, the long argument constructor and the copy constructor set this. The bool
        /// constructor and the partial constructor leave it null unless initialize is true.
        /// </summary>
        private Channel? _lastModifiedChannel;

        private bool? _resetScoreOnIntensityChange;
        private bool? _usingWordLists;
        private WordListPlayMode? _wordListPlayMode;
        private WordCounterMode? _wordCounterMode;
        private WordListMode? _wordListMode;
        private short? _currentWordCount;
        private short? _totalWordCount;
        private short? _presentedPhonemes;

        private short? _channel1MaxLevel;
        private short? _channel1MinLevel;
        private short? _channel2MaxLevel;
        private short? _channel2MinLevel;
        private short? _talkForwardMaxLevel1;
        private short? _talkForwardMaxLevel2;
        private short? _userDefinedMinLevel;
        private short? _userDefinedMaxLevel;
        private short? _levelStep;
        private short? _levelStepAblb;
        private short? _levelStepMld;

        private bool? _fiveUpTenDownTone;
        private bool? _fiveUpTenDownSpeech;
        private bool? _levelLock;
        private bool? _stimLock;
        private short? _pulseOnDuration;
        private short? _pulseOffDuration;
        private StimulusDurationEnum? _stimulusDuration;

        private bool? _soundcardMode;
        private short? _minFreq;
        private short? _maxFreq;
        private FrequencyResolution? _frequencyResolution;
        private Audiometers? _audiometer;

        /// <summary>
        /// Plain non-nullable values that are part of neither interface and are reached only
        /// through the internal Get, Set and PossiblySet methods. Only the copy constructor carries
        /// them over, and only when the source is a MeasurementSettings. A clone, and any other new
        /// instance, starts at 0 and false.
        /// </summary>
        private short _lastIntensity2;
        private bool _lastIpsiState;

        /// <summary>
        /// Creates every part with its parameterless constructor, then fills the scalars from the
        /// default constants, so every nullable field of this class has a value and can be read
        /// through IMeasurementSettings at once.
        /// </summary>
        public MeasurementSettings()
        {
            _measCond = new MeasCond();
            _tonePoint = new TonePoint();
            _speechPoint = new SpeechPoint();
            _sisiPoint = new SisiPoint();
            _dliPoint = new DLIPoint();
            _mldPoint = new MldPoint();
            _interCom = new InterCom();
            _streamingCond = new StreamingCond();
            _userDefinedFrequencyRange = new UserDefinedFrequencyRange();
            _bcForeheadMaxLevels = new MaxLevelTable();
            _bcMastiodMaxLevels = new MaxLevelTable();
            Initialize();
        }

        /// <summary>
        /// Builds the copy through the long argument constructor. MeasCond, TonePoint, SpeechPoint,
        /// SisiPoint, DLIPoint, MldPoint and InterCom are cloned, but StreamingCond and
        /// UserDefinedFrequencyRange are passed as they are, so the clone shares those two objects
        /// with this one. Each nullable field read here, and MeasCond.TestMode, must hold a value
        /// or .Value throws InvalidOperationException; a MeasurementSettings(false) leaves this
        /// class's fields null.
        /// </summary>
        object ICloneable.Clone()
        {
            // Fields without a constructor parameter (user-defined levels, five-up-ten-down flags,
            // pulse durations, stimulus duration, soundcard mode, last modified channel and max
            // frequency for fresh) come back at the long constructor's defaults, not at this
            // object's values. The max-level tables and the last intensity and ipsi values are not
            // carried over.
            return new MeasurementSettings(
                (MeasCond)_measCond.Clone(),
                (TonePoint)_tonePoint.Clone(),
                (SpeechPoint)_speechPoint.Clone(),                
                (SisiPoint)_sisiPoint.Clone(),
                (DLIPoint)_dliPoint.Clone(),
                (MldPoint)_mldPoint.Clone(),
                (InterCom)_interCom.Clone(),
                _streamingCond,
                _userDefinedFrequencyRange,
                _resetScoreOnIntensityChange.Value,
                _usingWordLists.Value,
                _wordListPlayMode.Value,
                _wordCounterMode.Value,
                _wordListMode.Value,
                _currentWordCount.Value,
                _totalWordCount.Value,
                _presentedPhonemes.Value,
                _channel1On.Value,
                _channel2On.Value,
                _channel1Reverse.Value,
                _channel2Reverse.Value,
                _measCond.TestMode.Value,
                _measurementState.Value,
                _measurementPlayState.Value,
                _channel1MinLevel.Value,
                this.Channel1MaxLevel.Value,
                _channel2MinLevel.Value,
                _channel2MaxLevel.Value,
                _talkForwardMaxLevel1.Value,
                _talkForwardMaxLevel2.Value,
                _levelStep.Value,
                _levelStepAblb.Value,
                _levelStepMld.Value,
                _levelLock.Value,
                _stimLock.Value,
                _minFreq.Value,
                _maxFreq.Value,
                _frequencyResolution.Value,
                _audiometer.Value);
        }

        /// <summary>
        /// Passes initialize down to every part constructor. With true the scalar fields get their
        /// defaults. With false they all stay null, and the IMeasurementSettings getters, Clone and
        /// the frequency methods throw until each field they need has been set.
        /// </summary>
        public MeasurementSettings(bool initialize)
        {
            _measCond = new MeasCond(initialize);
            _tonePoint = new TonePoint(initialize);
            _speechPoint = new SpeechPoint(initialize);
            _sisiPoint = new SisiPoint(initialize);
            _dliPoint = new DLIPoint(initialize);
            _mldPoint = new MldPoint(initialize);
            _interCom = new InterCom(initialize);
            _streamingCond = new StreamingCond(initialize);
            _userDefinedFrequencyRange = new UserDefinedFrequencyRange(initialize);
            _bcForeheadMaxLevels = new MaxLevelTable();
            _bcMastiodMaxLevels = new MaxLevelTable();

            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Assigns a default constant to each nullable scalar field and also sets
        /// LastModifiedChannel to Ch1 and MaxFrequencyForFresh to 12500. A few assignments go
        /// through properties instead of fields, but those setters only store the value, so the
        /// effect is the same.
        /// </summary>
        private void Initialize()
        {
            _resetScoreOnIntensityChange = ResetScoreOnIntensityChangeDefault;
            this.UsingWordLists = UsingWordListsDefault;
            _wordListPlayMode = WordListPlayModeDefault;
            _wordCounterMode = WordCounterModeDefault;
            _wordListMode = WordListModeDefault;
            _currentWordCount = CurrentWordCountDefault;
            _totalWordCount = TotalWordCountDefault;
            _presentedPhonemes = PresentedPhonemesDefault;
            _channel1On = Channel1OnDefault;
            _channel2On = Channel2OnDefault;
            _channel1Reverse = Channel1ReverseDefault;
            _channel2Reverse = Channel2ReverseDefault;
            _lastModifiedChannel = Channel.Ch1;
            _measurementState = MeasurementStateDefault;
            _measurementPlayState = MeasurementPlayStateDefault;
            _channel1MinLevel = Channel1MinLevelDefault;
            this.Channel1MaxLevel = Channel1MaxLevelDefault;
            this._maxFrequencyForFresh = 12500;
            _channel2MinLevel = Channel2MinLevelDefault;
            _channel2MaxLevel = Channel2MaxLevelDefault;
            _talkForwardMaxLevel1 = TalkForwardMaxLevel1Default;
            _talkForwardMaxLevel2 = TalkForwardMaxLevel2Default;
            _userDefinedMinLevel = UserDefinedMinLevelDefault;
            _userDefinedMaxLevel = UserDefinedMaxLevelDefault;
            _levelStep = LevelStepDefault;
            _levelStepAblb = LevelStepAblbDefault;
            _levelStepMld = LevelStepMldDefault;
            _fiveUpTenDownTone = FiveUpTenDownToneDefault;
            _fiveUpTenDownSpeech = FiveUpTenDownSpeechDefault;
            _levelLock = LevelLockDefault;
            _stimLock = StimLockDefault;
            _pulseOnDuration = PulseOnDurationDefault;
            _pulseOffDuration = PulseOffDurationDefault;
            _stimulusDuration = StimulusDurationDefault;
            _soundcardMode = SoundcardModeDefault;
            _minFreq = MinFreqDefault;
            _maxFreq = MaxFreqDefault;
            this.FrequencyResolution = FrequencyResolutionDefault;
            _audiometer = AudiometerDefault;
        }

        /// <summary>
        /// Reuses the given MeasCond, TonePoint and optional point objects as they are, not as
        /// copies, and creates any that are null. InterCom, StreamingCond,
        /// UserDefinedFrequencyRange and both max-level tables are always new. Scalar fields get
        /// defaults only when initialize is true; the default of false leaves them null.
        /// </summary>
        public MeasurementSettings(MeasCond measCond, TonePoint tonePoint, SpeechPoint speechPoint = null, SisiPoint sisiPoint = null, DLIPoint dliPoint = null, MldPoint mldPoint = null, bool initialize = false)
        {
            _measCond = measCond ?? new MeasCond(initialize);
            _tonePoint = tonePoint ?? new TonePoint(initialize);
            _speechPoint = speechPoint ?? new SpeechPoint(initialize);
            _sisiPoint = sisiPoint ?? new SisiPoint(initialize);
            _dliPoint = dliPoint ?? new DLIPoint(initialize);
            _mldPoint = mldPoint ?? new MldPoint(initialize);
            _interCom = new InterCom(initialize);
            _streamingCond = new StreamingCond(initialize);
            _userDefinedFrequencyRange = new UserDefinedFrequencyRange(initialize);
            _bcForeheadMaxLevels = new MaxLevelTable();
            _bcMastiodMaxLevels = new MaxLevelTable();

            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Takes every scalar that Clone passes, and the remaining fields get defaults here. Null
        /// part arguments are replaced by parts built with false.
        /// </summary>
        public MeasurementSettings(
            MeasCond measCond,
            TonePoint tonePoint,
            SpeechPoint speechPoint,           
            SisiPoint sisiPoint,
            DLIPoint dliPoint,
            MldPoint mldPoint,
            InterCom interCom,
            StreamingCond streamingCond,
            UserDefinedFrequencyRange userDefinedFrequencyRange,
            bool resetScoreOnIntensityChange,
            bool usingWordLists,
            WordListPlayMode wordListPlayMode,
            WordCounterMode wordCounterMode,
            WordListMode wordListMode,
            short currentWordCount,
            short totalWordCount,
            short presentedPhonemes,
            bool channel1On, 
            bool channel2On, 
            bool channel1Reverse, 
            bool channel2Reverse, 
            AudiometerTestMode testMode,
            MeasurementState measurementState,
            MeasurementState measurementPlayState,
            short channel1MinLevel, 
            short channel1MaxLevel, 
            short channel2MinLevel, 
            short channel2MaxLevel,
            short talkForwardMaxLevel1,
            short talkForwardMaxLevel2,
            short levelStep, 
            short levelStepABLB,
            short levelStepMLD,
            bool levelLock, 
            bool stimLock, 
            short minFreq, 
            short maxFreq,
            FrequencyResolution frequencyResolution, 
            Audiometers audiometer)
        {
            // Non-null parts are stored as given, so the caller and this object share them.
            _measCond = measCond ?? new MeasCond(false);
            _tonePoint = tonePoint ?? new TonePoint(false);
            _speechPoint = speechPoint ?? new SpeechPoint(false);
            _sisiPoint = sisiPoint ?? new SisiPoint(false);
            _dliPoint = dliPoint ?? new DLIPoint(false);
            _mldPoint = mldPoint ?? new MldPoint(false);
            _interCom = interCom ?? new InterCom(false);
            _streamingCond = streamingCond ?? new StreamingCond(false);
            _userDefinedFrequencyRange = userDefinedFrequencyRange ?? new UserDefinedFrequencyRange(false);
            // The max-level tables start empty; no argument fills them.
            _bcForeheadMaxLevels = new MaxLevelTable();
            _bcMastiodMaxLevels = new MaxLevelTable();

            _resetScoreOnIntensityChange = resetScoreOnIntensityChange;
            this.UsingWordLists = usingWordLists;
            _wordListPlayMode = wordListPlayMode;
            _wordCounterMode = wordCounterMode;
            _wordListMode = wordListMode;
            _currentWordCount = currentWordCount;
            _totalWordCount = totalWordCount;
            _presentedPhonemes = presentedPhonemes;
            _channel1On = channel1On;
            _channel2On = channel2On;
            _channel1Reverse = channel1Reverse;
            _channel2Reverse = channel2Reverse;
            // Writes testMode into the MeasCond stored above. When a MeasCond was passed in, that
            // is the caller's object, so the caller's TestMode changes too.
            this.MeasCond.TestMode = testMode;
            _measurementState = measurementState;
            _measurementPlayState = measurementPlayState;
            _channel1MinLevel = channel1MinLevel;
            this.Channel1MaxLevel = channel1MaxLevel;
            _channel2MinLevel = channel2MinLevel;
            _channel2MaxLevel = channel2MaxLevel;
            _talkForwardMaxLevel1 = talkForwardMaxLevel1;
            _talkForwardMaxLevel2 = talkForwardMaxLevel2;
            // The user-defined levels, five-up-ten-down flags, pulse timing, stimulus duration and
            // soundcard mode have no parameter and always take the defaults.
            _userDefinedMinLevel = UserDefinedMinLevelDefault;
            _userDefinedMaxLevel = UserDefinedMaxLevelDefault;
            _levelStep = levelStep;
            _levelStepAblb = levelStepABLB;
            _levelStepMld = levelStepMLD;
            _fiveUpTenDownTone = FiveUpTenDownToneDefault;
            _fiveUpTenDownSpeech = FiveUpTenDownSpeechDefault;
            _levelLock = levelLock;
            _stimLock = stimLock;
            _pulseOnDuration = PulseOnDurationDefault;
            _pulseOffDuration = PulseOffDurationDefault;
            _stimulusDuration = StimulusDurationDefault;
            _soundcardMode = SoundcardModeDefault;
            _minFreq = minFreq;
            _maxFreq = maxFreq;
            this.FrequencyResolution = frequencyResolution;
            _audiometer = audiometer;
            // 12500 is set here as in Initialize, and LastModifiedChannel is reset to Ch1, so the
            // values of these two on a cloned source are not kept.
            this.MaxFrequencyForFresh = 12500;
            _lastModifiedChannel = Channel.Ch1;
        }

        /// <summary>
        /// Copies a settings object using its own MeasCond, TonePoint and SpeechPoint, through the
        /// four-argument copy constructor.
        /// </summary>
        public MeasurementSettings(IMeasurementSettings measurementSettings)
            : this(
                measurementSettings,
                measurementSettings.MeasCond,
                measurementSettings.TonePoint,
                measurementSettings.SpeechPoint)
        {
        }

        /// <summary>
        /// MeasCond, TonePoint and SpeechPoint come from the arguments, so a caller can pair the
        /// source's other settings with different versions of these three. Every other part and
        /// scalar comes from measurementSettings. Each part is built with its constructor that
        /// takes the matching source part.
        /// </summary>
        public MeasurementSettings(IMeasurementSettings measurementSettings, IMeasCond measCond, ITonePoint tonePoint, ISpeechPoint speechPoint)
        {
            _measCond = new MeasCond(measCond);
            _tonePoint = new TonePoint(tonePoint);
            _speechPoint = new SpeechPoint(speechPoint);
            _sisiPoint = new SisiPoint(measurementSettings.SisiPoint);
            _dliPoint = new DLIPoint(measurementSettings.DLIPoint);
            _mldPoint = new MldPoint(measurementSettings.MldPoint);
            _interCom = new InterCom(measurementSettings.InterCom);
            _streamingCond = new StreamingCond(measurementSettings.StreamingCond);
            _userDefinedFrequencyRange = new UserDefinedFrequencyRange(measurementSettings.UserDefinedFrequencyRange);

            // Unlike the other constructors, both max-level tables are filled from the source's
            // tables.
            _bcForeheadMaxLevels = new MaxLevelTable();
            _bcForeheadMaxLevels.Initialize(measurementSettings.BcForeheadMaxLevels);
            _bcMastiodMaxLevels = new MaxLevelTable();
            _bcMastiodMaxLevels.Initialize(measurementSettings.BcMastoidMaxLevels);

            // Scalars are read through IMeasurementSettings, whose getters unwrap with .Value. For
            // a MeasurementSettings source, each of these fields must therefore be non-null or
            // this constructor throws InvalidOperationException. UsingWordLists alone tolerates
            // null and arrives as false.
            _resetScoreOnIntensityChange = measurementSettings.ResetScoreOnIntensityChange;
            this.UsingWordLists = measurementSettings.UsingWordLists;
            _wordListPlayMode = measurementSettings.WordListPlayMode;
            _wordCounterMode = measurementSettings.WordCounterMode;
            _wordListMode = measurementSettings.WordListMode;
            _currentWordCount = measurementSettings.CurrentWordCount;
            _totalWordCount = measurementSettings.TotalWordCount;
            _presentedPhonemes = measurementSettings.PresentedPhonemes;
            _channel1On = measurementSettings.Channel1On;
            _channel2On = measurementSettings.Channel2On;
            _channel1Reverse = measurementSettings.Channel1Reverse;
            _channel2Reverse = measurementSettings.Channel2Reverse;
            _measurementState = measurementSettings.State;
            _measurementPlayState = measurementSettings.PlayState;
            _channel1MinLevel = measurementSettings.Channel1MinLevel;
            this.Channel1MaxLevel = measurementSettings.Channel1MaxLevel;
            this.MaxFrequencyForFresh = measurementSettings.MaxFrequencyForFresh;
            _channel2MinLevel = measurementSettings.Channel2MinLevel;
            _channel2MaxLevel = measurementSettings.Channel2MaxLevel;
            _talkForwardMaxLevel1 = measurementSettings.TalkForwardMaxLevel1;
            _talkForwardMaxLevel2 = measurementSettings.TalkForwardMaxLevel2;
            _userDefinedMinLevel = measurementSettings.UserDefinedMinLevel;
            _userDefinedMaxLevel = measurementSettings.UserDefinedMaxLevel;
            _levelStep = measurementSettings.LevelStep;
            _levelStepAblb = measurementSettings.LevelStepABLB;
            _levelStepMld = measurementSettings.LevelStepMLD;
            _fiveUpTenDownTone = measurementSettings.FiveUpTenDownTone;
            _fiveUpTenDownSpeech = measurementSettings.FiveUpTenDownSpeech;
            _levelLock = measurementSettings.LevelLock;
            _stimLock = measurementSettings.StimLock;
            _pulseOnDuration = measurementSettings.PulseOnDuration;
            _pulseOffDuration = measurementSettings.PulseOffDuration;
            _stimulusDuration = measurementSettings.StimulusDuration;
            _soundcardMode = measurementSettings.SoundcardMode;
            _minFreq = measurementSettings.MinFreq;
            _maxFreq = measurementSettings.MaxFreq;
            this.FrequencyResolution = measurementSettings.FrequencyResolution;
            _audiometer = measurementSettings.Audiometer;
            _lastModifiedChannel = measurementSettings.LastModifiedChannel;

            // The last intensity and the ipsi state live outside IMeasurementSettings, so they can
            // be copied only when the source is this concrete type. For any other implementation
            // they keep 0 and false.
            MeasurementSettings ms = measurementSettings as MeasurementSettings;

            if (ms != null)
            {
                SetLastIntensity2(ms._lastIntensity2);
                SetLastIpsiState(ms._lastIpsiState);
            }
        }

        /// <summary>
        /// The part getters return the live objects and are never null, since every constructor
        /// assigns each part.
        /// </summary>
        public MeasCond MeasCond { get { return _measCond; } }

        public TonePoint TonePoint { get { return _tonePoint; } }        

        public SpeechPoint SpeechPoint { get { return _speechPoint; } }

        public SisiPoint SisiPoint { get { return _sisiPoint; } }

        public DLIPoint DLIPoint { get { return _dliPoint; } }

        public MldPoint MldPoint { get { return _mldPoint; } }

        public InterCom InterCom { get { return _interCom; } }

        public StreamingCond StreamingCond { get { return _streamingCond; } }

        public UserDefinedFrequencyRange UserDefinedFrequencyRange { get { return _userDefinedFrequencyRange; } }
                
        /// <summary>
        /// No constructor and no Clone call assigns this, so it is null on every new instance until
        /// a caller sets it.
        /// </summary>
        public ISignalBandwidths SignalBandwidthsIsts { get; set; }

        /// <summary>
        /// Can be set to null, but the IMeasurementSettings getter reads it with .Value.
        /// </summary>
        public short? MaxFrequencyForFresh
        {
            get { return _maxFrequencyForFresh; }
            set { _maxFrequencyForFresh = value; }
        }

        public MaxLevelTable BcMastiodMaxLevels { get { return _bcMastiodMaxLevels; } }
        public MaxLevelTable BcForeheadMaxLevels { get { return _bcForeheadMaxLevels; } }

        /// <summary>
        /// State and PlayState are separate fields with the same default, Stop. IsDliRunningATest
        /// reads only State.
        /// </summary>
        public MeasurementState? State
        {
            get { return _measurementState; }
            set { _measurementState = value; }
        }

        public MeasurementState? PlayState
        {
            get { return _measurementPlayState; }
            set { _measurementPlayState = value; }
        }

        /// <summary>
        /// These scalar properties only read and write their field and accept null. Nothing here
        /// checks ranges, or the relation between paired values such as a minimum and its maximum.
        /// </summary>
        public bool? Channel1On
        {
            get { return _channel1On; }
            set { _channel1On = value; }
        }

        public bool? Channel2On
        {
            get { return _channel2On; }
            set { _channel2On = value; }
        }

        public bool? Channel1Reverse
        {
            get { return _channel1Reverse; }
            set { _channel1Reverse = value; }
        }

        public bool? Channel2Reverse
        {
            get { return _channel2Reverse; }
            set { _channel2Reverse = value; }
        }

        public Channel? LastModifiedChannel
        {
            get { return _lastModifiedChannel; }
            set { _lastModifiedChannel = value; }
        }

        public bool? ResetScoreOnIntensityChange
        {
            get { return _resetScoreOnIntensityChange; }
            set { _resetScoreOnIntensityChange = value; }
        }

        public bool? UsingWordLists
        {
            get { return _usingWordLists; }
            set { _usingWordLists = value; }
        }

        public WordListPlayMode? WordListPlayMode
        {
            get { return _wordListPlayMode; }
            set { _wordListPlayMode = value; }
        }

        public WordCounterMode? WordCounterMode
        {
            get { return _wordCounterMode; }
            set { _wordCounterMode = value; }
        }

        public WordListMode? WordListMode
        {
            get { return _wordListMode; }
            set { _wordListMode = value; }
        }

        public short? CurrentWordCount
        {
            get { return _currentWordCount; }
            set { _currentWordCount = value; }
        }

        public short? TotalWordCount
        {
            get { return _totalWordCount; }
            set { _totalWordCount = value; }
        }

        public short? PresentedPhonemes
        {
            get { return _presentedPhonemes; }
            set { _presentedPhonemes = value; }
        }

        /// <summary>
        /// Constructors and Initialize set this through the property instead of the field; the
        /// setter only stores the value.
        /// </summary>
        public short? Channel1MaxLevel
        {
            get { return _channel1MaxLevel; }
            set { _channel1MaxLevel = value; }
        }

        public short? Channel1MinLevel
        {
            get { return _channel1MinLevel; }
            set { _channel1MinLevel = value; }
        }

        public short? Channel2MaxLevel
        {
            get { return _channel2MaxLevel; }
            set { _channel2MaxLevel = value; }
        }

        public short? Channel2MinLevel
        {
            get { return _channel2MinLevel; }
            set { _channel2MinLevel = value; }
        }

        public short? TalkForwardMaxLevel1
        {
            get { return _talkForwardMaxLevel1; }
            set { _talkForwardMaxLevel1 = value; }
        }

        public short? TalkForwardMaxLevel2
        {
            get { return _talkForwardMaxLevel2; }
            set { _talkForwardMaxLevel2 = value; }
        }

        public short? UserDefinedMinLevel
        {
            get { return _userDefinedMinLevel; }
            set { _userDefinedMinLevel = value; }
        }

        public short? UserDefinedMaxLevel
        {
            get { return _userDefinedMaxLevel; }
            set { _userDefinedMaxLevel = value; }
        }

        /// <summary>
        /// LevelStep drives FindNearestValidLevel_cB and, when five-up-ten-down is off, both
        /// effective step sizes.
        /// </summary>
        public short? LevelStep
        {
            get { return _levelStep; }
            set { _levelStep = value; }
        }

        public short? LevelStepABLB
        {
            get { return _levelStepAblb; }
            set { _levelStepAblb = value; }
        }

        public short? LevelStepMLD
        {
            get { return _levelStepMld; }
            set { _levelStepMld = value; }
        }

        /// <summary>
        /// The tone flag applies in every test mode except Speech. The speech flag applies only to
        /// Srt and SpeechInNoise speech measurements; see FiveUpTenDown.
        /// </summary>
        public bool? FiveUpTenDownTone
        {
            get { return _fiveUpTenDownTone; }
            set { _fiveUpTenDownTone = value; }
        }

        public bool? FiveUpTenDownSpeech
        {
            get { return _fiveUpTenDownSpeech; }
            set { _fiveUpTenDownSpeech = value; }
        }

        public bool? LevelLock
        {
            get { return _levelLock; }
            set { _levelLock = value; }
        }

        public bool? StimLock
        {
            get { return _stimLock; }
            set { _stimLock = value; }
        }

        public short? PulseOnDuration
        {
            get { return _pulseOnDuration; }
            set { _pulseOnDuration = value; }
        }

        public short? PulseOffDuration
        {
            get { return _pulseOffDuration; }
            set { _pulseOffDuration = value; }
        }

        public StimulusDurationEnum? StimulusDuration
        {
            get { return _stimulusDuration; }
            set { _stimulusDuration = value; }
        }

        public bool? SoundcardMode
        {
            get { return _soundcardMode; }
            set { _soundcardMode = value; }
        }

        public short? MinFreq
        {
            get { return _minFreq; }
            set { _minFreq = value; }
        }

        public short? MaxFreq
        {
            get { return _maxFreq; }
            set { _maxFreq = value; }
        }

        /// <summary>
        /// Selects the table used by the table-based frequency methods. Hertz switches those
        /// methods to one-unit steps inside the effective range.
        /// </summary>
        public FrequencyResolution? FrequencyResolution
        {
            get { return _frequencyResolution; }
            set { _frequencyResolution = value; }
        }

        /// <summary>
        /// Under Standard resolution, four Audiometers values select the shorter table that ends at
        /// 12500, and all other values select the longer one.
        /// </summary>
        public Audiometers? Audiometer
        {
            get { return _audiometer; }
            set { _audiometer = value; }
        }

        /// <summary>
        /// Internal accessor for the last recorded channel 2 intensity, which is kept outside both
        /// interfaces.
        /// </summary>
        internal short GetLastIntensity2()
        {
            return _lastIntensity2;
        }

        internal void SetLastIntensity2(short newValue)
        {
            _lastIntensity2 = newValue;
        }

        /// <summary>
        /// Records the current channel 2 intensity, taken from SpeechPoint in Speech mode and from
        /// TonePoint in every other mode, a null TestMode included. It records only when the value
        /// is not -32767, so that value never overwrites a stored one. Intensity2 must not be null,
        /// or .Value throws.
        /// </summary>
        internal void PossiblySetLastIntensity2()
        {
            if (this.MeasCond.TestMode == AudiometerTestMode.Speech)
            {
                if (this.SpeechPoint.Intensity2.Value != -32767)
                {
                    _lastIntensity2 = this.SpeechPoint.Intensity2.Value;
                }
            }
            else
            {
                if (this.TonePoint.Intensity2.Value != -32767)
                {
                    _lastIntensity2 = this.TonePoint.Intensity2.Value;
                }
            }
        }

        /// <summary>
        /// Overwrites the stored ipsi state unconditionally; the copy constructor uses this to
        /// carry the source's value.
        /// </summary>
        internal void SetLastIpsiState(bool lastValue)
        {
            _lastIpsiState = lastValue;
        }

        /// <summary>
        /// Records whether both channels are on the same ear: Left and Left gives true, Left and
        /// Right gives false. When channel 1 is LeftAndRigth nothing changes and the earlier value
        /// stays.
        /// </summary>
        internal void PossiblySetLastIpsiState(EarStates ch1Side, EarStates ch2Side)
        {
            if (ch1Side != EarStates.LeftAndRigth)
            {
                _lastIpsiState = ch1Side == ch2Side;
            }
        }

        /// <summary>
        /// Ablb always reads as not ipsi, whatever value is stored. In other modes, a null TestMode
        /// included, the stored value is returned.
        /// </summary>
        internal bool GetLastIpsiState()
        {
            return this.MeasCond.TestMode == AudiometerTestMode.Ablb ? false : _lastIpsiState;
        }

        /// <summary>
        /// In ipsi state the ear passes through unchanged. Otherwise it maps to the opposite side:
        /// Left gives Right, and every other value, Right and LeftAndRigth alike, gives Left.
        /// </summary>
        internal EarStates GetEarFromIpsi(EarStates ear)
        {
            return GetLastIpsiState() 
                ? ear 
                : ear != EarStates.Left ? EarStates.Left : EarStates.Right;
        }

        /// <summary>
        /// Both interface views return the same part objects as the public properties, so each
        /// instance has exactly one set of parts.
        /// </summary>
        IDeltaMeasCond IDeltaMeasurementSettings.MeasCond { get { return _measCond; } }

        IDeltaTonePoint IDeltaMeasurementSettings.TonePoint { get { return _tonePoint; } }
        
        IDeltaSpeechPoint IDeltaMeasurementSettings.SpeechPoint { get { return _speechPoint; } }

        IDeltaSisiPoint IDeltaMeasurementSettings.SisiPoint { get { return _sisiPoint; } }

        IDeltaDLIPoint IDeltaMeasurementSettings.DLIPoint { get { return _dliPoint; } }

        IDeltaMldPoint IDeltaMeasurementSettings.MldPoint { get { return _mldPoint; } }

        IDeltaInterCom IDeltaMeasurementSettings.InterCom { get { return _interCom; } }

        IDeltaStreamingCond IDeltaMeasurementSettings.StreamingCond { get { return _streamingCond; } }

        IDeltaUserDefinedFrequencyRange IDeltaMeasurementSettings.UserDefinedFrequencyRange { get { return _userDefinedFrequencyRange; } }

        IMeasCond IMeasurementSettings.MeasCond { get { return _measCond; } }

        ITonePoint IMeasurementSettings.TonePoint { get { return _tonePoint; } }

        ISpeechPoint IMeasurementSettings.SpeechPoint { get { return _speechPoint; } }

        ISisiPoint IMeasurementSettings.SisiPoint { get { return _sisiPoint; } }

        IDLIPoint IMeasurementSettings.DLIPoint { get { return _dliPoint; } }

        IMldPoint IMeasurementSettings.MldPoint { get { return _mldPoint; } }

        IInterCom IMeasurementSettings.InterCom { get { return _interCom; } }

        IStreamingCond IMeasurementSettings.StreamingCond { get { return _streamingCond; } }

        IUserDefinedFrequencyRange IMeasurementSettings.UserDefinedFrequencyRange { get { return _userDefinedFrequencyRange; } }

        MaxLevelTable IMeasurementSettings.BcMastoidMaxLevels { get { return _bcMastiodMaxLevels; } }
        MaxLevelTable IMeasurementSettings.BcForeheadMaxLevels { get { return _bcForeheadMaxLevels; } }

        /// <summary>
        /// These explicit getters unwrap with .Value and throw InvalidOperationException on a null
        /// field. Reading through IMeasurementSettings therefore requires the field to be set; the
        /// public nullable properties do not.
        /// </summary>
        MeasurementState IMeasurementSettings.State { get { return _measurementState.Value; } }

        MeasurementState IMeasurementSettings.PlayState { get { return _measurementPlayState.Value; } }

        bool IMeasurementSettings.Channel1On { get { return _channel1On.Value; } }

        bool IMeasurementSettings.Channel2On { get { return _channel2On.Value; } }

        bool IMeasurementSettings.Channel1Reverse { get { return _channel1Reverse.Value; } }

        bool IMeasurementSettings.Channel2Reverse { get { return _channel2Reverse.Value; } }

        bool IMeasurementSettings.ResetScoreOnIntensityChange { get { return _resetScoreOnIntensityChange.Value; } }

        Channel IMeasurementSettings.LastModifiedChannel { get { return _lastModifiedChannel.Value; } }

        /// <summary>
        /// The only unwrap with a fallback: a null UsingWordLists reads as false.
        /// </summary>
        bool IMeasurementSettings.UsingWordLists { get { return _usingWordLists ?? false; } }

        WordListPlayMode IMeasurementSettings.WordListPlayMode { get { return _wordListPlayMode.Value; } }

        WordCounterMode IMeasurementSettings.WordCounterMode { get { return _wordCounterMode.Value; } }

        WordListMode IMeasurementSettings.WordListMode { get { return _wordListMode.Value; } }

        short IMeasurementSettings.CurrentWordCount { get { return _currentWordCount.Value; } }

        short IMeasurementSettings.TotalWordCount { get { return _totalWordCount.Value; } }

        short IMeasurementSettings.PresentedPhonemes { get { return _presentedPhonemes.Value; } }

        short IMeasurementSettings.Channel1MinLevel { get { return _channel1MinLevel.Value; } }

        short IMeasurementSettings.Channel1MaxLevel { get { return _channel1MaxLevel.Value; } }

        short IMeasurementSettings.MaxFrequencyForFresh { get { return _maxFrequencyForFresh.Value; } }

        short IMeasurementSettings.Channel2MinLevel { get { return _channel2MinLevel.Value; } }

        short IMeasurementSettings.Channel2MaxLevel { get { return _channel2MaxLevel.Value; } }

        short IMeasurementSettings.TalkForwardMaxLevel1 { get { return _talkForwardMaxLevel1.Value; } }

        short IMeasurementSettings.TalkForwardMaxLevel2 { get { return _talkForwardMaxLevel2.Value; } }

        short IMeasurementSettings.UserDefinedMinLevel { get { return _userDefinedMinLevel.Value; } }

        short IMeasurementSettings.UserDefinedMaxLevel { get { return _userDefinedMaxLevel.Value; } }

        short IMeasurementSettings.LevelStep { get { return _levelStep.Value; } }

        short IMeasurementSettings.LevelStepABLB { get { return _levelStepAblb.Value; } }

        short IMeasurementSettings.LevelStepMLD { get { return _levelStepMld.Value; } }

        bool IMeasurementSettings.FiveUpTenDownTone { get { return _fiveUpTenDownTone.Value; } }

        bool IMeasurementSettings.FiveUpTenDownSpeech { get { return _fiveUpTenDownSpeech.Value; } }

        bool IMeasurementSettings.LevelLock { get { return _levelLock.Value; } }

        bool IMeasurementSettings.StimLock { get { return _stimLock.Value; } }

        short IMeasurementSettings.PulseOnDuration { get { return _pulseOnDuration.Value; } }

        short IMeasurementSettings.PulseOffDuration { get { return _pulseOffDuration.Value; } }

        /// <summary>
        /// Reads through the public property rather than the field. The property just returns the
        /// field, so the result is the same.
        /// </summary>
        StimulusDurationEnum IMeasurementSettings.StimulusDuration { get { return StimulusDuration.Value; } }

        bool IMeasurementSettings.SoundcardMode { get { return _soundcardMode.Value; } }

        short IMeasurementSettings.MinFreq { get { return _minFreq.Value; } }

        short IMeasurementSettings.MaxFreq { get { return _maxFreq.Value; } }

        FrequencyResolution IMeasurementSettings.FrequencyResolution { get { return _frequencyResolution.Value; } }

        Audiometers IMeasurementSettings.Audiometer { get { return _audiometer.Value; } }

        /// <summary>
        /// Takes the lower frequency limit of the transducer in use from UserDefinedFrequencyRange
        /// and returns the larger of that limit and MinFreq, so the result is never below either.
        /// For example, when the bone branch is taken with BoneMinFreq 250 and MinFreq 125, the
        /// result is 250.
        /// </summary>
        public short EffectiveMinFreq
        {
            get
            {
                short minFreqToBeRestrictedBy;

                // The checks run in order: free field or multi-speaker wins over bone, bone over
                // insert, insert over the high-frequency phone check, and anything else uses the
                // phone limit. StimulusOutput, TransType and UseMultiSpeaker must hold values, and
                // StimulusOutput itself depends on which channel is the stimulus.
                if (MeasCondHelper.IsFreeField(StimulusOutput.Value) || MeasCond.UseMultiSpeaker.Value)
                    minFreqToBeRestrictedBy = UserDefinedFrequencyRange.SpeakerMinFreq.Value;
                else if (MeasCondHelper.IsBone(StimulusOutput.Value))
                    minFreqToBeRestrictedBy = UserDefinedFrequencyRange.BoneMinFreq.Value;
                else if (MeasCondHelper.IsInsert(StimulusOutput.Value))
                    minFreqToBeRestrictedBy = UserDefinedFrequencyRange.InsertPhoneMinFreq.Value;
                else if (MeasCondHelper.IsHfPone(StimulusOutput.Value, TransType.Value))
                    minFreqToBeRestrictedBy = UserDefinedFrequencyRange.HFPhoneMinFreq.Value;
                else
                    minFreqToBeRestrictedBy = UserDefinedFrequencyRange.PhoneMinFreq.Value;

                return Math.Max(minFreqToBeRestrictedBy, _minFreq.Value);
            }
        }

        /// <summary>
        /// Upper counterpart of EffectiveMinFreq. It uses the same transducer order, applies a
        /// test-mode cap, and then takes the smaller of the result and MaxFreq.
        /// </summary>
        public short EffectiveMaxFreq
        {
            get
            {
                short maxFreqToBeRestrictedBy;

                if (MeasCondHelper.IsFreeField(StimulusOutput.Value) || MeasCond.UseMultiSpeaker.Value)
                    maxFreqToBeRestrictedBy = UserDefinedFrequencyRange.SpeakerMaxFreq.Value;
                else if (MeasCondHelper.IsBone(StimulusOutput.Value))
                    maxFreqToBeRestrictedBy = UserDefinedFrequencyRange.BoneMaxFreq.Value;
                else if (MeasCondHelper.IsInsert(StimulusOutput.Value))
                    maxFreqToBeRestrictedBy = UserDefinedFrequencyRange.InsertPhoneMaxFreq.Value;
                else if (MeasCondHelper.IsHfPone(StimulusOutput.Value, TransType.Value))
                    maxFreqToBeRestrictedBy = UserDefinedFrequencyRange.HFPhoneMaxFreq.Value;
                else
                    maxFreqToBeRestrictedBy = UserDefinedFrequencyRange.PhoneMaxFreq.Value;

                var maxFreqRestrictedTestOnly = maxFreqToBeRestrictedBy;

                // Sisi, Dli, Ablb and Mld cap the transducer limit at 8000. For example, a phone
                // limit of 20000 in Sisi becomes 8000, and with MaxFreq 20000 the result is 8000.
                // In ManualThreshold the same limit stays at 20000.
                if (this.MeasCond.TestMode.Value == AudiometerTestMode.Sisi ||
                    this.MeasCond.TestMode.Value == AudiometerTestMode.Dli ||
                    this.MeasCond.TestMode.Value == AudiometerTestMode.Ablb ||
                    this.MeasCond.TestMode.Value == AudiometerTestMode.Mld)
                {
                    maxFreqRestrictedTestOnly = Math.Min(maxFreqToBeRestrictedBy, (short)8000);
                }

                return Math.Min(maxFreqRestrictedTestOnly, _maxFreq.Value);
            }
        }

        /// <summary>
        /// Frequency tables for the table-based resolutions. Frequency2Index compares a frequency
        /// against geometric midpoints of neighbouring entries, so each table has to stay in
        /// ascending order. Inserting or removing entries also changes how well the octaveStep
        /// estimate fits that table.
        /// </summary>
        static readonly short[] StandardFrequencyT1 = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };
        /// <summary>
        /// Same as T1 up to 12500; it is selected for Standard resolution on four Audiometers
        /// values.
        /// </summary>
        static readonly short[] StandardFrequencyT2 = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500 };
        /// <summary>
        /// Public, unlike the other tables. It ends at 8000 and is used by LowStandard.
        /// </summary>
        public static readonly short[] StandardFrequencyLow = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        /// <summary>
        /// The octave tables all run from 125 to 20000, and each finer table holds more entries
        /// between the same ends.
        /// </summary>
        static readonly short[] Oct6thFrequency =
        {
            125, 140, 160, 180, 200, 224, 250, 280, 315, 355,
            400, 450, 500, 560, 630, 710, 800, 900, 1000, 1120,
            1250, 1400, 1600, 1800, 2000, 2240, 2500, 2800, 3150, 3550,
            4000, 4500, 5000, 5600, 6300, 7100, 8000, 9000, 10000, 11200,
            12500, 14000, 16000, 18000, 20000
        };
        static readonly short[] Oct12thFrequency =
        {
            125, 132, 140, 150, 160, 170, 180, 190, 200, 212,
            224, 236, 250, 265, 280, 300, 315, 335, 355, 375,
            400, 425, 450, 475, 500, 530, 560, 600, 630, 670,
            710, 750, 800, 850, 900, 950, 1000, 1060, 1120, 1180,
            1250, 1320, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2120,
            2240, 2360, 2500, 2650, 2800, 3000, 3150, 3350, 3550, 3750,
            4000, 4250, 4500, 4750, 5000, 5300, 5600, 6000, 6300, 6700,
            7100, 7500, 8000, 8500, 9000, 9500, 10000, 10600, 11200, 11800,
            12500, 13200, 14000, 15000, 16000, 17000, 18000, 19000, 20000
        };
        static readonly short[] Oct24thFrequency =
        {
            125, 128, 132, 136, 140, 145, 150, 155, 160, 165,
            170, 175, 180, 185, 190, 195, 200, 206, 212, 218,
            224, 230, 236, 243, 250, 258, 265, 272, 280, 290,
            300, 307, 315, 325, 335, 345, 355, 365, 375, 387,
            400, 412, 425, 437, 450, 462, 475, 487, 500, 515,
            530, 545, 560, 580, 600, 615, 630, 650, 670, 690,
            710, 730, 750, 775, 800, 825, 850, 875, 900, 925,
            950, 975, 1000, 1030, 1060, 1090, 1120, 1150, 1180, 1220,
            1250, 1280, 1320, 1360, 1400, 1450, 1500, 1550, 1600, 1650,
            1700, 1750, 1800, 1850, 1900, 1950, 2000, 2060, 2120, 2180,
            2240, 2300, 2360, 2430, 2500, 2580, 2650, 2720, 2800, 2900,
            3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3750, 3870,
            4000, 4120, 4250, 4370, 4500, 4620, 4750, 4870, 5000, 5150,
            5300, 5450, 5600, 5800, 6000, 6150, 6300, 6500, 6700, 6900,
            7100, 7300, 7500, 7750, 8000, 8250, 8500, 8750, 9000, 9250,
            9500, 9750, 10000, 10300, 10600, 10900, 11200, 11500, 11800, 12200,
            12500, 12800, 13200, 13600, 14000, 14500, 15000, 15500, 16000, 16500,
            17000, 17500, 18000, 18500, 19000, 19500, 20000
        };
        static readonly short[] Oct48thFrequency =
        {
            125, 127, 128, 130, 132, 134, 136, 138, 140, 143, 145, 148, 150, 153, 155, 158,
            160, 163, 165, 168, 170, 173, 175, 178, 180, 183, 185, 188, 190, 193, 195, 198,
            200, 203, 206, 209, 212, 215, 218, 221, 224, 227, 230, 233, 236, 240, 243, 246,
            250, 254, 258, 261, 265, 268, 272, 276, 280, 285, 290, 295, 300, 303, 307, 311,
            315, 320, 325, 330, 335, 340, 345, 350, 355, 360, 365, 370, 375, 380, 387, 393,
            400, 406, 412, 418, 425, 431, 437, 443, 450, 456, 462, 468, 475, 481, 487, 493,
            500, 507, 515, 522, 530, 537, 545, 552, 560, 570, 580, 590, 600, 607, 615, 622,
            630, 640, 650, 660, 670, 680, 690, 700, 710, 720, 730, 740, 750, 762, 775, 787,
            800, 812, 825, 837, 850, 862, 875, 887, 900, 912, 925, 937, 950, 962, 975, 987,
            1000, 1015, 1030, 1045, 1060, 1075, 1090, 1100, 1120, 1135, 1150, 1165, 1180, 1200, 1220, 1235,
            1250, 1265, 1280, 1300, 1320, 1340, 1360, 1380, 1400, 1425, 1450, 1475, 1500, 1525, 1550, 1575,
            1600, 1625, 1650, 1675, 1700, 1725, 1750, 1775, 1800, 1825, 1850, 1875, 1900, 1925, 1950, 1975,
            2000, 2030, 2060, 2090, 2120, 2150, 2180, 2210, 2240, 2270, 2300, 2330, 2360, 2400, 2430, 2460,
            2500, 2540, 2580, 2610, 2650, 2680, 2720, 2760, 2800, 2850, 2900, 2950, 3000, 3030, 3070, 3110,
            3150, 3200, 3250, 3300, 3350, 3400, 3450, 3500, 3550, 3600, 3650, 3700, 3750, 3800, 3870, 3930,
            4000, 4060, 4120, 4180, 4250, 4310, 4370, 4430, 4500, 4560, 4620, 4680, 4750, 4810, 4870, 4930,
            5000, 5070, 5150, 5220, 5300, 5370, 5450, 5520, 5600, 5700, 5800, 5900, 6000, 6070, 6150, 6220,
            6300, 6400, 6500, 6600, 6700, 6800, 6900, 7000, 7100, 7200, 7300, 7400, 7500, 7620, 7750, 7870,
            8000, 8120, 8250, 8370, 8500, 8620, 8750, 8870, 9000, 9120, 9250, 9370, 9500, 9620, 9750, 9870,
            10000, 10150, 10300, 10450, 10600, 10750, 10900, 11000, 11200, 11350, 11500, 11650, 11800, 12000, 12200, 12350,
            12500, 12650, 12800, 13000, 13200, 13400, 13600, 13800, 14000, 14250, 14500, 14750, 15000, 15250, 15500, 15750,
            16000, 16250, 16500, 16750, 17000, 17250, 17500, 17750, 18000, 18250, 18500, 18750, 19000, 19250, 19500, 19750,
            20000
        };

        /// <summary>
        /// Maps a frequency to the index of the nearest table entry on a logarithmic scale, where
        /// the boundary between two neighbours is their geometric mean. On the Standard table, the
        /// boundary between 1000 and 1500 is about 1224.7, so 1200 maps to the index of 1000 and
        /// 1250 to the index of 1500. A null resolution throws InvalidOperationException; Hertz or
        /// an unlisted value throws a plain Exception.
        /// </summary>
        private int Frequency2Index(int frequency)
        {
            short[] frequencyTable;
            int octaveStep;

            switch (_frequencyResolution.Value)
            {
                case Aud.FrequencyResolution.Standard:
                    // Index2Frequency repeats this same audiometer test. The two must list the
                    // same values, or an index would be read against a different table than it
                    // came from.
                    if (Audiometer.Value == Audiometers.T2Demo || Audiometer.Value == Audiometers.Sparc|| Audiometer.Value == Audiometers.Dragonfly || Audiometer.Value == Audiometers.DragonflyDemo)
                        frequencyTable = StandardFrequencyT2;
                    else
                        frequencyTable = StandardFrequencyT1;
                    // octaveStep scales log10(frequency / 125) into an estimated index, and each
                    // finer table uses a larger factor.
                    octaveStep = 8;
                    break;

                case Aud.FrequencyResolution.LowStandard:
                    frequencyTable = StandardFrequencyLow;
                    octaveStep = 8;
                    break;

                case Aud.FrequencyResolution.Oct6th:
                    frequencyTable = Oct6thFrequency;
                    octaveStep = 20;
                    break;

                case Aud.FrequencyResolution.Oct12th:
                    frequencyTable = Oct12thFrequency;
                    octaveStep = 40;
                    break;

                case Aud.FrequencyResolution.Oct24th:
                    frequencyTable = Oct24thFrequency;
                    octaveStep = 80;
                    break;

                case Aud.FrequencyResolution.Oct48th:
                    frequencyTable = Oct48thFrequency;
                    octaveStep = 160;
                    break;

                // Hertz has no table. The frequency methods in this class check for Hertz before
                // calling here, so reaching this case throws.
                case Aud.FrequencyResolution.Hertz:
                    throw new Exception("Bad frequency resolution, Hz");

                default:
                    throw new Exception("Bad frequency resolution");
            }

            // This check runs after the table is chosen, so a bad resolution throws first. Other
            // negative values are not rejected; they fall below the first midpoint and return 0.
            if (frequency == -32767 || frequency == 0)
                throw new ArgumentOutOfRangeException("frequency");

            // Any frequency under the midpoint of the first two entries maps to 0. For Standard
            // that midpoint is about 176.8, from 125 and 250.
            if (frequency < Math.Sqrt(frequencyTable[0] * frequencyTable[1]))
                return 0;

            // Estimates the index from the logarithm plus 5, then clamps it to the table. The loop
            // below can only lower an index, so the estimate has to land at or above the answer.
            // Example on Standard T1 with 1000: log10(8) is about 0.903, times 8 gives 7.22, plus
            // 5 gives 12.22, so index 12 (10000).
            int index = Math.Max(0, Math.Min(frequencyTable.Length - 1, (int)(Math.Log10(frequency / 125d) * octaveStep + 5d)));

            // Steps down while the frequency is below the midpoint with the entry beneath.
            // Continuing the example, it walks down from 12 until index 4, where 1000 is not below
            // the midpoint of 750 and 1000 (about 866), so it returns 4. The products are computed
            // in int, and the largest, 20000 times 19750, fits.
            while (index > 0 && frequency < Math.Sqrt(frequencyTable[index] * frequencyTable[index - 1]))
                --index;

            return index;
        }

        /// <summary>
        /// Returns the table entry at an index, clamping an out-of-range index to the first or last
        /// entry; for example, 50 on the 11-entry Low table gives 8000. It switches on the nullable
        /// resolution, so null falls to default and throws the plain "Bad frequency resolution"
        /// Exception rather than InvalidOperationException.
        /// </summary>
        private short Index2Frequency(int index)
        {
            short[] frequencyTable;
            switch (_frequencyResolution)
            {
                case Aud.FrequencyResolution.Standard:
                    if(Audiometer.Value == Audiometers.T2Demo || Audiometer.Value == Audiometers.Sparc || Audiometer.Value == Audiometers.DragonflyDemo || Audiometer.Value == Audiometers.Dragonfly)
                        frequencyTable = StandardFrequencyT2;
                    else
                        frequencyTable = StandardFrequencyT1;
                    break;
                case Aud.FrequencyResolution.LowStandard:
                    frequencyTable = StandardFrequencyLow;
                    break;
                case Aud.FrequencyResolution.Oct6th:
                    frequencyTable = Oct6thFrequency;
                    break;
                case Aud.FrequencyResolution.Oct12th:
                    frequencyTable = Oct12thFrequency;
                    break;
                case Aud.FrequencyResolution.Oct24th:
                    frequencyTable = Oct24thFrequency;
                    break;
                case Aud.FrequencyResolution.Oct48th:
                    frequencyTable = Oct48thFrequency;
                    break;
                case Aud.FrequencyResolution.Hertz:
                    throw new Exception("Bad frequency resolution, Hz");
                default:
                    throw new Exception("Bad frequency resolution");
            }

            if (index >= frequencyTable.Length)
                index = frequencyTable.Length - 1;
            if (index < 0)
                index = 0;

            return frequencyTable[index];
        }

        /// <summary>
        /// Moves one step down in frequency and wraps from the bottom of the effective range to its
        /// top. In Hertz mode the step is 1: 1000 gives 999, and anything at or below
        /// EffectiveMinFreq gives EffectiveMaxFreq.
        /// </summary>
        public short GetPreviousFrequency(short frequency)
        {
            if (this.FrequencyResolution.Value == BriteMex.Plugin.Aud.FrequencyResolution.Hertz)
            {
                if (frequency > this.EffectiveMinFreq)
                    return (short)(frequency - 1);
                else
                    return this.EffectiveMaxFreq;
            }
            else
            {
                // In table mode all three frequencies become indexes. Each effective limit snaps
                // to its nearest entry, so a result can lie slightly outside the limits. For
                // example, a maximum of 8200 on Standard T1 maps to 8000, but 8600 maps to 9000.
                var index = Frequency2Index(frequency);
                var indexMin = Frequency2Index(EffectiveMinFreq);
                var indexMax = Frequency2Index(EffectiveMaxFreq);

                // An inverted range, or a maximum that maps to the first entry, counts as empty
                // and throws with the resource message.
                if (indexMax < indexMin || indexMax == 0)
                    throw new Exception(AudStringResources.ValidFrequencyRangeEmpty);

                // Example on Standard T1 with the range 250 to 8000 (indexes 1 to 10): 1000 (index
                // 4) gives 750, and 250 gives 8000. A frequency below the range also wraps to the
                // top, since only an index above indexMin steps down.
                if (index > indexMin)
                    return Index2Frequency(index - 1);
                else
                    return Index2Frequency(indexMax);
            }
        }

        /// <summary>
        /// Mirror of GetPreviousFrequency: it steps up and wraps from the top of the effective
        /// range to the bottom. In Hertz mode 1000 gives 1001, and anything at or above
        /// EffectiveMaxFreq gives EffectiveMinFreq.
        /// </summary>
        public short GetNextFrequency(short frequency)
        {
            if (this.FrequencyResolution.Value == BriteMex.Plugin.Aud.FrequencyResolution.Hertz)
            {
                if (frequency < this.EffectiveMaxFreq)
                    return (short)(frequency + 1);
                else
                    return this.EffectiveMinFreq;
            }
            else
            {
                var index = Frequency2Index(frequency);
                var indexMin = Frequency2Index(this.EffectiveMinFreq);
                var indexMax = Frequency2Index(this.EffectiveMaxFreq);

                if (indexMax < indexMin || indexMax == 0)
                    throw new Exception(AudStringResources.ValidFrequencyRangeEmpty);

                // With the range 250 to 8000 on Standard T1, 6000 gives 8000 and 8000 wraps to
                // 250. A frequency above the range, such as 10000, also wraps to 250.
                if (index < indexMax)
                    return Index2Frequency(index + 1);
                else
                    return Index2Frequency(indexMin);
            }
        }

        /// <summary>
        /// Clamps a frequency into the effective range; in table mode it also snaps to the nearest
        /// table entry. Example on Standard T1 with the range 250 to 8000: 1200 gives 1000, 100
        /// gives 250, and 12000 gives 8000. Hertz mode only clamps, so 1234 stays 1234.
        /// </summary>
        public short FindNearestValidFrequency(short frequency)
        {
            if (this.FrequencyResolution.Value == BriteMex.Plugin.Aud.FrequencyResolution.Hertz)
            {
                if (frequency > this.EffectiveMaxFreq)
                    return this.EffectiveMaxFreq;
                else if (frequency < this.EffectiveMinFreq)
                    return this.EffectiveMinFreq;
                else
                    return frequency;
            }
            else
            {
                int indexMax = Frequency2Index(this.EffectiveMaxFreq);
                int indexMin = Frequency2Index(this.EffectiveMinFreq);
                if (indexMax < indexMin || indexMax == 0)
                    throw new Exception(AudStringResources.ValidFrequencyRangeEmpty);

                var index = Frequency2Index(frequency);
                index = Math.Max(indexMin, Math.Min(indexMax, index));

                return Index2Frequency(index);
            }
        }
        /// <summary>
        /// Rounds a level to the nearest multiple of LevelStep by adding 0.5 and truncating. With
        /// step 50, 237 gives 4.74 + 0.5 = 5.24, truncated to 5, so 250. Truncation moves toward
        /// zero, so -237 gives -4.24, truncated to -4, so -200. LevelStep must be set, since the
        /// cast of a null step throws.
        /// </summary>
        public short FindNearestValidLevel_cB(double lvl_cB)
        {
            int n = (int)(lvl_cB / (double)LevelStep + 0.5);
            return (short)(n * LevelStep);
        }
        /// <summary>
        /// Brings one settings object into line in a fixed order. The steps are: tone frequency,
        /// channel minimum and maximum levels, the user-defined limitation, an optional reset of
        /// all intensities to 20 dB, tone intensities, the level-lock pass, the talk-forward level,
        /// and last the copy from the tone point into the speech and special-test points. The same
        /// object fills every argument of each corrector.
        /// </summary>
        public static void CorrectFreqAndLevel(MeasurementSettings newMeasurementSettings)
        {
            MeasurementSettingsCorrector.CorrectToneFrequency(newMeasurementSettings, newMeasurementSettings);

            MeasurementSettingsCorrector.CorrectChannelMinLevels(newMeasurementSettings);
            MeasurementSettingsCorrector.CorrectChannelMaxLevels(newMeasurementSettings);

            MeasurementSettingsCorrector.PossiblyApplyUserdefinedLimitation(newMeasurementSettings);

            if (MeasurementSettingsCorrector.ShouldLevelBeResetTo20dB(newMeasurementSettings, newMeasurementSettings, newMeasurementSettings))
                newMeasurementSettings.SetIntensitiesTo20dB();

            MeasurementSettingsCorrector.CorrectTonePointIntensities(newMeasurementSettings);

            // With LevelLock on, LevelLockManager adjusts the tone intensities and the intensity
            // correction runs a second time on its result. With it off, ResetLevelLockDiffs is
            // called instead. LevelLock must be non-null.
            if (newMeasurementSettings.LevelLock.Value)
            {
                LevelLockManager.CorrectTonePointIntensities_LevelLock(newMeasurementSettings, newMeasurementSettings, newMeasurementSettings);
                MeasurementSettingsCorrector.CorrectTonePointIntensities(newMeasurementSettings);
            }
            else
            {
                LevelLockManager.ResetLevelLockDiffs();
            }

            MeasurementSettingsCorrector.CorrectTalkForwardLevel(newMeasurementSettings);
            // Runs last, so the speech and special-test points receive the fully corrected tone
            // values.
            newMeasurementSettings.CopyFromTonePointToSpeechAndSpecialTests();
        }

        /// <summary>
        /// Sets both tone intensities and both speech intensities to 200 and writes a trace line.
        /// The special-test points are not touched here; CorrectFreqAndLevel reaches them later
        /// through CopyFromTonePointToSpeechAndSpecialTests.
        /// </summary>
        internal void SetIntensitiesTo20dB()
        {
            OdsTrace.Instance.WriteVerbose("MeasurementSettings.SetIntensitiesTo20dB says: Doing my thing.");
            this.TonePoint.Intensity1 = this.TonePoint.Intensity2 = this.SpeechPoint.Intensity1 = this.SpeechPoint.Intensity2 = 20 * 10;
        }

        /// <summary>
        /// Copies into the tone point whatever the active test's point in deltaMeasurementSettings
        /// holds, skipping null values so they don't overwrite the tone point. Which values move
        /// depends on this object's TestMode, not on the delta's. This is the reverse direction of
        /// CopyFromTonePointToSpeechAndSpecialTests.
        /// </summary>
        internal void CopyToTonePointFrom(MeasurementSettings deltaMeasurementSettings)
        {
            switch (this.MeasCond.TestMode.Value)
            {
                // Speech carries only the two intensities; the tone frequency is left alone.
                case AudiometerTestMode.Speech:
                    if (deltaMeasurementSettings.SpeechPoint.Intensity1.HasValue)
                    {
                        this.TonePoint.Intensity1 = deltaMeasurementSettings.SpeechPoint.Intensity1;
                    }

                    if (deltaMeasurementSettings.SpeechPoint.Intensity2.HasValue)
                    {
                        this.TonePoint.Intensity2 = deltaMeasurementSettings.SpeechPoint.Intensity2;
                    }

                    break;
                // Sisi and Dli carry the frequency and the channel 1 intensity; Mld also carries
                // the channel 2 intensity.
                case AudiometerTestMode.Sisi:
                    if (deltaMeasurementSettings.SisiPoint.Freq1.HasValue)
                    {
                        this.TonePoint.Freq1 = deltaMeasurementSettings.SisiPoint.Freq1;
                    }

                    if (deltaMeasurementSettings.SisiPoint.Intensity1.HasValue)
                    {
                        this.TonePoint.Intensity1 = deltaMeasurementSettings.SisiPoint.Intensity1;
                    }

                    break;
                case AudiometerTestMode.Mld:
                    if (deltaMeasurementSettings.MldPoint.Freq1.HasValue)
                    {
                        this.TonePoint.Freq1 = deltaMeasurementSettings.MldPoint.Freq1;
                    }

                    if (deltaMeasurementSettings.MldPoint.Intensity1.HasValue)
                    {
                        this.TonePoint.Intensity1 = deltaMeasurementSettings.MldPoint.Intensity1;
                    }

                    if (deltaMeasurementSettings.MldPoint.Intensity2.HasValue)
                    {
                        this.TonePoint.Intensity2 = deltaMeasurementSettings.MldPoint.Intensity2;
                    }

                    break;
                case AudiometerTestMode.Dli:
                    if (deltaMeasurementSettings.DLIPoint.Freq1.HasValue)
                    {
                        this.TonePoint.Freq1 = deltaMeasurementSettings.DLIPoint.Freq1;
                    }

                    if (deltaMeasurementSettings.DLIPoint.Intensity1.HasValue)
                    {
                        this.TonePoint.Intensity1 = deltaMeasurementSettings.DLIPoint.Intensity1;
                    }

                    break;
                // These modes have no separate point, so nothing is copied. A mode missing from
                // both lists throws ArgumentOutOfRangeException, so a new AudiometerTestMode value
                // must be added here. A null TestMode throws InvalidOperationException at the
                // switch.
                case AudiometerTestMode.None:
                case AudiometerTestMode.ManualThreshold:
                case AudiometerTestMode.MhaHis:
                case AudiometerTestMode.Ablb:
                case AudiometerTestMode.Stenger:
                case AudiometerTestMode.AutoThreshold:
                case AudiometerTestMode.AutoScreening:
                case AudiometerTestMode.ToneUcl:
                case AudiometerTestMode.ToneMcl:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown AudiometerTestMode: " + this.MeasCond.TestMode.Value);
            }
        }

        /// <summary>
        /// Writes a verbose trace line only when the two values differ, printing null as NULL. The
        /// values are compared as objects through AreEqual.
        /// </summary>
        public static void LogIfDifferent(object oldValue, object newValue, string message)
        {
            if (AreEqual(oldValue, newValue))
            {
                return;
            }

            var oldStr = oldValue == null ? "NULL" : oldValue.ToString();
            var newStr = newValue == null ? "NULL" : newValue.ToString();
            OdsTrace.Instance.WriteVerbose(@"MS correction says: " + message + @" Old value: " + oldStr + @". New value: " + newStr);

        }

        /// <summary>
        /// Two nulls are equal; otherwise object.Equals decides. Boxed values therefore compare by
        /// value only within the same type: a boxed short 5 and a boxed int 5 are not equal.
        /// </summary>
        private static bool AreEqual(object ob1, object ob2)
        {
            return ob1 == null ? ob2 == null : ob1.Equals(ob2);
        }

        /// <summary>
        /// Overwrites the intensities in every other point with the tone point's values, null
        /// included, and also the frequency for the special tests. SpeechPoint gets no frequency.
        /// </summary>
        internal void CopyFromTonePointToSpeechAndSpecialTests()
        {
            //Copy tonepoint to everywhere else.
            this.SpeechPoint.Intensity1 = this.TonePoint.Intensity1;
            this.SpeechPoint.Intensity2 = this.TonePoint.Intensity2;

            this.SisiPoint.Intensity1 = this.TonePoint.Intensity1;
            this.SisiPoint.Intensity2 = this.TonePoint.Intensity2;
            this.SisiPoint.Freq1 = this.TonePoint.Freq1;

            this.DLIPoint.Intensity1 = this.TonePoint.Intensity1;
            this.DLIPoint.Intensity2 = this.TonePoint.Intensity2;
            this.DLIPoint.Freq1 = this.TonePoint.Freq1;

            this.MldPoint.Intensity1 = this.TonePoint.Intensity1;
            this.MldPoint.Intensity2 = this.TonePoint.Intensity2;
            this.MldPoint.Freq1 = this.TonePoint.Freq1;
        }

        /// <summary>
        /// Resets the word counters according to the counting mode passed in, not the
        /// WordCounterMode property. Both, or any mode while word lists are in use, zeroes every
        /// counter.
        /// </summary>
        public void ResetScoreCounters(WordCounterMode wordCounterMode, short totalWordCount, bool usingWordList)
        {
            if (wordCounterMode == Aud.WordCounterMode.Both || usingWordList)
            {
                this.CurrentWordCount = 0;
                this.PresentedPhonemes = 0;
                this.SpeechPoint.Words = 0;
                this.SpeechPoint.Score = 0;
            }
            else if (wordCounterMode == Aud.WordCounterMode.CorrectsOnly)
            {
                this.CurrentWordCount = 0;
                this.PresentedPhonemes = 0;
                this.SpeechPoint.Words = 0;
                // Words was just set to 0, so the score computes to 0. totalWordCount must be
                // non-zero, or the integer division throws DivideByZeroException.
                this.SpeechPoint.Score = (short)(this.SpeechPoint.Words * 10000 / totalWordCount);
            }
            else if (wordCounterMode == Aud.WordCounterMode.IncorrectsOnly)
            {
                // Counts start full: the words and the current count equal totalWordCount, so the
                // score is totalWordCount * 10000 / totalWordCount, which is 10000. The same
                // non-zero rule applies here. Any other mode leaves the counters unchanged.
                this.CurrentWordCount = totalWordCount;
                this.PresentedPhonemes = 0;
                this.SpeechPoint.Words = totalWordCount;
                this.SpeechPoint.Score = (short)(this.SpeechPoint.Words * 10000 / totalWordCount);
            }
        }
        /// <summary>
        /// True only when the tone intensity and channel 1's output, transducer type and signal
        /// type are all set and MeasCondHelper judges channel 1 to carry the stimulus. Any missing
        /// value gives false.
        /// </summary>
        public bool IsCh1Stimulus()
        {
            if (this.TonePoint.Intensity1.HasValue &&
                this.MeasCond.SignalOutput1.HasValue &&
                this.MeasCond.TransType1.HasValue && this.MeasCond.SignalType1.HasValue)
            {
                return MeasCondHelper.IsChannel1StimulusSignal(this.MeasCond, this.TonePoint.Intensity1.Value);
            }

            return false;
        }

        /// <summary>
        /// Channel 2 counterpart of IsCh1Stimulus, with the same rule that any missing value gives
        /// false.
        /// </summary>
        public bool IsCh2Stimulus()
        {
            if (this.TonePoint.Intensity2.HasValue &&
                this.MeasCond.SignalOutput2.HasValue &&
                this.MeasCond.TransType2.HasValue && this.MeasCond.SignalType2.HasValue)
            {
                return MeasCondHelper.IsChannel2StimulusSignal(this.MeasCond, this.TonePoint.Intensity2.Value);
            }

            return false;
        }

        /// <summary>
        /// Channel 1 counts as the stimulus channel unless channel 2 is a stimulus and channel 1 is
        /// not. If both are stimulus, or neither is, the result is SignalOutput1.
        /// </summary>
        public TSignalOutput? StimulusOutput
        {
            get
            {
                return this.IsCh1Stimulus() || !this.IsCh2Stimulus() ? MeasCond.SignalOutput1 : MeasCond.SignalOutput2;
            }
        }

        public TTransType? TransType
        {
            get
            {
                return this.IsCh1Stimulus() || !this.IsCh2Stimulus() ? MeasCond.TransType1 : MeasCond.TransType2;
            }
        }

        /// <summary>
        /// Uses the same rule as StimulusOutput but returns the other channel, so stimulus and
        /// masking outputs never name the same channel.
        /// </summary>
        public TSignalOutput? MaskingOutput
        {
            get
            {
                return this.IsCh1Stimulus() || !this.IsCh2Stimulus() ? MeasCond.SignalOutput2 : MeasCond.SignalOutput1;
            }
        }

        /// <summary>
        /// True in Dli mode whenever State is anything but Stop. A null State also counts as not
        /// Stop, so it gives true as well.
        /// </summary>
        public bool IsDliRunningATest
        {
            get
            {
                return (this.MeasCond.TestMode == AudiometerTestMode.Dli && this.State != MeasurementState.Stop);
            }
        }

        /// <summary>
        /// Step upward: 50 (LevelStepDefault) under five-up-ten-down, otherwise LevelStep.
        /// EffectiveLevelStepDown pairs this with 100 in the same case.
        /// </summary>
        public short EffectiveLevelStepUp
        {
            get
            {
                return this.FiveUpTenDown ? (short)(LevelStepDefault) : _levelStep.Value;
            }
        }

        /// <summary>
        /// Any channel other than Ch1 reads channel 2's flag, and a null flag throws.
        /// </summary>
        public bool IsChannelOn(Channel channel)
        {
            return channel == Channel.Ch1 ? this.Channel1On.Value : this.Channel2On.Value;
        }

        public bool IsChannelReverse(Channel channel)
        {
            return channel == Channel.Ch1 ? this.Channel1Reverse.Value : this.Channel2Reverse.Value;
        }

        /// <summary>
        /// Step downward: twice LevelStepDefault, 100, under five-up-ten-down, otherwise the same
        /// LevelStep as the upward step.
        /// </summary>
        public short EffectiveLevelStepDown
        {
            get
            {
                return this.FiveUpTenDown ? (short)(LevelStepDefault * 2) : _levelStep.Value;
            }
        }

        /// <summary>
        /// Outside speech mode, a null TestMode included, the tone flag decides. In speech mode
        /// only Srt and SpeechInNoise use the speech flag, and every other type gives false.
        /// SpeechMeasurementType must be set in speech mode.
        /// </summary>
        private bool FiveUpTenDown
        {
            get
            {
                if (this.MeasCond.TestMode != AudiometerTestMode.Speech)
                {
                    return _fiveUpTenDownTone.Value;
                }

                switch (this.MeasCond.SpeechMeasurementType.Value)
                {
                    case SpeechMeasurementType.Srt:
                    case SpeechMeasurementType.SpeechInNoise:
                        return _fiveUpTenDownSpeech.Value;

                    case SpeechMeasurementType.Identification:
                    case SpeechMeasurementType.Repetition:
                    case SpeechMeasurementType.Ucl:
                    case SpeechMeasurementType.Mcl:
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the signal-to-noise ratio for speech tests. Automatic mode computes it from the
        /// two speech intensities, Manual mode takes it from MeasCond, and a null, Off or unlisted
        /// mode gives -32767.
        /// </summary>
        public short GetEffectiveSnr()
        {
            if (this.MeasCond.SpeechMeasurementSnrMode.HasValue)
            {
                switch (this.MeasCond.SpeechMeasurementSnrMode.GetValueOrDefault())
                {
                    case SnrMode.Off:
                        break;

                    case SnrMode.Automatic:
                        // Stimulus level minus the other channel's level, divided by 10 with
                        // integer truncation toward zero. Example: channel 1 as stimulus at 650
                        // with channel 2 at 400 gives 25, and 400 against 550 gives -15. Both
                        // intensities must be set.
                        int automaticSnr = this.IsCh1Stimulus() ? (this.SpeechPoint.Intensity1.Value - this.SpeechPoint.Intensity2.Value) / 10 : (this.SpeechPoint.Intensity2.Value - this.SpeechPoint.Intensity1.Value) / 10;
                        // Clamped to the range -9 to 99, so -15 becomes -9 and 120 becomes 99.
                        automaticSnr = Math.Max(-9, Math.Min(99, automaticSnr));
                        return (short)automaticSnr;

                    // Manual mode with no SNR value gives 0, not -32767.
                    case SnrMode.Manual:
                        return this.MeasCond.SpeechMeasurementSNRinDB.HasValue ? this.MeasCond.SpeechMeasurementSNRinDB.Value : (short)0;
                }
            }

            return -32767;
        }

        /// <summary>
        /// Sets one channel's tone intensity from another settings object's tone point plus delta,
        /// cast back to short. Any channel other than Ch1 writes Intensity2.
        /// </summary>
        public void SetTonePointIntensity(Channel ch, IMeasurementSettings ms, int delta = 0)
        {
            if (ch == Channel.Ch1)
                this.TonePoint.Intensity1 = (short)(ms.TonePoint.Intensity1 + delta);
            else 
                this.TonePoint.Intensity2 = (short)(ms.TonePoint.Intensity2 + delta);
        }

        /// <summary>
        /// Shown by the debugger through the class's DebuggerDisplay attribute; it returns
        /// MeasCond's own text.
        /// </summary>
        public string DebugString 
        { 
            get 
            {
                return MeasCond == null ? "MeasCond is null" : MeasCond.DebugString; 
            }
        }
    }
}
