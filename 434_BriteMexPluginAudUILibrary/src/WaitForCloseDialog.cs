/*
 * A wait dialog that the user cannot close, controlled through two static calls. ShowIt creates
 * the single allowed instance and shows it non-topmost over the given window. CloseIt only sets a
 * flag; a 300 ms timer on a thread-pool thread sees the flag and stops. It then runs Close on the
 * UI thread with allowClose set, so the Closing handler lets the close through. ShowIt throws
 * while a dialog is registered, and CloseIt throws when none is. The close button is removed and
 * the dialog is centred on its owner once loaded.
 */
using System;
using System.Runtime.InteropServices; // DllImport
using System.Timers; // timer
using System.Windows; // WindowStartupLocation

using System.Windows.Forms;
using BriteMex.LowLevelUtility;   // JalvetroShowDialogNonTopMost
using BriteMex.MeasureControl; // MeasureWindow

namespace BriteMex.Plugin.Aud.UILibrary
{
    /// <summary>
    /// WaitForCloseDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WaitForCloseDialog : MeasureWindow
    {
        #region Static

        #region DLL

        /// <summary>
        /// These style calls are used only to clear WS_SYSMENU, which removes the title-bar close
        /// button.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Matches the Win32 RECT layout that GetWindowRect fills in, in device pixels.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x80000;
        #endregion

        public static void ShowIt(IWin32Window kernelWindow)
        {

            WaitForCloseDialog dialog;
            // Checking and setting under the lock stops two concurrent ShowIt calls from both
            // creating a dialog.
            lock (lockObject1)
            {
                if (wfcd != null)
                {
                    throw new InvalidOperationException("Dialog already shown");
                }

                wfcd = new WaitForCloseDialog(kernelWindow);
                // The local copy lets the dialog be shown after the lock is released, so CloseIt
                // can take the lock while the dialog is up.
                dialog = wfcd;
            }

            // Not use on TopMost
            dialog.JalvetroShowDialogNonTopMost(kernelWindow);

        }

        public static void CloseIt()
        {
            lock (lockObject1)
            {
                if (wfcd == null)
                {
                    throw new InvalidOperationException("Dialog not shown");
                }

                // The dialog actually closes on a later timer tick, up to about 300 ms afterwards.
                // Because wfcd is cleared at once, ShowIt can register a new dialog before the old
                // one is gone.
                wfcd.closeOnNextTick = true;
                wfcd = null;
            }
        }

        static WaitForCloseDialog wfcd = null;
        static object lockObject1 = new object();

        #endregion

        #region Data
        private readonly object lockObject2 = new object();
        private bool closeOnNextTick = false;
        /// <summary>
        /// This stays false until the timer's close runs on the UI thread. Until then, every close
        /// attempt, such as Alt+F4, is cancelled.
        /// </summary>
        private bool allowClose = false;
        
        #endregion

        private WaitForCloseDialog(IWin32Window owner)
        {
            InitializeComponent();

            // A System.Timers timer raises Elapsed on a thread-pool thread every 300 ms until it
            // is stopped.
            System.Timers.Timer t = new System.Timers.Timer(300);
            t.Elapsed += t_Elapsed;
            t.Start();

            this.Closing += WaitForCloseDialog_Closing;

            RemoveCloseButton();
            SetCenterOwner(owner);
        }

        private void WaitForCloseDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!allowClose)
            {
                e.Cancel = true;
            }
        }

        void t_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockObject2)
            {
                if (closeOnNextTick)
                {
                    // Clearing the flag and stopping the timer ensure the close is queued only
                    // once.
                    closeOnNextTick = false;
                    ((System.Timers.Timer)sender).Stop();

                    // Close must run on the dispatcher thread. Dispatcher.Invoke waits for it, so
                    // lockObject2 stays held until the close finishes.
                    RunOnMainThread(() =>
                    {
                        allowClose = true;
                        this.Close();
                    });
                }
            }
        }

        private void RunOnMainThread(Action action)
        {
            // run action on main (UI) thread
            if (this.Dispatcher.CheckAccess())
            {
                // already on the UI thread, run the action directly
                action();
            }
            else
            {
                // not on the UI thread, execute the code in the UI thread
                this.Dispatcher.Invoke(action);
            }
        }

        private void RemoveCloseButton()
        {
            // remove close button
            Loaded += (d, e) =>
            {
                var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                // This runs on Loaded because the window handle exists only by then. It clears
                // only the WS_SYSMENU bit and keeps the rest of the style.
                SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & (~WS_SYSMENU));
            };
        }

        private void SetCenterOwner(IWin32Window owner)
        {
            RECT ownerRect;
            GetWindowRect(owner.Handle, out ownerRect);

            var x = ownerRect.Left;
            var y = ownerRect.Top;
            // GetWindowRect's Right and Bottom are used with +1 to get the size. For example, Left
            // 100 and Right 899 give a width of 800.
            var width = (ownerRect.Right - ownerRect.Left) + 1;
            var height = (ownerRect.Bottom - ownerRect.Top) + 1;

            // Manual placement is needed so the Top and Left set in the Loaded handler take
            // effect.
            this.WindowStartupLocation = WindowStartupLocation.Manual;

            Loaded += (d, e) =>
            {
                // Converts the owner's device-pixel rectangle to device-independent units; at 150%
                // scaling, a width of 1200 pixels becomes 800. This needs a presentation source,
                // which is why it runs on Loaded.
                var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                var origin = fromDevice.Transform(new System.Windows.Point(x, y));
                var size = fromDevice.Transform(new System.Windows.Vector(width, height));
                Top = origin.Y + (size.Y - ActualHeight)/2;
                Left = origin.X + (size.X - ActualWidth)/2;
                };
        }
    }
}
