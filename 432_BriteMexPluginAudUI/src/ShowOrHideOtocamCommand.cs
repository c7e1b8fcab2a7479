/*
 * Toggles an otocam live-feed window and opens the audiometer service window. The toggle asks the
 * notification engine to create or delete the window at a position read through PropertyHandler,
 * and records the open state in RuntimeState. HideOtocamCommand stores the window info from Tag
 * through the same helper and marks the window closed without sending a notification.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    class ShowOrHideOtocamCommand : ServiceCommand
    {
        public ShowOrHideOtocamCommand(AudService service) : base(service)
        {
        }


        public override void Execute()
        {
            // The action is the opposite of the recorded state, so it stays in step only while
            // every path that opens or closes the window updates OtocamWindowOpen.
            var show = !service.Configuration.RuntimeState.OtocamWindowOpen;
            ShowOrHideOtocam(show);
        }

        /// <summary>
        /// Shows or hides otocam window
        /// </summary>
        private void ShowOrHideOtocam(bool show)
        {
            WindowPositionAndState windowInfo;

            var prop = new PropertyHandler();
            windowInfo = prop.GetOtocamWindowInfo();
            var action = show
                    ? ShowFloatingLiveFeedNotification.ActionEnum.NewWindow
                    : ShowFloatingLiveFeedNotification.ActionEnum.DeleteWindow;

            // The window is tied to the active test modality's form handle, and the open flag is
            // updated only after the engine call returns.
            var notification = new ShowFloatingLiveFeedNotification(
                9653,
                service.ActiveTestModality.FormView.Handle,
                windowInfo,
                action,
                ShowFloatingLiveFeedNotification.ButtonStateEnum.Enabled,
                false);

            service.NotificationEngine.Execute(notification);
            service.Configuration.RuntimeState.OtocamWindowOpen = show;
        }
    }

    class HideOtocamCommand : ServiceCommandEx
    {
        public HideOtocamCommand(AudService service)
            : base(service)
        { }


        /// <summary>
        /// Hides otocam.
        /// </summary>
        public override void Execute()
        {
            var prop = new PropertyHandler();
            // The caller must put a WindowPositionAndState into Tag, or this cast throws.
            var windowInfo = (WindowPositionAndState) Tag;
            prop.StoreOtocamWindowInfo(windowInfo);
            service.Configuration.RuntimeState.OtocamWindowOpen = false;
        }
    }

    class ShowAudiometerServiceWindowCommand : ServiceCommand
    {
        public ShowAudiometerServiceWindowCommand(AudService service) : base(service)
        {
        }

        public override void Execute()
        {
            // This local service hides the field. First throws when no resolved IReporting lists
            // "otodot" among its template extensions, which are compared in lower case.
            var service = Logic.DiContainerClass.Instance.ResolveComposition<IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting>()
                .First(x => x.SupportedReportTemplateExtensions.Select(y => y.ToLower()).Contains("otodot"));
            
            BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI.WindowLogic.ShowServiceWindowFromStandalone(service);
        }
    }

}
