/*
 * Runs the environment measurements in a dialog and fills a read-only report when they end. The
 * constructor hooks the wizard's progress and status events, OnShown starts the measurements, and
 * OnFormClosed unhooks the events. Both handlers marshal their work onto the form with
 * BeginInvoke. The report is built only when the final noise test reports Done, and it reads the
 * sweep and noise results that the wizard has stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.SoundCardIO;

namespace BriteMex.Drivers.AuricalHit.Ui.MicCalibration
{
	/// <summary>
	/// The HIT box's environment check: CalibrationWizard.MakeEnvironmentMeasurements runs the
	/// front 90 and back 70 sweeps and 30 s of background noise; the report gives the swept
	/// levels and the noise's mean and peak (reference mic) at the octave frequencies.
	/// </summary>
	public class EnvironmentWizardDialog : CalibrationDialog
	{
		/// <summary>
		/// These are the report rows. Each value is taken from the nearest sweep point or noise
		/// band, so no entry has to match exactly.
		/// </summary>
		private static readonly double[] octaves = { 125, 250, 500, 1000, 2000, 4000, 8000 };

		private readonly ProgressBar progressBar = new ProgressBar();

		private readonly Label statusLabel = new Label();

		private readonly TextBox reportTextBox = new TextBox();

		/// <summary>
		/// Opens the dialog on the given device; with no HIT box connected only the no-connection
		/// warning is shown.
		/// </summary>
		public static void StartWizard(SupportedDevices device, IWin32Window owner)
		{
			ShowOnDevice(device, owner, StringResource.ValidationNoConnection, wizard => new EnvironmentWizardDialog(wizard));
		}

		private EnvironmentWizardDialog(CalibrationWizard wizard) : base(wizard, StringResource.EnvironmentTitle, 360)
		{
			progressBar.SetBounds(12, 12, 396, 20);
			statusLabel.SetBounds(12, 40, 396, 20);
			statusLabel.Text = StringResource.TestOngoing;
			reportTextBox.SetBounds(12, 66, 396, 250);
			reportTextBox.Multiline = true;
			reportTextBox.ReadOnly = true;
			reportTextBox.ScrollBars = ScrollBars.Vertical;
			Button closeButton = CreateButton("Close", 333, 325);
			closeButton.DialogResult = DialogResult.Cancel;
			CancelButton = closeButton;
			Controls.AddRange(new Control[] { progressBar, statusLabel, reportTextBox, closeButton });

			calibrationWizard.TestPercentDone += calibrationWizard_TestPercentDone;
			calibrationWizard.Status += calibrationWizard_Status;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Measurements start here rather than in the constructor, so the window handle already
			// exists and the IsHandleCreated checks pass when the first callbacks arrive.
			calibrationWizard.MakeEnvironmentMeasurements();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Unhooking here stops the wizard from calling into a form that has closed.
			calibrationWizard.TestPercentDone -= calibrationWizard_TestPercentDone;
			calibrationWizard.Status -= calibrationWizard_Status;
			base.OnFormClosed(e);
		}

		// Progress and status come on the device's thread.
		private void calibrationWizard_TestPercentDone(int percent)
		{
			if (IsHandleCreated)
				BeginInvoke((Action)delegate { progressBar.Value = percent; });
		}

		private void calibrationWizard_Status(CalibrationTest test, DeviceStatus status)
		{
			// Started has nothing to show. Without a handle BeginInvoke would throw, so the update
			// is dropped instead.
			if (!IsHandleCreated || status == DeviceStatus.Started)
			{
				return;
			}
			BeginInvoke((Action)delegate
			{
				// Done from the sweeps is ignored, and only TestFftNoise's Done fills the report.
				// Aborted or failed statuses from any test are still shown in the label.
				if (status == DeviceStatus.Done && test != CalibrationTest.TestFftNoise)
					return;
				statusLabel.Text = Helper.TestToString(test) + ": " + (status == DeviceStatus.Done ? StringResource.TestDone : status == DeviceStatus.Aborted ? StringResource.TestAborted : StringResource.TestFailed);
				if (status == DeviceStatus.Done)
					reportTextBox.Text = report();
			});
		}

		private string report()
		{
			StringBuilder text = new StringBuilder(StringResource.EnvironmentReport + Environment.NewLine);
			appendSweep(text, CalibrationTest.FrontPoint90, calibrationWizard.MeasFreqRespFront90);
			appendSweep(text, CalibrationTest.BackPoint70, calibrationWizard.MeasFreqRespBack70);
			text.AppendLine().AppendLine(Helper.TestToString(CalibrationTest.BackgroundNoise) + ", " + StringResource.RefMic + ", " + StringResource.MeanAndPeak);
			Tuple<double[], double[]> sum = calibrationWizard.MeasFftNoiseSqSum;
			Tuple<double[], double[]> peak = calibrationWizard.MeasFftNoisePeak;
			foreach (double octave in octaves)
			{
				// Picks the IsoR80Fm index whose centre is closest in ratio, meaning the smallest
				// |ln(f/octave)|; for example, the 1000 Hz row takes the band centred nearest 1000
				// Hz. The squared sum is divided by MeasFftNoiseSqSumCount to form a mean before
				// AbsSqTodB, while the peak is printed as stored.
				int band = DspLib.IsoR80Fm.Select((f, i) => new { f, i }).OrderBy(b => Math.Abs(Math.Log(b.f / octave))).First().i;
				text.AppendLine(string.Format(CultureInfo.CurrentCulture, "{0} Hz: {1:0.0} / {2:0.0} dB", octave, DspLib.AbsSqTodB(sum.Item1[band] / calibrationWizard.MeasFftNoiseSqSumCount), peak.Item1[band]));
			}
			return text.ToString();
		}

		private static void appendSweep(StringBuilder text, CalibrationTest test, List<FrequencyPoint> points)
		{
			text.AppendLine().AppendLine(Helper.TestToString(test) + ", " + StringResource.FreqResp);
			foreach (double octave in octaves)
			{
				// Takes the nearest point by log ratio and prints it only when |ln| < 0.1, about
				// ±10 %. For the 1000 Hz row, a 1050 Hz point gives 0.049 and prints, but a 1200
				// Hz point gives 0.18 and the row is left out. An empty list gives null, so no row
				// is written.
				FrequencyPoint point = points.OrderBy(p => Math.Abs(Math.Log(p.Freq / octave))).FirstOrDefault();
				if (point != null && Math.Abs(Math.Log(point.Freq / octave)) < 0.1)
					text.AppendLine(string.Format(CultureInfo.CurrentCulture, "{0} Hz: {1:0.0} dB", octave, point.Output));
			}
		}
	}
}
