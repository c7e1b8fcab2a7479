using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The data files the audiometry parts read from the installation folder, as shipped with them:
    /// the speech norm data, the hidden cursor of the tone screen, RoomTune's calibration sounds.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudShippedDataTests
    {
        [Test]
        public void TheSpeechGraphsNormCurvesAreReadFromTheShippedNormData()
        {
            // as the speech graph print (431 SpeechGraphBase) and the speech view load the speech view
            // options' curves: the default options name none, a chosen one is found in normdata by its name
            IConfiguration configuration = new Configuration();
            Assert.IsNull(SpeechNormData.Load(configuration.SpeechViewOptions.NormDataCurve1));

            var norm = SpeechNormData.Load("Normal hearing.xml");

            Assert.AreEqual(5, norm.Count);
            // the ruler starts at the curve's 50 % point (score in hundredths of a percent, level in tenths of a dB)
            Assert.AreEqual(200, norm.Single(p => p.score == 5000).intensity);
        }

        [Test]
        public void TheToneScreenHidesTheCursorWithTheShippedOne()
        {
            using (var view = new Control())
            {
                CtrlCursor.Hide(view);
                Assert.AreNotEqual(Cursors.Default, view.Cursor);
                CtrlCursor.Show(view);
                Assert.AreEqual(Cursors.Default, view.Cursor);
            }
        }

        [Test]
        public void ReadingTheReferenceChirpLeavesTheFileFree()
        {
            var file = Functions.GetFileFrom_CalibrationSounds("RT_Chirp_2048_100-16k.wav");
            Functions.ReadWavFile(file);

            // no handle of the read is left open on the file
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None)) { }
        }

        [Test]
        public void RoomTunesCalibrationSignalRecordedThroughAFlatSystemGivesAFlatResponse()
        {
            // the speaker 1 signal as played, taken as the recording (Functions.ReadWavFile keeps the left channel)
            var recorded = Functions.ReadWavFile(Functions.GetFileFrom_CalibrationSounds("RT_PinkNoise_Ch1.wav")).ToArray();

            var response = Functions.Get_FrequencySpectrum_Chirp(recorded);

            // bins of 48000 / 2048 Hz: from 200 Hz to 12 kHz, inside the reference sweep's 100 Hz - 16 kHz
            for (int bin = 9; bin <= 512; bin++)
                Assert.AreEqual(1.0, response[bin], 0.05, "bin " + bin);
        }
    }
}
