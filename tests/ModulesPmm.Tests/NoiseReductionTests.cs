/*
 * Checks that a left-ear noise reduction curve of a REM session reaches the noise reduction data
 * store. Only the store is loaded, with no model, so the test reads the data through the store
 * itself. It subscribes to the messenger's update command and then restores the one stored
 * descriptor, whose data set the handler captures.
 */
using System;
using System.Linq;
using BriteMex.Data.RemHit.RemHit200;
using IxbeVel.Pmm.GndNoiseReductionDataStore.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using NorsaVel.DataStorage.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class NoiseReductionTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 10, 50, 0);

        [Test]
        public void NoiseReductionCurvesOfTheSessionReachTheNoiseReductionStore()
        {
            var rem = new Rem200_8.RemSession();
            var curve = rem.NoiseReduction[0];
            curve.FreqMeas.MeasCond.ManufCode = BriteMex.Data.Common.TManufCode.mfc_GNJaltatec;
            curve.FreqMeas.MeasCond.Measurement = TMeasurement.meas_UnAided;
            // Levels are in tenths of a dB: SignalLevel 700 reads as a requested level of 70.0,
            // and Output 612 reads as 61.2.
            curve.FreqMeas.MeasCond.SignalLevel = 700;
            curve.FreqMeas.FreqCrv[0].Freq = 500;
            curve.FreqMeas.FreqCrv[0].Output = 612;
            curve.Timestamp.DateAndTime = Measured;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.GndNoiseReductionDataStore.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_L", Measured, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)rem).Convert())));

                NoiseReductionTest restored = null;
                // The handler must be registered before Restore. Otherwise restored stays null,
                // and reading its measurements fails.
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<NoiseReductionLId, DateTime, NoiseReductionTest>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<INoiseReductionDataStorage<NoiseReductionLId>>();
                // Single fails unless exactly one noise reduction test was stored for the left
                // ear.
                storage.Restore(storage.GetDescriptors().Single().Value);

                var measurement = restored.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(70.0, measurement.Conditions.RequestedSignalLevel);
                Assert.AreEqual(new[] { 500 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 61.2 }, measurement.Curve.Select(x => x.Output).ToArray());
            }
        }
    }
}
