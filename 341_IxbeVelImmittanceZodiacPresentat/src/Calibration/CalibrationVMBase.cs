/*
 * Shared view-model logic for the calibration screens. It tracks which probes and contra phones
 * the connected device offers, keeps the active probe in step with the device and with messenger
 * events, and shares one calibration ID across all instances. The messenger constructor subscribes
 * to probe, calibration-info and hardware-info events and fills the availability flags. Changing
 * ActiveProbe sends a SetActiveProbeCommand and then calls the OnProbeChanged hook for subclasses.
 * Dispose must be called to drop the messenger registrations and the static ThisCalId
 * subscription.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    // Baseclass for Calibration ViewModels
    public class CalibrationVMBase : ViewModelBase, IDisposable
    {
        private readonly IDeviceDetailsProvider _deviceDetailsProvider;
        protected readonly IGUIMessenger Messenger;
        protected readonly IZodiacDevice ZDev;
        protected readonly IZodiacCalibration ZCal;

        public CalibrationVMBase(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device)
        {
            ZDev = device;
            ZCal = device.Calibration;
            _deviceDetailsProvider = deviceDetailsProvider;
            Messenger = messenger;
            Messenger.Register<ActiveProbeChangedEvent>(this, HandleEvent);
            Messenger.Register<CalibrationInfoUpdateEvent>(this, HandleEvent);
            Messenger.Register<CalibrationDataUpdatedEvent<HardwareInfo>>(this, HandleEvent);
            // This runs after Messenger is assigned because it may set ActiveProbe, and that
            // setter sends a command through Messenger.
            UpdateHardwareInfo();
            // ThisCalIdChanged is static, so every instance subscribes and an ID typed in one view
            // reaches all of them; the subscription is removed in Dispose.
            ThisCalIdChanged += CalibrationVMBase_ThisCalIdChanged;

            TabSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(TabSelectionChangedCommandExecute);
        }

        /// <summary>
        /// Subclasses override this to clean up when the user leaves the screen. The base does
        /// nothing and returns false, and the tab handler ignores the result.
        /// </summary>
        public virtual bool Leaving()
        {
            return false;
        }

        /// <summary>
        /// Leaves Messenger, ZDev and ZCal null and registers nothing, so only members that check
        /// for null, such as Dispose, are usable on such an instance.
        /// </summary>
        public CalibrationVMBase()
        {
        }

        /// <summary>
        /// Every flag is false while the device is disconnected. The insert and supra flags also
        /// require ContraAvailable, so they can't be true without a contra phone.
        /// </summary>
        private void UpdateHardwareInfo()
        {
            ScrAvailable = ZodiacDevConnected && DeviceDetails.HardwareInfo.ScreenerProbeAvailable;
            DiagAvailable = ZodiacDevConnected && DeviceDetails.HardwareInfo.DiagnosticProbeAvailable;
            ContraAvailable = ZodiacDevConnected && DeviceDetails.HardwareInfo.ContraPhoneAvailable;
            ContraInsertAvailable = ContraAvailable && DeviceDetails.HardwareInfo.ContraPhone.Type == ContraPhoneType.Insert;
            ContraSupraAvailable = ContraAvailable && DeviceDetails.HardwareInfo.ContraPhone.Type == ContraPhoneType.Supra;
            ActiveProbe = ZodiacDevConnected ? ZDev.ActiveProbe : ProbeType.None; // sync internal active probe with zodiac interface
        }

        protected IDeviceDetails DeviceDetails
        {
            get { return _deviceDetailsProvider != null ? _deviceDetailsProvider.DeviceDetails : null; }
        }

        protected bool ZodiacDevConnected
        {
            get { return ZDev != null && ZDev.IsConnected; }
        }

        protected virtual void HandleEvent(ActiveProbeChangedEvent ev)
        {
            ActiveProbe = ev.ActiveProbe;
        }

        protected virtual void HandleEvent(CalibrationInfoUpdateEvent ev) { }

        protected virtual void HandleEvent(CalibrationDataUpdatedEvent<HardwareInfo> ev)
        {
            UpdateHardwareInfo();
        }

        public bool ScrActive
        {
            get { return GetValue<bool>("ScrActive"); }
            // Only true selects the screener probe; false is ignored. Unchecking therefore leaves
            // ActiveProbe unchanged, and only the ActiveProbe setter clears this flag.
            set
            {
                if (value)
                    ActiveProbe = ProbeType.Otoscreener;
            }
        }

        public bool DiagActive
        {
            get { return GetValue<bool>("DiagActive"); }
            set
            {
                if (value)
                    ActiveProbe = ProbeType.Diagnostic;
            }
        }

        protected bool IsQuickCheck { get; private set; }

        public ProbeType ActiveProbe
        {
            get { return GetValue<ProbeType>("ActiveProbe"); }
            set
            {
                // This guard keeps a repeated set of the same probe from sending another
                // SetActiveProbeCommand or calling OnProbeChanged again.
                if (value == ActiveProbe)
                    return;
                IsQuickCheck = (value == ProbeType.Otoscreener);
                SetValue("ActiveProbe", value);
                // Both radio flags are written through SetValue, not their setters, which would
                // call back into this setter. Exactly one is true for Otoscreener or Diagnostic,
                // and both are false for None.
                SetValue("ScrActive", value == ProbeType.Otoscreener);
                SetValue("DiagActive", value == ProbeType.Diagnostic);
                var cmd = new SetActiveProbeCommand(value);
                Messenger.Send(cmd);
                OnProbeChanged();
            }
        }

        public string ThisCalId
        {
            get { return GetValue<string>("ThisCalId"); }
            set
            {
                // The equality check ends the broadcast. When the event reaches an instance that
                // already holds the value, including the sender, the set returns without raising
                // the event again.
                if (value == ThisCalId)
                    return;
                SetValue("ThisCalId", value);
                if (ThisCalIdChanged != null)
                    ThisCalIdChanged(value);
            }
        }

        static event Action<string> ThisCalIdChanged;


        /// <summary>
        /// Copies the broadcast ID and sets IsIdEntered true only for a non-blank ID, so a null,
        /// empty or whitespace ID counts as not entered.
        /// </summary>
        protected virtual void CalibrationVMBase_ThisCalIdChanged(string value)
        {
            ThisCalId = value;
            IsIdEntered = !string.IsNullOrWhiteSpace(ThisCalId);
        }

        public ICommand TabSelectionChangedCommand
        {
            get { return GetValue<ICommand>("TabSelectionChangedCommand"); }
            private set { SetValue("TabSelectionChangedCommand", value); }
        }

        protected virtual void TabSelectionChangedCommandExecute(
            SelectionChangedEventArgs eventArgs)
        {
            // If tab selection has changed, we must abort calibration and leave
            if (eventArgs.AddedItems.Count == 0 ||
                !(eventArgs.AddedItems[0] is TabItem))
                return;
            // Only a selection change whose first added item is a TabItem gets here.
            // SelectionChanged events that bubble up from other selectors inside a tab are
            // filtered out by the check above.
            ZCal.AbortCalibration();
            Leaving();
        }


        public bool IsIdEntered
        {
            get { return GetValue<bool>("IsIdEntered"); }
            protected set { SetValue("IsIdEntered", value); }
        }

        public bool ScrAvailable
        {
            get { return GetValue<bool>("ScrAvailable"); }
            protected set { SetValue("ScrAvailable", value); }
        }

        public bool DiagAvailable
        {
            get { return GetValue<bool>("DiagAvailable"); }
            protected set { SetValue("DiagAvailable", value); }
        }

        public bool ContraAvailable
        {
            get { return GetValue<bool>("ContraAvailable"); }
            protected set { SetValue("ContraAvailable", value); }
        }

        public bool ContraInsertAvailable
        {
            get { return GetValue<bool>("ContraInsertAvailable"); }
            protected set { SetValue("ContraInsertAvailable", value); }
        }

        public bool ContraSupraAvailable
        {
            get { return GetValue<bool>("ContraSupraAvailable"); }
            protected set { SetValue("ContraSupraAvailable", value); }
        }

        protected virtual void OnProbeChanged() { }

        /// <summary>
        /// Unregisters messenger handlers and the static ThisCalIdChanged subscription.
        /// </summary>
        public virtual void Dispose()
        {
            // Removes this instance from the static event so it stops receiving ID updates.
            // Messenger is null for instances built with the parameterless constructor, hence the
            // check.
            ThisCalIdChanged -= CalibrationVMBase_ThisCalIdChanged;
            if (Messenger != null)
                Messenger.Unregister(this);
        }
    }
}
