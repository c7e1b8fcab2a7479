using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Read-only source of stored ANL results.
    /// </summary>
    public interface IANLMeasurementRepository
    {
        IEnumerable<IANLDataModel> Measurements { get; }
    }

    public interface IANLDataModel
    {
        double ANL { get; }
        double BNL { get; }

        double MCLHigh { get; }
        double MCLLow { get; }
        double MCLReal { get; }
        ANLAidedMode Aided { get; }
        ANLTransducer Transducer { get; }
        ANLSide Ear { get; }

        string Comment { get; }
    }

    /// <summary>
    /// Unspecified is hidden from property grids, so it stays the default 0 but cannot be chosen by
    /// the user.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ANLMeasurementType
    {
        [Browsable(false)]
        Unspecified,
        MCL_High,
        MCL_Low,
        MCL_Real,
        BNL_Manual,
        // names the configuration defaults use
        SweepFrequencyTest = Unspecified
    }

    //In accordance with V2 data structure

    public enum ANLAidedMode
    {
        UnAided, // 0
        Aided1,  // 1
        Aided2, // 2
        // names 423 uses (other version)
        Aided = 12288, Unaided = UnAided
    }

    /// <summary>
    /// Stored by number with AC as 0, so the order must stay as it is.
    /// </summary>
    public enum ANLTransducer
    {
        AC, // = 0, = same as tone AC, SF, BC
        BC,
        SF,
        // names 423 uses (other version)
        Headset = 12288
    }
    //Replaces Condition2 and selections in Dialog
    [Flags]
    public enum ANLSide
    {
        UNDEF = 0,
        None = 1,
        Left = 2,
        Right = 4,
        Binaural = 8,
        // names 423 uses (other version)
        Both = 12288
    }

}
