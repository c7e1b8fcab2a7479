// Stands in for the IHS USB-Lite wrapper (IHS_USB_LiteWrapper.dll) over the native OAE device DLL: no such device or DLL exists here, so none is found and every device call fails.
using System;
using System.Text;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>
    /// The calls into the native USB-Lite device DLL. Without the device every call answers the
    /// DLL's failure (-1), and IHSOtoDeviceAvailable answers 0 (no device).
    /// </summary>
    public static class IHS_USB_LiteWrapper
    {
        private const int Failed = -1;

        private static string loadedFrom;

        public static void LoadDll(string dllLocation)
        {
            loadedFrom = dllLocation;
        }

        public static void UnloadDll()
        {
            loadedFrom = null;
        }

        public static int IHSOtoDeviceAvailable(StringBuilder dllLocation, ref int productType, ref int deviceSerialNum)
        {
            productType = 0;
            deviceSerialNum = 0;
            return 0;
        }

        public static int IHSOtoInitialize(SetupParameters setupParameters)
        {
            return Failed;
        }

        public static int IHSOtoDeviceStop()
        {
            return Failed;
        }

        public static int IHSOtoVer(StringBuilder version)
        {
            return Failed;
        }

        public static int IHSOtoDSPFileVer(StringBuilder version)
        {
            return Failed;
        }

        public static int IHSOtoFirmwareVer(StringBuilder version)
        {
            return Failed;
        }

        public static int IHSOtoLicense()
        {
            return Failed;
        }

        public static int IHSOtoReadEPROMCalibration(IHSOtoCalType calType)
        {
            return Failed;
        }

        public static int IHSOtoDPTestStartShort(DpSetUpShort dpSetup, bool doProbeFit)
        {
            return Failed;
        }

        public static int IHSOtoDPReTestRequest(int dpIndexRequest, int clearAverage, int reCalibrate)
        {
            return Failed;
        }

        public static int IHSOtoDPTestResults(ref int index, DpResult dpTestResult)
        {
            return Failed;
        }

        public static int IHSOtoDPFrequencySpectrum(int frequencyIndex, DpFrequencySpectrum spectrum)
        {
            return Failed;
        }

        public static int IHSOtoDPTimeData(int frequencyIndex, DpTimeSpectrum spectrum)
        {
            return Failed;
        }

        public static int IHSOtoDPTestStop()
        {
            return Failed;
        }

        public static int IHSOtoLastMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum)
        {
            return Failed;
        }

        public static int IHSOtoTETestStart(TeSetup teSetup, bool doProbeFit)
        {
            return Failed;
        }

        public static int IHSOtoTETestPause()
        {
            return Failed;
        }

        public static int IHSOtoTETestContinue()
        {
            return Failed;
        }

        public static int IHSOtoTETestResults(TeResult teResult)
        {
            return Failed;
        }

        public static int IHSOtoSpecialCC(double startMs, double endMs, ref double cc)
        {
            return Failed;
        }

        public static int IHSOtoTEMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum)
        {
            return Failed;
        }

        public static int IHSOtoTETestStop()
        {
            return Failed;
        }

        public static int IHSOtoTEUpdateArtLevel(int artifactLevel)
        {
            return Failed;
        }

        public static int IHSOtoProbeFit(ref double level, ref double measurement, ref double volume)
        {
            return Failed;
        }

        public static int IHSOtoProbeFitStart(ref double level, ref double measurement, ref double volume)
        {
            return Failed;
        }

        public static int IHSOtoProbeFitRead(ref double level, ref double measurement, ref double volume)
        {
            return Failed;
        }

        public static int IHSOtoProbeFitFinish()
        {
            return Failed;
        }
    }
}
