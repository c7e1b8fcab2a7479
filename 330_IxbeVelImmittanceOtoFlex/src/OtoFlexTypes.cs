/*
 * Declares the enumerations that the OtoFlex code uses for Bluetooth scanning, packet and command
 * codes, device object and event ids, error codes, units and test types. Most members carry
 * explicit numbers, and the unnumbered ones count up by one from the member before, so inserting
 * or reordering members can change values that callers depend on. The device provider passes
 * MatchType.NamePatternAll and ScanAction.Add to its Bluetooth scan, together with the name
 * pattern "OTOflex ".
 */
namespace IxbeVel.Immittance.OtoFlex
{
    using System;
    using System.Collections.Generic;
    
    public enum MatchType
    {
        NamePatternAll,
        NamePatternFirst,
        NameExact,
    }

    /// <summary>
    /// The values are sparse (7, 8, 9 and 12), so a new member needs an explicit number rather than
    /// relying on position.
    /// </summary>
    public enum OtoFlexComCommands
    {
        GetLocalName = 7,
        SetLocalName = 8,
        GetLocalBdAdr = 9,
        AddRemoteBdAdr = 12,
    }       

    public enum OtoFlexDataType
    {
        Int24 = 1,
        UInt24 = 2,
        Filename = 3,
        Int48 = 4,
        UInt48 = 5,
        ZeroTerminatedString21 = 6,
    }

    public enum OtoFlexEventIds
    {
        MeasSample = 1,
        OnlineVolume = 2,
        MeasResult = 3,
        MeasStart = 4,
        ReflexOverride = 5,
        TympOverride = 6,
        MeasCfgChange = 7,
        CfgChanged = 8,
        Messagebox = 9,
        MessageboxReply = 10,
        ActionNew = 11,
        ActionDelete = 12,
        ActionSwap = 13,
        ActionMeasDelete = 14,
        PrintRequest = 15,
        MeasReload = 16,
    }

    /// <summary>
    /// Each value is a separate bit, so attributes combine with bitwise OR; for example Read |
    /// Hidden is 5. The enum has no Flags attribute, so ToString on such a combination prints the
    /// number, not the names.
    /// </summary>
    internal enum OtoFlexFileAttr
    {
        None = 0,
        Read = 1,
        Write = 2,
        Hidden = 4,
        Directory = 8,
        SavedUploaded = 16,       
        PrintedResult = 32,     
        SwapEarManual = 64,
        NotUsed7 = 128,
    }

    public enum OtoFlexFsmCommands
    {
        GetAListOfFiles = 3,
        GetFileData = 9,
        PutFileData = 10,
        GetNextFileData = 11,
        PutNextFileData = 12,
        SetAttribute = 17,
    }

    /// <summary>
    /// Only Getsysinfo and ResetDevice are numbered. The members in between count up from 1, which
    /// ends ClearLicenseFlag at 9, so 10 and 11 have no name here.
    /// </summary>
    public enum OtoFlexKrnCommands
    {
        Getsysinfo = 1,
        GetErrors,
        DeleteErrorLog,
        UpdateKernel,
        GetCurrentTime,
        PutCurrentTime,
        PutLicenseFlag,
        GetLicenseFlag,
        ClearLicenseFlag,     
        ResetDevice = 12,
    }

    public enum OtoFlexMessageboxButtonId
    {
        Ok = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore= 5,
        Yes = 6,
        No = 7,
    }

    /// <summary>
    /// The codes have gaps at 24 to 27, 38 to 55 and 63 to 64. LastKnown is an alias of
    /// UnknownErrorCode (66), so a range check such as value &lt;= LastKnown accepts those gap
    /// numbers too.
    /// </summary>
    public enum OtoFlexNackError
    {
        ErrTaskCreate = 1,
        ErrSemaCreate = 2,
        ErrSemaInvalid = 3,
        ErrQueueCreate = 4,
        ErrQueueInvalid = 5,
        ErrSysOutOfMemory = 6,
        ErrSciDataOverrun = 7,
        ErrSciDoubleBufOverrun = 8,
        ErrSciInvalidHciPackag = 9,
        ErrCommandInvalid = 10,
        ErrBtModule = 11,
        ErrFsmModule = 12,
        ErrRtxc = 13,
        ErrSharedMemNotExist = 14,
        ErrMutexCreate = 15,
        ErrInvalidFree = 16,
        ErrEmptyBlock = 17,
        ErrNoProbe  = 18,
        ErrTimeout = 19,

        Reset = 20,
        IllegalInstr = 21,
        Stack = 22,

        RecvSetting = 23,

        ProbeGain = 28,
        ReflexGain = 29,
        InputCalGain = 30,
        HighPressure = 31,

        GetComponentId = 32,

        IniFileRead = 33,
        IniFileWrite = 34,

        ActionNotExist = 35,
        ActionNoFreeSlots = 36,
        ActionNoSpaceLeft = 37,

        ActionMeasNotExist = 56,
        ActionDate = 57,
        ActionHasBeenSaved = 58,
        ActionHasBeenPrinted = 59,

        BusyMeasuring = 60,
        MissingTransducer = 61,
        AreYouSure = 62,
        DiscardAllTestSets = 65,

        UnknownErrorCode = 66,

        LastKnown = UnknownErrorCode,
    }
    
