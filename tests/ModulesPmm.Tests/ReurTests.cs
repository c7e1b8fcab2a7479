/*
 * Checks that an unaided response of a left-ear REM session reaches the REUR read model of that
 * ear. UnaidedResponse builds the session, which is converted through IFriendlyConverter and
 * loaded as a REM_L action into a module session of the action deserializer, the TelbeNix assembly
 * and the REUR model. The test reads the latest read model rather than looking up a descriptor.
 */
using System;
using System.Linq;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using IxbeVel.Pmm.ReurModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class ReurTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Measured = new DateTime(2022, 5, 6, 10, 20, 0);

        /// <summary>A REUR of the left ear at 65 dB SPL: 7.0 dB at 250 Hz, 18.5 dB at 2000 Hz.</summary>
        static Rem200_8.RemSession UnaidedResponse()
        {
            var session = new Rem200_8.RemSession();
            var reur = session.REUR;
            reur.MeasCond.ManufCode = TManufCode.mfc_GNJaltatec;
            reur.MeasCond.Measurement = TMeasurement.meas_UnAided;
            reur.MeasCond.SignalLevel = 650;
            // UseRECoupler is False, and the measurement is read back in the real ear fitting
            // mode.
            reur.MeasCond.UseRECoupler = TNoahBool.False;
            reur.FreqCrv[0].Freq = 250;
            reur.FreqCrv[0].Output = 70;
            reur.FreqCrv[1].Freq = 2000;
            // Outputs are in tenths of a dB, so 70 and 185 read as 7.0 and 18.5.
            reur.FreqCrv[1].Output = 185;
            session.ReurExtension.Timestamp.DateAndTime = Measured;
            return session;
        }

        [Test]
        public void ReurOfTheSessionReachesTheReurReadModel()
        {
            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.TelbeNix.dll", "IxbeVel.Pmm.ReurModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_L", Measured, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)UnaidedResponse()).Convert())));

                var repository = session.Container.Resolve<IReurRepository<ReurLId>>();
                // GetLatest needs no descriptor lookup, and the asserts expect the read-only model
                // of the only measurement.
                var readModel = repository.GetLatest();

                Assert.AreEqual(Measured, readModel.DateOfMeasurement);
                Assert.IsTrue(readModel.IsReadOnly);
                var measurement = readModel.DataSet.Measurements.Single();
                Assert.AreEqual(Measured, measurement.TimeOfMeasurement);
                Assert.AreEqual(65.0, measurement.MeasuredSignalLevel);
                Assert.AreEqual(IxbeVel.Pmm.Interface.FittingMode.RealEar, measurement.Conditions.FittingMode);
                Assert.AreEqual(new[] { 250, 2000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { 7.0, 18.5 }, measurement.Curve.Select(x => x.Output).ToArray());
                // The right-ear repository has nothing to return, so GetLatest gives null there.
                Assert.IsNull(session.Container.Resolve<IReurRepository<ReurRId>>().GetLatest());
            }
        }
    }
}
