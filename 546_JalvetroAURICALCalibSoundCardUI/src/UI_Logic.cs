/*
 * Connects the Windows Forms front end to the calibration logic: it starts device connections,
 * runs speaker and microphone calibration, drives the wait dialog and the sound level meter
 * display, and checks passwords and the device license. Every form, the logic object, the wait
 * dialog and the pending-calibration flag are static fields, so one instance's constructor must
 * run before any static member is used. When calibration is requested while disconnected, the
 * request is remembered and carried out from the connect-completed callback, which then
 * disconnects again. Errors raised by the logic layer clear that pending request before showing a
 * warning.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvetro.AURICALCalibSoundCard.Logic;
using Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing;
using Jalvetro.AURICALCalibSoundCard.UI.Properties;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using System.Text.RegularExpressions;

namespace Jalvetro.AURICALCalibSoundCard.UI
{
    public class UI_Logic
    {
        #region Constructor and public properties

        /// <summary>
        /// Re-raised from OnConnectCompleted so forms can react to the logic layer finishing a
        /// connect attempt, before any queued calibration runs.
        /// </summary>
        public event System.ComponentModel.AsyncCompletedEventHandler ConnectCompleted;

        /// <summary>
        /// Reads the logic layer's state on every access and also stores it in the static
        /// _isConnected field.
        /// </summary>
        public static bool IsConnected { get { _isConnected = CalibSoundCard_Logic.IsConnected; return _isConnected; } }

        /// <summary>
        /// Stores the forms and creates the logic object in static fields, so a second instance
        /// replaces them for all instances and for the static password methods.
        /// </summary>
        public UI_Logic(FormMain formMain, FormSettings formSettings, FormSPL formSPL)
        {
            _formMain = formMain;
            _formSettings = formSettings;
            _formSPL = formSPL;

            // The static password methods use this object, so they only work after a constructor
            // has run.
            _logicInterface = new CalibSoundCard_Logic();

            //error
            CalibSoundCard_Logic.Error += ShowErrorMessageNoResult;

            // This subscription lets a calibration queued by PerformCalibration start once the
            // device reports it is connected.
            CalibSoundCard_Logic.ConnectCompleted += OnConnectCompleted;

        }
        public void ShowFormSettings()
        {
            _formSettings.ShowMe(_formMain, this);
        }

        public void ShowFormSPL()
        {
            _formSPL.ShowMe(_formMain, this);
        }

        #endregion

        #region Event methods

        /// <summary>
        /// Clears the pending-calibration flag first, so a connect that completes after the error
        /// does not start a calibration.
        /// </summary>
        public DialogResult ShowErrorMessage(string error)
        {
            //canceled waiting, no calibration
            doPerformCalibration = false;

            return ErrorHandling.ShowWarningDialog(error, _formMain, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Handler for the logic layer's Error event; same as ShowErrorMessage but discards the
        /// dialog result to fit the event signature.
        /// </summary>
        private void ShowErrorMessageNoResult(string error)
        {
            doPerformCalibration = false;
            ErrorHandling.ShowWarningDialog(error, _formMain, MessageBoxButtons.OK);
        }
        /// <summary>
        /// Forwards the event first, then, if a calibration was queued and the device is now
        /// connected, runs it, clears the flag and disconnects again.
        /// </summary>
        private void OnConnectCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (ConnectCompleted != null)
            {
                ConnectCompleted(sender, e);
            }

            if (doPerformCalibration && CalibSoundCard_Logic.IsConnected)
            {
                PerformCalibrationDoIt();
                doPerformCalibration = false;

                Disconnect();
            }
        }

        /// <summary>
        /// Returns true if at least one byte is nonzero; an empty array or one holding only zero
        /// bytes counts as no stored license.
        /// </summary>
        private bool ContainsLicense(byte[] encryptedLicense)
        {
            foreach (byte b in encryptedLicense)
            {
                if (b != 0)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns false unless connected, the license bytes were read and a serial number other
        /// than -1 was returned; otherwise registers licenses and asks the license singleton
        /// whether the feature is enabled.
        /// </summary>
        private bool ValidLicense()
        {
            if (CalibSoundCard_Logic.IsConnected)
            {
                byte[] license;
                if (Communication.ReadLicenseFromDevice(out license))
                {
                    int serialNumber = (int)Communication.GetSerialNumber();
                    if (serialNumber == -1)
                        return false;

                    // With a license stored on the device, the device license is registered under
                    // the serial number and a second built-in license is added with serial 0;
                    // without one, only the default built-in license is added.
                    if (ContainsLicense(license))
                    {
                        LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(serialNumber.ToString(), LicenseType.AURICAL, serialNumber, license, LicenseFeatureGroup.AURICAL, false);

                        LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(serialNumber.ToString(), LicenseType.AURICAL, 0, FeatureLicenseControl.LimitedAuricalAudExtentionLicense, LicenseFeatureGroup.AURICAL, false);
                    }
                    else
                    {
                        LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(serialNumber.ToString(), LicenseType.AURICAL, 0, FeatureLicenseControl.DefaultAuricalAudLicense, LicenseFeatureGroup.AURICAL, false);
                    }

                    // The negation of the nullable result is null when the query returns null, and
                    // "?? false" then lets the method go on to return true.
                    if (!LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(ControledFeatures.AURICAL) ?? false)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }

            return false;
        }


        /// <summary>
        /// Only sets a static switch on the logic layer; it takes effect on the next calibration
        /// run.
        /// </summary>
        public void DoRunFullCalibration(bool runFullCalib)
        {
            CalibSoundCard_Logic.DoRunFullCalibration = runFullCalib;
        }

        /// <summary>
        /// When disconnected this only starts the connect and sets the flag; the calibration itself
        /// runs later from OnConnectCompleted.
        /// </summary>
        public void PerformCalibration()
        {
            if (!CalibSoundCard_Logic.IsConnected)
            {
                Connect(); //will cause callback
                doPerformCalibration = true;

                return;
            }

            PerformCalibrationDoIt();

        }

        /// <summary>
        /// Full speaker calibration: license and microphone checks, per-speaker measurement, level
        /// matching of the two curves, writing results to the device and reporting the outcome.
        /// </summary>
        private void PerformCalibrationDoIt()
        {
            if (!this.ValidLicense())
            {
                MessageBox.Show(_formMain, Jalvetro.AURICALCalibSoundCard.UI.Properties.Resources.Msg_NotLicensedAurical, Jalvetro.AURICALCalibSoundCard.UI.Properties.Resources.Title_NoLicensedAurical);
                return;
            }

            if (!Logic.Configuration.PersistedConfiguration.IsCorrectMicChecked)
            {
                ErrorHandling.ShowWarningDialog(string.Format(Resources.Msg_VerifyCorrectMic, _formMain.assemblyName), _formMain, MessageBoxButtons.OK);
                return;
            }

            // Shows the wait dialog and sets the main form to the calibration-ongoing state; every
            // exit path after this must close the dialog or call FinishedCalib.
            ShowWaitDialog(Resources.Msg_CalibOngoing);
            _waitDialog.SetActiveSpeaker(SpeakerNb.Speaker_0);

            // Progress is forwarded to the wait dialog only while this handler is attached; it is
            // detached again after the measurement.
            CalibSoundCard_Logic.CalibrationOngoingPercent += CalibrationOngoingPercent;

            SpeakerConfig spkConf = GetSpeakerConfig();

            // Stays -1 unless a Perform_Calibration call sets it; only the final all-failed branch
            // uses it to pick an error message.
            int calibrationError = -1;
            bool success = false, success1 = false, success2 = false;

            // -- FIRST CALIBRATE THE INDIVIDUAL SPEAKERS (UNNOMALIZED) --

            SignalAnalyse.EqSpk_1 = new SpkCalibrationData(SpeakerChannel.Speaker_1);
            // Fresh calibration data objects are created for both channels, so a value from an
            // earlier run cannot be judged valid now.
            SignalAnalyse.EqSpk_2 = new SpkCalibrationData(SpeakerChannel.Speaker_2);

            //as disable/enable calibration sets speaker to No_Calibration, these must be done after EQ's are built up! Otherwise the Perform_Calibration would loose Left > Right connection
            Communication.Disable_Calibration(SpeakerChannel.Speaker_1);
            Communication.Disable_Calibration(SpeakerChannel.Speaker_2);

            // Waits two seconds after disabling calibration before any sound is measured.
            Common.MyThreadSleep(2000);

            switch (spkConf)
            {
                // Single-speaker configuration: only Speaker_1 is measured and the result goes to
                // success, which later copies it to Speaker_2 as well.
                case SpeakerConfig.AURICALCalib:
                    {
                        _waitDialog.SetActiveSpeaker(SpeakerNb.PMM);
                        success = _logicInterface.Perform_Calibration(SpeakerChannel.Speaker_1, out calibrationError);
                    }
                    break;
                // Two-speaker configurations measure both channels in turn; the second is skipped
                // if an abort came in during the first.
                case SpeakerConfig.Standard:
                case SpeakerConfig.OAEmode:
                    {
                        _waitDialog.SetActiveSpeaker(SpeakerNb.Speaker1);
                        success1 = _logicInterface.Perform_Calibration(SpeakerChannel.Speaker_1, out calibrationError);

                        if (!CalibSoundCard_Logic.IsAborted)
                        {
                            _waitDialog.SetActiveSpeaker(SpeakerNb.Speaker2);
                            success2 = _logicInterface.Perform_Calibration(SpeakerChannel.Speaker_2, out calibrationError);
                        }
                    }
                    break;
            }

            // -- THEN HOMOGENIZE THE TWO CALIBRATIONS CURVES --
            Application.DoEvents();
            if ((!CalibSoundCard_Logic.IsAborted) && (SignalAnalyse.EqSpk_1.Valid || SignalAnalyse.EqSpk_2.Valid))
            {
                // Level matching only happens when both channels are valid; with one valid channel
                // its data is written unchanged.
                if (SignalAnalyse.EqSpk_1.Valid && SignalAnalyse.EqSpk_2.Valid)
                {
                    SpkCalibrationData eqSpk_1 = SignalAnalyse.EqSpk_1;
                    SpkCalibrationData eqSpk_2 = SignalAnalyse.EqSpk_2;
                    // Effective level of each speaker = normalized level + current scale factor -
                    // play level in dBFS.
                    double dbSpk1 = eqSpk_1.Normalized_dB + eqSpk_1.EqScaleFactor_dB - eqSpk_1.Play_dBFS;
                    double dbSpk2 = eqSpk_2.Normalized_dB + eqSpk_2.EqScaleFactor_dB - eqSpk_2.Play_dBFS;

                    // The louder speaker's scale factor is lowered by the difference. Example:
                    // dbSpk1 = 5 and dbSpk2 = 3 gives eqSpk_1.EqScaleFactor_dB += -2, so both end
                    // at 3 dB.
                    if (dbSpk1 > dbSpk2)
                    {
                        eqSpk_1.EqScaleFactor_dB += dbSpk2 - dbSpk1;
                    }
                    else
                    {
                        eqSpk_2.EqScaleFactor_dB += dbSpk1 - dbSpk2;
                    }
                }

                List<SpkCalibrationData> spkDataList = new List<SpkCalibrationData>();
                spkDataList.Add(SignalAnalyse.EqSpk_1);
                spkDataList.Add(SignalAnalyse.EqSpk_2);

                // Only valid channels get their scaling and coefficients written; an invalid
                // channel keeps what the device already has.
                foreach (SpkCalibrationData spkData in spkDataList)
                {
                    if (spkData.Valid)
                    {
                        Communication.Set_EQscaling(spkData.Spk, spkData.EqScaleFactor_dB);
                        Communication.WriteEQcoeffToDevice(spkData.Spk, spkData.NormalizedCoefs);
                    }
                }

                // In the single-speaker setup the Speaker_1 result is also written to Speaker_2,
                // so both channels use the same equalization.
                if (success)
                {
                    Communication.Set_EQscaling(SpeakerChannel.Speaker_2, SignalAnalyse.EqSpk_1.EqScaleFactor_dB);
                    Communication.WriteEQcoeffToDevice(SpeakerChannel.Speaker_2, SignalAnalyse.EqSpk_1.NormalizedCoefs);
                }
                // The calibration date is written only when at least one channel was valid and no
                // abort occurred.
                Communication.Set_CalibDateTime();
            }

            CalibSoundCard_Logic.CalibrationOngoingPercent -= CalibrationOngoingPercent;

            // On abort the dialog is closed without any result message.
            if (CalibSoundCard_Logic.IsAborted)
            {
                CloseWaitDialog();
                return;
            }

            if (success)
            {
                _waitDialog.FinishedCalib(SpeakerNb.PMM);
            }
            else if (success1 && success2)
            {
                _waitDialog.FinishedCalib(SpeakerNb.BothSpeakers);
            }
            else if (success1 && !success2)
            {
                _logicInterface.Set_CalibDateTime();
                CloseWaitDialog();

                ErrorHandling.ShowWarningDialog(Jalvetro.AURICALCalibSoundCard.UI.Properties.Resources.Msg_OnlySpk1Calib, _formMain, MessageBoxButtons.OK);
            }
            else if ((!success1) && success2)
            {
                CloseWaitDialog();
                ErrorHandling.ShowWarningDialog(Jalvetro.AURICALCalibSoundCard.UI.Properties.Resources.Msg_OnlySpk2Calib, _formMain, MessageBoxButtons.OK);
            }
            else
            {
                // Neither channel succeeded: the last error code from Perform_Calibration, cast to
                // SystemCheckError, picks the message.
                CloseWaitDialog();

                DisplayErrorMessage((SystemCheckError)calibrationError);
            }
        }

        /// <summary>
        /// A new dialog is created on every call and its Abort event is wired to waitDialog_Abort;
        /// the previous instance is only replaced in the field.
        /// </summary>
        private void ShowWaitDialog(string title)
        {
            _waitDialog = new WaitDialog();
            _waitDialog.ShowMe(_formSettings, title);
            _waitDialog.Abort += waitDialog_Abort;

            _formMain.SetState(UIstate.CalibOngoing);
        }

        /// <summary>
        /// Closes the dialog, unhooks the abort handler and sets the main form state to
        /// SettingsShown if the settings form is visible, otherwise Idle. The field is not cleared,
        /// so a second call closes the same dialog again.
        /// </summary>
        private void CloseWaitDialog()
        {
            if (_waitDialog != null)
            {
                _waitDialog.CloseMe();
                _waitDialog.Abort -= waitDialog_Abort;

                if (_formSettings.Visible)
                {
                    _formMain.SetState(UIstate.SettingsShown);
                }
                else
                {
                    _formMain.SetState(UIstate.Idle);
                }

            }
        }

        /// <summary>
        /// Resets the progress bar, asks the logic layer to abort and closes the dialog;
        /// PerformCalibrationDoIt then sees IsAborted and stops.
        /// </summary>
        private void waitDialog_Abort()
        {
            _waitDialog.SetProgressPercent(0);

            _logicInterface.Abort_Calibration();
            CloseWaitDialog();

        }

        /// <summary>
        /// Maps logic progress 0..100 onto the dialog's 20..100 range; for example 50 becomes 20 +
        /// 50 * 0.8 = 60.
        /// </summary>
        private void CalibrationOngoingPercent(int percent)
        {
            if (_waitDialog != null)
            {
                // speak end = 20% (same as in waitDialog), else = 100%, so + 80% timed according to current progress
                _waitDialog.SetProgressPercent((int)(20 + percent * 0.8));
            }
        }

        /// <summary>
        /// Only microphone and sound system failures get their own text; any other code, including
        /// the initial -1, shows the general list of causes.
        /// </summary>
        private void DisplayErrorMessage(SystemCheckError errorCode)
        {
            string errorMessage = "";
            switch (errorCode)
            {
                case SystemCheckError.MicrophoneFailure:
                    errorMessage = Resources.Msg_NoMic;
                    break;
                case SystemCheckError.SoundSystemFailure:
                    errorMessage = Resources.Msg_NoSound;
                    break;
                default:
                    errorMessage = Resources.Msg_OneOfFollowing;
                    break;
            }

            ErrorHandling.ShowWarningDialog(Resources.Title_CalibFailed + "\n\n" + errorMessage, _formMain, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Refuses to start the sound level meter until the correct microphone has been confirmed
        /// in the persisted configuration.
        /// </summary>
        public void SLM_SetUp()
        {
            if (!Logic.Configuration.PersistedConfiguration.IsCorrectMicChecked)
            {
                ErrorHandling.ShowWarningDialog(string.Format(Resources.Msg_VerifyCorrectMic, _formMain.assemblyName), _formMain, MessageBoxButtons.OK);
                return;
            }

            _logicInterface.SLM_SetUp();

            // isSLMopen is set after subscribing; data handlers ignore input while it is false.
            CalibSoundCard_Logic.SLMdata += PCAudioData_SlmData;
            isSLMopen = true;
        }

        /// <summary>
        /// Unsubscribes and clears the flag before disposing the meter, so late callbacks are
        /// dropped instead of using a disposed meter.
        /// </summary>
        public void SLM_Dispose()
        {
            CalibSoundCard_Logic.SLMdata -= PCAudioData_SlmData;

            isSLMopen = false;
            _logicInterface.SLM_Dispose();
        }

        /// <summary>
        /// Data arrives from the audio side; if called off the UI thread it re-invokes itself on
        /// the form's thread and returns, so the calculation and text update happen only on the UI
        /// thread.
        /// </summary>
        private void PCAudioData_SlmData(double[] data)
        {
            if (!isSLMopen)
                return;

            if (_formSPL.InvokeRequired)
            {
                _formSPL.Invoke(new Action(() => { PCAudioData_SlmData(data); })); //update spl-text in main thread
                return;
            }

            double[] octaveData;
            double slmLevel = _logicInterface.SLM_calcData(data, out octaveData);

            // Levels below 22 are shown as NaN, which the form displays as a dashed placeholder
            // text.
            if (slmLevel < 22)
                _formSPL.UpdateSLMtext(double.NaN); // ---- text
            else
                _formSPL.UpdateSLMtext(slmLevel);
        }

        #endregion

        #region Logic methods

        /// <summary>
        /// Completion is reported asynchronously through the ConnectCompleted event, not by this
        /// call returning.
        /// </summary>
        public void Connect()
        {
            _logicInterface.Connect(_formMain);
        }

        public void Disconnect()
        {
            _logicInterface.Disconnect();
        }

        /// <summary>
        /// The logic layer returns an int that is cast straight to the enum, so the two numbering
        /// schemes must match.
        /// </summary>
        public SpeakerConfig GetSpeakerConfig()
        {
            return (SpeakerConfig)_logicInterface.Get_SpeakerConfig();
        }

        public void SetSpeakerConfig(SpeakerConfig spkConfig)
        {
            _logicInterface.Set_SpeakerConfig((int)spkConfig);
        }

        /// <summary>
        /// Shows the wait dialog as a reset, disables equalization synchronously, then jumps the
        /// progress to 100 and switches the dialog to its reset-finished state.
        /// </summary>
        public void DisableEQ()
        {
            ShowWaitDialog(Resources.Msg_Resetting);

            _logicInterface.Disable_Equalization();

            _waitDialog.SetProgressPercent(100);
            _waitDialog.FinishedReset();
        }

        public string GetCalibStatus()
        {
            EQstatus status = (EQstatus)_logicInterface.Get_CalibStatus();
            return ConvertEQstatusToString(status);
        }

        public string GetCalibDateTime()
        {
            return _logicInterface.Get_LastCalibDateTime();
        }

        /// <summary>
        /// Performs microphone calibration and updates microphone related texts and images.
        /// </summary>
        public void PerformMicCalib()
        {
            bool success = false;

            _formSettings.Set_MicCalibStatus_picture(MicStatus.CalibOngoing);
            _formSettings.Set_MicCalibStatus_text(Resources.Msg_PleaseWait);

            // Calibration is only tried when connected; otherwise success stays false and the
            // no-connection branch below runs.
            if (CalibSoundCard_Logic.IsConnected)
            {
                success = _logicInterface.Perform_MicCalibration();
            }

            if (success)
            {
                _formSettings.Set_MicCalibStatus_picture(MicStatus.Valid);

                _formSettings.Update_MicOffset(Get_MicOffset());
                _formSettings.Update_MicDate(Get_MicDate());

                _formSettings.Set_MicCalibStatus_text("");
            }
            else
            {
                // if !success && !isConnected

                if (!success && !CalibSoundCard_Logic.IsConnected)
                {
                    _formSettings.Set_MicCalibStatus_picture(MicStatus.Error);
                    _formSettings.Set_MicCalibStatus_text(Logic.Properties.Resources.ErrorMsg_NoConnection);
                    return;
                }

                // A failed calibration while connected stores an offset of 0 and shows it, so the
                // earlier offset is not kept as if it were still valid.
                _logicInterface.Set_MicOffset(0); // no valid micOffset

                _formSettings.Update_MicOffset(Get_MicOffset());

                _formSettings.Set_MicCalibStatus_picture(MicStatus.Error);
                _formSettings.Set_MicCalibStatus_text(Resources.Msg_MicCalibFailed);
            }
        }

        public double Get_MicOffset()
        {
            return _logicInterface.Get_MicOffset();
        }

        public string Get_MicDate()
        {
            return _logicInterface.Get_LastMicrophoneCalibDateTime();
        }

        #region Verify/Check calibration

        // This method will redo equalization and not overwrite the current calibration
        public void Verify_Equalization()
        {
             if (MessageBox.Show(_formMain, "You will now perform verification of the Equalization. It will redo the equalization.\nSound will be played!!!\nThis will only be applied to speaker 1 or PMM speaker. \n\nDo not close down application, but wait for further instructions.",
                 "Verify equalization", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                //do not need spk2 result
                string resultFolet = _logicInterface.Verify_Equalization(SpeakerChannel.Speaker_1);
                _logicInterface.Verify_Equalization(SpeakerChannel.Speaker_2);


                MessageBox.Show(_formMain, "Copy the files in directory: " + resultFolet + " to somewhere else, to send for analysis at Jaltatec.");
            }

        }
        #endregion

        #region Password
        /// <summary>
        /// The first-time password is accepted only while no password is stored. Any other
        /// non-empty password must pass the strength rule and match the stored one; an empty
        /// password skips the strength check and ends as Incorrect.
        /// </summary>
        public PasswordValidationResult ValidatePassword(string password)
        {
            if (password == firstTimePassword) // first time calibration
            {
                // no password in registry i.e. first time calibration
                if (_logicInterface.Get_MicPassword().Length == 0)
                {
                    return PasswordValidationResult.FirstTimeCalibration;
                }
                else
                {
                    return PasswordValidationResult.Incorrect; // trying to start with auricalaud when there already is a password stored 
                }
            }
            else
            {
                if (password.Length > 0 && !CheckPassword(password))
                    return PasswordValidationResult.Incorrect; // new password not strong enough


                if (IsPasswordCorrect(password) && password != "")
                    return PasswordValidationResult.Correct;
                else
                    return PasswordValidationResult.Incorrect;
            }
        }


        /// <summary>
        /// Both strings are trimmed before comparing, so surrounding spaces are ignored; uses the
        /// static logic object set up by the constructor.
        /// </summary>
        public static bool IsPasswordCorrect(string password)
        {
            string storedMicPass = _logicInterface.Get_MicPassword();
            if (password.Trim() == storedMicPass.Trim())
                return true;

            return false;
        }

        /// <summary>
        /// The first-time password sets the new password without any strength check, but only while
        /// none is stored. Otherwise the old password must match and the new one must pass
        /// CheckNewPassword, or a warning is shown on the settings form.
        /// </summary>
        public static PasswordValidationResult ChangePassword(string oldPassword, string newPassword)
        {
            if (oldPassword == firstTimePassword) // first time calibration
            {
                // no password in registry i.e. first time calibration
                if (_logicInterface.Get_MicPassword().Length == 0)
                {
                    _logicInterface.Set_MicPassword(newPassword);
                    return PasswordValidationResult.Correct;
                }
                else
                {
                    return PasswordValidationResult.Incorrect; // trying to start with auricalaud when there already is a password stored 
                }
            }
            else
            {
                if (IsPasswordCorrect(oldPassword) && oldPassword != "")
                {
                    if (!CheckNewPassword(oldPassword, newPassword))
                    {
                        ErrorHandling.ShowWarningDialog(Resources.Msg_NewPassNotAccept, _formSettings, MessageBoxButtons.OK);

                        return PasswordValidationResult.Incorrect;
                    }

                    _logicInterface.Set_MicPassword(newPassword);

                    return PasswordValidationResult.Correct;
                }
                else
                    return PasswordValidationResult.Incorrect;
            }
        }


        /// <summary>
        /// Rejects a new password equal to the old one, then applies the same strength rule as
        /// CheckPassword.
        /// </summary>
        public static bool CheckNewPassword(string oldPassword, string newPassword)
        {
            if (newPassword == oldPassword) // new password equal to old
                return false;

            return !PasswordRegEx.IsMatch(newPassword);
        }

        /// <summary>
        /// Accepts a password only when the regex does not match: 4 to 8 characters, each a letter,
        /// digit or comma, and not the one excluded literal word. For example "abc12" passes and
        /// "abc" fails.
        /// </summary>
        private static bool CheckPassword(string password)
        {
            return !PasswordRegEx.IsMatch(password);
        }
        #endregion
        #endregion

        #region Converters

        /// <summary>
        /// Invalid statuses of either type share one text and so do the two valid whole-device
        /// statuses; any value not listed returns "-".
        /// </summary>
        public string ConvertEQstatusToString(EQstatus status)
        {
            string statStr = "-";

            switch (status)
            {
                case EQstatus.INVALID_AURICAL:
                case EQstatus.INVALID_PMM:
                    statStr = Resources.Msg_NotValid;
                    break;
                case EQstatus.VALID_AURICAL:
                case EQstatus.VALID_PMM:
                    statStr = Resources.Msg_Valid;
                    break;
                case EQstatus.VALID_Speaker1:
                    statStr = Resources.Msg_ValidSpk1;
                    break;
                case EQstatus.VALID_Speaker2:
                    statStr = Resources.Msg_ValidSpk2;
                    break;
            }
            return statStr;
        }

        #endregion

        #region Private variables

        /// <summary>
        /// All fields are static and shared by every instance; the constructor fills the form and
        /// logic references.
        /// </summary>
        private static FormMain _formMain = null;
        private static FormSettings _formSettings = null;
        private static FormSPL _formSPL = null;

        /// <summary>
        /// Holds the most recent wait dialog; it is not reset to null after closing.
        /// </summary>
        private static WaitDialog _waitDialog = null;

        private static CalibSoundCard_Logic _logicInterface = null;
        private static bool _isConnected = false;

        /// <summary>
        /// Set when a calibration waits for a connection; cleared by OnConnectCompleted after
        /// running it and by either error handler.
        /// </summary>
        private static bool doPerformCalibration = false;

        static bool isSLMopen = false;

        private static string firstTimePassword = "auricalaud";
        /// <summary>
        /// Matches too short (0-3) or too long (9+) input, one excluded word, or any character
        /// other than letters, digits and commas; a match means the password is rejected.
        /// </summary>
        private static Regex PasswordRegEx = new Regex("^.{0,3}$|^.{9,}$|^astera$|[^a-z,A-Z,0-9]");

        #endregion
    }
}
