/*
 * Runs two TE measurements on real hardware with the same default setup, once with the overload
 * flag false and once true. Between steps it polls DeviceState every 100 ms. It waits for Idle
 * before the first start, and it waits while the state is NormalMeasurement before each
 * StopMeasurement.
 */
using System.Resources;
using System.Threading;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using NUnit.Framework;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>Unit tests for DeviceControl</summary>
    /// <remarks>The tests require hardware to run properly.</remarks> 
    [TestFixture]
    [Explicit]
    public class DeviceTest
    {
        /// <summary>Measure TE</summary>
        [Test]
        [Explicit]
        public void TestTEMeasurement()
        {
            //test simpel test measurement using default settings
            var deviceControl = new UsbLiteDeviceControl(new UsbLiteDeviceHandler(false));

            // Nothing starts until the state reads Idle; this loop blocks for as long as it does
            // not.
            while (deviceControl.DeviceState != DeviceState.Idle)
                Thread.Sleep(100);

            var setup = new TeMeasurementSetup
                {
                    NoOfAcceptedSweeps = 150,
                    StimulusLevel = 70,
                    SweepRate = 20.0,
                    NonLinearStimulus = false,
                    StimulusDuration = 75,   
                    ArtifactRejectLevel = 10.0,
                };

            //@Overload =false
            deviceControl.StartTeMeasurement(setup, false);
            // Any state other than NormalMeasurement ends the wait, and StopMeasurement runs
            // before the next start reuses the same setup object.
            while (deviceControl.DeviceState == DeviceState.NormalMeasurement)
                Thread.Sleep(100);
            deviceControl.StopMeasurement();

            //@Overload=true
            deviceControl.StartTeMeasurement(setup, true);
            while (deviceControl.DeviceState == DeviceState.NormalMeasurement)
                Thread.Sleep(100);
            deviceControl.StopMeasurement();
        }
    }
}
