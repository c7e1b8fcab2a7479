namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>The messages of the REM service interface, read from StringResource.resx.</summary>
    internal static class StringResource
    {
        private static readonly global::System.Resources.ResourceManager resourceManager =
            new global::System.Resources.ResourceManager("BriteMex.Plugin.Rem.Logic.ServiceInterface.StringResource", typeof(StringResource).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AuricalSoundCardIsNotLicensed { get { return resourceManager.GetString("AuricalSoundCardIsNotLicensed", Culture); } }
        internal static string REMModeNotSupported { get { return resourceManager.GetString("REMModeNotSupported", Culture); } }
        internal static string strAsymmetryDetected { get { return resourceManager.GetString("strAsymmetryDetected", Culture); } }
        internal static string strAsymmetryExceedLimit { get { return resourceManager.GetString("strAsymmetryExceedLimit", Culture); } }
        internal static string strAudiogramDataType { get { return resourceManager.GetString("strAudiogramDataType", Culture); } }
        internal static string strBoth { get { return resourceManager.GetString("strBoth", Culture); } }
        internal static string strCopyRecdLeftToRight { get { return resourceManager.GetString("strCopyRecdLeftToRight", Culture); } }
        internal static string strCopyRecdRightToLeft { get { return resourceManager.GetString("strCopyRecdRightToLeft", Culture); } }
        internal static string strDefaultSoundCardSelected { get { return resourceManager.GetString("strDefaultSoundCardSelected", Culture); } }
        internal static string strDeleteAllRemCurves { get { return resourceManager.GetString("strDeleteAllRemCurves", Culture); } }
        internal static string strDeleteRemCurve { get { return resourceManager.GetString("strDeleteRemCurve", Culture); } }
        internal static string strErrorMediaConfigurationFile { get { return resourceManager.GetString("strErrorMediaConfigurationFile", Culture); } }
        internal static string strExpiredCalibrationBoth { get { return resourceManager.GetString("strExpiredCalibrationBoth", Culture); } }
        internal static string strExpiredCalibrationLeft { get { return resourceManager.GetString("strExpiredCalibrationLeft", Culture); } }
        internal static string strExpiredCalibrationRight { get { return resourceManager.GetString("strExpiredCalibrationRight", Culture); } }
        internal static string strGetOldRecdData { get { return resourceManager.GetString("strGetOldRecdData", Culture); } }
        internal static string strHitBoxAsDefaultSoundCard { get { return resourceManager.GetString("strHitBoxAsDefaultSoundCard", Culture); } }
        internal static string strLastAction { get { return resourceManager.GetString("strLastAction", Culture); } }
        internal static string strLeft { get { return resourceManager.GetString("strLeft", Culture); } }
        internal static string strLeftProbe { get { return resourceManager.GetString("strLeftProbe", Culture); } }
        internal static string strMediaConfigurationFileNoSounds { get { return resourceManager.GetString("strMediaConfigurationFileNoSounds", Culture); } }
        internal static string strMediaConfigurationFileNotFound { get { return resourceManager.GetString("strMediaConfigurationFileNotFound", Culture); } }
        internal static string strNOAHDescriptionFormatString { get { return resourceManager.GetString("strNOAHDescriptionFormatString", Culture); } }
        internal static string strAboutDevice { get { return resourceManager.GetString("strAboutDevice", Culture); } }
        internal static string strAboutDeviceAddress { get { return resourceManager.GetString("strAboutDeviceAddress", Culture); } }
        internal static string strAboutDeviceName { get { return resourceManager.GetString("strAboutDeviceName", Culture); } }
        internal static string strAboutDeviceProbe { get { return resourceManager.GetString("strAboutDeviceProbe", Culture); } }
        internal static string strAboutDeviceSerial { get { return resourceManager.GetString("strAboutDeviceSerial", Culture); } }
        internal static string strNoDeviceSelected { get { return resourceManager.GetString("strNoDeviceSelected", Culture); } }
        internal static string strNoRecording { get { return resourceManager.GetString("strNoRecording", Culture); } }
        internal static string strNoRemDeviceDefined { get { return resourceManager.GetString("strNoRemDeviceDefined", Culture); } }
        internal static string strNoSoundDeviceDefined { get { return resourceManager.GetString("strNoSoundDeviceDefined", Culture); } }
        internal static string strNone { get { return resourceManager.GetString("strNone", Culture); } }
        internal static string strPlayerNotSetup { get { return resourceManager.GetString("strPlayerNotSetup", Culture); } }
        internal static string strPowerOnRequired { get { return resourceManager.GetString("strPowerOnRequired", Culture); } }
        internal static string strProductName { get { return resourceManager.GetString("strProductName", Culture); } }
        internal static string strRecalculateTarget { get { return resourceManager.GetString("strRecalculateTarget", Culture); } }
        internal static string strRemLeft { get { return resourceManager.GetString("strRemLeft", Culture); } }
        internal static string strRemRight { get { return resourceManager.GetString("strRemRight", Culture); } }
        internal static string strRight { get { return resourceManager.GetString("strRight", Culture); } }
        internal static string strRightProbe { get { return resourceManager.GetString("strRightProbe", Culture); } }
        internal static string strRunWizard { get { return resourceManager.GetString("strRunWizard", Culture); } }
        internal static string strSaveRemCurve { get { return resourceManager.GetString("strSaveRemCurve", Culture); } }
        internal static string strStopUclReached { get { return resourceManager.GetString("strStopUclReached", Culture); } }
        internal static string strSwapRecdData { get { return resourceManager.GetString("strSwapRecdData", Culture); } }
        internal static string strUncalibratedBoth { get { return resourceManager.GetString("strUncalibratedBoth", Culture); } }
        internal static string strUncalibratedLeft { get { return resourceManager.GetString("strUncalibratedLeft", Culture); } }
        internal static string strUncalibratedRight { get { return resourceManager.GetString("strUncalibratedRight", Culture); } }
        internal static string strUnknown { get { return resourceManager.GetString("strUnknown", Culture); } }
        internal static string strUnknownDataType { get { return resourceManager.GetString("strUnknownDataType", Culture); } }
    }
}
