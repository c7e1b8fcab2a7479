using System;
using System.Windows.Forms;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem;
using static BriteMex.Plugin.Rem.Types;
using NUnit.Framework;

namespace Rem.Tests
{
    [TestFixture]
    public class RemLogicTests
    {
        // RECD (482): a coupler curve stored on the probe is reused only for the same adapter, and
        // on the house-built coupler only with the earpiece it was measured with.
        [Test]
        public void StoredCouplerCurveIsReusedOnlyForTheSameAdapterAndAMatchingEarpiece()
        {
            var couplerInfo = new CouplerInfo
            {
                CouplerAdapter = TCouplerAdapter.caHouseBuilt,
                Earpiece = TEarpiece.epA10MS77
            };

            Assert.IsTrue(RecdLogic.CanCouplerInfoBeUsed(couplerInfo, TCouplerAdapter.caHouseBuilt, TEarpiece.epA10MS77));
            Assert.IsFalse(RecdLogic.CanCouplerInfoBeUsed(couplerInfo, TCouplerAdapter.caHouseBuilt, TEarpiece.Tip));
            Assert.IsFalse(RecdLogic.CanCouplerInfoBeUsed(couplerInfo, TCouplerAdapter.caGRASFColoured, TEarpiece.epA10MS77));
        }

        // Overall level of a measured spectrum (484): equal powers add up to 3 dB more, the peak
        // spectrum type takes the highest point; points with no content are left out.
        [Test]
        public void SpectrumLevelIsThePowerSumAndPeakTakesTheHighestPoint()
        {
            var curve = new Curve(CurveTypes.Resolution.R21, -32767);
            curve.cB[CurveTypes.R21.f1000_Hz] = 600;
            curve.cB[CurveTypes.R21.f2000_Hz] = 600;
            var rms = new RMS();

            Assert.AreEqual(630, rms.GetValue(curve, SpectrumType.LTASS));

            curve.cB[CurveTypes.R21.f2000_Hz] = 500;
            Assert.AreEqual(600, rms.GetValue(curve, SpectrumType.Peak));
        }

        // 1/3-octave conversion (481): the top band sums the last five of the 161 bins (156 to
        // 160), scaled up to eight bins (+9 dB).
        [Test]
        public void TopThirdOctaveBandIsTakenFromTheLastFiveBins()
        {
            var src = new int[161];
            for (int i = 0; i < 156; i++)
                src[i] = 300;
            for (int i = 156; i < 161; i++)
                src[i] = 500;
            var dst = new int[21];

            ProtocolHandler.Convert161To21Resolution(src, dst);

            Assert.AreEqual(590, dst[20]);
        }

        // Peak tracking (484): once the valid-point curve is taken away again (null), every point
        // is tracked.
        [Test]
        public void PeaksAreTrackedOnAllPointsAfterTheValidPointCurveIsTakenAway()
        {
            var peak = new FftPeak();
            peak.EnableValidPointCurve(new FftCurve());
            peak.EnableValidPointCurve(null);
            var average = new FftCurve();
            average[80] = 650;

            peak.NewAverageCurve(average);

            Assert.AreEqual(650, peak.Peak[80]);
        }

        // Coupler conversion (484): a 161-point curve taken on the TCC coupler gets the IEC 60711
        // ear simulator's offset of the third-octave band each point lies in, between the 21
        // table frequencies too (1030 Hz takes the 1 kHz band's 4.11 dB).
        [Test]
        public void TccCurveConvertedToTheEarSimulatorGetsItsBandOffsetAtEveryPoint()
        {
            var curve = new int[161];
            for (int i = 0; i < curve.Length; i++)
                curve[i] = 600;

            int[] converted = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(curve,
                BriteMex.Data.RemHit.RemHit200.TCouplerType.TCHATCCHP, BriteMex.Data.RemHit.RemHit200.TCouplerType.StandardIEC60711HP);

            Assert.AreEqual(641, converted[(int)CurveTypes.R161.f1000_Hz]);
            Assert.AreEqual(641, converted[(int)CurveTypes.R161.f1030_Hz]);
        }

        // A REM warning that a listener suppresses (495, as the IMC command handler does) answers
        // as the user's least committing choice: Cancel for OK/Cancel.
        [Test]
        public void SuppressedOkCancelWarningAnswersCancel()
        {
            EventHandler<BriteMex.Plugin.EventArgs<ErrorOccurred>> suppress = (s, e) => e.Value.ShowErrorDialog = false;
            ExceptionHandler.ErrorOccurred += suppress;
            try
            {
                Assert.AreEqual(DialogResult.Cancel, ExceptionHandler.ShowWarningDialog(ErrorCode.InfoError, "warning", MessageBoxButtons.OKCancel));
            }
            finally
            {
                ExceptionHandler.ErrorOccurred -= suppress;
            }
        }
    }
}
