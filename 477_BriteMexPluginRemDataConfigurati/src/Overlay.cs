namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>Type of the overlay members on a Rem screen</summary>
    public enum Overlay
    {
        /// <summary>Everything except speech banana and speech letters</summary>
        All,

        /// <summary>Pictures</summary>
        Pictures,

        /// <summary>Severity</summary>
        Severity,

        /// <summary>Unheard area</summary>
        UnheardArea,

        /// <summary>Speech banana</summary>
        SpeechBanana,

        /// <summary>Speech letters</summary>
        SpeechLetters,

        /// <summary>Target fitting rule curve</summary>
        TargetCurve,

        /// <summary>FREE Reig 1</summary>
        TargetCurve1,

        /// <summary>FREE Reig 2</summary>
        TargetCurve2,

        /// <summary>FREE Reig 3</summary>
        TargetCurve3,

        /// <summary>FREE Reig 4</summary>
        TargetCurve4,

        /// <summary>FREE Reig 5</summary>
        TargetCurve5,

        /// <summary>Target curve aided audiogram alternative forced</summary>
        TargetAidedAudiogram,

        /// <summary>Peak curve of Reur or Reor or Rear or Reig or Reug (Only available on Queries)</summary>
        PeakCurve,

        /// <summary>Reference / Unaided curve of Reur or Reor or Rear or Reig or Reug (Only available on Queries)</summary>
        ReferenceCurve,

        /// <summary>Reference / aided audiogram (Only available on Queries)</summary>
        ReferencedAudiogram,

        /// <summary>Reference audiogram over Reur curve (Only available on Reur windows)</summary>
        UsedReug,

        /// <summary>Reference audiogram over Reur curve (Only available on Reor windows)</summary>
        MeasuredReorReog,

        /// <summary>Reference audiogram over Reur curve (Only available on Rear windows)</summary>
        MeasuredReurReug,

        /// <summary>Reference normal audiogram ISO 389-1 curve</summary>
        NormalAudiogram,

        /// <summary>Personal speech banana</summary>
        PersonalSpeechBanana,

        /// <summary>Visible speech</summary>
        VisibleSpeech,

        /// <summary>Percentile curve profile of prior fittings of the same type as currently fitted</summary>
        Percentile,

        /// <summary>Result of the average Recd measurement</summary>
        AverageRecd,

        /// <summary>Any entered Recd</summary>
        EnteredRecd,

        /// <summary>Display Si ACA and Si DTA</summary>
        CouplerResponse,

        /// <summary>Visualizes act as per IEC 1260 determined by OEG100 and OEG 65 reug results</summary>
        CompressionRatio,

        /// <summary>Visualize level at 4 best and 4 worst tinnitus pitches (primary and cross threshold)</summary>
        Tinnitus,
    }
}
