namespace NorsaVel.NoahDataTypeCodes
{
    /// <summary>
    /// Every base value must stay below 1024 so it fits under the mask in DataTypeHelper; any
    /// higher value would overlap the instance bits. The highest base value here is 550. The codes
    /// are grouped by range: 1 to 137 for measurement and fitting data, 256 to 262 for journal,
    /// order, questionnaire, attachment and ear scan records, 300 to 302 for eTONA messages, and
    /// 513 to 515 for kernel and option data. The eTONA and kernel entries are defined as offsets
    /// from the first entry of their group, so renumbering that first entry moves the whole group.
    /// Illegal is 0, which is also the default value of the enum. Most left/right pairs put left on
    /// the odd number and right on the next even number, but OtherFitting_L is 136 and
    /// OtherFitting_R is 137. Code that works out the side from a value's parity will therefore not
    /// hold for every pair.
    /// </summary>
    public enum DataType : short
    {
        /// <summary>
        /// illegal 
        /// </summary>
        Illegal = 0,

        #region Jalvetro.Data classes
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Audiogram class
        /// </summary>
        Audiogram = 1,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.REMResult class - left
        /// </summary>
        REM_L = 3,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.REMResult class - right
        /// </summary>
        REM_R = 4,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.HITResult class - left
        /// </summary>
        HIT_L = 5,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.HITResult class - right
        /// </summary>
        HIT_R = 6,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.ERAResult class - left
        /// </summary>
        ERA_L = 7,

        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.ERAResult class - right
        /// </summary>
        ERA_R = 8,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.SOAEResult class
        /// </summary>
        SOAE_L = 9,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.SOAEResult class
        /// </summary>
        SOAE_R = 10,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.TEOAEResult class
        /// </summary>
        TEOAE_L = 11,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.TEOAEResult class
        /// </summary>
        TEOAE_R = 12,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.DPResult class - left
        /// </summary>
        DPGram_L = 13,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.DPResult class - right
        /// </summary>
        DPGram_R = 14,

        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.ImpedanceResult class - left
        /// </summary>
        Impedance_L = 15,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.ImpedanceResult class - right
        /// </summary>
        Impedance_R = 16,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.LoudnessScalingResult class - left
        /// </summary>
        LoudnessScaling_L = 17,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.LoudnessScalingResult class - right
        /// </summary>
        LoudnessScaling_R = 18,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.MCRResult class - left
        /// </summary>
        MCR_L = 19,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.MCRResult class - right
        /// </summary>
        MCR_R = 20,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.NYSResult class - left
        /// </summary>
        NYS_L = 21,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.NYSResult class - right
        /// </summary>
        NYS_R = 22,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.VideoOtoscopyResult class - left
        /// </summary>
        VideoOtoscopy_L = 23,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.VideoOtoscopyResult class - right
        /// </summary>
        VideoOtoscopy_R = 24, 
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.DPIOAEResult class - left
        /// </summary>
        DPIOOAE_L = 25,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.DPIOAEResult class - right
        /// </summary>
        DPIOOAE_R = 26,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.ProbeFitOAEResult class - left
        /// </summary>
        ProbeFitOAE_L = 27,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.ProbeFitOAEResult class - right
        /// </summary>
        ProbeFitOAE_R = 28,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.OAE Screening Result class - left
        /// </summary>
        OAEScreening_L = 29,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.OAE Screening Result class - right
        /// </summary>
        OAEScreening_R = 30,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Measurements.UnknownMeasurementResult class - left
        /// </summary>
        OtherMeasurement_L = 125,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Measurements.UnknownMeasurementResult class - right
        /// </summary>
        OtherMeasurement_R = 126,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.FittingSelection.HISelectionResult class - left
        /// </summary>
        HISelection_L = 129,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.FittingSelection.HISelectionResult class - right
        /// </summary>
        HISelection_R = 130,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Fitting.HIFittingData class - left
        /// </summary>
        HIFitting_L = 131,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Fitting.HIFittingData class - right
        /// </summary>
        HIFitting_R = 132,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.FittingSelection.RCSelectionResult class
        /// </summary>
        RCSelection = 133,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Fitting.HIInfoData class
        /// </summary>
        HIInfo = 135,
        /// <summary>
        ///  Corresponds to the Jalvetro IL.Data.Fitting.HIFittingData class - left
        /// </summary>
        OtherFitting_L = 136,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Fitting.HIFittingData class - right
        /// </summary>
        OtherFitting_R = 137,

        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Journaling.JournalEntry class
        /// </summary>
        JournalEntry = 256,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Journaling.OtherInfo class
        /// </summary>
        OtherInfo = 257,
       /// <summary>
        /// Corresponds to the Jalvetro IL.Data.OrderForm class
        /// </summary>
        OrderForm = 258,
        /// <summary>
        /// Corresponds to the Jalvetro IL.Data.Clinic.QuestionnaireData class
        /// </summary>
        QuestionnaireInfo = 259,
        /// <summary>
        /// Corresponds to the Jalvetro IL..Data.ExternalMaterial class
        /// </summary>
        FileAttachment = 260,
        /// <summary>
        /// Corresponds to the  IL..EarScan.EarScanResult class - left
        /// </summary>
        EarScan_L = 261,
        /// <summary>
        /// Corresponds to the  IL..EarScan.EarScanResult class - right
        /// </summary>
        EarScan_R = 262,
        /// <summary>
        /// Corresponds to the Jalvetro Libraries.eTONA.Datamodel.ProductOrderXml class
        /// </summary>
        eTONAProductOrder = 300,
        /// <summary>
        /// Corresponds to the NorsaVel.eTONA.Datamodel.StatusUpdateXml class
        /// </summary>
        eTONAStatusUpdate = eTONAProductOrder+1,
        /// <summary>
        /// Corresponds to the NorsaVel.eTONA.Datamodel.ProductOrderXml class with attribute
        /// orderType = TRANSACTION
        /// </summary>
        eTONATransactionProductOrder = eTONAProductOrder+2,

