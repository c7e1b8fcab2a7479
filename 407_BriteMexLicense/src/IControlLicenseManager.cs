using System.Collections.Generic;
using BriteMex.LowLevelUtility;

namespace BriteMex.License
{
    /// <summary>
    /// Switches features on or off from installed software and device licenses.
    /// </summary>
    public interface iFeatureLicenseControl
    {
        /// <summary>
        /// Falls die Features generell durch ein bestehendes Device-, bzw. Softwarelicense enabled sind, wird true oder 
        /// false zurückgegeben. Sind die Features nicht aus der bestehenden Lizenz ersichtlich, wird null 
        /// zurückgegeben.
        /// </summary>
        bool? IsFeatureEnabled(ControledFeatures feature);


        /// <param name="licenseFeatureGroup">
        /// Wird diese Methode vor dem SoftwareLicense ausgeführt, kann ausgewählt werden, ob der Treiber für Audiometerfeatures 
        /// (EPSI-Control) und / oder PHd (Probe Mic Measurement PMM) verwendet wird.
        /// </param>
        void AddEncryptedLicense(string key, LicenseType licenseType, long serialNo, byte[] license, LicenseFeatureGroup licenseFeatureGroup, bool isExtension = false);

        /// <summary>
        /// Löscht ein Amdin- oder Device-License.
        /// </summary>
        void Clear(string key, List<LicenseType> licenseTypes);
    }

    /// <summary>
    /// Members are grouped: measurements first, then device outputs, then optional software
    /// licenses. Reordering changes the underlying numeric values, so values already stored or sent
    /// elsewhere would no longer match.
    /// </summary>
    public enum ControledFeatures
    {
        DliMeasure,
        MLDMeasure,
        SisiMeasure,
        AblbMeasure,
        StengerEnter,
        MFWeberEnter,
        AuditBase,
        TENMeasure,
        QuickSINMeasure,
        LipReadMeasure,
        BekesyMeasure,
        AmtasMeasure,
        TinnitusMeasure,
        PediatricMeasure,
        LoudnessScalingMeasure,
        AmbientNoise,
        // Device specific features and software features can be enabled or disabled independently
        BCEnabled,
        MaskingEnabled,
        SpeechMeasure,
        ToneHFEnabled,
        LineOutEnabled,
        BuildInAmplifierEnabled,
        // optional software licenses
        CounselingSimulationEnabled,// Pro Auditory
        CalibratedSoundCardEnabled, // Import of Calibration files
        PmmEnabled,                 // Probe Mic Measurement
        ANLEnabled,
        MonitorSpeakerOutput,       // Design-safe image : amplifier, baffle with low that can be connected to a tv, sound panel + albo cover
        FrequencySpecificWarble,
        PortableSoundField,
        LockSpeechStimulusOutputToSpeaker1,
        // Appended (new bits, off unless a licence sets them).
        FullMasking = 30,
        Infrasound = 31,
        ENDBOSModule = 32,
        Faver = 33,
        Norm = 34,
        AuraMeasurementsTemporalModulationTone = 35,
		// names 417's T2 demo device lists (off unless a licence sets them)
		AudiogramWithEnhancedSpeech = 36,
		AudiogramWithSpeech = 37,
		AudiogramWithoutSpeech = 38,
		GSI = 39,
		HarmonyAudiometer = 40,
		HelpWithDragonflyOrAudio_100 = 41,
		HelpWithOption1 = 42,
		HelpWithOption2 = 43,
		Procedure = 44,
		SSNLwithinWRSPresentationSequence = 45,
        // names of the version 424 uses
        MultiSpeaker_1_8 = 46, MultiSpeaker_2_1 = 47,
        // aud-ui: names the Sparc/Dragonfly driver (420) uses
        FlexLine = 20480,
        GnData = 20481,
        HighFrequency = 20482,
        LivePureTones = 20483,
        Masking = 20484,
        OAE = 20485,
        OTC = 20486,
        Refit = 20487,
        SDAC = 20488,
        TestSuite = 20489,
        // aud-logic: names 423 uses (other version)
        MPANLTestSupport = 12288, TestModalityABLB = 12289, TestModalityBekesyTracking = 12290, TestModalityDLI = 12291, TestModalityFreeFieldAudiogram = 12292, TestModalityFreeFieldDualSpeech = 12293, TestModalityFreeFieldSpeech = 12294, TestModalityMLB = 12295, TestModalityMLD = 12296, TestModalityModifiedSISI = 12297, TestModalityNBN = 12298,
        // aud-plugin: names 432 uses (other version): the measurement features under their other names
        Ablb = AblbMeasure, AblbMeas = AblbMeasure, Bekesy = BekesyMeasure, LoudnessScaling = LoudnessScalingMeasure, QuickSIN = QuickSINMeasure, Dli = DliMeasure, Mld = MLDMeasure, SISI = SisiMeasure, SISI_ENABLED = SisiMeasure, LipRead = LipReadMeasure, Tinnitus = TinnitusMeasure, TestModalityQsin = QuickSINMeasure, BekesyTone = BekesyMeasure, GENERIC_PEDIATRIC = PediatricMeasure,
        // vsm-523: the licence feature the vsm process (526) checks for the Aurical sound card (no
        // counterpart: a new bit, off unless a licence sets it)
        NoahVocalisQuadroplex = 24576,
        // aud-433s2: names 433 uses (other version): the speech, pediatric, loudness scaling and LIPread features under their other names;
        // SPIN/SPIQ speech reception, external device control and functional audiometry have no counterpart (off unless a licence sets them)
        Speech = SpeechMeasure, Audiogram_PediatricMode = PediatricMeasure, BriteMexLs = LoudnessScalingMeasure, ViewLIPreadPerformedTest = LipReadMeasure,
        SpeechReception = 22694, ExternalDeviceControl = 22695, FunctionalAudiometry = 22696,
        // aud-remote-calibration: the feature the sound-card calibration program (546) checks for the AURICAL (no counterpart: a new bit, off unless a licence sets it)
        AURICAL = 22697,
        // rem-489: the REM service interface's (489) names: the Aurical sound card feature
        AuricalSoundCard = NoahVocalisQuadroplex,
    }

}
