using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.AuricalHit.Ui
{
	/// <summary>
	/// Replaces the calibration data set of a HIT box microphone after the microphone itself was
	/// replaced: the new microphone's calibration file (text: a line "Microphone=ReferenceMic" or
	/// "Microphone=CouplerMic", a line "SerialNumber=n", then one "frequency level" pair per line
	/// at the box's calibration frequencies) is read and, once confirmed, written to the box.
	/// </summary>
	public static class MicReplaceWizard
	{
		public static void StartWizard(SupportedDevices device, HitBoxMicrophone mic, IWin32Window owner)
		{
			bool couplerMic = mic == HitBoxMicrophone.CouplerMic;
			string title = couplerMic ? StringResource.CouplerMicReplaceTitle : StringResource.ReferenceMicReplaceTitle;
			using (CalibrationWizard wizard = new CalibrationWizard(device))
			{
				if (!wizard.Connected)
				{
					ExceptionHandler.ShowWarningDialog(StringResource.Warning, StringResource.CalibrationNoConnection, owner);
					return;
				}
				string fileName;
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Title = couplerMic ? StringResource.CouplerMicFileOpenDialogTitle : StringResource.ReferenceMicFileOpenDialogTitle;
					dialog.Filter = StringResource.MicFileTextFiles + "|*.txt|" + StringResource.MicFileAllFiles + "|*.*";
					if (dialog.ShowDialog(owner) != DialogResult.OK)
						return;
					fileName = dialog.FileName;
				}
				HitBoxMicrophone fileMic;
				long serialNumber;
				List<double> frequencies = new List<double>(), levels = new List<double>();
				try
				{
					ReadMicFile(File.ReadAllLines(fileName), out fileMic, out serialNumber, frequencies, levels);
				}
				catch (Exception ex)
				{
					OdsTrace.Instance.WriteWarning("MicReplaceWizard: " + fileName + ": " + ex.Message);
					ExceptionHandler.ShowWarningDialog(StringResource.Warning, StringResource.MicFileInvalid, owner);
					return;
				}
				if (fileMic != mic)
				{
					ExceptionHandler.ShowWarningDialog(StringResource.Warning, string.Format(StringResource.MicFileInvalidWrongMic, couplerMic ? StringResource.CouplerMic : StringResource.RefMic), owner);
					return;
				}
				string dataSet = (couplerMic ? StringResource.MicInfoPageTitleCoupler : StringResource.MicInfoPageTitleRef) + Environment.NewLine
					+ (couplerMic ? StringResource.CouplerMicSerialNumber : StringResource.RefMicSerialNumber) + ": " + serialNumber;
				if (MessageBox.Show(owner, dataSet, title, MessageBoxButtons.OKCancel) != DialogResult.OK)
					return;
				wizard.Info.SetMicSerialNumber(mic, serialNumber);
				wizard.Info.SetMicFreqCalibration(mic, frequencies.ToArray(), levels.ToArray());
				MessageBox.Show(owner, StringResource.CalibrationIsSaved, title);
			}
		}

		/// <summary>
		/// Reads a microphone calibration file; throws when a line is not of the form described
		/// above or a frequency is not one of the box's calibration frequencies (in ascending order).
		/// </summary>
		private static void ReadMicFile(string[] lines, out HitBoxMicrophone mic, out long serialNumber, List<double> frequencies, List<double> levels)
		{
			mic = (HitBoxMicrophone)(-1);
			serialNumber = -1;
			foreach (string line in lines)
			{
				string[] parts = line.Split(new[] { '=', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0)
					continue;
				if (parts.Length != 2)
					throw new FormatException(line);
				if (parts[0] == "Microphone")
					mic = (HitBoxMicrophone)Enum.Parse(typeof(HitBoxMicrophone), parts[1]);
				else if (parts[0] == "SerialNumber")
					serialNumber = long.Parse(parts[1], CultureInfo.InvariantCulture);
				else
				{
					double frequency = double.Parse(parts[0], CultureInfo.InvariantCulture);
					if (Array.IndexOf(Constants.CalibrationFrequencies, (int)frequency) < 0 || (frequencies.Count > 0 && frequency <= frequencies[frequencies.Count - 1]))
						throw new FormatException(line);
					frequencies.Add(frequency);
					levels.Add(double.Parse(parts[1], CultureInfo.InvariantCulture));
				}
			}
			if (serialNumber < 0 || frequencies.Count == 0)
				throw new FormatException("no serial number or no calibration points");
		}
	}
}
