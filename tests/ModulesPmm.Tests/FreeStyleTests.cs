/*
 * Checks two parts of free style. First, a free style measurement of a left-ear REM session
 * reaches the free style read model. Second, the view mode labels are read from their resources.
 * The REM session is filled in place, converted through IFriendlyConverter and loaded as a REM_L
 * action into a module session of the action deserializer, CynoNo and free style model assemblies.
 */
using System;
using System.Linq;
using BriteMex.Data.Common;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class FreeStyleTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 11, 0, 0);

        [Test]
        public void FreeStyleMeasurementOfTheSessionReachesTheFreeStyleReadModel()
        {
            var rem = new Rem200_8.RemSession();
            var curve = rem.FreeStyle[0];
            curve.Id = 0;
            curve.Timestamp.DateAndTime = Measured;
            curve.FreqMeas.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            curve.FreqMeas.MeasCond.SignalLevel = 550;
            curve.FreqMeas.FreqCrv[0].Freq = 2000;
            // Output is in tenths of a dB, so 731 reads as 73.1.
            curve.FreqMeas.FreqCrv[0].Output = 731;
            curve.R21Curve[0].Freq = 2000;
            curve.R21Curve[0].Low = 600;
            curve.R21Curve[0].High = 800;
            // The reference mic dynamic curve sits on the session, not on the free style curve.
            // With one point set on each of the two dynamic curves, the counts of 1 asserted below
            // follow.
            rem.FreestyleRefMicDynamicCurves[0].RefMicDynamicR21Curve[0].Freq = 2000;
            rem.FreestyleRefMicDynamicCurves[0].RefMicDynamicR21Curve[0].Low = 500;
            rem.FreestyleRefMicDynamicCurves[0].RefMicDynamicR21Curve[0].High = 700;

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.CynoNo.dll", "IxbeVel.Pmm.FreeStyleModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_L", Measured, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)rem).Convert())));

                // A REM_L action is read through the left-ear id, so the repository is resolved
                // for FreeStyleLId.
                var repository = session.Container.Resolve<IFreeStyleRepository<FreeStyleLId>>();
                var test = repository.GetReadModel(repository.GetDescriptors().Single().Value).DataSet;

                var measurement = test.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(new[] { 2000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 73.1 }, measurement.Curve.Select(x => x.Output).ToArray());
                Assert.AreEqual(1, measurement.ProbeMicDynamicCurve.Count());
                Assert.AreEqual(1, measurement.RefMicDynamicCurve.Count());
            }
        }

        [Test]
        public void ViewModeLabelsOfTheFreeStyleEditorsAreReadForAnAliasedEnum()
        {
            // ViewModes holds aliases (Response = AidedResponse, ...): the provider gives each value once.
            var provider = new IxbeVel.Pmm.Interface.EnumResourceProvider<IxbeVel.Pmm.Interface.ViewModes>(
                typeof(IxbeVel.Pmm.CommonPresentation.Interface.ViewModeResources));

            // Response is read as the label of the value it aliases. A value without an alias
            // keeps its own label.
            Assert.AreEqual("Aided Response", provider.GetString(IxbeVel.Pmm.Interface.ViewModes.Response));
            Assert.AreEqual("Audiogram", provider.GetString(IxbeVel.Pmm.Interface.ViewModes.Audiogram));
        }
    }
}
