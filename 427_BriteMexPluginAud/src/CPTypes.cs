using System;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Aud.Data;
using Binary = NorsaVel.BinarySerializer;
using T = System.Int16;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Values are numbered by position, so new commands go at the end or every later number shifts.
    /// Most names give the entity that changes, and Toggle-prefixed ones flip its current state.
    /// </summary>
    public enum CPCommandID  // Note : The command are generally named as the entity that is changed (not the set/get/toggle part)
    {
        Stimulus,
        Transducer,
        ACTransducerGroup,
        ACTransducer,
        Routing,
        Pulse,
        Continuous,
        ChannelOnOff,
        ToggleContinuous,
        dBStep,
        dBStepSpecialTest,
        FiveUpTenDownTone,
        FiveUpTenDownSpeech,
        DLIModSize,
        ToneMeasurementType,
        FrequencyResolution,
        ToneFrequencyChange,

        SpeechMeasurementType,
        SpeechFieldChanged,
        SpeechMeasurementSNRinDB,
        SpeechMeasurementSnrMode,

        StimLock,
        ToggleStimLock,

        Tracking,
        ToggleTracking,

        AidedCondition,
        MicrophoneSelectionChange,
        ToggleMicTypes,

        // Inter Com controls
        MonitorOnChange,
        MonitorLevelChange,
        TalkbackOnChange,
        ToggleTalkBack,
        TalkbackLevelChange, // ~ only in Asteras
        HeadsetMicLevelChange,
        DesktopMicLevelChange,
        SourceALevelChange,
        SourceBLevelChange,
        TalkForwardOutputLevelChange,
        /// <summary>
        /// The number box starts at 60 dBA, the default, while 0 is the starting value for DA500
        /// and U10 units.
        /// </summary>
        TalkForwardSetOutputLevel, // To be used to set the num box to the currently active volume (initially set to 60 dBA, because that is the default value. 0 is DA500's -> U10's initial value)
        MicSensitivityChange,
        AllowToneStim,
        ToggleMonitorSpeaker,
        ToggleMonitorChannel,
        ToggleTalkToAssistant,
        ToggleTalkForward,
        TalkForwardChange,

        SpeakerConfigurationChange,
        MultiSpeakerSaveAsChange,

        SoundFileSelection,
        SoundSourceSelection,

        CdDrive,
        CdTrackIndex,

        WordListName,
        UsingWordList,
        SisiScoreCounterChange,
        ChangeLevelOnArrowKey,

        TotalWordCount,
        DliState,
        SisiState,
        PlayState,
        PlayFile,
        StopPlay,

        StimulusOnOff,
        StoreToneData,
        StoreToneData2,
        StoreABRData,
        StoreSpeechData,
        StoreSisiData,
        StoreDLIData,
        StoreMLDData,
        StoreQuickSinData,
        ResetQuickSinTest,
        StoreLipReadData,
        ResetLipReadTest,
        MLDDataChange,
        MLDPresentationModeChange,
        DeleteData,
        DeleteData2,
        DeleteMldPoint,
        DeleteMldCurve,


        StoreSpecificPoint,
        DeleteSpecificPoint,
        DeleteTonePoint,

        UseMultiSpeakerChange,

        WrsIndex,

        ToggleAided,


        TogglePulse,

        Interrupt,

        FrequencyChange,
        ScoreCounterModeChange,
        CalibrationValues,
        WordListSettingsChange,
        WordSettingsChange,
        ToneQuickSelectChange,
        AudiometerSnChange,

        // ERA stuff
        InputConditionSelection,
        ManualEntryTypeCommand,
        ERATypeCommand,
        ERAConversionSelectionCommand,
        ERATransducerSelectionCommand,
        DeleteEraTonePoint,
        IpsiChange,
        StengerChange,

        // SPARC stuff
        SparcSignalSelection,

        StimulusDuration,

        // Added 2012-11-04 for testing COMMENT API
        SisiCommentsChange,
        DliCommentsChange,

        QuickSinTestTypeSelection,

        ContPlayback,
        SrtDesignation,
        PlayCalibrationTone,
        SetCalibrationLevel,

        MeasurementSettingsStore,

        StorePortableSpeechConfiguration,
        SetupAudiometerForPortableSpeech,

        // Added 2015-09-01 for pef simulator
        GetRetSplStandard,
        SpeechSrtMethod,
        SpeechRequiredResponses,

        // Added 2015-10-11 for Oldenburg
        Intensity,
        // names 423 uses (other version); SetRouting is the routing the ear buttons set, SetTransducer, SetAidedCondition and SetSignal the transducer, aided condition and signal buttons and keys set, SetMaskerOnOff the masking channel on/off, DLIMeasureState and DliStoreTPoint the ACP keypad's DLI start/stop and store
        // (and Config2Device's option commands, each the command for the option it sends: Frequency, Measurement, Media, Snr, SnrMode,
        // WaveListId, SetModulationType (pulsed), Signal, SetDevice (transducer), NameChannel (a channel's speaker), Space (multi-speaker
        // save-as), StimulusLock, THTapeTrack (tracking), the step sizes, five-up-ten-down, speech method and responses, CD drive, word
        // count, MLD presentation and QuickSIN playback; SoundSource the Dragonfly panel's sound source); the ACP's store key in
        // speech, SISI and ABLB (StoreSpeechPointAndProceed, SISIStorePointAndProceed, ABStoreTPoint) and its frequency keys
        // (ChangeMeasurementSetting, a measurement-setting change as StimulusOnOff carries out)
        ABStoreTPoint = StoreToneData, Ach23_Broadband = 12289, Ach25_Narrowband = 12290, AreSpeechAndNoiseSeparated = 12291, ChangeArrowButtonsDuration = 12292, ChangeMeasurementSetting = StimulusOnOff, ChangeMicrophoneSelection = 12294, ChangeMikcalDuration = 12295, ChangeMikcalMovingDuration = 12296, ChangeSpeechRecordingType = 12297, ChangeVraDuration = 12298, ClosePC = 12299, CommentCount = TotalWordCount, CurrentCdDrive = CdDrive, DLIMeasureState = DliState, DLPOAEStoreTPoint = 12303, DbDown = 12304, DliStoreTPoint = StoreDLIData, Frequency = ToneFrequencyChange, Inverse = 12307, LevelStep1 = 12308, LoadDefaultSettings_VraLeft = 12309, LoadDefaultSettings_VraRight = 12310, MasterVolumeUp = 12311, Measurement = ToneMeasurementType, Media = SpeechMeasurementType, MldPresentationMode = MLDPresentationModeChange, MultiSpeaker = 12315, NameChannel = SpeakerConfigurationChange, ProcedureActivate = 12317, QuickSinContPlayback = ContPlayback, QuickSinSelectedTestItem = 12319, RBLDStoreTPoint = 12320, ResetTests = 12321, ResetTestsSpeechAbove = 12322, SISIStorePointAndProceed = StoreSisiData, SOAEStoreTPoint = 12324, SPACStepSizeSpecialTest = DLIModSize, SetAidedCondition = AidedCondition, SetDevice = Transducer, SetMaskerOnOff = ChannelOnOff, SetModulationType = Pulse, SetProcIsActive = 12330, SetReference = 12331, SetRouting = Routing, SetSignal = Stimulus, SetSmallCalibrationPlayStopState = 12334, SetTransducer = Transducer, ShowHideExternalSpeechDevice = 12336, ShowHideHibernate = 12337, ShowHideMaskerDialog = 12338, ShowHideMikcalDialog = 12339, Signal = Stimulus, SingelStimulus = 12341, SmallCalibrationAbortStop = 12342, Snr = SpeechMeasurementSNRinDB, SnrMode = SpeechMeasurementSnrMode, SoundSource = SoundSourceSelection, Space = MultiSpeakerSaveAsChange, SpeechFiveDownTenUpOrLader = FiveUpTenDownSpeech, SpeechMethod = SpeechSrtMethod, SpeechMinimumResponses = SpeechRequiredResponses, StartingIntensityBasedOnPta = 12350, StepSize = 12351, StimulusLock = StimLock, StoreSpeechPointAndProceed = StoreSpeechData, SwitchChannel = 12354, THTapeStepSize = StepSize, THTapeStepSizeSpecialTest = dBStepSpecialTest, THTapeTrack = Tracking, ToneFiveDownTenUpOrLader = FiveUpTenDownTone, WaveListId = WordListName,
        // names 423 uses (other version): switching the masking is switching its channel on or off
        SwitchMasking = ChannelOnOff,
        // names 410 uses (other version): masking on/off (its channel on/off); Featherlight has no counterpart
        R_Masking = ChannelOnOff, Featherlight = 28673,
        // names 432 dispatches on (410 sends them): the SISI/DLI state commands and the lip-read start/stop
        SisiFlashColorChange = SisiState, DliFlashColorChange = DliState, StartLipRead = 28674, StopLipRead = 28675,
        // names 432 dispatches on and sends for members this enum has (the command class each one builds names the member)
        TransducerSelection = Transducer, SpecifyFrequencyChange = ToneFrequencyChange, ACTransducerSelection = ACTransducer, SelectedERATransducer = ERATypeCommand, ERATransducerChange = ERATransducerSelectionCommand, ERAConversionSelectionChange = ERAConversionSelectionCommand, InputConditionChange = InputConditionSelection, FieldChanged = SpeechFieldChanged, SnrInDBChange = SpeechMeasurementSNRinDB, SNRModeSelection = SpeechMeasurementSnrMode, Stepsize_Special = dBStepSpecialTest, ModulationSizeDLI = DLIModSize, IntensityChange = Intensity, MicrophoneChange = MicrophoneSelectionChange, MonitorChannelOn = MonitorOnChange, MonitoringChange = MonitorLevelChange, TalkbackChange = TalkbackOnChange, ToggleTalkback = ToggleTalkBack, HeadsetMicvolumeChange = HeadsetMicLevelChange, DesktopMicVolumeChange = DesktopMicLevelChange, SourceAChange = SourceALevelChange, SourceBChange = SourceBLevelChange, SetTalkForwardLevel = TalkForwardSetOutputLevel, SetTalkbackLevel = TalkbackLevelChange, ToggleAllowToneStimulation = AllowToneStim, UseMultiSpeakerToggle = UseMultiSpeakerChange, MultiSpeakerSaveAs = MultiSpeakerSaveAsChange, SpeakerConfigSelection = SpeakerConfigurationChange, SFExpertChoice = SoundFileSelection, SFSoundSource = SoundSourceSelection, SFCDDrive = CdDrive, SFCDTrackIndex = CdTrackIndex, SiSiScore = SisiScoreCounterChange, ArrowKeyFunction = ChangeLevelOnArrowKey, ToolbarScore = TotalWordCount, PlayFlashColorChange = PlayState, StoreToneTrackPrimary = StoreToneData, StoreToneTrackSecondary = StoreToneData2, StoreABR = StoreABRData, StoreSisi = StoreSisiData, StoreDLI = StoreDLIData, StoreMLD = StoreMLDData, MldPointSelectionChange = MLDDataChange, MldPresentationModeChange = MLDPresentationModeChange, DeleteCurve = DeleteData, DeleteBothCurves = DeleteData2, DeleteMLDCurve = DeleteMldCurve, AidStatus = ToggleAided, PulseToggle = TogglePulse, StimulusOnOffChange = StimulusOnOff, CalibrationValuesChange = CalibrationValues, ToneQuickSelectCheckChange = ToneQuickSelectChange, QuickSinTestTypeSelectionChange = QuickSinTestTypeSelection, PlayCalibration = PlayCalibrationTone, CalibrationLevelChange = SetCalibrationLevel, StoreMeasurementSettings = MeasurementSettingsStore, SetupAudioForPortableSpeech = SetupAudiometerForPortableSpeech, ChangeSrtDesignation = SrtDesignation, WordSettings = WordSettingsChange,
        // the SISI player panel (430) sends its start/stop state and its counter buttons as the SISI
        // state and score commands 432 dispatches
        SetMeasurementState = SisiState, SetCounter = SiSiScore,
        // commands 430's tone and MLD views send, under the member whose command 432 builds for the same
        // argument: store (point status; channel 2 as stimulus), store ABR (ABRCommand), masking on/off of a channel
        // (bool), delete the MLD curve of a frequency (short), make the clicked MLD point the current one (MldPoint)
        StoreData = StoreToneData, StoreDataChannel2 = StoreToneData2, StoreAbrData = StoreABRData, EnableMasking = ChannelOnOff,
        DeleteAllMldPointsAtFreq = DeleteMldCurve, MoveMldPoint = MLDDataChange,
        // the tone view's frequency step (a MeasurementSettingsChange argument), 432's FrequencyChange
        MeasStepFreq = FrequencyChange,
        // commands 432's processes send or handle themselves that have no member here
        AbsoluteThresdholdMode = 28676, InitAndBrodcast = 28677, ActivateSoundFieldMode = 28678, HearingLossSimulation = 28679, NewSession = 28680, Play = 28681, StopAndRewindSentence = 28682, DisplayPlayState = 28683, ClearAndRestart = 28684, Store = 28685, SetPlayStateLipRead = 28686, OpenMediaFile = 28687, SetMeasurementDial_BothEars = 28688, ButtonList = 28689, SetMicLevel = 28690,
        // names 433's panels and views send. Aliases go to the member whose command 432's
        // dispatcher builds for the same argument: signal -> Stimulus, routing -> Routing, transducer ->
        // Transducer, channel on/off (masking on) -> ChannelOnOff, pulsed bool -> Pulse, ...
        AIDED_CONDITION = AidedCondition, SetRecorderAidedCondition = AidedCondition, SetAidedCondition_MeasCond = AidedCondition, ChangeCondition = AidedCondition,
        AudioTransducer = Transducer, ChangeTransducer = Transducer, ChangeTransducerStimulus = Transducer, TransducerID = Transducer, TransducerChanged = Transducer, ChangeOutput = Transducer,
        CHANGE_SIGNAL = Stimulus, ChangeSignal = Stimulus, SignalType = Stimulus, SetSignalType = Stimulus, StimulusSignal = Stimulus, SignalChange = Stimulus,
        ChangeRouting = Routing, RoutingStimulator = Routing, Ears = Routing,
        ChannelOn = ChannelOnOff, Masking = ChannelOnOff, MaskingOnOff = ChannelOnOff, SetMaskingOn = ChannelOnOff,
        ChangeTest = ToneMeasurementType, SetTestType = ToneMeasurementType, SetCurveSelectionTone = ToneMeasurementType,
        SetSpeechMeasurementType = SpeechMeasurementType, SetTestTypeSpeech = SpeechMeasurementType, SetCurveSelectionSpeech = SpeechMeasurementType,
        DesktopMic = DesktopMicLevelChange, HeadsetMic = HeadsetMicLevelChange, SourceALevel = SourceALevelChange, SourceBLevel = SourceBLevelChange,
        TalkbackLevel = TalkbackLevelChange, TalkbackOn = TalkbackOnChange, MonitorOn = MonitorOnChange, MonitorLevel = MonitorLevelChange,
        PulsedSelectionChanged = Pulse, StimPresentation = Pulse, SignalTypeChanged = Pulse, SetPresentType = Pulse,
        STIMLOCK = StimLock, StimulusLockChanged = StimLock, SetStimLock = ToggleStimLock,
        SPEECH_TRACKING = Tracking, TrackingChanged = Tracking, TrackingMode = ToggleTracking,
        SetStepSize = StepSize, SetLevelStep = StepSize,
        SetSnrMode = SpeechMeasurementSnrMode, SetSnrInDB = SpeechMeasurementSNRinDB, SpeechMeasurementSnr = SpeechMeasurementSNRinDB,
        ChangeSoundSource = SoundSourceSelection, SetSoundSourceSelection = SoundSourceSelection, SOUND_SELECTION_CHANGED = SoundSourceSelection,
        SparcSpeechSelected = SparcSignalSelection,
        SetMultiSpeaker = UseMultiSpeakerChange, SetUseMultiSpeaker = UseMultiSpeakerChange, UseMultiSpeaker = UseMultiSpeakerChange, SetMultiSpeakerStatus = UseMultiSpeakerChange,
        SetMultiSpeakerSaveAs = MultiSpeakerSaveAsChange, SetSpeakerConfiguration = SpeakerConfigurationChange, SetSpeakerSelection = SpeakerConfigurationChange,
        SetupContinuousPlaybackState = ContPlayback, MeasurementContinuous = Continuous,
        SetTalkForward = TalkForwardChange, TalkForwardOnOff = TalkForwardChange, ChangeTalkForward = TalkForwardChange,
        Configuration_Set = StorePortableSpeechConfiguration, In_Free_Field_SetCalibrationMode = PlayCalibrationTone, Playing_AdjustVolume = SetCalibrationLevel,
        // the easy panels' ear buttons in multi-speaker mode choose the ear the result is saved as
        // (the ear state MeasCondHelper.IsLeft/IsRight read there), their masking button switches the masking channel
        SetEar = MultiSpeakerSaveAsChange, SetEarState = MultiSpeakerSaveAsChange, ChangeMultiSpeakerMode = MultiSpeakerSaveAsChange, ChangeNarrowBandOnoff = ChannelOnOff,
        // commands of 433 with no counterpart here (432 builds no command for them yet); the loudness scaling
        // panel's GenericMeasurementSettingsChange is the measurement-setting change StimulusOnOff carries out
        DeletePatOfCh1 = 22606, DeletePatOfCh2 = 22607,
        GenericMeasurementSettingsChange = StimulusOnOff, SetAudiogramMode = 22609, SetLevelLock = 22610, TalkForwardDialog = 22611, ToneDecrement = 22612,
        // names 430's tone and MLD views send (other version): undoing the store is deleting the point at the current settings (432 builds DeleteData for both, channel 2 as stimulus for the second); the MLD graph's double click has no counterpart
        UndoStoreData = DeleteData, UndoStoreDataChannel2 = DeleteData2, MldGraphDoubleClick = 28691,
        // commands 430's special-test views and monitor form send, under the member whose command 432 builds
        // for the same argument: the MLD level spinners (bool up, channel) the arrow-key level step, the stimulate
        // button (a MeasurementSettingsChange) the stimulus on/off, the MLD frequency spinner the frequency step, the
        // DLI timer's state the DLI state, the store buttons the SISI/DLI/MLD store, the ANL store the speech store
        Sisi = ChangeLevelOnArrowKey, IPStimulusID = StimulusOnOff, EditMeasurementSettings = StimulusOnOff, MLDFrequency = FrequencyChange,
        SetChannelState2 = DliState, StoreAction = StoreSisiData, DLI_STORE = StoreDLIData, StorePointID = StoreDLIData,
        UpdatePointStatus = StoreMLDData, StoreFreqSpeech = StoreSpeechData,
        MonitorControl = MonitorOnChange, DesktopMicLevel = DesktopMicLevelChange, HeadsetMicLevel = HeadsetMicLevelChange
    }

    /// <summary>
    /// NoDevice marks that no audiometer is present; the demo entries are simulated units.
    /// </summary>
    public enum Audiometers
    {
        Demo,
        T2Demo,
        Astera,
        Manual,
        Itera,
        Xeta,
        Sparc,
        DragonflyDemo,
        Dragonfly,
        NoDevice,
        Clarinova,
        D208,
        Callisto,
        Cruncher,
        _2473_Duet,
        // names the configuration defaults use
        AuraJazz = Demo,
        // names the configuration uses
        AsteraD106 = Astera, IteraD210 = Itera,
        // names the demo and manual devices use
        Dragon = Dragonfly, IDAGunnar = Demo,
        // names of the version 424 uses
        AC33 = 12288, AC40 = 12289, DGAudioMouse2 = 12290, SKSlush = 12291,
        // names 423 uses (other version); Aurical is the Sparc (AURICAL Aud, as EnumUtil.AudiometerFromDeviceName maps it), the system the ACP keypad belongs to is the Astera, None is no audiometer
        AI_12CE = 12292, AI_61B = 12293, AccuScreen = 12294, Aud100 = 12295, Aud100A = 12296, Aud200 = 12297, Aurical = Sparc, AuricalOld = 12299, Capella = 12300, Imp = 12301, Infinity = 12302, Jaltatec_MADSystem = Astera, Maestro = 12304, Mobile = 12305, Mobile_Ace = 12306, None = NoDevice, SystemONE = 12308, Tympanometer = 12309, Tympanometer2 = 12310, Tympanometer3 = 12311, Ultra = 12312, Unknown = 12313,
        // name the logic's test support (095) uses
        Classic1000 = 12314,
        // names the Alligator uploader (411) uses: Astera2 and Helix are the Astera (207's Helix controller), Allegro
        // and Galaxy the AURICAL (Beagle) and the A450 (Galaxy), the two Cyrotia models its voltage tables share the AURICAL and A450
        ASTERA2 = Astera, Helix = Astera, Galaxy = Dragonfly, Allegro = Sparc, CYROTIA_GO_X = Sparc, CYROTIA_PI_X = Dragonfly,
        // names the audiometer driver (413) uses
        Dual = 20480,
        Equinox = 20481,
        Otometer = 20482,
        // names the Sparc/Dragonfly driver (420) uses
        CYROTIA_DRAGONFLY_A450 = Dragonfly,
        CYROTIA_DRAGONFLY_CLASSIC = Sparc,
        // names the Itera/Xeta driver (418) uses
        AudirackStandalone = Itera,
        AudirackStandaloneXeta = Xeta,
        // names the audio device (421) uses: Audiosoft is the Alligator (Astera), the demos are the T1 (Demo),
        // T2 and Dragonfly demos
        Audiosoft = Astera,
        AudiosoftDemo = DragonflyDemo,
        // the USB scan's AURICAL Aud and A450 (their device names and USB ids are the Sparc's and the Dragonfly's)
        Auricalaud = Sparc,
        Auricals = Sparc,
        DemoAudiometer = Demo,
        GarnotiaA450 = Dragonfly,
        I2Beta = 20489,
        ManualAudiometer = Manual,
        Micado = 20491,
        Simulator = 20492,
        StandAlone = 20493,
        T2DemoAudiometer = T2Demo,
        Undefined = 20495,
        // name 432 uses
        ITera = Itera,
        // device models 430's menus and 432's panels and talk forward tell apart that this product
        // does not drive (no counterpart; no device reports them)
        MUSTANG_EXTERN = 28672, MUSTANG_INTERN = 28673, OFFLINE = 28674, STEET = 28675, Hat500 = 28676, NoSpeech = 28677,
        MildAudio_V20_Speech = 28678, MildAudio_V20_Lite_Speech = 28679, Aurical2 = 28680, Madsen3033 = 28681, Maico2810 = 28682,
        A1 = 28683, AudioScan = 28684, AudioScanIPlus2S2 = 28685, AudioScanRA = 28686, AudioScanVerifierSystem = 28687,
        Diva = 28688, DivaX = 28689, Fox = 28690,
        // the second-generation Itera and Astera (USB or not) that 433's monitor levels name
        Cyrotia_Itera_II = Itera, Cyrotia_Itera_II_USB = Itera, Cyrotia_Astera_II = Astera, Cyrotia_Astera_II_USB = Astera,
        // names 433's audiometer panel compares with
        unknown = Unknown, bioaural = 22637,
        // audiometer models 433's speech, pediatric and loudness scaling views compare with, which no
        // device here reports (no counterpart)
        DC750 = 22639, Telema = 22640, Diagnostic = 22641, BioMonP = 22642, BaseErsBcb = 22643,
        InteracousticsPureToneAudiometer = 22644, Generisk = 22645,
        // audiometer models 430's monitor form labels, which no device here reports (no counterpart)
        AC40V2 = 30720, OB922 = 30721, OB922V2 = 30722
    }
    public enum BasicAudiometerType
    {
        TypeA,
        TypeAE
    }
    /// <summary>
    /// The XML namespace is part of serialized data, so changing it stops older XML from loading.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Aud.UI")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum BinauralMode
    {
        LeftRight,
        RightLeft,
        // names the tone views and panels (430) use. BothEars is the right ear drawn on
        // the left (as EnumUtil.Bool2BinauralMode gives for looking the patient in the eye),
        // LookAtTheLeftPatientsEye the left ear on the left; Independent is the panels' own mode.
        BothEars = RightLeft,
        LookAtTheLeftPatientsEye = LeftRight,
        Independent = 22528,
        // the mode 433's audiometer panel reports (different signals in each ear); no counterpart
        DichoticBinaural = 22621
    }
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum BoneConductorSelection
    {
        Mastoid,
        Forehead,
        // names of the version 424 uses: its first bone conductor is the mastoid one
        Tone_100 = Mastoid,
        // names the audiometer driver (413) uses
        ForeHead = Forehead,
        // name the remote audiometer (402) uses: the right bone conductor is BC2, the forehead one
        Right = Forehead
    };

    public enum BooleanOperation
    {
        And,
        Or,
        ExclusiveOr,
        // name 433's boolean input converter uses
        Xor = ExclusiveOr
    }
    public enum BoxType
    {
        A,
        B,
        C,
        // names 430's view boxes use. BoxA/BoxB/BoxC are the three layout sizes the tone
        // box container counts; the other box kinds have no counterpart (UserViewBox.CompareTo sorts
        // boxes by this value, so these come after the layout sizes, in this order).
        BoxA = A, BoxB = B, BoxC = C,
        AudMethodBox = 28672, AudUIControl = 28673, CPT_AMA = 28674, Common = 28675, Control = 28676, GENERAL_PURPOSE = 28677,
        IndependentLayoutControl = 28678, Info = 28679, Left = 28680, Pause = 28681, Stenger = 28682, Text = 28683
    }
    public enum CalibrationType
    {
        Speech,
        SpeechWeightedNoise,
        // names 432's portable speech calibration uses (other version): its two free-field calibrations, the file signal and the speech-shaped noise
        NrsCal = Speech, SsnCal = SpeechWeightedNoise,
        // names 433's portable speech calibration uses (the speech signal, the speech weighted noise)
        Signal = Speech, Weightned_Noise = SpeechWeightedNoise
    }
    /// <summary>
    /// Names encode dB steps: db02 is 0.2 dB and db1 is 1 dB, up to db5 at 5 dB; order is
    /// ascending.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DLIModSize
    {
        db0,
        db02,
        db04,
        db06,
        db08,
        db1,
        db2,
        db3,
        db4,
        db5,
        // names the configuration defaults use
        Nine = db1,
        // names of the version 424 uses for the same steps (its TdB10: TWO is 2 tenths of a dB, db02)
        EIGHT = db08, FIFTY = db5, FOUR = db04, FOURTY = db4, SIX = db06, TEN = db1, THIRTY = db3, TWENTY = db2, TWO = db02, ZERO = db0
    }

    public enum ExtendedOutputType
    {
        Phone,
        Inserts,
        Bone,
        FreeFieldOutput1,
        FreeFieldOutput2,
        FreeFieldOutput3,
        // names the audio device (421) uses
        HearingAidTest = 20480,
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FixedFrequencySteadyPulsed
    {
        FixedFrequencySteady,
        FixedFrequencyPulsed,
        // names the configuration defaults use
        Pulsed = FixedFrequencyPulsed,
        // name 433's Bekesy test options use
        Steady = FixedFrequencySteady
    };

    /// <summary>
    /// Oct6th to Oct48th divide the octave into 6 to 48 steps; Hertz allows any frequency.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FrequencyResolution
    {
        Standard,
        LowStandard,
        Oct6th,
        Oct12th,
        Oct24th,
        Oct48th,
        Hertz,
        // names the configuration defaults use
        OneHertz = Hertz, OneThird = Standard,
        // names the configuration uses
        TenthHertz = 7,
        // names the demo and manual devices use
        Octave = Standard, AltRes = LowStandard,
        // names of the version 424 uses
        TenHz = 12288,
        // names 423 uses (other version): loudness scaling's frequencies (Char) are the low standard ones
        // its settings step through, the Bekesy fixed-interval snap (Coarse) the standard ones, the Bekesy sweep
        // (OneHundredth, a step each 2.5 s) the finest octave steps (1 Hz steps would hardly move)
        Char = LowStandard, Coarse = Standard, OneHundredth = Oct48th,
        // names the audiometer driver (413) uses
        FrequencyResolution1kHz = 20480,
        // names the Itera/Xeta driver (418) uses
        Interpolated = 20481,
        // names the audio device (421) uses
        DiscreteSweepIn1and3rdA = 20482,
        DiscreteSweepInand4pA = 20483,
        and4pA = 20484,
        // names 432 uses
        STANDARD = Standard, _1_OCTAVE_PLUS_6 = Oct6th, _1_OCTAVE_PLUS_12 = Oct12th, _1_OCTAVE_PLUS_24 = Oct24th, _1_OCTAVE_PLUS_48 = Oct48th, _1_HZ = Hertz,
        // names 430's tone and special-test menus use for the resolution items (standard, 1/6 ... 1/48
        // octave, 1 Hz); the two standard variants that check the standard item have no counterpart
        StandardFrequencies = Standard, Octave6Frequencies = Oct6th, Octave12Frequencies = Oct12th, Octave24Frequencies = Oct24th, Octave48Frequencies = Oct48th, OneHzFrequencies = Hertz,
        Octave6 = Oct6th, Octave12 = Oct12th, Octave24 = Oct24th, Octave48 = Oct48th, SdlResolution1Hz = Hertz,
        StandardFrequenciesWithMelody = 28672, StandardExtra = 28673,
        // the resolution 433's Bekesy sweep sets to place a clicked frequency freely (1 Hz steps)
        Free = Hertz,
        // the finest octave resolution 430's tinnitus octave buttons step down to
        Oct = Oct48th
    }

    public enum FreeFieldOutputSelection
    {
        SpeakerOutput,
        Lineout,
        // names the audio device (421) uses. They were new codes (20480/20481), so the configured
        // output (Lineout or SpeakerOutput) never matched them and 421 routed to neither; now aliases.
        LineOut = Lineout,
        Speaker = SpeakerOutput,
        // names 433's portable speech calibration uses (speaker 1 is the speaker output)
        LineOutput = Lineout, Speaker_Nr_1 = SpeakerOutput
    }
}
