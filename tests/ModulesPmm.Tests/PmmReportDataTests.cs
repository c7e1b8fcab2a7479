/*
 * KernelSaved wraps one REM session in a Noah action keyed by data type and Measured. It
 * serializes that action, with a demo client and the session time, into a memory stream and
 * returns the text that ModuleSession.Load takes. The REOR test resolves its controller from the
 * container. The noise reduction test builds its controller by hand from the messenger and the
 * repository. Both tests then take the single measurement of the current data.
 */
using System;
using System.IO;
using System.Linq;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation;
using IxbeVel.Pmm.ReorModel.Interface;
using IxbeVel.Pmm.ReorPresentation.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using DataType = NorsaVel.NoahDataTypeCodes.DataType;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    /// <summary>
    /// The data the PMM report elements show: a REM session saved by the kernel (399's serializer)
    /// and loaded by the modules reaches the current-test controllers the elements read, through
    /// the REOR and noise reduction repositories (004, 080).
    /// </summary>
    [TestFixture]
    public class PmmReportDataTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 10, 55, 0);

        static string KernelSaved(DataType dataType, Rem200_8.RemSession rem)
        {
            // ActionId pairs the data type passed in with Measured. The data type decides which
            // ear's controller sees the data.
            var action = new NoahAction(new ActionData(new ActionId(dataType, Measured), SessionTime, 200, 8, 9651, 0, Measured, ""), rem);
            var file = new MemoryStream();
            ActionListSerializer.Serialize(new[] { action }, new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown)), SessionTime, file);
            // GetString keeps a leading byte-order mark written into the stream, so trimming it
            // makes the text start with the serialized content.
            return System.Text.Encoding.UTF8.GetString(file.ToArray()).TrimStart('\uFEFF');
        }

        [Test]
        public void ReorElementsReadTheOccludedResponseOfTheSession()
        {
            var rem = new Rem200_8.RemSession();
            rem.REOR.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            rem.REOR.MeasCond.SignalLevel = 650;
            rem.REOR.FreqCrv[0].Freq = 1000;
            // Output is in tenths of a dB, so 42 reads as 4.2.
            rem.REOR.FreqCrv[0].Output = 42;
            rem.ReorExtension.Timestamp.DateAndTime = Measured;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.FendeMex.dll", "IxbeVel.Pmm.ReorModel.Interface.dll", "IxbeVel.Pmm.ReorPresentation.dll"))
            {
                // REM_R puts the occluded response on the right ear, which is why the controller
                // is resolved for ReorRId.
                session.Load(KernelSaved(DataType.REM_R, rem));

                var measurement = session.Container.Resolve<ICurrentReorController<ReorRId>>().CurrentReorData.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(new[] { 4.2 }, measurement.Curve.Select(x => x.Output).ToArray());
            }
        }

        /// <summary>
        /// The noise reduction presentation (361) is a WPF assembly, which Mono does not scan: its
        /// controller is built here as the container builds it, from the scanned repository.
        /// </summary>
        [Test]
        public void NoiseReductionElementsReadTheNoiseReductionCurvesOfTheSession()
        {
            var rem = new Rem200_8.RemSession();
            var curve = rem.NoiseReduction[0];
            curve.FreqMeas.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            curve.FreqMeas.MeasCond.Measurement = TMeasurement.meas_UnAided;
            curve.FreqMeas.MeasCond.SignalLevel = 700;
            curve.FreqMeas.FreqCrv[0].Freq = 500;
            curve.FreqMeas.FreqCrv[0].Output = 612;
            curve.Timestamp.DateAndTime = Measured;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.GndNoiseReductionDataStore.dll", "IxbeVel.Pmm.NoiseReductionModel.Interface.dll"))
            {
                session.Load(KernelSaved(DataType.REM_L, rem));

                // The controller gets the messenger and the left-ear repository, which matches the
                // REM_L action saved above.
                var controller = new CurrentNoiseReductionController<NoiseReductionLId>(session.Container.Resolve<IMessenger>(),
                    session.Container.Resolve<INoiseReductionRepository<NoiseReductionLId>>());

                // CurrentNoiseReductionData already holds the loaded curve right after
                // construction: 612 in tenths of a dB is the 61.2 asserted.
                var measurement = controller.CurrentNoiseReductionData.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(new[] { 61.2 }, measurement.Curve.Select(x => x.Output).ToArray());
            }
        }
    }
}
