using System;
using System.IO;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.UI;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Vsm.Data.Configuration;
using NUnit.Framework;

namespace Vsm.Tests
{
    /// <summary>
    /// The VSM parts' error paths and windows that read their string tables: without the tables
    /// each first lookup threw TypeInitializationException (OdsResourceManager) or
    /// MissingManifestResourceException instead of the message.
    /// </summary>
    [TestFixture]
    public class VsmMessagesTests
    {
        // Editing an audiogram: a level out of range and deleting where no point is are refused
        // with their messages (227).
        [Test]
        public void AudiogramEditsOutOfRangeAreRefusedWithTheirMessage()
        {
            var range = Assert.Throws<ArgumentOutOfRangeException>(() => new TonePoint(1000, 40000));
            StringAssert.Contains("The level is out of range.", range.Message);
            var curve = new ToneAudiogramCurve(new[] { new TonePoint(1000, 200, true) });
            var missing = Assert.Throws<UndeletableException>(() => curve.DeletePoint(2000));
            Assert.AreEqual("The point does not exist.", missing.Message);
        }

        // The firmware upgrade refuses an image file too short to be one (506); a simulation delay
        // outside 0 or 5..200 ms is refused with its range (520).
        [Test]
        public void InvalidFirmwareFileAndOptionValueAreRefusedWithTheirMessage()
        {
            string file = Path.GetTempFileName();
            try
            {
                var invalid = Assert.Throws<Exception>(() => new BinaryImageFile(file, DeviceType.VSM1));
                Assert.AreEqual("Invalid file format", invalid.Message);
            }
            finally
            {
                File.Delete(file);
            }
            var delay = Assert.Throws<ArgumentOutOfRangeException>(() => new VsmMeasurementAdvanced().SimulationDelay = 3);
            StringAssert.StartsWith("The value must be 0 or between 5 and 200.", delay.Message);
        }

        // View > Legends on top: the legend window borrows the legend and opens with its title (514).
        [Test, RequiresSTA]
        public void LegendOnTopWindowOpensWithItsTitle()
        {
            using (var window = new FftLegendBoxOnTop(new ControlHandler(new FftLegendBox())))
                Assert.AreEqual("Legend", window.Text);
        }
    }
}
