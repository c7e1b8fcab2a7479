namespace IxbeVel.Immittance.Presentation.Reflex
{
    using Jalvetro.Framework.DI.Interface.Register;    
    using NorsaVel.FeatureLicense.Util;      
    using IxbeVel.Immittance.Presentation.Interface;
    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.ConfigurationSettings.Interface;
    using IxbeVel.Immittance.TestModel.Interface;
    using Jalvetro.Framework.DialogService.Interface;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using NorsaVel.BinarySerializer;
    using IxbeVel.Immittance.Utility;
    using IxbeVel.Immittance.DataController.Interface.Tymp;
    using IxbeVel.Immittance.DataController.Interface.Reflex;
    using IxbeVel.Immittance.DataController.Interface.ETFP;

    /// <summary>
    /// View Model for ReflexThresholdControlPanel
    /// </summary>
    [RegisterType(typeof(IReflexThresholdControlPanelVM))]
    [RegisterResource("TMResources.xaml")]
    public sealed class ReflexThresholdControlPanelVM : ControlPanelBaseVM, IReflexThresholdControlPanelVM
    {
        /// <summary>
        /// Creates an instance of ReflexThresholdControlPanelVM
        /// </summary>
        /// <param name="earPanelVm">Ear Panel View model</param>
        /// <param name="reflexIpsiPanelVm">Reflex VM</param>
        /// <param name="sequencePlayPanelVm">Sequence VM</param>
        /// <param name="thresholdMeasurementType">Measurement Type</param>  
        /// <param name="messenger">Messenger instance</param>
        /// <param name="deviceDetailsProvider">Device details</param>
        /// <param name="immittanceDeviceManager">Immmitance Device Manger</param>
        /// <param name="measurementSettingsRepository">Measurement settings</param>
        /// <param name="configurationSettingsProvider">Configuration settings</param>
        /// <param name="features">Feature settings</param>
        /// <param name="dialogService">Dialog service</param>
        /// <param name="tympController">Tymp functionality</param>
        /// <param name="reflexController">Reflex functionality</param>
        /// <param name="etfpController">ETFP functionality</param>
        /// <param name="onlineValues">Online values of device</param>
        public ReflexThresholdControlPanelVM(IEarPanelVm earPanelVm, IReflexIpsiPanelVmThreshold reflexIpsiPanelVm,  ISequencePlayPanelVm sequencePlayPanelVm, IThresholdMeasurementTypeVm thresholdMeasurementType,
            IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IImmittanceDeviceManager immittanceDeviceManager, ISettingsRepository measurementSettingsRepository,
            IConfigurationSettingsProvider configurationSettingsProvider, ICapabilitiesReadModel features, IDialogService dialogService, ITympController tympController,
            IReflexController reflexController, IETFPController etfpController, IOnlineValues onlineValues)
                : base(messenger, deviceDetailsProvider, sequencePlayPanelVm, immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues)
        {
            // The ear panel is enabled here because no measurement is running when the panel is
            // built; UpdateGuiOnMeasurementStart is what locks it later.
            this.EarPanelVm = earPanelVm;
            this.EarPanelVm.IsEnabled = true;
            this.ReflexIpsiPanelVm = reflexIpsiPanelVm;
            // Unlike the injected child view models, the pressure offset selector is created here,
            // so each control panel owns its own instance over the shared repository and online
            // values.
            this.PressureOffsetSelectorVm = new PressureOffsetSelectorVm(messenger, measurementSettingsRepository, onlineValues);
            this.ThresholdMeasurementTypeVm = thresholdMeasurementType;
        }

        /// <summary>
        /// Gets and sets the Public attribute of EarPanelVm
        /// </summary>
        public IEarPanelVm EarPanelVm
        {
            get { return this.GetValue<IEarPanelVm>("EarPanelVm"); }
            private set { this.SetValue<IEarPanelVm>("EarPanelVm", value); }
        }

        /// <summary>
        /// Gets and sets the Public attribute of ReflexIpsiPanelVm
        /// </summary>
        public IReflexIpsiPanelVmThreshold ReflexIpsiPanelVm
        {
            get { return this.GetValue<IReflexIpsiPanelVmThreshold>("ReflexIpsiPanelVm"); }
            private set { this.SetValue<IReflexIpsiPanelVmThreshold>("ReflexIpsiPanelVm", value); }
        }        

        /// <summary>
        /// Gets and sets the Public attribute of ThresholdMeasurementTypeVm
        /// </summary>
        public IThresholdMeasurementTypeVm ThresholdMeasurementTypeVm
        {
            get { return this.GetValue<IThresholdMeasurementTypeVm>("ThresholdMeasurementTypeVm"); }
            private set { this.SetValue<IThresholdMeasurementTypeVm>("ThresholdMeasurementTypeVm", value); }
        }

        /// <summary>
        /// Gets and sets the Public attribute of PressureOffsetSelectorVm
        /// </summary>
        public PressureOffsetSelectorVm PressureOffsetSelectorVm
        {
            get { return this.GetValue<PressureOffsetSelectorVm>("PressureOffsetSelectorVm"); }
            private set { this.SetValue<PressureOffsetSelectorVm>("PressureOffsetSelectorVm", value); }
        }

        /// <summary>
        /// Function obviously switches the GUI elements to measurement start situation         
        /// </summary>
        protected override void UpdateGuiOnMeasurementStart()
        {
            // Every setting that shapes the running measurement is locked before the base class
            // updates its own state, so no ear, offset or type change can slip in while it starts.
            this.EarPanelVm.IsEnabled = false;
            this.PressureOffsetSelectorVm.IsEnabled = false;
            this.ThresholdMeasurementTypeVm.IsEnabled = false;
            // The ipsi panel is not fully disabled; its stop control has to stay usable so the
            // operator can end the measurement.
            this.ReflexIpsiPanelVm.DisableEverythingExceptStop = true;

            // The base call comes after the local locks, so anything the base raises already sees
            // the panel locked.
            base.UpdateGuiOnMeasurementStart();
        }

        /// <summary>
        /// Function obviously switches the GUI elements to measurement stop situation         
        /// </summary>
        protected override void UpdateGuiOnMeasurementStop()
        {
            // This reverses UpdateGuiOnMeasurementStart step for step; a control locked there and
            // not freed here would stay locked after the measurement ends.
            this.EarPanelVm.IsEnabled = true;
            this.PressureOffsetSelectorVm.IsEnabled = true;
            this.ThresholdMeasurementTypeVm.IsEnabled = true;
            this.ReflexIpsiPanelVm.DisableEverythingExceptStop = false;

            // The base update runs last here too, so the controls are unlocked before the base
            // reports the stop.
            base.UpdateGuiOnMeasurementStop();
        }

        /// <summary>
        /// Function to be called to start feature check when license file received
        /// </summary>
        protected override void FeaturesAreUpdated()
        {
            // The feature is switched on through the two capabilities, the advanced and the basic
            // threshold licence, and is evaluated again whenever the licence features are updated.
            this.MainFeatureEnabled = this.Features.AreCapabilitiesEnabled(Capability.ImmReflexContraThreshold, Capability.ImmReflexIpsiThreshold);
        }
    }
}
