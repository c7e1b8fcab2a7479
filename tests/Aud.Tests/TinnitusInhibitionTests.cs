using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The inhibition characteristic chosen in 433's evaluation grid is saved through 423's
    /// TinnitusNoahConverter into the session format and read back.
    /// </summary>
    [TestFixture]
    public class TinnitusInhibitionTests
    {
        [Test]
        public void EveryInhibitionCharacteristicTheScreenOffersIsSavedAndReadBack()
        {
            // The four members the grid's list shows (TinnitusDataHelper.ToString names them).
            foreach (var inhibChar in new[] { TinnitusInhibChar.Complete, TinnitusInhibChar.Partial, TinnitusInhibChar.Reduced, TinnitusInhibChar.Absent })
            {
                var eval = new TinnitusEvalData();
                eval[TinnitusEar.Left].InhibChar = inhibChar;
                var data = new TinnitusData();
                data.AddOrChangeTinnitusEvaluation(eval);

                TinnitusData read = BriteMex.Plugin.Aud.Logic.TinnitusNoahConverter.From(BriteMex.Plugin.Aud.Logic.TinnitusNoahConverter.To(data));

                Assert.AreEqual(inhibChar, read.GetLatestEvaluation()[TinnitusEar.Left].InhibChar);
            }
        }

        [Test]
        public void EveryMaskabilityTheScreenOffersIsSavedAndReadBack()
        {
            // The four members the grid's maskability list shows.
            foreach (var maskability in new[] { TinnitusMaskability.Complete, TinnitusMaskability.Partial, TinnitusMaskability.None, TinnitusMaskability.Exacerbation })
            {
                var eval = new TinnitusEvalData();
                eval[TinnitusEar.Left].Maskability = maskability;
                var data = new TinnitusData();
                data.AddOrChangeTinnitusEvaluation(eval);

                TinnitusData read = BriteMex.Plugin.Aud.Logic.TinnitusNoahConverter.From(BriteMex.Plugin.Aud.Logic.TinnitusNoahConverter.To(data));

                Assert.AreEqual(maskability, read.GetLatestEvaluation()[TinnitusEar.Left].Maskability);
            }
        }
    }
}
