/*
 * Scans asynchronously for an audiometer and connects to the first configuration found. Execute
 * marks the state Busy, subscribes to progress, completion and cancel-click through
 * EventContainer, sets the progress to 0 and starts ScanAsync. If that start throws, it reverts
 * the state, removes the subscriptions and rethrows. Completion removes the subscriptions, reports
 * 100 percent, and passes the first configuration to a new ConnectCommand, or sets Idle when there
 * is nothing to connect.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    internal class ScanForDeviceCommand : ServiceCommand
    {
        /// <summary>
        /// The scan in progress, kept so the cancel handler can reach it; it is cleared when the
        /// scan completes.
        /// </summary>
        private IDeviceScan _deviceScan;
        private readonly IControlPanel _controlPanel;
        private readonly ICommandExecuter _commandExecuter;
        private readonly EventContainer _eventContainer = new EventContainer();

        public ScanForDeviceCommand(Logic.AudService service, ICommandExecuter commandExecuter, IControlPanel controlPanel)
            : base(service)
        {
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
            _controlPanel = controlPanel;
            _commandExecuter = commandExecuter;
        }

        public override void Execute()
        {
            service.Configuration.RuntimeState.ConnectionState = ConnectionState.Busy;

            var deviceScan = service.Audiometer.DeviceScan;

            _eventContainer.Add(deviceScan, MeasurementDeviceEventType.ScanProgressChanged.ToString(),
                new ProgressChangedEventHandler(Audiometer_ScanProgressChanged));
            _eventContainer.Add(deviceScan, MeasurementDeviceEventType.ScanCompleted.ToString(),
                new EventHandler<ScanAsyncCompletedEventArgs>(Audiometer_ScanCompleted));
            _eventContainer.Add(_controlPanel, ControlPanelEventType.CancelConnectClicked.ToString(),
                new EventHandler(ControlPanel_CancelConnectClicked));

            try
            {
                _controlPanel.ScanProgressChanged(0, null);
                _deviceScan = service.Audiometer.DeviceScan;
                _deviceScan.ScanAsync();
            }
            catch
            {
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                _eventContainer.RemoveAll();
                throw;
            }
        }

        private void Audiometer_ScanCompleted(object sender, ScanAsyncCompletedEventArgs e)
        {
            var audiometerScan = service.Audiometer.DeviceScan;

            _eventContainer.RemoveAll();
            _deviceScan = null;

            // Not cancelled, or cancelled with an error, goes on to read the configurations; only
            // a clean cancel goes straight to Idle.
            if (!e.Cancelled || e.Error != null)
            {
                _controlPanel.ScanProgressChanged(100, e.UserState);
                var configurations = e.GetConfigurations();
                // A null or empty result leaves nothing to connect, so the state returns to Idle.
                if (configurations != null && configurations.Length > 0)
                {
                    // A fresh ConnectCommand is created and run directly; the first configuration
                    // also becomes the saved DeviceOptions.
                    var command = (ConnectCommand)_commandExecuter.CreateCommand(typeof(ConnectCommand));
                    command.ScanOnConnectFail = false;
                    service.Configuration.PluginConfiguration.DeviceOptions = (Drivers.DeviceOptions)configurations[0];
                    command.Configuration = configurations[0];
                    command.Execute();
                }
                else
                    service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
            }
            else
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
        }

        private void Audiometer_ScanProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _controlPanel.ScanProgressChanged(e.ProgressPercentage, e.UserState);
        }

        private void ControlPanel_CancelConnectClicked(object sender, EventArgs e)
        {
            // The cancel handler detaches itself first so further clicks do nothing; the
            // completion handler stays attached and still finishes the scan.
            _eventContainer.Remove(_controlPanel, ControlPanelEventType.CancelConnectClicked.ToString(),
                new EventHandler(ControlPanel_CancelConnectClicked));
            try
            {
                _deviceScan.ScanAsyncCancel();
            }
            catch
            {
                // If the cancel call throws, the state reverts and all subscriptions are removed
                // before the exception is rethrown.
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                _eventContainer.RemoveAll();
                throw;
            }
        }
    }
}
