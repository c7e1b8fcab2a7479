using System;
using System.Linq;
using System.Reflection;
using BriteMex.Plugin.Aud;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The spinner ids the test screens pass to the audiometer panel (059 SpinUpDownId): in tone
    /// mode the WPF panel (433 AudiometerPanelWpfVm) answers the two level spinners and the
    /// frequency spinner and throws ArgumentOutOfRangeException for any other id, as the Bekesy and
    /// tinnitus screens did when they opened. Every name is one of the three.
    /// The panel's frequency display shows the side whose patient response is on as the active one, and
    /// for both responses the colours of the shown channels' routings.
    /// </summary>
    [TestFixture]
    public class AudiometerPanelIdsTests
    {
        [Test]
        public void EverySpinnerIdIsALevelOrTheFrequencySpinner()
        {
            var answered = new[] { SpinUpDownId.Left, SpinUpDownId.Right, SpinUpDownId.Frequency };

            CollectionAssert.IsSubsetOf(Enum.GetValues(typeof(SpinUpDownId)).Cast<SpinUpDownId>().Distinct(), answered);
        }

        [Test]
        public void ALeftOnlyResponseShowsTheLeftSideActive()
        {
            var frequency = new BriteMex.Plugin.Aud.UI.AudiometerPanel.FrequencyControlWpfVm();
            var updaterType = frequency.GetType().Assembly.GetType("BriteMex.Plugin.Aud.UI.AudiometerPanel.PatientResponseGradientUpdater");
            var updater = Activator.CreateInstance(updaterType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { frequency }, null);
            updaterType.GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool?), typeof(bool?) }, null)
                .Invoke(updater, new object[] { true, false });

            Assert.AreEqual(BriteMex.Plugin.Aud.UI.PatientResponseGradient.BothVisibleLeftActive, frequency.ThePrGradient);
        }

        [Test]
        public void BothResponsesShowTheColoursOfTheShownRoutings()
        {
            var frequency = new BriteMex.Plugin.Aud.UI.AudiometerPanel.FrequencyControlWpfVm();
            var updaterType = frequency.GetType().Assembly.GetType("BriteMex.Plugin.Aud.UI.AudiometerPanel.PatientResponseGradientUpdater");
            var updater = Activator.CreateInstance(updaterType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { frequency }, null);
            updaterType.GetMethod("SetRoutingToTheLeft", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(updater, new object[] { true, BriteMex.Plugin.EarStates.LeftOnly });
            updaterType.GetMethod("SetRoutingToTheRight", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(updater, new object[] { true, BriteMex.Plugin.EarStates.RightOnly });
            updaterType.GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool?), typeof(bool?) }, null)
                .Invoke(updater, new object[] { true, true });

            Assert.AreEqual(BriteMex.Plugin.Aud.UI.PatientResponseGradient.BlueWhiteAndRedWhite, frequency.ThePrGradient);
        }
    }
}
