/*
 * Minimal port contract: connect with current or given options, disconnect, and query connection
 * state and options.
 */
using System;

namespace BriteMex.Drivers
{
	public interface IPort<out TPortOptions> : IDisposable where TPortOptions : IDeviceOptions
	{
		void Disconnect();

		bool Connected { get; }

		void Connect();

		TPortOptions Options { get; }

		void Connect(object options);
	}
}
