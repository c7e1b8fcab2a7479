/*
 * Runs the ETFP measurement on the OTOflex demo device, collects what its sink receives, and
 * replays that into the ETFP command model to check that the stored test matches. A second test
 * shows that an abort addressed to another model's id leaves the curve being built intact. Both
 * feed the command model the same sequence under one transaction id: open for edit, initialize the
 * curve, add points, complete. The event stream starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BriteMex.Diagnostics;
using IxbeVel.Immittance.DataModel.ETFP;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.ETFP;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.Utility;
using NorsaVel.DataModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The Immittance2 ETFP job (Eustachian tube function) on the OTOflex demo device: the pressure
    /// sweep with its tube openings goes to the ETFP sink and is stored in the ETFP data model.
    /// </summary>
    [TestFixture]
    public class DemoEtfpTests
    {
        /// <summary>Records what reaches the ETFP sink, as the test model's sink receives it.</summary>
        class Sink : IETFPDataSink
        {
            /// <summary>
            /// Set only when the curve completes, after Openings is assigned, so the waiting test
            /// sees the openings.
            /// </summary>
            public readonly ManualResetEvent Completed = new ManualResetEvent(false);
            public readonly List<PressureTimePoint> Points = new List<PressureTimePoint>();
            public List<ETFPTubeOpening> Openings;

            public void ETFPCurveStarted(Ear ear, int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure) { }
            /// <summary>
            /// Points may arrive in several batches; they are appended in order so the full curve
            /// is kept.
            /// </summary>
            public void ETFPPointsMeasured(List<PressureTimePoint> curve) { Points.AddRange(curve); }
            public void ETFPCurveCompleted(List<ETFPTubeOpening> tubeOpenings) { Openings = tubeOpenings; Completed.Set(); }
            public void ETFPCurveAborted() { }
            public void ETFPCurvesReceived(List<IETFPTest> tests, DateTime dateOfMeasurement) { }
        }

        [Test]
        public void TheDemoOtoFlexEtfpSweepIsStoredWithItsTubeOpenings()
        {
            // The demo's fast mode (a development tweak read when the device is made) skips the
            // 100 ms between points.
            DevelopmentTweaks.FastDemoDevice = true;
            var device = new OtoFlexDemoDevice(OdsTrace.Instance.Logger);
            // Reset right after construction so devices made in other tests run at normal speed.
            DevelopmentTweaks.FastDemoDevice = false;
            var sink = new Sink();
            device.SetETFPDataSink(sink);

            // The sweep runs apart from the test thread. Its settings match the
            // InitializeETFPCurveCommand below, so the stored curve has the same parameters.
            device.StartMeasurement(new ETFPDeviceSettings { Ear = Ear.Right, SweepSpeed = 50, PositivePressure = 400, NegativePressure = -400 });

            // Waits up to 30 seconds for completion; on a timeout the test fails with the message.
            Assert.IsTrue(sink.Completed.WaitOne(TimeSpan.FromSeconds(30)), "the sweep did not complete");
            Assert.IsNotEmpty(sink.Openings);

            using (var session = new ModuleSession("IxbeVel.Immittance.DataModel.dll"))
            {
                var id = new ETFPId();
                var stream = session.Container.Resolve<IEventStream<ETFPId>>();
                // The stream starts with no events and a reset event for this id, so the model
                // begins with no tests.
                stream.Initialize(id, new IEvent<ETFPId>[0], new ResetEvent<ETFPId>(id));
                var model = new ETFPCmdModel(id, stream, session.Container.Resolve<IMessenger>(), OdsTrace.Instance.Logger);
                var transaction = new TransactionId();
                // Opening for edit comes first, and every later command uses the same transaction.
                model.Process(new OpenForEditCommand<ETFPId>(transaction, id, true));
                model.Process(new InitializeETFPCurveCommand(transaction, id, new TestBaseData(Ear.Right), 50, SweepDirection.Positive, 400, -400));
                model.Process(new AddETFPPointsCommand(transaction, id, sink.Points));
                model.Process(new CompleteETFPCurveCommand(transaction, id, sink.Openings));

                // Exactly one test must exist, with its curve equal to the received points in
                // order and its tube openings at the same times.
                var test = model.DefaultReadModel.Tests.Single();
                Assert.AreEqual(sink.Points, test.Curve.ToList());
                Assert.AreEqual(sink.Openings.Select(o => o.Time), test.TubeOpenings.Select(o => o.Time));
            }
        }

        [Test]
        public void AnAbortForAnotherEtfpModelLeavesTheCurveBeingMeasuredHere()
        {
            using (var session = new ModuleSession("IxbeVel.Immittance.DataModel.dll"))
            {
                var id = new ETFPId();
                var stream = session.Container.Resolve<IEventStream<ETFPId>>();
                stream.Initialize(id, new IEvent<ETFPId>[0], new ResetEvent<ETFPId>(id));
                var model = new ETFPCmdModel(id, stream, session.Container.Resolve<IMessenger>(), OdsTrace.Instance.Logger);
                var transaction = new TransactionId();
                model.Process(new OpenForEditCommand<ETFPId>(transaction, id, true));
                model.Process(new InitializeETFPCurveCommand(transaction, id, new TestBaseData(Ear.Right), 50, SweepDirection.Positive, 400, -400));

                // Both the transaction and the id are new, so this abort addresses another model
                // and must not touch this curve.
                model.Process(new AbortETFPCurveCommand(new TransactionId(), new ETFPId()));
                var points = new List<PressureTimePoint> { new PressureTimePoint(-400, 0), new PressureTimePoint(-350, 1) };
                model.Process(new AddETFPPointsCommand(transaction, id, points));
                model.Process(new CompleteETFPCurveCommand(transaction, id, new List<ETFPTubeOpening>()));

                // The two points added after the abort make up the whole stored curve, so the
                // curve was neither cleared nor closed.
                Assert.AreEqual(points, model.DefaultReadModel.Tests.Single().Curve.ToList());
            }
        }
    }
}
