namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the common OAE screens, read from StringResources.resx.
    /// </summary>
    internal class StringResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BriteMex.Plugin.Oae.UI.UiCommon.StringResources", typeof(StringResources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string StrDeviceNotConnected
        {
            get { return ResourceManager.GetString("StrDeviceNotConnected", Culture); }
        }

        internal static string cm3
        {
            get { return ResourceManager.GetString("cm3", Culture); }
        }

        internal static string strButton
        {
            get { return ResourceManager.GetString("strButton", Culture); }
        }

        internal static string strCalibrationDate
        {
            get { return ResourceManager.GetString("strCalibrationDate", Culture); }
        }

        internal static string strCalibrationExpired
        {
            get { return ResourceManager.GetString("strCalibrationExpired", Culture); }
        }

        internal static string strCapability
        {
            get { return ResourceManager.GetString("strCapability", Culture); }
        }

        internal static string strClipboardCurveNumber
        {
            get { return ResourceManager.GetString("strClipboardCurveNumber", Culture); }
        }

        internal static string strClipboardCurveTimeStamp
        {
            get { return ResourceManager.GetString("strClipboardCurveTimeStamp", Culture); }
        }

        internal static string strClipboardDataType
        {
            get { return ResourceManager.GetString("strClipboardDataType", Culture); }
        }

        internal static string strClipboardEar
        {
            get { return ResourceManager.GetString("strClipboardEar", Culture); }
        }

        internal static string strClipboardTest
        {
            get { return ResourceManager.GetString("strClipboardTest", Culture); }
        }

        internal static string strClipboardTimeCopied
        {
            get { return ResourceManager.GetString("strClipboardTimeCopied", Culture); }
        }

        internal static string strClipboardTitle
        {
            get { return ResourceManager.GetString("strClipboardTitle", Culture); }
        }

        internal static string strClipboardVersion
        {
            get { return ResourceManager.GetString("strClipboardVersion", Culture); }
        }

        internal static string strCorrelation
        {
            get { return ResourceManager.GetString("strCorrelation", Culture); }
        }

        internal static string strDP
        {
            get { return ResourceManager.GetString("strDP", Culture); }
        }

        internal static string strDPandTE
        {
            get { return ResourceManager.GetString("strDPandTE", Culture); }
        }

        internal static string strDSPFirmwareVersion
        {
            get { return ResourceManager.GetString("strDSPFirmwareVersion", Culture); }
        }

        internal static string strDataBothEarsWriteProtected
        {
            get { return ResourceManager.GetString("strDataBothEarsWriteProtected", Culture); }
        }

        internal static string strDbSpl
        {
            get { return ResourceManager.GetString("strDbSpl", Culture); }
        }

        internal static string strDeviceErrorOccured
        {
            get { return ResourceManager.GetString("strDeviceErrorOccured", Culture); }
        }

        internal static string strFirmwareVersion
        {
            get { return ResourceManager.GetString("strFirmwareVersion", Culture); }
        }

        internal static string strHz
        {
            get { return ResourceManager.GetString("strHz", Culture); }
        }

        internal static string strInterfaceDLLVersion
        {
            get { return ResourceManager.GetString("strInterfaceDLLVersion", Culture); }
        }

        internal static string strLeft
        {
            get { return ResourceManager.GetString("strLeft", Culture); }
        }

        internal static string strLeftAndRight
        {
            get { return ResourceManager.GetString("strLeftAndRight", Culture); }
        }

        internal static string strNA
        {
            get { return ResourceManager.GetString("strNA", Culture); }
        }

        internal static string strNoLicenseDP
        {
            get { return ResourceManager.GetString("strNoLicenseDP", Culture); }
        }

        internal static string strNone
        {
            get { return ResourceManager.GetString("strNone", Culture); }
        }

        internal static string strOk
        {
            get { return ResourceManager.GetString("strOk", Culture); }
        }

        internal static string strProbeFitFailedEndMeasurement
        {
            get { return ResourceManager.GetString("strProbeFitFailedEndMeasurement", Culture); }
        }

        internal static string strProbeFitFailedStartMeasurement
        {
            get { return ResourceManager.GetString("strProbeFitFailedStartMeasurement", Culture); }
        }

        internal static string strProbeOccluded
        {
            get { return ResourceManager.GetString("strProbeOccluded", Culture); }
        }

        internal static string strProbeOutsideEarCanal
        {
            get { return ResourceManager.GetString("strProbeOutsideEarCanal", Culture); }
        }

        internal static string strRight
        {
            get { return ResourceManager.GetString("strRight", Culture); }
        }

        internal static string strSerialNumber
        {
            get { return ResourceManager.GetString("strSerialNumber", Culture); }
        }

        internal static string strSwapOperationFailed
        {
            get { return ResourceManager.GetString("strSwapOperationFailed", Culture); }
        }

        internal static string strTE
        {
            get { return ResourceManager.GetString("strTE", Culture); }
        }

        internal static string strUnknown
        {
            get { return ResourceManager.GetString("strUnknown", Culture); }
        }

        internal static string strNewDataSet
        {
            get { return ResourceManager.GetString("strNewDataSet", Culture); }
        }

        internal static string strNewDataSetQuestion
        {
            get { return ResourceManager.GetString("strNewDataSetQuestion", Culture); }
        }

        internal static string strYes
        {
            get { return ResourceManager.GetString("strYes", Culture); }
        }

        internal static string strNo
        {
            get { return ResourceManager.GetString("strNo", Culture); }
        }

        internal static string strOn
        {
            get { return ResourceManager.GetString("strOn", Culture); }
        }

        internal static string strOff
        {
            get { return ResourceManager.GetString("strOff", Culture); }
        }
    }
}
