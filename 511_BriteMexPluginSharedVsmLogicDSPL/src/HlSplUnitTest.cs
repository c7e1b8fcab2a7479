/*
 * NUnit tests pinning converted levels for tone curves, single points, symbol points and the
 * FFT-based converter, all using the table with Kemar and monaural corrections. They also check
 * that equal from and to types return the very same instance.
 */
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using NUnit.Framework;
using System;
namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    [TestFixture]
    public class HlSplUnitTest
    {
        /// <summary>
        /// Starts at 100 Hz, below the table's first frequency, to exercise end clamping; inserted
        /// table points shift the output indices.
        /// </summary>
        static private TonePoint[] initialPointsZero = new TonePoint[] {
            new TonePoint(100, 0, false),
            new TonePoint(500, 0, false),
            new TonePoint(1000, 0, false),
            new TonePoint(2000, 0, false),
            new TonePoint(4000, 0, false)
        };
        static private TonePoint[] initialPointsfifty = new TonePoint[] {
            new TonePoint(100, 500, false),
            new TonePoint(500, 500, false),
            new TonePoint(1000, 500, false),
            new TonePoint(2000, 500, false)
        };


        [Test]
        public void TestAudiogramSplHlConversion()
        {
            IToneAudiogramCurve curve = new ToneAudiogramCurve(initialPointsZero);
            var target = AudiogramHlSplConversion.HlSplCurveConversion(curve, GraphType.HI, GraphType.SPL, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            // 100 Hz clamps to the 125 Hz entry: 0+247. Index 1 is the inserted 125 Hz point, and
            // index 2 is the inserted 250 Hz point: 0+110+10+20=140.
            Assert.AreEqual(247, target[0].Level);
            Assert.AreEqual(100, target[0].Frequency);
            Assert.AreEqual(247, target[1].Level);
            Assert.AreEqual(140, target[2].Level);
            target = AudiogramHlSplConversion.HlSplCurveConversion(new ToneAudiogramCurve(initialPointsfifty), GraphType.SPL, GraphType.HI, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            // Subtraction the other way: 500-247=253 and 500-140=360.
            Assert.AreEqual(253, target[0].Level);
            Assert.AreEqual(100, target[0].Frequency);
            Assert.AreEqual(253, target[1].Level);
            Assert.AreEqual(360, target[2].Level);
            target = AudiogramHlSplConversion.HlSplCurveConversion(curve, GraphType.SPL, GraphType.SPL, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            Assert.AreSame(curve, target);
            TonePoint point = new TonePoint(1250, 0, false);
            var converted = AudiogramHlSplConversion.HlSplPointConversion(point, GraphType.HI, GraphType.SPL, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            // 1250 Hz lies between the 66 entry at 1000 and the 76 entry at 1500; the exact 72
            // depends on InterpolateLevel.
            Assert.AreEqual(72, converted.Level);
            var back = AudiogramHlSplConversion.HlSplPointConversion(converted, GraphType.SPL, GraphType.HI, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            // The round trip must land within one of the starting level either way.
            Assert.IsTrue((point.Level + 1 >= back.Level));
            Assert.IsTrue((point.Level - 1 <= back.Level));
        }
        [Test]
        public void TestFftHlSplConversion()
        {
            FftCurve curve = new FftCurve();
            curve[0] = 100;
            curve[80] = 500;
            curve[160] = 1000;
            FftHlSplConversion conv = new FftHlSplConversion(HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            var target = conv.CalculateCurve(curve, GraphType.SPL, GraphType.HI);
            // Expected values are 100-247=-147, 500-66=434 (the 1000 Hz entry) and 1000-175=825
            // (the 10000 Hz entry, 135+20+20).
            Assert.AreEqual(-147,target[0].Level);
            Assert.AreEqual(434, target[80].Level);
            Assert.AreEqual(825, target[160].Level);
            // Index 79 is never set; only a one-step range is asserted for it.
            Assert.IsTrue(target[79].Level <= -66);
            Assert.IsTrue(target[79].Level >= -67);
        }

        [Test]
        public void TestSymbolpointsmSplHlConversion()
        {
            SpeechLetters points = new SpeechLetters();
            points.Add(new SymbolPoint(100, 100,"X"));
            points.Add(new SymbolPoint(1000, 100,"Y"));
            points.Add(new SymbolPoint(2000, 100,"Z"));
            var target = AudiogramHlSplConversion.HlSplCurveConversion(points, GraphType.HI, GraphType.SPL, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            Assert.AreEqual(points.Count,target.Count);
            // HI to SPL: 100+247=347, 100+66=166 and 100+125=225; the reverse direction gives
            // -147, 34 and -25.
            Assert.AreEqual(347, target[0].Level);
            Assert.AreEqual(100, target[0].Frequency);
            Assert.AreEqual(166, target[1].Level);
            Assert.AreEqual(225, target[2].Level);
            target = AudiogramHlSplConversion.HlSplCurveConversion(points, GraphType.SPL, GraphType.HI, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            Assert.AreEqual(points.Count,target.Count);
            Assert.AreEqual(-147, target[0].Level);
            Assert.AreEqual(100, target[0].Frequency);
            Assert.AreEqual(34, target[1].Level);
            Assert.AreEqual(-25, target[2].Level);
            target = AudiogramHlSplConversion.HlSplCurveConversion(points, GraphType.SPL, GraphType.SPL, HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            Assert.AreSame(points, target);
        }
    }
}
