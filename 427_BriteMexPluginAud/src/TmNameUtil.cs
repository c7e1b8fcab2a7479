namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Constant to define TeheKeys values
    /// </summary>
    public static class TmNameUtil
    {
        /// <summary>
        /// Tone Test
        /// </summary>
        public const string ToneTest = "ToneAudiogram";

        /// <summary>
        /// Speech Test
        /// </summary>
        public const string SpeechTest = "SpeechAudiogram";

        /// <summary>
        /// SISI Test
        /// </summary>
        public const string SisiTest = "SISITest";

        /// <summary>
        /// ABLB Test
        /// </summary>
        public const string AblbTest = "ABLBTest";

        /// <summary>
        /// MLD Test
        /// </summary>
        public const string MldTest = "MLDTest";

        /// <summary>
        /// DLI Test
        /// </summary>
        public const string DliTest = "DLITest";

        /// <summary>
        /// QuickSIN Test
        /// </summary>
        public const string QuickSinTest = "QuickSINTest";

        /// <summary>
        /// LipRead Test
        /// </summary>
        public const string LipReadTest = "LipReadTest";

        /// <summary>
        /// Bekesy Test
        /// </summary>
        public const string BekesyTest = "BekesyTest";

        /// <summary>
        /// Pediatric Test
        /// </summary>
        public const string PediatricTest = "PediatricTest";

        /// <summary>
        /// Tinnitus Test
        /// </summary>
        public const string TinnitusTest = "TinnitusTest";

        /// <summary>
        /// Loudness Scaling Test
        /// </summary>
        public const string LoudnessScalingTest = "LoudnessScalingTest";

        /// <summary>
        /// Oldenburg Speech Test
        /// </summary>
        public const string OldenburgTest = "OldenburgTest";

        /// <summary>
        /// ANL TEST
        /// </summary>
        public const string ANLTest = "ANLTest";
    }
}
