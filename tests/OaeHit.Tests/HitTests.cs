/*
 * Loads one session file into a module session built from three modules and reads the left ear's
 * standard test back through the container's repository. StandardTest fills a session object with
 * integers in tenths of a decibel, which the read model must show in decibels; the session's type
 * name and serial number must arrive together as hearing instrument data. The right-ear repository
 * must stay empty.
 */
using System;
using System.Linq;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using BriteMex.Data.Common;
using NUnit.Framework;
using Tests.Shared;
using Hit200_2 = BriteMex.Data.RemHit.Hit200_2;

namespace OaeHit.Tests
{
    [TestFixture]
    public class HitTests
    {
        static readonly DateTime SessionTime = new DateTime(2023, 3, 2, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2023, 3, 2, 9, 15, 0);

        /// <summary>A standard test of a left aid: an OSPL90 curve at 90 dB (110.0 dB at 500 Hz, 118.5 dB at 2000 Hz).</summary>
        static Hit200_2.HitSession StandardTest()
        {
            // The box serial number is an integer here, but the read model shows it as the string
            // "815".
            var session = new Hit200_2.HitSession { HiDataTypeName = "Aid 12", HiDataSerialNo = "S-4711", HitBoxSerialNumber = 815 };
            var spl90 = session.SPL90[0];
            spl90.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            spl90.MeasCond.SignalLevel = 900;
            spl90.FreqCrv[0].Freq = 500;
            spl90.FreqCrv[0].Output = 1100;
            spl90.FreqCrv[1].Freq = 2000;
            spl90.FreqCrv[1].Output = 1185;
            return session;
        }

        [Test]
        public void StandardTestOfTheSessionReachesTheStandardTestReadModel()
        {
            using (var session = new ModuleSession("IxbeVel.Hit.ActionDeserializer.dll", "IxbeVel.Hit.JaltaLio.dll", "IxbeVel.Hit.StandardTestModel.dll"))
            {
                // The file entry carries the HIT_L label and the measurement time, which become
                // the ear and the descriptor key read below.
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("HIT_L", Measured, (object)StandardTest())));

                var repository = session.Container.Resolve<IStandardTestRepository<StandardTestLId>>();
                // Descriptors are keyed by measurement time, so this lookup throws unless the
                // loader carries Measured through unchanged.
                var id = repository.GetDescriptors()[Measured];
                var readModel = repository.GetReadModel(id);

                Assert.AreEqual(new HearingInstrumentData("Aid 12", "S-4711"), readModel.HearingInstrumentData);
                Assert.AreEqual("815", readModel.HitBoxSerialNumber);
                var curve = readModel.MeasurementCurves.Single();
                Assert.AreEqual(StandardSweepTestType.SPL90, curve.SweepType);
                Assert.AreEqual(new[] { 500, 2000 }, curve.Curve.Select(x => x.Frequency).ToArray());
                // 1100 and 1185 in tenths become 110.0 and 118.5 dB.
                Assert.AreEqual(new[] { 110.0, 118.5 }, curve.Curve.Select(x => x.Output).ToArray());
                // The single left-ear test must not also appear in the right-ear repository.
                CollectionAssert.IsEmpty(session.Container.Resolve<IStandardTestRepository<StandardTestRId>>().GetDescriptors());
            }
        }
    }
}
