using BriteMex.Plugin;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.VsmTypes;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class RuntimeStateTests
    {
        // Each modality keeps its own ear: speech mapping offers left, right and both ears and
        // starts on both; an ear the modality does not offer falls back to its first valid ear.
        [Test]
        public void EarSelectionFollowsTheModalitysValidEars()
        {
            var runtimeState = new RuntimeState(new Configuration());

            runtimeState.CurrentTestModality = TestModality.SpeechMapping;
            Assert.AreEqual(EarStates.Left | EarStates.Right | EarStates.Both, runtimeState.ValidEarStates[TestModality.SpeechMapping]);
            Assert.AreEqual(EarStates.Both, runtimeState.CurrentEarSelection);

            runtimeState.CurrentEarSelection = EarStates.Left;
            Assert.AreEqual(EarStates.Left, runtimeState.CurrentEarSelection);

            // "No ear" is the simulators' off state; speech mapping does not offer it.
            runtimeState.CurrentEarSelection = EarStates.None;
            Assert.AreEqual(EarStates.Both, runtimeState.CurrentEarSelection);
        }

        // Talk-over needs the simulators' measurement settings; the audiogram has none, so it is off.
        [Test]
        public void TalkOverIsOffForTheAudiogram()
        {
            var runtimeState = new RuntimeState(new Configuration());
            runtimeState.CurrentTestModality = TestModality.Audiogram;
            Assert.IsFalse(runtimeState.TalkOverEnable);
        }
    }
}
