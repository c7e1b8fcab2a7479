using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Rem_200;
using BriteMex.Data.RemHit.Rem200_1XML;
using BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Data.RemHit.Rem200_1
{
    #region TAppliedReur

    /// <summary>
    /// Undefined and the last two Predicted values are negative and sit outside the 0 to 6 range of
    /// the other values.
    /// </summary>
    [TypeConverter(typeof(TAppliedReurConverter))]
    public enum TAppliedReur
    {
        MeasuredReur = 0,
        EnteredReur = 1,
        Kemar = 2,
        Predicted = 3,
        PredictedDsl = 4,
        PredictedNalNl1 = 5,
        PredictedNalNl2 = 6,

        /// <summary>
        /// Undefined uses the shared Enumx sentinel, like the other applied-correction enums.
        /// </summary>
        Undefined = (int) Enumx.Undefined,

        PredictedDsl4 = -32766,
        PredictedCustom = -32765,

        // names the REM plug-in's data types (480 AppliedReurType) use, paired by their display texts
        areMeasured = MeasuredReur,
        areEntered = EnteredReur,
        areKemar = Kemar,
        arePredicted = PredictedDsl,
        arecustomNAL1 = PredictedNalNl1,
        arecustomNAL2 = PredictedNalNl2,
        arecustomNAL = PredictedDsl4,
        areCustom = PredictedCustom,
        Unaided = MeasuredReur, // the REM storage's (479) default: the measured unaided response
        // names the REM configuration (477) uses: the initial value; the VSL rule's default, named by the rule (as 493 gives a custom rule's PredictedCustom)
        CannotChange = 32768,
        arVSL = PredictedCustom,
        // The open-ear gain kinds the REM device manager (481) handles
        Invalid = 32770,
        LtassCommon = 32771,
        NotDetected = 32772,
        RsrNoSupport = 32773,
        RsrSupportVersZero200 = 32774,
        RsrSupportNoReurVersOne = 32775,
        RsrSupportEgEqualsZero = 32776,
        RsrSupportSgEqualsZero = 32777,
        RsrSupportProgSource = 32778,
        RsrSupportFlatEg = 32779,
        RsrSupportAttenuationProgr = 32780,
        // Names the IMC command handler (486) uses
        Measured = MeasuredReur,
        // The REM Noah converters' (075) names: none given, stored as optional (no counterpart)
        None = Undefined,
        Optional = 28672,
        // The REM service interface's (489) names: undefined, entered (custom average), measured, KEMAR, predicted; the per-transducer, default and age-predicted kinds no counterpart
        NotDefined = Undefined,
        NotSelected = Undefined,
        CustomAverage = EnteredReur,
        Custom = EnteredReur,
        enteredReug = EnteredReur,
        MeasuredR11 = MeasuredReur,
        ReturnReO = MeasuredReur,
        Kemar21 = Kemar,
        Calculated = Predicted,
        Calculated_Ear = 28673,
        Calculated_HP = 28674,
        Calculated_HP_HPK = 28675,
        Calculated_Insert = 28676,
        Default = 28677,
        PredictedChild = 28678,
        PredictedInfant = 28679,
    }

    #endregion
}
