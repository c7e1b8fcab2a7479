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
        ExtremelyLoud = 11,
        // names 423 uses (other version)
        NotAcceptable = 12288, Score0 = 12289, Score1 = 12290, Score10 = 12291, Score2 = 12292, Score3 = 12293, Score4 = 12294, Score5 = 12295, Score6 = 12296, Score7 = 12297, Score8 = 12298, Score9 = 12299,
        // the responder buttons 433 tags, by their place on the 0-50 CU scale in steps of the
        // eleven categories (Button0/5/10/15/.../50 and the seven-button panel's B0/B5/B15/.../B50)
        _0p = NotHeard, _5p = VerySoft, _10p = VerySoftSoft, _20p = Soft, _30p = SoftMedium, _40p = Medium,
        _50p = MediumLoud, _60p = Loud, _70p = LoudVeryLoud, _80p = VeryLoud, _90p = ExtremelyLoud,
        // no score given yet; the eleventh (top) category, as 433's responder layout names it
        None = Undefined, Eleven = ExtremelyLoud
    }
}
