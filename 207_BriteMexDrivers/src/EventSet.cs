/*
 * Lets ports publish data-ready, connection-change, port-error and connect-completed
 * notifications. Each Send method raises its event with this set as the sender, and does nothing
 * when no handler is attached.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace BriteMex.Drivers
{
	public class EventSet
	{
		public event EventHandler DataReady;

		public void SendDataReady()
		{
			if (DataReady != null)
			{
				DataReady(this, EventArgs.Empty);
			}
		}

		public event EventHandler ConnectedChanged;

		public void SendConnectedChanged()
		{
			if (ConnectedChanged != null)
			{
				ConnectedChanged(this, EventArgs.Empty);
			}
		}

		public event ThreadExceptionEventHandler PortError;

		/// <summary>
		/// Passes the caller's exception args through unchanged.
		/// </summary>
		public void SendPortError(ThreadExceptionEventArgs e)
		{
			if (PortError != null)
			{
				PortError(this, e);
			}
		}

		public event AsyncCompletedEventHandler ConnectCompleted;

		public void SendConnectCompleted(AsyncCompletedEventArgs e)
		{
			if (ConnectCompleted != null)
			{
				ConnectCompleted(this, e);
			}
		}

		public EventSet()
		{
		}
	}
}
