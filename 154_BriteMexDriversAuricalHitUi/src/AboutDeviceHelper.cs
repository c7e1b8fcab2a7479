/*
 * Builds a text report on a HIT box by connecting a temporary device handler and reading its
 * device, firmware and calibration info, then shows that text in an information message box titled
 * with the device.
 */
using System.Text;
using System.Windows.Forms;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Drivers.AuricalHit.Ui
{
	public static class AboutDeviceHelper
	{
		/// <summary>
		/// Shows the connected HIT box's name, serial number and firmware and the dates of its
		/// microphone calibrations; with no box connected only "No device".
		/// </summary>
		public static void ShowAboutDevice(SupportedDevices device)
		{
			StringBuilder text = new StringBuilder();
			// The handler is disposed when this block ends, before the message box opens; only the
			// collected text is used after that.
			using (AuricalHitDeviceHandler handler = new AuricalHitDeviceHandler("AboutDevice"))
			{
				handler.SelectedDevice = device;
				handler.RequestPort();
				handler.Connect();
				if (!handler.Connected)
				{
					text.AppendLine(StringResource.NoDevice);
				}
				else
				{
					text.AppendLine(StringResource.DevName + ": " + handler.DeviceInfo.Name);
					text.AppendLine(StringResource.DevSerialNumber + ": " + handler.DeviceInfo.SerialNumber);
					// The firmware info is cast to the HIT-specific interface to reach its
					// version.
					text.AppendLine(StringResource.FirmwareVersion + ": " + ((IAuricalHitFirmwareInfo)handler.FirmwareInfo).FirmwareVersion);
					text.AppendLine(StringResource.RefMicDateOfCalibration + ": " + Helper.DateTimeToString(handler.CalibrationInfo.DateOfRefMicCalibration));
					text.AppendLine(StringResource.CouplerMicCalTitle + ": " + Helper.DateTimeToString(handler.CalibrationInfo.DateOfCouplerMicCalibration));
				}
			}
			MessageBox.Show(text.ToString(), device.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
