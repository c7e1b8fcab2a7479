/*
 * Builds the speaker calibration wizard pages and a shared helper for their colours and text
 * labels. The first page hands the chosen mode to the wizard behind ISpeakerCalib. In manual mode
 * a setup page comes next, then one page per ear where the user's meter reading drives the offset
 * calculation. In automatic mode the result page starts the calibration and is called back through
 * its Set methods with progress, warnings and offsets. Cancel on any page reports Cancelled, after
 * stopping the calibration on the pages that run one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationCalibration
{
    /// <summary>The look the calibration pages share (as the other VSM wizard pages).</summary>
    internal static class SpeakerCalibPages
    {
        internal static void Style(Control page)
        {
            page.BackColor = Color.FromArgb(71, 111, 214);
            page.ForeColor = Color.White;
        }

        /// <summary>
        /// Adds the label before returning it, so the order of calls sets the layout: among docked
        /// controls, later ones sit further out. The last Top label therefore ends up highest, and
        /// a Fill label added first takes the space left over.
        /// </summary>
        internal static Label Text(Control page, DockStyle dock)
        {
            var label = new Label { Dock = dock, AutoSize = false, Height = 60 };
            page.Controls.Add(label);
            return label;
        }
    }

    /// <summary>
    /// First page of the speaker calibration: automatic (the VSM device's probes measure the
    /// speakers) or manual (a sound level meter). The choice goes to the wizard (UseVsm), which
    /// shows the pages of that way.
    /// </summary>
    public class SpeakerCalib1 : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly ISpeakerCalib speakerCalib;
        /// <summary>
        /// Automatic starts checked, so pressing Next without making a choice picks the automatic
        /// way.
        /// </summary>
        private readonly RadioButton automatic = new RadioButton { Dock = DockStyle.Top, Checked = true };
        private readonly RadioButton manual = new RadioButton { Dock = DockStyle.Top };

        public SpeakerCalib1(ISpeakerCalib speakerCalib, PersistedConfiguration persistedConfiguration, string helpNameSpace, string helpKeyword)
        {
            this.speakerCalib = speakerCalib;
            // Added in the order manual, automatic, then the intro label, which stacks them from
            // the top as intro, automatic, manual.
            Controls.Add(manual);
            Controls.Add(automatic);
            SpeakerCalibPages.Text(this, DockStyle.Top).Text = OdsResourceManager.Instance.GetString("strSpeakerCalibIntro");
            SpeakerCalibPages.Style(this);
            automatic.Text = String.Format(OdsResourceManager.Instance.GetString("strAutomaticCalibration"), persistedConfiguration.SelectedDeviceTypeDisplayName);
            manual.Text = OdsResourceManager.Instance.GetString("strManualCalibration");
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = OdsResourceManager.Instance.GetString("strSpeakerCalib");
        }

        /// <summary>
        /// First page, so Previous is never offered.
        /// </summary>
        public override bool PreviousEnabled
        {
            get { return false; }
        }

        public override bool Next()
        {
            // The choice is written only when the user moves on, so leaving by Cancel changes
            // nothing.
            speakerCalib.UseVsm = automatic.Checked;
            return true;
        }

        public override void Cancel()
        {
            speakerCalib.Cancelled();
        }
    }

    /// <summary>Manual calibration: how to set up the sound level meter.</summary>
    public class SpeakerCalib2Manual : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly ISpeakerCalib speakerCalib;

        public SpeakerCalib2Manual(ISpeakerCalib speakerCalib, string helpNameSpace, string helpKeyword)
        {
            this.speakerCalib = speakerCalib;
            SpeakerCalibPages.Text(this, DockStyle.Fill).Text = OdsResourceManager.Instance.GetString("strManualCalibrationSetup");
            SpeakerCalibPages.Style(this);
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = OdsResourceManager.Instance.GetString("strSpeakerCalib");
        }

        public override void Cancel()
        {
            speakerCalib.Cancelled();
        }
    }

    /// <summary>
    /// Manual calibration of one speaker: the calibration sound plays on the ear's speaker, the
    /// user enters the level the sound level meter shows (dB SPL) and Next works out the
    /// speaker's offset from it.
    /// </summary>
    public class SpeakerCalib3Manual : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly ISpeakerCalib speakerCalib;
        private readonly EarStates ear;
        /// <summary>
        /// Accepts readings from 0 to 130 with one decimal in steps of 0.5, starting at 60.
        /// </summary>
        private readonly NumericUpDown level = new NumericUpDown { Dock = DockStyle.Top, Minimum = 0, Maximum = 130, DecimalPlaces = 1, Increment = 0.5m, Value = 60 };
        private readonly Label result;

        public SpeakerCalib3Manual(ISpeakerCalib speakerCalib, string helpNameSpace, string helpKeyword, EarStates ear, bool configurationWizard, DeviceConfiguration devices)
        {
            this.speakerCalib = speakerCalib;
            this.ear = ear;
            result = SpeakerCalibPages.Text(this, DockStyle.Fill);
            Controls.Add(level);
            SpeakerCalibPages.Text(this, DockStyle.Top).Text = OdsResourceManager.Instance.GetString(ear == EarStates.Left ? "strHoldSlmLeft" : "strHoldSlmRight");
            SpeakerCalibPages.Style(this);
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = OdsResourceManager.Instance.GetString("strSpeakerCalib");
        }

        public override void Activate()
        {
            result.Text = string.Empty;
            // Passes false where the result page passes true in automatic mode, with this page as
            // the third argument.
            speakerCalib.StartCalibration(false, ear, this);
            base.Activate();
        }

        public override bool Next()
        {
            // The reading is passed in tenths as an int, so 72.5 gives 725; the (int) cast
            // truncates toward zero.
            speakerCalib.CurrentSpl = (int)(level.Value * 10);
            SpeakerCalibrationResult calibrationResult = speakerCalib.CalculateNewSpeakerCalibrationOffset(ear);
            // On clipping or a level too low, the page shows the failure text and stays open with
            // the calibration still running, so the user can enter a new reading; any other result
            // moves on.
            if (calibrationResult == SpeakerCalibrationResult.Clipping || calibrationResult == SpeakerCalibrationResult.LevelTooLow)
            {
                result.Text = OdsResourceManager.Instance.GetString("strCalibFailed");
                return false;
            }
            // The sound is stopped before the wizard is told that this ear's manual calibration is
            // complete.
            speakerCalib.StopCalibration();
            speakerCalib.ManualSpeakerCalibComplete();
            return true;
        }

        public override bool Back()
        {
            // Going back stops the sound; Activate starts it again if the page is shown anew.
            speakerCalib.StopCalibration();
            return true;
        }

        public override void Cancel()
        {
            speakerCalib.StopCalibration();
            speakerCalib.Cancelled();
        }
    }

    /// <summary>
    /// The result page: in automatic mode it runs the calibration of the speakers when shown;
    /// the wizard then sets the offsets found or tells what went wrong. Finish stores the offsets.
    /// </summary>
    public class SpeakerCalib3 : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly ISpeakerCalib speakerCalib;
        private readonly EarStates ear;
        private readonly DeviceConfiguration devices;
        private readonly Label state;
        private readonly Label offsets;
        /// <summary>
        /// Becomes true once offsets arrive, and is the value FinishEnabled reports.
        /// </summary>
        private bool complete;

        public SpeakerCalib3(ISpeakerCalib speakerCalib, string helpNameSpace, string helpKeyword, EarStates ear, DeviceConfiguration devices, PersistedConfiguration persistedConfiguration)
        {
            this.speakerCalib = speakerCalib;
            this.ear = ear;
            this.devices = devices;
            offsets = SpeakerCalibPages.Text(this, DockStyle.Fill);
            state = SpeakerCalibPages.Text(this, DockStyle.Top);
            SpeakerCalibPages.Style(this);
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = OdsResourceManager.Instance.GetString("strSpeakerCalib");
        }

        public bool AutomaticMode { get; set; }

        public override void Activate()
        {
            base.Activate();
            // Outside automatic mode, Activate starts nothing and leaves the texts as they were.
            if (AutomaticMode)
            {
                complete = false;
                offsets.Text = string.Empty;
                state.Text = OdsResourceManager.Instance.GetString("strCalibrating");
                // complete is reset before OnBtnEnableChanged so that Finish stays disabled while
                // the calibration runs.
                OnBtnEnableChanged();
                speakerCalib.StartCalibration(true, ear, this);
            }
        }

        private void Show(string text)
        {
            // Calls may arrive from another thread; in that case the call is reposted to the UI
            // thread with BeginInvoke and this call returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(Show), text);
                return;
            }
            state.Text = text;
        }

        public void SetOffsets(double offsetLeft, double offsetRight)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<double, double>(SetOffsets), offsetLeft, offsetRight);
                return;
            }
            // complete is set before OnBtnEnableChanged so that Finish turns on together with the
            // offsets.
            complete = true;
            // The status is replaced only while it still shows the strCalibrating text, so an
            // earlier warning such as limited amplification stays visible.
            if (state.Text == OdsResourceManager.Instance.GetString("strCalibrating"))
                state.Text = OdsResourceManager.Instance.GetString("strCalibComplete");
            // With a single speaker only the left offset is shown; a null device configuration is
            // shown as two speakers.
            offsets.Text = devices != null && devices.SingleSpeaker
                ? String.Format(OdsResourceManager.Instance.GetString("strOffsetSingle"), offsetLeft)
                : String.Format(OdsResourceManager.Instance.GetString("strOffsets"), offsetLeft, offsetRight);
            OnBtnEnableChanged();
        }

        public void SetLevelTooLow()
        {
            Show(OdsResourceManager.Instance.GetString("strLevelTooLow"));
        }

        public void SetLevelUnstable()
        {
            Show(OdsResourceManager.Instance.GetString("strLevelUnstable"));
        }

        public void SetFaultyMicrophone(EarStates faultyMicrophones)
        {
            Show(String.Format(OdsResourceManager.Instance.GetString("strFaultyMicrophone"), faultyMicrophones));
        }

        public void SetCalibFailed()
        {
            // Clears complete so that FinishEnabled reports false after a failure.
            complete = false;
            Show(OdsResourceManager.Instance.GetString("strCalibFailed"));
        }

        public void SetLimitedAmp(bool veryLimited)
        {
            Show(OdsResourceManager.Instance.GetString(veryLimited ? "strVeryLimitedAmplification" : "strLimitedAmplification"));
        }

        public void RoomCalibrationVULevelsToDifferent()
        {
            Show(OdsResourceManager.Instance.GetString("strVuLevelsTooDifferent"));
        }

        public override bool NextEnabled
        {
            // Next is never offered here; once complete is true, Finish is the way forward.
            get { return false; }
        }

        public override bool FinishEnabled
        {
            get { return complete; }
        }

        public override bool Finish()
        {
            // Saving is done by the wizard; the page only triggers it and then closes.
            speakerCalib.SaveCalibration();
            return true;
        }

        public override void Cancel()
        {
            speakerCalib.StopCalibration();
            speakerCalib.Cancelled();
        }
    }
}
