/*
 * Tests the impedance record formats. `Tympanogram` builds one tympanometry test, which is
 * converted to the 100_3 record, written to bytes and read back. A plain 100 record, and a 100_2
 * record built through its export type, are then read into the same `ImpedanceSession` by
 * `ConvertFrom.ToImpedanceSession`. The asserts compare single fields that must survive each path.
 */
using System.Collections.Generic;
using NUnit.Framework;
using BriteMex.Data.Common;
using BriteMex.Data.Impedance100_3;
using IxbeVel.XmlActionSerializer.Interface;
using Impedance100 = BriteMex.Data.Impedance100;

namespace DataFormats.Tests
{
    /// <summary>
    /// Impedance: the 100_3 record (the Noah 100_1 part for other programs, the session as XML
    /// behind a start marker) and a plain Noah 100 record read into the 100_3 session.
    /// </summary>
    [TestFixture]
    public class ImpedanceTests
    {
        /// <summary>
        /// The two curve points hold complex admittances; the imaginary part is read back as `B`,
        /// so the second point's `B` is 0.6.
        /// </summary>
        static ImpedanceSession Tympanogram()
        {
            var session = new ImpedanceSession();
            session.TympTests.Add(new TympTest
            {
                ProbeToneFrequency = 226, Tpp = -15, StaticAdmittance = 0.8, Ecv = 1.1, Tw = 90, Included = true,
                Curve = new List<AdmittancePressurePoint> { new AdmittancePressurePoint(-200, new System.Numerics.Complex(0.1, 0.2)), new AdmittancePressurePoint(0, new System.Numerics.Complex(0.5, 0.6)) }
            });
            return session;
        }

        [Test]
        public void Impedance100_3Record_ReadsBackEqual()
        {
            var session = Tympanogram();
            // The implicit conversion to `TImpedanceSessionNoah` fills both the plain tympanometry
            // part and `XmlData`.
            TImpedanceSessionNoah record = session;

            byte[] bytes = Records.Bytes(record);
            var back = Records.Read<TImpedanceSessionNoah>(bytes);
            ImpedanceSession read = ConvertFrom.ToImpedanceSession(back);

            Assert.AreEqual(bytes, Records.Bytes(back));
            // Reading `XmlData` directly from the raw bytes with `Helper.GetXmlFromBlob` shows the
            // XML sits inside the record as written.
            Assert.AreEqual(record.XmlData, ((XmlMeasurementData)Helper.GetXmlFromBlob(bytes)).XmlData);
            Assert.AreEqual(-15, read.TympTests[0].Tpp);
            Assert.AreEqual(0.8, read.TympTests[0].StaticAdmittance);
            Assert.AreEqual(0.6, read.TympTests[0].Curve[1].B);
            // The plain part is valid too, so a reader that ignores the XML still finds the
            // tympanogram.
            Assert.IsTrue(back.TympTest[0].IsValid());
        }

        [Test]
        public void Impedance100Record_ReadsIntoThe100_3Session()
        {
            var session = Tympanogram();
            var old = new Impedance100.TImpedanceSession();
            TImpedanceSessionNoah record = session;
            // Only the plain part is copied into a 100 record, so the conversion must work without
            // any XML.
            old.TympTest = record.TympTest;

            var read = Records.Read<Impedance100.TImpedanceSession>(Records.Bytes(old));
            ImpedanceSession converted = ConvertFrom.ToImpedanceSession(read);

            Assert.AreEqual(1, converted.TympTests.Count);
            Assert.AreEqual(-15, converted.TympTests[0].Tpp);
            Assert.AreEqual(226, converted.TympTests[0].ProbeToneFrequency);
        }

        [Test]
        public void Impedance100_2Record_KeepsTheTubeOpeningTimesInHundredthsOfASecond()
        {
            var session = new ImpedanceSession();
            session.ETFPTests.Add(new ETFPTest
            {
                Curve = new List<PressureTimePoint> { new PressureTimePoint(0, -200), new PressureTimePoint(2.5, -150), new PressureTimePoint(5, -100) },
                TubeOpenings = new List<TubeOpening> { new TubeOpening(new PressureTimePoint(2.5, -150), new PressureTimePoint(3.25, -120)) }
            });
            // The 100_2 record other programs read (times in hundredths of a second), as 128 writes it.
            var xPort = new BriteMex.Data.Impedance100_2_XPort.TImpedanceSession();
            // The session is first converted to the export type and then into the 100_2 record,
            // the same path the record's writer takes.
            ConvertTo.To_Impedance100_2_XPort(session, xPort);
            var record = new BriteMex.Data.Impedance100_2.TImpedanceSession();
            BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.ToNoah(record, xPort);

            var read = Records.Read<BriteMex.Data.Impedance100_2.TImpedanceSession>(Records.Bytes(record));
            ImpedanceSession converted = ConvertFrom.ToImpedanceSession(read);

            // Hundredths keep both times exact: 2.5 s is stored as 250 and 3.25 s as 325. A
            // coarser unit could not hold 3.25.
            Assert.AreEqual(2.5, converted.ETFPTests[0].TubeOpenings[0].Open.Time);
            Assert.AreEqual(3.25, converted.ETFPTests[0].TubeOpenings[0].Close.Time);
        }
    }
}
