using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using NUnit.Framework;
using FittingMode = BriteMex.Plugin.Rem.Types.FittingMode;
using MeasurementDevice = BriteMex.Plugin.Rem.Types.MeasurementDevice;

namespace Rem.Tests
{
    [TestFixture]
    public class RuntimeStateTests
    {
        // The measurement ear as the service interface drives it: the IMC handler selects both
        // ears on Free-Fit; a coupler fitting moves to the HIT-Box, which measures one coupler at
        // a time, so the selection falls back to the left ear and the platform is told.
        [Test]
        public void CouplerFittingMovesToTheHitBoxAndDropsTheBinauralEar()
        {
            var configuration = new Configuration();
            var fittingDetails = configuration.RemMeasurementSettings.FittingDetails;
            FittingMode before = fittingDetails.FittingMode;
            fittingDetails.FittingMode = FittingMode.RealEar;
            int platformUpdates = 0;
            var devices = new List<MeasurementDevice>();
            var runtimeState = new RuntimeState(configuration, null, null, null, () => platformUpdates++);
            runtimeState.CurrentMeasurementDeviceChanged += (s, e) => devices.Add(e.Value);
            var earChanges = new List<EarStates>();
            runtimeState.measurementEarSelectionChanged += (newEar, oldEar) => earChanges.Add(newEar);
            try
            {
                Assert.AreEqual(MeasurementDevice.FreeFit, runtimeState.CurrentMeasurementDevice);
                runtimeState.SelectMeasurementEar(EarStates.Binaural);
                Assert.AreEqual(EarStates.Binaural, runtimeState.MeasurementEarSelection);

                fittingDetails.FittingMode = FittingMode.Coupler;

                CollectionAssert.AreEqual(new[] { MeasurementDevice.HitBox }, devices);
                CollectionAssert.AreEqual(new[] { EarStates.Left, EarStates.Right }, runtimeState.ValidEarStates.ToArray());
                Assert.AreEqual(EarStates.Left, runtimeState.MeasurementEarSelection);
                Assert.AreEqual(2, platformUpdates);
                CollectionAssert.AreEqual(new[] { EarStates.Binaural, EarStates.Left }, earChanges);
            }
            finally
            {
                runtimeState.Dispose();
                fittingDetails.FittingMode = before;
            }
        }
    }
}
