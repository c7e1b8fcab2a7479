/*
 * View model for the ETFP control panel, registered in the container as IETFPControlPanelVM and
 * built on ControlPanelBaseVM, which receives most of the dependencies. It keeps the injected ear
 * panel and creates its own ButtonPanelVm from the same messenger, repository, dialog service,
 * logger and online values. While a measurement runs, the start override disables the ear panel
 * and limits the button panel to stop, and the stop override undoes both. Each override switches
 * the child panels before running the base class's own update.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.FeatureLicense.Util;

using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DialogService.Interface;


namespace IxbeVel.Immittance.Presentation.ETFP
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [RegisterType(typeof(IETFPControlPanelVM))]
    [RegisterResource("TMResources.xaml")]
    public class ETFPControlPanelVM : ControlPanelBaseVM, IETFPControlPanelVM
    {
        public ETFPControlPanelVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, ISequencePlayPanelVm sequencePlayPanelVm, IEarPanelVm earPanelVm,  IImmittanceDeviceManager immittanceDeviceManager,
            ISettingsRepository measurementSettingsRepository,IConfigurationSettingsProvider configurationSettingsProvider, ICapabilitiesReadModel features,
            IDialogService dialogService, ILogger logger, ITympController tympController, IReflexController reflexController, IETFPController etfpController, IOnlineValues onlineValues)
            : base(messenger, deviceDetailsProvider, sequencePlayPanelVm, immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues)
        {
            EarPanelVm = earPanelVm;
            // Enabled at construction, which is the same state that UpdateGuiOnMeasurementStop
            // restores.
            EarPanelVm.IsEnabled = true;

            ButtonPanelVm = new ButtonPanelVm(messenger, measurementSettingsRepository, dialogService, logger, onlineValues);
        }

        protected override void FeaturesAreUpdated()
        {
            // MainFeatureEnabled is taken from the capability check over the two ETF capabilities,
            // intact and perforated.
            MainFeatureEnabled = Features.AreCapabilitiesEnabled(new[] { Capability.ImmEtfIntact, Capability.ImmEtfPerforated });
        }

        protected override void UpdateGuiOnMeasurementStart()
        {
            // The child panels are locked before the base update, so they are already in measuring
            // state when the base handling runs.
            EarPanelVm.IsEnabled = false;
            ButtonPanelVm.DisableEverythingExceptStop = true;
            base.UpdateGuiOnMeasurementStart();
        }

        protected override void UpdateGuiOnMeasurementStop()
        {
            EarPanelVm.IsEnabled = true;
            ButtonPanelVm.DisableEverythingExceptStop = false;
            base.UpdateGuiOnMeasurementStop();
        }

        public IEarPanelVm EarPanelVm
        {
            get { return GetValue<IEarPanelVm>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Unlike EarPanelVm this has a public setter; the constructor assigns it once.
        /// </summary>
        public ButtonPanelVm ButtonPanelVm
        {
            get { return GetValue<ButtonPanelVm>(); }
            set { SetValue(value); }
        }
    }
}