        /// <summary>
        /// Corresponds to the Jalvetro.Kernel.ActorResults class
        /// </summary>
        JalvetroActors = 513,
        /// <summary>
        /// Corresponds to the Jalvetro.Options.KernelOptions class
        /// </summary>
        JalvetroKernelOptions = JalvetroActors+1,
        /// <summary>
        /// Corresponds to the Jalvetro.Options.PrintRuntimeOptions class
        /// </summary>
        JalvetroPrintRuntimeOptions = JalvetroActors+2,
        #endregion

        #region Names the kernel gives these codes
        Ami = Audiogram,
        Audiometry = Audiogram,
        RemLeft = REM_L,
        RemRight = REM_R,
        Rem_Left = REM_L,
        PMM_Left = REM_L,
        PMM_Right = REM_R,
        HIT_Left = HIT_L,
        HIT_Right = HIT_R,
        Hit = HIT_L, // names the HIT logic (442) uses
        NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR = HIT_L,
        NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR = HIT_R,
        TransientSOAELeft = SOAE_L,
        TransientSOAERight = SOAE_R,
        TransientOAELeft = TEOAE_L,
        TransientOAERight = TEOAE_R,
        DPGramLeft = DPGram_L,
        DPGramRight = DPGram_R,
        DPIOLeft = DPIOOAE_L,
        DPIORight = DPIOOAE_R,
        DPOAE_L = DPGram_L, // names the OAE plug-in (461 OaeDataTypeHelper) uses
        DPOAE_R = DPGram_R,
        DPOAE_IO_L = DPIOOAE_L,
        DPOAE_IO_R = DPIOOAE_R,
        EXT_PROBE_IP_L = ProbeFitOAE_L,
        EXT_PROBE_IP_R = ProbeFitOAE_R,
        ImmittanceLeft = Impedance_L,
        ImmittanceRight = Impedance_R,
        CO_LoudnessScaling = LoudnessScaling_L,
        CR_LoudnessScaling = LoudnessScaling_R,
        LoudnessScalingLeft = LoudnessScaling_L,
        LoudnessScalingRight = LoudnessScaling_R,
        CO_VideoOtoscopy = VideoOtoscopy_L,
        CR_VideoOtoscopy = VideoOtoscopy_R,
        OtherMeasurementLeft = OtherMeasurement_L,
        OtherMeasurementRight = OtherMeasurement_R,
        RealEarUnAidedResponseLeft = REM_L, // the name the REM storage (479) gives its left ear's placeholder action
        #endregion

