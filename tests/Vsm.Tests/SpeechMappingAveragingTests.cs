using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Vsm.Logic.DSPLibrary;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class SpeechMappingAveragingTests
    {
        private static FftCurve Flat(int level)
        {
            var curve = new FftCurve();
            for (int i = 0; i < curve.Length; i++)
                curve[i] = level;
            return curve;
        }

        // Speech mapping smooths each live spectrum: the first valid curve seeds the average, then
        // medium averaging weighs the previous output by one half; an invalid curve leaves it as is.
        [Test]
        public void LiveSpectrumIsSmoothedByTheChosenLevel()
        {
            var averaging = new Averaging { AveragingLevel = AveragingLevel.MediumAveraging };
            Assert.AreEqual(820, averaging.Filter(Flat(820))[5].Level);
            Assert.AreEqual(710, averaging.Filter(Flat(600))[5].Level);
            Assert.AreEqual(710, averaging.Filter(new FftCurve())[5].Level);
        }
    }
}