    /// <summary>
    /// Ids 1 to 19 are numbered explicitly, with no member for 4 or 5. The unnumbered members after
    /// DeleteMeas continue from there.
    /// </summary>
    public enum OtoFlexObjectId
    {
        RunningState = 1,
        Ear = 2,
        TestType = 3,
        PowerSource = 6,
        Battery = 7,
        PowerOff = 8,
        MeasIndex = 9,
        Event = 10,
        Action = 11,
        Leak = 12,
        PumpDirection = 13,
        Location = 14,
        PcName = 15,
        StartPres = 16,
        CalibrationTest = 17,
        SequenceType = 18,
        DeleteMeas = 19,
        // Members of the version the callers use.
        BarometricPressure,
        /// <summary>
        /// BarometricPressure takes 20 after DeleteMeas = 19, which makes this member 21. The run
        /// ends with QualityIO = 31.
        /// </summary>
        StepVersion,
        HardwareVersion,
        PlatformId,
        SerialNumber,
        Opmode,
        Baudrate,
        ButtonEvent,
        SubPressure,
        MeasPressure,
        CalSource,
        QualityIO,
    }

    /// <summary>
    /// Numbering starts at 1 and continues without gaps, so ActionMeasUploaded is 22 and MessageBox
    /// is 21.
    /// </summary>
    public enum OtoFlexPtmCommands
    {
        Dummy1 = 1,
        Dummy2,
        GetMeasSettings,
        PutMeasSettings,
        ReflexOverride,
        TympOverride,
        Login,
        Logout,
        ActionNew,
        ActionDelete,
        ActionGetList,
        ActionDetails,
        ActionPutClient,
        ActionGetClient,
        ActionPutUser,
        ActionGetUser,
        ActionPrinted,
        ActionSaved,
        ActionDeleteMeas,
        SwapEarData,
        MessageBox,
        ActionMeasUploaded,
    }

    /// <summary>
    /// Stopped is 0, so it is the default value of a field of this type.
    /// </summary>
    public enum OtoFlexPumpDirection
    {
        Stopped,
        Positive,
        Negative,
    }

    /// <summary>
    /// No member is 0, so default(OtoFlexState) has no name.
    /// </summary>
    public enum OtoFlexState
    {
        Start = 1,
        Stop,
        Skip,
        Pause,
        Idle,
        Running,
    }

    /// <summary>
    /// Codes are sparse; CurrentSequence 899 sits just below the sequence types starting at 900.
    /// </summary>
    /// <summary>
    /// Values of the RunningState object, as the device reports them: 0 abort, 1 run, 2 complete.
    /// </summary>
    public enum OtoFlexRunningState
    {
        Abort = 0,
        Run = 1,
        Complete = 2,
    }

    /// <summary>
    /// Reflex signal type codes of the settings packet and the reflex records; the tone codes are
    /// the ones SetDeviceSettingsCommand sends.
    /// </summary>
    public enum TSignalType
    {
        None = 0,
        PureTone500Hz = 1,
        PureTone1000Hz = 2,
        PureTone2000Hz = 4,
        PureTone4000Hz = 16,
    }

    public enum OtoFlexTestType
    {
        NotDefined = 0,
        ReflexScreening = 1,
        ReflexAutoThresholdSearch = 2,
        ReflexSequence = 3,
        ReflexMultiplexed = 4,
        ReflexReflex = 5,
        ReflexAutoDecay = 6,
        ReflexLatency = 7,
        ReflexSemiAutoThreshold = 26,
        ReflexManualDecay = 27,
        ReflexManualThreshold = 28,
        ReflexMonitoring = 29,
        TympAuto = 32,
        TympManual = 33,
        EtfP = 40,
        CurrentSequence = 899,
        SequenceTympScreening = 900,
        SequenceTympThreshold = 901,
        SequenceTympThresholdDecay = 902,
        /// <summary>
        /// The four calibration types occupy 8000 to 8003, well apart from the test and sequence
        /// codes.
        /// </summary>
        Calibration1 = 8000,
        Calibration2 = 8001,
        Calibration3 = 8002,
        Calibration4 = 8003,
    }

    public enum OtoFlexUnit
    {
        CubicCentiMetre100 = 1,
        MilliLitre100 = 2,
        MilliMho = 3,
        Degree3600 = 4,
        DekaPascal = 5,
        MicroLitre = 6,
        MicroMho = 7,
    }

    /// <summary>
    /// CommandAck, CommandBusy and UnknownData share the values of Ack, Nack and Data. A switch
    /// cannot list both names of a pair as separate cases, and ToString on such a value may return
    /// either name.
    /// </summary>
    public enum PacketType
    {
        Invalid = 0,
        Ack = 1,
        Nack = 2,
        Data = 3,
        Cmd = 4,
        GetOId = 5,
        SetOId = 6,
        Event = 7,
        DebugData = 255,
        // Members of the version the callers use.
        CommandAck = Ack,
        CommandBusy = Nack,
        UnknownData = Data,
    }

    /// <summary>
    /// Only ListCache is numbered (0), so Add, the action the provider scans with, is 2 and
    /// RepairAddr is 8.
    /// </summary>
    public enum ScanAction
    {
        ListCache = 0,
        ListNewInquire,
        Add,
        Remove,
        AddRepair,

        ForLocalDevice,
        RemoveAddr,
        AuthenticateAddr,
        RepairAddr
    }
}