        #region Kernel data types with no code above: a group of their own below the instance bits
        Immittance = 520,
        Tympanometry = Immittance+1,
        AcousticReflexThreshold = Immittance+2,
        SpeechMappingLeft = OtherMeasurement_L, // the speech maps are Noah other measurements (VSM module 9651, PMM reads them there)
        SpeechMappingRight = OtherMeasurement_R,
        HearingScreener = Immittance+5,
        PromptActionData = Immittance+6,
        Result = Immittance+7,
        Session = Immittance+8,
        #endregion

        #region The data types the kernel's module entry points (KernelMain*) are launched for, and its print containers
        AUD = Audiogram,
        HIT = HIT_L,
        REM = REM_L,
        Report = JalvetroActors,
        ReportConfig = JalvetroKernelOptions,
        Unspecified = JalvetroPrintRuntimeOptions,
        IM3 = Immittance+9,
        IM4, DPOAE, SFOAE, DPT_DPOAE, DPT_SFOAE, DPM_SFOAE, DPM_DPOAE, PEG_DPOAE, PEG_SFOAE, PEG_DPT_DPOAE, PEG_DPT_SFOAE,
        OPWIN, CAMREAD, CAMMEASURE, VSM, VSM_FOLDER, REM_WM,
        #endregion

        #region Loudness scaling action status (408): the loudness-scaling actions of each ear
        LoudnessScalingActionStatusLeft = LoudnessScaling_L, LoudnessScalingActionStatusRight = LoudnessScaling_R,
        // names 224 Session.ExternalReportingDataProvider consumes: the session record, and its comment (the session's
        // note, the journal's entry)
        SessionId_Session = Session,
        DataCollectorId_SessionComment = JournalEntry,
        #endregion
        // Names 423 uses (other version)
        // (423 writes and reads its audiogram actions under these names; codes stay below the instance bits)
        AudioGram = Audiogram, AudiometricData = Audiogram, BekesyAndToneCurves = Audiogram, FreeFieldAudiogram = Audiogram, NoahAction = REM_WM+4,
        // names the vsm state store (509) uses (area vsm)
        None = Illegal,
        // names the vsm data handler (180) uses: its audiogram (format 200) and the speech mapping of each ear
        ExcincInputAndOutput = Audiogram, FftUncalibrated = SpeechMappingLeft, FftCalibrated = SpeechMappingRight,
        // Names 410 uses (other version)
        App200_ToneTest = Audiogram,
        // names the video otoscopy data handler (436) uses: its left and right data, and the other-measurement
        // type the old camera software saved its sessions under (OldOTOcamData, othermeasurement_0_0_9609)
        VideoOTOSkopie_Links = VideoOtoscopy_L, VideoOTOSkopie_Rechts = VideoOtoscopy_R, UniversalFileExtension = OtherMeasurement_L,
        // names the Immittance2 plug-in (459) uses for its left and right ear immittance actions (imm458)
        DataTypeImmOtoflexLeft = ImmittanceLeft, DataTypeImmOtoflexRight = ImmittanceRight, ImpedanceSessionRightEar = ImmittanceRight,
        // Names the OAE external reporting data provider (344) consumes: DP-gram and DP I/O of the left (In) and right (Out) ear, TE/SE OAE results, and the probe fit (meatal) paired with each
        DpGramLevelIn = DPGram_L, DpGramLevelOut = DPGram_R, DpIoLevelIn = DPIOOAE_L,
        DpIoLevelOut = DPIOOAE_R, ResultTeoaeLeft = TEOAE_L, ResultTeoaeRight = TEOAE_R,
        ResultSeoaeLeft = SOAE_L, ResultSeoaeRight = SOAE_R, ResultMeatalLeft = ProbeFitOAE_L,
        ResultMeatalRight = ProbeFitOAE_R,
        // Names the vsm print objects (538) use: the audiogram and the speech mapping of each ear
        MeasurementResult = Audiogram, MeasurementData1ForDisplay = SpeechMappingLeft, MeasurementData2ForDisplay = SpeechMappingRight,
        FftSpeechMappingRecordingLeft = SpeechMappingLeft, FftSpeechMappingRecordingRight = SpeechMappingRight,
        // Names the vsm report data provider (373) uses: the speech mapping of the left and the
        // right ear, and the audiogram it refers to
        CdthrMeas = SpeechMappingLeft, CdsMeas = SpeechMappingRight, ActhOldMeasDataHl = Audiogram,
        // The immittance of each ear as the old immittance facade (266) names it
        NooImpedanceLeft = Impedance_L, NooImpedanceRight = Impedance_R,
        // The vsm service's (523) reference audiogram
        AudiogramData = Audiogram,
        // The speech maps of the left and the right ear (vsm process 526)
        SpeechMap_L = SpeechMappingLeft, SpeechMap_R = SpeechMappingRight,
        // The new (normal) audiogram the vsm simulators (526) create for the reference
        AudiogramNormal = Audiogram,
        // The old immittance logic (452): its impedance actions and the related audiogram (format 200)
        ImpedanceLeft = Impedance_L, ImpedanceRight = Impedance_R, AudiogramAction200 = Audiogram,
        // The REM print objects' (498) names: the REM measurement of each ear, the audiogram
        RemTargetLeft = REM_L,
        RemTargetRight = REM_R,
        RemActionMeasLeft = REM_L,
        RemActionMeasRight = REM_R,
        MeasurementLeft = REM_L,
        MeasurementRight = REM_R,
        MeasuredAudiogram = Audiogram,
        // Names the REM service interface (489) uses: the REM action of each ear, its FFT
        // records per ear, the audiogram and the loudness-scaling results it reads; the analysis,
        // module and SWC-communication types have no counterpart (new codes after NoahAction)
        Rem1 = REM_L,
        Rem2 = REM_R,
        REMLeft = REM_L,
        REMRight = REM_R,
        DataType_RemLeft_AllMeasureRecords = REM_L,
        DataType_RemRight_AllMeasureRecords = REM_R,
        FFT180 = REM_L,
        FFT270 = REM_R,
        Audiogram_O = Audiogram,
        DataType_AudiogramRecords = Audiogram,
        LoudnessScalingResult = LoudnessScaling_L,
        LoudnessScalingTestResult = LoudnessScaling_R,
        Analysys = NoahAction + 1,
        Modul = NoahAction + 2,
        LeftSwccomm = NoahAction + 3,
        RightSwccomm = NoahAction + 4,
        // Names the audiometry external reporting (287) uses (other version): the audiogram and the two loudness scaling records
        Aud = Audiogram, ActionDataItemAudiogram = Audiogram, Avt1AbribLId = LoudnessScaling_L, Avt1AbribRId = LoudnessScaling_R,
        // The PMM external reporting data's (351) names: the REM action of each ear
        TabletopRecordingLeft = REM_L,
        TabletopRecordingRight = REM_R,
    }
}
