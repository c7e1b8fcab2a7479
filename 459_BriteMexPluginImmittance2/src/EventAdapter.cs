/*
 * Bridges platform GUI messages to plugin actions. The constructor subscribes this object to three
 * message types on the injected messenger. Error messages open an exception dialog. Request
 * messages either open a device-selection wizard or ask the kernel to switch test modality by its
 * full type name. Firmware-upgrade requests open a firmware wizard owned by the kernel window.
 * Every dialog is shown through GenericWizard with the kernel window as its owner.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Wizard;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Plugin.Immittance2.Interface;
using BriteMex.Utility;
using BriteMex.Utility.Properties;

namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    ///     Handles events from the platform windows forms gui
    /// </summary>
    [RegisterType(typeof(IEventAdapter))]
    public sealed class EventAdapter : IEventAdapter, ISingletonInScopeDependency
    {
        private readonly IGUIMessenger _messenger;
        private readonly IPlatformClient _pluginClient;
        /// <summary>
        /// The messenger picks the HandleEvent overload to call from the registered message type,
        /// so each of the three Register calls must name a type that has a matching overload.
        /// </summary>
        public EventAdapter(IGUIMessenger messenger)
        {
            _messenger = messenger;
            _pluginClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _messenger.Register<ErrorEvent>(this, HandleEvent);
            _messenger.Register<RequestRaisedEvent>(this, HandleEvent);
            _messenger.Register<FwUpgradeRequest>(this, HandleEvent);            
        }
        #region Messenger

        private void HandleEvent(ErrorEvent ev)
        {
            ExceptionHandler.ShowExceptionDialog(ev.Exception, true);
        }

        private void HandleEvent(RequestRaisedEvent ev)
        {
            // RequestId values without a case here are ignored, and no message is raised for them.
            switch (ev.RequestId)
            {
                case RequestId.SelectDevice:
                    OpenDeviceSelection();
                    break;
                case RequestId.RequestTympScreeningTm:
                    // The modality is named by a full type-name string, so this text must stay in
                    // step with the class name the kernel resolves. Renaming the class without
                    // changing the string would break the switch.
                    Imm2KernelAccess.Instance.RequestTestmodalityChange("BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm");
                    break;
                case RequestId.RequestReflexThresholdTm:
                    Imm2KernelAccess.Instance.RequestTestmodalityChange("BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexThresholdTm");
                    break;
                case RequestId.RequestReflexDecayTm:
                    Imm2KernelAccess.Instance.RequestTestmodalityChange("BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexDecayTm");
                    break;
            }
        }

        private void OpenDeviceSelection()
        {
            // A view model is resolved and a new page is built on every request, so nothing from
            // an earlier dialog is carried over.
            var viewModel = DiContainerClass.Instance.Resolve<IDeviceSelectionVM>();
            var page = new WpfWizardPage(new DeviceSelectionView(), viewModel, Resources.strSelectDevice);
            ShowWpfWizardPage(page, Resources.strSelectDevice);
        }

        private void ShowWpfWizardPage(WpfWizardPage page, string windowtitle)
        {
            var list = new ControlCollection();
            list.Add(page);
            // The view size is reduced to get the image area, and an unknown size of 0 or less
            // becomes 0. For example, a view of 800 × 600 gives an image width of 350 and an image
            // height of 320.
            int imageHeight = page.HeightOfView > 0 ? page.HeightOfView - 280 : 0;
            int imageWidth = page.WidthOfView > 0 ? page.WidthOfView - 450 : 0;
            // ShowDialog takes the width before the height, the reverse of the order in which they
            // are computed above.
            GenericWizard.ShowDialog(Imm2KernelAccess.Instance.GetKernelWindow(), list, windowtitle, imageWidth, imageHeight);
        }

        private void ShowFwUpgrade(IFwUpgradeServiceInterface fwinterface, string currentVersion, string newVersion, string devName)
        {
            const bool inputsAllowed = true;
            var fwupgrade = new FwUpgradeCommonWizard(fwinterface, new NewFWAvailableCommonEventArgs(currentVersion, null, newVersion), devName, inputsAllowed);
            var list = fwupgrade.GetWizardPages(false, HelpNamespaceProvider.HelpNamespace, string.Empty, string.Empty);
            GenericWizard.ShowDialog(Imm2KernelAccess.Instance.GetKernelWindow(), list, Resources.FirmwareUpgrade,
				0, 0);
            // CleanUp runs only after ShowDialog returns, so the wizard's resources stay alive for
            // as long as the dialog uses them.
            fwupgrade.CleanUp();
        }

        private void HandleEvent(FwUpgradeRequest ev)
        {
            // The request is wrapped as the upgrade service interface, and the version strings and
            // name are read from ev.Device. A request with a null Device or DeviceInfo throws a
            // NullReferenceException here.
            ShowFwUpgrade(new FwUpgradeWrapper(ev), ev.Device.CurrentFirmwareVersion, ev.Device.NewFirmwareVersion,
                ev.Device.DeviceInfo.Name);
        }

        #endregion


    }
}
