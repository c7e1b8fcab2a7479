using System.IO;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.Configuration;
using IxbeVel.MediaConfiguration;
using NUnit.Framework;

namespace Vsm.Tests
{
    /// <summary>
    /// The VSM settings and sounds shipped in the installation folder (VsmCommon.config,
    /// en\VsmLanguageSpecific.config, Soundlib\VSM), read through the plug-in's configuration.
    /// </summary>
    [TestFixture]
    public class VsmShippedDataTests
    {
        // Job: a calibration (probe tube, reference microphone, speaker, headphone) plays the sound
        // VsmCommon.config names, relative to the service's folder, at the file's level re full
        // scale; the NAL-NL1 simulation takes the three crossover frequencies. Without the file the
        // names were null (ArgumentNullException) and the crossovers 0.
        [Test]
        public void CalibrationSoundsAndCrossoversComeFromVsmCommonConfig()
        {
            var configuration = new Configuration();
            var calibration = configuration.ReadOnlyConfiguration.Calibration;
            string folder = Path.GetDirectoryName(typeof(BriteMex.Plugin.Vsm.Logic.ServiceInterface.VsmServiceInterface).Assembly.Location);
            foreach (string file in new[] { calibration.TubeCalibrationFile, calibration.RefMicCalibrationFile,
                                            calibration.SpeakerCalibrationFile, calibration.HeadphoneCalibrationFile })
                Assert.IsTrue(File.Exists(Path.Combine(folder, file)), file);
            Assert.AreEqual(-20.0, calibration.TubeCalibrationFileDbOfFullScale);

            var crossovers = configuration.ReadOnlyConfiguration.InstrumentSimulatorSetup.CrossOverFrequencies;
            Assert.That(crossovers[0], Is.GreaterThan(0).And.LessThan(crossovers[1]));
            Assert.That(crossovers[2], Is.GreaterThan(crossovers[1]));
        }

        // Job: a measurement with no sound selected plays the first sound of the language-specific
        // DefaultSoundPath folder; its .mcf names a sound file beside it (FileSelection threw
        // ArgumentNullException on every read without the file).
        [Test]
        public void UnselectedSoundIsTheFirstOfTheDefaultSoundFolder()
        {
            string mcf = new Configuration().SpeechMappingMeasurementSettings.FileSelection;
            Assert.IsNotNull(mcf);
            var media = (MediaConfiguration)XmlHelper.GetObject(mcf, typeof(MediaConfiguration));
            Assert.IsTrue(File.Exists(Path.Combine(Path.GetDirectoryName(mcf), media.Sounds[0].File)));
        }

        // Job: the user clears the chosen sound (an empty name); the measurement plays the default
        // sound again, not the sound chosen before.
        [Test]
        public void ClearedSoundSelectionFallsBackToTheDefaultSound()
        {
            var settings = new Configuration().SpeechMappingMeasurementSettings;
            string defaultSound = settings.FileSelection;
            string chosen = Path.ChangeExtension(defaultSound, ".wav");
            settings.FileSelection = chosen;
            Assert.AreEqual(chosen, settings.FileSelection);

            settings.FileSelection = string.Empty;
            Assert.AreEqual(defaultSound, settings.FileSelection);
        }
    }
}
