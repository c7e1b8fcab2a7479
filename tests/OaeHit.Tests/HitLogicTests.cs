using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using NUnit.Framework;

namespace OaeHit.Tests
{
    /// <summary>
    /// The HIT plug-in's logic (442). Its test and data handlers keep their settings in Config,
    /// whose free-style setups hold WPF colours (System.Windows.Media), so a standard test run
    /// through TestHandler needs WPF and cannot run under Mono; the logic's own calculations can.
    /// </summary>
    [TestFixture]
    public class HitLogicTests
    {
        /// <summary>
        /// Job: the THD shown after a free-style single-tone test, from the measured response: the
        /// power of harmonics 2 to 4 (each with its neighbouring points) against the fundamental's.
        /// A 1 kHz tone at 100 dB with its 2nd harmonic at 80 dB over a 40 dB floor gives 10 %.
        /// </summary>
        [Test]
        public void SingleToneThdComesFromTheHarmonicsAgainstTheFundamental()
        {
            var curve = new List<FrequencyPoint>();
            for (int f = 5000; f >= 500; f -= 100)
            {
                double output = f == 1000 ? 100 : f == 2000 ? 80 : 40;
                curve.Add(new FrequencyPoint(f, 70, output));
            }

            Assert.AreEqual(10.0, Algorithms.FindThdPct(curve, 1000), 0.01);
        }

        /// <summary>
        /// Job: the free-style broadband test plays its sound from the library of the Sounds folder
        /// beside the program: the default McfId, 'Pink Noise.wav', is there with its sound file
        /// (without the library GetSound threw "No sound 'Pink Noise.wav'").
        /// </summary>
        [Test]
        public void BroadbandTestsDefaultSoundIsInTheSoundLibrary()
        {
            var parameters = new FreeStyleFftAvgParameters();
            var sound = parameters.GetSound();
            Assert.AreEqual("Pink Noise", sound.Title);
            Assert.IsTrue(File.Exists(sound.SoundFilename), sound.SoundFilename);
            StringAssert.StartsWith("Pink Noise: ", parameters.ToShortString());
        }

        /// <summary>Saves settings as XML (as the program keeps them) and loads them again.</summary>
        static T SavedAndLoaded<T>(T settings)
        {
            var serializer = new XmlSerializer(typeof(T));
            var text = new StringWriter();
            serializer.Serialize(text, settings);
            return (T)serializer.Deserialize(new StringReader(text.ToString()));
        }

        /// <summary>
        /// Job: a free-style input/output setup with step size 2 is saved and loaded again: it keeps
        /// step size 2 (2 is the default, so it is not written, and the loaded setup starts at 2).
        /// </summary>
        [Test]
        public void FreeStyleInputOutputStepSizeTwoSurvivesSaveAndLoad()
        {
            var parameters = new FreeStyleInputOutputParameters { StepSize = 2 };
            Assert.AreEqual(2, SavedAndLoaded(parameters).StepSize);
        }

        /// <summary>
        /// Job: a free-style input/output setup from 75 to 90 dB is copied into the control panel's
        /// setup (as SetControlPanelSetup does), whose input/output ran from 50 to 70 dB: the
        /// control panel then runs from 75 to 90 dB, not from the old stop of 70.
        /// </summary>
        [Test]
        public void FreeStyleInputOutputSetupCopiedIntoTheControlPanelKeepsItsStart()
        {
            var controlPanel = new FreeStyleInputOutputParameters { StopLevel = 70 };
            controlPanel.Initialize(new FreeStyleInputOutputParameters { StartLevel = 75 });
            Assert.AreEqual(75, controlPanel.StartLevel);
            Assert.AreEqual(90, controlPanel.StopLevel);
        }

        /// <summary>
        /// Job: free-style telecoil and standard sweeps from 200 Hz are saved and loaded again: they
        /// still start at 200 Hz, not at the 125 Hz that a new sweep starts at.
        /// </summary>
        [Test]
        public void FreeStyleSweepsFrom200HzSurviveSaveAndLoad()
        {
            var teleSweep = new FreeStyleTeleSweepParameters { StartFrequency = 200 };
            Assert.AreEqual(200, SavedAndLoaded(teleSweep).StartFrequency);
            var stdSweep = new FreeStyleStdSweepParameters { StartFrequency = 200 };
            Assert.AreEqual(200, SavedAndLoaded(stdSweep).StartFrequency);
        }

        /// <summary>
        /// Job: the settings screen edits its own standard test settings: picking IEC there puts the
        /// IEC defaults into those settings (the OSPL90 sweep runs again by default), and turning the
        /// telecoil MASL run on or off there is passed on to their listeners.
        /// </summary>
        [Test]
        public void StandardTestSettingsTakeTheirOwnStandardsDefaultsAndPassOnMaslChanges()
        {
            var settings = new StdTmMeasSettings();
            settings.OsplFreqRespParameters.RunAsDefault = false;
            settings.HitStandard = SupportedHitStandard.Iec;
            Assert.IsTrue(settings.OsplFreqRespParameters.RunAsDefault);
            settings.HitStandard = SupportedHitStandard.Ansi;

            int changes = 0;
            settings.OptionsChangedId += (sender, e) => changes++;
            settings.TelecoilMaslParameters.RunTelecoilForMaslAsDefault = !settings.TelecoilMaslParameters.RunTelecoilForMaslAsDefault;
            Assert.AreEqual(1, changes);
        }

        /// <summary>
        /// Job: the copy of a side's HIT data that a finished test saves keeps the SPA of the OSPL90
        /// measured for the RTS.
        /// </summary>
        [Test]
        public void CopyOfTheHitDataKeepsTheSpaOfOspl90ForRts()
        {
            var hitData = new HitData(9651, new DateTime(2026, 3, 4, 9, 0, 0)) { SpaOfOspl90ForRts = 112.5 };
            Assert.AreEqual(112.5, ((HitData)hitData.Clone()).SpaOfOspl90ForRts);
        }
    }
}
