namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Help keywords of the REM screens (the help file's context ids, in the form the shared VSM
    /// HelpInfo (051) uses).
    /// </summary>
    public static class HelpInfo
    {
        public static string strHelpKeywordRecdGuidance { get { return "File=0&ContextId=RecdGuidance"; } }

        public static string strHelpKeywordManualTargets { get { return "File=0&ContextId=ManualTargets"; } }

        public static string strHelpKeywordParkingSensor { get { return "File=0&ContextId=ParkingSensor"; } }

        public static string strHelpKeywordLicense { get { return "File=0&ContextId=License"; } }
    }
}
