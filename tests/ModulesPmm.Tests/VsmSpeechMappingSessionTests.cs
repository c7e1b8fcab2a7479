/*
 * Builds a left-ear FFT action and converts it, then serializes it into memory through the
 * kernel's session serializer. It reads back the data type name written into the XML. That name
 * and the converted public data are then loaded into a module session, so the test follows the
 * name actually written rather than one typed in. Only the left store may end up with a
 * descriptor, keyed by the measurement time.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Pmm.DorreFen.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class VsmSpeechMappingSessionTests
    {
        // The left ear's speech map as the VSM plug-in saves it (its data type, VSM's converter, the
        // kernel's session serializer) is the one the PMM speech-mapping store of that ear finds.
        [Test]
        public void SpeechMapSavedByVsmIsReadByThePmmSpeechMappingModule()
        {
            var measured = new DateTime(2022, 5, 6, 10, 40, 0);
            var action = new FftConverters.Action(new ActionData(new ActionId(DataType.FftUncalibrated, measured), measured, 0, 0, 9651, 2, measured, "", null),
                VsmData.CreateInstanceOfRecordedFftDataOneEar());
            var noah = FftConverters.FftToNoah(action);
            var file = new MemoryStream();
            ActionListSerializer.Serialize(new[] { noah }, new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown)), measured, file);
            // GetString keeps a leading byte-order mark as a character, so it is trimmed before
            // parsing. The ActionId element is matched by local name, so any XML namespace on it
            // is ignored.
            var savedType = XDocument.Parse(System.Text.Encoding.UTF8.GetString(file.ToArray()).TrimStart('\uFEFF'))
                .Descendants().First(x => x.Name.LocalName == "ActionId").Attribute("DataType").Value;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.DorreFen.dll"))
            {
                session.Load(ModuleSession.File(measured, Tuple.Create(savedType, measured, noah.PublicData)));

                Assert.AreEqual(measured, session.Container.Resolve<ISpeechMappingDataStorage<SpeechMappingLId>>().GetDescriptors().Single().Key);
                // The action was saved for one ear only, so the right store must stay empty.
                CollectionAssert.IsEmpty(session.Container.Resolve<ISpeechMappingDataStorage<SpeechMappingRId>>().GetDescriptors());
            }
        }
    }
}
