/*
 * A modeless progress dialog for a calibration or reset, driven by the code doing the work. The
 * caller shows it with ShowMe, updates it through SetActiveSpeaker and SetProgressPercent, then
 * calls FinishedCalib or FinishedReset. Each update pumps messages so the dialog repaints while
 * the UI thread is busy. Until the work is finished, the button raises Abort; after that, the same
 * button closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvetro.AURICALCalibSoundCard.Logic;
using Jalvetro.AURICALCalibSoundCard.UI.Properties;

namespace Jalvetro.AURICALCalibSoundCard.UI
{
    /// <summary>
    /// Progress of a calibration or reset: the speaker being calibrated, a progress bar and an Abort button that
    /// becomes Close when the work is finished.
    /// </summary>
    public class WaitDialog : Form
    {
        private readonly Label labelSpeaker = new Label { Location = new Point(12, 12), Size = new Size(300, 20) };
        private readonly Label labelResult = new Label { Location = new Point(12, 36), Size = new Size(300, 20) };
        private readonly ProgressBar progressBar = new ProgressBar { Location = new Point(12, 60), Size = new Size(300, 20) };
        private readonly Button buttonAbort = new Button { Location = new Point(237, 90), Size = new Size(75, 23), Text = Resources.Button_Abort };
        /// <summary>
        /// Becomes true in Finish and never goes back, so a finished dialog closes on the next
        /// click instead of aborting.
        /// </summary>
        private bool finished;

        /// <summary>Raised when the user aborts the work in progress.</summary>
        public event Action Abort;

        public WaitDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With no control box, the dialog closes only through the button or CloseMe.
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(324, 125);
            Controls.AddRange(new Control[] { labelSpeaker, labelResult, progressBar, buttonAbort });
            buttonAbort.Click += buttonAbort_Click;
        }

        public void ShowMe(Form owner, string title)
        {
            Text = title;
            labelResult.Text = Resources.Msg_PleaseWait;
            // Shown modeless, so ShowMe returns and the caller can run the work. DoEvents paints
            // the dialog before that work starts.
            Show(owner);
            Application.DoEvents();
        }

        public void SetActiveSpeaker(SpeakerNb speaker)
        {
            switch (speaker)
            {
                case SpeakerNb.Speaker1:
                    labelSpeaker.Text = Resources.Msg_CalibSpk1;
                    break;
                case SpeakerNb.Speaker2:
                    labelSpeaker.Text = Resources.Msg_CalibSpk2;
                    break;
                case SpeakerNb.PMM:
                    labelSpeaker.Text = Resources.Msg_CalibSpk3;
                    break;
                default:
                    labelSpeaker.Text = "";
                    break;
            }
            Application.DoEvents();
        }

        public void SetProgressPercent(int percent)
        {
            // Clamped to 0 through 100, the default range of a ProgressBar, which throws outside
            // it. For example, 130 shows as 100 and -5 as 0.
            progressBar.Value = Math.Max(0, Math.Min(100, percent));
            Application.DoEvents();
        }

        public void FinishedCalib(SpeakerNb speakers)
        {
            Finish(Resources.Msg_CalibPerformed);
        }

        public void FinishedReset()
        {
            Finish(Resources.Msg_EQapplied);
        }

        public void CloseMe()
        {
            Close();
        }

        /// <summary>
        /// Does not close the dialog; the user closes it with the relabelled button.
        /// </summary>
        private void Finish(string text)
        {
            finished = true;
            labelSpeaker.Text = "";
            labelResult.Text = text;
            progressBar.Value = 100;
            buttonAbort.Text = Resources.Button_Close;
        }

        private void buttonAbort_Click(object sender, EventArgs e)
        {
            // Before the work is finished and with no Abort subscriber, a click does nothing.
            if (finished)
                Close();
            else if (Abort != null)
                Abort();
        }
    }
}
