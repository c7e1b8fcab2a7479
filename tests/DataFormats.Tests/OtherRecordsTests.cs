using System;
using NUnit.Framework;
using BriteMex.Data.HIDevice100;
using BriteMex.Data.JournalEntry100;
using BriteMex.Data.SpeechMapping0;

namespace DataFormats.Tests
{
    /// <summary>
    /// Records with a single version: journal entry, hearing-instrument device, speech mapping.
    /// </summary>
    [TestFixture]
    public class OtherRecordsTests
    {
        [Test]
        public void JournalEntry_ReadsBackEqual()
        {
            var entry = new JournalEntry { Text = "Fitted left, follow-up in 3 weeks." };

            byte[] bytes = Records.Bytes(entry);
            var back = Records.Read<JournalEntry>(bytes);

            Assert.AreEqual(entry.Text, back.Text);
            Assert.AreEqual(entry.Text.Length, back.LenHIDescr);
            Assert.AreEqual(bytes, Records.Bytes(back));
        }

        [Test]
        public void HIDevice_ReadsBackEqual()
        {
            var device = new HIDevice
            {
                TypeName = "BTE 312", DeviceCategory = 2, VentType = 1, EarMoldForm = 3,
                SoundCanalType = 4, BatteryType = 312, EarMoldText = "open dome", SerialNo = "SN-4711"
            };

            byte[] bytes = Records.Bytes(device);
            var back = Records.Read<HIDevice>(bytes);

            Assert.AreEqual("BTE 312", back.TypeName);
            Assert.AreEqual(312, back.BatteryType);
            Assert.AreEqual("open dome", back.EarMoldText);
            Assert.AreEqual("SN-4711", back.SerialNo);
            Assert.AreEqual(bytes, Records.Bytes(back));
        }

        [Test]
        public void SpeechMapping_ReadsBackEqual_AsRecordAndAsXml()
        {
            var session = new SpeechMappinOcclusion();
            session.SpeechMapping.Frequency[0] = 250;
            session.SpeechMapping.Frequency[1] = 500;
            TFftCurveSet set = session.SpeechMapping.FftCurve[0];
            set.MeasCond.CurveType = CurveType.Spl;
            set.MeasCond.ReferenceLevel = 650;
            set.LegendDescr = "ISTS 65 dB";
            set.TimeStamp.DateAndTime = new DateTime(2024, 3, 5, 10, 30, 0);
            set.AverageCurve[0] = 612;
            set.AverageCurve[1] = 640;

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<SpeechMappinOcclusion>(bytes);
            var fromXml = Records.FromXml<SpeechMappinOcclusion>(Records.Xml(session));

            foreach (var read in new[] { back, fromXml })
            {
                Assert.AreEqual(2, read.SpeechMapping.Frequency.Count);
                Assert.AreEqual(650, read.SpeechMapping.FftCurve[0].MeasCond.ReferenceLevel);
                Assert.AreEqual("ISTS 65 dB", read.SpeechMapping.FftCurve[0].LegendDescr);
                Assert.AreEqual(new DateTime(2024, 3, 5, 10, 30, 0), read.SpeechMapping.FftCurve[0].TimeStamp.DateAndTime);
                Assert.AreEqual(640, read.SpeechMapping.FftCurve[0].AverageCurve[1]);
            }
            Assert.AreEqual(bytes, Records.Bytes(back));
        }
    }
}
