using System;
using BriteMex.Plugin.Rem.Data.Configuration;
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

            Assert.Throws<ArgumentOutOfRangeException>(() => button.MPOCouplerSoundLeveldB = 95);
            Assert.AreEqual(90d, button.MPOCouplerSoundLeveldB);
        }

        [Test]
        public void FreeStylePlayButtonRefusesTheSnapshotFunction()
        {
            var button = new FreeStylePlayButtonConfig();

            Assert.Throws<ArgumentOutOfRangeException>(() => button.ButtonFunction = ButtonFunction.SnapShot);
        }
    }
}
