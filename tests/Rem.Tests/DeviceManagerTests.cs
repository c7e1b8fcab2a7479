/*
 * Builds a device manager on a fresh default configuration, storage and normative area, selects a
 * device and asks it to connect. The outcome is reported asynchronously through OnConnected, so
 * the test waits on a ManualResetEvent for up to five seconds and then checks that the connection
 * failed and was not kept.
 */
using System.Threading;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using NUnit.Framework;
using Resolution = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution;

namespace Rem.Tests
{
    [TestFixture]
    public class DeviceManagerTests
    {
        // Connecting the REM measuring device (481's device manager on 510's base, the simulated
        // unit): the FreeFit is only used with its device licence; without one in
        // freefitlicense.config and no key given, the connection is refused and dropped.
        [Test]
        public void FreeFitWithoutItsDeviceLicenceIsNotConnected()
        {
            var configuration = new Configuration();
            var persisted = configuration.PersistedConfiguration;
            // The runtime state is disposed in finally, so it is released even when an assertion
            // fails.
            var runtimeState = new RuntimeState(configuration, null, null, null, () => { });
            var parameters = new MeasurementParameters(new Storage(), persisted.TubeCalibration,
                persisted.RoomCalibration.RoomCalibration161Left, persisted.RoomCalibration.RoomCalibration161Right,
                1000, runtimeState, new Curve(Resolution.R21));
            var deviceManager = new DeviceManager(parameters, null, new ProbeTubeCalibrationNormativeArea());
            try
            {
                // Nullable, so a missing report is told apart from a reported failure.
                bool? success = null;
                var done = new ManualResetEvent(false);
                object deviceError = null;
                deviceManager.OnConnected += (sender, e) => { success = e.Success; done.Set(); };
                deviceManager.OnDeviceError += (sender, e) => deviceError = e;
                deviceManager.SelectedDevice = new DeviceInfo { Name = "FreeFit", SerialNumber = "4711" };

                deviceManager.Connect(false);

                Assert.IsTrue(done.WaitOne(5000));
                Assert.AreEqual(false, success);
                Assert.IsFalse(deviceManager.IsConnected(false));
                // A refused connection is reported only through OnConnected with Success false,
                // not as a device error.
                Assert.IsNull(deviceError);
            }
            finally
            {
                runtimeState.Dispose();
            }
        }
    }
}
