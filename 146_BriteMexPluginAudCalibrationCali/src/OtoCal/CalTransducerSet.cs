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
        Mastoid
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
        OTOBC1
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
        BC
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
        ArtificialMastoid
    }

    /// <summary>
    /// The signals that are available in this program.
    /// </summary>
    public enum Signal
    {
        Tone,
        NBN,
        FRESH
    }

    /// <summary>
    /// The signals that are broadband. (WN = white noise, SWN = speech weighted noise, Speech = naturalistic signal)
    /// </summary>
    public enum BroadbandSignal
    {
        WN,
        SWN,
        Speech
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
