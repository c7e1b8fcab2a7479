/*
 * Checks button configuration rules of the REM control panel: range checks on setters that leave
 * the old value when they throw, which functions a button type refuses, how connecting and
 * disconnecting switch every configured button, and that a rear MPO button keeps the collection's
 * shared MPO settings through XML serialization.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.UI.Process;
using NUnit.Framework;

namespace Rem.Tests
{
    [TestFixture]
    public class ButtonConfigTests
    {
        [Test]
        public void MpoCouplerLevelIsStoredInTenthsAndLevelsOutsideTheSweepRangeAreRefused()
        {
            var button = new FreeStyleButtonConfig();

            button.MPOCouplerSoundLeveldB = 90;
            Assert.AreEqual(90d, button.MPOCouplerSoundLeveldB);

            // 95 dB lies outside the accepted range; the setter throws and the stored level stays
            // at the earlier 90 dB.
            Assert.Throws<ArgumentOutOfRangeException>(() => button.MPOCouplerSoundLeveldB = 95);
            Assert.AreEqual(90d, button.MPOCouplerSoundLeveldB);
        }

        [Test]
        public void FreeStylePlayButtonRefusesTheSnapshotFunction()
        {
            var button = new FreeStylePlayButtonConfig();

            Assert.Throws<ArgumentOutOfRangeException>(() => button.ButtonFunction = ButtonFunction.SnapShot);
        }

        [Test]
        public void ConnectingAndDisconnectingSwitchEveryConfiguredButtonAndNoOther()
        {
            var buttons = new[] { MeasureButton.Button1, MeasureButton.Button2, MeasureButton.Button3,
                MeasureButton.Button4, MeasureButton.Button5, MeasureButton.Button6 }
                .ToDictionary(b => b, b => (IButtonConfig)new FreeStyleButtonConfig());
            // Six free-style buttons keyed Button1 to Button6; a null first argument is enough for
            // the mode switches checked here.
            var player = new PlayerConfigurationBase(null, buttons);

            player.SetControlPanelInConnectedMode();

            // buttonState must hold exactly the configured keys, all true after connecting and all
            // false after disconnecting.
            CollectionAssert.AreEquivalent(buttons.Keys, player.buttonState.Keys);
            Assert.IsTrue(player.buttonState.Values.All(on => on));

            player.SetControlPanelInDisconnectedMode();

            CollectionAssert.AreEquivalent(buttons.Keys, player.buttonState.Keys);
            Assert.IsFalse(player.buttonState.Values.Any(on => on));
        }

        [Test]
        public void ReadingTheTrackIndexWithoutACdKeepsTheSavedTrack()
        {
            var button = new FreeStyleButtonConfig();
            button.PersistedTrackIndex = 3;

            // Without a CD the track index reads 0, yet that read does not overwrite the persisted
            // index of 3.
            Assert.AreEqual(0, button.CdTrackIndex);
            Assert.AreEqual(3, button.PersistedTrackIndex);
        }

        [Test]
        public void AnMpoRearButtonSavedAsXmlReadsBackWithTheSharedMpoSettings()
        {
            var rear = new RearButtonCollection();
            rear.RearButton2.ButtonFunctionType = ButtonFunctionType.MPO;
            var serializer = new XmlSerializer(typeof(RearButtonCollection));
            var text = new StringWriter();
            serializer.Serialize(text, rear);

            var read = (RearButtonCollection)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.AreEqual(ButtonFunctionType.MPO, read.RearButton2.ButtonFunctionType);
            // After deserialization the rear button's McfId comes from the collection's MpoConfig,
            // so both report the same value.
            Assert.AreEqual(read.MpoConfig.McfId, ((IButtonConfig)read.RearButton2).McfId);
        }
    }
}
