using System.Linq;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.GeneralScoreControlNs;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The speech score control's line of text as it is read back from a stored speech point
    /// (LineOfTextList.GetFrom(ISpeechPoint) builds one per stored sentence).
    /// </summary>
    [TestFixture]
    public class LineOfTextTests
    {
        [Test]
        public void ASentenceStoredAsAUnitReloadsScorableAsAWhole()
        {
            var stored = new SpeechSentenceData
            {
                Sentence = "the boy ran home",
                IsScoredAsAUnit = true,
                HasBeenPresented = true,
                ScoreCount = 1
            };

            LineOfText line = LineOfText.GetFrom(stored);

            Assert.AreEqual(ScoreState.Correct, line.ScoreState);
            // Its words take the score of the whole line, so a click can change it again.
            Assert.IsTrue(line.Count > 0);
            Assert.IsTrue(line.All(item => item.IsScorable));
        }
    }
}
