/*
 * Exposes the device library's static IHS_USB_LiteWrapper calls as an IUsbLite instance that
 * reports itself as a Capella device. Every call is made while holding deviceAccessLock, so calls
 * through one instance from several threads reach the library one at a time. LoadDll remembers the
 * library path, which IHSOtoInitialize uses to reload the library and retry once when
 * initialization throws. Most members pass arguments and return codes through unchanged. A few
 * adapt them, turning an integer answer into a bool, a double into an int, or a filled
 * StringBuilder into a string.
 */
using System;
using System.Text;
using System.Runtime.ExceptionServices;
using BriteMex.Diagnostics;
using System.Threading;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>
    /// Implements the IUsbLite interface.
    /// </summary>
    internal class UsbLiteDevice : IUsbLite, IDisposable
    {
        /// <summary>
        /// Path from the last LoadDll call; it is null until LoadDll runs, and IHSOtoInitialize
        /// reuses it when reloading.
        /// </summary>
        string dllLocation;

        void IUsbLite.LoadDll(string dllLocation)
        {
            // The path is stored before loading, so a later retry in IHSOtoInitialize uses it even
            // if this load throws.
            this.dllLocation = dllLocation;
            lock (deviceAccessLock)
            {
                IHS_USB_LiteWrapper.LoadDll(dllLocation);
            }
        }

        /// <summary>
        /// Fixed device identity, matching the fixed Name below.
        /// </summary>
        public BriteMex.Plugin.Oae.Common.Types.DeviceType DeviceType
        {
            get { return BriteMex.Plugin.Oae.Common.Types.DeviceType.Capella; }
        }

        public string Name
        {
            get { return "Capella"; }
        }

        /// <summary>
        /// Lets the catch blocks below receive corrupted-state exceptions, such as access
        /// violations raised in native code, which .NET Framework otherwise does not deliver to
        /// managed catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        int IUsbLite.IHSOtoInitialize(SetupParameters setupParameters)
        {
            lock (deviceAccessLock)
            {
                try
                {
                    return IHS_USB_LiteWrapper.IHSOtoInitialize(setupParameters);
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    try
                    {
                        // Waits 2 s, then unloads and reloads the library from the stored path and
                        // retries once. The lock is held throughout, so other calls on this
                        // instance wait as well.
                        Thread.Sleep(2000);
                        IHS_USB_LiteWrapper.UnloadDll();
                        IHS_USB_LiteWrapper.LoadDll(dllLocation);
                        return IHS_USB_LiteWrapper.IHSOtoInitialize(setupParameters);
                    }
                    catch (Exception ex2)
                    {
                        OdsTrace.Instance.TraceException(ex2);
                        // -1 means both the first attempt and the retry threw.
                        return -1;
                    }
                }
            }
        }

        int IUsbLite.IHSOtoDpTestStart(DpSetUpShort dpSetup, bool doProbeFit)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoDPTestStartShort(dpSetup, doProbeFit);
            }
        }

        int IUsbLite.IHSOtoDPReTestRequest(int dpIndexRequest, int ClearAverage, int ReCalibrate)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoDPReTestRequest(dpIndexRequest, ClearAverage, ReCalibrate);
            }
        }

        int IUsbLite.IHSOtoDpTestResults(DpResult dpTestResult, int index)
        {
            lock (deviceAccessLock)
            {
                // The wrapper takes the index by reference; any value it writes back stays in this
                // local and is not returned.
                int idx = index;
                return IHS_USB_LiteWrapper.IHSOtoDPTestResults(ref idx, dpTestResult);
            }
        }

        int IUsbLite.IHSOtoDpFrequencySpectrum(int frequencyIndex, DpFrequencySpectrum spectrum)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoDPFrequencySpectrum(frequencyIndex, spectrum);
            }
        }

        int IUsbLite.IHSOtoDpTimeData(int frequencyIndex, DpTimeSpectrum spectrum)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoDPTimeData(frequencyIndex, spectrum);
            }
        }

        int IUsbLite.IHSOtoDpTestStop()
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoDPTestStop();
            }
        }

        int IUsbLite.IHSOtoLastMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoLastMeatalResponse(timeSpectrum, frequencySpectrum);
            }
        }

        int IUsbLite.IHSOtoTETestStart(TeSetup teSetup, bool doProbeFit)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoTETestStart(teSetup, doProbeFit);
            }
        }

        int IUsbLite.IHSOtoTETestPause()
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoTETestPause();
            }
        }

        int IUsbLite.IHSOtoTETestContinue()
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoTETestContinue();
            }
        }

        int IUsbLite.IHSOtoTETestResults(TeResult teResult)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoTETestResults(teResult);
            }
        }

        /// <summary>
        /// CC passes by reference, so a value the wrapper writes reaches the caller.
        /// </summary>
        int IUsbLite.IHSOtoSpecialCC(double StartMs, double EndMs, ref double CC)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoSpecialCC(StartMs, EndMs, ref CC);
            }
        }

        int IUsbLite.IHSOtoTEMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoTEMeatalResponse(timeSpectrum, frequencySpectrum);
            }
        }

        int IUsbLite.IHSOtoTETestStop()
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoTETestStop();
            }
        }

        int IUsbLite.IHSOtoSetArtifactRejectLevel(double artifactLevel)
        {
            lock (deviceAccessLock)
            {
                // The level is truncated toward zero before being passed, so 3.9 becomes 3, and it
                // goes to the wrapper's IHSOtoTEUpdateArtLevel entry.
                return IHS_USB_LiteWrapper.IHSOtoTEUpdateArtLevel((int)artifactLevel);
            }
        }

        int IUsbLite.IHSOtoProbeFit(ref double level, ref double measurement, ref double volume)
        {
            lock (deviceAccessLock)
            {
                // The three values pass by reference here and in the two probe fit calls below, so
                // whatever the wrapper writes is visible to the caller.
                return IHS_USB_LiteWrapper.IHSOtoProbeFit(ref level, ref measurement, ref volume);
            }
        }

        int IUsbLite.IHSOtoProbeFitStart(ref double level, ref double measurement, ref double volume)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoProbeFitStart(ref level, ref measurement, ref volume);
            }
        }

        int IUsbLite.IHSOtoProbeFitRead(ref double level, ref double measurement, ref double volume)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoProbeFitRead(ref level, ref measurement, ref volume);
            }
        }

        int IUsbLite.IHSOtoProbeFitFinish()
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoProbeFitFinish();
            }
        }

        bool IUsbLite.IHSOtoDeviceAvailable(StringBuilder dllLocation, ref int productType, ref int deviceSerialNum)
        {
            lock (deviceAccessLock)
            {
                // True only when the wrapper returns exactly 1; any other code reads as false.
                return IHS_USB_LiteWrapper.IHSOtoDeviceAvailable(dllLocation, ref productType, ref deviceSerialNum) == 1;
            }
        }

        int IUsbLite.IHSOtoDeviceStop()
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoDeviceStop();
            }
        }

        string IUsbLite.IHSOtoVer()
        {
            lock (deviceAccessLock)
            {
                // The builder starts empty. The returned text is whatever the wrapper wrote into
                // it, and the wrapper's return value is discarded, as in the two version calls
                // below.
                StringBuilder version = new StringBuilder();
                IHS_USB_LiteWrapper.IHSOtoVer(version);
                return version.ToString();
            }
        }

        string IUsbLite.IHSOtoDSPFileVer()
        {
            lock (deviceAccessLock)
            {
                StringBuilder version = new StringBuilder();
                IHS_USB_LiteWrapper.IHSOtoDSPFileVer(version);
                return version.ToString();
            }
        }

        string IUsbLite.IHSOtoFirmwareVer()
        {
            lock (deviceAccessLock)
            {
                StringBuilder version = new StringBuilder();
                IHS_USB_LiteWrapper.IHSOtoFirmwareVer(version);
                return version.ToString();
            }
        }

        int IUsbLite.IHSOtoFSet()
        {
            lock (deviceAccessLock)
            {
                // Delegates to the wrapper's IHSOtoLicense entry and returns its code unchanged.
                return IHS_USB_LiteWrapper.IHSOtoLicense();
            }
        }

        int IUsbLite.IHSOtoReadEPROMCalibration(IHSOtoCalType iHSOtoCalType)
        {
            lock (deviceAccessLock)
            {
                return IHS_USB_LiteWrapper.IHSOtoReadEPROMCalibration(iHSOtoCalType);
            }
        }

        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// One lock object per instance, created with the instance and held around every wrapper
        /// call above.
        /// </summary>
        object deviceAccessLock = new object();
    }
}
