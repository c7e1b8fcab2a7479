/*
 * Runs each of the four measurement types on the simulated USB device in turn, starting each one
 * only after the previous one has ended, and passes every result through RoundTrip. First the test
 * writes a device configuration file for the simulator and waits for the device to become idle;
 * afterwards it disposes the plug-in and deletes the file whatever the outcome. RoundTrip wraps
 * one curve in a container, converts it with the plug-in to a stored action and back, then hands
 * the result to a measurement-data server and checks that the server returns that same curve
 * object.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using BriteMex.Plugin;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.Logic.DeviceControl;
using BriteMex.Plugin.Oae.UI.KernelAdapter;
using BriteMex.Utility;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace OaeHit.Tests
{
    /// <summary>
    /// DP-gram, DP-I/O, TE and SE measured on the simulated device with the options' defaults
    /// (stimulus correction Peak for DP, automatic for TE/SE), which the Noah formats have no value
    /// for, written to Noah through the plug-in and read back, then handed as the session's action to
    /// the measurement-data service the "Oae.MeasurementData" host serves (in-process: Mono's WCF has
    /// no named pipes) and read from it.
    /// </summary>
    [TestFixture]
    public class OaeDefaultOptionsTests
    {
        [Test]
        public void EachTestWithTheDefaultOptionsGoesToNoahAndBack()
        {
            // The simulator reads this file from the installed base directory; only the DP-gram
            // point measure time is set, and every other setting keeps its default.
            var file = Path.Combine(InstalledInfo.BaseDirectory, "OaeTestDevice.xml");
            using (var stream = File.Create(file))
                new XmlSerializer(typeof(TestDeviceConfig)).Serialize(stream, new TestDeviceConfig { DpGramPointMeasureTime = 20 });
            // A default-constructed options object supplies the default stimulus corrections and
            // refresh rate used in the setups.
            var options = new OaeMeasurementOptions();
            var plugin = new PluginAdapter();
            try
            {
                using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
                {
                    // One auto-reset event serves all four runs: each WaitOne consumes the signal,
                    // so every later wait needs its own MeasurementEnded.
                    var ended = new AutoResetEvent(false);
                    device.MeasurementEnded += (s, e) => ended.Set();
                    // Polls every 50 ms for at most 20 s; if the device is still not idle, the
                    // loop simply ends without asserting.
                    var until = DateTime.Now.AddSeconds(20);
                    while (device.DeviceState != DeviceState.Idle && DateTime.Now < until)
                        Thread.Sleep(50);

                    // The start call must return 0; the run then continues on its own and ends by
                    // raising MeasurementEnded.
                    Assert.AreEqual(0, device.StartDpGramMeasurement(new DpGramMeasurementSetup
                    {
                        F2F1Ratio = 1.22, Blocks = 1, SweepsPerBlock = 4, Sweeps = 4, L1 = 65, L2 = 55, LowerFrequency = 1000, UpperFrequency = 4000,
                        PointsPerOctave = PointsPerOctave.Fr_3, StimulusCorrection = options.StimulusCorrection,
                    }, false));
                    // The DP runs get up to 60 s to end, the TE and SE runs 30 s.
                    Assert.IsTrue(ended.WaitOne(60000));
                    // DP-gram and TE go through as left-ear types, DP-I/O and SE as right-ear
                    // ones, so both ears pass through the conversion.
                    RoundTrip(plugin, DataType.DPGram_L, device.GetDpCurve());

                    Assert.AreEqual(0, device.StartDpIoMeasurement(new DpIoMeasurementSetup
                    {
                        F2F1Ratio = 1.22, Blocks = 1, SweepsPerBlock = 4, Sweeps = 4, TestFrequency = 2000, L1Minimum = 40, L1Maximum = 70, L1Step = 10,
                        L2Minimum = 30, L2Maximum = 60, L2Step = 10, StimulusCorrection = options.StimulusCorrection,
                    }, false));
                    Assert.IsTrue(ended.WaitOne(60000));
                    RoundTrip(plugin, DataType.DPIOOAE_R, device.GetDpCurve());

                    Assert.AreEqual(0, device.StartTeMeasurement(new TeMeasurementSetup
                    {
                        NoOfAcceptedSweeps = 40, StimulusLevel = 80, SweepRate = 20.0, StimulusDuration = 80, ArtifactRejectLevel = 40.0,
                        NonLinearStimulus = true, MeasurementRefreshRate = options.MeasurementRefreshRate, StimulusCorrection = options.TeSeStimulusCorrection,
                    }, false));
                    Assert.IsTrue(ended.WaitOne(30000));
                    // TE and SE results are both read with GetTeSeData.
                    RoundTrip(plugin, DataType.TEOAE_L, device.GetTeSeData());

                    Assert.AreEqual(0, device.StartSeMeasurement(new SeMeasurementSetup
                    {
                        NoOfAcceptedSweeps = 40, StimulusLevel = 80, SweepRate = 20.0, StimulusDuration = 80, ArtifactRejectLevel = 40.0,
                        MeasurementMode = SpontaneousMeasurementMode.Async, MeasurementRefreshRate = options.MeasurementRefreshRate,
                        StimulusCorrection = options.TeSeStimulusCorrection,
                    }, false));
                    Assert.IsTrue(ended.WaitOne(30000));
                    RoundTrip(plugin, DataType.SOAE_R, device.GetTeSeData());
                }
            }
            finally
            {
                // Sits in finally so the plug-in is released even after a failed assertion; the
                // device has already been disposed by its using block.
                plugin.Dispose();
                File.Delete(file);
                // A handler finds the file gone, which drops the simulator's cached config (read once
                // per file's presence), so the next test's file is read afresh.
                using (new UsbLiteDeviceHandler()) { }
            }
        }

        /// <summary>
        /// The new() constraint lets the method build a container for any curve type; the cast
        /// after conversion fails if the plug-in returns a container of another type.
        /// </summary>
        static void RoundTrip<T>(PluginAdapter plugin, DataType dataType, T measured) where T : class, new()
        {
            var container = new CurveContainer<T>();
            // The curve goes in slot 0, the only slot checked after the round trip.
            container[0] = measured;
            // The action id's time is later reused as the measurement id's time.
            var actionData = new ActionData(new ActionId(dataType), DateTime.Now, 200, 2, 9658, 0, DateTime.Now, "");
            NoahAction noah = plugin.ToNoah(new BriteMex.Plugin.Action(actionData, container));
            // Converting back must give a container of the same curve type with slot 0 filled.
            var back = (CurveContainer<T>)plugin.FromNoah(noah).MeasurementData;
            Assert.IsNotNull(back[0], dataType.ToString());

            // A new server per round trip, disposed after its check, so curves of different data
            // types never share one server.
            using (var server = new MeasurementDataServer())
            {
                var oaeDataType = OaeDataTypeHelper.OaeDataType(dataType);
                // The converted-back container is handed in under an id built from the data type's
                // OAE type, its ear and the action's time, the form in which a session's action
                // arrives.
                server.ActionChanged(new OaeDataContainer(back, new MeasurementId(oaeDataType, OaeDataTypeHelper.Ear(dataType), actionData.ActionId.DateTime)));
                // AreSame requires the identical object, so the server is expected to store and
                // return the container's curve itself.
                Assert.AreSame(back[0], ((CurveContainer<T>)server.GetAllCurves(oaeDataType, OaeDataTypeHelper.Ear(dataType)).Content)[0]);
            }
        }
    }
}
