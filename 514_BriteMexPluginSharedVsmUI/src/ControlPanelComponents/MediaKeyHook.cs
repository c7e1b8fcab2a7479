namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

    /// <summary>
    /// Low-level keyboard hook of the whole desktop: raises MediaKeyDown for every key pressed,
    /// with the Control/Shift/Alt modifiers held at that moment added to the key code.
    /// The hook is installed on creation and removed by Uninstall or Dispose.
    /// </summary>
    internal class MediaKeyHook : IDisposable
	{
		private const int WH_KEYBOARD_LL = 13;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSKEYDOWN = 0x0104;

		private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		// Kept in a field so the garbage collector does not free the delegate Windows calls.
		private LowLevelKeyboardProc proc;
		private IntPtr hookHandle = IntPtr.Zero;

		public event MediaKeyEventHandler MediaKeyDown;

		public MediaKeyHook()
		{
			proc = new LowLevelKeyboardProc(HookCallback);
			try
			{
				using (Process process = Process.GetCurrentProcess())
				using (ProcessModule module = process.MainModule)
					hookHandle = SetWindowsHookEx(WH_KEYBOARD_LL, proc, GetModuleHandle(module.ModuleName), 0);
			}
			catch (EntryPointNotFoundException)
			{
				// no user32 keyboard hooks on this platform: no media keys
			}
			catch (DllNotFoundException)
			{
			}
		}

		private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0 && (wParam == (IntPtr)WM_KEYDOWN || wParam == (IntPtr)WM_SYSKEYDOWN))
			{
				// The first field of KBDLLHOOKSTRUCT is the virtual key code.
				Keys key = (Keys)Marshal.ReadInt32(lParam);
				OnMediaKeyDown(key | Control.ModifierKeys);
			}
			return CallNextHookEx(hookHandle, nCode, wParam, lParam);
		}

		/// <summary>
		/// Raises MediaKeyDown for the key (with its modifiers).
		/// </summary>
		protected void OnMediaKeyDown(Keys keyCode)
		{
			if (MediaKeyDown != null)
			{
				MediaKeyEventArgs e = new MediaKeyEventArgs();
				e.KeyCode = keyCode;
				MediaKeyDown(this, e);
			}
		}

		/// <summary>
		/// Removes the hook; no more keys are reported.
		/// </summary>
		public void Uninstall()
		{
			if (hookHandle != IntPtr.Zero)
			{
				UnhookWindowsHookEx(hookHandle);
				hookHandle = IntPtr.Zero;
			}
		}

		public void Dispose()
		{
			Uninstall();
			GC.SuppressFinalize(this);
		}

		~MediaKeyHook()
		{
			Uninstall();
		}
	}
}
