using System.Diagnostics;
using System.Threading;

namespace BriteMex.Utility
{
	public static class ThreadUtil
	{
		/// <summary>
		/// Waits up to timeoutMs for the handle. While a debugger is attached a timeout is retried,
		/// so stepping through the other side does not fail the wait.
		/// </summary>
		public static bool WaitOneWithDebugRetry(WaitHandle handle, int timeoutMs, string caller = null)
		{
			while (true)
			{
				if (handle.WaitOne(timeoutMs))
					return true;
				if (!Debugger.IsAttached)
					return false;
				Debug.WriteLine("WaitOneWithDebugRetry: timeout of " + timeoutMs + " ms retried under the debugger" + (caller != null ? " (" + caller + ")" : ""));
			}
		}
	}
}
