/*
 * Extends the basic port contract with async connect and cancel, a busy flag, device scanning with
 * a driver exclusion list, the raw stream, and a context with its event set.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BriteMex.Drivers
{
	public interface IAudPort<out TPortOptions> : IPort<TPortOptions>, IDisposable where TPortOptions : IDeviceOptions
	{
		void SetOptionsWithCasting(object options);

		object Context { get; set; }

		EventSet ContextEvents { get; }

		object[] GetScanOptions(object portOptions);

		object[] GetScanOptions(object portOptions, List<string> excludeDrivers);

		Stream BaseStream { get; }

		void ConnectAsync();

		void ConnectAsyncCancel();

		bool IsBusy { get; }

		bool IgnoreConnectErrors { get; set; }
	}
}
