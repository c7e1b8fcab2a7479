/*
 * NUnit tests that each place a control on a new Form, show the form, exercise the control and
 * then dispose the form. Only the date picker test asserts a value. The splitter and kernel form
 * tests pass as long as no exception escapes. RunningMode is a stub of IRunningMode passed to
 * KernelForm: Standalone can be set, and every other member returns a fixed value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using NUnit.Framework;

namespace BriteMex.Kernel.UI.Forms
{
    [TestFixture]
    public class FormsUnitTest
    {
        /// <summary>
        /// DateTimePickerCtrl テストケース
        /// </summary>
        [Test]
        public void DateTimePickerCtrlTest()
        {
            Form testForm = new Form();
            DateTimePicker testCtrl = new DateTimePicker();
            testCtrl.Parent = testForm;
            testForm.Show();
            DateTime now = DateTime.Today;
            // Today is midnight of the current date. The assertion reads the control's Value back
            // after a Refresh and expects that same date.
            testCtrl.Value = now;
            testForm.Refresh();
            Assert.AreEqual(testCtrl.Value,DateTime.Today);
            testForm.Dispose();
        }

        /// <summary>
        /// SpliterPaneExCtrl テストケース
        /// </summary>
        [Test]
        public void SpliterPaneExCtrlTest()
        {
            Form testForm = new Form();
            SplitterPaneCtrlEx testSpliter = new SplitterPaneCtrlEx();
            testSpliter.Parent = testForm;
            Button testCtrl = new Button();
            testCtrl.Parent = testSpliter;
            testForm.Show();
            testForm.Refresh();
            testSpliter.Visible = true;
            // Each loop pumps the message queue 10000 times so the shown form handles the messages
            // from the visibility change before the next step. With no assertion, only an
            // exception fails this test.
            for (int i = 0; i < 10000; ++i)
            {
                Application.DoEvents();
            }
            testSpliter.Visible = false;
            for (int i = 0; i < 10000; ++i)
            {
                Application.DoEvents();
            }
            testForm.Dispose();
            return;
        }

        /// <summary>
        /// KernelForm テストケース
        /// </summary>
        [Test]
        public void KernelFormTest()
        {
            // Standalone is the only member of the stub that can be set, so this is the one
            // running-mode choice the test makes.
            IRunningMode runningMode = new RunningMode() { Standalone = true };

            Form testForm = new Form();
            KernelForm testCtrl = new KernelForm(runningMode, null);
            testCtrl.Parent = testForm;
            testForm.Refresh();
            testForm.Show();

            testCtrl.ActiveEar = EarStates.None;
            Bitmap testBitmap = new Bitmap(16, 16);
            testCtrl.ClientName = "Bond";
            testCtrl.ControlPanel = new Button();
            testCtrl.FormView = new ListView();
            testCtrl.SessionDate = DateTime.Now;
            // These calls feed arbitrary values through the public setters. The test only checks
            // that they, and UpdateNoahControls below, complete without throwing.
            testCtrl.SetPluginDirtyStateByType("p", true);
            testCtrl.SetUndoRedoCommands("u", "r");
            testCtrl.SetValidEarStates(EarStates.SuspectedPingPong);
            testCtrl.ToolBar = new ToolStrip();

            testCtrl.UpdateNoahControls();

            testForm.Refresh();
            testForm.Dispose();

        }
    }


    /// <summary>
    /// Test stub: every getter except Standalone returns a constant (false, TrayModeType.None or
    /// NoahMainVersion.Noah_2_0).
    /// </summary>
    class RunningMode : IRunningMode
    {
        public bool Standalone
        {
            get;
            set;
        }

        public bool CurrentTrayMode
        {
            get {
                return false;
            }
        }

        public bool TrayEnabled
        {
            get { 
                return false; 
            }
        }

        public TrayModeType TrayModeType
        {
            get
            {
                return TrayModeType.None;
            }
        }

        public bool ImcServer
        {
            get {
                return false;
            }
        }

        public NoahMainVersion NoahMainVersion
        {
            get { 
            return NoahMainVersion.Noah_2_0;    
            }
        }
    }
}
