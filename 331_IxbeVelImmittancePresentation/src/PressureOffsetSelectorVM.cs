/*
 * Holds the pressure offset shown by a selector control and keeps it in step with the general
 * measurement settings. The constructor reads the starting offset from the settings repository and
 * subscribes to settings-updated events, which later refresh the displayed value. When the control
 * reports a new value, the view model does not store it directly. Instead it sends a settings
 * command through the messenger. While the probe is in one of two states, it also sends a pressure
 * update so the change takes effect at once. The new value shows up here through the
 * updated-settings event.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Presentation
{
    public class PressureOffsetSelectorVm : ViewModelBase
    {
        private readonly IMessenger _messenger;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private readonly IOnlineValues _onlineValues;

        public PressureOffsetSelectorVm(IMessenger messenger, ISettingsRepository settingsRepository, IOnlineValues onlineValues)
        {
            _messenger = messenger;
            // Registration happens before _onlineValues is assigned, but HandleEvent only touches
            // PressureOffset and does not use the online values.
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            // The repository result is cast directly. A settings object that does not implement
            // IGeneralMeasurementSettings throws InvalidCastException here.
            _generalMeasurementSettings = (IGeneralMeasurementSettings)settingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            PressureOffset = _generalMeasurementSettings.PressureOffset;

            IsEnabled = true;
            PressureOffsetChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(PressureOffsetChangedCommandExecute);
            _onlineValues = onlineValues;
        }

        /// <summary>
        /// A null offset means the event carries no offset change, so the displayed value is left
        /// as it is.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            double? pressureoffset = ev.PressureOffset;
            if (pressureoffset != null)
            {
                PressureOffset = (double)pressureoffset;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return GetValue<bool>("IsEnabled");
            }
            set { SetValue("IsEnabled", value); }
        }

        public double PressureOffset
        {
            get
            {
                return GetValue<double>("PressureOffset");
            }
            set { SetValue("PressureOffset", value); }
        }

        public ICommand PressureOffsetChangedCommand
        {
            get
            {
                return GetValue<ICommand>("PressureOffsetChangedCommand");
            }
            private set { SetValue("PressureOffsetChangedCommand", value); }
        }

        /// <summary>
        /// NewValue must be a boxed double, because unboxing any other type throws. A value equal
        /// to the settings object's current offset sends nothing at all.
        /// </summary>
        private void PressureOffsetChangedCommandExecute(RoutedPropertyChangedEventArgs<object> eventArgs)
        {
            if (_generalMeasurementSettings.PressureOffset != (double)eventArgs.NewValue)
            {
                // Only the changed offset is sent. Other general settings are left untouched by
                // this command.
                var changedGeneralSettings = new Dictionary<GeneralMeasurementSettingId, object>
                {
                    {GeneralMeasurementSettingId.PressureOffset, eventArgs.NewValue}

                };

                var settingsCommandGeneral = new SetGeneralMeasurementSettingsCommand(new TransactionId(),
                                                                            changedGeneralSettings);
                _messenger.Send(settingsCommandGeneral);

                // In any other probe status only the setting is sent, and the current pressure
                // stays unchanged.
                if (_onlineValues.ProbeStatus == ProbeStatus.SweepingPressureResetPressure
                    || _onlineValues.ProbeStatus == ProbeStatus.ManualTymOpposite)
                {
                    // The offset is taken from NewValue, not read back from the settings object, so
                    // the target uses the new offset even before the settings command is applied.
                    // Example: CurrentTpp -50 with offset 5 gives a target of -45.
                    var pressure = _onlineValues.CurrentTpp + (double)eventArgs.NewValue;
                    // The pressure update is addressed to the measurement handler by its unique
                    // id.
                    _messenger.Send(new UpdatePressureCommand(new TransactionId(), MeasurementHandlerId.UniqueId, pressure,
                        true));
                }
            }
        }
    }
}
