using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The tinnitus evaluation grid's texts (423 TinnitusHelper over 427's TinnitusEvalData): the
    /// inhibition characteristic of an ear is shown, and an evaluation can be copied.
    /// </summary>
    [TestFixture]
    public class TinnitusEvaluationTests
    {
        [Test]
        public void TheInhibitionCharacteristicOfAnEvaluationIsShownAndCopied()
        {
            var eval = new TinnitusEvalData();
            eval[TinnitusEar.Left].InhibChar = TinnitusInhibChar.Complete;

            var text = TinnitusHelper.NiceString(eval, TinnitusEar.Left, TinnitusEvalField.InhibitionCharacteristic);

            Assert.AreEqual(TinnitusDataHelper.ToString(TinnitusInhibChar.Complete), text);
            Assert.AreEqual(TinnitusInhibChar.Complete, eval.CloneTyped()[TinnitusEar.Left].InhibChar);
        }

        /// <summary>A pitch matched with narrow-band noise shows its frequency, one matched with white noise the white-noise label.</summary>
        [Test]
        public void APitchMatchShowsItsFrequencyOrTheWhiteNoiseLabel()
        {
            var eval = new TinnitusEvalData();
            eval[TinnitusEar.Left].PitchMatching = new TinnitusMeasCond(TransducerSelection.Phone, RoutingSelection.Left, Signal.NBN_Stimulus, 4000, 40, false);
            eval[TinnitusEar.Right].PitchMatching = new TinnitusMeasCond(TransducerSelection.Phone, RoutingSelection.Right, Signal.WhiteNoise, 4000, 40, false);

            Assert.AreEqual("4000 Hz", TinnitusHelper.NiceString(eval, TinnitusEar.Left, TinnitusEvalField.PitchMatching));
            Assert.AreEqual("WN", TinnitusHelper.NiceString(eval, TinnitusEar.Right, TinnitusEvalField.PitchMatching));
        }
    }
}
