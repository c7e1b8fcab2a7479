/*
 * Checks that the RECD curve of a right-ear REM session reaches the RECD read model with its
 * coupler type and coupler measurement time, and that nothing reaches the left-ear repository. The
 * session is converted through IFriendlyConverter and loaded as a REM_R action into a module
 * session of the action deserializer, the RECD data store and the RECD model.
 */
using System;
using System.Linq;
using BriteMex.Data.RemHit.RemHit200;
using IxbeVel.Pmm.RecdModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class RecdTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 10, 30, 0);

        [Test]
        public void RecdOfTheSessionReachesTheRecdReadModelWithItsCoupler()
        {
            var rem = new Rem200_8.RemSession();
            rem.RECoupler.RECDCrv[0].Freq = 500;
            rem.RECoupler.RECDCrv[0].Input = 20;
            // Input becomes the coupler value and Output the real ear value, both in tenths of a
            // dB, so 20 and 82 read as 2.0 and 8.2.
            rem.RECoupler.RECDCrv[0].Output = 82;
            rem.RECoupler.RECDCrv[1].Freq = 4000;
            rem.RECoupler.RECDCrv[1].Input = 95;
            rem.RECoupler.RECDCrv[1].Output = 125;
            // The 2 cc coupler type is read back as RecdCouplerType.Ha2.
            rem.RecdCouplerType = TCouplerType.ct_2cc;
            rem.RecdCouplerMeasurementTime.DateAndTime = Measured;
            rem.RECouplerExtension.Timestamp.DateAndTime = Measured;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.GndRecdDataStore.dll", "IxbeVel.Pmm.RecdModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_R", Measured, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)rem).Convert())));

                var repository = session.Container.Resolve<IRecdRepository<RecdRId>>();
                var descriptor = repository.GetDescriptors().Single();
                // The descriptor is keyed by measurement time, which here is Measured.
                Assert.AreEqual(Measured, descriptor.Key);
                var test = repository.GetReadModel(descriptor.Value).DataSet;

                Assert.AreEqual(RecdCouplerType.Ha2, test.CouplerType);
                Assert.AreEqual(Measured, test.CouplerMeasurementDateTime);
                var measurement = test.Measurements.Single();
                Assert.AreEqual(new[] { 500, 4000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 2.0, 9.5 }, measurement.Curve.Select(x => x.CouplerValue).ToArray());
                Assert.AreEqual(new[] { 8.2, 12.5 }, measurement.Curve.Select(x => x.RealEarValue).ToArray());
                CollectionAssert.IsEmpty(session.Container.Resolve<IRecdRepository<RecdLId>>().GetDescriptors());
            }
        }
    }
}
