using System.Collections.Generic;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// Of the reflex screenings, only the loudest of each signal type is stored (ReflexTests.TestsToStore).
    /// </summary>
    [TestFixture]
    public class ReflexScreeningStoreTests
    {
        [Test]
        public void TheLoudestScreeningOfASignalTypeIsStoredOnce()
        {
            // ReflexSignalType has several names for 500 Hz (Freq500Hz, _500Hz, Frequency500, ...).
            var screening = new ReflexTest(1, Ear.Left, ReflexType.Screening) { StimulusType = ReflexSignalType.Freq500Hz };

            var toStore = new ReflexTests(new List<ReflexTest> { screening }).TestsToStore;

            Assert.AreEqual(1, toStore.Count);
        }
    }
}
