using System;
using BriteMex.Drivers;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.StateStore;
using ConnectedEventHandler = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.ConnectedEventHandler;
using WarningEventArgs = BriteMex.Plugin.Shared.Vsm.Types.WarningEventArgs;
using BoolEventHandler = BriteMex.Plugin.Shared.Vsm.Types.BoolEventHandler;
using BoolEventArgs = BriteMex.Plugin.Shared.Vsm.Types.BoolEventArgs;
using DeviceScanProgressEventHandler = BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager.DeviceScanProgressEventHandler;

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    /// <summary>
    /// Class to synchronize all events send from or refer to the external interfaces
    /// </summary>
    public abstract class ServiceInterfaceEventSync : EventSync
    {
        /// <summary>
        /// Each event keeps its own async result so that its asynchronous sends are tracked apart
        /// from those of the other events.
        /// </summary>
        private IAsyncResult measuringAsyncResult;
        private IAsyncResult deviceFoundAsyncResult;
        private IAsyncResult deviceObjectChangedAsyncResult;
        private IAsyncResult upgradeFirmwareProgressAsyncResult;
        private IAsyncResult connectionFailedAsyncResult;
        private IAsyncResult newFirmwareAvailableAsyncResult;
        private IAsyncResult deviceScanProgressAsyncResult;
        private IAsyncResult localOnConnectAsyncResult;
        private IAsyncResult localOnDisconnectAsyncResult;
        private IAsyncResult warningAsyncResult;

        /// <summary>
        /// IMeasure Event
        /// </summary>
        public event BoolEventHandler MeasuringSync;
        /// <summary>
        /// IMeasure Event
        /// </summary>
        public event BoolEventHandler MeasuringAsync;
        /// <summary>
        /// IMeasure Method
        /// </summary>
        /// <param name="sender">IMeasure</param>
        /// <param name="e">Event Arguments</param>
        protected internal void Measuring(object sender, BoolEventArgs e)
        {
            // Every pair follows the same pattern: the Sync handler and the Async handler both go
            // through SendEvent, together with the async result slot of this event.
            SendEvent(MeasuringSync, MeasuringAsync, sender, e, ref measuringAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DeviceFoundEventHandler DeviceFoundSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DeviceFoundEventHandler DeviceFoundAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void DeviceFound(object sender, DeviceInfoEventArgs e)
        {
            SendEvent(DeviceFoundSync, DeviceFoundAsync, sender, e, ref deviceFoundAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DeviceObjectEventHandler DeviceObjectChangedSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DeviceObjectEventHandler DeviceObjectChangedAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void DeviceObjectChanged(object sender, DeviceObjectEventArgs e)
        {
            SendEvent(DeviceObjectChangedSync, DeviceObjectChangedAsync, sender, e, ref deviceObjectChangedAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void UpgradeFirmwareProgress(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            SendEvent(UpgradeFirmwareProgressSync, UpgradeFirmwareProgressAsync, sender, e, ref upgradeFirmwareProgressAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event EventHandler ConnectionFailedSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event EventHandler ConnectionFailedAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void ConnectionFailed(object sender, EventArgs e)
        {
            SendEvent(ConnectionFailedSync, ConnectionFailedAsync, sender, e, ref connectionFailedAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event NewFWAvailableEventHandler NewFirmwareAvailableSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event NewFWAvailableEventHandler NewFirmwareAvailableAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void NewFirmwareAvailable(object sender, NewFWAvailableEventArgs e)
        {
            SendEvent(NewFirmwareAvailableSync, NewFirmwareAvailableAsync, sender, e, ref newFirmwareAvailableAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DeviceScanProgressEventHandler DeviceScanProgressSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DeviceScanProgressEventHandler DeviceScanProgressAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void DeviceScanProgress(object sender, DeviceScanProgressEventArgs e)
        {
            SendEvent(DeviceScanProgressSync, DeviceScanProgressAsync, sender, e, ref deviceScanProgressAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event ConnectedEventHandler LocalOnConnectSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event ConnectedEventHandler LocalOnConnectAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void LocalOnConnect(object sender, ConnectEventArgs e)
        {
            SendEvent(LocalOnConnectSync, LocalOnConnectAsync, sender, e, ref localOnConnectAsyncResult);
        }

        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DisconnectedEventHandler LocalOnDisconnectSync;
        /// <summary>
        /// IDeviceControl Event
        /// </summary>
        public event DisconnectedEventHandler LocalOnDisconnectAsync;
        /// <summary>
        /// IDeviceControl Method
        /// </summary>
        /// <param name="sender">Sender is IDeviceControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void LocalOnDisconnect(object sender, EventArgs e)
        {
            SendEvent(LocalOnDisconnectSync, LocalOnDisconnectAsync, sender, e, ref localOnDisconnectAsyncResult);
        }

        /// <summary>
        /// ISoundControl Event
        /// </summary>
        public event WarningEventHandler WarningSync;
        /// <summary>
        /// ISoundControl Event
        /// </summary>
        public event WarningEventHandler WarningAsync;
        /// <summary>
        /// ISoundControl Method
        /// </summary>
        /// <param name="sender">ISoundControl</param>
        /// <param name="e">Event Arguments</param>
        protected internal void Warning(object sender, WarningEventArgs e)
        {
            SendEvent(WarningSync, WarningAsync, sender, e, ref warningAsyncResult);
        }
    }
}
