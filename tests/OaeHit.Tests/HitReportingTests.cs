using System.Collections.Generic;
using BriteMex.Drivers.AuricalHit.Ui.MicCalibration;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.HitTm;
using BriteMex.Plugin.Hit.Logic;
using NUnit.Framework;

namespace OaeHit.Tests
{
    /// <summary>
    /// HIT jobs that run without WPF: the list of tests a standard-test request starts, and the
    /// reference-mic recalibration (154).
    /// </summary>
    [TestFixture]
    public class HitReportingTests
    {
        /// <summary>
        /// Job: TestHandler.GetTestsToRun splits the requested tests into single tests and
        /// StartSingleTest refuses a value that counts as more than one. Each test is taken once,
        /// although HiTestTypes names most tests more than once and holds combined members.
        /// </summary>
        [Test]
        public void RequestedTestsAreSplitIntoEachSingleTestOnce()
        {
            var tests = HiTestTypes.FullOnSPLFreqResp | HiTestTypes.FrontFreqResp | HiTestTypes.BackFreqResp;

            CollectionAssert.AreEqual(
                new List<HiTestTypes> { HiTestTypes.FullOnSPLFreqResp, HiTestTypes.FrontFreqResp, HiTestTypes.BackFreqResp },
                Converter.HiTestTypesToList(tests));
            Assert.AreEqual(1, Converter.CountHiTestTypes(HiTestTypes.FullOnSPLFreqResp));
        }

        /// <summary>
        /// Job: the ref-mic wizard's save. The device takes the 1 kHz offset off the ref mic's raw
        /// level, so a ref mic reading 1.5 dB above the coupler mic gets its offset raised by 1.5 dB.
        /// </summary>
        [Test]
        public void RefMicOffsetMakesTheRefMicReadTheCouplerMicLevel()
        {
            Assert.AreEqual(141.5, RefCalibrationWizard.NewRefMicOffset(140.0, 95.5, 94.0), 1e-9);
        }

        /// <summary>
        /// Job: the standard test screen's tool bar (441 MenuCommon). The coupler may be changed
        /// only while a test could be started, and the state text comes from the screen's texts.
        /// </summary>
        [Test]
        public void CouplerChoiceIsOfferedOnlyWhileATestCanStart()
        {
            var menu = new MenuCommon(() => BriteMex.Plugin.EarStates.Left);

            menu.CanTestChanged(TestHandler.CanTestResult.NoTesting);
            Assert.IsFalse(menu.ToolBar.Items[0].Enabled);
            Assert.AreEqual("NO Testing !!", menu.ToolBar.Items[3].Text);

            menu.CanTestChanged(TestHandler.CanTestResult.Yes);
            Assert.IsTrue(menu.ToolBar.Items[0].Enabled);
        }
    }
}
