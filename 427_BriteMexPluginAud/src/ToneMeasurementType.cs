using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Defines different types of measurements on Tone to perform.
    /// These types decide to perform what kind of measurements. e.g. in tone exams, it will plot measurements at THR points only.
    /// It is deprecated now and internally defined enough to check whether it is UCL, THR or MCL
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ToneMeasurementType
    {
        /// <summary>
        /// Unspecified measurement type
        /// </summary>
        [Browsable(false)]
        Unspecified,

        /// <summary>
        /// THR type Measurement
        /// </summary>
        THR,

        /// <summary>
        /// UCL type measurement
        /// </summary>
        UCL,

        /// <summary>
        /// MCL type measurement
        /// </summary>
        MCL,
        // names the configuration uses
        Manual, Bekesy, BekBk, BekEs,
        Carhart,
        // names the configuration defaults use
        Threshold = THR,
        // names the demo and manual devices use
        BoneConduction = THR, ManualMeasurement = Manual,
		// name 422 ToneMeasurements uses for the threshold curves of the masking table
		Continuous = THR,
        // names 423 uses (other version); Search is its threshold measurement
        AC = 12288, Air = 12289, BekesyManual = 12290, BekesyPT = 12291, BekesySweep = 12292, Mcl = MCL, NoMask = 12294, Normal = 12295, Pulsed = 12296, PureTone = 12297, QuickHearingCheck = 12298, Search = THR, Speech = 12300, Ucl = UCL, Uncomfortable = 12302,
        // names the audiometer driver (413) uses
        FreeField = 20480,
        // names the Itera/Xeta driver (418) uses
        ThresholdAudiometry = THR,
        LevelAudiometry = UCL,
        MaskingLevel = MCL,
        // names the tone symbol provider (059) uses (codes from 22528 up)
        CSM = 22528, CSMwithUCL = 22529,
        // names 432 uses for threshold, MCL and UCL
        AtThreshold = THR, MostComfortableLevel = MCL, UncomfortableLevel = UCL,
        // names 432 uses (other version): the amplitude of stored ABR points, no counterpart
        Amplitude = 28672,
        // lower-case names 433's tone panels use
        threshold = THR, mcl = MCL, ucl = UCL,
        // name 430's tone view uses (other version) for the UCL curves (shown with the UCL-only filter, taken as the UCL of the unusable area)
        Loudness = UCL,
        // names 433's easy and Dragonfly panels use (other version): no counterpart
        Sdt = 22739, SISI = 22740, FlowControl = 22741,
        // names 430's SISI and DLI views use: the SISI curve, the air threshold curve
        Sisi = SISI, LiminarAir = THR,
        // names 432's processes use (other version): the stand-alone threshold its PTA counts; the seesaw-masked
        // curve of the masking assistant has no counterpart
        StandAlone = THR, SeesawMasked = 30720,
        // name 431's PTA/SII report values use for the threshold audiogram
        Audiogram = THR,
        // names the remote audiometer (402) uses; discrete and continued have no counterpart
        Unknown = Unspecified, HTL = THR, Discrete = 22760, Continued = 22761,
        // names the audiometry external reporting (287) uses (other version): threshold (HL), UCL, loudness-matched MCL
        Hl = THR, Ul = UCL, Lmcl = MCL
    };

}
