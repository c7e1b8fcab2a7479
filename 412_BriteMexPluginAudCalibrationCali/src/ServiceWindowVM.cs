/*
 * Backs the audiometer service window. It reports whether a device is available, previews a
 * certificate and uploads a calibration file. The upload runs as a chain of modal steps: pick an
 * .otocal file, open it, ask for the bone position when needed, run the uploader's pre-upload
 * check, then show AcceptUploadWindow, which starts the upload. A failed step shows a message box
 * and ends the chain. ZalriVio comes from the caller and is only passed on to OtoCalUploader.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    // the WPF command and delegate, not the plug-in types of the same names
    using ICommand = System.Windows.Input.ICommand;

    public class ServiceWindowVM : ViewModelBase
    {
        private readonly ServiceWindow _window;
        private readonly AlligatorDevice _device;
        private readonly IReporting _reporting;

        public ServiceWindowVM(ServiceWindow window, AlligatorDevice device, IReporting reporting, bool zalrivio)
        {
            // Without a window nothing is set. Otherwise the commands exist even when the checks
            // below return early, and IsConnected then stays false.
            if (window == null)
                return;
            _reporting = reporting;
            _window = window;
            _window.DataContext = this;
            _window.Closing += Window_Closing;
            ZalriVio = zalrivio;
            this.CertificateCommand = new DelegateCommand(CertificateExecute);
            this.OpenOtoCalFileCommand = new DelegateCommand(OpenOtoCalFileExecute);
            this.CloseCommand = new DelegateCommand(() => _window.Close());
            _device = device;

            // AudiometerInfo shows the first condition that fails, checking for no device before a
            // disconnected device. If both checks pass it shows the device name and serial.
            if (_device == null)
            {
                AudiometerInfo = StringResource.AudiometerServiceNotSupported;
                return;
            }

            if (!_device.Connected)
            {
                AudiometerInfo = StringResource.TheAudiometerMustBeConnected;
                return;
            }

            AudiometerInfo = _device.DeviceInfo.Name + ": " + _device.DeviceInfo.SerialNumber;
            IsConnected = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        public bool ZalriVio { get; private set; }

        public bool IsConnected
        {
            get { return GetValue<bool>("IsConnected"); }
            private set { SetValue("IsConnected", value); }
        }

        private void CertificateExecute()
        {
            try
            {
                // PrintMode.PrintPreview opens a preview of the certificate template. Any
                // exception is reported by showing only its stack trace.
                _reporting.Print(FileResource.AudiometerCertificateTemplate,
                                 new PrintConditions(PrintMode.PrintPreview, false, false, false, false, ""));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        private void OpenOtoCalFileExecute()
        {
            // The filter pairs the text shown in the dialog with the *.otocal pattern, and only
            // one file can be chosen.
            var openfile = new Microsoft.Win32.OpenFileDialog
                               {
                                   Title = "Open a calibration file",
                                   Filter = "otocal file *|*.otocal",
                                   DefaultExt = ".otocal",
                                   AddExtension = true,
                                   Multiselect = false,
                                   CheckPathExists = true
                               };
            var result = openfile.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit true goes on. Cancelling or
            // closing the dialog does nothing.
            if (result == true)
            {

                var file = openfile.FileName;
                var specialPasswordKey = new byte[64]; // placeholder: supply the 64-byte calibration file key
                CalibratedTransducerSet data;
                // FileOperation.Open fills data from the file using the key. Any result other than
                // Success shows that result and the file path, then stops.
                var openres = FileOperation.Open(file, specialPasswordKey, out data);
                if (openres != FileOperation.OpenResult.Success)
                {
                    MessageBox.Show(string.Format("{0}: {1}{2}{3}", StringResource.CalibrationFileIsInvalid, openres,  System.Environment.NewLine, file), 
                                       StringResource.Info, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // BC is the default position. Only a Calculus device given a bone-conduction set
                // asks the user, so every other case passes BC to the uploader.
                var bonepos = Position.BC;

                if (_device.SilabsDeviceType == SilabsDeviceType.Calculus &&
                    data.Transducers.First().Transducer == TransducerCategory.BoneConduction)
                {
                    var question = new BcMsOrFhQuestion();
                    var dcq = new BcMsOrFhQuestionVM(question, _device, data);
                    WindowLogic.SetOwnerToMainWindow(question);
                    question.ShowDialog();
                    // Closing the question without Continue abandons the upload. If neither option
                    // was ticked, IsMastoid is false and FH is chosen.
                    if (!dcq.Continue)
                        return;
                    bonepos = dcq.IsMastoid ? Position.BC : Position.FH;
                }

                var uploader = new OtoCalUploader(_device, data, bonepos, ZalriVio);

                // Only a check result of OK opens the accept window. That window is owned by this
                // one, so it stays above it. The view model attaches itself through DataContext,
                // and the local variable is not used again.
                var status = uploader.PreUploadCheck;
                if (status.Status == PreUploadCheck.Result.OK)
                {
                    AcceptUploadWindow auw = new AcceptUploadWindow {Owner = _window};
                    var dc = new AcceptUploadWindowVM(auw, data, _device, bonepos, uploader);
                    auw.ShowDialog();
                }
                else
                {
                    MessageBox.Show(GetMessage(status), StringResource.Information, MessageBoxButton.OK,
                                    MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Turns a failed check into message text, filling in the new and old transducer or coupler
        /// where the message needs them. Statuses not listed give an empty string, so the message
        /// box then shows no text.
        /// </summary>
        private static string GetMessage(PreUploadCheck check)
        {
            switch (check.Status)
            {
                case PreUploadCheck.Result.TransducerMismatch:
                    return string.Format(StringResource.Error_OldNewTransducerMismatch,
                        check.NewTransducer, check.OldTransducer);
                case PreUploadCheck.Result.CouplerMismatch:
                    return string.Format(StringResource.Error_OldNewCouplerMismatch, check.NewCoupler, check.OldCoupler);
                case PreUploadCheck.Result.SocketNotCalibrated:
                    return string.Format(StringResource.Error_SocketNotCalibrated, check.NewTransducer);
                case PreUploadCheck.Result.LRCouplerMismatch:
                    return string.Format(StringResource.Error_LRCouplersAreDifferent);
                case PreUploadCheck.Result.LRTransducerMismatch:
                    return string.Format(StringResource.Error_LRTransducersAreDifferent);
                case PreUploadCheck.Result.EvalCalibSW:
                    return StringResource.Error_CreatedWithEvalCalibSw;
                default:
                    break;
            }
            return "";
        }

        public string AudiometerInfo
        {
            get { return GetValue<string>("AudiometerInfo"); }
            set { SetValue("AudiometerInfo", value); }
        }

        public ICommand CertificateCommand { get; private set; }
        public ICommand OpenOtoCalFileCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }


    }
}
