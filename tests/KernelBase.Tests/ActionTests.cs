/*
 * Builds actions by hand from a shared header helper and a small cloneable threshold type, then
 * checks two paths through the kernel. Through Handler, an action is opened for editing, changed
 * with Do, and moved back and forth with Undo and Redo, while actions of another module, of an
 * earlier day or with a write-protected header are refused. Through ActionListSerializer, sessions
 * are written to a memory stream, loaded into an XmlDocument for XPath checks, and read back from
 * the same stream. The stream is rewound before each of those reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Action = BriteMex.Plugin.Action;

namespace KernelBase.Tests
{
    /// <summary>
    /// A measurement being edited: changed, undone and redone through the kernel's action handler,
    /// and written as XML by the session serializer.
    /// </summary>
    [TestFixture]
    public class ActionTests
    {
        /// <summary>
        /// Module id given to the actions that may be edited; the refusal test uses a different id
        /// to get an action of another module.
        /// </summary>
        const short AudModule = 9653;

        /// <summary>Measurement data as plug-ins keep it: XML serializable and cloneable.</summary>
        public class Thresholds : IPluginMeasurementData
        {
            public int[] Levels { get; set; }

            /// <summary>
            /// Clone copies the array rather than the reference, so a clone and its source never
            /// share levels; it throws if Levels is null.
            /// </summary>
            public object Clone()
            {
                return new Thresholds { Levels = (int[])Levels.Clone() };
            }
        }

        /// <summary>
        /// Builds the metadata of an audiogram action, using the creation time for the id and for
        /// every date field, so an older time makes the whole action older; only the module id and
        /// the time vary between callers.
        /// </summary>
        static ActionData Header(short moduleId, DateTime created)
        {
            return new ActionData(new ActionId(DataType.Audiogram, created), created, 200, 13, moduleId, 0, created, "Tone audiogram", null);
        }

        static int[] Levels(Handler handler)
        {
            // Reads the levels of the audiogram now held in the handler's action table, that is,
            // whatever the last BeginEditing, Do, Undo or Redo left there; the cast fails if the
            // entry holds other data.
            return ((Thresholds)handler.ActionTable[DataType.Audiogram].MeasurementData).Levels;
        }

        [Test]
        public void AnEditedMeasurementIsChangedUndoneAndRedone()
        {
            using (var handler = new Handler())
            {
                var action = new Action(Header(AudModule, DateTime.Now), new Thresholds { Levels = new[] { 10, 20 } });
                // BeginEditing puts the action into the action table, which the assertions read
                // through Levels.
                handler.BeginEditing(new IAction[] { action }, new TestPlugin(), false);

                // Do takes parallel arrays, one data type and one new value for each; here 10, 20
                // becomes 15, 25, and the change is recorded as a step that can be undone.
                handler.Do("Threshold", "Tone", new[] { DataType.Audiogram }, new ICloneable[] { new Thresholds { Levels = new[] { 15, 25 } } });
                Assert.AreEqual(new[] { 15, 25 }, Levels(handler));
                Assert.IsTrue(handler.CanUndo);

                // Undo brings back 10, 20 and makes the step redoable; Redo then restores 15, 25.
                handler.Undo();
                Assert.AreEqual(new[] { 10, 20 }, Levels(handler));
                Assert.IsTrue(handler.CanRedo);

                handler.Redo();
                Assert.AreEqual(new[] { 15, 25 }, Levels(handler));
            }
        }

        [Test]
        public void OnlyTodaysOwnMeasurementsCanBeEdited()
        {
            using (var handler = new Handler())
            {
                // Each action breaks one condition: another module id, a creation two days back,
                // and a write-protected header that otherwise has today's date and the own module.
                var foreign = new Action(Header(9512, DateTime.Now), new Thresholds { Levels = new int[0] });
                var old = new Action(Header(AudModule, DateTime.Now.AddDays(-2)), new Thresholds { Levels = new int[0] });
                var protectedHeader = Header(AudModule, DateTime.Now);
                protectedHeader.WriteProtected = true;

                // Every refusal throws NotSupportedException, and the last assertion checks that
                // no refused action was left in the table.
                Assert.Throws<NotSupportedException>(() => handler.BeginEditing(new IAction[] { foreign }, new TestPlugin(), false));
                Assert.Throws<NotSupportedException>(() => handler.BeginEditing(new IAction[] { old }, new TestPlugin(), false));
                Assert.Throws<NotSupportedException>(() => handler.BeginEditing(new IAction[] { new Action(protectedHeader, new Thresholds()) }, new TestPlugin(), false));
                Assert.IsFalse(handler.ActionTable.Contains(DataType.Audiogram));
            }
        }

        /// <summary>A questionnaire as 475 keeps it: its kind as the data type's instance part, the answers in the binary form.</summary>
        static NoahAction Questionnaire(DateTime created)
        {
            // The answers carry a version, an XML payload and one attribute; the payload and the
            // attribute are checked after reading back.
            var answers = new BriteMex.Data.Questionnaire_0_0.QuestionnaireInfo { VersionIdNumber = 1, Payload = "<Answers a='3'/>" };
            answers.Attributes.Add("Tfi.txt");
            // The data type gets instance part 2; the written file stores the type without it.
            var type = DataTypeHelper.DataTypeWithInstance(DataType.QuestionnaireInfo, 2);
            return new NoahAction(new ActionData(new ActionId(type, created), created, 0, 0, 9651, 0, created, "Questionnaire", null), answers);
        }

        [Test]
        public void ASessionIsWrittenAsXmlAndReadBack()
        {
            // A fixed creation time, which the session date read back must equal exactly.
            DateTime created = new DateTime(2026, 3, 4, 10, 11, 12);
            var actors = new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female));

            var document = new XmlDocument();
            Actors readActors;
            DateTime readDate;
            NoahAction[] read;
            using (var stream = new MemoryStream())
            {
                // Serialize writes the actions, the actors and the session date; Deserialize takes
                // both the rewound stream and the XML text loaded from it.
                ActionListSerializer.Serialize(new[] { Questionnaire(created) }, actors, created, stream);
                stream.Position = 0;
                document.Load(stream);
                stream.Position = 0;
                ActionListSerializer.Deserialize(stream, document.OuterXml, out readActors, out readDate, out read);
            }

            // XPath needs prefixes for the namespaced elements, while Actors, Client and
            // ActionData are matched without one.
            var names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("z", "urn:schemas-jaldera-com:ZalriVio");
            names.AddNamespace("q", "urn:schemas-jaldera-com:Questionnaire0_0XML");
            Assert.IsNotNull(document.SelectSingleNode("/z:Session/Actors/Client[Id='17']", names));
            // Stored without the instance part, and the answers in their XML form.
            Assert.AreEqual("QuestionnaireInfo", document.SelectSingleNode("/z:Session/z:Action/ActionData/ActionId/@DataType", names).Value);
            // The payload is found as text inside the questionnaire namespace, that is, the
            // answers in readable form.
            Assert.AreEqual("<Answers a='3'/>", document.SelectSingleNode("/z:Session/z:Action/z:Public/q:QuestionnaireInfo/q:Payload", names).InnerText);

            // Read back through the questionnaire data's converters: the binary form again.
            Assert.AreEqual(created, readDate);
            Assert.AreEqual("Jane", readActors.Client.FirstName);
            // Single also checks that exactly one action was read back.
            var answers = (BriteMex.Data.Questionnaire_0_0.QuestionnaireInfo)read.Single().PublicData;
            Assert.AreEqual("<Answers a='3'/>", answers.Payload);
            Assert.AreEqual("Tfi.txt", answers.Attributes[0]);
        }

        /// <summary>
        /// Fault: an action whose format (below 100) has no converter made the whole session file
        /// fail to load (399 ActionSerializer.Deserialize read Content of a null DataInfo); it is
        /// dropped and the other actions are read.
        /// </summary>
        [Test]
        public void AnActionWithoutConverterIsDroppedAndTheSessionReadBack()
        {
            DateTime created = new DateTime(2026, 3, 4, 10, 11, 12);
            var actors = new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female));
            // Built like Header's audiogram except that the third value is 1 instead of 200, which
            // puts it in the range without a converter.
            var old = new NoahAction(new ActionData(new ActionId(DataType.Audiogram, created), created, 1, 0, AudModule, 0, created, "Tone audiogram", null),
                new Thresholds { Levels = new[] { 10, 20 } });

            var document = new XmlDocument();
            Actors readActors;
            DateTime readDate;
            NoahAction[] read;
            using (var stream = new MemoryStream())
            {
                // The action without a converter comes first in the list, so reading must go past
                // it to reach the questionnaire written one minute later.
                ActionListSerializer.Serialize(new[] { old, Questionnaire(created.AddMinutes(1)) }, actors, created, stream);
                stream.Position = 0;
                document.Load(stream);
                stream.Position = 0;
                ActionListSerializer.Deserialize(stream, document.OuterXml, out readActors, out readDate, out read);
            }

            Assert.AreEqual("Jane", readActors.Client.FirstName);
            // Single fails if the dropped action had been read as well, so only the questionnaire
            // may come back.
            Assert.AreEqual("<Answers a='3'/>", ((BriteMex.Data.Questionnaire_0_0.QuestionnaireInfo)read.Single().PublicData).Payload);
        }

        /// <summary>
        /// Fault: a session file cut off inside an action (a backup the program did not finish
        /// writing) threw on the reader left broken by the XML error (399 ActionListSerializer.Deserialize)
        /// instead of keeping the actions read before the break.
        /// </summary>
        [Test]
        public void ASessionFileCutOffKeepsTheActionsBeforeTheBreak()
        {
            DateTime created = new DateTime(2026, 3, 4, 10, 11, 12);
            var actors = new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female));
            string xml;
            using (var stream = new MemoryStream())
            {
                // Two questionnaires one minute apart, so the cut can fall inside the second and
                // leave the first whole.
                ActionListSerializer.Serialize(new[] { Questionnaire(created), Questionnaire(created.AddMinutes(1)) }, actors, created, stream);
                // The bytes are turned back into text and a leading byte order mark is removed, so
                // the text passed to Deserialize matches the bytes fed in.
                xml = System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
            // LastIndexOf finds the payload of the later action, so the text ends just before it,
            // with the first action complete and the second left open.
            string cut = xml.Substring(0, xml.LastIndexOf("<Payload", StringComparison.Ordinal));

            Actors readActors;
            DateTime readDate;
            NoahAction[] read;
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(cut)))
            {
                ActionListSerializer.Deserialize(stream, cut, out readActors, out readDate, out read);
            }

            // Only the first action is kept, identified by its creation time.
            Assert.AreEqual(created, read.Single().ActionData.ActionId.DateTime);
        }

        /// <summary>
        /// Fault: private data (as 423 AudService keeps with an audiogram) was written with an XML
        /// declaration inside its Private element, so the saved session was no XML file any more.
        /// </summary>
        [Test]
        public void PrivateDataIsWrittenAsAnElementOfTheSession()
        {
            DateTime created = new DateTime(2026, 3, 4, 10, 11, 12);
            var actors = new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female));
            // The second Thresholds is the private data, with the single level 30.
            var audiogram = new NoahAction(Header(AudModule, created), new Thresholds { Levels = new[] { 10, 20 } }, new Thresholds { Levels = new[] { 30 } });

            var document = new XmlDocument();
            using (var stream = new MemoryStream())
            {
                ActionListSerializer.Serialize(new[] { audiogram }, actors, created, stream);
                stream.Position = 0;
                document.Load(stream);
            }

            var names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("z", "urn:schemas-jaldera-com:ZalriVio");
            // Load would already fail on an XML declaration in mid-document, and InnerText is 30
            // only if the private data is nested as elements.
            Assert.AreEqual("30", document.SelectSingleNode("/z:Session/z:Action/z:Private", names).InnerText);
        }
    }
}
