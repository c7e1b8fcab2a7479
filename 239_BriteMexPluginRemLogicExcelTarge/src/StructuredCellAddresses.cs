/*
 * Declares the enumerations this Excel target rule uses to name arrays of cells, cell access
 * kinds, orientations, rule elements and sheets. Converters consumes RuleElement and Sheet:
 * CurveId values are mapped onto RuleElement members by name, and each Sheet member gets a display
 * text.
 */
namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    #region Enumerations

    internal enum ArrayId
    {
        TargetRuleProperties,
        FittingDetails,
        Audiogram,
        AppliedValues_Curves,
        AppliedValues_Discretes,
        TargetCurve,
        PredictedValues_REUG,
        PredictedValues_RECD,
        LoudnessScaling,
        LoudnessScalingOpposite,
        LoudnessScaling_Discretes,
        LoudnessScalingSettings,
        LoudnessScalingSettingsInfo,
        LoudnessScalingStatus
    };

    internal enum CellAccess
    {
        Input,
        Output,
        OutputStatic
    };

    internal enum Orientation
    {
        Horizontal,
        Vertical
    };

    /// <summary>
    /// Members take implicit sequential values in declaration order, so inserting or moving a
    /// member renumbers every member after it. Code that maps by name, as Converters does, is
    /// unaffected, but any stored or compared integer values would shift. The grouping comments
    /// have no effect on the values.
    /// </summary>
    internal enum RuleElement
    {
        // Target rule properties
        TargetRuleName,
        TargetRuleVersion,
        DataFormatVersion,
        SupportsSignalSpectrum,
        CanCalculateReig,
        CanCalculateReag,
        CanCalculateRear,
        CanPredictReug,
        CanPredictRecdh,
        ProvideAdultEquivalentAudiogram,
        UndefinedValue,

        // Fitting details
        FittingMode,
        H_I_Type,
        Venting,
        BinauralAmplification,
        AgeInMonths,
        Transducer,
        UseBoneConduction,
        H_I_ProgramType,
        NoOfChannels,
        CompressionType,
        ClientType,
        Gender,
        EarPiece,
        CouplerAdapter,
        ReugOrientation,

        // Audiogram
        AudiogramHtl,
        AudiogramHtlStatus,
        AudiogramUcl,
        AudiogramUclStatus,
        AudiogramBc,
        AudiogramBcStatus,
        AudiogramHtlOpposite,
        AudiogramHtlOppositeStatus,
        AudiogramUclOpposite,
        AudiogramUclOppositeStatus,
        AudiogramBcOpposite,
        AudiogramBcOppositeStatus,

        // Applied values
        SignalLevel,
        SignelType,
        SignalSpectrum,
        AppliedReug,
        AppliedRecd,

        // Target curve
        TargetCurveReig,
        TargetCurveReag,
        TargetCurveRear,

        // Predicted values
        PredictedReug,
        PredictedRecd,

        // Loudness scaling
        LoudnessScalingStatus,

        /// <summary>
        /// Declared from 50 down to 0, the reverse of the order Converters lists them in. This does
        /// not matter because the mapping goes by name.
        /// </summary>
        LoudnessScaling_50,
        LoudnessScaling_45,
        LoudnessScaling_40,
        LoudnessScaling_35,
        LoudnessScaling_30,
        LoudnessScaling_25,
        LoudnessScaling_20,
        LoudnessScaling_15,
        LoudnessScaling_10,
        LoudnessScaling_5,
        LoudnessScaling_0,

        LoudnessScalingOpposite_50,
        LoudnessScalingOpposite_45,
        LoudnessScalingOpposite_40,
        LoudnessScalingOpposite_35,
        LoudnessScalingOpposite_30,
        LoudnessScalingOpposite_25,
        LoudnessScalingOpposite_20,
        LoudnessScalingOpposite_15,
        LoudnessScalingOpposite_10,
        LoudnessScalingOpposite_5,
        LoudnessScalingOpposite_0,

        LoudnessScalingActionDateTime,
        LoudnessScalingUCLOffset,
        LoudnessScalingAidedCondition,
        LoudnessScalingSignal,
        LoudnessScalingSignalOutput,
        LoudnessScalingTransducer,
        LoudnessScalingMethod,
        LoudnessScalingdBWeghting,
        LoudnessScalingsCount,
        LoudnessScalingsOffsetBetweenMeasurements,
        LoudnessScalingMeasurementID
    };

    /// <summary>
    /// Each of the seven members has a display text in GetSheetDescription. A member added here
    /// needs an entry there too, or that method throws ArgumentOutOfRangeException for it.
    /// </summary>
    internal enum Sheet
    {
        TargetRuleProperties,
        FittingDetails,
        Audiogram,
        AppliedValues,
        TargetCurve,
        PredictedValues,
        LoudnessScaling
    };

    #endregion
}
