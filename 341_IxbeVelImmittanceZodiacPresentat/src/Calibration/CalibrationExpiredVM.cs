/*
 * Builds the display strings for calibration expiry of the device pressure calibration, each
 * available probe's calibration and admittance calibration, and the contra phone. Expiry is one
 * year after the calibration date. Each item gets a text about the days left or days past expiry,
 * plus its expiry date in parentheses. Items that are not available get empty strings. Everything
 * is computed once in the constructor, and the close command closes the window when one was given.
 */
using System;
using System.Windows;
using System.Windows.Input;

using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public class CalibrationExpiredVM : ViewModelBase
    {
        private readonly Window _dialogWindow;

        /// <summary>
        /// hardwareInfo must not be null. The pressure calibration date is always read, while probe
        /// and contra phone dates are read only when their availability flag is true.
        /// </summary>
        public CalibrationExpiredVM(HardwareInfo hardwareInfo, Window dialogWindow = null)
        {
            _dialogWindow = dialogWindow;
            DeviceCalibrationText = FormatText(hardwareInfo.PressureCalibrationDate);
            ScreenerCalibrationText = hardwareInfo.ScreenerProbeAvailable ? FormatText(hardwareInfo.ScreenerProbe.CalibrationDate) : "";
            ScreenerAdmittanceCalibrationText = hardwareInfo.ScreenerProbeAvailable ? FormatText(hardwareInfo.ScreenerProbe.AdmittanceCalibrationDate) : "";
            DiagnosticCalibrationText = hardwareInfo.DiagnosticProbeAvailable ? FormatText(hardwareInfo.DiagnosticProbe.CalibrationDate) : "";
            DiagnosticAdmittanceCalibrationText = hardwareInfo.DiagnosticProbeAvailable ? FormatText(hardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate) : "";
            ContraPhoneCalibrationText = hardwareInfo.ContraPhoneAvailable ? FormatText(hardwareInfo.ContraPhone.CalibrationDate) : "";
            DeviceCalibrationDate = FormatExpDate(hardwareInfo.PressureCalibrationDate);
            ScreenerCalibrationDate = hardwareInfo.ScreenerProbeAvailable ? FormatExpDate(hardwareInfo.ScreenerProbe.CalibrationDate) : "";
            ScreenerAdmittanceCalibrationDate = hardwareInfo.ScreenerProbeAvailable ? FormatExpDate(hardwareInfo.ScreenerProbe.AdmittanceCalibrationDate) : "";
            DiagnosticCalibrationDate = hardwareInfo.DiagnosticProbeAvailable ? FormatExpDate(hardwareInfo.DiagnosticProbe.CalibrationDate) : "";
            DiagnosticAdmittanceCalibrationDate = hardwareInfo.DiagnosticProbeAvailable ? FormatExpDate(hardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate) : "";
            ContraPhoneCalibrationDate = hardwareInfo.ContraPhoneAvailable ? FormatExpDate(hardwareInfo.ContraPhone.CalibrationDate) : "";
            CloseWindowCommand = new DelegateCommand(CloseWindowCommandExecute);
        }

        public ICommand CloseWindowCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        private void CloseWindowCommandExecute()
        {
            if (_dialogWindow != null)
                _dialogWindow.Close();
        }

        /// <summary>
        /// Expiry is the calibration date plus one year, cut to midnight and compared with today.
        /// For example, a calibration one year and ten days ago gives an expiry ten days before
        /// today, so the text reports the calibration as expired with 10. Because both values are
        /// midnights, TotalDays is a whole number.
        /// </summary>
        private static string FormatText(DateTime calibrationDate)
        {
            DateTime expirationDate = calibrationDate.AddYears(1).Date;
            if (expirationDate > DateTime.Today)
            {
                return string.Format(StringResource.CalibrationOfProbeOrDeviceExpiresIn, (expirationDate - DateTime.Today).TotalDays);
            }
            if (expirationDate < DateTime.Today)
            {
                return string.Format(StringResource.CalibrationOfProbeOrDeviceHasExpired, (DateTime.Today - expirationDate).TotalDays);
            }
            return string.Format(StringResource.CalibrationOfProbeOrDeviceExpiresToday);
        }

        /// <summary>
        /// The time part is kept here, but ToShortDateString shows only the date in the current
        /// culture's short format, wrapped in parentheses.
        /// </summary>
        private static string FormatExpDate(DateTime calibrationDate)
        {
            DateTime expirationDate = calibrationDate.AddYears(1);
            return "(" + expirationDate.ToShortDateString() + ")";
        }

        /// <summary>
        /// Expiry dates in parentheses, empty when the part is not available.
        /// </summary>
        public string DeviceCalibrationDate { get; set; }

        public string ScreenerCalibrationDate { get; set; }

        public string ScreenerAdmittanceCalibrationDate { get; set; }

        public string DiagnosticCalibrationDate { get; set; }

        public string DiagnosticAdmittanceCalibrationDate { get; set; }

        public string ContraPhoneCalibrationDate { get; set; }

        /// <summary>
        /// Expiry texts for the same parts in the same order, empty when the part is not available.
        /// </summary>
        public string DeviceCalibrationText { get; set; }

        public string ScreenerCalibrationText { get; set; }

        public string ScreenerAdmittanceCalibrationText { get; set; }

        public string DiagnosticCalibrationText { get; set; }

        public string DiagnosticAdmittanceCalibrationText { get; set; }

        public string ContraPhoneCalibrationText { get; set; }
    }
}
