/*
 * View model for admittance calibration of the active probe. It listens on the messenger for
 * cavity events and CalibrationInfoUpdateEvent, and turns them into per-cavity status fields,
 * accuracy strings, an instruction text, a running flag and save enabling. Its commands call ZCal
 * to start, abort or save, and each of them does nothing on the device while ZodiacDevConnected is
 * false. A save writes to the probe, reads the admittance data back and sends it with the
 * collected deviations as a CalibrationAdmittanceDataCmd. Outside service calibration, measuring
 * starts by itself once the dialog window first renders and again after a probe change. Leaving
 * offers to save results that have not been saved yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Input;

using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// The status fields, the Accuracy strings and the _deviations slots each belong to one of the
    /// four cavities 0.5 cc, 2.0 cc, 5.0 cc and H.F., always in that order.
    /// </summary>
    internal class AdmittanceCalibrationVM : CalibrationVMBase
    {
        /// <summary>
        /// Set after the first ContentRendered. Until then OnProbeChanged returns early, so a probe
        /// change does not reset values. Without a dialog window it stays false.
        /// </summary>
        private bool _constructed;
        private readonly Window _dialogWindow;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Follows SaveEnabled through its setter. Leaving clears it when the user declines to
        /// save, so the question is not asked a second time.
        /// </summary>
        private bool _showSaveDialog;

        /// <summary>
        /// Slot 0 holds 0.5 cc, 1 holds 2.0 cc, 2 holds 5.0 cc and 3 holds H.F. Each slot stays NaN
        /// until that cavity's CalibrationCavityResult arrives. ResetValues does not touch these
        /// slots, so a value stays until the next result for that cavity.
        /// </summary>
        private List<double> _deviations = new List<double> { Double.NaN, Double.NaN, Double.NaN, Double.NaN};

        public AdmittanceCalibrationVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device, Window dialogWindow = null, IDialogService dialogService = null)
            : base(messenger, deviceDetailsProvider, device)
        {
            // The four status fields are created before ResetValues runs, because ResetValues
            // calls Reset on each of them.
            Status_05cc_VM = new StatusFieldVM();
            Status_20cc_VM = new StatusFieldVM();
            Status_50cc_VM = new StatusFieldVM();
            Status_HF_VM = new StatusFieldVM();

            // Cavity events go to the private HandleEvent overload, which maps them to a status
            // field and the instruction text.
            Messenger.Register<AdmittanceCalibrationCavityEvent>(this, HandleEvent);
            StartAdmittanceCalibrationCommand = new DelegateCommand(StartAdmittanceCalibrationCommandExecute);
            StopAdmittanceCalibrationCommand = new DelegateCommand(StopAdmittanceCalibrationCommandExecute);
            SaveAdmittanceCalibrationCommand = new DelegateCommand(SaveAdmittanceCalibrationCommandExecute);

            CloseWindowCommand = new DelegateCommand(CloseWindowCommandExecute);
            ScrActive = DeviceDetails.ActiveProbe == ProbeType.Screener;
            IsRunning = false;
            ResetValues();
            _dialogWindow = dialogWindow;
            _dialogService = dialogService;
            // With no window there is no ContentRendered hook, so the automatic start in
            // Window_ContentRendered never happens.
            if (_dialogWindow != null)
            {
                _dialogWindow.ContentRendered += Window_ContentRendered;
            }
            UpdateHardwareInfo();
        }

        /// <summary>
        /// Runs the automatic start once the window's content has rendered, unless the view is in
        /// service calibration mode. It then marks the instance as constructed.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!InServiceCal)
                StartAdmittanceCalibrationCommandExecute();
            _constructed = true;
        }


        /// <summary>
        /// Shows each probe's admittance calibration date as a short date string, or null when that
        /// probe is not available. It runs at construction, after hardware info updates and after
        /// CalibrationCompleted.
        /// </summary>
        private void UpdateHardwareInfo()
        {
            ScrAdmCalDate = ScrAvailable ? DeviceDetails.HardwareInfo.ScreenerProbe.AdmittanceCalibrationDate.ToShortDateString() : null;
            DiagAdmCalDate = DiagAvailable ? DeviceDetails.HardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate.ToShortDateString() : null;
        }


        // needed for the visual studio designer to work
        internal AdmittanceCalibrationVM()
        {
        }

        /// <summary>
        /// Refreshes the shown dates after the base class has handled the updated hardware info.
        /// </summary>
        protected override void HandleEvent(CalibrationDataUpdatedEvent<HardwareInfo> ev)
        {
            base.HandleEvent(ev);
            UpdateHardwareInfo();
        }

        /// <summary>
        /// Leaving runs before the base handler, so the user can save pending results first.
        /// Afterwards the calibration restarts for the new probe, or in service calibration mode
        /// the display is only cleared.
        /// </summary>
        protected override void HandleEvent(ActiveProbeChangedEvent ev)
        {
            Leaving();

            base.HandleEvent(ev);
            if (!InServiceCal)
                StartAdmittanceCalibrationCommandExecute();
            else
                ResetValues();

        }

        /// <summary>
        /// Gives the cavity label that goes into the insert-the-probe instruction, for example
        /// Cavity_20cc gives "2.0 cc". Any other value gives "Na".
        /// </summary>
        private static string ToShortString(CalibrationCavity cavity)
        {
            switch (cavity)
            {
                case CalibrationCavity.Cavity_05cc:     return "0.5 cc";
                case CalibrationCavity.Cavity_20cc:     return "2.0 cc";
                case CalibrationCavity.Cavity_50cc:     return "5.0 cc";
                case CalibrationCavity.Cavity_HF:       return "H.F.";
                default:                                return "Na";
            }
        }

        /// <summary>
        /// The first switch turns the event status into a StatusFieldEnum and an instruction text.
        /// The second sends that status to the matching cavity's field. For example, Waiting for
        /// Cavity_HF sets Status_HF_VM to Waiting and InfoText to the insert instruction with
        /// "H.F.". A cavity outside the four changes no field, but InfoText is still set.
        /// </summary>
        private void HandleEvent(AdmittanceCalibrationCavityEvent ev)
        {
            var status = StatusFieldEnum.None;
            switch (ev.Status)
            {
                case CalibrationCavityStatus.Waiting:
                    status = StatusFieldEnum.Waiting;
                    InfoText = string.Format(StringResource.InsertTheProbeIntoTheCalibrationCavity, ToShortString(ev.Cavity));
                    break;
                case CalibrationCavityStatus.Measuring:
                    InfoText = StringResource.MeasuringDotDotDot;
                    status = StatusFieldEnum.Measuring;
                    break;
                case CalibrationCavityStatus.Done:
                    status = StatusFieldEnum.Done;
                    InfoText = "";
                    break;
                default:
                    status = StatusFieldEnum.None;
                    InfoText = "";
                    break;
            }

            switch (ev.Cavity)
            {
                case CalibrationCavity.Cavity_05cc:
                    Status_05cc_VM.Status = status;
                    break;
                case CalibrationCavity.Cavity_20cc:
                    Status_20cc_VM.Status = status;
                    break;
                case CalibrationCavity.Cavity_50cc:
                    Status_50cc_VM.Status = status;
                    break;
                case CalibrationCavity.Cavity_HF:
                    Status_HF_VM.Status = status;
                    break;
            }
        }

        /// <summary>
        /// The first switch updates texts, statuses and accuracies, and the second updates
        /// IsRunning. SaveEnabled is then true only for AdmittanceCompleted, so any later info,
        /// even a cavity result, turns saving off again.
        /// </summary>
        protected override void HandleEvent(CalibrationInfoUpdateEvent ev)
        {
            switch (ev.Info)
            {
                case CalibrationInfo.CalibrationCompleted:
                    InfoText = StringResource.DoneAndSavedToTheProbe;
                    // One completion message marks all four cavities as done at once and refreshes
                    // the stored calibration dates.
                    Status_05cc_VM.Status = Status_20cc_VM.Status = Status_50cc_VM.Status = Status_HF_VM.Status = StatusFieldEnum.Done;
                    UpdateHardwareInfo();
                    break;
                case CalibrationInfo.AdmittanceNotCompleted:
                    Status_05cc_VM.Status = Status_20cc_VM.Status = Status_50cc_VM.Status = Status_HF_VM.Status = StatusFieldEnum.Failed;
                    InfoText = StringResource.AdmittanceFailedInconsistency;
                    break;
                case CalibrationInfo.CalibrationCavityResult:
                    {
                        // For this info the value must be a Tuple<CalibrationCavity, double>. The
                        // as cast yields null for any other type.
                        var result =  ev.Value as Tuple<CalibrationCavity, double>;
                        // The deviation is formatted with three decimals in the current culture,
                        // for example 0.01234 becomes "0.012". The raw double goes into
                        // _deviations.
                        var value = result.Item2.ToString("F3");
                        switch (result.Item1)
                        {
                            case CalibrationCavity.Cavity_05cc:
                                _deviations[0] = result.Item2;
                                Accuracy05cc = value;
                                break;
                            case CalibrationCavity.Cavity_20cc:
                                _deviations[1] = result.Item2;
                                Accuracy20cc = value;
                                break;
                            case CalibrationCavity.Cavity_50cc:
                                _deviations[2] = result.Item2;
                                Accuracy50cc = value;
                                break;
                            case CalibrationCavity.Cavity_HF:
                                _deviations[3] = result.Item2;
                                AccuracyHF = value;
                                break;
                        }
                    }
                    break;

                // A timeout and a lost probe connection share the Failed text and leave the cavity
                // status fields as they are.
                case CalibrationInfo.CommandTimeout:
                case CalibrationInfo.CalibrationProbeConnectionLost:
                    InfoText = StringResource.Failed;
                    break;

                case CalibrationInfo.UserAborted:
                    InfoText = StringResource.Aborted;
                    Status_05cc_VM.Status = Status_20cc_VM.Status = Status_50cc_VM.Status = Status_HF_VM.Status = StatusFieldEnum.None;
                    break;
                // AdmittanceCompleted changes no text here; it only acts through the running flag
                // and the save enabling below.
                case CalibrationInfo.AdmittanceCompleted:
                    break;
            }

            // StartCalibration sets the running flag and every ending info clears it. Progress
            // infos such as CalibrationCavityResult leave it as it is.
            switch (ev.Info)
            {
                case CalibrationInfo.StartCalibration:
                    IsRunning = true;
                    break;
                case CalibrationInfo.CalibrationCompleted:
                case CalibrationInfo.AdmittanceCompleted:
                case CalibrationInfo.AdmittanceNotCompleted:
                case CalibrationInfo.CommandTimeout:
                case CalibrationInfo.UserAborted:
                case CalibrationInfo.CalibrationProbeConnectionLost:
                    IsRunning = false;
                    break;
            }

            SaveEnabled = ev.Info == CalibrationInfo.AdmittanceCompleted;
        }

        public StatusFieldVM Status_05cc_VM { get; protected set; }
        public StatusFieldVM Status_20cc_VM { get; protected set; }
        public StatusFieldVM Status_50cc_VM { get; protected set; }
        public StatusFieldVM Status_HF_VM { get; protected set; }

        /// <summary>
        /// Buttons sit on the left in service calibration mode and on the right otherwise.
        /// </summary>
        public HorizontalAlignment ButtonsHorizontalAlignment
        {
            get
            {
                return InServiceCal ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes and the save command has run; otherwise it
        /// returns false. The prompt names the quick check probe when the active probe is Screener,
        /// and the diagnostic probe otherwise. With no pending results it asks nothing.
        /// </summary>
        public override bool Leaving()
        {
            if (_showSaveDialog)
            {
                switch (_dialogService.ShowMessageBox(StringResource.SaveCalibration, string.Format(StringResource.DoYouWantToSaveThe0CalibrationToThe1, StringResource.Admittance,  (ActiveProbe == ProbeType.Screener) ? StringResource.QuickCheckProbe : StringResource.DiagnosticProbe), JalvetroMessageBoxButtons.YesNo))
                {
                    case JalvetroMessageBoxResult.Yes:
                        SaveAdmittanceCalibrationCommandExecute();
                        return true;
                    default:
                        _showSaveDialog = false;
                        break;
                }
            }

            return false;
        }

        public string ScrAdmCalDate
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public string DiagAdmCalDate
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }


        // Info text
        public string InfoText
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public bool IsRunning
        {
            get { return GetValue<bool>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// The setter also arms or disarms the save prompt used by Leaving, so enabling saving
        /// means leaving will ask.
        /// </summary>
        public bool SaveEnabled
        {
            get { return GetValue<bool>(); }
            protected set
            {
                SetValue(value);
                _showSaveDialog = value;
            }
        }

        /// <summary>
        /// Controls the automatic start, the button alignment and the two flags passed to
        /// StartAdmittanceCalibration.
        /// </summary>
        public bool InServiceCal
        {
            get { return GetValue<bool>(); }
            // ReSharper disable once MemberCanBePrivate.Global
            // Used by design data
            internal set { SetValue(value); }
        }

        // Commands
        public ICommand StartAdmittanceCalibrationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand StopAdmittanceCalibrationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand SaveAdmittanceCalibrationCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand CloseWindowCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Probe changes before the first render are ignored; after it, the displayed values are
        /// cleared.
        /// </summary>
        protected override void OnProbeChanged()
        {
            if (!_constructed)
                return;
            ResetValues();
        }

        /// <summary>
        /// Three-decimal text of the last deviation for that cavity. ResetValues sets it to empty.
        /// </summary>
        public string Accuracy05cc
        {
            get { return GetValue<string>(); } protected set { SetValue(value); }
        }

        public string Accuracy20cc
        {
            get { return GetValue<string>(); } protected set { SetValue(value); }
        }

        public string Accuracy50cc
        {
            get { return GetValue<string>(); } protected set { SetValue(value); }
        }
        public string AccuracyHF
        {
            get { return GetValue<string>(); } protected set { SetValue(value); }
        }

        /// <summary>
        /// Clears the accuracy strings, the instruction text and all four status fields. IsRunning,
        /// SaveEnabled and _deviations are left unchanged.
        /// </summary>
        private void ResetValues()
        {
            AccuracyHF = Accuracy50cc = Accuracy20cc = Accuracy05cc = InfoText = "";
            Status_05cc_VM.Reset();
            Status_20cc_VM.Reset();
            Status_50cc_VM.Reset();
            Status_HF_VM.Reset();
        }

        /// <summary>
        /// Clears the display first so results from an earlier run do not stay visible.
        /// InServiceCal and its negation are passed as the two flags.
        /// </summary>
        private void StartAdmittanceCalibrationCommandExecute()
        {
            if (!ZodiacDevConnected)
                return;
            ResetValues();
            ZCal.StartAdmittanceCalibration(ActiveProbe, InServiceCal, !InServiceCal);
        }

        /// <summary>
        /// The display is cleared even when the device is disconnected; the abort is sent only
        /// while it is connected.
        /// </summary>
        private void StopAdmittanceCalibrationCommandExecute()
        {
            ResetValues();
            if (!ZodiacDevConnected)
                return;
            ZCal.AbortCalibration();
        }

        /// <summary>
        /// The save to the probe is issued before the data is read, so the message carries the
        /// admittance data read back after saving. Each tuple is wrapped in a
        /// CalibrationAdmittanceData, and the list is sent together with the four deviations and
        /// IsQuickCheck.
        /// </summary>
        private void SaveAdmittanceCalibrationCommandExecute()
        {
            if (!ZodiacDevConnected)
                return;
            ZCal.SaveAdmittanceCalibration(ActiveProbe);

            var msg = new CalibrationAdmittanceDataCmd(
                          ZCal.GetAdmittanceCalibrationData(ActiveProbe).Select(tuple => new CalibrationAdmittanceData(tuple)).
                              ToList(), _deviations, IsQuickCheck); 
            Messenger.Send(msg);
        }

        /// <summary>
        /// Does nothing when the view model was created without a dialog window.
        /// </summary>
        private void CloseWindowCommandExecute()
        {
            if (_dialogWindow != null)
                _dialogWindow.Close();
        }
    }
}
