/*
 * Basic device contract: connect, disconnect, report connection and options, and raise
 * ConnectedChanged when the state changes.
 */
using System;

namespace BriteMex.Drivers
{
    public interface IDevice<out TPortOptions> : IDisposable
    {
        bool Connected { get; }
        TPortOptions Options { get; }
        void Connect();
        void Disconnect();
        event Action<DeviceConnectionState> ConnectedChanged;
    }
}
