/*
 * Tests the HIT record formats: a 200_2 session written to bytes and read back, and Aurical 0_9
 * HIT records converted by `ToFormat200_2`. `Measure` fills one frequency measurement with a
 * condition and a curve taken from a flat list of values. The conversion tests check how slots and
 * curve points move between the two layouts, and that one slot combination is refused with an
 * exception.
 */
using System;
using NUnit.Framework;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using NorsaVel.NoahDataTypeCodes;
using Hit200_2 = BriteMex.Data.RemHit.Hit200_2;
using AuricalHit_0_9 = BriteMex.Data.RemHit.AuricalHit_0_9;

namespace DataFormats.Tests
{
    /// <summary>
    /// HIT: the 200_2 session the HIT plug-in stores, and the Aurical HIT records it imports.
    /// </summary>
    [TestFixture]
    public class HitTests
    {
        /// <summary>
        /// `freqInOut` is read in groups of three (frequency, input, output). A leftover one or two
        /// values are ignored because of the integer division; for example, 8 values fill two
        /// points.
        /// </summary>
        static void Measure(TFreqMeas meas, TMeasurement measurement, short level, params short[] freqInOut)
        {
            meas.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            meas.MeasCond.Measurement = measurement;
            meas.MeasCond.SignalLevel = level;
            for (int i = 0; i < freqInOut.Length / 3; i++)
            {
                meas.FreqCrv[i].Freq = freqInOut[3 * i];
                meas.FreqCrv[i].Input = freqInOut[3 * i + 1];
                meas.FreqCrv[i].Output = freqInOut[3 * i + 2];
            }
        }

        [Test]
        public void Hit200_2Session_ReadsBackEqual()
        {
            var session = new Hit200_2.HitSession();
            // Six values fill two points, so the read-back curve counts 2, as asserted.
            Measure(session.SPL90[0], TMeasurement.meas_SPL90, 900, 500, 900, 1120, 1000, 900, 1180);
            var freeStyle = new Hit200_2.TFreeStyleMeasurement();
            freeStyle.Setup.Comment = "tele coil";
            freeStyle.Setup.Parameters.Add(650);
            freeStyle.FrequencyCurve.Add(new TFreqMeasPoint { Freq = 1000, Input = 650, Output = 980 });
            session.FreeStyleMeasurements.Add(freeStyle);

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<Hit200_2.HitSession>(bytes);

            Assert.AreEqual(bytes, Records.Bytes(back));
            Assert.AreEqual(900, back.SPL90[0].MeasCond.SignalLevel);
            Assert.AreEqual(2, back.SPL90[0].FreqCrv.Count);
            Assert.AreEqual(1180, back.SPL90[0].FreqCrv[1].Output);
            Assert.AreEqual("tele coil", back.FreeStyleMeasurements[0].Setup.Comment);
            Assert.AreEqual(980, back.FreeStyleMeasurements[0].FrequencyCurve[0].Output);
        }

        [Test]
        public void AuricalHitRecord_ConvertsTo200_2()
        {
            // An Aurical curve keeps the three SPA frequencies in points 0 to 2 and starts its
            // points at 8; the measurement here sits in the second slot.
            var aurical = new AuricalHit_0_9.HitSession();
            var fog = aurical.FullOnGain[1];
            // Points 0–2 get the three SPA frequencies 1000, 1600 and 2500, which come back as
            // `SpaFrequencies` rather than as curve points.
            Measure(fog, TMeasurement.meas_FOG, 600, 1000, 600, 700, 1600, 600, 720, 2500, 600, 740);
            fog.FreqCrv[8].Freq = 500;
            fog.FreqCrv[8].Input = 600;
            fog.FreqCrv[8].Output = 250; // the Aurical keeps the gain; 200_2 the output level

            // `Records.Binary` gives the record in the form `ToFormat200_2` reads, with the other
            // arguments fixed for this test.
            var read = Records.Binary(aurical);
            var converted = AuricalHit_0_9.HitSession.ToFormat200_2(read, 9, DataType.HIT_L);

            Assert.AreEqual(new short[] { 1000, 1600, 2500 },
                new[] { converted.SpaFrequencies[0], converted.SpaFrequencies[1], converted.SpaFrequencies[2] });
            // The measurement from Aurical slot 1 lands in 200_2 slot 0 and slot 1 stays invalid,
            // so slots are not copied index for index.
            Assert.IsTrue(converted.FullOnGain[0].IsValid());
            Assert.AreEqual(600, converted.FullOnGain[0].MeasCond.SignalLevel);
            Assert.AreEqual(1, converted.FullOnGain[0].FreqCrv.Count);
            // The output is the input level plus the stored gain: 600 + 250 = 850.
            Assert.AreEqual(850, converted.FullOnGain[0].FreqCrv[0].Output);
            Assert.IsFalse(converted.FullOnGain[1].IsValid());
        }

        [Test]
        public void AuricalHitRecord_WithBothIoSlotsAndAnExtra_IsRefused()
        {
            var aurical = new AuricalHit_0_9.HitSession();
            for (int i = 0; i < 2; i++)
            {
                // Each I/O slot and the extra one get a manufacturer code and one point, so all
                // three count as used.
                aurical.IOMeas[i].MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
                aurical.IOMeas[i].IOCrv[0].Input = 500;
                aurical.IOMeas[i].IOCrv[0].Output = 900;
            }
            aurical.IOMeasExtra.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            aurical.IOMeasExtra.IOCrv[0].Input = 600;
            aurical.IOMeasExtra.IOCrv[0].Output = 950;

            // The conversion throws a plain `Exception` rather than dropping one of the curves,
            // and the test pins its exact message.
            var ex = Assert.Throws<Exception>(() => AuricalHit_0_9.HitSession.ToFormat200_2(Records.Binary(aurical), 9, DataType.HIT_L));
            Assert.AreEqual("Both index used in Aurical IOMeas", ex.Message);
        }
    }
}
