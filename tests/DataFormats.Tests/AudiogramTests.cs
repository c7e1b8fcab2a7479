/*
 * Tests the audiogram record formats at the byte and XML level through the `Records` test helpers.
 * `Fill` and `Point` build the minimal measurement condition and tone points that each test puts
 * into a threshold curve. The 200_13 tests build a session, put its friendly XML into `XmlData`,
 * write the record to bytes and read it back both ways. The last two tests build an Aurical link
 * export and convert it to a 200_2 session, reading the export in the fixed section order a
 * forward-only reader needs.
 */
using NUnit.Framework;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.XmlActionSerializer.Interface;
using Aud100 = BriteMex.Data.Audiogram.Aud100;
using Aud200 = BriteMex.Data.Audiogram.Aud200;
using Aud200_12 = BriteMex.Data.Audiogram.Aud200_12;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;
using Aud200_2 = BriteMex.Data.Audiogram.Aud200_2;
using Aurical = BriteMex.Data.Audiogram.Aurical_Aud100_8;

namespace DataFormats.Tests
{
    /// <summary>
    /// Audiogram: the 200_13 session the audiometry plug-in stores (the 200_12 record with its XML
    /// behind a start marker), a Noah 100 record brought up to 200_13, and the Aurical 100_8 link
    /// export read and brought up to 200_2.
    /// </summary>
    [TestFixture]
    public class AudiogramTests
    {
        /// <summary>
        /// Sets the four condition fields that the tests later compare after reading or converting.
        /// </summary>
        static void Fill(IMeasCond measCond)
        {
            measCond.SignalType1 = TSignalType.st_Tone;
            measCond.SignalOutput1 = TSignalOutput.so_ACL;
            measCond.TransType1 = TTransType.tt_TDH39;
            measCond.dBWeighting1 = TdBWeighting.dw_HTL;
        }

        static TTonePoint Point(short freq, short level)
        {
            // Both frequencies get the same value and only `Intensity1` carries the level, so
            // `Curve[i].Intensity1` is what the asserts read.
            return new TTonePoint { Freq1 = freq, Freq2 = freq, Intensity1 = level, Status = TPointStatus.ps_NoStatus };
        }

        [Test]
        public void Aud200_13Session_ReadsBackEqual_AndItsXmlReadsBack()
        {
            var session = new Aud200_13.TAudioSession();
            Aud200.TToneTHRAudiogram thr = session.ToneTHRAudiogram[0];
            Fill(thr.MeasCond);
            thr.Curve.Add(Point(1000, 250));
            thr.Curve.Add(Point(2000, 400));
            // The extension's transducer is set alongside the base condition; the record has to
            // carry both.
            session.ToneTHRAudiogramExtension[0].MeasCondExtension.TransTypeExtended1 = TTransType.tt_TDH39;
            // `XmlData` must be set before `Records.Bytes`, so the XML is written into the record
            // that is read back below.
            session.XmlData = Records.Xml(((IFriendlyConverter)session).Convert());

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<Aud200_13.TAudioSession>(bytes);
            // The XML form is read with the `Aud200_12XML` type and assigned to
            // `Aud200_12.TAudioSession`, giving a second copy to compare against the binary one.
            Aud200_12.TAudioSession fromXml = Records.FromXml<Aud200_12XML.TAudioSession>(back.XmlData);

            // Equal bytes after write, read and write again show that the record format loses
            // nothing.
            Assert.AreEqual(bytes, Records.Bytes(back));
            // Both copies are checked through the shared `Aud200.TAudioSession` type, so the
            // binary and XML paths must agree field by field.
            foreach (var read in new Aud200.TAudioSession[] { back, fromXml })
            {
                Assert.AreEqual(TTransType.tt_TDH39, read.ToneTHRAudiogram[0].MeasCond.TransType1);
                Assert.AreEqual(2, read.ToneTHRAudiogram[0].Curve.Count);
                Assert.AreEqual(400, read.ToneTHRAudiogram[0].Curve[1].Intensity1);
            }
        }

