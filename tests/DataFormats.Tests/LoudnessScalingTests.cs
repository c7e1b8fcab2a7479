/*
 * Checks the loudness-scaling formats three ways. A 110_1 session written as a binary record and
 * as XML must read back with the same values. A fitted loudness function must pass through its
 * points where its slope flattens. A 100 record converted up to 110_1 must keep only the points
 * before its first gap. Measure fills the first measurement and first frequency of a session from
 * level/loudness pairs, so each test states only its points.
 */
using NUnit.Framework;
using IxbeVel.XmlActionSerializer.Interface;
using LoudnessScaling_100 = BriteMex.Data.LoudnessScaling.LoudnessScaling_100;
using LoudnessScaling_110_1 = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using LoudnessScaling_110_1XML = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML;

namespace DataFormats.Tests
{
    /// <summary>
    /// Loudness scaling: the 110_1 session and its XML form, and a 100 record brought up to 110_1.
    /// </summary>
    [TestFixture]
    public class LoudnessScalingTests
    {
        /// <summary>
        /// Fills the session's first measurement with phone output, NBN signal and 1000 Hz, using
        /// the slots that exist from construction. It writes the pairs in order: 400, 5, 600, 15,
        /// 800, 35 gives raw points (400, 5), (600, 15) and (800, 35). An odd trailing value is
        /// dropped by the integer division. It returns the frequency entry so callers can add
        /// further points.
        /// </summary>
        static LoudnessScaling_100.TLSMeasurementOneFreq Measure(LoudnessScaling_100.LoudnessScalingSession session, params short[] levelLoudness)
        {
            var measurement = session.LoudnessScaling[0];
            measurement.SignalOutput = LoudnessScaling_100.TLSSignalOutput.Phone;
            measurement.Signal = LoudnessScaling_100.TLSSignalType.NBN;
            var freq = measurement.Data[0];
            freq.Frequency = 1000;
            for (int i = 0; i < levelLoudness.Length / 2; i++)
            {
                freq.RawData[i].Level = levelLoudness[2 * i];
                freq.RawData[i].Loudness = levelLoudness[2 * i + 1];
            }
            return freq;
        }

        [Test]
        public void LoudnessScaling110_1Session_ReadsBackEqual_AsRecordAndAsXml()
        {
            var session = new LoudnessScaling_110_1.LoudnessScalingSession();
            Measure(session, 400, 5, 600, 15, 800, 35);

            // Writing the read-back record again must give the same bytes, so no field is lost or
            // changed by a read.
            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<LoudnessScaling_110_1.LoudnessScalingSession>(bytes);
            // The XML path goes through the friendly conversion to the XML type and back to the
            // binary session type, so the loop below checks both copies with the same assertions.
            var xml = (LoudnessScaling_110_1XML.LoudnessScalingSession)((IFriendlyConverter)session).Convert();
            LoudnessScaling_110_1.LoudnessScalingSession fromXml = Records.FromXml<LoudnessScaling_110_1XML.LoudnessScalingSession>(Records.Xml(xml));

            Assert.AreEqual(bytes, Records.Bytes(back));
            foreach (var read in new[] { back, fromXml })
            {
                Assert.AreEqual(LoudnessScaling_100.TLSSignalType.NBN, read.LoudnessScaling[0].Signal);
                Assert.AreEqual(1000, read.LoudnessScaling[0].Data[0].Frequency);
                Assert.AreEqual(3, read.LoudnessScaling[0].Data[0].RawData.Count);
                Assert.AreEqual(35, read.LoudnessScaling[0].Data[0].RawData[2].Loudness);
            }
        }

        /// <summary>
        /// A fit whose upper slope is flatter than its lower one (0.5 CU/dB up to 25 CU, 0.2 CU/dB
        /// above) follows the points through its bend: 25 CU at 67.5 dB, not a value outside 15..35.
        /// </summary>
        [Test]
        public void LoudnessScalingFit_WithAFlatterUpperSlope_RunsThroughItsPointsBetween15And35()
        {
            var function = new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingFunction { Frequency = 1000 };
            foreach (var p in new[] { new short[] { 200, 5 }, new short[] { 400, 15 }, new short[] { 519, 20 }, new short[] { 675, 25 }, new short[] { 869, 30 }, new short[] { 1100, 35 }, new short[] { 1600, 45 } })
                function.Data.Add(new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingPoint(p[0], p[1]));

            // Levels are stored ten times the fit's axis, so the point (675, 25) sits at 67.5,
            // where the fit is checked.
            var fit = function.DataFit;

            // The upper slope must come out below the lower one: the last points rise 10 CU from
            // 1100 to 1600, against 10 CU from 200 to 400 at the bottom.
            Assert.Less(fit.m_hi, fit.m_lo);
            // The fit may miss 25 CU at the bend by at most 1.
            Assert.AreEqual(25.0, fit.F(67.5), 1.0);
        }

        [Test]
        public void LoudnessScaling100Record_ConvertsTo110_1_DroppingPointsAfterAGap()
        {
            var old = new LoudnessScaling_100.LoudnessScalingSession();
            var freq = Measure(old, 400, 5, 600, 15);
            // Index 2 is left unset, so this point at index 3 sits behind a gap.
            freq.RawData[3].Level = 900;
            freq.RawData[3].Loudness = 45;
            old.LoudnessScaling[0].SignalOutput = LoudnessScaling_100.TLSSignalOutput.Fix10;

            // The conversion works on a record read back from its bytes, as a stored one would be.
            var read = Records.Read<LoudnessScaling_100.LoudnessScalingSession>(Records.Bytes(old));
            var converted = LoudnessScaling_110_1.LoudnessScalingSession.FromFormat1XX_X(read);

            var raw = converted.LoudnessScaling[0].Data[0].RawData;
            Assert.AreEqual(15, raw[1].Loudness);
            // Only the two points before the gap survive, and the one at index 3 reads as not
            // valid. The Fix10 output has no 110_1 counterpart in this conversion and becomes
            // Unknown.
            Assert.IsFalse(raw[3].IsValid());
            Assert.AreEqual(2, raw.Count);
            Assert.AreEqual(LoudnessScaling_100.TLSSignalOutput.Unknown, converted.LoudnessScaling[0].SignalOutput);
        }
    }
}
