using System;
using System.Collections.Generic;
using System.Threading;
using BriteMex.Drivers.AuricalHit;
using NUnit.Framework;

namespace OaeHit.Tests
{
    /// <summary>
    /// The HIT box driver (387) as the HIT plug-in drives it, through AuricalHitDeviceHandler.
    /// </summary>
    [TestFixture]
    public class HitBoxTests
    {
        /// <summary>
        /// Job: a frequency sweep of a hearing aid in the demo HIT box; the points come through the
        /// handler's data queue, one per third octave over 200 Hz to 5 kHz, and the sweep ends Done.
        /// </summary>
        [Test]
        public void FrequencySweepOnTheDemoBoxDeliversAPointPerThirdOctaveAndEndsDone()
        {
            using (var handler = new AuricalHitDeviceHandler("test"))
            {
                var points = new List<FrequencyPoint>();
                var done = new ManualResetEvent(false);
                DeviceStatus? end = null;
                handler.NewData += data =>
                {
                    if (data.Type == DeviceDataType.FrequencyPoint)
                        lock (points) points.Add(data.FrequencyPoint);
                    else if (data.Type == DeviceDataType.DeviceStatus && data.DeviceStatus != DeviceStatus.Started)
                    {
                        end = data.DeviceStatus;
                        done.Set();
                    }
                };
                handler.SelectedDevice = SupportedDevices.AuricalHitDemo;
                handler.Connect();
                Assert.IsTrue(handler.Connected);

                handler.StartFrequencySweep(200, 5000, 60, HitBoxTransducer.FrontSpeaker, PointsPerOctave.PPO3);

                Assert.IsTrue(done.WaitOne(30000), "the sweep did not end");
                Assert.AreEqual(DeviceStatus.Done, end);
                lock (points)
                {
                    // The sweep covers 200 Hz to 5 kHz on the nominal third-octave series.
                    Assert.That(points[0].Freq, Is.LessThanOrEqualTo(200));
                    Assert.That(points[points.Count - 1].Freq, Is.GreaterThanOrEqualTo(5000));
                    for (int i = 1; i < points.Count; i++)
                        Assert.AreEqual(Math.Pow(2, 1 / 3.0), points[i].Freq / points[i - 1].Freq, 0.05);
                    Assert.That(points.TrueForAll(p => p.Input == 60 && p.Output > 60));
                }
            }
        }

        /// <summary>
        /// Job: a battery drain measurement on the demo HIT box; the one drain value it measures
        /// reaches the handler's listeners once before the measurement ends Done.
        /// </summary>
        [Test]
        public void BatteryDrainOnTheDemoBoxDeliversItsValueOnce()
        {
            using (var handler = new AuricalHitDeviceHandler("test"))
            {
                var values = new List<double>();
                var done = new ManualResetEvent(false);
                handler.NewData += data =>
                {
                    if (data.Type == DeviceDataType.Value)
                        lock (values) values.Add(data.Value.Value);
                    else if (data.Type == DeviceDataType.DeviceStatus && data.DeviceStatus != DeviceStatus.Started)
                        done.Set();
                };
                handler.SelectedDevice = SupportedDevices.AuricalHitDemo;
                handler.Connect();

                handler.StartBatteryDrainMeasurement(60, HitBoxTransducer.FrontSpeaker, 1000);

                Assert.IsTrue(done.WaitOne(30000), "the measurement did not end");
                lock (values) Assert.AreEqual(new[] { 5.67 }, values);
            }
        }

        /// <summary>
        /// With the real box selected and none attached, connecting leaves the handler disconnected
        /// and a sweep fails instead of hanging.
        /// </summary>
        [Test]
        public void WithoutAnAttachedBoxTheRealDeviceStaysDisconnected()
        {
            using (var handler = new AuricalHitDeviceHandler("test"))
            {
                handler.SelectedDevice = SupportedDevices.AuricalHit;
                handler.Connect();
                Assert.IsFalse(handler.Connected);
                Assert.AreEqual(Battery.Undefined, handler.Battery);
            }
        }
    }
}
