namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes loudness scaling score</summary>
    public enum LoudnessScalingScore
    {
        /// <summary>
        /// Explicit values from 0 to 11; Undefined = 0 means no score has been given yet.
        /// </summary>
        Undefined = 0,
        NotHeard = 1,
        VerySoft = 2,
        VerySoftSoft = 3,
        Soft = 4,
        SoftMedium = 5,
        Medium = 6,
        MediumLoud = 7,
        Loud = 8,
        LoudVeryLoud = 9,
        VeryLoud = 10,
        ExtremelyLoud = 11
    }
}
