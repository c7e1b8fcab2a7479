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
        // The player reads each .mcf media configuration through XmlHelper.GetObject, relative to the
        // install folder: here the shipped VSM sound library's entry.
        [Test]
        public void MediaConfigurationIsReadFromTheInstallFolder()
        {
            var media = (MediaConfiguration)XmlHelper.GetObject(Path.Combine("Soundlib", "VSM", "Pink Noise.mcf"), typeof(MediaConfiguration));
            Assert.AreEqual("Pink noise", media.Description);
            Assert.AreEqual(1, media.Sounds.Count);
            Assert.AreEqual("Pink Noise.wav", media.Sounds[0].File);
            Assert.AreEqual(SignalType.PinkNoise, media.Sounds[0].SignalType);
            Assert.IsNull(XmlHelper.GetObject("VsmTests_missing.mcf", typeof(MediaConfiguration)));
        }

        // A library .mcf without a title is listed under the invalid-format text and its path
        // (without the string table the cache's load of the folder stopped there, losing its sounds).
        [Test]
        public void UntitledMediaConfigurationIsListedAsInvalid()
        {
            string folder = Path.Combine(Path.GetTempPath(), "VsmTests_untitled");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "a.mcf"),
                    "<MediaConfiguration><Sounds><Sound><File>a.wav</File></Sound></Sounds></MediaConfiguration>");
                var cache = new MediaConfigurationCache();
                cache.Initialize(new[] { folder });
                StringAssert.StartsWith("Invalid media configuration file (", cache.GetSound("a.wav").Title);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // A library .mcf that cannot be read is skipped; the other files of the folder are still listed
        // (the load of the folder stopped at the broken file, losing the sounds of the files after it).
        [Test]
        public void UnreadableMediaConfigurationDoesNotHideTheRestOfTheFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "VsmTests_broken");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "a.mcf"), "<MediaConfiguration><Sounds>");
                var names = new[] { "b", "c", "d", "e", "f", "g", "h", "i", "j", "k" };
                foreach (var name in names)
                    File.WriteAllText(Path.Combine(folder, name + ".mcf"),
                        "<MediaConfiguration><Sounds><Sound><File>" + name + ".wav</File><Title>" + name + "</Title></Sound></Sounds></MediaConfiguration>");
                var cache = new MediaConfigurationCache();
                cache.Initialize(new[] { folder });
                Assert.AreEqual(names.Length, cache.GetSounds(Category.Undefined).Count);
            }
            finally
            {
                Directory.Delete(folder, true);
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
