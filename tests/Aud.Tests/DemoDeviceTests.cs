/*
 * Drives DemoDevice through the same command objects a caller gets from its services. SetUp
 * connects it and executes its own IAudiometerInitCommand, and TearDown disconnects it. Settings
 * go in by passing a MeasurementSettings to the set command's SetMeasurementSettings and come back
 * through the get command's MeasurementSettings property. One test shows the set call refuses a
 * field the device decides itself; another shows a frequency off the valid grid moved to the
 * nearest valid one.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The demo audiometer (the device DeviceBase starts with): connect and initialize it as
    /// DeviceBase.InitDevice does, then the measurement settings set through its command and read
    /// back through its other command.
    /// </summary>
    [TestFixture]
    public class DemoDeviceTests
    {
        private DemoDevice device;

        [SetUp]
        public void Connect()
        {
            device = new DemoDevice();
            device.Connect();
            // The init command comes from the device and is executed on it, so every test starts
            // from an initialised device.
            device.Execute((IAudiometerInitCommand)device.GetService(typeof(IAudiometerInitCommand)));
        }

        [TearDown]
        public void Disconnect()
        {
            device.Disconnect();
        }

        [Test]
        public void ConnectOffersTheAudiometerCommands()
        {
            Assert.IsTrue(device.Connected);
            Assert.IsNotNull(device.GetService(typeof(IAudiometerInitCommand)));
            Assert.IsNotNull(device.GetService(typeof(IGetDeviceInfoCommand)));
            Assert.IsNotNull(device.GetService(typeof(IGetMeasurementSettingsCommand)));
            Assert.IsNotNull(device.GetService(typeof(ISetMeasurementSettingsCommand)));
            Assert.IsNotNull(device.GetService(typeof(IGetSoundStatusCommand)));
            Assert.IsNotNull(device.GetService(typeof(IAudSoundControl)));
        }

        [Test]
        public void MeasurementSettingsSetAreReadBack()
        {
            var set = (ISetMeasurementSettingsCommand)device.GetService(typeof(ISetMeasurementSettingsCommand));
            var get = (IGetMeasurementSettingsCommand)device.GetService(typeof(IGetMeasurementSettingsCommand));
            // Built with false and used as the change set; each test assigns only the fields it
            // then checks.
            var delta = new MeasurementSettings(false);
            // Both outputs are set to phones. The assertion below checks only that output 1 is a
            // phone, not which side.
            delta.MeasCond.SignalOutput1 = TSignalOutput.PhoneRight;
            delta.MeasCond.SignalOutput2 = TSignalOutput.PhoneLeft;
            delta.TonePoint.Intensity1 = 400;

            set.SetMeasurementSettings(delta);
            // Executing the command after the set call applies it on the device as a caller would.
            device.Execute(set);

            Assert.IsTrue(MeasCondHelper.IsPhone(get.MeasurementSettings.MeasCond.SignalOutput1));
            Assert.AreEqual(400, get.MeasurementSettings.TonePoint.Intensity1);
        }

        [Test]
        public void SettingsOnlyTheDeviceSetsAreRefused()
        {
            var set = (ISetMeasurementSettingsCommand)device.GetService(typeof(ISetMeasurementSettingsCommand));
            var get = (IGetMeasurementSettingsCommand)device.GetService(typeof(IGetMeasurementSettingsCommand));
            var before = get.MeasurementSettings.Audiometer;
            // Audiometer is a field the device sets; asking to change it must throw from
            // SetMeasurementSettings itself.
            var delta = new MeasurementSettings(false) { Audiometer = Audiometers.Sparc };

            Assert.Throws<DeviceException>(() => set.SetMeasurementSettings(delta));
            // The value read afterwards equals the one read before, so the refused request left
            // nothing behind.
            Assert.AreEqual(before, get.MeasurementSettings.Audiometer);
        }

        [Test]
        public void AFrequencyBetweenTheValidOnesIsMovedToTheNearest()
        {
            var set = (ISetMeasurementSettingsCommand)device.GetService(typeof(ISetMeasurementSettingsCommand));
            var get = (IGetMeasurementSettingsCommand)device.GetService(typeof(IGetMeasurementSettingsCommand));
            var delta = new MeasurementSettings(false);
            delta.MeasCond.SignalOutput1 = TSignalOutput.PhoneRight;
            delta.MeasCond.SignalOutput2 = TSignalOutput.PhoneLeft;
            // 1020 Hz lies between valid frequencies. The expected 1000 is the nearest one, 20 Hz
            // away, and it is readable right after the set call without executing the command.
            delta.TonePoint.Freq1 = 1020;

            set.SetMeasurementSettings(delta);

            Assert.AreEqual(1000, get.MeasurementSettings.TonePoint.Freq1);
        }
    }
}
