using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.AuricalHit.Ui.MicCalibration
{
	/// <summary>
	/// Calibrates the coupler microphone of the HIT box with an acoustic calibrator (94 dB SPL at
	/// 1 kHz) put on it: CalibrationWizard.StartCouplerMicCalibration reports the levels of both
	/// microphones at 1 kHz (coupler mic second); Save stores the deviation of the coupler mic from
	/// the calibrator level, with the technician's name and the date.
	/// </summary>
	public class CouplerMicCalibrationWizard : CalibrationDialog
	{
		public const double CalibratorFrequency = 1000.0;

		public const double CalibratorLevel = 94.0;

		private readonly Label couplerLevelLabel = new Label();

		private readonly Label statusLabel = new Label();

		private readonly TextBox technicianTextBox = new TextBox();

		private readonly Button saveButton = CreateButton("Save", 252, 150);

		private double? couplerLevel;

		/// <summary>
		/// Opens the wizard as a dialog on the given device; with no HIT box connected only the
		/// no-connection warning is shown.
		/// </summary>
		public static void StartWizard(SupportedDevices device, IWin32Window owner)
		{
			ShowOnDevice(device, owner, StringResource.CalibrationNoConnection, wizard => new CouplerMicCalibrationWizard(wizard));
		}

		private CouplerMicCalibrationWizard(CalibrationWizard wizard) : base(wizard, StringResource.CouplerMicCalTitle, 190)
		{
			Label technicianLabel = new Label
			{
				Location = new Point(12, 15),
				Size = new Size(150, 20),
				Text = StringResource.CouplerMicCalibrationTechnician
			};
			technicianTextBox.Location = new Point(168, 12);
			technicianTextBox.Size = new Size(240, 20);
			couplerLevelLabel.Location = new Point(12, 48);
			couplerLevelLabel.Size = new Size(396, 20);
			statusLabel.Location = new Point(12, 78);
			statusLabel.Size = new Size(396, 60);
			statusLabel.Text = StringResource.CalibrationOngoing;
			saveButton.Enabled = false;
			saveButton.Click += saveButton_Click;
			Button cancelButton = CreateButton("Cancel", 333, 150);
			cancelButton.DialogResult = DialogResult.Cancel;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { technicianLabel, technicianTextBox, couplerLevelLabel, statusLabel, saveButton, cancelButton });
			showLevel();

			calibrationWizard.NewVuMeterValues += calibrationWizard_NewVuMeterValues;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			calibrationWizard.StartCouplerMicCalibration(CalibratorFrequency, CalibratorLevel);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			calibrationWizard.NewVuMeterValues -= calibrationWizard_NewVuMeterValues;
			base.OnFormClosed(e);
		}

		// Meter values come on the device's thread.
		private void calibrationWizard_NewVuMeterValues(double refMicLevel, double couplerMicLevel)
		{
			if (!IsHandleCreated)
			{
				return;
			}
			BeginInvoke((Action)delegate
			{
				couplerLevel = couplerMicLevel;
				showLevel();
				statusLabel.Text = StringResource.ClickSaveToUseThisCalibration;
				saveButton.Enabled = true;
			});
		}

		private void showLevel()
		{
			couplerLevelLabel.Text = StringResource.CouplerMic + ": " + (couplerLevel.HasValue ? couplerLevel.Value.ToString("0.0", CultureInfo.CurrentCulture) + " dB" : StringResource.NotAvailable);
		}

		/// <summary>
		/// The coupler mic level falls by as much as its offset rises, and SaveCouplerValues takes
		/// the given value off the offset, so calibrator level − measured level makes the coupler
		/// mic read the calibrator level.
		/// </summary>
		private void saveButton_Click(object sender, EventArgs e)
		{
			double deviation = CalibratorLevel - couplerLevel.Value;
			OdsTrace.Instance.WriteInfo("CouplerMicCalibrationWizard: coupler mic reads " + couplerLevel.Value + " dB, deviation " + deviation);
			calibrationWizard.StopCalibration();
			calibrationWizard.Identity = technicianTextBox.Text;
			calibrationWizard.SaveCouplerValues(DateTime.Now, deviation);
			MessageBox.Show(this, StringResource.CalibrationIsSaved, Text);
			DialogResult = DialogResult.OK;
		}
	}
}
