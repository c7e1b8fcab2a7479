/*
 * Starts a connection to the audiometer after settling what happens to the current audiogram.
 * Execute checks busy state and setup, then, depending on whether the audiogram is in use,
 * write-protected or absent and whether the device can store data, shows a warning or
 * NewActionDialog and runs one of the new-audiogram commands. Only then, if not already connected,
 * does it subscribe through EventContainer to the completion, cancel-click and firmware events and
 * call ConnectAsync with Configuration. The completion handler removes those subscriptions and
 * turns the outcome into a connection state and a warning. When the firmware handler reports an
 * upgrade, completion runs Execute again.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Data.License;
using BriteMex.License;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    internal class ConnectCommand : ServiceCommand
    {
        private readonly IControlPanel _controlPanel;
        private readonly ICommandExecuter _commandExecuter;
        private readonly Control _parentControl;
        /// <summary>
        /// Holds the subscriptions of one connection attempt so they can be removed together.
        /// </summary>
        private readonly EventContainer _eventContainer = new EventContainer();
        /// <summary>
        /// Set when a firmware upgrade succeeded during the connect; the completion handler then
        /// starts the whole connect again.
        /// </summary>
        private bool reconnect;
        /// <summary>
        /// Set when a firmware-upgrade notice arrives. Nothing here clears it, so it lasts for the
        /// life of this instance.
        /// </summary>
        private bool wasConnected;

        public ConnectCommand(Logic.AudService service, ICommandExecuter commandExecuter,
            IControlPanel controlPanel, Control parentControl)
            : base(service)
        {
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
            _commandExecuter = commandExecuter;
            _controlPanel = controlPanel;
            _parentControl = parentControl;
        }


        public bool ScanOnConnectFail { get; set; }

        public override void Execute()
        {
            // When already connected, the busy and setup checks are skipped and only the audiogram
            // decision below runs.
            if (!service.Audiometer.Connected)
            {
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Busy;
                // Another connect or scan is running, so this call returns and the state stays
                // Busy.
                if (service.Audiometer.IsBusy || service.Audiometer.DeviceScan.IsBusy)
                    return;

                // A failed setup check puts the state back to Idle before nothing is attempted.
                if (!service.CheckSetup())
                {
                    service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                    return;
                }
            }

            bool cont = false;
            // The device counts as holding data if it can persist either tone data or speech data.
            bool deviceCanHoldData = service.Audiometer.DeviceCapabilities.CanPersistToneData ||
                                     service.Audiometer.DeviceCapabilities.CanPersistSpeechData;
            // In use and write protection only count for an audiogram that is not writable.
            bool audiogramIsInUse = service.Audiogram != null && !service.Audiogram.CanWrite && service.Audiogram.InUse;
            bool audiogramIsProtected = service.Audiogram != null && !service.Audiogram.CanWrite && service.Audiogram.WriteProtected;

            // No audiogram and no device data means connect at once. In use means a warning and no
            // connect. Write protection or device data means the dialog. A writable audiogram with
            // a device holding nothing also connects at once.
            if (service.Audiogram == null && !deviceCanHoldData)
                cont = true;

            else if (audiogramIsInUse || audiogramIsProtected || deviceCanHoldData)
            {
                if (audiogramIsInUse)
                {
                    ExceptionHandler.ShowWarningDialog(StringResource.AudiogramIsInUse,
                            MessageBoxButtons.OK);
                }

                else
                {
                    // The dialog's preselected choice comes from the plugin configuration.
                    var result = new NewActionDialog().ShowDialog(_parentControl, audiogramIsProtected, deviceCanHoldData,
                        service.Configuration.PluginConfiguration.NewAudActionDefaultChoice);

                    // Any result other than UseExisting or UseBlank, such as Cancel, leaves cont
                    // false, so the connect is dropped.
                    switch (result)
                    {
                        case NewActionDialogResult.UseExisting:
                            // UseExisting builds on the device's data when the device can hold it,
                            // and on the PC audiogram otherwise; the new action is created before
                            // connecting.
                            _commandExecuter.Execute(deviceCanHoldData ? typeof(NewAudiogramActionFromDeviceCommand) :
                                typeof(NewBasedAudiogramActionCommand));
                            cont = true;
                            break;
                        case NewActionDialogResult.UseBlank:
                            _commandExecuter.Execute(typeof(NewBlankAudiogramActionCommand));
                            cont = true;
                            break;
                    }

                    // Every dialog result is tracked, including a cancel.
                    TrackNewActionResult(result, deviceCanHoldData);
                }
            }
            else
                cont = true;

            if (!cont)
            {
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                OdsTrace.Instance.WriteWarning(
                    "ConnectCommand.Execute says: Cannot connect. I'm out of here.");

                return;
            }

            // Already connected after the audiogram step: the state is marked Connected and
            // nothing new is started.
            if (service.Audiometer.Connected)
            {
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Connected;
                return;
            }


            // Removes subscriptions left from an earlier attempt, so the handlers are never
            // attached twice.
            _eventContainer.RemoveAll();

            _eventContainer.Add(service.Audiometer, MeasurementDeviceEventType.ConnectCompleted.ToString(),
                new AsyncCompletedEventHandler(Audiometer_ConnectCompleted));
            _eventContainer.Add(_controlPanel, ControlPanelEventType.CancelConnectClicked.ToString(),
                new EventHandler(ControlPanel_CancelConnectClicked));
            _eventContainer.Add(service.Audiometer, MeasurementDeviceEventType.RequestLicenseKey.ToString(),
                new EventHandler<RequestLicenseKeyEventArgs>(Audiometer_RequestLicenseKey));
            _eventContainer.Add(service.Audiometer, MeasurementDeviceEventType.FirmwareUpgradeAvailable.ToString(),
                new EventHandler<FirmwareUpgradeAvailableEventArgs>(Audiometer_FirmwareUpgradeAvailable));

            // The completion handler resets the state to Idle on cancel or error; on success it
            // leaves the state alone.
            service.Configuration.RuntimeState.ConnectionState = ConnectionState.Busy;

            // A null Configuration is passed on as is; ScanForDeviceCommand sets it to the first
            // configuration the scan found.
            service.Audiometer.ConnectAsync(Configuration);

            if (Configuration == null)
                _parentControl.Focus();
        }

        private void TrackNewActionResult(NewActionDialogResult result, bool deviceCanHoldData)
        {
            // Maps the dialog result to a feature name. Example: UseExisting with device data is
            // tracked as "AudNewActionResponse.NewActionBasedOnAudiogramFromDevice". Unknown
            // results count as UserCancelled.
            string resultString;
            switch (result)
            {
                case NewActionDialogResult.UseBlank:
                    resultString = "NewEmptyAction";
                    break;
                case NewActionDialogResult.UseExisting:
                    resultString = deviceCanHoldData
                        ? "NewActionBasedOnAudiogramFromDevice"
                        : "NewActionBasedOnAudiogramFromPc";
                    break;
                case NewActionDialogResult.Cancel:
                default:
                    resultString = "UserCancelled";
                    break;
            }

            TrackingAnalyst.Instance.TrackFeature(string.Format("AudNewActionResponse.{0}", resultString));
        }

        private void Audiometer_RequestLicenseKey(object sender, RequestLicenseKeyEventArgs e)
        {
        }

        private void Audiometer_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
        {
            OdsTrace.Instance.WriteInfo("ConnectCommand.Audiometer_ConnectCompleted");

            // The subscriptions are one-shot; they are removed before any branch runs, including
            // the reconnect that adds them again.
            _eventContainer.RemoveAll();

            // The checks run in order: cancel, then the firmware reconnect, then the license
            // error, then the remaining errors. A success without error runs no branch.
            if (e.Cancelled)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Executing if #1");
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                return;
            }

            if (reconnect)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Executing if #2");
                // The flag is cleared before Execute, so one upgrade gives exactly one reconnect,
                // and the full flow, audiogram dialog included, runs again.
                reconnect = false;
                Execute();
                return;
            }

            // A license failure shows the fixed invalid-license text instead of the exception
            // message.
            if (e.Error is DeviceLicenseException)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Executing if #3");
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                ExceptionHandler.ShowWarningDialog(StringResource.InvalidLicense,
                        System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            // Each remaining error branch sets Idle and shows the exception's own message.
            if (wasConnected && e.Error != null)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Executing if #4");
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                ExceptionHandler.ShowWarningDialog(e.Error.Message,
                        System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            if (e.Error is Drivers.DeviceException)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Executing if #5");
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                ExceptionHandler.ShowWarningDialog(e.Error.Message,
                        System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            if (e.Error != null)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Executing if #6");
                service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                ExceptionHandler.ShowWarningDialog(e.Error.Message,
                        System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
        }

        private void ControlPanel_CancelConnectClicked(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);

            try
            {
                // Errors from cancelling are logged rather than thrown, because this runs inside
                // the control panel's click event.
                service.Audiometer.ConnectAsyncCancel();
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError(MethodBase.GetCurrentMethod().Name + ex.Message);
            }
        }

        private void Audiometer_FirmwareUpgradeAvailable(object sender, FirmwareUpgradeAvailableEventArgs e)
        {
            // A firmware notice means the device answered, so this is recorded before the wizard
            // runs.
            wasConnected = true;

            var firmwareUpgradeAvailable = new FirmwareUpgradeAvailableCommand(service, _parentControl);
            _commandExecuter.Execute(firmwareUpgradeAvailable);
            // WasUpgraded is read as soon as Execute returns, which works because the wizard is
            // shown as a modal dialog.
            if (firmwareUpgradeAvailable.WasUpgraded)
                reconnect = true;
        }

        /// <summary>
        /// The device configuration handed to ConnectAsync; null is allowed.
        /// </summary>
        public Object Configuration { get; set; }
    }
}
