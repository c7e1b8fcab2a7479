/*
 * Checks REM sessions. A 200_8 session that carries its own XML must read back with identical
 * bytes, the XML must be found directly in the raw record, and that XML must upgrade again to the
 * same curve. A 200_3 record must upgrade to 200_8. A 200_1 XML session with one REAR must fill
 * both REAR and REIR of the binary session. Measure fills a frequency measurement's conditions and
 * two curve points so every session shares them.
 */
using System;
using NUnit.Framework;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using IxbeVel.XmlActionSerializer.Interface;
using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;
using Rem200_1XML = BriteMex.Data.RemHit.Rem200_1XML;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
using Rem200_7XML = BriteMex.Data.RemHit.Rem200_7XML;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace DataFormats.Tests
{
    /// <summary>
    /// REM: the 200_8 session the REM plug-in stores (the 200_7 record with its XML behind a start
    /// marker), and older sessions it upgrades.
    /// </summary>
    [TestFixture]
    public class RemTests
    {
        /// <summary>
        /// Sets manufacturer, measurement kind and signal level, and two points: 250 with output
        /// 700 and 1000 with output 820. The later asserts read those outputs back.
        /// </summary>
        static void Measure(TFreqMeas meas, TMeasurement measurement)
        {
            meas.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            meas.MeasCond.Measurement = measurement;
            meas.MeasCond.SignalLevel = 650;
            meas.FreqCrv[0].Freq = 250;
            meas.FreqCrv[0].Output = 700;
            meas.FreqCrv[1].Freq = 1000;
            meas.FreqCrv[1].Output = 820;
        }

        [Test]
        public void Rem200_8Session_ReadsBackEqual_AndItsXmlIsFoundInTheRecord()
        {
            var session = new Rem200_8.RemSession();
            Measure(session.REUR, TMeasurement.meas_UnAided);
            session.ReurExtension.R161Curve[0].Freq = 250;
            session.ReurExtension.R161Curve[0].Peak = 720;
            Measure(session.REAR[0], TMeasurement.meas_AidedResp);
            session.MachineName = "AUD-PC1";
            session.ReferenceMicCalibrationDate = new DateTime(2024, 1, 15);
            // The XML is made before XmlData is set, so it does not contain itself. XmlData must
            // be set before the bytes are written, because the record stores it.
            session.XmlData = Records.Xml(((IFriendlyConverter)session).Convert());

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<Rem200_8.RemSession>(bytes);

            Assert.AreEqual(bytes, Records.Bytes(back));
            Assert.AreEqual(820, back.REUR.FreqCrv[1].Output);
            Assert.AreEqual(TMeasurement.meas_AidedResp, back.REAR[0].MeasCond.Measurement);
            Assert.AreEqual("AUD-PC1", back.MachineName);
            Assert.AreEqual(session.XmlData, back.XmlData);
            // GetXmlFromBlob takes the XML out of the raw bytes, and the text it returns must
            // equal the stored XmlData.
            Assert.AreEqual(session.XmlData, ((XmlMeasurementData)Helper.GetXmlFromBlob(bytes)).XmlData);

            // The stored XML is read as a 200_7 session and upgraded to 200_8, so the XML alone is
            // enough to rebuild the measurements.
            var fromXml = Rem200_8.RemSession.FromFormat200_X((BriteMex.Data.RemHit.Rem200_7.RemSession)Records.FromXml<Rem200_7XML.RemSession>(back.XmlData));
            Assert.AreEqual(820, fromXml.REUR.FreqCrv[1].Output);
        }

        [Test]
        public void Rem200_3Record_UpgradesTo200_8()
        {
            var old = new Rem200_3.RemSession();
            Measure(old.REOR, TMeasurement.meas_OcclResp);
            old.RecdCouplerType = TCouplerType.ct_2cc;

            var read = Records.Read<Rem200_3.RemSession>(Records.Bytes(old));
            var upgraded = Rem200_8.RemSession.FromFormat200_X(read);

            Assert.AreEqual(700, upgraded.REOR.FreqCrv[0].Output);
            Assert.AreEqual(TCouplerType.ct_2cc, upgraded.RecdCouplerType);
            // The 200_3 record carries no XML, so the upgrade leaves XmlData null.
            Assert.IsNull(upgraded.XmlData);
        }

        [Test]
        public void Rem200_1XmlSession_WithAnRear_ReadsTheCouplerFlagOfRearAndReirOnce()
        {
            var xml = new Rem200_1XML.RemSession();
            var rear = xml.REAR[0];
            rear.Id = 0;
            rear.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            rear.MeasCond.Measurement = TMeasurement.meas_AidedResp;
            rear.MeasCond.SignalLevel = 650;
            // The flag is set False in the XML, yet the binary REAR and REIR must both hold True
            // after reading.
            rear.MeasCond.UseRECoupler = TNoahBool.False;
            rear.FreqCrv[0].Freq = 250;
            rear.FreqCrv[0].Output = 900;
            // The XML REAR carries the REIR curve beside its own; after reading, it lands in the
            // binary session's REIR[0].
            rear.FreqCrvREIR[0].Freq = 250;
            rear.FreqCrvREIR[0].Output = 200;

            Rem200_1.RemSession binary = Records.FromXml<Rem200_1XML.RemSession>(Records.Xml(xml));

            Assert.AreEqual(TNoahBool.True, binary.REAR[0].MeasCond.UseRECoupler);
            Assert.AreEqual(TNoahBool.True, binary.REIR[0].MeasCond.UseRECoupler);
            Assert.AreEqual(200, binary.REIR[0].FreqCrv[0].Output);
        }
    }
}
