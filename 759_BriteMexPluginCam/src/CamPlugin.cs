using System;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using BriteMex.Plugin.Cam.Logic.Configuration;

namespace BriteMex.Plugin.Cam
{
    /// <summary>
    /// Plug-in entry of the video otoscopy (OTOcam) module: joins its kernel access to the kernel
    /// and hands all data work to the shared DataHandler. Its test modalities, the live picture
    /// (LiveTm) and the edit view (EditTm), are in BriteMex.Plugin.Cam.WebCamTm.
    /// </summary>
    [PluginMeta(typeof(ResourceStrings), "CamPlugin", "CamPluginDescription", new[] { "Video otoscopy" }, "Cam")]
    [CLSCompliant(false)]
    public sealed class CamPlugin : IPlugin, IConfigurable, IViewOptions, IMeasurementSettings, IGeneralConfiguration, IDisposable
    {
        // Must equal the plug-in's SubModuleId in plugins.config (PluginNumber.VideoOtoscopy), or
        // notifications meant for this plug-in are passed on to other plug-ins again.
        private const int ModuleIdOfMyself = PluginNumber.VideoOtoscopy;

        // The live picture's test modality, which shows the live feed in a floating window for the
        // other modules' OTOcam buttons.
        private const string LiveTmTypeName = "BriteMex.Plugin.Cam.WebCamTm.LiveTm";

        private readonly DataHandler dataHandler;
        private bool sessionRead;
        private ITestModality activeTestModality;
        private ICameraRemoteControl camera;
        private int liveFeedPartnerId;

        public CamPlugin()
        {
            MyKernelAccess.Instance.Connect((sender, e) => Notify(e.Notification));
            dataHandler = DataHandler.Instance;

            OdsTrace.Instance.WriteVerbose("CamPlugin Created");
        }

        #region IPlugin

        /// <summary>
        /// The pictures of the previous client are dropped; a loaded session's pictures are read
        /// from the kernel.
        /// </summary>
        public void MakeNewSession(bool loadingData)
        {
            sessionRead = true;
            dataHandler.DeleteAllImagesLocally();
            if (loadingData)
                dataHandler.GetActionsFromKernel();
        }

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

        /// <summary>
        /// A video otoscopy screen is shown. A plug-in made after the session was started or opened
        /// (the kernel starts sessions only in the plug-ins it has) reads that session's pictures first.
        /// </summary>
        public ITestModality ActiveTestModality
        {
            get { return activeTestModality; }
            set
            {
                if (value != null && !sessionRead)
                {
                    sessionRead = true;
                    dataHandler.GetActionsFromKernel();
                }
                activeTestModality = value;
            }
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Notifications addressed to this module stop here (another module's OTOcam button shows or
        /// hides the floating live feed); all others go out through SendNotification.
        /// </summary>
        public void Notify(INotification notification)
        {
            if (notification.DestinationModuleId == ModuleIdOfMyself)
            {
                var liveFeedRequest = notification as ShowFloatingLiveFeedNotification;
                if (liveFeedRequest != null)
                    ShowOrHideFloatingLiveFeed(liveFeedRequest);
                return;
            }

            if (SendNotification != null)
                SendNotification(this, new NotificationEventArgs(notification));
        }

        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// The live picture's test modality, as the kernel hands it out, shows or hides the live feed
        /// in its floating window. When that window closes, the module that opened it is told where
        /// it was (the answer to its request).
        /// </summary>
        private void ShowOrHideFloatingLiveFeed(ShowFloatingLiveFeedNotification request)
        {
            if (camera == null)
            {
                var handout = new HandoutTestModalityInstanceNotification(this, LiveTmTypeName);
                MyKernelAccess.Instance.Notify(handout);
                camera = handout.TestModalityInstance as ICameraRemoteControl;
                if (camera == null)
                    return;
                camera.Closed += (sender, e) =>
                {
                    if (SendNotification != null)
                        SendNotification(this, new NotificationEventArgs(new ShowFloatingLiveFeedNotification(liveFeedPartnerId, IntPtr.Zero, e.Value,
                            ShowFloatingLiveFeedNotification.ActionEnum.CloseWindow, ShowFloatingLiveFeedNotification.ButtonStateEnum.Enabled, true)));
                };
            }

            if (request.Action == ShowFloatingLiveFeedNotification.ActionEnum.OpenWindow)
            {
                liveFeedPartnerId = request.SourceModuleId;
                camera.Show(request.WindowPositionAndState, request.Owner);
            }
            else
            {
                camera.Hide();
            }
        }

        /// <summary>
        /// Only video otoscopy actions are converted; all other actions give null.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            DataType dataType = DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType);
            if (dataType == DataType.VideoOTOSkopie_Links || dataType == DataType.VideoOTOSkopie_Rechts)
                return DataHandler.ToNoah(action);
            return null;
        }

        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            return DataHandler.FromNoah(noahMeasurementData);
        }

        public IAction[] GetActionsForExport()
        {
            return dataHandler.GetActionsForExport();
        }

        public IAction[] GetActionsForPrinting()
        {
            return dataHandler.GetActionsForPrinting();
        }

        public void PrepareForSaving(IAction action)
        {
        }

        public void ActionChanged(IAction action)
        {
            dataHandler.ActionChanged(action);
        }

        public void ActorsChanged(Actors actors)
        {
        }

        public void EditingEnded(DataType[] dataTypes)
        {
            dataHandler.EditingEnded(dataTypes);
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
            get { return null; }
            set { }
        }

        public object PersonalSettings
        {
            get { return null; }
            set { }
        }

        #endregion

        /// <summary>
        /// Disconnects, so the kernel no longer calls back into this instance.
        /// </summary>
        public void Dispose()
        {
            MyKernelAccess.Instance.Connect(null);
        }
    }
}
