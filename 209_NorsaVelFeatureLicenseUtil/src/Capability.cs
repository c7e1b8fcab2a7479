/*
 * Assigns each licensable audiometry and immittance capability a fixed integer, covering every
 * number from 0 to 83 with no gaps. The audiometry members carry explicit values 0 to 25. The
 * immittance block and the later groups are numbered implicitly, counting on from the last
 * explicit anchor. NotInUse members hold reserved numbers so that each block starts at its
 * expected value.
 */
namespace NorsaVel.FeatureLicense.Util
{
    public enum Capability
    {
        // DON'T change ORDER and ADD/INSERT unsed feature at the end of the list to avoid compatibility issue

        AudDliMeasure = 0,

        AudMLDMeasure = 1,

        AudSisiMeasure = 2,

        AudAblbMeasure = 3,

        AudStengerEnter = 4,

        AudMFWeberEnter = 5,

        AudAuditBase = 6,

        AudTENMeasure = 7,

        AudQuickSINMeasure = 8,

        AudLipReadMeasure = 9,

        AudBekesyMeasure = 10,

        AudAmtasMeasure = 11,

        AudTinnitusMeasure = 12,

        AudPediatricMeasure = 13,

        AudLoudnessScalingMeasure = 14,

        AudAmbientNoise = 15,

        AudBCEnabled = 16,

        AudMaskingEnabled = 17,

        AudSpeechMeasure = 18,

        AudToneHFEnabled = 19,

        AudLineOutEnabled = 20,

        AudBuildInAmplifierEnabled = 21,

        AudCounselingSimulationEnabled = 22,

        AudCalibratedSoundCardEnabled = 23,

        PmmEnabled = 24,

        ANLEnabled = 25,

        /// <summary>
        /// These placeholders keep 26 to 29 taken, so ImmTympAuto, the implicitly numbered member
        /// that follows, gets 30.
        /// </summary>
        NotInUse_26 = 26,
        NotInUse_27 = 27,
        NotInUse_28 = 28,
        NotInUse_29 = 29,

        ImmTympAuto,

        ImmTympManual,

        ImmProbeTone226,

        ImmProbeTone678,

        ImmProbeTone800,

        ImmProbeTone1000,

        ImmProbeTone1000Reflex,

        ImmSequence,

        ImmReflexIpsiScreening,

        ImmReflexIpsiThreshold,

        ImmReflexContraThreshold,

        ImmReflexDecay,

        ImmEtfPerforated,

        ImmAdmittanceRecorder,

        ImmReflexLatency,

        ImmDiagnosticProbe,

        ImmFwPrinterSupport,

        ImmZalriVioAdvView,

        ImmZalriVioReflexStim,

        ImmLowFreqSealDetect,

        ImmDualProbeTone,

        ImmMultiFrequencyTymp,

        ImmReflexContraScreening,

        ImmEtfIntact,

        ImmWAI,

        ImmAuxileryA,

        ImmAuxileryB,

        ImmAuxileryC,

        ImmAuxileryD,

        ImmAuxileryE,

        ImmAuxileryF,

        /// <summary>
        /// Implicit counting from 30 puts this member at 61. Adding a member anywhere in the
        /// immittance block above would shift it to 62, which C# allows without error as a
        /// duplicate of NotInUse_62.
        /// </summary>
        ImmEnableSlowSpeedTymp, // 61

        NotInUse_62 = 62,
        NotInUse_63 = 63,
        // Members of the version the callers use.
        ETF_Eartip_Detection,
        /// <summary>
        /// Counting resumes after 63, so ETF_Eartip_Detection is 64 and this member is 65; the
        /// group runs on to Tymp_Tymp226 at 81.
        /// </summary>
        ETF_Patient_Type,
        ETF_Recording,
        ETF_Tones,
        Patient_Data,
        Reflex_Contra_JmpStart_0,
        Reflex_Contra_JmpStart_25,
        Reflex_Contra_JmpStart_50,
        Reflex_Contra_JmpStart_75,
        Reflex_Ipsi,
        Reflex_TypePatterns,
        Tymp_AllFrequencies,
        Tymp_Diagnostic,
        Tymp_Peak,
        Tymp_Rate,
        Tymp_RefData,
        Tymp_RefDataWithPressure,
        /// <summary>
        /// DirectionalMeasurements then takes 82, so the explicit 83 on ExtendedDataClass continues
        /// the sequence without a collision.
        /// </summary>
        Tymp_Tymp226,
        // Members of the version the callers use (imm2).
        DirectionalMeasurements,
        // Members of the version 339 (the Zodiac device) uses.
        ExtendedDataClass = 83,
    }
}
