/*
 * Drives one calibration run in a modal dialog. Start, or the Shown event when AutoCalib is set,
 * calls StartCalibration, and the run ends through TubeCalibrationComplete, a failed start or the
 * closing of the dialog. The running flag makes StopCalibration tell the device to stop only when
 * a run was started, and Start is re-enabled every time. ShowTubeCalib copies the caller's prompt
 * flag into the check box before the modal loop and back out after it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// The probe tube calibration of the speech map: the probe tubes are held at the reference
    /// position while the calibration sound plays; the device tells the result
    /// (TubeCalibrationComplete). AutoCalib starts the calibration as soon as the dialog is shown.
    /// The prompt setting (ask before each speech map) can be changed here.
    /// </summary>
    public class ProbeTubeCalib : Form
    {
        private readonly ITubeCalibration tubeCalibration;
        private readonly PersistedConfiguration persistedConfiguration;
        private readonly Label state = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };
        private readonly CheckBox prompt = new CheckBox { Dock = DockStyle.Bottom, Height = 24 };
        private readonly Button start = new Button();
        private readonly Button close = new Button { DialogResult = DialogResult.OK };
        /// <summary>
        /// True from a start attempt until StopCalibration runs; it guards the call that stops the
        /// device.
        /// </summary>
        private bool running;

        public ProbeTubeCalib(ITubeCalibration tubeCalibration, PersistedConfiguration persistedConfiguration)
        {
            this.tubeCalibration = tubeCalibration;
            this.persistedConfiguration = persistedConfiguration;
            Text = OdsResourceManager.Instance.GetString("strTubeCalibration");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 170);

            state.Text = OdsResourceManager.Instance.GetString("strTubeCalibrationInstruction");
            prompt.Text = OdsResourceManager.Instance.GetString("strTubeCalibrationPrompt");
            start.Text = OdsResourceManager.Instance.GetString("strStart");
            close.Text = OdsResourceManager.Instance.GetString("strClose");
            start.Click += delegate { StartCalibration(); };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            buttons.Controls.Add(close);
            buttons.Controls.Add(start);
            Controls.Add(state);
            Controls.Add(prompt);
            Controls.Add(buttons);
            CancelButton = close;
            // Closing the dialog in any way ends a running calibration, so the device is not left
            // calibrating after the dialog is gone.
            FormClosing += delegate { StopCalibration(); };
            Shown += delegate
            {
                // Read at show time, so AutoCalib has to be set before ShowTubeCalib.
                if (AutoCalib)
                    StartCalibration();
            };
        }

        public string HelpNamespace { get; set; }

        public string HelpKeyword { get; set; }

        /// <summary>Start the calibration as soon as the dialog is shown.</summary>
        public bool AutoCalib { get; set; }

        public void ShowTubeCalib(IWin32Window owner, ref bool tubeCalibrationPrompt)
        {
            // The ref flag is read before the modal loop and written back after it, even when the
            // dialog is closed with Esc.
            prompt.Checked = tubeCalibrationPrompt;
            ShowDialog(owner);
            tubeCalibrationPrompt = prompt.Checked;
        }

        private void StartCalibration()
        {
            // With no calibration object, Start does nothing and stays enabled.
            if (tubeCalibration == null)
                return;
            start.Enabled = false;
            state.Text = OdsResourceManager.Instance.GetString("strCalibrating");
            // Both ears are always calibrated together.
            ProbeStatus status = tubeCalibration.StartCalibration(EarStates.Both);
            // Set before the status check so that the failure path below also sends the stop to
            // the device.
            running = true;
            if (status != ProbeStatus.OK)
            {
                StopCalibration();
                EarStates missing = EarStates.None;
                // The missing-ears output of MissingProbeString is discarded; only its message is
                // shown.
                state.Text = Shared.Vsm.Logic.DeviceManager.DeviceManagerBase.MissingProbeString(status, EarStates.Both, ref missing);
            }
        }

        private void StopCalibration()
        {
            if (running && tubeCalibration != null)
                tubeCalibration.StopCalibration();
            running = false;
            start.Enabled = true;
        }

        /// <summary>The device's result of the tube calibration.</summary>
        public void TubeCalibrationComplete(TubeCalibrationResult result)
        {
            // The result may arrive on another thread, so the call is re-posted to the UI thread
            // without waiting, and the controls are only touched there.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<TubeCalibrationResult>(TubeCalibrationComplete), result);
                return;
            }
            StopCalibration();
            // Any result other than Success shows the failure text with the result value filled
            // in.
            state.Text = result == TubeCalibrationResult.Success
                ? OdsResourceManager.Instance.GetString("strTubeCalibrationDone")
                : String.Format(OdsResourceManager.Instance.GetString("strTubeCalibrationFailed"), result);
        }
    }
}
