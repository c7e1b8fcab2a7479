/*
 * Adapts the shared control panel base to the wideband test by adding an ear panel that can be
 * used only between measurements. The constructor passes every other dependency to the base and
 * switches the ear panel on. The measurement start and stop overrides switch it off and back on,
 * each before handing over to the base's own handling. The ear panel is stored through the base's
 * GetValue and SetValue, like the base's other values.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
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

namespace IxbeVel.Immittance.Presentation.Wideband
{
    /// <summary>
    /// Control panel view model of the wideband test: the shared control panel with the ear panel,
    /// as the other tests' control panels.
    /// </summary>
    [RegisterType(typeof(IWidebandControlPanelVM))]
    [RegisterResource("TMResources.xaml")]
    public class WidebandControlPanelVM : ControlPanelBaseVM, IWidebandControlPanelVM
    {
        public WidebandControlPanelVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, ISequencePlayPanelVm sequencePlayPanelVm, IEarPanelVm earPanelVm, IImmittanceDeviceManager immittanceDeviceManager,
            ISettingsRepository measurementSettingsRepository, IConfigurationSettingsProvider configurationSettingsProvider, ICapabilitiesReadModel features,
            IDialogService dialogService, ITympController tympController, IReflexController reflexController, IETFPController etfpController, IOnlineValues onlineValues)
            : base(messenger, deviceDetailsProvider, sequencePlayPanelVm, immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues)
        {
            EarPanelVm = earPanelVm;
            // The ear can be chosen while no measurement is running.
            EarPanelVm.IsEnabled = true;
        }

        protected override void UpdateGuiOnMeasurementStart()
        {
            // Locked before the base's start handling runs, so the ear cannot be changed for the
            // whole measurement.
            EarPanelVm.IsEnabled = false;
            base.UpdateGuiOnMeasurementStart();
        }

        protected override void UpdateGuiOnMeasurementStop()
        {
            // Without this the ear panel would stay locked after the first measurement ends.
            EarPanelVm.IsEnabled = true;
            base.UpdateGuiOnMeasurementStop();
        }

        public IEarPanelVm EarPanelVm
        {
            get { return GetValue<IEarPanelVm>(); }
            // Only the constructor sets the panel, so the instance the overrides toggle is always
            // the injected one.
            private set { SetValue(value); }
        }
    }
}
