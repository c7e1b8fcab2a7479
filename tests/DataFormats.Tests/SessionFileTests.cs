using System;
using System.IO;
using System.Linq;
using System.Xml;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.XmlActionSerializer.Interface;
using ActionListSerializer = BriteMex.Kernel.Logic.ActionSerializer.ActionListSerializer;
using NorsaVel.GenericXmlSerializer;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Aud200 = BriteMex.Data.Audiogram.Aud200;
using Aud200_12 = BriteMex.Data.Audiogram.Aud200_12;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;

namespace DataFormats.Tests
{
    /// <summary>
    /// An audiogram action in a session file, written and read back by the kernel's session
    /// serializer (399), which finds the data classes by their ActionConverter marks in the
    /// BriteMex.Data.*.dll files of the output folder.
    /// </summary>
    [TestFixture]
    public class SessionFileTests
    {
        static readonly DateTime Created = new DateTime(2026, 3, 4, 10, 11, 12);

        static T WithThreshold<T>(T session) where T : Aud200.TAudioSession
        {
            Aud200.TToneTHRAudiogram thr = session.ToneTHRAudiogram[0];
            thr.MeasCond.SignalType1 = TSignalType.st_Tone;
            thr.MeasCond.SignalOutput1 = TSignalOutput.so_ACL;
            thr.MeasCond.TransType1 = TTransType.tt_TDH39;
            thr.Curve.Add(new TTonePoint { Freq1 = 2000, Freq2 = 2000, Intensity1 = 400, Status = TPointStatus.ps_NoStatus });
            return session;
        }

        /// <summary>The audiogram as the audiometry plug-in creates it (plugins.config: Audiogram) and its ToNoah hands it over (format 200, module 9651).</summary>
        static NoahAction[] WriteAndRead(short formatExt, object publicData)
        {
            var action = new NoahAction(new ActionData(new ActionId(DataType.Audiogram, Created), Created, 200, formatExt, 9651, 0, Created, "Audiogram", null), publicData);
            var actors = new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female));
            using (var stream = new MemoryStream())
            {
                ActionListSerializer.Serialize(new[] { action }, actors, Created, stream);
                var document = new XmlDocument();
                stream.Position = 0;
                document.Load(stream);
                stream.Position = 0;
                Actors readActors;
                DateTime readDate;
                NoahAction[] read;
                ActionListSerializer.Deserialize(stream, document.OuterXml, out readActors, out readDate, out read);
                return read;
            }
        }

        [Test]
        public void CurrentAudiogram_IsReadBackAsItsXml()
        {
            // The 200_13 session carries its 200_12 XML form in XmlData, as AudioMeasurement.GetSession fills it.
            var session = WithThreshold(new Aud200_13.TAudioSession());
            session.XmlData = ((Aud200_12XML.TAudioSession)((IFriendlyConverter)session).Convert()).ObjectToXmlString();

            NoahAction read = WriteAndRead(13, session).Single();

            Assert.AreEqual(13, read.ActionData.FormatExt);
            // Its converter holds XML content: the plug-in's FromNoah parses the text as the 200_12 XML session.
            var xml = (XmlMeasurementData)read.PublicData;
            Aud200_12.TAudioSession back = xml.XmlData.XmlStringToObject<Aud200_12XML.TAudioSession>();
            Assert.AreEqual(TSignalOutput.so_ACL, back.ToneTHRAudiogram[0].MeasCond.SignalOutput1);
            Assert.AreEqual(400, back.ToneTHRAudiogram[0].Curve[0].Intensity1);
        }

        [Test]
        public void OlderAudiogram_IsReadBackInItsBinaryForm_AndBroughtUpTo200_13()
        {
            NoahAction read = WriteAndRead(12, WithThreshold(new Aud200_12.TAudioSession())).Single();

            // Written through its XML form, read back through the XML converter into the 200_12 session.
            Assert.IsInstanceOf<Aud200_12.TAudioSession>(read.PublicData);
            var back = (Aud200_12.TAudioSession)read.PublicData;
            Aud200_13.TAudioSession current = Aud200_13.TAudioSession.FromFormat200_X(back);
            Assert.AreEqual(TSignalOutput.so_ACL, current.ToneTHRAudiogram[0].MeasCond.SignalOutput1);
            Assert.AreEqual(2000, current.ToneTHRAudiogram[0].Curve[0].Freq1);
            Assert.AreEqual(400, current.ToneTHRAudiogram[0].Curve[0].Intensity1);
        }
    }
}
