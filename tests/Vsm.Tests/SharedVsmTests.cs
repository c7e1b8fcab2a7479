using System.IO;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using IxbeVel.MediaConfiguration;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class SharedVsmTests
    {
        // The player reads each .mcf media configuration through XmlHelper.GetObject, relative to the install folder.
        [Test]
        public void MediaConfigurationIsReadFromTheInstallFolder()
        {
            const string name = "VsmTests_media.mcf";
            string path = Path.Combine(Path.GetDirectoryName(InstalledInfo.BaseDirectory), name);
            File.WriteAllText(path,
                "<?xml version=\"1.0\"?><MediaConfiguration><Description>Speech</Description><Sounds>" +
                "<Sound><Title>ISTS</Title><File>ists.wav</File><Duration>60.5</Duration><Level>65</Level></Sound>" +
                "</Sounds></MediaConfiguration>");
            try
            {
                var media = (MediaConfiguration)XmlHelper.GetObject(name, typeof(MediaConfiguration));
                Assert.AreEqual("Speech", media.Description);
                Assert.AreEqual(1, media.Sounds.Count);
                Assert.AreEqual("ists.wav", media.Sounds[0].File);
                Assert.AreEqual(65, media.Sounds[0].Level);
                Assert.IsNull(XmlHelper.GetObject("VsmTests_missing.mcf", typeof(MediaConfiguration)));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A device scan result is merged by Bluetooth address; only names with an allowed prefix join the list.
        [Test]
        public void DeviceScanMergeRefreshesKnownDevicesAndFiltersNewOnesByName()
        {
            var list = new DeviceList();
            list.Add(new DeviceInfo { Name = "VIA old", BluetoothAddress = "00:11", ComPort = "COM3" });

            var scan = new DeviceList();
            scan.Add(new DeviceInfo { Name = "VIA old", BluetoothAddress = "00:11", ComPort = "COM9", SerialNumber = "42" });
            scan.Add(new DeviceInfo { Name = "VIA new", BluetoothAddress = "00:22" });
            scan.Add(new DeviceInfo { Name = "Headset", BluetoothAddress = "00:33" });
            list.Merge(scan, new[] { "VIA" });

            Assert.AreEqual(2, list.Count);
            Assert.AreEqual("COM9", list[0].ComPort);
            Assert.AreEqual("42", list[0].SerialNumber);
            Assert.AreEqual("00:22", list[1].BluetoothAddress);
        }

        // The Sparc REM routing names the first channel Ch1 (an alias of front left): a 5.1 card still
        // numbers its outputs by channel-mask bit, so back left is output 4.
        [Test]
        public void OutputChannelsAreNumberedByMaskBit()
        {
            var card = new BriteMex.SoundUtility.DSDevice("Speakers", "USB Audio Device", null);
            card.AvailableSpeakerChannels = (BriteMex.SoundUtility.SpeakerChannels)0x3F;
            var index = card.OutputChannelIndex;
            Assert.AreEqual(6, index.Count);
            Assert.AreEqual(0, index[BriteMex.SoundUtility.SpeakerChannels.Ch1]);
            Assert.AreEqual(4, index[BriteMex.SoundUtility.SpeakerChannels.SPEAKER_BACK_LEFT]);
        }
    }
}
