using System.IO;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Utility;
using NUnit.Framework;

namespace Rem.Tests
{
    /// <summary>
    /// The REM sound library and calibration sounds shipped in the installation folder (477 .mcf and
    /// .wav files, 481 Chirp.wav, 494 RemGeneral.config), as the REM service reads them: a REAR button
    /// finds its default ISTS sound (the lookup threw with no REAR entry) and, as an MPO button, the
    /// third-octave sweep; each calibration sound RemGeneral.config names is a file there.
    /// </summary>
    [TestFixture]
    public class RemSoundLibraryTests
    {
        [Test]
        public void RearButtonsFindTheirSoundsAndTheCalibrationSoundsAreInstalled()
        {
            var service = new RemServiceInterface(null, null, null, null, null, null, null);

            var rear = service.Configuration.RearMeasurementSettings.RearButtonConfig[0];
            Assert.AreEqual("ISTS_16bit_60sec.wav", rear.McfId);
            FileAssert.Exists(rear.Sound.SoundFilename);

            rear.ButtonFunctionType = ButtonFunctionType.MPO;
            var sweep = ((IButtonConfig)rear).Sound;
            Assert.AreEqual("ThirdOctSweep.wav", sweep.McfId);
            FileAssert.Exists(sweep.SoundFilename);

            var calibration = service.Configuration.ReadOnly.Calibration;
            foreach (var file in new[] { calibration.TubeCalibrationFile, calibration.RefMicCalibrationFile, calibration.SpeakerCalibrationFile, calibration.ChirpCalibrationFile })
                FileAssert.Exists(Path.Combine(InstalledInfo.BaseDirectory, file));
        }
    }
}
