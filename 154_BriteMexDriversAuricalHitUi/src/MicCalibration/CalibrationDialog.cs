using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.AuricalHit.Ui.MicCalibration
{
	/// <summary>
	/// The HIT box's calibration dialogs (reference mic, coupler mic, environment check): a fixed
	/// dialog on the device's CalibrationWizard, opened only while the box is connected; the device
	/// wizard closes it when the box is disconnected, and closing it stops the calibration.
	/// </summary>
	public class CalibrationDialog : Form
	{
		protected readonly CalibrationWizard calibrationWizard;

		protected CalibrationDialog(CalibrationWizard wizard, string title, int height)
		{
			calibrationWizard = wizard;
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, height);
			calibrationWizard.WizForm = this;
		}

		/// <summary>
		/// Opens the dialog that create makes on the given device; with no HIT box connected only
		/// the no-connection warning is shown.
		/// </summary>
		protected static void ShowOnDevice(SupportedDevices device, IWin32Window owner, string noConnection, Func<CalibrationWizard, Form> create)
		{
			using (CalibrationWizard wizard = new CalibrationWizard(device))
			{
				if (!wizard.Connected)
				{
					ExceptionHandler.ShowWarningDialog(StringResource.Warning, noConnection, owner);
					return;
				}
				using (Form form = create(wizard))
				{
					form.ShowDialog(owner);
				}
			}
		}

		protected static Button CreateButton(string text, int x, int y)
		{
			return new Button { Location = new Point(x, y), Size = new Size(75, 25), Text = text };
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			calibrationWizard.StopCalibration();
			calibrationWizard.WizForm = null;
			base.OnFormClosed(e);
		}
	}
}
