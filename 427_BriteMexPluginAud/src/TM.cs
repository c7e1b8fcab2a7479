namespace BriteMex.Plugin.Aud
{
    /// <summary>Test modules</summary>
    public enum TM
    {
        /// <summary>Not an audiometry test module</summary>
        NotAud,
        /// <summary>Tone</summary>
        Tone,
        /// <summary>Speech</summary>
        Speech,
        /// <summary>ABLB</summary>
        ABLB,
        /// <summary>SISI</summary>
        SISI,
        /// <summary>MLD</summary>
        MLD,
        /// <summary>DLI</summary>
        DLI,
        /// <summary>QuickSIN</summary>
        QuickSIN,
        /// <summary>LipRead</summary>
        LipRead,
        /// <summary>Bekesy</summary>
        Bekesy,
        /// <summary>Pediatric</summary>
        Pediatric,
        /// <summary>Tinnitus</summary>
        Tinnitus,
        /// <summary>Loudness Scaling</summary>
        LoudnessScaling,
        /// <summary>ANL</summary>
        ANL,
        ExternalSoundSource,
        /// <summary>Generic</summary>
        Generic = int.MaxValue,
        // names the configuration uses
        AbsoluteLoudnessBalance = ABLB, DigitalIntensityDiscrimination = DLI,
        // names of the version 424 uses (WRS, its word recognition test, is the speech test)
        AudioScan = 12288, AudioStep = 12289, BEAR = 12290, BSA = 12291, DichoticDigits = 12292, FreeField = 12293, HRT = 12294, Invalid = 12295, LongText = 12296, MinimumMasking = 12297, NotInTM = 12298, NotInUse = 12299, Other = 12300, PTB = 12301, STG = 12302, SpeechMapping = 12303, TAT = 12304, Threshold = 12307, TinnitusTest = 12308, UCL = 12309, Unspecified = 12310, WRS = Speech,
        // names 423 uses (other version); the pure-tone test (PTA, HughsonWestlake, PureToneTest) is the tone test, the VRA test (VRA2D2) the pediatric one,
        // BekesyTest and MLDTest the Bekesy and MLD tests; Config2Device's other names for this version's tests (the
        // settings each reads): AC and AC_A0 (air conduction) and TT tone, WRS and LRT speech, ABL ABLB, BEK and Bek Bekesy, PAED and Ped pediatric,
        // TIN tinnitus, LOUD loudness scaling, QUIK QuickSIN, RWSL and LRT_Lip_Tracking lip reading
        ABL = ABLB, ABLTest = 12313, AC = Tone, AC_A0 = Tone, AllTests = 12316, Audiometer = 12317, AudiometricUR = 12318, Aurical = 12319, BC = 12320, BEK = Bekesy, BIR = 12322, BKB_SIN = 12323, BST = 12324, Bek = Bekesy, BekesySpeech = 12326, BekesyTest = Bekesy, BekesyTone = 12328, BekesyTracking = 12329, Bone = 12330, Calibration = 12331, CalibrationWarbleTone = 12332, CustomMeasurement = 12333, DFLTest = 12334, DL = 12335, DPOAE = 12336, Dli = DLI, EarReferenceAccepted = 12338, FreeFieldAudiogram = 12339, FreeFieldDualSpeech = 12340, FreeFieldSpeech = 12341, FreeSpeech = 12342, HFA_PTA = 12343, HINT_HSM = 12344, HighFreqTest = 12345, HughsonWestlake = Tone, HughsonWestlakeTest = 12347, ImmittanceMeasurement = 12348, Ispeech = 12349, LAST = 12350, LDL = 12351, LOUD = LoudnessScaling, LRT = Speech, LRT_Lip_Tracking = LipRead, MCL = 12355, MLB = 12356, MLDTest = MLD, MPANL = 12358, MPLL = 12359, Manual = 12360, ManualSelOutput = 12361, Measure299 = 12362, MultitoneMLD = 12363, NONE = 12364, NarrowBandNoise = 12365, Native_Extension_TM_Code = 12366, None = 12367, Nothing = 12368, OAETest = 12369, OBE = 12370, Others = 12371, PAED = Pediatric, PTA = Tone, Ped = Pediatric, PresentationLevelTest = 12375, PureToneTest = Tone, QUIK = QuickSIN, QuickSin = QuickSIN, RBLD = 12379, RWSL = LipRead, Remote = 12381, SDT = 12382, SOAE = 12383, SPEECH_LOUDNESS_SCALING = 12384, SetHearingTesterLevel = 12385, SiTone = 12386, Sisi = SISI, SmallCalibration = 12388, SpeechLevelAccepted = 12389, SpeechTone = 12390, TDTest = 12391, TIN = Tinnitus, TMOff = 12393, TT = Tone, Tinnitus2 = 12395, ULDTest = 12396, UNDEFINED = 12397, UNKNOWN = 12398, Undefined = 12399, Unknown = 12400, UserDefinedLevelTest = 12401, VRA2D2 = Pediatric, when_not_in_tm = 12403,
        // names 410 uses (its Oldenburg test is the Generic one, as EnumUtil treats it)
        Oldenburg = Generic, Psycho = 28673, INTROCKER = 28674, NPure1Krampen = 28675,
        // names 432 uses (other version); the tone, speech, SISI, ABLB, ANL and pediatric screens under their other names
        Ablb = ABLB, Anl = ANL, SISI_Measurement = SISI, SpeechAudiometry = Speech, Aud200Tone = Tone, Aud200Speech = Speech, SIV = Pediatric,
        AMTF = 28676, AZBio = 28677, AppSpecific = 28678, BCHL = 28679, BCL = 28680, BekesyNoise = 28681, BekesyX95 = 28682, DDSI = 28683, DisF = 28684, DisI1 = 28685, DisI2 = 28686, DisIMulti = 28687, Fitting = 28688, HL = 28689, Loudness = 28690, NotDefined = 28691, PPM = 28692, SpeechInQuiet = 28693, SpeechTest = 28694, TalkIn = 28695, ULL = 28696,
        // names the 430 test modalities give their help provider (Generic is the Oldenburg test, as GetTmHelpKeyword says)
        BEKESY = Bekesy, LIPREAD = LipRead, LOUDNESS_SCALING = LoudnessScaling, Modality_MLD = MLD, PEDIATRIC = Pediatric, OLDENBURG = Generic,
        // names 430's audiometric properties use
        TONE = Tone, SPEECH = Speech,
        // TM1/TM2 are the tone and speech test modalities as 424's AudioMeasurementHelper and
        // MaskingSignalOutputCalculator read them (tone audiograms / speech measurements; "free-field speech
        // (Sound in TM2)"); they had new codes 12305/12306, so CurrentTM never matched them. TMring and
        // SpeechScreening are the tone and speech cases of 430's AC transducer box.
        TM1 = Tone, TM2 = Speech, TMring = Tone, SpeechScreening = Speech,
        // names 433 uses with no counterpart here (SDA mode of the monitor levels, the TM5000
        // multi-speaker exception, the owner TM the T2 tone panel gives its monitor levels)
        SDA = 22613, TM5000 = 22614, Left = 22615,
        // test modes 433's audiometer panel sets its buttons for: its tone test (present and store on
        // each channel) and its MLD test (present on channel 1, store on channel 2); the others have no counterpart
        HealthCheck = 22627, Rap = 22628, Play = 22629, Frp = 22630, RecordView = 22631, Ciuntz = Tone, Hint = 22633, Mads = MLD, Sal = 22635, FrequencyRecue = 22636,
        // name 430's tone-view box container gives the Stenger box (other version), no counterpart
        RightOuter = 28697,
        // name 433's signal and transducer panels use for the tone test
        PureTone = Tone,
        // test modes 433's easy panels name (other version): no counterpart
        smAstera = 22742, AstraSpeech = 22743, PlayEI = 22744,
        // name 430's DLI modality gives its help provider
        TmDLI = DLI
    }
}
