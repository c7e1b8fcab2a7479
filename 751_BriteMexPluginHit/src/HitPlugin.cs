using System;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;

namespace BriteMex.Plugin.Hit
{
    /// <summary>
    /// Plug-in entry of the hearing instrument test (HIT) module: joins its kernel access to the
    /// kernel and hands all data work to the shared DataHandler. Its test modalities, the standard
    /// test (HitStdTm) and the free-style test (HitFreeStyleTm), are in BriteMex.Plugin.Hit.HitTm
    /// and BriteMex.Plugin.Hit.HitFreeStyle.
    /// </summary>
    [PluginMeta(typeof(ResourceStrings), "HitPlugin", "HitPluginDescription", new[] { "HIT" }, "Hit")]
    [CLSCompliant(false)]
    public sealed class HitPlugin : IPlugin, IConfigurable, IViewOptions, IMeasurementSettings, IGeneralConfiguration, IDisposable
    {
        // Must equal the plug-in's SubModuleId in plugins.config, or notifications meant for this
        // plug-in are passed on to other plug-ins again: the HIT module id (405 KernelMainHit).
        private const int ModuleIdOfMyself = 9656;

        public HitPlugin()
        {
            MyKernelAccess.Instance.Connect((sender, e) => Notify(e.Notification));

            OdsTrace.Instance.WriteVerbose("HitPlugin Created");
        }

        #region IPlugin

        /// <summary>
        /// Both ears start with new, empty HIT data; a loaded session's data is then read from the
        /// kernel.
        /// </summary>
        public void MakeNewSession(bool loadingData)
        {
            DataHandler.Instance.CreateNewHitAction(EarStates.Both, false);
            if (loadingData)
                DataHandler.Instance.GetActionsFromKernel();
        }

        /// <summary>
        /// The HIT box is connected by the test screens themselves (they request the port while
        /// active), not through the kernel.
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get { return ConnectionStates.NotSupported; }
            set { }
        }

        public Device MeasurementDevice
        {
            get { return null; }
        }

        public Control[] GetWizardPages()
        {
            return null;
        }

        public void WizardOpen(bool open)
        {
        }

        public ITestModality ActiveTestModality { get; set; }

        /// <summary>
        /// Stops the running test and the tests waiting after it.
        /// </summary>
        public void Stop()
        {
            TestHandler.Instance.AbortAllTests();
        }

        /// <summary>
        /// Notifications addressed to this module stop here; all others go out through
        /// SendNotification.
        /// </summary>
        public void Notify(INotification notification)
        {
            if (notification.DestinationModuleId == ModuleIdOfMyself)
                return;

            if (SendNotification != null)
                SendNotification(this, new NotificationEventArgs(notification));
        }

        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// Only HIT actions are converted; all other actions give null.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            DataType dataType = DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType);
            if (dataType == DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR || dataType == DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR)
                return DataHandler.ToNoah(action);
            return null;
        }

        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            return DataHandler.FromNoah(noahMeasurementData);
        }

        /// <summary>
        /// The kernel may create this plug-in only to save or print, so the data is loaded from the
        /// kernel first.
        /// </summary>
        public IAction[] GetActionsForExport()
        {
            return DataHandler.Instance.GetActionsForExport(true);
        }

        public IAction[] GetActionsForPrinting()
        {
            return DataHandler.Instance.GetActionsForPrinting(true);
        }

        public void PrepareForSaving(IAction action)
        {
        }

        public void ActionChanged(IAction action)
        {
            DataHandler.Instance.ActionChanged(action);
        }

        public void ActorsChanged(Actors actors)
        {
        }

        public void EditingEnded(DataType[] dataTypes)
        {
            DataHandler.Instance.EditingEnded(dataTypes);
        }

        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Ok;
        }

        #endregion

        #region Options

        public object Configuration
        {
            get { return Config.Instance.PluginConfiguration; }
            set { Config.Instance.PluginConfiguration = value as PluginConfiguration; }
        }

        public object ViewOptions
        {
            get { return Config.Instance.GeneralViewOptions; }
            set { Config.Instance.GeneralViewOptions = value as GeneralViewOptions; }
        }

        public object MeasurementSettings
        {
            get { return Config.Instance.GeneralMeasurementSettings; }
            set { Config.Instance.GeneralMeasurementSettings = value as GeneralMeasurementSettings; }
        }

        public object PersonalSettings
        {
            get { return Config.Instance.PersonalSettings; }
            set { Config.Instance.PersonalSettings = value as PersonalSettings; }
        }

        #endregion

        /// <summary>
        /// Disconnects, so the kernel no longer calls back into this instance, and lets the test
        /// handler (its test thread and the HIT box port) and the data go.
        /// </summary>
        public void Dispose()
        {
            MyKernelAccess.Instance.Connect(null);
            TestHandler.Release();
            DataHandler.Release();
        }
    }
}
