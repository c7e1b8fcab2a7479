using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using NUnit.Framework;

namespace KernelBase.Tests
{
    /// <summary>
    /// ExceptionHandler must be usable where WPF is missing (Mono): its static state holds no WPF
    /// types, and dispatched exceptions and warnings reach the host's events.
    /// </summary>
    [TestFixture]
    public class DiagnosticsTests
    {
        [TearDown]
        public void TearDown()
        {
            ExceptionHandler.DispatchDialogs = false;
        }

        [Test]
        public void DispatchedExceptionAndWarningReachTheEvents()
        {
            Exception received = null;
            string warning = null;
            ExceptionEventHandler onException = e => received = e;
            WarningEventHandler_Diagnostics onWarning = t => warning = t;
            ExceptionHandler.ExceptionReceived += onException;
            ExceptionHandler.WarningReceived += onWarning;
            try
            {
                ExceptionHandler.DispatchDialogs = true;
                var ex = new InvalidOperationException("boom");
                Assert.AreEqual(DialogResult.OK, ExceptionHandler.ShowExceptionDialog(ex));
                Assert.AreSame(ex, received);

                ExceptionHandler.ShowWarningDialog("kernel-base-test-key", "careful", (IWin32Window)null, MessageBoxButtons.OK, false);
                Assert.AreEqual("careful", warning);
                ExceptionHandler.CloseWarnings();
            }
            finally
            {
                ExceptionHandler.ExceptionReceived -= onException;
                ExceptionHandler.WarningReceived -= onWarning;
            }
        }

        /// <summary>
        /// Not dispatching: the warning box is shown (the Windows Forms one where WPF is missing);
        /// ticking "don't show again" silences the key, and a silenced key shows nothing.
        /// </summary>
        [Test, Apartment(System.Threading.ApartmentState.STA)]
        public void WarningBoxTickedSilencesItsKey()
        {
            const string key = "kernel-base-test-silence";
            ExceptionHandler.EnableWarning(key);
            int shown = 0;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (!f.Modal)
                        continue;
                    shown++;
                    foreach (Control c in f.Controls)
                    {
                        var check = c as CheckBox;
                        if (check != null)
                            check.Checked = true;
                    }
                    f.DialogResult = DialogResult.OK;
                    break;
                }
            };
            timer.Start();
            try
            {
                Assert.AreEqual(DialogResult.OK, ExceptionHandler.ShowWarningDialog(key, "careful", (IWin32Window)null, MessageBoxButtons.OK, true));
                Assert.AreEqual(1, shown);
                Assert.IsTrue(ExceptionHandler.IsWarningDisabled(key));
                Assert.AreEqual(DialogResult.None, ExceptionHandler.ShowWarningDialog(key, "careful", (IWin32Window)null, MessageBoxButtons.OK, true));
                Assert.AreEqual(1, shown);
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
                ExceptionHandler.EnableWarning(key);
            }
        }

        /// <summary>
        /// A silenced key is kept once the key list is let go: the list saves itself to the user's
        /// application data, making its folder where it does not exist yet (a new user).
        /// </summary>
        [Test]
        public void ASilencedKeyIsSavedWhenTheKeyListIsLetGo()
        {
            const string key = "kernel-base-test-saved";
            DisableAndLetGo(key);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            try
            {
                Assert.IsTrue(ExceptionHandler.IsWarningDisabled(key));
            }
            finally
            {
                ExceptionHandler.EnableWarning(key);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DisableAndLetGo(string key)
        {
            ExceptionHandler.DisableWarning(key);
        }
    }
}
