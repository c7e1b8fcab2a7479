using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The fixed-frequency Bekesy test (432's TransferToNextFreq start, 423's fixed-interval mode):
    /// the points tracked at one frequency are kept and averaged into the tone audiogram.
    /// </summary>
    [TestFixture]
    public class BekesyFixedTestTests
    {
        [Test]
        public void TheFixedTestAveragesItsPointsIntoTheToneAudiogram()
        {
            AudService service = AudService.CleanInstance;
            BekesyDataHandler handler = BekesyDataHandler.Instance;
            handler.ClearBekesyData();
            var measCond = new MeasCond { SignalOutput1 = TSignalOutput.so_ACR, PresentType1 = TPresentType.Steady };

            foreach (short level in new short[] { 300, 400 })
                handler.UpdateBekesyCurves(measCond, new TonePoint(1000, 1000, level, -32767, TPointStatus.Measured, false),
                                           FrequencyUpdateMethod.TransferToNextFreq);
            handler.ConvertToToneAudiogram(FixedFrequencySteadyPulsed.FixedFrequencySteady);

            var audiogram = handler.GetBekesyToneAudiograms().Single();
            Assert.AreEqual(350, audiogram.Curve.Single().Intensity1);
        }
    }
}
