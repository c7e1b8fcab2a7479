namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums
{
    /// <summary>The ear a requirement result is for.</summary>
    public enum Ear { Left, Right }

    /// <summary>Outcome of one required measurement (speech points, tests).</summary>
    public enum RequirementStatus { Ok, Accepted, NotAccepted, Missing, NotMeasured, NotEnough, Exceeded }

    /// <summary>Whether a measured UCL point passes its assessment.</summary>
    public enum PureToneAssesmentStatus { Ok, NotAccepted, NotSupported, Error }

    /// <summary>State of a required threshold frequency point.</summary>
    public enum ThresholdMeasuredStatus { Ok, Measured, Missing, NotMeasured, NotSupported, OutOfReach, UserConfirmedAccepted }

    /// <summary>Masking check of a threshold or speech point.</summary>
    public enum ThresholdMaskingStatus { Ok, Accepted, Missing, NotSupported, Aborted, MaskingLevelTooLow, MaskingLevelTooHigh }

    /// <summary>Whether the presentation level of a speech point fits its requirement.</summary>
    public enum SpeechLevelStatus { None, NotAccepted }

    /// <summary>Whether the word list type of a speech point fits its requirement.</summary>
    public enum SpeechWordlistTypeStatus { None, NotAccepted }

    /// <summary>Transducer check of a threshold point.</summary>
    public enum ThresholdTransducerStatus { Undefined, Not_Accepted, Occlusion_Ucl_Exceeded, WrongModel, WrongSerialNo }

    /// <summary>Hughson-Westlake state of a threshold point as the requirements see it.</summary>
    public enum ThresholdHwlStatus { NotSelected, NotSupported, Missing, Accepted, Invalid, Aborted, Lower_extended, Upper_extended, Lower_max_level, Upper_max_level, Lower_range, Upper_range }

    /// <summary>State of a required UCL frequency point.</summary>
    public enum UclMeasuredStatus { Ok, Measured, Inserted, Missing, NotSupported, OutOfReach }

    /// <summary>Error found on a UCL point.</summary>
    public enum UclError { None }
}

namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums
{
    // The status of a required most comfortable level (423 tone validation)
    public enum MclMeasuredStatus { Ok, Measured, Inserted, Missing, NotSupported, OutOfReach }
}
