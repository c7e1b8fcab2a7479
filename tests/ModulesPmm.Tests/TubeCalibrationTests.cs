/*
 * Loads a session file holding one left-ear tube calibration, converted from a REM session, into a
 * module session. It then checks the tube calibration read model built from it: reference
 * microphone date, measurement time and curve.
 */
using System;
using System.Linq;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using Rem200_8 = BriteMex.Data.RemHit.Rem200_8;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class TubeCalibrationTests
    {
        static readonly DateTime SessionTime = new DateTime(2022, 5, 6, 10, 0, 0);
        static readonly DateTime Calibrated = new DateTime(2022, 5, 6, 10, 5, 0);

        [Test]
        public void TubeCalibrationOfTheSessionReachesTheTubeCalibrationReadModel()
        {
            var rem = new Rem200_8.RemSession();
            rem.TubeCalibration.TubeCalibrationCurve[0].Freq = 1000;
            // Outputs are stored in tenths, so -15 is expected back as -1.5.
            rem.TubeCalibration.TubeCalibrationCurve[0].Output = -15;
            rem.TubeCalibration.TubeCalibrationTime.DateAndTime = Calibrated;
            rem.ReferenceMicCalibrationDate = new DateTime(2022, 1, 3);

            using (var session = new ModuleSession("IxbeVel.Pmm.ActionDeserializer.dll", "IxbeVel.Pmm.GndTubeCalibrationDataStore.dll", "IxbeVel.Pmm.TubeCalibrationModel.dll"))
            {
                // The REM session gets its stored form by casting it to the converter interface
                // and calling Convert. The action is filed under the left-ear type at the
                // calibration time.
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("REM_L", Calibrated, ((IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter)rem).Convert())));

                var repository = session.Container.Resolve<ITubeCalibrationRepository<TubeCalibrationLId>>();
                var test = repository.GetReadModel(repository.GetDescriptors().Single().Value).DataSet;

                Assert.AreEqual(new DateTime(2022, 1, 3), test.ReferenceMicCalibrationDate);
                var measurement = test.Measurements.Single();
                // The measurement's time comes from TubeCalibrationTime, which is set above to
                // Calibrated.
                Assert.AreEqual(Calibrated, measurement.TimeOfMeasurement);
                Assert.AreEqual(new[] { 1000 }, measurement.Curve.Select(x => x.Frequency).ToArray());
                Assert.AreEqual(new[] { -1.5 }, measurement.Curve.Select(x => x.Output).ToArray());
            }
        }
    }
}
