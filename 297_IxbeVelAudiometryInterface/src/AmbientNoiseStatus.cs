using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public enum AmbientNoiseEvaluation
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        OK,
        [EnumMember]
        Warning,
        [EnumMember]
        Error,

        // The names the callers give these values
        Undefined = Unknown,
        NotEvaluated = Unknown,
        Ok = OK,
        Pass = OK,
        Marginal = Warning,
        Caution = Warning,
        Loud = Warning,
        TooLoud = Error,
        Fail = Error,

        // The four states the tone audiogram graph (311) colours
        NoData = Unknown,
        NotOk = Warning,
        NotOkOver = Error,
        // Names the speech presentation (306) gives: each of its tables lists the unevaluated state and then the three evaluated ones in the order OK, Warning, Error
        Unspecified = Unknown,
        Correct = OK,
        MaybeCorrect = Warning,
        MaybeIncorrect = Error,
        Amber = Warning,
        Red = Error,
        Close = OK,
        Adjacent = Warning,
        NotNear = Error,
        Invalid = Unknown,
        Adequate = OK,
        NotCompliant = Error
    }
    
    /// <summary>
    /// Result of a room-noise check: overall evaluation plus the worst relative level and the
    /// frequency where it occurred.
    /// </summary>
    [DataContract]
    public class AmbientNoiseStatus
    {
        /// <summary>
        /// Values are stored as given; no range check is made on level or frequency.
        /// </summary>
        public AmbientNoiseStatus(AmbientNoiseEvaluation evaluation, double maximumRelativeLevel, double frequencyOfMaximumRelativeLevel)
        {
            Evaluation = evaluation;
            MaximumRelativeAmbientNoiseLevel = maximumRelativeLevel;
            FrequencyOfMaximumRelativeAmbientNoiseLevel = frequencyOfMaximumRelativeLevel;
        }

        [DataMember]
        public AmbientNoiseEvaluation Evaluation { get; private set; }

        [DataMember]
        public double MaximumRelativeAmbientNoiseLevel { get; private set; }

        [DataMember]
        public double FrequencyOfMaximumRelativeAmbientNoiseLevel { get; private set; }
    }
}
