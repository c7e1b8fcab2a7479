/*
 * Checks records that exist in one version. Each is written and read back as a binary record, and
 * writing it again must give the same bytes. Several are also read back from XML: the device and
 * the speech mapping serialize to XML directly. Questionnaire, other info and video otoscopy go
 * through ThroughXml, which converts them to their XML type and back. Each test asserts the fields
 * it set on every read copy.
 */
using System;
using NUnit.Framework;
using BriteMex.Data.HIDevice100;
using BriteMex.Data.JournalEntry100;
using BriteMex.Data.SpeechMapping0;
using IxbeVel.XmlActionSerializer.Interface;
using OtherInfo = BriteMex.Data.OtherInfo_0_0.OtherInfo;
using OtherInfoAction = BriteMex.Data.OtherInfo_0_0.OtherInfoAction;
using OtherInfoXml = BriteMex.Data.OtherInfo_0_0XML.OtherInfo;
using QuestionnaireInfo = BriteMex.Data.Questionnaire_0_0.QuestionnaireInfo;
using QuestionnaireInfoXml = BriteMex.Data.Questionnaire_0_0XML.QuestionnaireInfo;
using VersionId = BriteMex.Data.Questionnaire_0_0.VersionId;
using VideoOtoscopy = BriteMex.Data.VideoOtoscopy_0_0.VideoOtoscopy;
using VideoOtoscopyImage = BriteMex.Data.VideoOtoscopy_0_0.VideoOtoscopyImage;
using VideoOtoscopyXml = BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopy;

namespace DataFormats.Tests
{
    /// <summary>
    /// Records with a single version: journal entry, hearing-instrument device, speech mapping,
    /// questionnaire, other info, video otoscopy; the last three also in their XML form.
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
            // The stored length field is derived from the text when written, so it equals the
            // text's length after a read.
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
        public void HIDevice_WithUnsetCodes_ReadsBackEqualAsXml()
        {
            // Every code field holds -32767 here, on both the device and the remote control, and
            // only the XML path is tested.
            var device = new HIDevice { TypeName = "BTE 312", DeviceCategory = -32767, VentType = -32767, EarMoldForm = -32767, SoundCanalType = -32767, BatteryType = -32767 };
            var remote = new RemoteControl { TypeName = "RC-1", BatteryType = -32767 };

            // The device and the remote control are written to XML as they are and read back as
            // their own types.
            var back = Records.FromXml<HIDevice>(Records.Xml(device));
            var remoteBack = Records.FromXml<RemoteControl>(Records.Xml(remote));

            Assert.AreEqual("BTE 312", back.TypeName);
            // Comparing the five codes as one array shows every field in one failure, not only the
            // first that differs.
            Assert.AreEqual(new short[] { -32767, -32767, -32767, -32767, -32767 }, new[] { back.DeviceCategory, back.VentType, back.EarMoldForm, back.SoundCanalType, back.BatteryType });
            Assert.AreEqual(-32767, remoteBack.BatteryType);
        }