        [Test]
        public void Aud200_13Session_ToneAveragesOfOneEar_ReadBackFromItsXml()
        {
            var session = new Aud200_13.TAudioSession();
            // The averages are bit flags combined with `|`. The left ear's three flags must come
            // back as one value.
            session.ToneAvgCalcValues.LeftEar1 = TToneAvg.pta_500 | TToneAvg.pta_1000 | TToneAvg.pta_2000;
            session.XmlData = Records.Xml(((IFriendlyConverter)session).Convert());

            Aud200_12.TAudioSession fromXml = Records.FromXml<Aud200_12XML.TAudioSession>(session.XmlData);

            Assert.AreEqual(TToneAvg.pta_500 | TToneAvg.pta_1000 | TToneAvg.pta_2000, fromXml.ToneAvgCalcValues.LeftEar1);
            // The right ear is never set and reads back as `pta_None`.
            Assert.AreEqual(TToneAvg.pta_None, fromXml.ToneAvgCalcValues.RightEar1);
        }

        [Test]
        public void Aud100Record_ConvertsTo200_13()
        {
            var old = new Aud100.TAudioSession();
            Fill(old.ToneTHRAudiogram[0].MeasCond);
            old.ToneTHRAudiogram[0].Curve.Add(Point(500, 150));

            // The 100 record goes through bytes first, then is cast to the `Aud200.TAudioSession`
            // form that `FromFormat200_X` accepts.
            var read = Records.Read<Aud100.TAudioSession>(Records.Bytes(old));
            var converted = Aud200_13.TAudioSession.FromFormat200_X((Aud200.TAudioSession)read);

            Assert.AreEqual(TSignalOutput.so_ACL, converted.ToneTHRAudiogram[0].MeasCond.SignalOutput1);
            Assert.AreEqual(500, converted.ToneTHRAudiogram[0].Curve[0].Freq1);
            Assert.AreEqual(150, converted.ToneTHRAudiogram[0].Curve[0].Intensity1);
        }
            /// <summary>
            /// Moves the forward-only reader to the next start element with the given name and
            /// leaves it there for `Deserialize`. Once a section is passed it cannot be reached
            /// again, so sections must be sought in document order; running out of input fails the
            /// test.
            /// </summary>
            static void MoveTo(System.Xml.XmlReader reader, string elementName)
        {
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == elementName)
                    return;
            }
            Assert.Fail(elementName + " element not found");
        }

        [Test]
        public void AuricalLinkExport_ReadAsTheAudServiceReadsIt_ConvertsTo200_2()
        {
            var session = new Aurical.TAudioSession();
            Fill(session.ToneTHRAudiogram[0].MeasCond);
            session.ToneTHRAudiogram[0].Curve.Add(Point(1000, 350));
            var noMask = new Aurical.ToneNoMaskTHRAudiogram();
            var unmasked = new Aud100.TToneTHRAudiogram();
            Fill(unmasked.MeasCond);
            // `Intensity2` and `ps_NoResponse` are set so the asserts can show the unmasked point
            // keeps its second level and its status.
            unmasked.Curve.Add(new TTonePoint { Freq1 = 1000, Intensity1 = 300, Intensity2 = 550, Status = TPointStatus.ps_NoResponse });
            noMask.ToneTHRAudiograms.Add(unmasked);
            var tuningFork = new Aurical.Private();
            tuningFork.TuningForkTest.Weber = 'L';
            tuningFork.TuningForkTest.RinneRight = '+';
            tuningFork.TuningForkTest.RinneLeft = '-';
            Aurical.TPrivateSpeech speech = tuningFork.TPrivateSpeech;
            speech.Out = "cd";
            // Every slot of the three speech arrays gets an item carrying its index, so no slot is
            // null when the section is serialized.
            foreach (var items in new[] { speech.NoiseArray, speech.AidedArray, speech.KeyEx })
            {
                for (int i = 0; i < items.Length; i++)
                    items[i] = new Aurical.Item { Index = i };
            }

            var text = new System.IO.StringWriter();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { Indent = true }))
            {
                // One root element wraps the three sections, as a single link export.
                writer.WriteStartElement("AuricalLink");
                new Aurical.TAudioSessionSerializer().Serialize(writer, session);
                new Aurical.ToneNoMaskTHRAudiogramSerializer().Serialize(writer, noMask);
                new Aurical.PrivateSerializer().Serialize(writer, tuningFork);
                writer.WriteEndElement();
            }

            // The three sections in the order AudService.LinkXmlToTAudioSession reads them.
            var reader = new System.Xml.XmlTextReader(new System.IO.StringReader(text.ToString()));
            MoveTo(reader, "TAudioSession");
            var from100 = new Aurical.TAudioSessionSerializer().Deserialize(reader) as Aud100.TAudioSession;
            MoveTo(reader, "ToneNoMaskTHRAudiogram");
            var noMaskRead = new Aurical.ToneNoMaskTHRAudiogramSerializer().Deserialize(reader) as Aurical.ToneNoMaskTHRAudiogram;
            MoveTo(reader, "Private");
            var privateRead = (Aurical.TAudioSession_Private)(new Aurical.PrivateSerializer().Deserialize(reader) as Aurical.Private);
            // The base session and the unmasked curves are first combined into one
            // `Aurical.TAudioSession`. The private section then supplies the tuning-fork and
            // speech results for `ToFormat200_2`.
            Aud200_2.TAudioSession converted = Aurical.TAudioSession.ToFormat200_2(new Aurical.TAudioSession(from100, noMaskRead), privateRead);

            TTonePoint unmaskedRead = noMaskRead.ToneTHRAudiograms[0].Curve[0];
            Assert.AreEqual(new short[] { 1000, 300, 550 }, new[] { unmaskedRead.Freq1, unmaskedRead.Intensity1, unmaskedRead.Intensity2 });
            Assert.AreEqual(TPointStatus.ps_NoResponse, unmaskedRead.Status);
            Assert.AreEqual(TSignalOutput.so_ACL, converted.ToneTHRAudiogram[0].MeasCond.SignalOutput1);
            Assert.AreEqual(350, converted.ToneTHRAudiogram[0].Curve[0].Intensity1);
            // The letters map to enum results: Weber `'L'` becomes `BothLeft`, Rinne `'+'` becomes
            // `AC` and `'-'` becomes `BC`.
            Assert.AreEqual(Aud200_2.WeberResult.BothLeft, converted.SimpleWeber);
            Assert.AreEqual(Aud200_2.RinneResult.AC, converted.Rinne.Right);
            Assert.AreEqual(Aud200_2.RinneResult.BC, converted.Rinne.Left);
            // The speech output written as a string reads back as this numeric value.
            Assert.AreEqual(0x01, privateRead.PrivateSpeech.Out);
        }

        [Test]
        public void AuricalLinkExport_UnmaskedCurveOfALaterThreshold_GoesIntoItsExtension()
        {
            var session = new Aurical.TAudioSession();
            Fill(session.ToneTHRAudiogram[0].MeasCond);
            session.ToneTHRAudiogram[0].Curve.Add(Point(1000, 350));
            Fill(session.ToneTHRAudiogram[1].MeasCond);
            session.ToneTHRAudiogram[1].MeasCond.SignalOutput1 = TSignalOutput.so_ACR;
            session.ToneTHRAudiogram[1].Curve.Add(Point(1000, 400));
            var noMask = new Aurical.ToneNoMaskTHRAudiogram();
            var unmaskedRight = new Aud100.TToneTHRAudiogram();
            Fill(unmaskedRight.MeasCond);
            unmaskedRight.MeasCond.SignalOutput1 = TSignalOutput.so_ACR;
            unmaskedRight.Curve.Add(new TTonePoint { Freq1 = 1000, Intensity1 = 300, Intensity2 = 550, Status = TPointStatus.ps_NoResponse });
            noMask.ToneTHRAudiograms.Add(unmaskedRight);

            // Passing null for the private section still converts; only the thresholds are checked
            // here.
            Aud200_2.TAudioSession converted = Aurical.TAudioSession.ToFormat200_2(new Aurical.TAudioSession(session, noMask), null);

            // Both thresholds survive the conversion, the second one set to the `so_ACR` output.
            Assert.AreEqual(2, converted.ToneTHRAudiogramAll.Count);
            Assert.IsNotNull(converted.ToneTHRAudiogramExtension);
            // The unmasked right-ear curve goes into the extension at index 1, the threshold with
            // the same `so_ACR` output, not index 0. Its `Intensity1` becomes `Intensity` and its
            // `Intensity2` becomes `MaskingThreshold`.
            Aud200_2.TToneSecondaryPoint secondary = converted.ToneTHRAudiogramExtension[1].SecondaryCurve[0];
            Assert.AreEqual(300, secondary.Intensity);
            Assert.AreEqual(550, secondary.MaskingThreshold);
        }
    }
}
