using System.Linq;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using NUnit.Framework;

namespace Rem.Tests
{
    // Job 6: the parking check (488) as the REM service feeds it, one live curve pair (cB, points
    // 1..20) per update; the model values in 488's Constants are placeholders.
    [TestFixture]
    public class ParkingSensorTests
    {
        private static ParkingSensorProgressArgs Feed(double[] refmicDb, double probeMinusRefDb)
        {
            var handler = new ParkingSensorHandler();
            ParkingSensorProgressArgs result = null;
            handler.ParkingSensorProgress += (s, e) => result = e;
            int[] input = new[] { 0 }.Concat(refmicDb.Select(l => (int)(l * 10))).ToArray();
            int[] output = new[] { 0 }.Concat(refmicDb.Select(l => (int)((l + probeMinusRefDb) * 10))).ToArray();
            for (int i = 0; i < Constants.DesiredNumberOfSamples - 1; i++)
                handler.UpdateParkingSenor(input, output);
            Assert.IsNull(result, "no estimate before the window is full");
            handler.UpdateParkingSenor(input, output);
            return result;
        }

        [Test]
        public void SteadyWhiteNoiseAtTheReferenceGivesAnInsecurePushInAtTheModelsMiddlePosition()
        {
            var e = Feed(HelperMethods.GetWhiteNoiseSpectrum(65), 0);

            // zero coefficients score all 22 positions (0..21 mm) alike: the mean is 10.5 mm, the
            // spread (p25 5, p75 16) is broad, so the push-in is the 5th percentile, 0.6 mm
            Assert.AreEqual(ProbeTubePositioningStatus.MustPushIn_PositionInsecure, e.Status);
            Assert.AreEqual(10.5, e.ProbeTubePosition.Value, 1e-9);
            Assert.AreEqual(0.6, e.ProposedPushInDistance.Value, 1e-9);
        }

        [Test]
        public void AReferenceFarFromTheStimulusSpectrumIsUnableToDetect()
        {
            var e = Feed(Enumerable.Repeat(30.0, 20).ToArray(), 0);

            Assert.AreEqual(ProbeTubePositioningStatus.UnableToDetect, e.Status);
        }

        [Test]
        public void AReliabilityBelowSixtyPercentIsUnableToDetect()
        {
            // white noise 5 dB below the stimulus level: the reliability (0..100) is about 4
            var e = Feed(HelperMethods.GetWhiteNoiseSpectrum(60), 0);

            Assert.AreEqual(ProbeTubePositioningStatus.UnableToDetect, e.Status);
        }
    }
}
