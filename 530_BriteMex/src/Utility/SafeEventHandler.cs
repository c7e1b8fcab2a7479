using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace BriteMex.Utility
{
	/// <summary>
	/// Raises an event so that each subscriber runs on its own thread: a subscriber that is a
	/// control (ISynchronizeInvoke) of another thread is called through Invoke, the others
	/// directly. An event without subscribers is not raised.
	/// </summary>
	public static class SafeEventHandler
	{
		public static void SafeEventCall(Delegate handler, object sender)
		{
			SafeEventCall(handler, EventArgs.Empty, sender);
		}

		public static void SafeEventCall<T>(EventHandler<BriteMex.Plugin.EventArgs<T>> handler, BriteMex.Plugin.EventArgs<T> e, object sender)
		{
			SafeEventCall((Delegate)handler, e, sender);
		}

		public static void SafeEventCall(Delegate handler, EventArgs e, object sender)
		{
			if (handler == null)
				return;
			object[] args = new object[] { sender, e };
			foreach (Delegate d in handler.GetInvocationList())
			{
				ISynchronizeInvoke target = d.Target as ISynchronizeInvoke;
				if (target != null && target.InvokeRequired)
					target.Invoke(d, args);
				else
				{
					try
					{
						d.DynamicInvoke(args);
					}
					catch (TargetInvocationException ex)
					{
						// A subscriber's own exception reaches the caller as it was thrown.
						ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
				}
			}
		}
	}
}
