/*
 * Checks that REM plug-in REAR data reach the PMM REAR read model. The first test fills slot 0 of
 * a Rem200_8 session and converts it. It loads the result under the "REM_R" type through a module
 * session holding the deserializer, data-store and model assemblies, then reads the one read model
 * back. The second test skips the session and gives a storage record straight to RearDataParser.
 * Both show that outputs stored in tenths come back as decimals, for example 873 as 87.3.
 */
using System;
using System.Linq;
using BriteMex.Data.Common;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using IxbeVel.Pmm.ExternalReportingDataProvider;
using IxbeVel.Pmm.RearModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class RearTests
    {
        /// <summary>
        /// The session time and the measurement time differ, so a measurement time equal to
        /// Measured cannot have come from the session time.
        /// </summary>
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 11, 5, 0);

        [Test]
        public void AidedResponseOfTheSessionReachesTheRearReadModel()
        {
            var rem = new Rem200_8.RemSession();
            rem.REAR[0].MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            rem.REAR[0].MeasCond.SignalLevel = 650;
            rem.REAR[0].FreqCrv[0].Freq = 1000;
            // Output is stored in tenths: 873 is read back as 87.3 and the REIR value 223 as 22.3.
            rem.REAR[0].FreqCrv[0].Output = 873;
            rem.REIR[0].FreqCrv[0].Freq = 1000;
            rem.REIR[0].FreqCrv[0].Output = 223;
            rem.RearExtension[0].Timestamp.DateAndTime = Measured;
            rem.RearRefMicDynamicCurves[0].RefMicDynamicR21Curve[0].Freq = 1000;
            rem.RearRefMicDynamicCurves[0].RefMicDynamicR21Curve[0].Low = 600;
            rem.RearRefMicDynamicCurves[0].RefMicDynamicR21Curve[0].High = 700;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.GndRearDataStore.dll", "IxbeVel.Pmm.RearModel.dll"))
            {
                // Convert is reached through the IFriendlyConverter interface, hence the cast; its
                // result is filed as one "REM_R" action at Measured.
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_R", Measured, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)rem).Convert())));

                var repository = session.Container.Resolve<IRearRepository<RearRId>>();
                // Single holds because the session has one REAR measurement, so it has exactly one
                // descriptor; a second would make Single throw.
                var test = repository.GetReadModel(repository.GetDescriptors().Single().Value).DataSet;

                var measurement = test.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(new[] { 1000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 87.3 }, measurement.Curve.Select(x => x.Output).ToArray());
                Assert.AreEqual(new[] { 22.3 }, measurement.ReirCurve.Select(x => x.Output).ToArray());
            }
        }

        /// <summary>
        /// Job: the kernel's report (351) reads a REAR entry of the REM plug-in's record; its probe
        /// microphone's dynamics curve keeps the high percentile as High and the peak as Peak.
        /// </summary>
        [Test]
        public void TheReportsRearProbeDynamicsKeepHighAndPeak()
        {
            // Only the record is used here; the record's argument and the parser's other two
            // arguments are null.
            var record = new Storage.Record(null);
            var entry = new Storage.RecordEntry(1, CurveTypes.Resolution.R21, CurveTypes.Resolution.R21, Measured);
            // Each curve is built from a single stored value in tenths; 600, 700 and 900 are
            // expected as 60, 70 and 90.
            entry.Measurement[StorageCurveType.LowProbeMic] = new Curve(CurveTypes.Resolution.R21, 600);
            entry.Measurement[StorageCurveType.HighProbeMic] = new Curve(CurveTypes.Resolution.R21, 700);
            entry.Measurement[StorageCurveType.PeakProbeMic] = new Curve(CurveTypes.Resolution.R21, 900);
            record[TestType.Rear].Add(1, entry);

            var point = new RearDataParser(record, null, null).ParseRearTest().Measurements.Single().ProbeMicDynamicCurve.First();

            // The three values differ, so a swap of High and Peak, or Low picked for either one,
            // would fail this check.
            Assert.AreEqual(new[] { 60.0, 70.0, 90.0 }, new[] { point.Low, point.High, point.Peak });
        }
    }
}
