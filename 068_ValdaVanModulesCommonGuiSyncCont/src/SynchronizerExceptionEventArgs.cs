/*
 * Carries an exception and a RefHandled instance to event handlers; being a reference, the flag
 * they set is visible to the raiser.
 */
using System;

namespace ValdaVan.Modules.Common.GuiSyncContext.Interface
{
	public class SynchronizerExceptionEventArgs: EventArgs
	{
		public Exception Exception { get; private set; }
		public RefHandled RefHandle { get; private set; }

		public SynchronizerExceptionEventArgs(Exception exception, RefHandled refHandled)
		{
			Exception = exception;
			RefHandle = refHandled;
		}

	}

}
