/*
 * Round-trip test of the Immittance2 plug-in's Noah conversion. It builds immittance data with a
 * left and a right tympanogram, wraps it in a right-ear OTOflex action, converts it with ToNoah,
 * then reads it back with FromNoah on the same plug-in. Only the right tymp comes back, with its
 * three pressure points in order. Its type, never set, reads None. The origin comes back as
 * ZalriVio, not the FreshDataForRecording it went out with.
 */
using System;
using System.Linq;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// The Immittance2 plug-in's save and load of a session through Noah: an ear's immittance
    /// action goes out as that ear's Impedance 100 session (Immittance2Plugin.ToNoah) and comes
    /// back as the plug-in's immittance data (FromNoah).
    /// </summary>
    [TestFixture]
    public class Immittance2PluginTests
    {
        [Test]
        public void TheRightEarTympanogramIsSavedToNoahAndReadBack()
        {
            // The left tymp carries type A, so the None asserted later shows that the right tymp
            // read back does not take the left ear's type.
            var left = new TympTest(1, Ear.Left);
            left.AddPointsToCurve(new[] { new AdmittancePressurePoint(-100, 0.2, 0), new AdmittancePressurePoint(0, 0.9, 0) });
            var right = new TympTest(2, Ear.Right);
            right.AddPointsToCurve(new[] { new AdmittancePressurePoint(-200, 0.3, 0), new AdmittancePressurePoint(-50, 1.1, 0), new AdmittancePressurePoint(100, 0.4, 0) });
            // The right tymp's type was never worked out; its baseline is the highest-pressure point.
            left.OriginalDerivedValues.TympType = IxbeVel.Immittance.Interface.Tymp.TympType.A;
            right.OriginalDerivedValues.Baseline = new System.Numerics.Complex(0.4, 0);
            var group = new DateTime(2026, 12, 13, 10, 0, 0);
            var data = new ImmittanceData(new ITympTest[] { left, right }, new IxbeVel.Immittance.DataModel.Interface.Reflex.IReflexTest[0],
                new IxbeVel.Immittance.DataModel.Interface.ETFP.IETFPTest[0], DataOrigin.FreshDataForRecording, group, group);
            // The right-ear data type on this action is why a single right tymp is the one
            // expected back.
            var actionData = new ActionData(new ActionId(DataType.DataTypeImmOtoflexRight, group), group, 100, 3, PluginNumber.Immittance2, 0, group, "");

            using (var plugin = new Immittance2Plugin())
            {
                var noah = plugin.ToNoah(new BriteMex.Plugin.Action(actionData, data));
                var back = (ImmittanceData)plugin.FromNoah(noah).MeasurementData;

                var tymp = back.TympTests.Single();
                Assert.AreEqual(Ear.Right, tymp.Ear);
                Assert.AreEqual(new[] { -200.0, -50.0, 100.0 }, tymp.Curve.Select(p => p.Pressure).ToArray());
                // Admittance is complex, so Real is checked against the 1.1 given to the -50
                // point, with a tolerance because the value passes through the Noah conversion.
                Assert.AreEqual(1.1, tymp.Curve.ElementAt(1).Admittance.Real, 1e-9);
                Assert.AreEqual(IxbeVel.Immittance.Interface.Tymp.TympType.None, tymp.OriginalDerivedValues.TympType);
                // The origin read back is set by the load, not carried from the saved data.
                Assert.AreEqual(DataOrigin.ZalriVio, back.Origin);
            }
        }
    }
}
