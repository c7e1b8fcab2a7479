using System.IO;
using Jalvetro.AURICALCalibSoundCard.Logic;
using Jalvetro.AURICALCalibSoundCard.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The sound-card calibration tray program (546) as Program.Main joins it: the tray form, its UI logic and the
    /// calibration window over the calibration logic (267) and its persisted configuration (which also keeps what was
    /// last written to the AURICAL's speaker mode).
    /// </summary>
    [TestFixture]
    public class RoomTuneTests
    {
        [Test]
        public void CalibrationValuesComeBackAtNextStartAndAShortPasswordIsRefused()
        {
            var formMain = new FormMain(false);
            var uiLogic = new UI_Logic(formMain, new FormSettings(), new FormSPL());

            // what a calibration leaves: the start gain found on the sound output and the checked microphone, and
            // what it wrote to the AURICAL, which the driver cannot read back (the speaker set-up chosen in Settings,
            // speaker 1 equalized), saved as on exit
            Configuration.PersistedConfiguration.VolumeGainPC = -37.5;
            Configuration.PersistedConfiguration.IsCorrectMicChecked = true;
            Configuration.PersistedConfiguration.SpeakerConfig = SpeakerConfig.Standard;
            Configuration.PersistedConfiguration.EqValid = new[] { true, false };
            Configuration.Save();
            Configuration.PersistedConfiguration = null;

            Assert.AreEqual(-37.5, Configuration.PersistedConfiguration.VolumeGainPC);
            Assert.IsTrue(Configuration.PersistedConfiguration.IsCorrectMicChecked);
            // the set-up Perform calibration measures, and the state the Settings window shows
            Assert.AreEqual(SpeakerConfig.Standard, uiLogic.GetSpeakerConfig());
            Assert.AreEqual(Jalvetro.AURICALCalibSoundCard.UI.Properties.Resources.Msg_ValidSpk1, uiLogic.GetCalibStatus());
            Assert.AreEqual(PasswordValidationResult.Incorrect, uiLogic.ValidatePassword("abc"));
            formMain.Dispose();
        }

        [Test]
        public void OnlyTheStoredPasswordChangesTheCalibrationPassword()
        {
            var formMain = new FormMain(false);
            new UI_Logic(formMain, new FormSettings(), new FormSPL());
            string kept = Communication.Get_MicCalibPassword();
            Communication.Set_MicCalibPassword("calib123");
            try
            {
                Assert.AreEqual(PasswordValidationResult.Incorrect, UI_Logic.ChangePassword("<SUPER_PASSWORD>", "other123"));
                Assert.AreEqual("calib123", Communication.Get_MicCalibPassword());
                Assert.AreEqual(PasswordValidationResult.Correct, UI_Logic.ChangePassword("calib123", "other123"));
                Assert.AreEqual("other123", Communication.Get_MicCalibPassword());
            }
            finally
            {
                Communication.Set_MicCalibPassword(kept);
                formMain.Dispose();
            }
        }
    }
}
