/*
 * Checks that an occluded response of a right-ear REM session reaches the REOR data store of the
 * right ear and not that of the left. Only the deserializer and the FendeMex assembly are loaded.
 * The test therefore subscribes to the store's update command on the messenger and restores the
 * single descriptor to get the data set.
 */
using System;
using System.Linq;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using IxbeVel.Pmm.FendeMex.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using NorsaVel.DataStorage.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class ReorTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 10, 55, 0);

        [Test]
        public void OccludedResponseOfTheSessionReachesTheReorStoreOfItsEar()
        {
            var rem = new Rem200_8.RemSession();
            rem.REOR.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            rem.REOR.MeasCond.SignalLevel = 650;
            rem.REOR.FreqCrv[0].Freq = 1000;
            // Values are in tenths of a dB: SignalLevel 650 reads as a measured level of 65.0, and
            // Output 42 reads as 4.2.
            rem.REOR.FreqCrv[0].Output = 42;
            rem.ReorExtension.Timestamp.DateAndTime = Measured;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.FendeMex.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_R", Measured, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)rem).Convert())));

                ReorTest restored = null;
                // The handler must be registered before Restore, because the data set arrives only
                // through this handler and restored would otherwise stay null.
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<ReorRId, DateTime, ReorTest>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<IReorDataStorage<ReorRId>>();
                storage.Restore(storage.GetDescriptors().Single().Value);

                var measurement = restored.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(65.0, measurement.MeasuredSignalLevel);
                Assert.AreEqual(new[] { 1000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 4.2 }, measurement.Curve.Select(x => x.Output).ToArray());
                // The left-ear store has no descriptors, which shows that the REM_R action went
                // only to the right ear.
                CollectionAssert.IsEmpty(session.Container.Resolve<IReorDataStorage<ReorLId>>().GetDescriptors());
            }
        }
    }
}
