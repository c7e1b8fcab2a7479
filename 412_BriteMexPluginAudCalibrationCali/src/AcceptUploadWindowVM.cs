/*
 * Drives the confirmation window for uploading a calibrated transducer set to a connected device.
 * The constructor builds the accept text and the expiry text for each transducer, and rewrites
 * each transducer's CalibrationDate as it does so. The Upload command passes a progress callback
 * to the OtoCalUploader. Each callback is posted to the window's dispatcher, where it updates the
 * bound progress and status properties. OK and Cancel both just close the window.
 */
using System;
using System.Linq;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using BriteMex.Plugin.Aud.Data;
using Position = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Position;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    // the WPF command and delegate, not the plug-in types of the same names
    using ICommand = System.Windows.Input.ICommand;
    using Action = System.Action;

    public class AcceptUploadWindowVM : ViewModelBase
    {
        private readonly AcceptUploadWindow _window;
        private readonly AlligatorDevice _device;
        private readonly Position? _boneposition;
        private readonly CalibratedTransducerSet _data;
        private readonly bool _isBone;
        private readonly OtoCalUploader _otoCalUploader;

        public AcceptUploadWindowVM(AcceptUploadWindow window, CalibratedTransducerSet data, AlligatorDevice device, Position? boneposition, OtoCalUploader otoCalUploader)
        {
            // With no window the constructor returns at once, so every field, command and text
            // stays unset.
            if (window == null)
                return;

            _device = device;
            _boneposition = boneposition;
            _data = data;
            _window = window;
            _window.DataContext = this;
            _isBone = data.IsBone();
            _otoCalUploader = otoCalUploader;

            this.OkCommand = new DelegateCommand(OkExecute);
            this.CancelCommand = new DelegateCommand(CancelExecute);
            this.UploadCommand = new DelegateCommand(UploadExecute);

            // A bone-conduction set names only its first transducer. The air-conduction text looks
            // up the Left and Right entries through the set's indexer, so such a set must hold
            // both positions.
            if (_isBone)
                this.AcceptText = string.Format(StringResource.AcceptTextBC, data.Transducers[0].Model.ToNiceString(), data.Transducers[0].Serial,
                                                device.DeviceInfo.SerialNumber.ToString());
            else
                this.AcceptText = string.Format(StringResource.AcceptTextAC, data.Transducers[0].Model.ToNiceString(),
                                                data[Position.Left].Serial,
                                                data[Position.Right].Serial, device.DeviceInfo.SerialNumber.ToString());

            ExpireText = "";
            // Two blank lines are appended only after the first transducer's text, which separates
            // it from the second. For a one-transducer bone set they simply trail the text. Each
            // CalibrationDate is replaced by the date SetExpireTextInfo returns, which changes the
            // set the caller passed in; the caller passes that same object to the uploader.
            for (int i = 0; i < _data.Transducers.Count; i++)
            {
                var tui = _data.Transducers[i];
                tui.CalibrationDate = SetExpireTextInfo(tui.Position, tui.Serial, tui.CalibrationDate);
                if (i == 0)
                {
                    ExpireText += Environment.NewLine + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Appends a line judging the calibration's age and a line giving its validity span, and
        /// returns the date the span starts from. A calibration no more than six months old is
        /// allowed, and its span restarts today. For example, a date two months back yields today
        /// and an expiry one year from today. A date eight months back gets a warning and keeps its
        /// own date, so it expires four months from now.
        /// </summary>
        protected DateTime SetExpireTextInfo(Position pos, string serial, DateTime date)
        {
            var now = DateTime.Now;
            var ft = new System.Text.StringBuilder();

            if (date.AddMonths(6) >= now)
            {
                ft.AppendLine(string.Format(StringResource.AllowedCalibration, serial, date.ToShortDateString()));
                date = now;
            }
            else
            {
                ft.AppendLine(string.Format(StringResource.WarningOldCalibration, serial, date.ToShortDateString()));
            }

            // Positions other than Left, Right, BC and FH add no span line, but the age line is
            // still appended.
            switch (pos)
            {
                case Position.Left:
                    ft.Append(string.Format(StringResource.ExpireTextLeft, serial, date.ToShortDateString(), date.AddYears(1).ToShortDateString()));
                    break;
                case Position.Right:
                    ft.Append(string.Format(StringResource.ExpireTextRight, serial, date.ToShortDateString(), date.AddYears(1).ToShortDateString()));
                    break;
                case Position.BC:
                case Position.FH:
                    ft.Append(string.Format(StringResource.ExpireTextBone, serial, date.ToShortDateString(), date.AddYears(1).ToShortDateString()));
                    break;
            }
            ExpireText += ft.ToString();
            return date;

        }

        private void UploadExecute()
        {
            StatusText = StringResource.Uploading;
            _otoCalUploader.StartUpload(NewUploadStatus);
        }

        private void NewUploadStatus(UploadStatus status, double progress)
        {
            // BeginInvoke queues the update on the window's dispatcher thread, so the bound
            // properties change there whatever thread the uploader reports from. Convert.ToInt32
            // rounds half to even, so 42.5 becomes 42 and 43.5 becomes 44.
            _window.Dispatcher.BeginInvoke(new Action(() => NewUploadStatusInvoked(status, Convert.ToInt32(progress))));
        }

        private void NewUploadStatusInvoked(UploadStatus status, int progress)
        {
            UploadProgress = progress;

            switch (status)
            {
                case UploadStatus.RetryingCorrectSerialNoMismatch:
                    break;
                case UploadStatus.Succeeded:
                    StatusText = StringResource.UploadSucceeded;
                    Uploaded = true;
                    break;
                case UploadStatus.ResetCalibration:
                    StatusText = StringResource.Reinitializing;
                    break;
                // A failure also sets Uploaded, so Uploaded marks that the upload has ended, not
                // that it worked. Progress is set back to 0 after the earlier line set it.
                case UploadStatus.Failed:
                    StatusText = StringResource.UploadFailed;
                    UploadProgress = 0;
                    Uploaded = true;
                    break;
                default:
                    break;
            }
        }

        private void CancelExecute()
        {
            _window.Close();
        }
        private void OkExecute()
        {
            _window.Close();
        }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand UploadCommand { get; private set; }

        public bool Accepted
        {
            get { return GetValue<bool>("Accepted"); }
            set { SetValue("Accepted", value); }
        }

        public bool Uploaded
        {
            get { return GetValue<bool>("Uploaded"); }
            set { SetValue("Uploaded", value); }
        }

        public int UploadProgress
        {
            get { return GetValue<int>("UploadProgress"); }
            set { SetValue("UploadProgress", value); }
        }

        public string AcceptText
        {
            get { return GetValue<string>("AcceptText"); }
            protected set { SetValue("AcceptText", value); }
        }

        public string ExpireText
        {
            get { return GetValue<string>("ExpireText"); }
            set { SetValue("ExpireText", value); }
        }

        public string StatusText
        {
            get { return GetValue<string>("StatusText"); }
            set { SetValue("StatusText", value); }
        }
    }
}
