/*
 * Round-trips a two-ear immittance session. ImmittanceData is built with a tymp for each ear, two
 * right-ear reflex tests and one right-ear ETFP test, and is converted with ToNoah once for each
 * ear's data type. Both actions are written to an in-memory session file, read back, and restored
 * with FromNoah, and each ear must come back with only its own tests. A second test drives a
 * TympCmdModel directly through open, initialize, add points and complete. It then checks that
 * deleting curves with no ear chosen throws and leaves the curve in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.DataModel.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The immittance-2 session saved as the kernel saves it: each ear's action handed to Noah
    /// form by the plug-in (Immittance2Plugin.ToNoah), written to and read from a session file
    /// by the kernel's session serializer (399), and opened again by the plug-in (FromNoah).
    /// </summary>
    [TestFixture]
    public class Imm2SessionFileTests
    {
        /// <summary>
        /// One fixed timestamp serves for the action ids, the measurement times and the file's
        /// creation time, so all of them match.
        /// </summary>
        static readonly DateTime Measured = new DateTime(2026, 12, 14, 9, 30, 0);

        [Test]
        public void BothEarsTympsReflexesAndEtfAreSavedAsASessionFileAndOpenedAgain()
        {
            // The index gives the test numbers 1 and 2, left first.
            var tymps = new[] { Ear.Left, Ear.Right }.Select((ear, i) =>
            {
                var t = new TympTest(i + 1, ear);
                // The middle point, with an admittance of 1.2, is what the right ear's read-back
                // is checked against below.
                t.AddPointsToCurve(new[] { new AdmittancePressurePoint(-200, 0.4, 0), new AdmittancePressurePoint(-20, 1.2, 0), new AdmittancePressurePoint(200, 0.5, 0) });
                // The values the tymp model derives on completion (its baseline: the curve's end).
                t.OriginalDerivedValues.TympType = IxbeVel.Immittance.Interface.Tymp.TympType.A;
                // A baseline of 0.5 equals the admittance of the last curve point.
                t.OriginalDerivedValues.Baseline = new System.Numerics.Complex(0.5, 0);
                return (ITympTest)t;
            }).ToArray();
            var threshold = new ReflexTest(3, Ear.Right, ReflexType.Threshold) { StimulusType = ReflexSignalType.Freq1kHz, StimulusOutput = StimulusOutput.Ipsi, StimulusLevel = 85, ProbeToneFrequency = 226 };
            var decay = new ReflexTest(4, Ear.Right, ReflexType.Decay) { StimulusType = ReflexSignalType.Freq500Hz, StimulusOutput = StimulusOutput.Ipsi, StimulusLevel = 95, ProbeToneFrequency = 226 };
            var etf = new ETFPTest(Ear.Right) { SweepSpeed = 50, PositivePressure = 400, NegativePressure = -400 };
            // The same data object goes to both ear actions. The asserts below require each action
            // to come back with only its own ear's tests.
            var data = new ImmittanceData(tymps, new IReflexTest[] { threshold, decay }, new IETFPTest[] { etf }, DataOrigin.FreshDataForRecording, Measured, Measured);

            using (var plugin = new Immittance2Plugin())
            {
                // One action is made for each ear's data type, all with the same timestamp.
                var saved = new[] { DataType.DataTypeImmOtoflexLeft, DataType.DataTypeImmOtoflexRight }.Select(type => plugin.ToNoah(new BriteMex.Plugin.Action(new ActionData(new ActionId(type, Measured), Measured, 100, 3, PluginNumber.Immittance2, 0, Measured, ""), data))).ToArray();

                NoahAction[] read;
                using (var file = new MemoryStream())
                {
                    // Serialized with fixed actor and client records, which are not checked
                    // afterwards.
                    ActionListSerializer.Serialize(saved, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), Measured, file);
                    var document = new XmlDocument();
                    // The stream is rewound for the XmlDocument, and again so that Deserialize
                    // reads the same bytes from the start.
                    file.Position = 0;
                    document.Load(file);
                    file.Position = 0;
                    Actors actors;
                    DateTime created;
                    ActionListSerializer.Deserialize(file, document.OuterXml, out actors, out created, out read);
                }

                // Single picks each ear's action by data type and requires that exactly one
                // exists.
                var left = (ImmittanceData)plugin.FromNoah(read.Single(a => a.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexLeft)).MeasurementData;
                var right = (ImmittanceData)plugin.FromNoah(read.Single(a => a.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexRight)).MeasurementData;
                Assert.AreEqual(Ear.Left, left.TympTests.Single().Ear);
                // The left action must carry no reflex tests, even though the data passed in held
                // the right ear's reflexes.
                Assert.IsEmpty(left.ReflexTests);
                Assert.AreEqual(1.2, right.TympTests.Single().Curve.ElementAt(1).Admittance.Real, 1e-9);
                // The reflex tests must come back in their original order, threshold before decay.
                Assert.AreEqual(new[] { ReflexType.Threshold, ReflexType.Decay }, right.ReflexTests.Select(r => r.ReflexType).ToArray());
                var back = right.ReflexTests.First();
                Assert.AreEqual(85, back.StimulusLevel);
                Assert.AreEqual(ReflexSignalType.Freq1kHz, back.StimulusType);
                Assert.AreEqual(StimulusOutput.Ipsi, back.StimulusOutput);
                Assert.AreEqual(400, right.ETFPTests.Single().PositivePressure);
            }
        }

        [Test]
        public void DeletingAllTympCurvesWithNoEarChosenIsRefused()
        {
            // Only the data model assembly is loaded, because the command model is built by hand.
            using (var session = new ModuleSession("IxbeVel.Immittance.DataModel.dll"))
            {
                var id = new TympId();
                var stream = session.Container.Resolve<IEventStream<TympId>>();
                // Initializing with no past events and a reset event starts the stream empty.
                stream.Initialize(id, new IEvent<TympId>[0], new ResetEvent<TympId>(id));
                var model = new TympCmdModel(id, stream, session.Container.Resolve<IMessenger>(), OdsTrace.Instance.Logger);
                var transaction = new TransactionId();
                // The model is opened for editing first, and every command shares one transaction.
                model.Process(new OpenForEditCommand<TympId>(transaction, id, true));
                model.Process(new InitializeTympCurveCommand(transaction, id, new TestBaseData(Ear.Left), 226, TympSweepSpeed.Speed600, SweepDirection.Positive, true));
                model.Process(new AddTympPointsCommand(transaction, id, new[] { new AdmittancePressurePoint(-100, 0.3, 0), new AdmittancePressurePoint(0, 0.9, 0) }.ToList()));
                model.Process(new CompleteTympCurveCommand(transaction, id));

                // A delete with Ear.Undefined must throw InvalidOperationException when its flag
                // is set.
                Assert.Throws<InvalidOperationException>(() => model.Process(new DeleteTympCurveCommand(transaction, id, 0, true, Ear.Undefined)));
                // The refused delete must leave the one completed curve in the model.
                Assert.AreEqual(1, model.DefaultReadModel.Tests.Count());
            }
        }
    }
}
