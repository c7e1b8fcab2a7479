/*
 * Backs the ETFP button panel. It holds the sweep direction, the positive and negative pressures
 * and their labels, and turns user actions into messages sent through the GUI messenger. Each
 * setting change goes out as a SetETFPMeasurementSettingsCommand whose dictionary holds only the
 * one changed entry. The shown values are read from the repository at construction and then
 * refreshed from ETFPMeasurementSettingsUpdatedEvent. OnlineValuesUpdatedEvent keeps a cached
 * measurement type, and the direction toggle reads it to decide whether to also send a start
 * command.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
#endregion Using Statements

namespace IxbeVel.Immittance.Presentation.ETFP
{
    public class ButtonPanelVm : ViewModelBase
    {
        private readonly IGUIMessenger _messenger;
        private readonly IETFPMeasurementSettings _etfpMeasurementSettings;
        private readonly IOnlineValues _onlineValues;
        /// <summary>
        /// Starts as NoMeasurementType and changes only in the OnlineValuesUpdatedEvent handler.
        /// The direction toggle compares it against ETFPLiveMeasurement.
        /// </summary>
        private MeasurementType _activeMeasurementType = MeasurementType.NoMeasurementType;

        public ButtonPanelVm(IGUIMessenger messenger, ISettingsRepository measurementSettingsRepository, IDialogService dialogService, ILogger logger, IOnlineValues onlineValues)
        {
            _onlineValues = onlineValues;
            _messenger = messenger;
            // Both handlers are overloads named HandleEvent, and each registration's generic event
            // type picks which one is used.
            _messenger.Register<ETFPMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);

            // The play button starts in the STOPPED state and shares this panel's messenger,
            // settings repository and online values.
            var playButtonVmConstructorInfo = new PlayButtonVmConstructorInfo(PlayButtonStateEnum.STOPPED, false);
            PlayButtonVm = new PlayButtonVm(_messenger, dialogService, playButtonVmConstructorInfo, logger, onlineValues, measurementSettingsRepository, "No debug string");
            TogglePositiveNegativePressureCommand = new DelegateCommand<bool>(TogglePositiveNegativePressureCommandExecute);
            UpdatePositivePressureCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(UpdatePositivePressureCommandExecute);
            UpdateNegativePressureCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(UpdateNegativePressureCommandExecute);
            StopPumpCommand = new DelegateCommand(StopPumpCommandExecute);

            // The returned settings object is cast to the ETFP interface, so a repository entry of
            // another type throws InvalidCastException here, before any pressure or direction is
            // set.
            _etfpMeasurementSettings = (IETFPMeasurementSettings)measurementSettingsRepository.GetSettings(ETFPMeasurementSettingsModelId.UniqueId);

            // Any direction other than Positive, including Negative, leaves the positive option
            // unselected.
            IsPositiveSelected = _etfpMeasurementSettings.SweepDirection == SweepDirection.Positive;

            PressureLabel = StringResource.Pressure;
            PositiveLabel = StringResource.Positive;
            NegativeLabel = StringResource.Negative;
            

            // These first values come straight from the repository; afterwards the
            // settings-updated handler below reassigns them.
            PositivePressure = _etfpMeasurementSettings.PositivePressure;
            NegativePressure = _etfpMeasurementSettings.NegativePressure;
        }

        public PlayButtonVm PlayButtonVm { get; set; }

        public bool IsPositiveSelected
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public double PositivePressure
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double NegativePressure
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public string PositiveLabel
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string NegativeLabel
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string PressureLabel
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool DisableEverythingExceptStop
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public ICommand TogglePositiveNegativePressureCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); } 
        }

        /// <summary>
        /// The selection is applied locally at once, then sent as a one-entry setting. If the
        /// cached type is ETFPLiveMeasurement, a start command follows: switching to negative
        /// during a live measurement sends the setting and then StartMeasurementCommand, while with
        /// NoMeasurementType only the setting is sent.
        /// </summary>
        private void TogglePositiveNegativePressureCommandExecute(bool isPositiveSelected)
        {
            IsPositiveSelected = isPositiveSelected;

            var sweepDirection = isPositiveSelected ? SweepDirection.Positive : SweepDirection.Negative;

            var sweepDirectionSetting = new Dictionary<ETFPMeasurementSettingId, object>()
            {
                {ETFPMeasurementSettingId.SweepDirection, sweepDirection}
            };

            // Each command is sent with a fresh TransactionId.
            var command = new SetETFPMeasurementSettingsCommand(new TransactionId(), sweepDirectionSetting);
            _messenger.Send(command);

            if(_activeMeasurementType == MeasurementType.ETFPLiveMeasurement)
            {
                StartMeasurementCommandExecute();
            }
        }

        public ICommand UpdatePositivePressureCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// NewValue is unboxed straight to double, so the event must carry a boxed double; a null
        /// or a boxed int throws here. This method does not set PositivePressure; the property is
        /// refreshed when the settings-updated event arrives.
        /// </summary>
        private void UpdatePositivePressureCommandExecute(RoutedPropertyChangedEventArgs<object> eventArgs)
        {
            var newPressure = (double)eventArgs.NewValue;

            var positivePressureSetting = new Dictionary<ETFPMeasurementSettingId, object>()
            {
                {ETFPMeasurementSettingId.PositivePressure, newPressure}
            };

            var command = new SetETFPMeasurementSettingsCommand(new TransactionId(), positivePressureSetting);
            _messenger.Send(command);
        }

        public ICommand UpdateNegativePressureCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Works like the positive handler but writes the NegativePressure setting key, with the
        /// same unboxing rule for NewValue.
        /// </summary>
        private void UpdateNegativePressureCommandExecute(RoutedPropertyChangedEventArgs<object> eventArgs)
        {
            var newPressure = (double)eventArgs.NewValue;

            var negativePressureSetting = new Dictionary<ETFPMeasurementSettingId, object>()
            {
                {ETFPMeasurementSettingId.NegativePressure, newPressure}
            };

            var command = new SetETFPMeasurementSettingsCommand(new TransactionId(), negativePressureSetting);
            _messenger.Send(command);
        }

        public ICommand StopPumpCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Addresses the pump stop to MeasurementHandlerId.UniqueId; it neither reads nor changes
        /// _activeMeasurementType.
        /// </summary>
        private void StopPumpCommandExecute()
        {
            var command = new ETFPStopPumpCommand(new TransactionId(), MeasurementHandlerId.UniqueId);
            _messenger.Send(command);
        }

        private void StartMeasurementCommandExecute()
        {
            var command = new IxbeVel.Immittance.TestModel.Interface.StartMeasurementCommand( new TransactionId(), MeasurementHandlerId.UniqueId, false);
            _messenger.Send(command);
        }

        /// <summary>
        /// Each getter result is applied only when it is non-null. An event that carries just one
        /// changed setting, such as the positive pressure, therefore leaves the other two
        /// properties as they are.
        /// </summary>
        private void HandleEvent(ETFPMeasurementSettingsUpdatedEvent ev)
        {
            var positivePressure = ev.GetPositivePressure();
            if (positivePressure != null)
            {
                PositivePressure = Convert.ToDouble(positivePressure.Value);
            }

            var negativePressure = ev.GetNegativePressure();
            if (negativePressure != null)
            {
                NegativePressure = Convert.ToDouble(negativePressure.Value);
            }

            var sweepDirection = ev.GetSweepDirection();
            if (sweepDirection != null)
            {
                IsPositiveSelected = sweepDirection == SweepDirection.Positive;  
            }
        }

        /// <summary>
        /// Refreshes the cached type on every online values update, whichever value changed, so the
        /// toggle sees the current measurement type.
        /// </summary>
        private void HandleEvent(OnlineValuesUpdatedEvent ev)
        {
            if (_onlineValues.ActiveMeasurementType != _activeMeasurementType)
            {
                _activeMeasurementType = _onlineValues.ActiveMeasurementType;
            }
        }

    }
}
