/*
 * Loads a session file holding one left-ear occlusion measurement into a module session. It then
 * checks that the left speech-mapping store lists the measurement and restores it with its curve,
 * while the right store stays empty. Restoring is observed through the messenger, so the handler
 * is registered before Restore is called.
 */
using System;
using System.Linq;
using BriteMex.Data.SpeechMapping0;
using IxbeVel.Pmm.DorreFen.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using NorsaVel.DataStorage.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class SpeechMappingTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 10, 40, 0);

        [Test]
        public void SpeechMappingOfTheSessionReachesTheSpeechMappingStoreOfItsEar()
        {
            var occlusion = new SpeechMappinOcclusion();
            occlusion.SpeechMapping.Frequency[0] = 250;
            occlusion.SpeechMapping.Frequency[1] = 1000;
            var curveSet = occlusion.SpeechMapping.FftCurve[0];
            curveSet.MeasCond.CurveType = CurveType.Spl;
            // Curve values are stored in tenths: at 250 and 1000 Hz, 600 comes back as an output
            // of 60.0 and 555 as 55.5.
            curveSet.AverageCurve[0] = 600;
            curveSet.AverageCurve[1] = 555;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.DorreFen.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("OtherMeasurement_L", Measured, (object)occlusion)));

                SpeechMappingTest restored = null;
                // The restored data set is caught from this command, so registering after Restore
                // would leave restored null.
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<SpeechMappingLId, DateTime, SpeechMappingTest>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<ISpeechMappingDataStorage<SpeechMappingLId>>();
                var descriptor = storage.GetDescriptors().Single();
                storage.Restore(descriptor.Value);

                // The descriptor is keyed by the measurement time, not the session time.
                Assert.AreEqual(Measured, descriptor.Key);
                var measurement = restored.Measurements.Single();
                Assert.AreEqual(new[] { 250, 1000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 60.0, 55.5 }, measurement.Curve.Select(x => x.Output).ToArray());
                // The measurement was filed under the _L type, so nothing may reach the right
                // ear's store.
                CollectionAssert.IsEmpty(session.Container.Resolve<ISpeechMappingDataStorage<SpeechMappingRId>>().GetDescriptors());
            }
        }
    }
}
