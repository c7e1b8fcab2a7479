/*
 * Backs the manual tympanometry control panel. It wires an ear panel and a play button and turns
 * the ear panel off while a measurement runs. It keeps a "reset after measurement" flag in step
 * with the stored manual tymp settings in both directions. Ticking the flag sends a settings
 * command through the messenger. Incoming settings-updated events write the stored value back into
 * the flag.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Presentation.Common;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using NorsaVel.WpfMvvm;
using System.Collections.Generic;
using System.Windows.Input;
using Capability = NorsaVel.FeatureLicense.Util.Capability;

namespace IxbeVel.Immittance.Presentation.ManualTymp
{
    [ExcludeFromCodeCoverage]
    [RegisterType(typeof(IManualTympControlPanelVm))]
    [RegisterResource("TMResources.xaml")]
    public sealed class ManualTympControlPanelVm : ControlPanelBaseVM, IManualTympControlPanelVm, IDependency
    {
        #region Private Attributes
        /// <summary>
        /// Kept so the command handler can send settings commands after construction; the same
        /// instance is also handed to the base class.
        /// </summary>
        private readonly IGUIMessenger _messenger;
        /// <summary>
        /// Stored settings, fetched once in the constructor; ResetAfterMeasurementCommandExecute
        /// compares against its ResetPressure to decide whether anything changed.
        /// </summary>
        private readonly IManualTympMeasurementSettings _manualTympMeasurementSettings;

        #endregion

        #region Constructors

        public ManualTympControlPanelVm(IEarPanelVm earPanelVm, 
            ISequencePlayPanelVm sequencePlayPanelVm, 
            IGUIMessenger messenger, 
            IDeviceDetailsProvider deviceDetailsProvider,
            IImmittanceDeviceManager immittanceDeviceManager, 
            ISettingsRepository measurementSettingsRepository, 
            IConfigurationSettingsProvider configurationSettingsProvider,
            ICapabilitiesReadModel features, 
            IDialogService dialogService,
            ILogger logger,
            ITympController tympController,
            IReflexController reflexController,
            IETFPController etfpController,
            IOnlineValues onlineValues)
            : base(messenger, deviceDetailsProvider, sequencePlayPanelVm, immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues)
        {
            _messenger = messenger;

            EarPanelManual = earPanelVm;
            // The ear panel starts enabled; UpdateGuiOnMeasurementStart and
            // UpdateGuiOnMeasurementStop toggle it from then on.
            EarPanelManual.IsEnabled = true;

            var playButtonVmConstructorInfo = new PlayButtonVmConstructorInfo();
            PlayButtonManual = new PlayButtonVm(messenger, dialogService, playButtonVmConstructorInfo, logger, onlineValues, measurementSettingsRepository);

            // The explicit cast throws InvalidCastException if the repository returns a settings
            // object of another type for this id. This assignment must come before the
            // ResetPressure read two lines below.
            _manualTympMeasurementSettings = (IManualTympMeasurementSettings)measurementSettingsRepository.GetSettings(ManualTympMeasurementSettingsModelId.UniqueId);
            ResetAfterMeasurementCommand = new DelegateCommand(ResetAfterMeasurementCommandExecute);
            // Seeds the flag from the stored setting; later changes reach it only through
            // HandleEvent.
            ResetAfterMeasurement = _manualTympMeasurementSettings.ResetPressure;

            // Registration comes last, so events are handled only after the flag has its initial
            // value.
            _messenger.Register<ManualTympMeasurementSettingsUpdatedEvent>(this, HandleEvent);
        }

        protected override void UpdateGuiOnMeasurementStart()
        {
            // Ear selection is locked while measuring; the stop override unlocks it.
            EarPanelManual.IsEnabled = false;
            base.UpdateGuiOnMeasurementStart();
        }

        protected override void UpdateGuiOnMeasurementStop()
        {
            EarPanelManual.IsEnabled = true;
            base.UpdateGuiOnMeasurementStop();
        }
        #endregion

        #region Public Properties

        public IEarPanelVm EarPanelManual
        {
            get { return GetValue<IEarPanelVm>("EarPanelManual"); }
            private set { SetValue("EarPanelManual", value); }
        }

        public PlayButtonVm PlayButtonManual
        {
            get { return GetValue<PlayButtonVm>("PlayButtonManual"); }
            private set { SetValue("PlayButtonManual", value); }
        }

        #endregion

        #region Public methods

        protected override void FeaturesAreUpdated()
        {
            // The panel's main feature is on only when the manual tymp capability is licensed.
            MainFeatureEnabled = Features.AreCapabilitiesEnabled(Capability.ImmTympManual);
        }
        #endregion

        #region ResetAfterMeasurement



        /// <summary>
        /// Bound flag; the command below pushes it to the settings, and HandleEvent pulls stored
        /// changes into it.
        /// </summary>
        public bool ResetAfterMeasurement
        {
            get { return GetValue<bool>( "ResetAfterMeasurement" ); }
            set { SetValue( "ResetAfterMeasurement", value ); }
        }


        public ICommand ResetAfterMeasurementCommand
        {
            get { return GetValue<ICommand>("ResetAfterMeasurementCommand"); }
            set { SetValue("ResetAfterMeasurementCommand", value); }
        }

        /// <summary>
        /// Turns a change of the bound flag into a settings command; it does not update
        /// _manualTympMeasurementSettings directly.
        /// </summary>
        private void ResetAfterMeasurementCommandExecute()
        {
            // A command is sent only when the flag differs from the stored value. Example: stored
            // true and flag false sends ResetPressure=false, while stored true and flag true sends
            // nothing.
            if (_manualTympMeasurementSettings.ResetPressure != ResetAfterMeasurement)
            {

                // Only the ResetPressure entry is included, so the command carries no other
                // setting.
                var data = new Dictionary<ManualTympMeasurementSettingId, object> { { ManualTympMeasurementSettingId.ResetPressure, ResetAfterMeasurement } };
                // Each send gets a new TransactionId.
                var command = new SetManualTympMeasurementSettingsCommand(new TransactionId(), data);

                _messenger.Send(command);
            }
        }

        private void HandleEvent(ManualTympMeasurementSettingsUpdatedEvent ev)
        {
            // Events without a reset-pressure value leave the flag untouched.
            if (ev.ManualTympResetPressure.HasValue)
            {
                // Writes only on a real difference, so an event that matches the current flag
                // leaves the property unchanged.
                if (ResetAfterMeasurement != ev.ManualTympResetPressure.Value)
                {
                    ResetAfterMeasurement = ev.ManualTympResetPressure.Value;
                }
            }
        }
        #endregion
    }
}
