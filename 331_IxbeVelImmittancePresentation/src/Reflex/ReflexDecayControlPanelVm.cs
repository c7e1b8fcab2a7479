/*
 * View model for the reflex decay measurement control panel. It passes most services to
 * ControlPanelBaseVM and adds an ear panel, an ipsi decay panel and a pressure offset selector of
 * its own. When a measurement starts, these child panels are disabled, with the ipsi panel keeping
 * only stop. When it stops they are enabled again, and in both cases this happens before the base
 * implementation runs. The main feature flag follows the ImmReflexDecay capability.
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
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    /// <summary>
    /// Registered for dependency injection under IReflexDecayControlPanelVm, with TMResources.xaml
    /// registered as a resource.
    /// </summary>
    [RegisterType(typeof(IReflexDecayControlPanelVm))]
    [RegisterResource("TMResources.xaml")]
    public class ReflexDecayControlPanelVm : ControlPanelBaseVM, IReflexDecayControlPanelVm
    {
        public ReflexDecayControlPanelVm(IEarPanelVm earPanelVm,
            IReflexIpsiPanelVmDecay reflexIpsiPanelVm,
            ISequencePlayPanelVm sequencePlayPanelVm,
            IGUIMessenger messenger,
            IDeviceDetailsProvider deviceDetailsProvider,
            IImmittanceDeviceManager immittanceDeviceManager,
            ISettingsRepository measurementSettingsRepository,
            IConfigurationSettingsProvider configurationSettingsProvider,
            ICapabilitiesReadModel features,
            IDialogService dialogService,
            ITympController tympController,
            IReflexController reflexController,
            IETFPController etfpController,
            IOnlineValues onlineValues) : base(messenger, deviceDetailsProvider, sequencePlayPanelVm,
            immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues)
        {
            EarPanelVm = earPanelVm;
            // The ear panel starts enabled, matching the state that UpdateGuiOnMeasurementStop
            // restores.
            EarPanelVm.IsEnabled = true;
            ReflexIpsiPanelVm = reflexIpsiPanelVm;
            // Built here rather than injected, and shares the messenger, settings repository and
            // online values passed to this constructor.
            PressureOffsetSelectorVm = new PressureOffsetSelectorVm(messenger, measurementSettingsRepository, onlineValues);
        }

        /// <summary>
        /// The child panels are switched before base.UpdateGuiOnMeasurementStart, so they are
        /// already disabled when the base code runs.
        /// </summary>
        protected override void UpdateGuiOnMeasurementStart()
        {
            EarPanelVm.IsEnabled = false;
            PressureOffsetSelectorVm.IsEnabled = false;
            ReflexIpsiPanelVm.DisableEverythingExceptStop = true;
            base.UpdateGuiOnMeasurementStart();
        }

        protected override void UpdateGuiOnMeasurementStop()
        {
            EarPanelVm.IsEnabled = true;
            PressureOffsetSelectorVm.IsEnabled = true;
            ReflexIpsiPanelVm.DisableEverythingExceptStop = false;
            base.UpdateGuiOnMeasurementStop();
        }

        /// <summary>
        /// MainFeatureEnabled is set true only if Features reports the ImmReflexDecay capability as
        /// enabled.
        /// </summary>
        protected override void FeaturesAreUpdated()
        {
            MainFeatureEnabled = Features.AreCapabilitiesEnabled(
                Capability.ImmReflexDecay
            );
        }

        /// <summary>
        /// This and the two properties below have private setters and are assigned only in the
        /// constructor.
        /// </summary>
        public IEarPanelVm EarPanelVm
        {
            get { return GetValue<IEarPanelVm>(); }
            private set { SetValue(value); }
        }

        public IReflexIpsiPanelVmDecay ReflexIpsiPanelVm
        {
            get { return GetValue<IReflexIpsiPanelVmDecay>(); }
            private set { SetValue(value); }
        }

        public PressureOffsetSelectorVm PressureOffsetSelectorVm
        {
            get { return GetValue<PressureOffsetSelectorVm>(); }
            private set { SetValue(value); }
        }
    }
}
