/*
 * Declares the numeric codes the plugin passes around: error and return codes, configuration
 * states, window show modes, ear sides, percentiles, curve and data kinds, coupler adapters,
 * earpieces, hearing-instrument types and measurement command numbers. Most enums first list a
 * core set of members and then groups of aliases that give other components' names to the same
 * numbers. Those groups also add new values, mostly from 40960 upward. Because aliases share
 * values, ToString on such a value may return any of its names. Two aliases of one value cannot
 * both be case labels in one switch.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Members 0 to 56 are explicit and contiguous, and Other follows implicitly at 57. Every later
    /// member is either an alias, which shares the value of the name it is written as, or an
    /// explicit number. The explicit numbers sit at 6500, from 32768, from 40960, from 41000, from
    /// 42000 or from 65200, ranges the core codes never reach.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Success is 0, so an unset ErrorCode field reads as Success. NoError, OK, NONE and Ok all
        /// alias it.
        /// </summary>
        Success = 0,
        ProbeTubeCalibrationException = 1,
        NoiseReductionSoundDurationTooShort = 2,
        HitBoxNotConnected = 3,
        ProbesNotSuitedForRECD = 4,
        CouplerAdapterOrEarpieceMismatch = 5,
        CouplerCurveNotAvailable = 6,
        CouplerMeasurementOutdated = 7,
        ProbeTubeCalibrationNotValid = 8,
        SaveCouplerCurveToDeviceFailed = 9,
        OcclusionEffectMeasurementFailed = 10,
        StopMeasurementFailed = 11,
        DeviceConnectionFailure = 12,
        RecordingFailed = 13,

        MixerWarnings = 14,

        NoCdDriveSelected = 15,
        AudioCdAvailable = 16,
        AudiotrackNotPresent = 17,

        PlayerWarning = 18,

        ChirpCalibrationCancelled = 19,
        ChirpCalibrationLevelTooLow = 20,
        ChirpCalibrationLevelTooHigh = 21,
        ChirpCalibrationUnsuccessful = 22,

        HitboxCalibrationRefMicError = 23,
        HitboxCalibrationSignalUnstable = 24,
        HitboxCalibrationUnknownError = 25,


        DefaultSoundCardSelected = 26,

        HitboxAsDefaultSoundCard = 27,

        UclReachedMeasurementStopped = 28,

        NoRecordingExists = 29,

        StartOrStopStimulusFailed = 30,

        SoundCardPoweredOffOrDisconnected = 31,

        NoSpeakerCalibration = 32,
        NoRemDeviceSelected = 33,
        InvalidProbes = 34,

        ReadingProbeCalibrationFailed = 35,

        SoundcardNotSelected = 36,
        ProbesNeedsCalibrationBothSides = 37,
        ProbeNeedsCalibrationLeftSide = 38,
        ProbeNeedsCalibrationRightSide = 39,

        ReadingCouplerDataFromProbeFailed = 40,

        UnexpectedDeviceHandlingError = 41,
        ConnectionFailed = 42,

        SpeakerCalibrationOutdated = 43,

        OccludedProbeTube = 44,
        REMModeNotSupported = 45,
        NoOTOair = 46,
        RecdSoundPresenterMixed = 47,
        RecdEarPieceMismatch = 48,

        HitboxRefMicCalibrationOverDue = 49,
        HitboxCouplerMicCalibrationOverDue = 50,

        RealEarProbesAreMissing = 51,

        ProbeTubeCalibrationSoundLevelTooHigh = 52,
        ProbeTubeCalibrationSoundLevelTooLow = 53,
        ProbeTubeCalibrationSoundLevelUnstable = 54,

        RoomCalibrationVuLevelsTooDifferent = 55,

        AuricalSoundCardIsNotLicensed = 56,

        /// <summary>
        /// Other is 57, one past AuricalSoundCardIsNotLicensed. Unknown is later written as Other,
        /// so both names denote 57.
        /// </summary>
        Other,

        // Names the REM sound control (490) warns with: the CD drive and track ones
        // are the warnings above; a missing disc and a buffering problem have none
        NoAudioCDSelected = NoCdDriveSelected,
        TrackNotExist = AudiotrackNotPresent,
        /// <summary>
        /// NoAudioCDSelected carries 15 and TrackNotExist 17. These two start a separate block at
        /// 32768, which RemCalibrationHandler, ErRemPmmPlotWindowsNotInitialized and
        /// ExceptionCaught continue at 32771, 32774 and 32775.
        /// </summary>
        NoAudioCDInDrive = 32768,
        BufferingProblem = 32769,
        // The probe-tube calibration legend's (495) failure
        LegendPanelProbeTubeCalibrationException = ProbeTubeCalibrationException,
        
        /// <summary>
        /// 6500 and 6501 stand apart from every other block. ConnectionFailed_ProtocollNo is a
        /// different value from ConnectionFailed, which is 42.
        /// </summary>
        ConnectionFailed_ProtocollNo = 6500,
        IllegalMeasurementData = 6501,

        /// <summary>
        /// The members after this marker number up implicitly from 65201. SwapEarDataWarning is
        /// 65201 and StopMeasurementBeforeClosingDialog is 65207.
        /// </summary>
        IgnorableWarningsSectionStart = 65200,
        SwapEarDataWarning,
        CopyEarDataWarning,

        NoButtonsSelectedForSequence,
        SoundFileAlreadyExists,
        ImportSoundFileFailed,
        MediaFileDoesNotExist,

        StopMeasurementBeforeClosingDialog,
        /// <summary>
        /// The explicit 65208 equals the value implicit numbering would already give. If a member
        /// is inserted above it, two names would share 65208.
        /// </summary>
        ChangeTitleDialogCloseFailure = 65208,  // 65207 already used by earlier error

        /// <summary>
        /// Na is explicit at 65209, the slot after ChangeTitleDialogCloseFailure. ErrorMessage65208
        /// further down aliases Na and therefore holds 65209, not 65208.
        /// </summary>
        Na=65209,

        // Names the REM device manager and calibrations (481) use
        NoError = Success,
        /// <summary>
        /// OK and Ok differ only in case but are separate names with the same value 0. Enum.Parse
        /// without ignoreCase accepts each one only in its exact spelling.
        /// </summary>
        OK = Success,
        NONE = Success,
        ChirpCancelled = ChirpCalibrationCancelled,
        ChirpTooSoft = ChirpCalibrationLevelTooLow,
        ChirpTooLoud = ChirpCalibrationLevelTooHigh,
        ChirpFailed = ChirpCalibrationUnsuccessful,
        /// <summary>
        /// MicrophoneOutOfRange takes 23, the value of HitboxCalibrationRefMicError.
        /// </summary>
        MicrophoneOutOfRange = HitboxCalibrationRefMicError,
        RC_PROBE_HIGH_DIFF = RoomCalibrationVuLevelsTooDifferent,
        Rem_StopMissingProbe = RealEarProbesAreMissing,
        RemCalibrationHandler = 32771,
        /// <summary>
        /// CalibrationExceedsMaximumLevel and ChirpTooLoud both resolve to 21, and
        /// CalibrationExceedsMinimumLevel and ChirpTooSoft both resolve to 20. A generic
        /// calibration level result and a chirp level result therefore cannot be told apart by
        /// value.
        /// </summary>
        CalibrationExceedsMaximumLevel = ChirpCalibrationLevelTooHigh,
        CalibrationExceedsMinimumLevel = ChirpCalibrationLevelTooLow,
        // The warning the probe-tube calibration dialog (496) shows when the graphs cannot
        // be set up (no room calibration)
        ErRemPmmPlotWindowsNotInitialized = 32774,
        // An unexpected exception the speech-link panel (497) shows
        ExceptionCaught = 32775,
        // Names the IMC command handler (486) uses
        Ok = Success,
        /// <summary>
        /// Internal resolves through ExceptionCaught to 32775, an alias of an alias. Renumbering
        /// ExceptionCaught changes Internal with it.
        /// </summary>
        Internal = ExceptionCaught,
        Unknown = Other,
        /// <summary>
        /// Cancel opens a block that runs from 40960 to 40968. 40964 is left unused because
        /// OpenRemCalibration takes an existing value instead of a new number.
        /// </summary>
        Cancel = 40960,
        DskProbeTubeCalibration = 40961,
        DskProbeTubeCalibration_Echo = 40962,
        DskProbeTubeCalibration_PnormUniformity = 40963,
        /// <summary>
        /// OpenRemCalibration is 22, shared with ChirpCalibrationUnsuccessful and ChirpFailed. Its
        /// _AmbientNoise, _Tubing and _Uneven variants have numbers of their own.
        /// </summary>
        OpenRemCalibration = ChirpCalibrationUnsuccessful,
        OpenRemCalibration_AmbientNoise = 40965,
        OpenRemCalibration_Tubing = 40966,
        OpenRemCalibration_Uneven = 40967,
        RecdDifferentProbe = 40968,
        // Names the IMC2 command handler (487) uses (the IMC2 error kinds, no counterpart)
        ErrorAccessDenied = 41000,
        ErrorClientRequiresSoftwareUpdate = 41001,
        ErrorDeviceConnectionNoPortIdentifierPossible = 41002,
        ErrorDeviceConnectionPortNotSelected = 41003,
        ErrorDeviceConnectionProtocolNotSupported = 41004,
        ErrorDeviceConnectionWrongPort = 41005,
        ErrorDeviceNotSelected = 41006,
        ErrorDuringTubeCalibration = 41007,
        ErrorImcProtocol = 41008,
        ErrorIntensityOfAmbientSoundLoud = 41009,
        ErrorMeasurementRequestError = 41010,
        ErrorMessageFromDevice = 41011,
        ErrorMessageFromDeviceAspects = 41012,
        ErrorMicrophonePairCalibrationExpired = 41013,
        ErrorMicrophonePairCalibrationRequired = 41014,
        ErrorMissingChirpCalibrationToRetrieveMeasurement = 41015,
        ErrorMissingCouplerMicCalibration = 41016,
        ErrorMissingGainCalibrationToRetrieveMeasurement = 41017,
        ErrorMissingOpenRemCalibration = 41018,
        ErrorMissingRefMicCalibration = 41019,
        ErrorNoDeviceError = 41020,
        ErrorNoRemapAvailable = 41021,
        ErrorNoResponseFromPlugin = 41022,
        ErrorNoResponseFromRemapStarter = 41023,
        ErrorOpenRemCalibrationLimitViolation = 41024,
        ErrorParameterNotFromImcType = 41025,
        ErrorPluginTargetNotLoaded = 41026,
        ErrorPluginTimeout = 41027,
        ErrorRealEarMeasurementNotAvailable = 41028,
        ErrorRemDeviceError = 41029,
        ErrorRemDeviceFirmwareDowngradeAttempt = 41030,
        ErrorRemDeviceFirmwareDowngradeRollback = 41031,
        ErrorRemSystemNotCalibrated = 41032,
        ErrorRequestToDeviceInProgress = 41033,
        ErrorRequestedCurveNotFromImcType = 41034,
        ErrorSoundDeviceNotConfigured = 41035,
        ErrorTooManyChirpsInCache = 41036,
        ErrorTooManyRequestsWhileDeviceBusy = 41037,
        /// <summary>
        /// The InvalidParameter run covers 41038 to 41054, with one code per parameter name.
        /// </summary>
        InvalidParameterContactType = 41038,
        InvalidParameterCouplerType = 41039,
        InvalidParameterDuration = 41040,
        InvalidParameterEarMicDistance = 41041,
        InvalidParameterEarPieceEarrow = 41042,
        InvalidParameterGender = 41043,
        InvalidParameterMeasurementRooms = 41044,
        InvalidParameterMeasurementType = 41045,
        InvalidParameterMicrophonePosition = 41046,
        InvalidParameterShowMode = 41047,
        InvalidParameterSignalFrequencyRange = 41048,
        InvalidParameterSignalLevel = 41049,
        InvalidParameterSignalOutput = 41050,
        InvalidParameterSignalType = 41051,
        InvalidParameterStimulusByEar = 41052,
        InvalidParameterTonotopicConstant = 41053,
        InvalidParameterVocalEffort = 41054,
        // Names the REM service interface (489) uses: aliases where this version has the
        // code of the same meaning; feedback, local play, ref-mic calibration start, licence,
        // operation and one-ear spectrum failures have none (new values)
        CalibrationExpired = ProbesNeedsCalibrationBothSides,
        CalibrationExpiredLeft = ProbeNeedsCalibrationLeftSide,
        CalibrationExpiredRight = ProbeNeedsCalibrationRightSide,
        ConnectionError = DeviceConnectionFailure,
        DragonflyNoSoundCardLicense = AuricalSoundCardIsNotLicensed,
        /// <summary>
        /// FailureProbeCalibrationRead and ReadCalibrationError are both 35, the value of
        /// ReadingProbeCalibrationFailed.
        /// </summary>
        FailureProbeCalibrationRead = ReadingProbeCalibrationFailed,
        ReadCalibrationError = ReadingProbeCalibrationFailed,
        FailureStopMeasurementUclReached = UclReachedMeasurementStopped,
        HitBoxAsDefaultSoundCard = HitboxAsDefaultSoundCard,
        RecdReadError = ReadingCouplerDataFromProbeFailed,
        /// <summary>
        /// RecordPlayException and RecordingNotWorking are both 13, the value of RecordingFailed.
        /// </summary>
        RecordPlayException = RecordingFailed,
        RecordingNotWorking = RecordingFailed,
        RepeatingRecordingNotExists = NoRecordingExists,
        SelectDeviceRequired = NoRemDeviceSelected,
        SpeakerDeviceRequired = SoundcardNotSelected,
        /// <summary>
        /// PowerOnRequired and SoundDeviceConnectError are both 31, the value of
        /// SoundCardPoweredOffOrDisconnected.
        /// </summary>
        PowerOnRequired = SoundCardPoweredOffOrDisconnected,
        SoundDeviceConnectError = SoundCardPoweredOffOrDisconnected,
        /// <summary>
        /// WarnHiNotConn and Rem_StopMissingProbe are both 51, the value of
        /// RealEarProbesAreMissing.
        /// </summary>
        WarnHiNotConn = RealEarProbesAreMissing,
        /// <summary>
        /// The new codes 42000 to 42005 belong to this group. The groups below continue the run at
        /// 42006, 42007 and 42008.
        /// </summary>
        FailureFeedbackDetected = 42000,
        LocalPlay = 42001,
        FailureRefMicCalibrationStart = 42002,
        NotLicensed = 42003,
        OperationError = 42004,
        SpectrumsMeasuredLeftEarButNotRightEar = 42005,
        // The REM process's (500) names: no room calibration, calibration overdue, the
        // plain message, the noise-reduction duration warning, invalid probes, an existing
        // recording; no REUR measured has no counterpart (new)
        CalibrationMissing = NoSpeakerCalibration,
        ConfiguationNoRoomCalibration = NoSpeakerCalibration,
        ConfigurationSpeakerCalibrationOverdue = SpeakerCalibrationOutdated,
        SpeakerCalalibrationOverdue = SpeakerCalibrationOutdated,
        ErrorMessage65208 = Na,
        InfoError = NoiseReductionSoundDurationTooShort,
        NoValidProbeFoundInTheSelectedEar = InvalidProbes,
        /// <summary>
        /// RemFreestyleRecordExistingFileAtStop is 65204, so it lies in the block above
        /// IgnorableWarningsSectionStart.
        /// </summary>
        RemFreestyleRecordExistingFileAtStop = SoundFileAlreadyExists,
        NoReurDataMeasured = 42006,
        // The fitting-details dialog's (493) codes: a dialog warning, a compression
        // threshold outside the rule's range (new)
        Gui = 42007,
        UnexpectedCompressionThreshold = 42008,
        /// <summary>
        /// CompressionThrOutOfRange and UnexpectedCompressionThreshold are one value, 42008.
        /// </summary>
        CompressionThrOutOfRange = UnexpectedCompressionThreshold
    }

    /// <summary>
    /// UnhandledException is 257, and the next five members count up to 262. Other is pinned at
    /// 263, which equals the next implicit value, so a member inserted before Other would share 263
    /// with it.
    /// </summary>
    public enum ReturnCode
    {
        UnhandledException = 257,
        ConfigurationNotValid,
        RecdSoundPresenterMixed,
        RecdEarPieceMismatch,
        CannotSuppressChirp,
        ProbeTubeCalibrationNotValid,

        Other = 263,
        // Names the IMC command handler (486) uses
        EarpieceTypeMissmatch = RecdEarPieceMismatch,
        InterfaceException = UnhandledException,
        SoundPresenterMissMatch = RecdSoundPresenterMixed,
        /// <summary>
        /// CalibrationNeeded is 40960 in ReturnCode. The same number in ErrorCode or
        /// ConfigurationStatus belongs to a different enum type and matches only after both are
        /// cast to int.
        /// </summary>
        CalibrationNeeded = 40960,
        /// <summary>
        /// OpenRemCalibrationNeeded resolves to 261 and ReurTestModalityNotSupported to 258.
        /// </summary>
        OpenRemCalibrationNeeded = CannotSuppressChirp,
        ReurTestModalityNotSupported = ConfigurationNotValid,
        // Names the IMC2 command handler (487) uses
        ErrInvalidParam = 40970
    }

    /// <summary>
    /// Ready is 0, so default(ConfigurationStatus) reads as Ready. The statuses count up to
    /// WirelessControllerNotAvailable at 14, and Other is 15.
    /// </summary>
    public enum ConfigurationStatus
    {
        Ready,
        SoundcardNotSelected,
        SoundcardNotPoweredOn,
        SpeakerNotCalibrated,
        SpeakerCalibrationOverdue,
        REMDeviceNotSelected,
        REMDeviceFirmwareUpgradeAvailable,
        REMDeviceRefMicCalibrationOverdue,
        REMDeviceNotConnected,
        TestChamberNotConnected,
        TestChamberAccessDenied,
        TestChamberFirmwareUpgradeAvailable,
        TestChamberRefMicCalibrationOverdue,
        TestChamberCouplerMicCalibrationOverdue,
        WirelessControllerNotAvailable,
        

        Other,
        // Names the IMC command handler (486) uses
        Ok = Ready,
        FreeFitNotConnected = REMDeviceNotConnected,
        MeasurementHitBoxNotConnected = TestChamberNotConnected,
        MeasurementSpeakerCalibrationExpired = SpeakerCalibrationOverdue,
        /// <summary>
        /// The CheckCoupler codes take 40960 to 40964 and the Measurement codes 40965 to 40969.
        /// 40968 is unused because MeasurementProbeRefMicVerificationNeeded aliases
        /// REMDeviceRefMicCalibrationOverdue, which is 7.
        /// </summary>
        CheckCouplerErrorDiff0 = 40960,
        CheckCouplerErrorDiff1 = 40961,
        CheckCouplerWarningDiff0 = 40962,
        CheckCouplerWarningDiff1 = 40963,
        CheckCouplerWarningDiff2 = 40964,
        MeasurementHitboxSoftwareNotCompatible = 40965,
        MeasurementMicCalibrationBackupMissing = 40966,
        MeasurementProbeCalibrationBackupResetted = 40967,
        MeasurementProbeRefMicVerificationNeeded = REMDeviceRefMicCalibrationOverdue,
        MeasurementSpeakerCalibrationVerificationWarning = 40969,
        MessageOnlyOTOairSupported = WirelessControllerNotAvailable,
        // Names the IMC2 command handler (487) uses
        OK = Ready,
        AccessDenied = TestChamberAccessDenied,
        FirmwareUpgradable = REMDeviceFirmwareUpgradeAvailable,
        HitBoxCouplerMicCalibrationExpired = TestChamberCouplerMicCalibrationOverdue,
        HitBoxRefMicCalibrationExpired = TestChamberRefMicCalibrationOverdue,
        NoDeviceSelected = REMDeviceNotSelected,
        NoOtoAirAvailable = WirelessControllerNotAvailable,
        RefMicCalibrationExpired = REMDeviceRefMicCalibrationOverdue,
        /// <summary>
        /// FailureWhileGainSetupProcess at 40980 is the only new value in this group, and every
        /// other member of the group is an alias.
        /// </summary>
        FailureWhileGainSetupProcess = 40980,
        FirmwareUpgradeRequired = TestChamberFirmwareUpgradeAvailable,
        /// <summary>
        /// NoFunction, HitBoxStateError and MeasurementHitBoxNotConnected are all 9, the value of
        /// TestChamberNotConnected.
        /// </summary>
        NoFunction = TestChamberNotConnected,
        NoWindowCalibration = SpeakerNotCalibrated,
        /// <summary>
        /// NotConfigured and SoundDeviceBusyError are both 1, and PortConnectionNeeded and
        /// SoundDevicePowerOffError are both 2.
        /// </summary>
        NotConfigured = SoundcardNotSelected,
        PortConnectionNeeded = SoundcardNotPoweredOn,
        // Names the REM service interface (489) uses: aliases where this version has the
        // status of the same meaning (a hit box not connected, no speaker device)
        Valid = Ready,
        FreeFitDeviceRequired = REMDeviceNotSelected,
        NoFreeFit = REMDeviceNotConnected,
        SoundDevicePowerOffError = SoundcardNotPoweredOn,
        HitBoxStateError = TestChamberNotConnected,
        SoundDeviceBusyError = SoundcardNotSelected
    }

    /// <summary>
    /// The core members are single bits 1, 2, 4 and 8, which combine with the | operator. There is
    /// no 0 member, so default(ShowMode) has no name and its ToString is "0".
    /// </summary>
    [Flags]
    public enum ShowMode
    {
        Hidden = 1,     
        Minimized = 2,
        Graph = 4,     
        ControlPanel = 8,
        // Names the IMC command handler (486) uses
        SHOW_MINIMIZED = Minimized,
        /// <summary>
        /// SHOW_NORMAL is 0xA000 and uses no core bit. DESKTOPONLYTOP is 0xA001 and contains the
        /// Hidden bit, and ShowNoActivate is 0xA002 and contains the Minimized bit, so
        /// HasFlag(Hidden) and HasFlag(Minimized) return true for them.
        /// </summary>
        SHOW_NORMAL = 40960,
        DESKTOPONLYTOP = 40961,
        // Names the IMC2 command handler (487) uses
        Hide = Hidden,
        ShowNoActivate = 40962,
        // The REM process's names of the on-top window shown as graph only (no control panel)
        PatOnly = Graph,
        PatPair = Graph
    }

    /// <summary>
    /// NA is 0 and the default. None aliases NA, and Both aliases Binaural, which is 3.
    /// </summary>
    public enum ActionSide
    {
        NA,
        Left,
        Right,
        Binaural,
        // Names the IMC command handler (486) uses
        Both = Binaural,
        None = NA
    }

    /// <summary>
    /// Upper is 0, so default(Percentile) is Upper. P95 and P70 map to Upper, and P05 and P1 map to
    /// Lower.
    /// </summary>
    public enum Percentile
    {
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms")]
        Upper,
        Lower,
        // Names the IMC command handler (486) uses
        P05 = Lower,
        P95 = Upper,
        // Names the IMC2 command handler (487) uses: its lower (1st) and upper (70th) percentile bands
        P1 = Lower,
        P70 = Upper
    }

    /// <summary>
    /// NA, Averaged and Unaveraged are 0 to 2. The handler's three kinds take 40960 to 40962.
    /// </summary>
    public enum CurveDataType
    {
        NA,
        Averaged,
        Unaveraged,
        // Names the IMC command handler (486) uses
        MeasuredData = 40960,
        MeasuredInModuleCoordinates = 40961,
        Offset = 40962
    }
    /// <summary>
    /// Only the value 1 has names, Button1Clicked and HardPress. The default value 0 has none.
    /// </summary>
    public enum ExternalEvent
    {
        Button1Clicked = 1,
        // The REM service interface's (489) names: the device button pressed
        HardPress = Button1Clicked,
    }
    /// <summary>
    /// IO is 0 and the default, and MeasuredData and IoCurve alias it. RawData is 40961, while
    /// 40960 is unused in this enum.
    /// </summary>
    public enum DataContent
    {
        IO,
        Single,
        // Names the IMC command handler (486) uses
        MeasuredData = IO,
        RawData = 40961,
        // Names the IMC2 command handler (487) uses
        IoCurve = IO
    }

    /// <summary>
    /// Unknown, which is 0, is the default, and NotValid aliases NotSpecified at 255. The core
    /// values fit in a byte, but NonOccluded and Occluded at 40960 and 40961 do not.
    /// </summary>
    public enum CouplerAdapter
    {
        Unknown = 0,
        HA1 = 1,
        HA2 = 2,
        NotSpecified = 255,
        // Names the IMC command handler (486) uses
        None = Unknown,
        NotValid = NotSpecified,
        NonOccluded = 40960,
        Occluded = 40961
    }

    /// <summary>
    /// Earpiece uses the same numbering as CouplerAdapter. Inside this namespace a bare Earpiece
    /// names this enum, not the target-rule Earpiece that TypeConverters returns.
    /// </summary>
    public enum Earpiece
    {
        Unknown = 0,
        Tip = 1,
        Mold = 2,
        NotSpecified = 255,
        // Names the IMC command handler (486) uses
        None = Unknown,
        NotValid = NotSpecified,
        PinnaCompensation = 40960,
        RegularEarpiece = 40961
    }

    /// <summary>
    /// Command numbers fall into groups: 1 and 2, 17 to 22, 33 to 40, 48 to 52, 255, then 256 to
    /// 286 and 289. 287 and 288 are unused.
    /// </summary>
    public enum TIGCmdNo
    {
        oc_SetProtocolNumber = 1,
        oc_ShowModule = 2,

        ic_GetCSignalLevel = 17,
        ic_GetSignalTypes = 18,
        ic_GetCSignalFreqRange = 19,
        ic_GetCCouplerCodes = 20,
        ic_GetCMeasurementTypes = 21,
        ic_GetCSignalName = 22,

        ic_SetSignalLevel = 33,
        ic_SetSignalType = 34,
        ic_SetFreqRange = 35,
        ic_SetCouplerCode = 36,
        ic_SetMeasurement = 37,
        ic_SetTargetCurve = 38,
        ic_ClrCurve = 39,
        ic_ShowSide = 40,

        ic_Calibration = 48,

        ic_StartMeas = 49,
        ic_StopMeas = 50,
        ic_StoreData = 51,

        ic_EnabledMultipleCurves = 52,

        ic_Reserved = 255,

        ic_OpenRem = 256,
        ic_IsReady = 257,

        ic_GetTubeCalibNormArea = 258,

        ic_GetImcExtensionVersion = 259,
        ic_SetExtendedIMCmode = 260,

        oc_ShowModuleEx = 261,

        ic_PrepareSystem = 262,

        ic_GetLastError = 263,
        ic_ValidateMeasurementParameters = 264,
        ic_StartFreeRunningMeasurement = 265,
        ic_SetCouplerAdapter = 266,
        ic_SetEarPiece = 267,
        ic_SetCurveResolution = 268,
        ic_SetStimulusOffset = 269,
        ic_GetEqualizationCurve = 270,
        ic_GetLastDetailedReturnCode = 271,
        ic_SetChirpCalibration = 272,
        ic_GetLiveMeasurement = 273,
        ic_TubeCalibrationEx = 274,
        ic_SetMaxLevelAtEardrum = 275,
        ic_GetMSWVersion = 276,

        ic_ApplyVocalEffort = 277,

        ic_SetStimulusDuration = 278,

        ic_SetRecdSoundPresenterId = 279,

        ic_GetSignalTypesEx = 280,
        ic_GetSignalProperties = 281,

        ic_GetCurveComment = 282,
        ic_SetCurveComment = 283,
        ic_PerformChirpCalibration = 284,
        ic_SetStimulusCorrection = 285,

        ic_GetUndisturbedFieldToHeadSurfaceDifference = 286,
        ic_SetActionDescription = 289,
        // Names the IMC command handler (486) uses: its commands by the numbers of the same commands here, then those with no number here
        tocs_ShowModule = oc_ShowModule,
        tocs_ShowModuleEx = oc_ShowModuleEx,
        tocs_GetSoundSignalLevel = ic_SetSignalLevel,
        tocs_GetSoundSignalFreqRange = ic_GetCSignalFreqRange,
        tocs_SelectCouplerCode = ic_SetCouplerCode,
        tocs_SelectSoundSignal = ic_SetSignalType,
        tocs_SetSoundSignalFreqRange = ic_SetFreqRange,
        tocs_SelectTIGCurveType = ic_SetMeasurement,
        tocs_SetTargetCurve = ic_SetTargetCurve,
        tocs_DeleteMeasurementResults = ic_ClrCurve,
        tocs_StartRealEarMeasurement = ic_StartMeas,
        tocs_StopMeasurement = ic_StopMeas,
        tocs_StoreMeasurementResult = ic_StoreData,
        tocs_EnableOpenRem = ic_OpenRem,
        tocs_IsDeviceReady = ic_IsReady,
        tocs_GetTolerance = ic_GetTubeCalibNormArea,
        tocs_SetExtendedMode = ic_SetExtendedIMCmode,
        tocs_PrepareSystem = ic_PrepareSystem,
        tocs_GetErrorMessage = ic_GetLastError,
        tocs_ValidateMeasurementParameters = ic_ValidateMeasurementParameters,
        tocs_StartFreeRunningMeasurement = ic_StartFreeRunningMeasurement,
        tocs_SetCouplerAdapterType = ic_SetCouplerAdapter,
        tocs_SetEarplaceType = ic_SetEarPiece,
        tocs_SetCurveResolution = ic_SetCurveResolution,
        tocs_GetEqualizerData = ic_GetEqualizationCurve,
        tocs_GetLastReturnCode = ic_GetLastDetailedReturnCode,
        tocs_SetSuppressChirp = ic_SetChirpCalibration,
        tocs_GetLiveData = ic_GetLiveMeasurement,
        tocs_PrepareProbeTubeCalibration = ic_TubeCalibrationEx,
        tocs_GetIntvdeviceVersion = ic_GetMSWVersion,
        tocs_SetDurationTime = ic_SetStimulusDuration,
        tocs_SetSoundPresenterId = ic_SetRecdSoundPresenterId,
        tocs_GetSoundSignalProperties = ic_GetSignalProperties,
        tocs_GetComment = ic_GetCurveComment,
        tocs_SetComment = ic_SetCurveComment,
        tocs_CalibrateOpenRem = ic_PerformChirpCalibration,
        tocs_SetStimulusCorrection = ic_SetStimulusCorrection,
        tocs_UpdateMeasurementDescription = ic_SetActionDescription,
        tocs_GetSoundSignalBitPattern = ic_GetSignalTypes,
        tocs_GetSoundSignalBitPatternForTestType = ic_GetSignalTypesEx,
        tocs_GetIntvdeviceAvailableTestTypesMask = ic_GetCMeasurementTypes,
        tocs_HasVocalEffortSupported = ic_ApplyVocalEffort,
        tocs_GetOffsetValue = ic_SetStimulusOffset,
        tocs_GetMaxLevelAtTheEardrum = ic_SetMaxLevelAtEardrum,
        tocs_GetMaxLevel = ic_GetCSignalLevel,
        tocs_IsTestSignalSupported = ic_GetCSignalName,
        tocs_Restart2MLTrefMC = ic_Calibration,
        tocs_SelectView = ic_ShowSide,
        /// <summary>
        /// 24578, 24580, 24581, 24583 and 24585 are commands with no counterpart above. 24579,
        /// 24582 and 24584 are not used.
        /// </summary>
        tocs_GetStimulusCorrection = 24578,
        tocs_GetMaxModuleDistance = 24580,
        tocs_GetPortsConfiguration = 24581,
        tocs_NewFFTData = 24583,
        tocs_Restart2RealEar = 24585
    }

    /// <summary>
    /// No member is 0, so default(noahTHIType) has no name. The codes run from 1 to 10, with 255
    /// reserved.
    /// </summary>
    public enum noahTHIType
    {
        hit_ITE = 1,
        hit_BTE = 2,
        hit_ITC = 3,
        hit_MITC = 4,
        hit_Body = 5,
        hit_User1 = 6,
        hit_User2 = 7,
        hit_User3 = 8,
        hit_User4 = 9,
        hit_User5 = 10,
        hit_Reserved = 255,
    }

    /// <summary>
    /// Visible is 0 and therefore the default. Hidden aliases HiddenWithAutoStart at 2, so a hidden
    /// start always carries auto start.
    /// </summary>
    public enum TubeCalibrationStartOption
    {
        Visible = 0,
        VisibleWithAutoStart = 1,
        HiddenWithAutoStart = 2,
        // Names the IMC command handler (486) uses (its hidden start is the one hidden option)
        Hidden = HiddenWithAutoStart
    }
}
