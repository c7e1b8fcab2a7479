/*
 * View model for a reflex screening button panel with five signal buttons (500, 1000, 2000 and
 * 4000 Hz, and noise) and a probe tone selector. It reads its starting state from three settings
 * objects in the repository. It then keeps its flags in step by handling reflex screening and tymp
 * settings update events from the messenger. A click never sets a checked flag itself: the toggle
 * command sends a settings command with the inverted value, and checked flags change only in
 * UpdateSignalType and the update event handler. After each such change the lock flags are
 * recomputed, so a button that is the only one checked is locked.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    /// <summary>
    /// Registered for dependency injection under IReflexButtonPanelVmScreening.
    /// </summary>
    [RegisterType(typeof(IReflexButtonPanelVmScreening))]
    public sealed class ReflexButtonPanelVmScreening : ViewModelBase, IReflexButtonPanelVmScreening
    {
        private readonly IGUIMessenger _messenger;
        private readonly IReflexScreeningMeasurementSettings _reflexScreeningMeasurementSettings;
        private readonly ITympMeasurementSettings _tympMeasurementSettings;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;

        public ReflexButtonPanelVmScreening(
            IGUIMessenger messenger,
            ISettingsRepository msRepo,
            ICapabilitiesReadModel featuresReadModel,
            IDeviceDetailsProvider deviceDetailsProvider,
            IConfigurationSettingsProvider configurationSettingsProvider)
        {
            _messenger = messenger;
            // Explicit casts: if the repository returns a non-null settings object of another
            // type, construction fails with InvalidCastException.
            _reflexScreeningMeasurementSettings =
                (IReflexScreeningMeasurementSettings) msRepo.GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);
            _tympMeasurementSettings =
                (ITympMeasurementSettings) msRepo.GetSettings(TympMeasurementSettingsModelId.UniqueId);
            _generalMeasurementSettings =
                (IGeneralMeasurementSettings) msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            // Both handlers are overloads of HandleEvent, and the compiler picks each one by the
            // event type given to Register.
            _messenger.Register<ReflexScreeningMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<TympMeasurementSettingsUpdatedEvent>(this, HandleEvent);

            ToggleSignalTypeCommand = new DelegateCommand<ReflexSignalType>(ToggleSignalTypeCommandExecute);
            IsEnabled = true;
            // The starting visibility comes from the tymp measurement type; after that only the
            // screening flag carried by tymp update events changes it.
            ShowReflexButtons = IxbeVel.Immittance.Interface.EnumUtil.IsReflex(_tympMeasurementSettings.MeasurementType);
            // This runs through UpdateIsLocked, so construction throws if the stored usage has all
            // five buttons unchecked.
            UpdateSignalType(_reflexScreeningMeasurementSettings.GetUsage());
            ProbeToneSelectionVm = new ProbeToneSelectionVM(messenger,
                configurationSettingsProvider.ConfigurationSettings, featuresReadModel,
                deviceDetailsProvider.DeviceDetails);
            // Probe tone requests are not applied here; they are forwarded as a general settings
            // command by OnProbeToneChangeRequested.
            ProbeToneSelectionVm.ProbeToneChangeRequested += OnProbeToneChangeRequested;
            ProbeToneSelectionVm.Initialize(_generalMeasurementSettings.ProbeToneFrequency);
        }

        /// <summary>
        /// A null flag means the event does not carry the screening setting, so the current
        /// visibility is kept.
        /// </summary>
        private void HandleEvent(TympMeasurementSettingsUpdatedEvent ev)
        {
            var flag = ev.GetUseScreening();

            if (flag.HasValue)
                ShowReflexButtons = flag.Value;
        }

        /// <summary>
        /// Each value is nullable and only non-null ones are applied, so an event can change some
        /// buttons and leave the rest. Locks are recomputed once, after all five are applied. For
        /// example, an event turning 500 off and 1000 on never passes through a state with nothing
        /// checked.
        /// </summary>
        private void HandleEvent(ReflexScreeningMeasurementSettingsUpdatedEvent ev)
        {
            var button500 = ev.Use500Hz();

            if (button500.HasValue)
                Button500IsChecked = button500.Value;

            var button1000 = ev.Use1000Hz();

            if (button1000.HasValue)
                Button1000IsChecked = button1000.Value;

            var button2000 = ev.Use2000Hz();

            if (button2000.HasValue)
                Button2000IsChecked = button2000.Value;

            var button4000 = ev.Use4000Hz();

            if (button4000.HasValue)
                Button4000IsChecked = button4000.Value;

            var noise = ev.UseNoise();

            if (noise.HasValue)
                ButtonNoiseIsChecked = noise.Value;

            UpdateIsLocked();
        }

        /// <summary>
        /// Index order is 500, 1000, 2000, 4000, noise, so the array needs at least five elements
        /// or an IndexOutOfRangeException follows. A null array leaves both checked and lock flags
        /// untouched.
        /// </summary>
        private void UpdateSignalType(bool[] signalTypeUsage)
        {
            if (signalTypeUsage == null) return;

            Button500IsChecked = signalTypeUsage[0];
            Button1000IsChecked = signalTypeUsage[1];
            Button2000IsChecked = signalTypeUsage[2];
            Button4000IsChecked = signalTypeUsage[3];
            ButtonNoiseIsChecked = signalTypeUsage[4];

            UpdateIsLocked();
        }

        public bool ShowReflexButtons
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool IsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public ProbeToneSelectionVM ProbeToneSelectionVm { get; private set; }

        /// <summary>
        /// The rule kept here is that at least one button is checked, and breaking it throws. With
        /// two or more checked, every lock is cleared. With exactly one, that button alone is
        /// locked. For example, with only 2000 checked, the 500 and 1000 tests fail and
        /// LockButton2000Only runs.
        /// </summary>
        private void UpdateIsLocked()
        {
            var count = GetCheckedCount();

            if (count == 0)
                throw new InvalidOperationException("No buttons are checked!");

            if (count > 1)
            {
                UnlockEverything();
                return;
            }

            if (Button500IsChecked)
            {
                LockButton500Only();
                return;
            }

            if (Button1000IsChecked)
            {
                LockButton1000Only();
                return;
            }

            if (Button2000IsChecked)
            {
                LockButton2000Only();
                return;
            }

            if (Button4000IsChecked)
            {
                LockButton4000Only();
                return;
            }
            // Reached only when the count is 1 and the four band buttons are unchecked, so noise
            // must be the checked one.
            LockButtonNoiseOnly();
        }

        /// <summary>
        /// Each Lock...Only method sets one lock to true and the other four to false, so no lock is
        /// left over from an earlier state.
        /// </summary>
        private void LockButton500Only()
        {
            Button500IsLocked = true;
            Button1000IsLocked = Button2000IsLocked = Button4000IsLocked = ButtonNoiseIsLocked = false;
        }

        private void LockButton1000Only()
        {
            Button1000IsLocked = true;
            Button500IsLocked = Button2000IsLocked = Button4000IsLocked = ButtonNoiseIsLocked = false;
        }

        private void LockButton2000Only()
        {
            Button2000IsLocked = true;
            Button500IsLocked = Button1000IsLocked = Button4000IsLocked = ButtonNoiseIsLocked = false;
        }

        private void LockButton4000Only()
        {
            Button4000IsLocked = true;
            Button500IsLocked = Button1000IsLocked = Button2000IsLocked = ButtonNoiseIsLocked = false;
        }

        private void LockButtonNoiseOnly()
        {
            ButtonNoiseIsLocked = true;
            Button500IsLocked = Button1000IsLocked = Button2000IsLocked = Button4000IsLocked = false;
        }

        private void UnlockEverything() => Button500IsLocked = Button1000IsLocked = Button2000IsLocked =
            Button4000IsLocked = ButtonNoiseIsLocked = false;

        private int GetCheckedCount()
        {
            int count = 0;
            if (Button500IsChecked) count++;
            if (Button1000IsChecked) count++;
            if (Button2000IsChecked) count++;
            if (Button4000IsChecked) count++;
            if (ButtonNoiseIsChecked) count++;
            return count;
        }

        /// <summary>
        /// The private setter means this flag changes only through settings: at construction or on
        /// a reflex screening update event.
        /// </summary>
        public bool Button500IsChecked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        /// <summary>
        /// True only when 500 is the only checked button, as set by UpdateIsLocked; the same holds
        /// for the other lock properties.
        /// </summary>
        public bool Button500IsLocked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool Button1000IsChecked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool Button1000IsLocked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool Button2000IsChecked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool Button2000IsLocked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool Button4000IsChecked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool Button4000IsLocked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool ButtonNoiseIsChecked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool ButtonNoiseIsLocked
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        #region ToggleSignalTypeCommand

        /// <summary>
        /// Stored through GetValue/SetValue like the other bindable properties, and assigned once
        /// in the constructor.
        /// </summary>
        public DelegateCommand<ReflexSignalType> ToggleSignalTypeCommand
        {
            get => GetValue<DelegateCommand<ReflexSignalType>>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Sends a one-entry settings dictionary under a new TransactionId and leaves local state
        /// unchanged. The button flips only when a matching update event is handled.
        /// </summary>
        private void ToggleSignalTypeCommandExecute(ReflexSignalType toggledSignalType)
        {
            var reflexScreeningMeasurementSettings = new Dictionary<ReflexScreeningMeasurementSettingId, object>();

            var id = MeasEnumUtil.ConvertToScreeningId(toggledSignalType);
            var value = GetNewValue(toggledSignalType);
            reflexScreeningMeasurementSettings.Add(id, value);

            var cmd = new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), reflexScreeningMeasurementSettings);
            _messenger.Send(cmd);
        }

        /// <summary>
        /// Returns the inverse of the current checked flag, for example false for Band1000 while
        /// 1000 is checked. An enum value outside the five cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal bool GetNewValue(ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.Band500:
                    return !Button500IsChecked;
                case ReflexSignalType.Band1000:
                    return !Button1000IsChecked;
                case ReflexSignalType.Band2000:
                    return !Button2000IsChecked;
                case ReflexSignalType.Band4000:
                    return !Button4000IsChecked;
                case ReflexSignalType.Noise:
                    return !ButtonNoiseIsChecked;
            }
            throw new ArgumentOutOfRangeException("Unknown ReflexSignalTypeConf: " + signalType);
        }

        #endregion

        /// <summary>
        /// Wraps the requested tone as the ProbeToneFrequency general setting in a new command with
        /// its own transaction id.
        /// </summary>
        private void OnProbeToneChangeRequested(object sender, ProbeToneChangeRequestedEventArgs e)
        {
            var txId = new TransactionId();
            var generalMeasurementSettings = new Dictionary<GeneralMeasurementSettingId, object>
            {
                { GeneralMeasurementSettingId.ProbeToneFrequency, e.ProbeTone }
            };
            var command = new SetGeneralMeasurementSettingsCommand(txId, generalMeasurementSettings);
            _messenger.Send(command);
        }
    }
}
