using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    #region Enums

    /// <summary>
    /// Na is the default value, so a calibration whose position was never set reads as Na.
    /// </summary>
    public enum Position
    {
        Na,
        Left,
        Right,
        Forehead,
        Mastoid,
        // Names the Alligator uploader (411) uses: the first transducer socket is the left one, bone 1 the forehead and bone 2 the mastoid socket
        Transducer1 = Left, Bone1 = Forehead, Bone2 = Mastoid,
        // Names the service window (412) uses: bone conductor on the mastoid (BC) or forehead (FH)
        BC = Mastoid, FH = Forehead
    }

    /// <summary>
    /// The actual transducer that is used.
    /// </summary>
    public enum TransducerModel
    {
        Unknown,
        TDH39,
        HDA200,
        EARTONE3A,
        B71,
        B72,
        Holmberg,
        InsertsER2,
        HDA300,
        OTOinsert,
        OTOBC1,
        // Names the Alligator uploader (411) uses
        Tdh39 = TDH39, Eartone_3a = EARTONE3A, Etymotic_ER2 = InsertsER2, RadioEar_B71 = B71,
        Tdh49 = 12288, DT48 = 12289, Etymotic_181 = 12290, Telephonics200 = 12291, RadioEar_B70_PLUS = 12292, RadioEar_B81 = 12293
    }

    /// <summary>
    /// The category of the used transducer (TDH39,Insert,Bone Conduction, etc.)
    /// </summary>
    public enum TransducerCategory
    {
        None,
        TDH39,
        Insert,
        HDA200,
        HDA300,
        BC,
        // Names the Alligator uploader (411) uses
        Bone = BC, BoneConduction = BC, SupraAural = TDH39, TC_TDH39 = TDH39, TC_EarTone5A = Insert,
        Inherit = 12288, Free_181 = 12289, Free_DDRM = 12290, TC_FurnessFP180 = 12291, TC_FurnessFP581 = 12292, TC_AudiometerEar = 12293, TC_Count = 12294
    }

    /// <summary>
    /// The <see cref="Coupler"/> that was used was used during the calibration.
    /// </summary>
    public enum CalibrationCoupler
    {
        /// <summary>
        /// Default Value. No standard.
        /// </summary>
        Unknown,
        /// <summary>
        /// According to DIN EN ISO 389-2
        /// </summary>
        HA_1_2cc,
        /// <summary>
        /// According to DIN EN ISO 389-2
        /// </summary>
        HA_2_2cc,
        /// <summary>
        /// According to IEC 60318-4:2010
        /// </summary>
        IEC_711,
        /// <summary>
        /// According to IEC 60318-3
        /// </summary>
        IEC_303_6cc,
        /// <summary>
        /// According to IEC 60318-2:2009
        /// </summary>
        IEC_318_OES,
        /// <summary>
        /// Artificial mastoid for bone conduction transducers.
        /// </summary>
        ArtificialMastoid,
        // Names the Alligator uploader (411) uses (the device's coupler codes 0-3, else a male round adapter)
        Tech13_1c = 12288, Tech21_2cc = 12289, Tech6_2cc = 12290, Tech3_2cc = 12291, Male_Round = 12292, Cal_Count = 12293
    }

    /// <summary>
    /// The signals that are available in this program.
    /// </summary>
    public enum Signal
    {
        Tone,
        NBN,
        FRESH,
        // Names the Alligator uploader (411) uses
        Nbn = NBN, Fresh = FRESH
    }

    /// <summary>
    /// The signals that are broadband. (WN = white noise, SWN = speech weighted noise, Speech = naturalistic signal)
    /// </summary>
    public enum BroadbandSignal
    {
        WN,
        SWN,
        Speech,
        // Names the Alligator uploader (411) uses: broadband noise is the white noise, speech-shaped the speech-weighted noise
        BBN = WN, SSN = SWN,
        HF_SSN = 12288, Tone = 12289, Nbn = 12290, Fresh = 12291
    }

    #endregion

    /// <summary>
    /// Provides static fields and methods extending the <see cref="CalibratedTransducerSet"/> and some enumerations. 
    /// </summary>
    public static class DataUtility
    {
        public static Boolean IsBone(this CalibratedTransducerSet data)
        {
            // Judges the whole set by its first transducer only; throws if Transducers is empty.
            return data.Transducers.First().Transducer == TransducerCategory.BC;
        }

        /// <summary>
        /// All signal types available in this program.
        /// </summary>
        public static ReadOnlyCollection<Signal> Signals = new ReadOnlyCollection<Signal>(Enum.GetValues(typeof(Signal)).Cast<Signal>().ToList());

        /// <summary>
        /// All signal types that are broadband
        /// </summary>
        public static ReadOnlyCollection<BroadbandSignal> BroadbandSignals = new ReadOnlyCollection<BroadbandSignal>(Enum.GetValues(typeof(BroadbandSignal)).Cast<BroadbandSignal>().ToList());
    }
}
