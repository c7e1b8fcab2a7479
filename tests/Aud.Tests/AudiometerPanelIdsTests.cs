using System;
using System.Linq;
using BriteMex.Plugin.Aud;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The spinner ids the test screens pass to the audiometer panel (059 SpinUpDownId): in tone
    /// mode the WPF panel (433 AudiometerPanelWpfVm) answers the two level spinners and the
    /// frequency spinner and throws ArgumentOutOfRangeException for any other id, as the Bekesy and
    /// tinnitus screens did when they opened. Every name is one of the three.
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
    }
}
