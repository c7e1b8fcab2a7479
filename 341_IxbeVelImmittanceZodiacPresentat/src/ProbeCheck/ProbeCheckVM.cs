/*
 * Drives the probe check dialog. It starts a check on the device when the window loads, when the
 * user runs the start command and whenever the active probe changes, and turns messenger events
 * into status fields and info text. A started event sets all three status fields to Measuring and
 * disables the start button; a result event maps the admittance, leak and ipsi outcomes to Done or
 * Error and re-enables the button. The messenger registrations made in the constructor remain
 * until Dispose unregisters the instance, so the owner has to dispose it when the dialog closes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.ProbeCheck
{
    /// <summary>
    /// Uses the device only to start checks; results come back through messenger events, not from
    /// the start call.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CsharpMaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Reviewed. Suppression is OK here.")]
    internal class ProbeCheckVM : ViewModelBase, IDisposable
    {
        private readonly IZodiacDevice _device;
        /// <summary>
        /// Set to DateTime.Now each time a check is actually sent to the device.
        /// </summary>
        private DateTime _start;
        /// <summary>
        /// The window this model closes and whose Loaded event triggers the first check; it is
        /// forced to stay topmost in the constructor.
        /// </summary>
        private readonly Window _dialogWindow;
        private readonly IGUIMessenger _messenger;

        public ProbeCheckVM(IGUIMessenger messenger, IZodiacDevice device, Window dialogWindow)
        {
            StartCommand = new DelegateCommand(StartCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExecute);

            // Each event type is routed to its matching HandleEvent overload, and the
            // registrations are tied to this instance, which Dispose later passes to Unregister.
            messenger.Register<ProbeCheckResultEvent>(this, this.HandleEvent);
            messenger.Register<ProbeCheckStartedEvent>(this, this.HandleEvent);
            messenger.Register<ControllableChangedEvent>(this, this.HandleEvent);
            messenger.Register<ActiveProbeChangedEvent>(this, this.HandleEvent);

            // The fields start as Waiting, but Reset, which runs before every check, changes them
            // to None.
            this.Status_AdmittanceError = new StatusFieldVM { Status = StatusFieldEnum.Waiting };
            this.Status_LeakChkResult = new StatusFieldVM { Status = StatusFieldEnum.Waiting };
            this.Status_IpsiChkResult = new StatusFieldVM { Status = StatusFieldEnum.Waiting };

            this._device = device;
            this.AdmittanceTest = StringResource.AdmittanceTest;
            this.InfoText = StringResource.ProbeCheckIntro;
            this._dialogWindow = dialogWindow;
            // dialogWindow must be non-null here, because it is used without a check.
            this._dialogWindow.Topmost = true;
            this._messenger = messenger;

            // The first check starts once the window has loaded.
            _dialogWindow.Loaded += dialogWindow_Loaded;
            // Start begins enabled; a started event disables it until a result event arrives.
            this.StartButtonEnabled = true;
        }

        private void dialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The automatic start on load passes false and leaves forcing to the user's Start
            // command.
            this.StartProbeCheck(false);
        }

        private void HandleEvent(ControllableChangedEvent ev)
        {
            // Copies the event's flag into Controllable.
            this.Controllable = ev.Controllable;
        }

        private void HandleEvent(ActiveProbeChangedEvent ev)
        {
            // After a probe change, Start is disabled before an unforced restart and comes back
            // only through a result event.
            this.StartButtonEnabled = false;
            this.StartProbeCheck(false);
        }

        /// <summary>
        /// Label text; the result handler appends the measured admittance to it.
        /// </summary>
        public string AdmittanceTest
        {
            get { return GetValue<string>(nameof(AdmittanceTest)); }
            private set { SetValue(nameof(AdmittanceTest), value); }
        }

        public string InfoText
        {
            get { return GetValue<string>(nameof(InfoText)); }
            private set { SetValue(nameof(InfoText), value); }
        }

        public bool Controllable
        {
            get { return GetValue<bool>(nameof(Controllable)); }
            internal set { SetValue(nameof(Controllable), value); }
        }

        public bool StartButtonEnabled
        {
            get { return GetValue<bool>(nameof(StartButtonEnabled)); }
            internal set { SetValue(nameof(StartButtonEnabled), value); }
        }

        /// <summary>
        /// One status field per part of the check; the handlers change their Status values in place
        /// and do not replace the objects.
        /// </summary>
        public StatusFieldVM Status_AdmittanceError { get; protected set; }
        public StatusFieldVM Status_LeakChkResult { get; protected set; }
        public StatusFieldVM Status_IpsiChkResult { get; protected set; }

        /// <summary>
        /// Marks all three parts as measuring; the start button stays disabled until a
        /// ProbeCheckResultEvent arrives.
        /// </summary>
        private void HandleEvent(ProbeCheckStartedEvent ev)
        {
            this.Status_AdmittanceError.Status = StatusFieldEnum.Measuring;
            this.Status_LeakChkResult.Status = StatusFieldEnum.Measuring;
            this.Status_IpsiChkResult.Status = StatusFieldEnum.Measuring;
            InfoText = StringResource.MeasuringDotDotDot;
            StartButtonEnabled = false;
        }

        /// <summary>
        /// Sets the three fields to None and restores the intro text; StartButtonEnabled is left
        /// unchanged.
        /// </summary>
        private void Reset()
        {
            this.Status_AdmittanceError.Status = StatusFieldEnum.None;
            this.Status_LeakChkResult.Status = StatusFieldEnum.None;
            this.Status_IpsiChkResult.Status = StatusFieldEnum.None;
            InfoText = StringResource.ProbeCheckIntro;
        }

        /// <summary>
        /// Each part maps to Done only on its success value (Ok, NoLeak, Ok) and to Error on any
        /// other value.
        /// </summary>
        private void HandleEvent(ProbeCheckResultEvent ev)
        {
            InfoText = StringResource.ProbeCheckDone;
            StartButtonEnabled = true;

            // F2 gives two decimals using the current culture's separator; for example, an
            // admittance of 1.5 shows as "1.50 cc" after the label.
            AdmittanceTest = StringResource.AdmittanceTest + " " + ev.Result.Admittance.ToString("F2") + " cc";
            if (ev.Result.AdmittanceError == AdmittanceError.Ok)
            {
                this.Status_AdmittanceError.Status = StatusFieldEnum.Done;
            }
            else
            {
                this.Status_AdmittanceError.Status = StatusFieldEnum.Error;
            }
            if (ev.Result.LeakCheckResult == LeakCheckResult.NoLeak)
            {
                this.Status_LeakChkResult.Status = StatusFieldEnum.Done;
            }
            else
            {
                this.Status_LeakChkResult.Status = StatusFieldEnum.Error;
            }
            if (ev.Result.IpsiCheckResult == IpsiCheckResult.Ok)
            {
                this.Status_IpsiChkResult.Status = StatusFieldEnum.Done;
            }
            else
            {
                this.Status_IpsiChkResult.Status = StatusFieldEnum.Error;
            }
        }

        public ICommand ProbeCheckCommand
        {
            get { return GetValue<ICommand>(nameof(ProbeCheckCommand)); }
            private set { SetValue(nameof(ProbeCheckCommand), value); }
        }

        /// <summary>
        /// Resets the display first, then asks the device to start only if a device was supplied;
        /// with a null device, only the reset happens.
        /// </summary>
        public void StartProbeCheck(bool forceStart = false)
        {
            this.Reset();
            if (this._device != null)
            {
                this._start = DateTime.Now;
                // forceStart is passed unchanged to the device call, which decides its effect.
                this._device.Calibration.StartProbeCheck(forceStart);
            }
        }

        public ICommand CloseCommand
        {
            get { return GetValue<ICommand>(nameof(CloseCommand)); }
            private set { SetValue(nameof(CloseCommand), value); }
        }

        public ICommand StartCommand
        {
            get { return GetValue<ICommand>(nameof(StartCommand)); }
            private set { SetValue(nameof(StartCommand), value); }
        }

        public void StartCommandExecute()
        {
            // The user's Start command always forces the check, unlike the load and probe-change
            // paths.
            this.StartProbeCheck(true);
        }

        public void CloseCommandExecute()
        {
            // Closing does nothing if no window is held.
            if (this._dialogWindow != null)
            {
                this._dialogWindow.Close();
            }
        }

        public void Dispose()
        {
            // Unregisters this instance from the messenger that the constructor registered the
            // four handlers with.
            this._messenger.Unregister(this);
        }
    }
}
