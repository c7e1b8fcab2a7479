namespace BriteMex.Plugin.Rem
{
    /// <summary>
    ///Signal types used in IMC2
    /// </summary>
    public enum TIGSignalType
    {
        ist_Tone= 1,
        ist_Warble= 2,
        ist_NarrNoise= 3,
        ist_TwoTone= 4,
        ist_WhiteNoise= 5,
        ist_PinkNoise= 6,
        ist_SpeechNoise= 7,
        ist_Patient= 8,

        /// <summary>
        /// Values 9–16 are unused, so the speech and babble group starts at 17.
        /// </summary>
        ist_Babble= 17,
        ist_ICRA_2PB_1F1M_N= 18,
        ist_ICRA_3BSMN_F_N= 19,
        ist_ICRA_3BSMN_M_N= 20,
        ist_ICRA_6PB_N= 21,
        ist_ICRA_URGN_M_N= 22,
        ist_ISTS= 23,
        ist_RainbowPassage= 24,

        ist_InternalRECD = 25,
        ist_ExternalRECD = 26,

        ist_ModulatedILTASS = 27,

        ist_MpoToneSweep = 28,

        ist_OEM13 = 29,
        ist_OEM14 = 30,
        ist_OEM15 = 31,
        ist_Reserved= 255,
        // Names the IMC command handler (486) uses, then those with no code here
        Tone = ist_Tone,
        WhiteNoise = ist_WhiteNoise,
        PinkNoise = ist_PinkNoise,
        SpeechNoiseANSI = ist_SpeechNoise,
        PatientStimulus = ist_Patient,
        Babble = ist_Babble,
        ICRA2PB1F1MN = ist_ICRA_2PB_1F1M_N,
        ICRA3BSMNFN = ist_ICRA_3BSMN_F_N,
        ICRA3BSMNMN = ist_ICRA_3BSMN_M_N,
        ICRA6PBN = ist_ICRA_6PB_N,
        ICRAURGNMN = ist_ICRA_URGN_M_N,
        ISTS = ist_ISTS,
        RainbowPassage = ist_RainbowPassage,
        InternalRECD = ist_InternalRECD,
        ExternalRECD = ist_ExternalRECD,
        ILTASS = ist_ModulatedILTASS,
        MPO = ist_MpoToneSweep,
        None = 0,
        ThirdOctSweep = 40960,
        Chirp = 40961,
        // the RECD stimuli: the probe's own (internal) and the client's presenter (external)
        ProbeTubeMeasurement = ist_InternalRECD,
        ProbeTubePlusRecdCorrection = ist_ExternalRECD,
        // Names the IMC2 command handler (487) uses: the RECD of the client's transducer, then signals with no code here
        Recd = ist_ExternalRECD,
        BliczkaZ = 40971,
        WhiteNoiseZ = 40972,
        RD60Zurich = 40973,
        EllenLotsZ = 40974,
        CHIL_Basil_SpeechShapedCarGarage = 40975,
        Noise_SPL = 40976,
        LTASS21 = 40977,
        NACZ60 = 40978,
        NACZ70 = 40979,
        CZT_Speech65 = 40980,
        CZT_Speech75 = 40981,
        UCL_FF = 40982,
        ICRA_Festival_FF = 40983
    }
    /// <summary>
    /// Types of curve data used in IMC2
    /// </summary>
    public enum TIGCurveTypeCode
    {
        /// <summary>
        /// Only the first member is numbered, and the rest follow in order: the left and right
        /// pairs run 1–10, with the left member always odd. Reordering them shifts every value.
        /// </summary>
        itc_REUR_L= 1, // REUR Left real ear used real ear 
        itc_REUR_R    ,// REUR Right real ear used real ear 

        itc_REAR_L     , // REAR Left earphone array real ear 
        itc_REAR_R     , // REAR Right earphone array real ear

        itc_REIR_L_C   , // REIR Left sound field IR as result of probe tube calibration 
        itc_REIR_R_C   , // REIR Right sound field IR as result of probe tube calibration

        itc_Target_L   , // Left target curve
        itc_Target_R   , // Right target curve

        itc_REIR_L_U   , // REIR Left sound field IR as result of external calibration  
        itc_REIR_R_U   , // REIR Right sound field IR as result of external calibration
        itc_Reserved = 255 ,

        /// <summary>
        /// These members extend past itc_Reserved and number implicitly from 256. For example,
        /// itc_REUR_B is 259 and itc_REOR_B is 274.
        /// </summary>
        itc_REAR_L_SPL= 256, // REAR Left  earphone array real ear as result of external transducer  
        itc_REAR_R_SPL     , // REAR Right earphone array real ear as result ofexternal transducer  
        itc_REAR_B_SPL     , // REAR Binaural earphone array real ear as result ofexternal transducer  
        itc_REUR_B         , // REUR Binaural real ear used real ear 
        itc_REAR_B         , // REAR Binaural earphone array real ear 
        itc_REIR_B_C       , // REIR Binaural sound field IR as result of probe tube calibration 
        itc_REIR_B_U       , // REIR Binaural sound field IR as result ofexternal calibration  
        itc_REAR_L_SPL_MPO , // REAR Left  earphone array real ear as result of external transducer  
        itc_REAR_R_SPL_MPO , // REAR Right earphone array real ear as result ofexternal transducer  
        itc_REAR_B_SPL_MPO , // REAR Binaural earphone array real ear as result ofexternal transducer  
        itc_RECD_L_RE      , // RECD on a real ear  
        itc_RECD_R_RE      , // RECD on a real ear  
        itc_RECD_B_RE      , // RECD on a real ear  
        itc_RECD_L_CO      , // RECD on a coupler
        itc_RECD_R_CO      , // RECD on a coupler
        itc_RECD_B_CO      , // RECD on a coupler
        itc_REOR_L         , // Insertion gain real ear - open real ear  
        itc_REOR_R         , // Insertion gain real ear - open real ear  
        itc_REOR_B,           // Insertion gain real ear - open real ear
        // Names the IMC command handler (486) uses (l/r/b: left, right, binaural), then those with no code here
        lreur = itc_REUR_L,
        rreur = itc_REUR_R,
        brreur = itc_REUR_B,
        lreor = itc_REOR_L,
        rreor = itc_REOR_R,
        brreor = itc_REOR_B,
        lrec = itc_REAR_L,
        rrec = itc_REAR_R,
        brec = itc_REAR_B,
        lreir = itc_REIR_L_C,
        rreir = itc_REIR_R_C,
        breir = itc_REIR_B_C,
        lreir2 = itc_REIR_L_U,
        rreir2 = itc_REIR_R_U,
        breir2 = itc_REIR_B_U,
        lmpo = itc_REAR_L_SPL_MPO,
        rmpo = itc_REAR_R_SPL_MPO,
        brmpo = itc_REAR_B_SPL_MPO,
        lrecdRealEar = itc_RECD_L_RE,
        rrecdRealEar = itc_RECD_R_RE,
        binRecdRealEar = itc_RECD_B_RE,
        lrecdCoupler = itc_RECD_L_CO,
        rrecdCoupler = itc_RECD_R_CO,
        binRecdCoupler = itc_RECD_B_CO,
        NotDefined = 0,
        lihg = 40960,
        rihg = 40961,
        brihg = 40962,
        lic = 40963,
        ric = 40964,
        // Names the IMC2 command handler (487) uses (Reir compensated/uncompensated: the _C/_U codes)
        None = NotDefined,
        ReurLeft = itc_REUR_L,
        ReurRight = itc_REUR_R,
        RearLeft = itc_REAR_L,
        RearRight = itc_REAR_R,
        RearBinaural = itc_REAR_B,
        ReirLeft = itc_REIR_L_C,
        ReirRight = itc_REIR_R_C,
        ReirBinaural = itc_REIR_B_C,
        ReirUncompensatedLeft = itc_REIR_L_U,
        ReirUncompensatedRight = itc_REIR_R_U,
        ReirUncompensatedBinaural = itc_REIR_B_U,
        ReorLeft = itc_REOR_L,
        ReorRight = itc_REOR_R,
        ReorBinaural = itc_REOR_B,
        MpoLeft = itc_REAR_L_SPL_MPO,
        MpoRight = itc_REAR_R_SPL_MPO,
        MpoBinaural = itc_REAR_B_SPL_MPO,
        RecdRealEarLeft = itc_RECD_L_RE,
        RecdRealEarRight = itc_RECD_R_RE,
        RecdRealEarBinaural = itc_RECD_B_RE,
        RecdCouplerLeft = itc_RECD_L_CO,
        RecdCouplerRight = itc_RECD_R_CO,
        RecdCouplerBinaural = itc_RECD_B_CO,
        ReurUncompensated = 40970,
        ReurUncompensatedRight = 40971,
        Binaural = itc_REUR_B,
        Binaural2cc = 40973
    }
    // Curve Calculation rule
    public enum TIGCalcRule
    {
        /// <summary>
        /// The rules number implicitly 1–11, and the user rules run 100–109.
        /// </summary>
        crt_POGO = 1,
        crt_POGOII,
        crt_NAL,
        crt_NALProf,
        crt_Berger,
        crt_HalfGain,
        crt_ThirdGain,
        crt_DSL,
        crt_Libby,
        crt_Byrne,
        crt_CoxMSU,

        crt_User1 = 100,
        crt_User2,
        crt_User3,
        crt_User4,
        crt_User5,
        crt_User6,
        crt_User7,
        crt_User8,
        crt_User9,
        crt_User10,

        crt_Other = 254,
        crt_Reserved = 255
    }
    // Types of Audiometrically Equivalent Ear Simulators used in IMC2
    public enum TIGCouplerCode
    {
        /// <summary>
        /// Code 1 means a real ear, not a simulator.
        /// </summary>
        icc_RealEar = 1 ,
        icc_IEC711 = 2 ,
        icc_20cc = 3 ,
        icc_FreibKK = 4 ,
        icc_FreibKKK = 5 ,

        icc_User1 = 6 ,
        icc_User2 = 7 ,
        icc_User3 = 8 ,
        icc_User4 = 9 ,
        icc_User5 = 10 ,

        icc_Reserved = 255 ,
        // the range of ear-simulator codes the REM manual target rule (491) maps onto the coupler types
        CouplerIec = icc_IEC711,
        MPF1_assuming_HD10 = icc_FreibKKK,
        // Names the IMC command handler (486) uses (the RECD coupler is the 2cc one), then those with no code here
        RealEar = icc_RealEar,
        Coupler = icc_20cc,
        RefMic = 40960,
        TymStepCoupler = 40961,
        // Names the IMC2 command handler (487) uses
        Ear4 = icc_RealEar,
        IEC318_711dss = icc_IEC711
    }
}
