using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.UI.ConfigurationWizards;
using BriteMex.Utility;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// The REM firmware upgrade wizard: the VSM upgrade pages (160) on the REM service, whose local
    /// connection is the FreeFit connection it retains and releases.
    /// </summary>
    public class FwUpgradeWizard : BriteMex.Utility.WizardBase , IFwUpgrade
    {
        /// <summary>
        /// Pages built by GetWizardPages, in display order; indexes 0 and 1 are read back when a
        /// warning dialog needs an owner.
        /// </summary>
        private BriteMex.Utility.ControlCollection controls;

        private RemServiceInterface service = null;
        private IDeviceDisplayInfo deviceDisplayInfo;

        /// <summary>
        /// Replaced by the args of each NewFirmwareAvailableSync event unless an upgrade has
        /// already finished.
        /// </summary>
        private NewFWAvailableEventArgs newFwArgs = null;
            
        private FwUpgradeStatusForm fwUpgradeStatusForm = null;
        private FwUpgradeCancelForm fwUpgradeCancelForm = null;

        private bool configurationWiz = false;
        /// <summary>
        /// True only while service.UpgradeFirmware runs, so a disconnect raised by the upgrade
        /// itself keeps the listeners attached.
        /// </summary>
        private bool upgrading = false;
        private string deviceStatus = null;
        private bool connected = false;
        private bool batteryLow = false;

        private bool upgraded = false;

        public FwUpgradeWizard(RemServiceInterface service, NewFWAvailableEventArgs newFWAvailableEventArgs)
        {
            this.service = service;
            this.newFwArgs = newFWAvailableEventArgs;
            this.deviceDisplayInfo = (IDeviceDisplayInfo)service.Configuration.PersistedConfiguration;
            controls = new BriteMex.Utility.ControlCollection();
        }

        public void CleanUp()
        {
            RemoveEventListeners();
            Disconnect();
        }

        public BriteMex.Utility.ControlCollection GetWizardPages(bool configurationWiz, string helpNameSpace, string helpKeyword)
        {
            // Each call clears and rebuilds the page list, so forms from an earlier call are
            // dropped and replaced.
            this.configurationWiz = configurationWiz;
            controls.Clear();
            controls.Insert(0, this.fwUpgradeCancelForm = new FwUpgradeCancelForm(this, configurationWiz, deviceDisplayInfo, helpNameSpace, helpKeyword));
            controls.Insert(1, this.fwUpgradeStatusForm = new FwUpgradeStatusForm(this, configurationWiz, this.deviceDisplayInfo, helpNameSpace, helpKeyword));

            return controls;
        }

        public NewFWAvailableEventArgs NewFwArgs
        {
            get { return newFwArgs; }
        }

        /// <summary>
        /// Subscribes before connecting so a firmware notice raised during the connect is not
        /// missed.
        /// </summary>
        public void CheckFirmware()
        {
            this.service.NewFirmwareAvailableSync += new NewFWAvailableEventHandler(service_NewFirmwareAvailableSync);
            this.deviceStatus = null;
            // Reading Connected is what opens the local connection; the local variable only forces
            // the getter to run.
            bool connected = (this.Connected);  // Bei einer Property ist es normal von der Property das Ergebnis zu lesen. Das die Property genau das tut, sollte daher dokumentiert sein.
        }

        public void UpgradeFirmware()
        {
            // Progress is forwarded to the status page only during this call; the handler is
            // removed again after the try block.
            this.service.UpgradeFirmwareProgressSync += new UpgradeFirmwareProgressEventHandler(this.serviceInterface_UpgradeFirmwareProgress);
            try
            {
                this.upgrading = true;
                service.UpgradeFirmware();
            }
            catch (Exception ex)
            {
                this.Disconnect();
                this.RemoveEventListeners();

                // Shows a single finished step with the error text, so the bar reads as complete
                // (1 of 1).
                this.fwUpgradeStatusForm.SetProgress(1, 1, ex.Message);
                if (fwUpgradeCancelForm != null && configurationWiz) {
                    this.fwUpgradeCancelForm.ShowMe = false;}

                if (fwUpgradeStatusForm != null && configurationWiz) {
                    this.fwUpgradeStatusForm.ShowMe = false;}

                if (this.controls[1] != null)
                {
                    ExceptionHandler.ShowWarningDialog(ex.Message, this.controls[1], System.Windows.Forms.MessageBoxButtons.OK);
                }else
                {
                    ExceptionHandler.ShowWarningDialog(ex.Message, System.Windows.Forms.MessageBoxButtons.OK);
                }
            }
            finally
            {
                // Cleared even on failure so later disconnect events remove the listeners again.
                this.upgrading = false;
            }

            service.UpgradeFirmwareProgressSync -= new UpgradeFirmwareProgressEventHandler(this.serviceInterface_UpgradeFirmwareProgress);
        }

        private void serviceInterface_UpgradeFirmwareProgress(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            this.fwUpgradeStatusForm.SetProgress(e.TotalSteps, e.Step, e.Description);
        }

        public string DeviceStatus
        {
            get { return deviceStatus; }
            set { deviceStatus = value; }
        }

        [Obsolete("Take Care: getter should have been a method. It performs a state change!")]
        public bool Connected
        {
            get
            {
                // Each read tries to connect and stores a new connection; when already connected
                // Connect returns false, so a second read reports false.
                bool result = Connect();
                if (result)
                {
                    connected = true;
                }
                return result;
            }
            set
            {
                if (value)
                {
                    connected = Connect();
                }else
                {
                    // Disconnects without clearing the connected field, unlike Disconnect.
                    service.ReleaseFreeFitConnection();
                }
            }
        }

        private bool Connect()
        {
            bool result = false;

            // Returns false without doing anything if a connection is already held, so the
            // handlers are never added twice.
            if (!this.connected)
            {
                try
                {
                    if (this.service.RetainFreeFitConnection(this))
                    {
                        this.service.LocalOnDisconnectSync += new DisconnectedEventHandler(service_LocalOnDisconnectSync);
                        this.service.DeviceObjectChangedSync += new DeviceObjectEventHandler(service_DeviceObjectChangedSync);
                        result = true;
                    }else
                    {
                        // A refused connect tears down state and raises DeviceDisconnected instead
                        // of throwing.
                        ConnectFailed();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are not rethrown; the message is left in DeviceStatus for the
                    // page to show.
                    this.deviceStatus = ex.Message;
                    result = false;
                }
            }

            return result;
        }

        public event EventHandler DeviceDisconnected;
        private void ConnectFailed()
        {
            Disconnect();
            RemoveEventListeners();

            if (DeviceDisconnected != null)
            {
                // Raised with null event args.
                DeviceDisconnected(this, null);
            }
        }

        public void Disconnect()
        {
            if (this.connected)
            {
                service.ReleaseFreeFitConnection();
                this.connected = false;
            }
        }

        private void RemoveEventListeners()
        {
            // Removing a handler that was never added is a no-op, so this can run on any path,
            // including more than once.
            this.service.LocalOnDisconnectSync -= new DisconnectedEventHandler(service_LocalOnDisconnectSync);
            this.service.NewFirmwareAvailableSync -= new NewFWAvailableEventHandler(service_NewFirmwareAvailableSync);
            this.service.UpgradeFirmwareProgressSync -= new UpgradeFirmwareProgressEventHandler(this.serviceInterface_UpgradeFirmwareProgress);
            this.service.DeviceObjectChangedSync -= new DeviceObjectEventHandler(service_DeviceObjectChangedSync);        
        }

        private void service_LocalOnDisconnectSync(object sender, EventArgs e)
        {
            // During an upgrade the listeners are kept so the cancel and status pages are not torn
            // down.
            if (!this.upgrading)       //Disconnect can be caused by FW Upgrade. But Event itself would destroy cancel-status-form!
            {
                RemoveEventListeners();
            }
        }

        private void service_NewFirmwareAvailableSync(object sender, NewFWAvailableEventArgs e)
        {
            // After a finished upgrade a further firmware notice hides every page.
            if (upgraded)
            {
                foreach (WizardBase w in this.controls)
                {
                    w.ShowMe = false;
                }
            }else
            {
                this.newFwArgs = e;

                DeviceObjectId deviceObjectId = (DeviceObjectId)(int)DeviceObjectId.BatteryLow;
                // Any nonzero device value counts as low battery; the cancel and status pages are
                // shown only when it is zero.
                this.batteryLow = ((int)(this.service.GetDeviceObject(deviceObjectId)) != 0);

                if (fwUpgradeCancelForm != null) {
                    this.fwUpgradeCancelForm.ShowMe = !this.batteryLow;}

                if (fwUpgradeStatusForm != null) {
                    this.fwUpgradeStatusForm.ShowMe = !this.batteryLow;}
            }
        }

        public bool BatteryLow
        {
            get 
            {
                try
                {
                    // Cleared first so a stale message does not survive a reading that succeeds
                    // with the battery fine.
                    deviceStatus = null;
                    DeviceObjectId deviceObjectId = (DeviceObjectId)(int)DeviceObjectId.BatteryLow;
                    batteryLow = ((int)(this.service.GetDeviceObject(deviceObjectId)) != 0);
                    if (batteryLow)
                    {
                        deviceStatus = String.Format(StringResource.strBatteryLow, 
                                                    this.deviceDisplayInfo.SelectedDeviceTypeDisplayName);
                    }
                }
                catch (Exception e)
                {
                    // On failure the previous batteryLow value is returned and the exception text
                    // becomes the status.
                    deviceStatus = e.Message;
                }
                
                return batteryLow; 
            }
        }

        public bool Upgraded
        {
            get { return upgraded; }
            set { upgraded = value; }
        }


        private void service_DeviceObjectChangedSync(object sender, DeviceObjectEventArgs e)
        {
            DeviceObjectId deviceObjectId = e.DeviceObjectId;

            if (deviceObjectId == DeviceObjectId.BatteryLow)
            {
                    // A nonzero BatteryLow value disconnects, warns and then sets batteryLow to
                    // true.
                    if ((int)e.DeviceObject != 0)
                    {
                        this.RemoveEventListeners();
                        this.Disconnect();
                        
                        bool wasShown = false;
                        // One warning per visible page, each owned by that page; without a visible
                        // page a single unowned dialog is shown.
                        foreach(System.Windows.Forms.Control c in this.controls)
                        {
                            if (c.Visible)
                            {
                                ExceptionHandler.ShowWarningDialog(string.Format(StringResource.strBatteryLow,
                                                    this.deviceDisplayInfo.SelectedDeviceTypeDisplayName), c, System.Windows.Forms.MessageBoxButtons.OK);
                                wasShown = true;
                            }
                        }

                        if (!wasShown)
                        {
                            ExceptionHandler.ShowWarningDialog(string.Format(StringResource.strBatteryLow,
                                                    this.deviceDisplayInfo.SelectedDeviceTypeDisplayName), System.Windows.Forms.MessageBoxButtons.OK);
                        }

                        this.batteryLow = true;
                    }
            }
        }
    }
}
