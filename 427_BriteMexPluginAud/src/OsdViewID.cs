namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// On screen Display (OSD) types 
    /// </summary>
    public enum OsdViewID
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Monitor Channel 1
        /// </summary>
        MonitorChannel1,

        /// <summary>
        /// Monitor Channel 2
        /// </summary>
        MonitorChannel2,

        /// <summary>
        /// Talk Back
        /// </summary>
        TalkBack,

        /// <summary>
        /// Talk Forward
        /// </summary>
        TalkForward,

        /// <summary>
        /// Mic Level
        /// </summary>
        MicLevel,
        // names 423 uses (other version)
        HL_Left = 12288, HL_Right = 12289, Mic = 12290, PC = 12291, Routing = 12292,
        // names 432 uses (other version)
        Undefined = None, Monitor0 = MonitorChannel1, Monitor1 = MonitorChannel2, MicrophoneSensitivity = MicLevel
    };

}
