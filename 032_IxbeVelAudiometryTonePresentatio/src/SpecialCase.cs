namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    /// <summary>
    /// Bc selects the separate masking and BSA rules in PresentationPoint.
    /// </summary>
    public enum SpecialCase
    {
        Normal,
        Bc,

        // The name the Bekesy presentation (284) uses
        None = Normal,

        // The name the tone audiogram graph (311) gives a bone conduction point
        BoneVibrator = Bc
    }
}
