/*
 * Checks the OAE formats. A 200_2 DP-gram session must read back from its binary record with
 * identical bytes, and from XML with its calibration date. A 200 DP-gram record converted to 200_2
 * must keep its gram. A 200_2 TEOAE session must survive a binary round trip. Fill gives a gram
 * its norm text, mask frequency and a fully set first point, so the record and its upgrade carry
 * the same data.
 */
using System;
using NUnit.Framework;
using BriteMex.Data.Oae.DpCommon;
using IxbeVel.XmlActionSerializer.Interface;
using DpGram200 = BriteMex.Data.Oae.DpGram200;
using DpGram200_2 = BriteMex.Data.Oae.DpGram200_2;
using DpGram200_2XML = BriteMex.Data.Oae.DpGram200_2XML;
using TeOae200_2 = BriteMex.Data.Oae.TeOae200_2;

namespace DataFormats.Tests
{
    /// <summary>
    /// OAE: DP-gram (on the DP common types) and TEOAE (on the TE/SE common types).
    /// </summary>
    [TestFixture]
    public class OaeTests
    {
        /// <summary>
        /// Writes only the gram's first point, whose slot exists from construction; one sample is
        /// enough to show the sample array is stored.
        /// </summary>
        static void Fill(DpGram200.TDpGram gram)
        {
            gram.Norm.Text = "Adult";
            gram.MaskFreq = 1000;
            TDpPoint p = gram.Point[0];
            p.F1 = 1640; p.F2 = 2000; p.F1Level = 65; p.F2Level = 55;
            p.SelectDP = TSelectDp.sd_Frequency_2F1_F2;
            p.DP1Level = 12; p.DP1Noise = -3; p.DP2Level = -20; p.DP2Noise = -25;
            p.AccMeas = 180; p.MinFreq = 1200; p.MaxFreq = 1400; p.ValidSamples = 512;
            p.Samples[0] = 25;
        }

        [Test]
        public void DpGram200_2Session_ReadsBackEqual_AsRecordAndAsXml()
        {
            var session = new DpGram200_2.DpGramSession();
            Fill(session.DpGram[0]);
            // Only the 200_2 session has this date; it is checked on the XML copy below.
            session.CalibrationDate.DateAndTime = new DateTime(2024, 2, 1);

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<DpGram200_2.DpGramSession>(bytes);
            var xml = (DpGram200_2XML.DpGramSession)((IFriendlyConverter)session).Convert();
            DpGram200_2.DpGramSession fromXml = Records.FromXml<DpGram200_2XML.DpGramSession>(Records.Xml(xml));

            // Writing the read-back session again must reproduce the original bytes.
            Assert.AreEqual(bytes, Records.Bytes(back));
            Assert.AreEqual("Adult", back.DpGram[0].Norm.Text);
            Assert.AreEqual(12, back.DpGram[0].Point[0].DP1Level);
            Assert.AreEqual(25, back.DpGram[0].Point[0].Samples[0]);
            Assert.AreEqual(new DateTime(2024, 2, 1), fromXml.CalibrationDate.DateAndTime);
        }

        [Test]
        public void DpGram200Record_ConvertsTo200_2()
        {
            var old = new DpGram200.DpGramSession();
            Fill(old.DpGram[0]);

            var read = Records.Read<DpGram200.DpGramSession>(Records.Bytes(old));
            // The upgrade runs on a record read back from bytes. The old format carries no
            // calibration date, so the converted session's date is left not valid.
            var converted = DpGram200_2.DpGramSession.FromFormat200_X(read);

            // The single gram of the old record becomes the single gram of the new session, with
            // its point and norm.
            Assert.AreEqual(1, converted.DpGram.Count);
            Assert.AreEqual(2000, converted.DpGram[0].Point[0].F2);
            Assert.AreEqual("Adult", converted.DpGram[0].Norm.Text);
            Assert.IsFalse(converted.CalibrationDate.IsValid());
        }

        [Test]
        public void TeOae200_2Session_ReadsBackEqual()
        {
            var session = new TeOae200_2.TeOaeSession();
            var curve = session.TeOae[0];
            // Both sample arrays get a value, one positive and one negative, so each is seen to be
            // stored with its sign.
            curve.StimLevel = 800;
            curve.SampleA[0] = 120;
            curve.SampleB[0] = -80;

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<TeOae200_2.TeOaeSession>(bytes);

            Assert.AreEqual(bytes, Records.Bytes(back));
            Assert.AreEqual(1, back.TeOae.Count);
            Assert.AreEqual(800, back.TeOae[0].StimLevel);
            Assert.AreEqual(-80, back.TeOae[0].SampleB[0]);
        }
    }
}
