/*
 * Runs the application as a tray icon whose own window stays hidden. A context menu on the notify
 * icon sends calibration, settings, sound-level and exit requests to a shared UI_Logic instance
 * made in the constructor. A single left click starts a timer set to the system double-click time.
 * If a double click arrives first, the timer is cancelled and the sound-level form opens;
 * otherwise the tick pops up the menu. SetState enables or disables the menu items, and the SLM
 * item's flag also gates the double-click shortcut.
 */
namespace Jalvetro.AURICALCalibSoundCard.UI
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Jalvetro.AURICALCalibSoundCard.Logic;
    using Jalvetro.AURICALCalibSoundCard.UI.Properties;

    public partial class FormMain : Form
    {
        /// <summary>
        /// Static, so it is shared by every FormMain instance; only the constructor taking a flag
        /// assigns it, and the menu and closing handlers all call through it.
        /// </summary>
        private static UI_Logic _uiLogic;
        readonly bool conditional;
        public string assemblyName;

        public FormMain(bool conditional)
        {
            this.conditional = conditional;
            // Takes the text before the first dot of the process's friendly name, e.g. "Tool.exe"
            // gives "Tool"; it fills the window title, tooltip and balloon title.
            this.assemblyName = AppDomain.CurrentDomain.FriendlyName.Split('.')[0];
            // Must run before the timer interval is set, because click_timer is created inside it.
            this.InitializeComponent();
            this.Text = string.Format(Resources.NotifyIconToolTip, assemblyName);
            // With the interval equal to the system double-click time, the tick only fires when no
            // second click followed in time.
            this.click_timer.Interval = SystemInformation.DoubleClickTime;

            var formSettings = new FormSettings();
            var formSPL = new FormSPL();

            // The settings and SPL forms are created once here and handed to UI_Logic, which shows
            // them later.
            _uiLogic = new UI_Logic(this, formSettings, formSPL);
            
        }

        /// <summary>
        /// Builds the controls only; conditional stays false, assemblyName stays null and _uiLogic
        /// is not assigned here.
        /// </summary>
        public FormMain()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Keeps the main form off screen and out of the taskbar so that only the notify icon
            // is seen.
            this.Visible = false;

            this.ShowInTaskbar = false;

            this.notifyIcon.BalloonTipTitle = string.Format(Resources.NotifyIconToolTip, assemblyName);
            this.notifyIcon.Text = string.Format(Resources.NotifyIconToolTip, assemblyName);

            this.notifyIcon.Visible = true;           

            // A start with the CONDITIONAL argument stays quiet; any other start shows the balloon
            // for 3000 ms.
            if (!conditional)
            {
                this.notifyIcon.ShowBalloonTip(3000);
            }

            base.OnLoad(e);
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including the one from the exit item, so the Enable value set
            // there is written by Save.
            _uiLogic.Disconnect();
            Configuration.Save();
        }

        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button starts the timer; the right button opens the assigned context
            // menu through NotifyIcon itself.
            if (e.Button == MouseButtons.Left)
            {
                this.click_timer.Start();
            }           
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // Cancels the pending single-click tick so the menu does not also pop up after the
            // double click.
            this.click_timer.Stop();
            this.click_timer.Enabled = false;
            // In the ShowSetting and PerformCalibration states this item is disabled, so a double
            // click then does nothing.
            if (this.SLMToolStripMenuItem.Enabled)
            {
                _uiLogic.ShowFormSPL();
            }
        }

        private void click_timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so that each single click shows the menu once, rather than again on
            // every interval.
            this.click_timer.Stop();

            this.notifyIcon.ContextMenuStrip = this.menuStrip;

            //show the contextmenu - this is a hack
            MOUSEINPUT mienter = new MOUSEINPUT { dwFlags = 0x8008u, dx = 0, dy = 0, time = 0, mouseData = 0 };
            MOUSEINPUT mileave = new MOUSEINPUT { dwFlags = 0x8010u, dx = 0, dy = 0, time = 0, mouseData = 0 };
            // Both inputs go out together in one SendInput call, in this order; the size passed is
            // that of one marshalled INPUT element.
            INPUT[] inputs = { new INPUT {type = 0, mi = mienter },
                               new INPUT {type = 0, mi = mileave } };

            //need the sizeof, but we don't know what anonymous union type it is           
            Win32.SendInput(2, inputs, Marshal.SizeOf(inputs[0]));
        }

        /// <summary>
        /// Puts the same menu back as the icon's context menu after a drop-down closes.
        /// </summary>
        private void left_menuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.notifyIcon.ContextMenuStrip = this.menuStrip;
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of FormType does not match; returns the
        /// first match in Application.OpenForms, or null when none is open.
        /// </summary>
        public static Form IsFormAlreadyOpen(Type FormType)
        {
            foreach (Form OpenForm in Application.OpenForms)
            {
                if (OpenForm.GetType() == FormType)
                    return OpenForm;
            }
            return null;
        }

        /// <summary>
        /// Each state sets all three items, so the result never depends on the previous state; e.g.
        /// ShowSPLForm leaves only the SLM item enabled, and MenuSystem enables all three.
        /// </summary>
        public void SetState(UIstate state)
        {
            switch (state)
            {
                case UIstate.ShowSPLForm:
                    PerformCalibrationToolStripMenuItem.Enabled = false;
                    settingsToolStripMenuItem.Enabled = false;
                    SLMToolStripMenuItem.Enabled = true;
                    break;

                case UIstate.ShowSetting:
                    PerformCalibrationToolStripMenuItem.Enabled = false;
                    settingsToolStripMenuItem.Enabled = true;
                    SLMToolStripMenuItem.Enabled = false;
                    break;

                case UIstate.PerformCalibration:
                    PerformCalibrationToolStripMenuItem.Enabled = false;
                    settingsToolStripMenuItem.Enabled = false;
                    SLMToolStripMenuItem.Enabled = false;
                    break;

                case UIstate.MenuSystem:
                    PerformCalibrationToolStripMenuItem.Enabled = true;
                    settingsToolStripMenuItem.Enabled = true;
                    SLMToolStripMenuItem.Enabled = true;
                    break;

                // Any value outside the four handled states throws.
                default:
                    throw new Exception("Choose a valid UI state");
            }
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _uiLogic.ShowFormSettings();
        }

        private void SPLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _uiLogic.ShowFormSPL();
        }

        private void performCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // DoRunFullCalibration receives false before PerformCalibration is started, in that
            // order.
            _uiLogic.DoRunFullCalibration(false);
            _uiLogic.PerformCalibration();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Enable is cleared before Close so that FormMain_FormClosing saves it; Program then
            // returns early on the next start with the CONDITIONAL argument.
            Configuration.PersistedConfiguration.Enable = false;
            this.Close();
        }
    }
}
