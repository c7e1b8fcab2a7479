namespace IxbeVel.Hit.HitPresentation {
    /// <summary>
    /// Generic control of HIT resources
    /// </summary>
    public class HITResources {
        /// <summary>
        /// Ear
        /// </summary>
        public const string EAR_SETTING_KEY = "Ear";

        /// <summary>
        /// GainOffset
        /// </summary>
        public const string GAIN_OFFSET_KEY = "GainOffset";

        /// <summary>
        /// SplLevelRange
        /// </summary>
        public const string SPL_LEVEL_RANGE_KEY = "SplLevelRange";

        /// <summary>
        /// HeaderText
        /// </summary>
        public const string HEADER_TEXT_KEY = "HeaderText";

        /// <summary>
        /// ShowOnlyIfContent
        /// </summary>
        public const string SHOW_ONLY_IF_CONTENT_KEY = "ShowOnlyIfContent";
    }
}
