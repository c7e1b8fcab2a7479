/*
 * NUnit test of the curve subtraction helpers on a single band. Three R3 curves are set at 250 Hz,
 * and each result is read back from one shared result curve that every call overwrites.
 */
using NUnit.Framework;
using BriteMex.Modules.FftCurve.Interface;
using Types = BriteMex.Plugin.Rem.Types;
namespace BriteMex.Plugin.Rem.Utility
{
    [TestFixture]
    public class UnitTest
    {
        [Test]
        public void TestACDC_REIG()
        {
            Curve OccludedCurve = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R3);
            Curve UnaidedCurve = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R3);
            Curve AidedCurve = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R3);
            Curve ResultantCurve = new Curve(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R3);

            OccludedCurve.cB[CurveType.CurveTypes.R21.Hz250] = 700;
            UnaidedCurve.cB[CurveType.CurveTypes.R21.Hz250] = 500;
            AidedCurve.cB[CurveType.CurveTypes.R21.Hz250] = 1000;
            // Arguments fill the helper's (unaided, occluded) slots in that order, so the result
            // is occluded minus unaided: 700 - 500 = 200.
            SubtractCurves.CalculateACDC(OccludedCurve, UnaidedCurve, ResultantCurve);
            Assert.AreEqual(200, ResultantCurve.cB[CurveType.CurveTypes.R21.Hz250]);
            // CalculateREIG takes (unaided, aided), so here it computes aided minus occluded: 1000
            // - 700 = 300.
            SubtractCurves.CalculateREIG(OccludedCurve, AidedCurve, ResultantCurve);
            Assert.AreEqual(300, ResultantCurve.cB[CurveType.CurveTypes.R21.Hz250]);
        }
    }
}
