using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface.Settings;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.MeasureControls;
using NorsaVel.FeatureLicense.Util;

namespace IxbeVel.Immittance.Presentation.Monitoring
{
    /// <summary>
    /// Interaction logic for MonitorControlPanel.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MonitorControlPanel : MeasureControl
    {
        public MonitorControlPanel()
        {
            InitializeComponent();
        }
    }


    [RegisterResource("TMResources.xaml")]
    [RegisterType(typeof(IMonitorControlPanelVM))]
    [ExcludeFromCodeCoverage]
    public class MonitorControlPanelVM : ControlPanelBaseVM, IMonitorControlPanelVM
    {
        public MonitorControlPanelVM(IEarPanelVm earPanelVm,
            ISequencePlayPanelVm sequencePlayPanelVm,
            IGUIMessenger messenger,
            IDeviceDetailsProvider deviceDetailsProvider,         
            IImmittanceDeviceManager immittanceDeviceManager,
            ISettingsRepository measurementSettingsRepository,
            IConfigurationSettingsProvider configurationSettingsProvider,
            ICapabilitiesReadModel features,
            IMonitorPlayPanelVm monitorPlayPanelVm,
            IDialogService dialogService,
            ILogger logger,
            ITympController tympController,
            IReflexController reflexController,
            IETFPController etfpController,
            IOnlineValues onlineValues
            )
            : base(messenger, deviceDetailsProvider, sequencePlayPanelVm, immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues)
        {
            // The ear choice starts editable; it is locked only while a measurement runs.
            this.EarPanelMoni = earPanelVm;
            this.EarPanelMoni.IsEnabled = true;
            // The play button starts in the Stopped state, matching the unlocked ear and pressure
            // controls.
            var constructorInfo = new PlayButtonVmConstructorInfo(PlayButtonStateEnum.Stopped, false);
            this.PlayButtonVm = new PlayButtonVm(messenger, dialogService, constructorInfo, logger, onlineValues, measurementSettingsRepository, "No debug string");
            this.PressureOffsetSelectorVm = new PressureOffsetSelectorVm(messenger, measurementSettingsRepository, onlineValues);
        }

        /// <summary>
        /// Ear and pressure offset are locked before the base update runs, so they cannot change
        /// while a measurement is in progress.
        /// </summary>
        protected override void UpdateGuiOnMeasurementStart()
        {
            this.EarPanelMoni.IsEnabled = false;
            this.PressureOffsetSelectorVm.IsEnabled = false;
            base.UpdateGuiOnMeasurementStart();
        }

        /// <summary>
        /// Unlocks the same two controls that the start update locked, so both transitions always
        /// come in matching pairs.
        /// </summary>
        protected override void UpdateGuiOnMeasurementStop()
        {
            this.EarPanelMoni.IsEnabled = true;
            this.PressureOffsetSelectorVm.IsEnabled = true;
            base.UpdateGuiOnMeasurementStop();
        }

        public IEarPanelVm EarPanelMoni
        {
            get { return GetValue<IEarPanelVm>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification, so a binding will not see a
        /// replacement after construction.
        /// </summary>
        public PlayButtonVm PlayButtonVm { get; private set; }

        public PressureOffsetSelectorVm PressureOffsetSelectorVm
        {
            get { return GetValue<PressureOffsetSelectorVm>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Enables the panel's main feature only when the licence allows monitor mode; the
        /// start/stop button depends on this.
        /// </summary>
        protected override void FeaturesAreUpdated()
        {
            MainFeatureEnabled = Features.AreCapabilitiesEnabled(Capability.ImmAdmittanceRecorder);
        }
    }
}
