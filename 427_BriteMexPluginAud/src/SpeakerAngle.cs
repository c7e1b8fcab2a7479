namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// SpeakerAngle
    /// </summary>
    public enum SpeakerAngle
    {
        /// <summary>
        /// 0 deg
        /// </summary>
        Angle0,
        /// <summary>
        /// 45 deg
        /// </summary>
        Angle45,
        /// <summary>
        /// 90 deg
        /// </summary>
        Angle90,
        /// <summary>
        /// 135 deg
        /// </summary>
        Angle135,
        /// <summary>
        /// 180 deg
        /// </summary>
        Angle180
    };
}
