/*
 * Holds what the pages share and builds three pages for one speaker: two text pages and a last
 * page that runs the room calibration. The calibration page reserves the service connection,
 * subscribes to CalibrationEnded and starts the run on the secondary or primary sound control by
 * flag; the end event, a start failure and Cancel all go through EndRun, which unsubscribes and
 * releases the connection. The result is stored only when Next or Finish is taken, and the
 * secondarySpeakerFollows callback decides which of the two the page offers.
 */
using System;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.ConfigurationCalibration
{
    /// <summary>
    /// The speaker (room) calibration wizard of one speaker: set-up page, position page and the page that
    /// runs the service's room calibration and stores its result.
    /// </summary>
    public class SpeakerCalibrationWizard
    {
        private readonly Configuration configuration;
        private readonly ISpeakerRoomCalibration calibration;
        private readonly RemServiceInterface service;
        /// <summary>
        /// Invoked on every button-state query, so its answer is read fresh each time.
        /// </summary>
        private readonly Func<bool> secondarySpeakerFollows;

        public SpeakerCalibrationWizard(Configuration configuration, ISpeakerRoomCalibration calibration, RemServiceInterface service, Func<bool> secondarySpeakerFollows)
        {
            this.configuration = configuration;
            this.calibration = calibration;
            this.service = service;
            this.secondarySpeakerFollows = secondarySpeakerFollows;
        }

        public string HelpNameSpace { get; set; }
        public string HelpKeyWord { get; set; }

        /// <summary>
        /// Every call builds new pages; only the third is a calibration page, and all three share
        /// the secondarySpeaker flag.
        /// </summary>
        public BriteMex.Utility.ControlCollection GetWizardPages(bool configurationWizard, bool secondarySpeaker)
        {
            var pages = new BriteMex.Utility.ControlCollection();
            pages.Add(new SpeakerCalibrationPage(this, ResourceStrings.strRoomCalibSetup, false, secondarySpeaker));
            pages.Add(new SpeakerCalibrationPage(this, ResourceStrings.strRoomCalibPosition, false, secondarySpeaker));
            pages.Add(new SpeakerCalibrationPage(this, ResourceStrings.strRoomCalibStart, true, secondarySpeaker));
            return pages;
        }

        private class SpeakerCalibrationPage : WizardBase
        {
            private readonly SpeakerCalibrationWizard wizard;
            private readonly bool calibrationPage;
            private readonly bool secondarySpeaker;
            private readonly Label label = new Label { Dock = DockStyle.Fill };
            private readonly Button start = new Button { Dock = DockStyle.Bottom, Text = ResourceStrings.strStart };
            /// <summary>
            /// calibrated gates Next and Finish, while running blocks Previous and tells Cancel
            /// whether there is a run to abort.
            /// </summary>
            private bool calibrated;
            private bool running;

            public SpeakerCalibrationPage(SpeakerCalibrationWizard wizard, string text, bool calibrationPage, bool secondarySpeaker)
            {
                this.wizard = wizard;
                this.calibrationPage = calibrationPage;
                this.secondarySpeaker = secondarySpeaker;
                label.Text = text;
                Controls.Add(label);
                if (calibrationPage)
                {
                    Controls.Add(start);
                    start.Click += Start_Click;
                }
                SetHelp(Controls, wizard.HelpNameSpace, wizard.HelpKeyWord);
            }

            private void Start_Click(object sender, EventArgs e)
            {
                // Cleared first so a repeated run that fails leaves Next and Finish disabled.
                calibrated = false;
                try
                {
                    // If the connection cannot be kept, the throw sends control to the catch,
                    // which shows the disconnected message on the page.
                    if (!wizard.service.RetainFreeFitConnection(this))
                        throw new Exception(ResourceStrings.strTubeCalibDisconnected);
                    running = true;
                    start.Enabled = false;
                    label.Text = ResourceStrings.strCalibrating;
                    // Subscribed before PerformCalibration so an end raised during the call is not
                    // missed; EndRun removes it again so repeated starts do not stack handlers.
                    wizard.calibration.CalibrationEnded += Calibration_CalibrationEnded;
                    wizard.calibration.PerformCalibration(secondarySpeaker ? wizard.service.PlayerControl.SecondarySoundControl : wizard.service.PlayerControl.SoundControl,
                        wizard.configuration.PersistedConfiguration, wizard.configuration.ReadOnly, secondarySpeaker);
                }
                catch (Exception ex)
                {
                    EndRun();
                    label.Text = ex.Message;
                }
                // Runs after both success and failure so the wizard re-reads the button states
                // once running has changed.
                OnBtnEnableChanged();
            }

            private void Calibration_CalibrationEnded(object sender, EventArgs<CalibrationResult> e)
            {
                // The run is ended before the result is read, so Start is enabled again for a
                // retry whether or not the calibration succeeded.
                EndRun();
                calibrated = e.Value.Success;
                label.Text = calibrated ? ResourceStrings.strRoomCalibSuccess : e.Value.ErrorMessage;
                OnBtnEnableChanged();
            }

            private void EndRun()
            {
                wizard.calibration.CalibrationEnded -= Calibration_CalibrationEnded;
                running = false;
                start.Enabled = true;
                wizard.service.ReleaseFreeFitConnection();
            }

            public override bool PreviousEnabled { get { return !running; } }
            /// <summary>
            /// On the calibration page Next needs success and a following speaker page, Finish
            /// needs success and none; the text pages always allow Next.
            /// </summary>
            public override bool NextEnabled { get { return !calibrationPage || (calibrated && wizard.secondarySpeakerFollows()); } }
            public override bool FinishEnabled { get { return calibrationPage && calibrated && !wizard.secondarySpeakerFollows(); } }

            public override bool Next()
            {
                // Only the calibration page stores a result; text pages store nothing.
                if (calibrationPage)
                    wizard.calibration.StoreCalibration();
                return true;
            }

            public override bool Finish()
            {
                return Next();
            }

            public override void Cancel()
            {
                // Only an active run is aborted; EndRun then drops the handler so a late end event
                // no longer touches the page.
                if (running)
                {
                    wizard.calibration.Abort();
                    EndRun();
                }
            }
        }
    }
}
