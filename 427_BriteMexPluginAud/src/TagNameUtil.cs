namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Constant to define Service Property Tags
    /// </summary>
    public static class TagNameUtil
    {
        /// <summary>
        /// Tag Name TextBoxAirBoneGap x
        /// </summary>
        public const string TextBoxAirBoneGap = "TextBoxAirBoneGap";
    }
}
