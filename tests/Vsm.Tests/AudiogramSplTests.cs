using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class AudiogramSplTests
    {
        // The speech map draws the audiogram in ear-canal SPL (511): each threshold gets the ISO 389-7
        // offset plus the ear-simulator correction of its frequency (1000 Hz: 2.6 + 2.0 dB), and an
        // invisible point is put at each table frequency between two thresholds (1500 Hz here).
        [Test]
        public void AudiogramIsShownInSplOnTheSpeechMap()
        {
            var hl = new ToneAudiogramCurve(new[] { new TonePoint(1000, 400, false), new TonePoint(2000, 500, false) });

            var spl = AudiogramHlSplConversion.HlSplCurveConversion(hl, GraphType.HL, GraphType.SPL, HlSplConversionType.ISO_389_7WithKemarCorrection);

            Assert.AreEqual(3, spl.Count);
            Assert.AreEqual(446, spl[0].Level);
            Assert.AreEqual(1500, spl[1].Frequency);
            Assert.IsFalse(spl[1].Visible);
            Assert.AreEqual(605, spl[2].Level);
            Assert.AreEqual(400, AudiogramHlSplConversion.HlSplPointConversion(spl[0], GraphType.SPL, GraphType.HL, HlSplConversionType.ISO_389_7WithKemarCorrection).Level);
        }
    }
}
