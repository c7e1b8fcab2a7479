/*
 * Runs a DP-gram acquisition loop against the UsbLiteTestDevice held in the IUsbLite field, rather
 * than against hardware. CreateDpSetup builds a four-point setup, and TestDpGram starts the test
 * with it. TestDpGram then keeps requesting results. While the status is Acquirinq, it fetches the
 * spectrum for the reported point index and passes it, together with the result, to
 * UsbLiteDeviceControl.CreateFrequencySpectrum. The loop stops at the first result whose status is
 * not Acquirinq.
 */
using System.Resources;
using NUnit.Framework;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>Unit test help functionality</summary>
    [TestFixture]
    public class TestDeviceUnitTest
    {
        /// <summary>Test TEDp measurement using IHSO test device</summary>
        public void TestDpGram()
        {
            var deviceControl = new UsbLiteDeviceControl((UsbLiteDeviceHandler)null);
            usbLiteDevice.IHSOtoDpTestStart(CreateDpSetup(), true);
            // Seeding the status with Acquirinq makes the loop body run at least once.
            DpStatus dpStatus = DpStatus.Acquirinq;
            while (dpStatus == DpStatus.Acquirinq)
            {
                // Each pass uses a fresh DpResult filled by IHSOtoDpTestResults, and its DpStatus
                // decides whether the loop continues.
                var dpResult = new DpResult();
                usbLiteDevice.IHSOtoDpTestResults(dpResult, -1);
                dpStatus = dpResult.DpStatus;

                // A spectrum is fetched only for results still acquiring, so the final result that
                // ends the loop gets none.
                if (dpResult.DpStatus == DpStatus.Acquirinq)
                {
                    var frequencySpectrum = new DpFrequencySpectrum();

                    usbLiteDevice.IHSOtoDpFrequencySpectrum(dpResult.DpPointIndex, frequencySpectrum);
                    UsbLiteDeviceControl.CreateFrequencySpectrum(frequencySpectrum, dpResult);
                }
                
            }
        }
        
        /// <summary>Create DP setup</summary>
        /// <returns>Dp setup</returns>
        private DpSetUpShort CreateDpSetup()
        {
            // noOfFrequencies is 4, which matches the four dpPointsSetup entries filled below at
            // indices 0 to 3.
            var setup = new DpSetUpShort
            {
                noOfFrequencies = 4,
                blockCount = 4,
                sweepPerBlock = 8,
                tryCount = 3,
                highToLow = false
            };

            // Every point keeps F1 below F2 at a ratio of about 1.22, and L1 at 65 is 10 above L2
            // at 55. For example, 605.46875 / 498.0468 ≈ 1.216.
            setup.dpPointsSetup[0].F1 = 498.0468;
            setup.dpPointsSetup[0].F2 = 605.46875;
            setup.dpPointsSetup[0].L1 = 65;
            setup.dpPointsSetup[0].L2 = 55;

            setup.dpPointsSetup[1].F1 = 996.09375;
            setup.dpPointsSetup[1].F2 = 1220.703125;
            setup.dpPointsSetup[1].L1 = 65;
            setup.dpPointsSetup[1].L2 = 55;

            setup.dpPointsSetup[2].F1 = 1494.140625;
            setup.dpPointsSetup[2].F2 = 1826.171875;
            setup.dpPointsSetup[2].L1 = 65;
            setup.dpPointsSetup[2].L2 = 55;

            setup.dpPointsSetup[3].F1 = 2001.953125;
            setup.dpPointsSetup[3].F2 = 2441.40625;
            setup.dpPointsSetup[3].L1 = 65;
            setup.dpPointsSetup[3].L2 = 55; 
            return setup;
        }

        /// <summary>
        /// Usb lite device
        /// </summary>
        private IUsbLite usbLiteDevice = new UsbLiteTestDevice();
    }
}