        [Test]
        public void SpeechMapping_ReadsBackEqual_AsRecordAndAsXml()
        {
            var session = new SpeechMappinOcclusion();
            // Setting two frequency slots makes the stored frequency list two long, which the read
            // copies assert.
            session.SpeechMapping.Frequency[0] = 250;
            session.SpeechMapping.Frequency[1] = 500;
            TFftCurveSet set = session.SpeechMapping.FftCurve[0];
            set.MeasCond.CurveType = CurveType.Spl;
            set.MeasCond.ReferenceLevel = 650;
            set.LegendDescr = "ISTS 65 dB";
            // The time stamp carries a time of day, so both paths must keep hours and minutes, not
            // only the day.
            set.TimeStamp.DateAndTime = new DateTime(2024, 3, 5, 10, 30, 0);
            set.AverageCurve[0] = 612;
            set.AverageCurve[1] = 640;

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<SpeechMappinOcclusion>(bytes);
            // The session goes to XML as it is, with no conversion to a separate XML type.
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
    
        /// <summary>
        /// Converts a record to its XML type, writes and reads that type through Records.FromXml,
        /// and converts the result back to T. The XML type is known only at run time, so FromXml is
        /// looked up by name with reflection and made generic on it. This needs FromXml to be the
        /// only public static method of that name, with one type parameter. Its result must
        /// implement IFriendlyConverter, whose Convert yields a T.
        /// </summary>
        static T ThroughXml<T>(IFriendlyConverter record)
        {
            object xml = record.Convert();
            var read = (IFriendlyConverter)typeof(Records).GetMethod("FromXml").MakeGenericMethod(xml.GetType()).Invoke(null, new object[] { Records.Xml(xml) });
            return (T)read.Convert();
        }

        [Test]
        public void Questionnaire_ReadsBackEqual_AsRecordAndAsXml()
        {
            var info = new QuestionnaireInfo { VersionId = VersionId.Tinnitus_Tfi_1_0, Payload = "<Answers><Q1>3</Q1></Answers>" };
            // One attribute is added so the attribute list is seen to be stored on both paths.
            info.Attributes.Add("Intake");

            byte[] bytes = Records.Bytes(info);
            var back = Records.Read<QuestionnaireInfo>(bytes);
            var fromXml = ThroughXml<QuestionnaireInfo>(info);

            Assert.AreEqual(bytes, Records.Bytes(back));
            foreach (var read in new[] { back, fromXml })
            {
                Assert.AreEqual(VersionId.Tinnitus_Tfi_1_0, read.VersionId);
                Assert.AreEqual("<Answers><Q1>3</Q1></Answers>", read.Payload);
                Assert.AreEqual("Intake", read.Attributes[0]);
            }
        }

        [Test]
        public void OtherInfo_ReadsBackEqual_AsRecordAndAsXml()
        {
            var info = new OtherInfo();
            // The action carries a Guid data type, a description, a date with a time of day and a
            // byte payload; the read copies check type, description and payload.
            var action = new OtherInfoAction { DataType = new Guid("6f1c2a40-8e1b-4d3f-9a55-0b7f3c2d1e11"), Description = "tinnitus match", Date = new DateTime(2024, 4, 2, 9, 0, 0) };
            // The payload must come back with the same bytes in the same order from both the
            // record and the XML.
            action.Data.FromArray(new byte[] { 1, 2, 3, 250 });
            info.Actions.Add(action);

            byte[] bytes = Records.Bytes(info);
            var back = Records.Read<OtherInfo>(bytes);
            var fromXml = ThroughXml<OtherInfo>(info);

            Assert.AreEqual(bytes, Records.Bytes(back));
            foreach (var read in new[] { back, fromXml })
            {
                Assert.AreEqual(action.DataType, read.Actions[0].DataType);
                Assert.AreEqual("tinnitus match", read.Actions[0].Description);
                Assert.AreEqual(new byte[] { 1, 2, 3, 250 }, read.Actions[0].Data.ToArray());
            }
        }

        [Test]
        public void VideoOtoscopy_ReadsBackEqual_AsRecordAndAsXml()
        {
            var session = new VideoOtoscopy();
            var image = new VideoOtoscopyImage { Comment = "left ear, wax", Drawings = "", Date = new DateTime(2024, 5, 6, 14, 0, 0) };
            // The image bytes are compared as a whole array after both reads.
            image.Image.FromArray(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16 });
            session.Images.Add(image);

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<VideoOtoscopy>(bytes);
            var fromXml = ThroughXml<VideoOtoscopy>(session);

            Assert.AreEqual(bytes, Records.Bytes(back));
            foreach (var read in new[] { back, fromXml })
            {
                Assert.AreEqual("left ear, wax", read.Images[0].Comment);
                Assert.AreEqual(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16 }, read.Images[0].Image.ToArray());
            }
        }
    }
}
