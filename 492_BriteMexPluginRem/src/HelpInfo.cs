/*
 * Exposes one fixed help keyword per REM screen as a static, read-only property whose text pairs a
 * File part with a ContextId part. The class holds no state, so the properties can be read in any
 * order, and each getter returns the same literal text on every call.
 */
namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Help keywords of the REM screens (the help file's context ids, in the form the shared VSM
    /// HelpInfo (051) uses).
    /// </summary>
    public static class HelpInfo
    {
        /// <summary>
        /// Every keyword shares the File=0 part and differs only in its ContextId. A new screen's
        /// keyword follows the same pattern.
        /// </summary>
        public static string strHelpKeywordRecdGuidance { get { return "File=0&ContextId=RecdGuidance"; } }

        public static string strHelpKeywordManualTargets { get { return "File=0&ContextId=ManualTargets"; } }

        public static string strHelpKeywordParkingSensor { get { return "File=0&ContextId=ParkingSensor"; } }

        public static string strHelpKeywordLicense { get { return "File=0&ContextId=License"; } }

        public static string strHelpKeywordCalibrationReferenceMicrophones { get { return "File=0&ContextId=CalibrationReferenceMicrophones"; } }

        public static string strHelpKeywordCalibrationRoom { get { return "File=0&ContextId=CalibrationRoom"; } }

        public static string strHelpKeywordConfigurationWizard { get { return "File=0&ContextId=ConfigurationWizard"; } }

        public static string strHelpKeywordFittingDetails { get { return "File=0&ContextId=FittingDetails"; } }

        public static string strHelpKeywordFreeStyle { get { return "File=0&ContextId=FreeStyle"; } }

        public static string strHelpKeywordNoiseReduction { get { return "File=0&ContextId=NoiseReduction"; } }

        public static string strHelpKeywordOTOairFirmwareUpgrade { get { return "File=0&ContextId=OTOairFirmwareUpgrade"; } }

        /// <summary>
        /// As with every keyword here, the ContextId text is the property name after
        /// strHelpKeyword, spelling included, so the two cannot be told apart by name alone.
        /// </summary>
        public static string strHelpKeywordProbTubeCalibration { get { return "File=0&ContextId=ProbTubeCalibration"; } }

        public static string strHelpKeywordRear { get { return "File=0&ContextId=Rear"; } }

        public static string strHelpKeywordRecd { get { return "File=0&ContextId=Recd"; } }

        public static string strHelpKeywordReur { get { return "File=0&ContextId=Reur"; } }

        public static string strHelpKeywordReferenceAudiogram { get { return "File=0&ContextId=ReferenceAudiogram"; } }

        public static string strHelpKeywordReor { get { return "File=0&ContextId=Reor"; } }

        public static string strHelpKeywordWizardFirmwareUpgrade { get { return "File=0&ContextId=WizardFirmwareUpgrade"; } }
    }
}
