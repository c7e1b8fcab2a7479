/*
 * Shows a standard Windows message box and uses a thread-local CBT hook to add a "don't show
 * again" checkbox and a details icon to it. InnerShow builds the CheckBox and PictureBox, installs
 * the hook and then makes the blocking modal call. While the dialog is being built, FilterProc
 * sends each hook event to a layout path chosen by OS major version. That path records button
 * handles as windows are created and, when the dialog activates, reparents and positions the extra
 * controls and then removes the hook. The fields carry state between InnerShow and the hook
 * callback, so one instance serves one dialog at a time. A shared flag in MessageBoxBase stops a
 * second dialog from opening while one is shown.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;


namespace BriteMex.Diagnostics
{
    internal class MessageBoxEx
    {
        /// <summary>
        /// Handle of the installed CBT hook, or zero when no hook is active. The hook clears it
        /// when the dialog activates, so the finally block in InnerShow does not unhook a second
        /// time.
        /// </summary>
        IntPtr hookHandle;
        /// <summary>
        /// Handle of the message box window, captured on HCBT_ACTIVATE and used as the owner of the
        /// exception details form.
        /// </summary>
        IntPtr hDlg;
        /// <summary>
        /// Next free slot in buttonHandles; reset to zero before each dialog.
        /// </summary>
        int currentButton = 0;
        /// <summary>
        /// Handles of Button-class windows created while the hook is active, in creation order.
        /// Zero entries mark unused slots, and the XP path relies on them to end its loop.
        /// </summary>
        IntPtr[] buttonHandles;
        /// <summary>
        /// Checkbox reparented into the native dialog; its Checked state is copied into dontShow
        /// after the modal call returns.
        /// </summary>
        CheckBox cb;
        bool dontShow;
        bool showCheckBox;
        Exception exceptionInfo = null;
        /// <summary>
        /// Read once per instance and used by FilterProc to choose the layout path.
        /// </summary>
        OperatingSystem osInfo = System.Environment.OSVersion;
        /// <summary>
        /// A 16x16 icon that is placed in the dialog when ExceptionInfo is set and opens
        /// ExceptionDetailsForm when clicked.
        /// </summary>
        private PictureBox pb;

        #region Native methods

        /// <summary>
        /// Contains methods imports from User32.dll and Kernel32.dll
        /// </summary>
        sealed class NativeMethods
        {
            /// <summary>
            /// Layout matches the native POINT, so it can be passed by ref to ScreenToClient; it
            /// converts implicitly to and from System.Drawing.Point.
            /// </summary>
            internal struct POINT
            {
                public int X;
                public int Y;

                public POINT(int x, int y) { X = x; Y = y; }

                public static implicit operator System.Drawing.Point(POINT p)
                {
                    return new System.Drawing.Point(p.X, p.Y);
                }
                public static implicit operator POINT(System.Drawing.Point p)
                {
                    return new POINT(p.X, p.Y);
                }
            }

            /// <summary>
            /// Edge-based rectangle as filled by GetWindowRect. Width and Height are derived from
            /// the edges; for example, Left 100 and Right 400 give a Width of 300.
            /// </summary>
            internal struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;

                public int Width { get { return Right - Left; } }
                public int Height { get { return Bottom - Top; } }

                public RECT(int left_, int top_, int right_, int bottom_)
                {
                    Left = left_;
                    Top = top_;
                    Right = right_;
                    Bottom = bottom_;
                }

                public static implicit operator System.Drawing.Rectangle(RECT rect)
                {
                    // FromLTRB keeps the edge form, so a round trip through Rectangle keeps the
                    // same four edges.
                    return System.Drawing.Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
                }
                public static implicit operator RECT(System.Drawing.Rectangle rect)
                {
                    return new RECT(rect.Left, rect.Top, rect.Right, rect.Bottom);
                }
            }

            /// <summary>
            /// Callback signature for SetWindowsHookEx; the delegate passed in must stay reachable
            /// for as long as native code may call it.
            /// </summary>
            internal delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// WH_CBT reports window creation and activation on the hooked thread; the two HCBT
            /// codes below are the only events acted on.
            /// </summary>
            internal const int WH_CBT = 5;
            internal const int HCBT_CREATEWND = 3;
            internal const int HCBT_ACTIVATE = 5;

            [DllImport("kernel32", EntryPoint = "GetCurrentThreadId")]
            internal static extern int GetCurrentThreadId();

            [DllImport("kernel32", EntryPoint = "GetModuleHandle")]
            internal static extern IntPtr GetModuleHandle(string lpModuleName);

            [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
            internal static extern IntPtr SetWindowsHookEx(int code,
                HookProc func,
                IntPtr hInstance,
                int threadID);

            [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
            internal static extern int UnhookWindowsHookEx(IntPtr hHook);

            [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
            internal static extern int CallNextHookEx(
                IntPtr hHook,
                int code,
                IntPtr wParam,
                IntPtr lParam);

            [DllImport("user32.dll", EntryPoint = "GetClassName")]
            internal static extern int GetClassName(IntPtr hwnd, StringBuilder lpClassName, int nMaxCount);

            [DllImport("user32.dll", EntryPoint = "SetWindowText")]
            internal static extern void SetWindowText(IntPtr hWnd, string text);

            [DllImport("user32.dll", EntryPoint = "SetParent")]
            internal static extern void SetParent(IntPtr hWnd, IntPtr hWndParent);

            [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
            internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

            [DllImport("user32.dll", EntryPoint = "MoveWindow")]
            internal static extern bool MoveWindow(IntPtr hWnd,
                int X, int Y, int nWidth, int nHeight, bool bRepaint);

            [DllImport("user32.dll", EntryPoint = "ScreenToClient")]
            internal static extern bool ScreenToClient(IntPtr hWnd, ref POINT rect);

            /// <summary>
            /// Private constructor; the class only groups static imports.
            /// </summary>
            NativeMethods()
            {
            }
        }

        #endregion
   
        /// <summary>
        /// Wraps a raw window handle as an IWin32Window, so a WinForms form can be shown as owned
        /// by the native dialog.
        /// </summary>
        class Win32Window : IWin32Window
        {
            private readonly IntPtr handle;
            internal Win32Window(IntPtr handle)
            {
                this.handle = handle;
            }

            public IntPtr Handle { get { return handle; } }
        }


        public MessageBoxEx()
        {
        }

        /// <summary>
        /// Shows message box.
        /// Parameters and return value are identical to the parameters
        /// of System.Windows.Forms.MessageBox.Show method
        /// </summary>
        /// <param name="text">Text to display</param>
        /// <param name="caption">Caption text</param>
        /// <param name="buttons">Buttons configuration</param>
        /// <param name="icon">Message box icon</param>
        /// <param name="owner">Owner window</param>
        /// <returns>Dialog result</returns>
        public DialogResult Show(
                string text, 
                string caption, 
                MessageBoxIcon icon, 
                MessageBoxButtons buttons,
                IWin32Window owner)
        {
            // Show always turns the checkbox on and clears ExceptionInfo before delegating, so the
            // details icon is not placed in dialogs opened through this method.
            ShowCheckBox = true;
            ExceptionInfo = null;
            return InnerShow(text, caption, icon, buttons, owner);
        }

        private DialogResult InnerShow(
                string text, 
                string caption, 
                MessageBoxIcon icon, 
                MessageBoxButtons buttons,
                IWin32Window owner)
        {
            DialogResult result = DialogResult.None;

            // Only one dialog may be open at a time among those sharing
            // MessageBoxBase.dialogsShown. If the flag is already 1, nothing is shown and None is
            // returned.
            if (Interlocked.CompareExchange(ref MessageBoxBase.dialogsShown, 1, 0) == 0)
            {
                try
                {
                    // Reset on each call because the same instance can show several dialogs in
                    // turn.
                    currentButton = 0;
                    buttonHandles = new IntPtr[3];

                    using (cb = new CheckBox())
                    {
                        try
                        {
                            // AutoSize is turned off so the explicit Size below holds; the width
                            // is the measured text plus 24 pixels.
                            cb.AutoSize = false;
                            cb.Text = BriteMex.OdsResourceManager.Instance.GetString("DontShow");
                            Graphics g = cb.CreateGraphics();
                            int width = (int)g.MeasureString(cb.Text, cb.Font).Width;
                            cb.Size = new Size(width + 24, cb.Height);

                            // Three extra line breaks make the system dialog taller, which leaves
                            // room for the checkbox that the hook later places near the bottom.
                            if (ShowCheckBox)
                                text += "\n\n\n";
                        }
                        catch (Exception ex)
                        {
                            // A sizing failure is traced but does not stop the dialog from being
                            // shown.
                            OdsTrace.Instance.TraceException(ex);
                        }

                        using (pb = new PictureBox())
                        {
                            try
                            {
                                pb.Size = new Size(16, 16);
                                // pb_Click opens the exception details form, owned by the message
                                // box.
                                pb.Click += new EventHandler(pb_Click);

                                using (ToolTip tp = new ToolTip())
                                {
                                    tp.SetToolTip(pb, BriteMex.OdsResourceManager.Instance.GetString("TTAdv"));
                                    // The icon is loaded from an embedded resource beside this
                                    // type. It and the tooltip are disposed once the dialog has
                                    // closed.
                                    using (Bitmap adv = new Bitmap(typeof(MessageBoxEx), "res.Maintenance.ico"))
                                    {
                                        pb.Image = adv;

                                        // The hook is installed just before the modal call so that
                                        // the dialog's windows, which are created on this thread,
                                        // pass through FilterProc.
                                        NativeMethods.HookProc hookProc = new NativeMethods.HookProc(FilterProc);
                                        IntPtr hMod = NativeMethods.GetModuleHandle(null);
                                        int threadId = NativeMethods.GetCurrentThreadId();

                                        hookHandle = NativeMethods.SetWindowsHookEx(
                                                            NativeMethods.WH_CBT,
                                                            hookProc,
                                                            hMod,
                                                            threadId
                                                            );

                                        // A failed hook install throws; the catch below traces the
                                        // exception, and result stays None.
                                        if (hookHandle == IntPtr.Zero)
                                        {
                                            throw new InvalidOperationException("Unable to install hook.");
                                        }

                                        // Without an owner, the call goes to TopMostMessageBox
                                        // with the first button as the default. Otherwise the
                                        // standard MessageBox is used with the given owner.
                                        if (owner == null)
                                        {
                                            result = TopMostMessageBox.Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
                                        }
                                        else
                                        {
                                            result = MessageBox.Show(owner, text, caption, buttons, icon);
                                        }
                                        // Read after the modal call returns, while cb has not yet
                                        // been disposed.
                                        dontShow = cb.Checked;
                                        // Keeps the delegate alive until this point, because
                                        // native code holds only a pointer to it and could
                                        // otherwise call into a collected delegate.
                                        GC.KeepAlive(hookProc);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                OdsTrace.Instance.TraceException(ex);
                            }
                        }
                    }

                }
                finally
                {
                    // The hook normally removes itself on activation; this covers exits that
                    // happen before that point, such as an exception.
                    if (hookHandle != IntPtr.Zero)
                        NativeMethods.UnhookWindowsHookEx(hookHandle);

                    // Releases the shared flag so the next dialog can open.
                    MessageBoxBase.dialogsShown = 0;
                }
            }
            // None when the flag was already taken or when any step failed.
            return result;
        }

        void pb_Click(object sender, EventArgs e)
        {
            // Uses hDlg from the last activation, so the details form is modal over the message
            // box.
            using (var exForm = new ExceptionDetailsForm(ExceptionInfo))
            {
                exForm.ShowDialog(new Win32Window(hDlg));
            }
        }

        /// <summary>
        /// Indicates if checkbox (Don't show this message again) should be shown
        /// </summary>
        public bool ShowCheckBox
        {
            get { return showCheckBox; }
            set{ showCheckBox = value; }
        }

        public Exception ExceptionInfo
        {
            get { return exceptionInfo; }
            set { exceptionInfo = value; }
        }

        /// <summary>
        /// Under the hook contract, negative codes are passed on untouched. Any other code is
        /// handled first and then always forwarded to the next hook.
        /// </summary>
        private int FilterProc(int code, IntPtr wParam, IntPtr lParam)
        {
            if (code < 0)
            {
                return NativeMethods.CallNextHookEx(hookHandle, code, wParam, lParam);
            }

            if (osInfo.Version.Major >= 6) // Windows Vista or higher
            {
                FilterProc7Vista(code, wParam);
            }
            else // XP & 2000
            {
                FilterProcXP2000(code, wParam);
            }

            return NativeMethods.CallNextHookEx(hookHandle, code, wParam, lParam);

        }

        /// <summary>
        /// Hook procedure
        /// </summary>
        /// <param name="code">Hook code</param>
        /// <param name="wParam">wParam</param>
        private void FilterProc7Vista(int code, IntPtr wParam)
        {
            // On HCBT_CREATEWND, wParam is the new window. Its class name is read into a
            // 40-character buffer and compared with Button, ignoring case.
            if (code == NativeMethods.HCBT_CREATEWND)
            {
                StringBuilder buffer = new StringBuilder();

                buffer.Capacity = 40;
                NativeMethods.GetClassName(wParam, buffer, 40);

                if (string.Compare(buffer.ToString(), "Button", true) == 0)
                {
                    buttonHandles[currentButton++] = wParam;
                }
            }
            else if (code == NativeMethods.HCBT_ACTIVATE)
            {
                // On HCBT_ACTIVATE, wParam is the dialog about to activate, and its buttons have
                // already been created.
                hDlg = wParam;
                NativeMethods.RECT dlgRect;

                NativeMethods.GetWindowRect(
                                hDlg,
                                out dlgRect
                                );

                if (showCheckBox)
                {
                    NativeMethods.GetWindowRect(hDlg, out dlgRect);

                    // Centers the checkbox horizontally; for example, a 300-wide dialog and a
                    // 120-wide checkbox give x = 90. The vertical offset is measured from the
                    // outer window height.
                    cb.Location = new Point(dlgRect.Width / 2 - cb.Width / 2,
                        dlgRect.Height - 110);

                    // SetParent moves the WinForms checkbox into the native dialog; the position
                    // is then set again, 10 pixels higher, from a fresh rectangle.
                    NativeMethods.SetParent(cb.Handle, hDlg);
                    cb.BackColor = SystemColors.Window;
                    NativeMethods.GetWindowRect(hDlg, out dlgRect);
                    cb.Location = new Point(dlgRect.Width / 2 - cb.Width / 2,
                        dlgRect.Height - 120);
                }

                int margin = 6;
                pb.BackColor = SystemColors.Window;
                // Places the icon bottom-right: the outer width minus the border, icon width and
                // margin, and the outer height minus the caption, border, icon, margin and a
                // further 50 pixels.
                pb.Location = new Point(dlgRect.Width - SystemInformation.BorderSize.Width - pb.Width - margin, dlgRect.Height - SystemInformation.CaptionHeight - SystemInformation.BorderSize.Height - pb.Height - margin - 50);

                // The icon is inserted only when there is an exception to show.
                if (ExceptionInfo != null)
                   NativeMethods.SetParent(pb.Handle, wParam);

                // Removes the hook after the first activation and clears the handle, so InnerShow
                // does not unhook again.
                NativeMethods.UnhookWindowsHookEx(hookHandle);
                hookHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Handles the same two events as the Vista path, but makes room for the checkbox by moving
        /// each button down and growing the dialog.
        /// </summary>
        private void FilterProcXP2000(int code, IntPtr wParam)
        {
            if (code == NativeMethods.HCBT_CREATEWND)
            {
                StringBuilder buffer = new StringBuilder();

                buffer.Capacity = 40;
                NativeMethods.GetClassName(wParam, buffer, 40);

                if (string.Compare(buffer.ToString(), "Button", true) == 0)
                {
                    buttonHandles[currentButton++] = wParam;
                }
            }
            else if (code == NativeMethods.HCBT_ACTIVATE)
            {
                hDlg = wParam;

                if (showCheckBox)
                {
                    int i;
                    // Stops at the first empty slot or after the last of the three slots.
                    for (i = 0; i < buttonHandles.Length && buttonHandles[i] != IntPtr.Zero; i++)
                    {
                        NativeMethods.RECT rect;
                        // The button rectangle comes in screen coordinates and is converted to
                        // dialog client coordinates, which MoveWindow expects for a child window.
                        NativeMethods.GetWindowRect(buttonHandles[i], out rect);
                        NativeMethods.POINT pt = new NativeMethods.POINT(rect.Left, rect.Top);
                        NativeMethods.ScreenToClient(hDlg, ref pt);
                        // Each button moves down by the checkbox height; for example, a button at
                        // client y 80 with a 20-pixel checkbox moves to y 100.
                        NativeMethods.MoveWindow(
                                buttonHandles[i],
                                pt.X,
                                pt.Y + cb.Height,
                                rect.Width,
                                rect.Height,
                                true
                                );

                        // After the loop, cb.Top holds the old Y of the last button, and it is
                        // then moved up 20 pixels.
                        cb.Top = pt.Y;
                    }
                    cb.Top -= 20;
                }

                // dlgRect is read before the dialog grows, so the centering and icon position
                // below use the original size.
                NativeMethods.RECT dlgRect;

                NativeMethods.GetWindowRect(
                                hDlg,
                                out dlgRect
                                );

                if (showCheckBox)
                {
                    // Grows the dialog by the checkbox height without repainting.
                    NativeMethods.MoveWindow(
                                hDlg,
                                dlgRect.Left,
                                dlgRect.Top,
                                dlgRect.Width,
                                dlgRect.Height + cb.Height,
                                false
                                );
                    NativeMethods.SetParent(cb.Handle, wParam);
                    // Centered within the original width; for example, a width of 300 and a
                    // 120-wide checkbox give 90.
                    cb.Left = (dlgRect.Width - cb.Width) / 2;
                }

                int margin = 6;
                // Uses the same bottom-right rule as the Vista path, but without the extra 50
                // pixels.
                pb.Location = new Point(dlgRect.Width - SystemInformation.BorderSize.Width - pb.Width - margin, dlgRect.Height - SystemInformation.CaptionHeight - SystemInformation.BorderSize.Height - pb.Height - margin);

                if (ExceptionInfo != null)
                    NativeMethods.SetParent(pb.Handle, wParam);

                NativeMethods.UnhookWindowsHookEx(hookHandle);
                hookHandle = IntPtr.Zero;
            }
        }

    }
}
