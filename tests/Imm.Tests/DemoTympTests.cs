using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BriteMex.Diagnostics;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Tymp;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using NorsaVel.DataModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The Immittance2 tymp job on the OTOflex demo device, which the program makes where no OTOflex
    /// is at hand: the sweep is handed point by point to the tymp sink, and the curve is stored in
    /// the tymp data model, which derives the peak pressure (TPP), static admittance and ear canal
    /// volume. Runs without WPF (the demo's key check for fast mode is skipped there), so the sweep
    /// takes its real time.
    /// </summary>
    [TestFixture]
    public class DemoTympTests
    {
        /// <summary>The screener half of the settings the test model hands the device for a tymp.</summary>
        class ScreenerSettings : ITympDeviceSettings
        {
            public int CurveNumber => 1;
            public Ear Ear => Ear.Left;
            public int ProbeToneFrequency => 226;
            public int PumpSpeedScreener => 600;
            public int PumpSpeedDiagnostic => 200;
            public SweepDirection SweepDirectionScreener => SweepDirection.Positive;
            public SweepDirection SweepDirectionDiagnostic => SweepDirection.Positive;
            public int MinimumPressureScreener => -400;
            public int MinimumPressureDiagnostic => -400;
            public int MaximumPressureScreener => 200;
            public int MaximumPressureDiagnostic => 200;
            public TympNormData Norm => default(TympNormData);
            public TympMeasurementStopCriteria TympMeasurementStopCriteriaScreener => TympMeasurementStopCriteria.NoStopCriteria;
            public TympMeasurementStopCriteria TympMeasurementStopCriteriaDiagnostic => TympMeasurementStopCriteria.NoStopCriteria;
            public bool TympTypeCalculationEnabledScreener => true;
            public bool TympTypeCalculationEnabledDiagnostic => true;
            public bool ManualTympResetPressure => false;
            public ITympDeviceSettings TypedClone() { return this; }
        }

        /// <summary>Records what reaches the tymp sink, as the test model's sink receives it.</summary>
        class Sink : ITympDataSink
        {
            public readonly ManualResetEvent Completed = new ManualResetEvent(false);
            public readonly List<AdmittancePressurePoint> Points = new List<AdmittancePressurePoint>();
            public Ear StartedEar = Ear.Unspecified;

            public void TympCurveStarted(Ear ear, int probeToneFrequency, TympSweepSpeed sweepSpeed, SweepDirection sweepDirection, ProbeType probetype, bool tympTypeCalculationEnabled) { StartedEar = ear; }
            public void TympPointsMeasured(List<AdmittancePressurePoint> curve) { Points.AddRange(curve); }
            public void TympCurveCompleted(bool highSpeedWarning) { Completed.Set(); }
            public void TympCurveAborted() { }
            public void TympCurvesReceived(List<ITympTest> tests, DateTime dateOfMeasurement) { }
        }

        [Test]
        public void TheDemoOtoFlexTympanogramIsStoredWithItsPeakAsTppAndStaticAdmittance()
        {
            var device = new OtoFlexDemoDevice(OdsTrace.Instance.Logger);
            var sink = new Sink();
            device.SetTympDataSink(sink);

            device.StartTympMeasurement(new ScreenerSettings());

            Assert.IsTrue(sink.Completed.WaitOne(TimeSpan.FromSeconds(30)), "the sweep did not complete");
            Assert.AreEqual(Ear.Left, sink.StartedEar);
            Assert.AreEqual(MeasurementType.Idle, device.MeasurementType);

            // The curve goes into the tymp data model as its repository makes a model (a stream
            // started with a reset) and as the test model's sink hands a curve on: started on the
            // open model, its points, then completion, which derives its values.
            using (var session = new ModuleSession("IxbeVel.Immittance.DataModel.dll"))
            {
                var id = new TympId();
                var stream = session.Container.Resolve<IEventStream<TympId>>();
                stream.Initialize(id, new IEvent<TympId>[0], new ResetEvent<TympId>(id));
                var model = new TympCmdModel(id, stream, session.Container.Resolve<IMessenger>(), OdsTrace.Instance.Logger);
                var transaction = new TransactionId();
                model.Process(new OpenForEditCommand<TympId>(transaction, id, true));
                model.Process(new InitializeTympCurveCommand(transaction, id, new TestBaseData(Ear.Left), 226,
                    TympSweepSpeed.Speed600, SweepDirection.Positive, true));
                model.Process(new AddTympPointsCommand(transaction, id, sink.Points));
                model.Process(new CompleteTympCurveCommand(transaction, id));

                var test = model.DefaultReadModel.Tests.Single();
                Assert.AreEqual(sink.Points.Count, test.NoOfPoints);
                var first = sink.Points.First().Admittance.Magnitude;
                var peak = sink.Points.OrderByDescending(p => p.Admittance.Magnitude).First();
                Assert.Greater(peak.Admittance.Magnitude, first);
                Assert.AreEqual(peak.Pressure, test.OriginalDerivedValues.Tpp);
                Assert.AreEqual(peak.Admittance.Magnitude - first, test.OriginalDerivedValues.StaticAdmittance, 1e-9);
                Assert.AreEqual(first, test.OriginalDerivedValues.ECV, 1e-9);

                // A TPP the user sets anchors the values: the static admittance is read at it.
                var moved = sink.Points[sink.Points.Count / 4];
                model.Process(new ChangeTympCurveCommand(transaction, id, test.TestId, moved.Pressure, true));
                test = model.DefaultReadModel.Tests.Single();
                Assert.AreEqual(moved.Pressure, test.OriginalDerivedValues.Tpp);
                Assert.AreEqual(moved.Admittance.Magnitude - first, test.OriginalDerivedValues.StaticAdmittance, 1e-9);
            }
        }

        [Test]
        public void TheDemoNegativeSweepToZeroAdmittanceRunsDownToAPeakAtTheMinimumPressure()
        {
            // The demo's curve with its middle-ear pressure (the peak) at the sweep's minimum pressure.
            var curve = GenerateTympCurve.GetFromMep(-400).GetNewTympCurve(-400, 200, SweepDirection.Negative, TympMeasurementStopCriteria.YEqualsZero, 200);

            var points = curve.GetAdmittancePressurePoints();
            Assert.AreEqual(200, points.First().Pressure);
            Assert.Less(points.Last().Pressure, -390);
        }
    }
}
