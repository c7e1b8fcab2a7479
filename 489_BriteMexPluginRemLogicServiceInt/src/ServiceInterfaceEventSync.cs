/*
 * Declares thirteen events as Sync and Async pairs. Each pair has a protected internal raiser that
 * passes both delegates, the sender, the arguments and that event's own IAsyncResult field to the
 * inherited SendEvent. Only derived classes and this assembly can raise the events, while outside
 * subscribers attach to either half of a pair. The using aliases fix which namespace's type each
 * handler and argument name means. Adding an event means repeating the pattern: a result field,
 * both events, and a raiser that wires them together.
 */
using System;
using BriteMex.Drivers;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using ConnectedEventHandler = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.ConnectedEventHandler;
using DeviceScanProgressEventHandler = BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager.DeviceScanProgressEventHandler;
using UpgradeFirmwareProgressEventHandler = BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager.UpgradeFirmwareProgressEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// The events of the REM service interface (measuring, device, firmware, connection, hit-box connection, coupler info and warning),
    /// each sent to its Sync and then its Async handlers; the REM counterpart of the VSM one (523).
    /// </summary>
    public abstract class ServiceInterfaceEventSync : EventSync
    {
        /// <summary>
        /// Each event has its own result field, passed by reference so that SendEvent can read and
        /// replace it. If two events shared one field, their asynchronous state would be mixed.
        /// </summary>
        private IAsyncResult measuringAsyncResult;
        public event EventHandler<EventArgs<bool>> MeasuringSync;
        public event EventHandler<EventArgs<bool>> MeasuringAsync;
        protected internal void Measuring(object sender, EventArgs<bool> e)
        {
            // The event fields are passed as delegate values, which are a snapshot of the
            // subscribers at this moment. A handler added after this call starts is not reached by
            // it.
            SendEvent(MeasuringSync, MeasuringAsync, sender, e, ref measuringAsyncResult);
        }

        private IAsyncResult deviceFoundAsyncResult;
        public event DeviceFoundEventHandler DeviceFoundSync;
        public event DeviceFoundEventHandler DeviceFoundAsync;
        protected internal void DeviceFound(object sender, DeviceInfoEventArgs e)
        {
            SendEvent(DeviceFoundSync, DeviceFoundAsync, sender, e, ref deviceFoundAsyncResult);
        }

        private IAsyncResult deviceObjectChangedAsyncResult;
        public event DeviceObjectEventHandler DeviceObjectChangedSync;
        public event DeviceObjectEventHandler DeviceObjectChangedAsync;
        protected internal void DeviceObjectChanged(object sender, DeviceObjectEventArgs e)
        {
            SendEvent(DeviceObjectChangedSync, DeviceObjectChangedAsync, sender, e, ref deviceObjectChangedAsyncResult);
        }

        /// <summary>
        /// Progress is raised repeatedly, and each raise goes through the same result field.
        /// </summary>
        private IAsyncResult upgradeFirmwareProgressAsyncResult;
        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;
        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressAsync;
        protected internal void UpgradeFirmwareProgress(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            SendEvent(UpgradeFirmwareProgressSync, UpgradeFirmwareProgressAsync, sender, e, ref upgradeFirmwareProgressAsyncResult);
        }

        /// <summary>
        /// A plain EventHandler with System.EventArgs, so a connection failure carries no data.
        /// </summary>
        private IAsyncResult connectionFailedAsyncResult;
        public event EventHandler ConnectionFailedSync;
        public event EventHandler ConnectionFailedAsync;
        protected internal void ConnectionFailed(object sender, System.EventArgs e)
        {
            SendEvent(ConnectionFailedSync, ConnectionFailedAsync, sender, e, ref connectionFailedAsyncResult);
        }

        private IAsyncResult newFirmwareAvailableAsyncResult;
        public event NewFWAvailableEventHandler NewFirmwareAvailableSync;
        public event NewFWAvailableEventHandler NewFirmwareAvailableAsync;
        protected internal void NewFirmwareAvailable(object sender, NewFWAvailableEventArgs e)
        {
            SendEvent(NewFirmwareAvailableSync, NewFirmwareAvailableAsync, sender, e, ref newFirmwareAvailableAsyncResult);
        }

        private IAsyncResult deviceScanProgressAsyncResult;
        public event DeviceScanProgressEventHandler DeviceScanProgressSync;
        public event DeviceScanProgressEventHandler DeviceScanProgressAsync;
        protected internal void DeviceScanProgress(object sender, DeviceScanProgressEventArgs e)
        {
            SendEvent(DeviceScanProgressSync, DeviceScanProgressAsync, sender, e, ref deviceScanProgressAsyncResult);
        }

        /// <summary>
        /// The ConnectEventArgs go out through the aliased device-handling ConnectedEventHandler.
        /// </summary>
        private IAsyncResult localOnConnectAsyncResult;
        public event ConnectedEventHandler LocalOnConnectSync;
        public event ConnectedEventHandler LocalOnConnectAsync;
        protected internal void LocalOnConnect(object sender, ConnectEventArgs e)
        {
            SendEvent(LocalOnConnectSync, LocalOnConnectAsync, sender, e, ref localOnConnectAsyncResult);
        }

        /// <summary>
        /// Disconnect carries only System.EventArgs, unlike connect, which sends ConnectEventArgs.
        /// </summary>
        private IAsyncResult localOnDisconnectAsyncResult;
        public event DisconnectedEventHandler LocalOnDisconnectSync;
        public event DisconnectedEventHandler LocalOnDisconnectAsync;
        protected internal void LocalOnDisconnect(object sender, System.EventArgs e)
        {
            SendEvent(LocalOnDisconnectSync, LocalOnDisconnectAsync, sender, e, ref localOnDisconnectAsyncResult);
        }

        /// <summary>
        /// Uses the REM warning handler and arguments that the aliases above select.
        /// </summary>
        private IAsyncResult warningAsyncResult;
        public event WarningEventHandler WarningSync;
        public event WarningEventHandler WarningAsync;
        protected internal void Warning(object sender, WarningEventArgs e)
        {
            SendEvent(WarningSync, WarningAsync, sender, e, ref warningAsyncResult);
        }

        /// <summary>
        /// Hit-box connect and disconnect carry no data either, like ConnectionFailed.
        /// </summary>
        private IAsyncResult localOnHitBoxConnectAsyncResult;
        public event EventHandler LocalOnHitBoxConnectSync;
        public event EventHandler LocalOnHitBoxConnectAsync;
        protected internal void LocalOnHitBoxConnect(object sender, System.EventArgs e)
        {
            SendEvent(LocalOnHitBoxConnectSync, LocalOnHitBoxConnectAsync, sender, e, ref localOnHitBoxConnectAsyncResult);
        }

        private IAsyncResult localOnHitBoxDisconnectAsyncResult;
        public event EventHandler LocalOnHitBoxDisconnectSync;
        public event EventHandler LocalOnHitBoxDisconnectAsync;
        protected internal void LocalOnHitBoxDisconnect(object sender, System.EventArgs e)
        {
            SendEvent(LocalOnHitBoxDisconnectSync, LocalOnHitBoxDisconnectAsync, sender, e, ref localOnHitBoxDisconnectAsyncResult);
        }

        /// <summary>
        /// The coupler state travels as EarStates wrapped in the generic EventArgs, the same way
        /// Measuring wraps its bool.
        /// </summary>
        private IAsyncResult couplerInfoChangedAsyncResult;
        public event EventHandler<EventArgs<EarStates>> CouplerInfoChangedSync;
        public event EventHandler<EventArgs<EarStates>> CouplerInfoChangedAsync;
        protected internal void CouplerInfoChanged(object sender, EventArgs<EarStates> e)
        {
            SendEvent(CouplerInfoChangedSync, CouplerInfoChangedAsync, sender, e, ref couplerInfoChangedAsyncResult);
        }
    }
}
