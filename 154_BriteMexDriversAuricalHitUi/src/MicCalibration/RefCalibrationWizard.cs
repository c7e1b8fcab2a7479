using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.AuricalHit.Ui.MicCalibration
{
	/// <summary>
	/// Re-calibrates the reference microphone of the HIT box against its coupler microphone:
	/// CalibrationWizard.StartRefMicCalibration plays 1 kHz on the front speaker and reports the
	/// levels of both microphones at 1 kHz (ref mic first, channel 1 of the box); Save stores the
	/// reference offset that makes the ref mic read what the coupler mic reads.
	/// </summary>
	public class RefCalibrationWizard : CalibrationDialog
	{
		private readonly Label refLevelLabel = new Label();

		private readonly Label couplerLevelLabel = new Label();

		private readonly Label statusLabel = new Label();

		private readonly Button saveButton = CreateButton("Save", 252, 150);

		private double? refLevel;

		private double? couplerLevel;

		/// <summary>
		/// Opens the wizard as a dialog on the given device; with no HIT box connected only the
		/// no-connection warning is shown.
		/// </summary>
		public static void StartWizard(SupportedDevices device, IWin32Window owner)
		{
			if (!SoundCardCheck.HelpNotDefault())
			{
				return;
			}
			ShowOnDevice(device, owner, StringResource.CalibrationNoConnection, wizard => new RefCalibrationWizard(wizard));
		}

		/// <summary>
		/// The ref mic level falls by as much as its 1 kHz offset rises (AuricalHitDevice's
		/// calibration takes the offset off the raw level), so adding the difference ref − coupler
		/// to the old offset makes the ref mic read the coupler mic's level.
		/// </summary>
		public static double NewRefMicOffset(double oldOffset, double refLevel, double couplerLevel)
		{
			return oldOffset + refLevel - couplerLevel;
		}

		private RefCalibrationWizard(CalibrationWizard wizard) : base(wizard, StringResource.RefMicCalibrationTitle, 190)
		{
			Label dateLabel = new Label
			{
				Location = new Point(12, 12),
				Size = new Size(396, 20),
				Text = StringResource.RefMicDateOfCalibration + ": " + DateTime.Now.ToShortDateString()
			};
			refLevelLabel.Location = new Point(12, 42);
			refLevelLabel.Size = new Size(396, 20);
			couplerLevelLabel.Location = new Point(12, 66);
			couplerLevelLabel.Size = new Size(396, 20);
			statusLabel.Location = new Point(12, 96);
			statusLabel.Size = new Size(396, 40);
			statusLabel.Text = StringResource.CalibrationOngoing;
			saveButton.Enabled = false;
			saveButton.Click += saveButton_Click;
			Button cancelButton = CreateButton("Cancel", 333, 150);
			cancelButton.DialogResult = DialogResult.Cancel;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { dateLabel, refLevelLabel, couplerLevelLabel, statusLabel, saveButton, cancelButton });
			showLevels();

			calibrationWizard.NewVuMeterValues += calibrationWizard_NewVuMeterValues;
			calibrationWizard.Status += calibrationWizard_Status;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			calibrationWizard.StartRefMicCalibration();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			calibrationWizard.NewVuMeterValues -= calibrationWizard_NewVuMeterValues;
			calibrationWizard.Status -= calibrationWizard_Status;
			base.OnFormClosed(e);
		}

		// Meter values and status come on the device's thread.
		private void calibrationWizard_NewVuMeterValues(double refMicLevel, double couplerMicLevel)
		{
			if (!IsHandleCreated)
			{
				return;
			}
			BeginInvoke((Action)delegate
			{
				refLevel = refMicLevel;
				couplerLevel = couplerMicLevel;
				showLevels();
				statusLabel.Text = StringResource.ClickSaveToUseThisCalibration;
				saveButton.Enabled = true;
			});
		}

		private void calibrationWizard_Status(CalibrationTest test, DeviceStatus status)
		{
			if (test != CalibrationTest.TestRefMicCalibration || status != DeviceStatus.Failed || !IsHandleCreated)
			{
				return;
			}
			BeginInvoke((Action)delegate
			{
				statusLabel.Text = StringResource.CalibrationFailedUnknown;
				saveButton.Enabled = false;
			});
		}

		private void showLevels()
		{
			refLevelLabel.Text = StringResource.RefMic + ": " + formatLevel(refLevel);
			couplerLevelLabel.Text = StringResource.CouplerMic + ": " + formatLevel(couplerLevel);
		}

		private static string formatLevel(double? level)
		{
			return level.HasValue ? level.Value.ToString("0.0", CultureInfo.CurrentCulture) + " dB" : StringResource.NotAvailable;
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			double oldOffset = calibrationWizard.Info.GetMic1kHzOffset(HitBoxMicrophone.ReferenceMic);
			double newOffset = NewRefMicOffset(oldOffset, refLevel.Value, couplerLevel.Value);
			OdsTrace.Instance.WriteInfo("RefCalibrationWizard: ref mic offset " + oldOffset + " -> " + newOffset);
			calibrationWizard.StopCalibration();
			calibrationWizard.SaveRefValues(DateTime.Now, newOffset);
			MessageBox.Show(this, StringResource.CalibrationIsSaved, Text);
			DialogResult = DialogResult.OK;
		}
	}
}
