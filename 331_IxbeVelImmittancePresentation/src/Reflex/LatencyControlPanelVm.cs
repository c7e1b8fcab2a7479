/*
 * Wires up the control panel for reflex latency measurements. It holds three sub-panels: an ear
 * panel and an ipsi reflex panel that arrive already built, and a pressure-offset selector that it
 * builds from the same messenger, settings repository and online values the base class gets. While
 * a measurement runs, the base class's start and stop hooks lock these sub-panels and then unlock
 * them again. It also ties the panel's main feature flag to the reflex-latency capability.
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

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [RegisterType(typeof(ILatencyControlPanelVm))]
    [RegisterResource("TMResources.xaml")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]    
    public class LatencyControlPanelVm : ControlPanelBaseVM, ILatencyControlPanelVm
    {
        /// <summary>
        /// Only the ear panel, ipsi panel and pressure-offset selector stay in this class; every
        /// other dependency goes straight to the base class.
        /// </summary>
        public LatencyControlPanelVm(
            IEarPanelVm earPanelVm,
            IReflexIpsiPanelVmLatency reflexIpsiPanelVm,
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
            IOnlineValues onlineValues)
            : base (
                messenger, deviceDetailsProvider, sequencePlayPanelVm,
                immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider,
                features, dialogService, tympController, reflexController, etfpController,
                onlineValues)
        {
            EarPanelVm = earPanelVm;
            // The ear panel starts enabled because no measurement is running when the panel is
            // first built.
            EarPanelVm.IsEnabled = true;
            ReflexIpsiPanelVm = reflexIpsiPanelVm;

            // The selector is created here rather than injected, so each control panel has its own
            // instance that is not shared with other panels.
            PressureOffsetSelectorVm = new PressureOffsetSelectorVm(messenger, measurementSettingsRepository, onlineValues);
        }

        /// <summary>
        /// Locks the ear and pressure-offset choices and leaves only Stop usable on the ipsi panel,
        /// so the setup cannot change during a run. The base hook is called only after these local
        /// changes.
        /// </summary>
        protected override void UpdateGuiOnMeasurementStart()
        {
            EarPanelVm.IsEnabled = false;
            PressureOffsetSelectorVm.IsEnabled = false;
            ReflexIpsiPanelVm.DisableEverythingExceptStop = true;
            base.UpdateGuiOnMeasurementStart();
        }

        /// <summary>
        /// Reverses each change made at measurement start, again before calling the base hook.
        /// </summary>
        protected override void UpdateGuiOnMeasurementStop()
        {
            EarPanelVm.IsEnabled = true;
            PressureOffsetSelectorVm.IsEnabled = true;
            ReflexIpsiPanelVm.DisableEverythingExceptStop = false;
            base.UpdateGuiOnMeasurementStop();
        }

        // GUI Controls, affecting the configuration of the Immittance module.
        public IEarPanelVm EarPanelVm
        {
            get { return GetValue<IEarPanelVm>(); }
            private set { SetValue(value); }
        }

        public IReflexIpsiPanelVmLatency ReflexIpsiPanelVm
        {
            get { return GetValue<IReflexIpsiPanelVmLatency>(); }
            private set { SetValue(value); }
        }

        public PressureOffsetSelectorVm PressureOffsetSelectorVm
        {
            get { return GetValue<PressureOffsetSelectorVm>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Sets the main feature flag from the reflex-latency capability each time the base class
        /// reports a change in features.
        /// </summary>
        protected override void FeaturesAreUpdated()
        {
            MainFeatureEnabled = Features.AreCapabilitiesEnabled(Capability.ImmReflexLatency);
        }
    }
}
