using System;
using System.Diagnostics;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.UI.Process;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Vsm
{
    /// <summary>
    /// The VSM plug-in the kernel loads from plugins.config (sub-module 9652, the VSM module
    /// id of 405 KernelMainVsm). Its test modalities (the hearing instrument and hearing loss
    /// simulators and the speech mapping of this assembly) share the VSM service interface of
    /// the logic singleton; the kernel's calls are handed on to it: the data exchange to its data
    /// handler, the settings to its configuration, the control panel state to its runtime state.
    /// The service's notifications go up to the kernel; a process asking for the control panel,
    /// or a change of the ear selection, is told to the kernel so that it reads them again.
    /// </summary>
    [PluginMeta(typeof(VsmPlugin), "vsm", "vsmtt", new[] { "VSM" }, "Vsm")]
    public sealed class VsmPlugin : IPlugin
    {
        private ITestModality activeTestModality;

        public VsmPlugin()
        {
            Trace.WriteLine("> Plugin.Vsm.VsmPlugin construction");
            // The service interface is created with the plug-in (as the REM plug-in does): the
            // kernel's calls (control panel state, data exchange) go to it before any view exists.
            if (LogicSingleton.ServiceInterface == null)
                throw new InvalidOperationException("VSM service interface not created");
            LogicSingleton.Notification += LogicSingleton_Notification;
            LogicSingleton.RequestConnectionStateChangeEvent += LogicSingleton_RequestConnectionStateChange;
            LogicSingleton.EarSelectionChanged += LogicSingleton_EarSelectionChanged;
            Trace.WriteLine("< Plugin.Vsm.VsmPlugin constructed");
        }

        #region Service events

        private void LogicSingleton_Notification(object sender, NotificationEventArgs e)
        {
            if (SendNotification != null)
                SendNotification(this, e);
        }

        /// <summary>
        /// A process asks for the control panel to be opened or closed: the kernel owns it.
        /// </summary>
        private void LogicSingleton_RequestConnectionStateChange(object sender, ConnectionStatesEventArgs e)
        {
            LogicSingleton_Notification(this, new NotificationEventArgs(new RequestControlPanelChangeNotification()));
        }

        private void LogicSingleton_EarSelectionChanged(object sender, EarSelectionEventArgs e)
        {
            LogicSingleton_Notification(this, new NotificationEventArgs(new EarStateChangedNotification()));
        }

        #endregion

        #region IPlugin

        public void MakeNewSession(bool loadingData)
        {
            LogicSingleton.ServiceInterface.NewSession();
        }

        /// <summary>
        /// The state of the kernel's control panel, kept in the runtime state.
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get { return LogicSingleton.ControlPanelConnectionState; }
            set { LogicSingleton.SetControlPanelConnectionState(value, null); }
        }

        /// <summary>
        /// The VSM device (SpeechLink) is shown by the VSM views themselves.
        /// </summary>
        public Device MeasurementDevice
        {
            get { return null; }
        }

        public Control[] GetWizardPages()
        {
            return new ConfigurationWizardHandler().GetWizardPages();
        }

        public void WizardOpen(bool open)
        {
        }

        /// <summary>
        /// The kernel's active test modality; the runtime state follows it (the simulators
        /// reconnect their sound devices when the control panel is connected).
        /// </summary>
        public ITestModality ActiveTestModality
        {
            get { return this.activeTestModality; }
            set
            {
                this.activeTestModality = value;
                LogicSingleton.SetActiveTestModality(value);
            }
        }

        public void Stop()
        {
        }

        /// <summary>
        /// The REM plug-in, which shares the devices, tells of a change to the devices it knows: one removed
        /// (its Bluetooth address), one's new port, name and serial, or its list after a scan (taken whole:
        /// the sender kept only its own devices).
        /// </summary>
        public void Notify(INotification notification)
        {
            var changed = notification as ObjectChangedNotification;
            if (changed == null)
                return;
            var knownDevices = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.KnownDevices;
            if (changed.Action == ObjectChangedNotification.NotificationAction.Removed)
                knownDevices.Remove(changed.Id);
            else if (changed.Obj is DeviceInfo)
                knownDevices.Modify((DeviceInfo)changed.Obj);
            else if (changed.Obj is DeviceList)
                knownDevices.Merge((DeviceList)changed.Obj, new[] { string.Empty });
        }

        public event NotificationEventHandler PostNotification;

        public event NotificationEventHandler SendNotification;

        public NoahAction ToNoah(IAction action)
        {
            return LogicSingleton.ServiceInterface.IDataHandler.ToNoah(action);
        }

        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            return LogicSingleton.ServiceInterface.IDataHandler.FromNoah(noahMeasurementData);
        }

        public IAction[] GetActionsForExport()
        {
            return LogicSingleton.ServiceInterface.IDataHandler.GetActionsForExport();
        }

        public IAction[] GetActionsForPrinting()
        {
            return LogicSingleton.ServiceInterface.IDataHandler.GetActionsForPrinting();
        }

        public void PrepareForSaving(IAction action)
        {
            LogicSingleton.ServiceInterface.IDataHandler.PrepareForSaving(action);
        }

        [Obsolete("Implement IMultipleActionsChanged in stead")]
        public void ActionChanged(IAction action)
        {
            LogicSingleton.ServiceInterface.IDataHandler.ActionChanged(action);
        }

        public void ActorsChanged(Actors actors)
        {
        }

        public void EditingEnded(DataType[] dataTypes)
        {
            LogicSingleton.ServiceInterface.IDataHandler.EditingEnded(dataTypes);
        }

        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Ok;
        }

        #endregion

        #region IViewOptions, IMeasurementSettings, IGeneralConfiguration

        public object ViewOptions
        {
            get { return LogicSingleton.ServiceInterface.Configuration.VsmViewSettings; }
            set
            {
                if (!(value is VsmView))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.VsmViewSettings = (VsmView)value;
            }
        }

        public object MeasurementSettings
        {
            get { return LogicSingleton.ServiceInterface.Configuration.VsmMeasurementSettings; }
            set
            {
                if (!(value is VsmMeasurement))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.VsmMeasurementSettings = (VsmMeasurement)value;
            }
        }

        public object Configuration
        {
            get { return LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration; }
            set
            {
                if (!(value is PersistedConfiguration))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration = (PersistedConfiguration)value;
            }
        }

        public object PersonalSettings
        {
            get { return null; }
            set { }
        }

        #endregion

        public void Dispose()
        {
            LogicSingleton.Notification -= LogicSingleton_Notification;
            LogicSingleton.RequestConnectionStateChangeEvent -= LogicSingleton_RequestConnectionStateChange;
            LogicSingleton.EarSelectionChanged -= LogicSingleton_EarSelectionChanged;
            LogicSingleton.Dispose();
        }
    }
}
