using NUnit.Framework;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.XmlActionSerializer.Interface;
using Aud100 = BriteMex.Data.Audiogram.Aud100;
using Aud200 = BriteMex.Data.Audiogram.Aud200;
using Aud200_12 = BriteMex.Data.Audiogram.Aud200_12;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;

namespace DataFormats.Tests
{
    /// <summary>
    /// Audiogram: the 200_13 session the audiometry plug-in stores (the 200_12 record with its XML
    /// behind a start marker), and a Noah 100 record brought up to 200_13.
    /// </summary>
    [TestFixture]
    public class AudiogramTests
    {
        static void Fill(IMeasCond measCond)
        {
            measCond.SignalType1 = TSignalType.st_Tone;
            measCond.SignalOutput1 = TSignalOutput.so_ACL;
            measCond.TransType1 = TTransType.tt_TDH39;
            measCond.dBWeighting1 = TdBWeighting.dw_HTL;
        }

        static TTonePoint Point(short freq, short level)
        {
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
            session.ToneTHRAudiogramExtension[0].MeasCondExtension.TransTypeExtended1 = TTransType.tt_TDH39;
            session.XmlData = Records.Xml(((IFriendlyConverter)session).Convert());

            byte[] bytes = Records.Bytes(session);
            var back = Records.Read<Aud200_13.TAudioSession>(bytes);
            Aud200_12.TAudioSession fromXml = Records.FromXml<Aud200_12XML.TAudioSession>(back.XmlData);

            Assert.AreEqual(bytes, Records.Bytes(back));
            foreach (var read in new Aud200.TAudioSession[] { back, fromXml })
            {
                Assert.AreEqual(TTransType.tt_TDH39, read.ToneTHRAudiogram[0].MeasCond.TransType1);
                Assert.AreEqual(2, read.ToneTHRAudiogram[0].Curve.Count);
                Assert.AreEqual(400, read.ToneTHRAudiogram[0].Curve[1].Intensity1);
            }
        }

        [Test]
        public void Aud100Record_ConvertsTo200_13()
        {
            var old = new Aud100.TAudioSession();
            Fill(old.ToneTHRAudiogram[0].MeasCond);
            old.ToneTHRAudiogram[0].Curve.Add(Point(500, 150));

            var read = Records.Read<Aud100.TAudioSession>(Records.Bytes(old));
            var converted = Aud200_13.TAudioSession.FromFormat200_X((Aud200.TAudioSession)read);

            Assert.AreEqual(TSignalOutput.so_ACL, converted.ToneTHRAudiogram[0].MeasCond.SignalOutput1);
            Assert.AreEqual(500, converted.ToneTHRAudiogram[0].Curve[0].Freq1);
            Assert.AreEqual(150, converted.ToneTHRAudiogram[0].Curve[0].Intensity1);
        }
    }
}
