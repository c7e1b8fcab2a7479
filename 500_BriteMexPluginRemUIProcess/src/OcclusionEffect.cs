/*
 * A dialog that runs an occlusion-effect measurement on one ear. It starts when the dialog is
 * shown and again on Start. State changes arrive from the measurement and are marshalled to the UI
 * thread. When the Finished state arrives, the dialog stops the measurement and shows the level.
 * Closing the dialog unsubscribes first and then stops any running measurement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// The occlusion-effect check on one ear: the measurement starts when the dialog opens (and on
    /// Start again); the client speaks while the state (voice too soft, too loud, in range, ...) is
    /// shown, and when it has finished the occlusion effect (in cB from the measurement) is shown in dB.
    /// </summary>
    public class OcclusionEffect : Form
    {
        private readonly IOcclusionEffectMeasurement measurement;
        private readonly Ear ear;
        private readonly Label stateLabel = new Label();
        private readonly Label resultLabel = new Label();
        private readonly Button startButton = new Button();
        /// <summary>
        /// True only while StartMeasurement succeeded and neither Finished nor closing has ended
        /// the run. It guards against calling StopMeasurement twice.
        /// </summary>
        private bool running;

        public OcclusionEffect(IOcclusionEffectMeasurement measurement, Ear ear)
        {
            this.measurement = measurement;
            this.ear = ear;
            // The title names the ear through the enum's ToString.
            Text = "Occlusion effect - " + ear;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 110);
            stateLabel.SetBounds(12, 12, 296, 20);
            resultLabel.SetBounds(12, 40, 296, 20);
            startButton.SetBounds(152, 75, 75, 25);
            startButton.Text = "Start";
            startButton.Click += (s, e) => start();
            Button closeButton = new Button { Location = new Point(233, 75), Size = new Size(75, 25), Text = "Close", DialogResult = DialogResult.Cancel };
            CancelButton = closeButton;
            Controls.AddRange(new Control[] { stateLabel, resultLabel, startButton, closeButton });
            // The subscription lives from construction until OnFormClosed.
            measurement.StateChanged += measurement_StateChanged;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting in OnShown, not in the constructor, ensures the handle exists for
            // BeginInvoke when the first state arrives.
            start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unsubscribing before stop keeps late states from updating a closed form.
            measurement.StateChanged -= measurement_StateChanged;
            stop();
            base.OnFormClosed(e);
        }

        private void start()
        {
            resultLabel.Text = string.Empty;
            ProbeStatus status = measurement.StartMeasurement(ear);
            // Any status other than ERROR_NONE means nothing runs. The status name is shown and
            // Start stays enabled for a retry.
            running = status == ProbeStatus.ERROR_NONE;
            stateLabel.Text = running ? OcclusionMeasurementState.Running.ToString() : status.ToString();
            startButton.Enabled = !running;
        }

        private void stop()
        {
            // StopMeasurement is called only for a run that actually started.
            if (running)
                measurement.StopMeasurement();
            running = false;
            startButton.Enabled = true;
        }

        // State changes come on the device's thread.
        private void measurement_StateChanged(OcclusionMeasurementState state, int occlusionLevel)
        {
            // BeginInvoke needs a window handle; states arriving before the handle exists or after
            // it is gone are dropped.
            if (!IsHandleCreated)
                return;
            BeginInvoke((MethodInvoker)delegate
            {
                stateLabel.Text = state.ToString();
                if (state == OcclusionMeasurementState.Finished)
                {
                    stop();
                    // The level arrives in tenths of a dB: 57 gives "5.7 dB" and -3 gives "-0.3
                    // dB". The decimal separator follows the current culture.
                    resultLabel.Text = (occlusionLevel / 10.0).ToString("0.0") + " dB";
                }
            });
        }
    }
}
