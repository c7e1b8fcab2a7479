/*
 * Builds a fixed-layout calibration settings dialog in code and drives it through a UI_Logic
 * instance. ShowMe stores the owner and logic, then connects the device, or reads it at once if it
 * is already connected. ReadDeviceSettings fills the speaker choice, equalization status and
 * microphone offset and date. Button and combo handlers call back into UI_Logic. Opening the
 * dialog puts the owner into the settings state, and closing it returns the owner to the menu
 * state and disconnects. FormMain or UI_Logic call the public setters to report microphone
 * calibration progress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvetro.AURICALCalibSoundCard.Logic;
using Jalvetro.AURICALCalibSoundCard.UI.Properties;

namespace Jalvetro.AURICALCalibSoundCard.UI
{
    /// <summary>
    /// The calibration window: speaker set-up and equalization state, the calibration and its reset, and the
    /// microphone calibration behind the calibration password.
    /// </summary>
    public class FormSettings : Form
    {
        /// <summary>
        /// Both fields are set only in ShowMe, and the handlers wired in the constructor use them,
        /// so ShowMe must run before the form is shown.
        /// </summary>
        private FormMain _owner;
        private UI_Logic _uilogic;

        private readonly ComboBox comboSpeakers = new ComboBox { Location = new Point(12, 12), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label labelEqStatus = new Label { Location = new Point(12, 42), Size = new Size(380, 20) };
        private readonly CheckBox checkMic = new CheckBox { Location = new Point(12, 66), Size = new Size(380, 20), Text = Resources.Msg_VerifyCorrectMic };
        private readonly CheckBox checkFull = new CheckBox { Location = new Point(12, 90), Size = new Size(380, 20), Text = Resources.Msg_AdjustNewEnviroment };
        private readonly Button buttonCalibrate = new Button { Location = new Point(12, 116), Size = new Size(180, 23), Text = "Perform calibration" };
        private readonly Button buttonReset = new Button { Location = new Point(212, 116), Size = new Size(180, 23), Text = Resources.Msg_ResetTuning };
        private readonly TextBox textPassword = new TextBox { Location = new Point(12, 156), Size = new Size(180, 20), UseSystemPasswordChar = true };
        private readonly Button buttonMicCalib = new Button { Location = new Point(212, 154), Size = new Size(180, 23), Text = "Calibrate microphone" };
        private readonly PictureBox pictureMic = new PictureBox { Location = new Point(12, 184), Size = new Size(16, 16) };
        private readonly Label labelMicStatus = new Label { Location = new Point(34, 184), Size = new Size(358, 20) };
        private readonly Label labelMicOffset = new Label { Location = new Point(12, 208), Size = new Size(180, 20) };
        private readonly Label labelMicDate = new Label { Location = new Point(212, 208), Size = new Size(180, 20) };
        private readonly Button buttonClose = new Button { Location = new Point(317, 236), Size = new Size(75, 23), Text = Resources.Button_Close };

        public FormSettings()
        {
            Text = "Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(404, 270);
            Controls.AddRange(new Control[] { comboSpeakers, labelEqStatus, checkMic, checkFull, buttonCalibrate, buttonReset, textPassword, buttonMicCalib, pictureMic, labelMicStatus, labelMicOffset, labelMicDate, buttonClose });
            // Items are the enum values themselves, so ReadDeviceSettings can select one by value.
            comboSpeakers.Items.AddRange(new object[] { SpeakerConfig.AURICALCalib, SpeakerConfig.Standard, SpeakerConfig.OAEmode });
            // SelectionChangeCommitted fires only on user choices, not when ReadDeviceSettings
            // sets SelectedItem, so reading the device never writes the setting back.
            comboSpeakers.SelectionChangeCommitted += (s, e) => _uilogic.SetSpeakerConfig((SpeakerConfig)comboSpeakers.SelectedItem);
            // Also fires when ShowMe loads the stored value, which then writes the same value
            // back.
            checkMic.CheckedChanged += (s, e) => Configuration.PersistedConfiguration.IsCorrectMicChecked = checkMic.Checked;
            buttonCalibrate.Click += buttonCalibrate_Click;
            buttonReset.Click += (s, e) => _uilogic.DisableEQ();
            buttonMicCalib.Click += buttonMicCalib_Click;
            buttonClose.Click += (s, e) => Close();
            Load += (s, e) => _owner.SetState(UIstate.ShowSetting);
            // Disconnecting here pairs with the Connect call in ShowMe.
            FormClosed += (s, e) => { _owner.SetState(UIstate.MenuSystem); _uilogic.Disconnect(); };
        }

        public void ShowMe(FormMain owner, UI_Logic ui_logic)
        {
            try
            {
                _owner = owner;
                _uilogic = ui_logic;
                // A null result means no settings window is open yet. Only then is the device
                // connected and this dialog shown modally.
                if (FormMain.IsFormAlreadyOpen(typeof(FormSettings)) == null)
                {
                    checkMic.Checked = Configuration.PersistedConfiguration.IsCorrectMicChecked;
                    // the window connects the device while it is open; its settings are read once it is connected
                    _uilogic.ConnectCompleted -= uilogic_ConnectCompleted;
                    _uilogic.ConnectCompleted += uilogic_ConnectCompleted;
                    if (UI_Logic.IsConnected)
                        ReadDeviceSettings();
                    else
                        _uilogic.Connect();
                    // Blocks until the dialog closes. The FormClosed handler then resets the
                    // owner's state and disconnects.
                    ShowDialog(_owner);
                }
                else
                {
                    Hide();
                    Show();
                }
            }
            catch (Exception ex)
            {
                // On any failure, the owner goes back to the menu state and the exception text is
                // appended to the standard message.
                _owner.SetState(UIstate.MenuSystem);
                _uilogic.ShowErrorMessage(Resources.Msg_SettingsNoShow + "\n\n" + ex.Message);
            }
        }

        private void uilogic_ConnectCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The event is also raised when a connect attempt ends without a connection, so the
            // settings are read only when connected.
            if (UI_Logic.IsConnected)
                ReadDeviceSettings();
        }

        private void ReadDeviceSettings()
        {
            SpeakerConfig config = _uilogic.GetSpeakerConfig();
            // None is shown as an empty selection instead of a value that is not in the list.
            comboSpeakers.SelectedItem = config == SpeakerConfig.None ? null : (object)config;
            UpdateEqStatus();
            Update_MicOffset(_uilogic.Get_MicOffset());
            Update_MicDate(_uilogic.Get_MicDate());
        }

        public void Set_MicCalibStatus_picture(MicStatus status)
        {
            // Valid shows the OK icon, Error shows the warning icon, and any other status clears
            // the picture.
            pictureMic.Image = status == MicStatus.Valid ? Resources.Pic_OKsmall : status == MicStatus.Error ? Resources.Pic_warning : null;
            // DoEvents repaints at once, because these setters are called while long work keeps
            // the UI thread busy.
            Application.DoEvents();
        }

        public void Set_MicCalibStatus_text(string text)
        {
            labelMicStatus.Text = text;
            Application.DoEvents();
        }

        public void Update_MicOffset(double offset_dB)
        {
            // NaN shows as "-". Other values are rounded to one decimal, so 1.26 becomes "1.3 dB",
            // using the current culture's decimal sign.
            labelMicOffset.Text = double.IsNaN(offset_dB) ? "-" : Math.Round(offset_dB, 1) + " dB";
        }

        public void Update_MicDate(string date)
        {
            labelMicDate.Text = date;
        }

        private void UpdateEqStatus()
        {
            labelEqStatus.Text = _uilogic.GetCalibStatus() + "  " + _uilogic.GetCalibDateTime();
        }

        private void buttonCalibrate_Click(object sender, EventArgs e)
        {
            // The full-calibration choice is passed in before calibrating. The status is refreshed
            // only if the device is still connected afterwards.
            _uilogic.DoRunFullCalibration(checkFull.Checked);
            _uilogic.PerformCalibration();
            if (UI_Logic.IsConnected)
                UpdateEqStatus();
        }

        private void buttonMicCalib_Click(object sender, EventArgs e)
        {
            // Only an Incorrect result blocks microphone calibration; any other result lets it
            // run.
            if (_uilogic.ValidatePassword(textPassword.Text) == PasswordValidationResult.Incorrect)
            {
                Set_MicCalibStatus_picture(MicStatus.Error);
                Set_MicCalibStatus_text(Resources.Msg_IncorrectPassword);
                return;
            }
            _uilogic.PerformMicCalib();
        }
    }
}
