/*
 * Turns replies from the device into stored state and events. Most reply methods write into
 * sharedMembers (Silabs and DSP device data, the self-test code, restart and mute flags, license
 * bytes), log through OdsTrace, and then raise one of the events. Error codes get their text from
 * GetErrorString. NAK raises GotErrorReply, while RDY and INE raise GotErrorEvent with the
 * aggregate code 9999, unless an ignore flag or INE's restart list applies. The 9999 text is built
 * from sharedMembers.selfTestErrorCode, so handlers store that code before raising the event.
 * Lowercase aliases forward to their uppercase methods.
 */
using System;

using BriteMex.Diagnostics;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using BriteMex.Drivers.Silabs;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Not sealed. GetErrorString, INE and ine are virtual, so a derived handler can extend code
    /// texts or self-test handling, and INR and ine reach the override.
    /// </summary>
    public class BaseTokenHandler
    {
        /// <summary>
        /// Raised by OnGotDataReply after a data reply has been stored, for example by r, e, i, g,
        /// INR, VER, EVER and NLD.
        /// </summary>
        public event EventHandler GotDataReply;
        /// <summary>
        /// Raised through ACK, which both ack and HACK forward to.
        /// </summary>
        public event EventHandler GotAcknowledgeReply;
        /// <summary>
        /// Raised only by NAK, after lastErrorID and lastErrorStr are set.
        /// </summary>
        public event EventHandler GotErrorReply;
        /// <summary>
        /// Raised by OnGotErrorEvent, which RDY and INE call with 9999 for a self-test failure that
        /// is not suppressed.
        /// </summary>
        public event EventHandler GotErrorEvent;
        /// <summary>
        /// Raised at the end of every RDY, even after GotErrorEvent was raised for a failing
        /// status.
        /// </summary>
        public event EventHandler DeviceReady;

        /// <summary>
        /// Written by NAK and OnGotErrorEvent. ACK resets it to 0 but leaves lastErrorStr holding
        /// the previous text.
        /// </summary>
        public int lastErrorID = 0; // latest numerical error code
        public string lastErrorStr = string.Empty; // latest error code converted to a string

        /// <summary>
        /// Matches code 44 only; code 145 is not covered by this flag. It suppresses the error
        /// event, not the log line or the stored self-test code.
        /// </summary>
        public bool ignoreEepromCRCerrors = false; // set to true to ignore EEPROM CRC errors reported by RDY/INE

        /// <summary>
        /// Checked by RDY and INE before they raise GotErrorEvent. The codes are still stored and
        /// logged, and INE still flags a restart for codes in its list.
        /// </summary>
        public bool ignoreAllRdyInrIneErrors = false; // set to true to ignore all error codes reported by RDY/INR/INE

        /// <summary>
        /// The reply methods write this state, and GetErrorString reads selfTestErrorCode from it
        /// for the 9999 text.
        /// </summary>
        public SharedMembers sharedMembers = new SharedMembers();

        /// <summary>
        /// Each raiser checks for subscribers first, since invoking a null event delegate would
        /// throw.
        /// </summary>
        protected void OnGotDataReply()
        {
            if (GotDataReply != null)
                GotDataReply(this, EventArgs.Empty);
        }
        protected void OnGotAckReply()
        {
            if (GotAcknowledgeReply != null)
                GotAcknowledgeReply(this, EventArgs.Empty);
        }
        protected void OnGotErrorReply()
        {
            if (GotErrorReply != null)
                GotErrorReply(this, EventArgs.Empty);
        }
        /// <summary>
        /// Records the code, builds lastErrorStr from the DeviceError format with the code and its
        /// text, logs it as an error, and then raises GotErrorEvent, so subscribers already see the
        /// new values.
        /// </summary>
        protected void OnGotErrorEvent(int errorCode)
        {
            lastErrorID = errorCode;
            lastErrorStr = string.Format(AlligatorDeviceBaseErrors.DeviceError, errorCode, GetErrorString(errorCode));
            OdsTrace.Instance.WriteError(lastErrorStr);

            if (GotErrorEvent != null)
                GotErrorEvent(this, EventArgs.Empty);
        }
        protected void OnGotDeviceReady()
        {
            if (DeviceReady != null)
                DeviceReady(this, EventArgs.Empty);
        }
        public event EventHandler<VuDataEventArgs> VuData;
        /// <summary>
        /// Wraps the three levels in VuDataEventArgs. The values arrive from VMS already in
        /// decibels or as the -500 sentinel.
        /// </summary>
        protected void OnVuData(float vuCh1, float vuCh2, float vuMic)
        {
            if (VuData != null)
                VuData(this, new VuDataEventArgs(vuCh1, vuCh2, vuMic));
        }
        /// <summary>
        /// Maps a device error code to display text. The int is cast to ErrorCodes unchecked, so
        /// unlisted values such as 23 or 500 reach default and give "NAK 23" or "NAK 500". The
        /// method is virtual, so derived handlers can add codes.
        /// </summary>
        protected virtual string GetErrorString(int Error)
        {
            try
            {
                switch ((ErrorCodes)Error)
                {
                    case ErrorCodes.error_1_Unknown_command: return "Unknown command";
                    case ErrorCodes.error_2_Syntax_error: return "Syntax error";
                    case ErrorCodes.error_4_Meta_command_error: return "Meta command error";
                    case ErrorCodes.error_3_Parameter_invalid: return "Parameter invalid";
                    case ErrorCodes.error_5_Meta_command_overflow_condition: return "Meta command overflow condition";
                    case ErrorCodes.error_6_Command_length_overflow: return "Command length overflow";
                    case ErrorCodes.error_7_Receive_buffer_full: return "Receive buffer full";
                    case ErrorCodes.error_8_Evaluation_error: return "Evaluation error";
                    case ErrorCodes.error_9_ModuleNotSelected: return "Module (AUD/REM/HIT) not selection error"; 
                    case ErrorCodes.error_10_NST_transducer_properties_inconsistent_with_socket: return "NST – transducer properties inconsistent with socket"; 
                    case ErrorCodes.error_11_NST_transducer_not_calibrated: return "NST – transducer not calibrated"; 
                    case ErrorCodes.error_12_NST_transducer_has_no_property: return "NST - transducer has no property"; 
                    case ErrorCodes.error_13_NTP_id_property_invalid: return "NTP - id/property invalid"; 
                    case ErrorCodes.error_14_Comb_Not_possible_for_different_transducers: return "Comb. Not possible for different transducers"; 
                    case ErrorCodes.error_15_Mul_FF_comb_with_non_FF: return "Mul. FF comb. with non FF or FF"; 
                    case ErrorCodes.error_16_NTP_plugged_in: return "NTP - plugged in (can't change property on)"; 
                    case ErrorCodes.error_17_NST_plugged_in_elsewhere: return "NST - plugged in elsewhere"; 
                    case ErrorCodes.error_18_NTP_Is_calibrated: return "NTP - Is calibrated"; 
                    case ErrorCodes.error_19_Comb_HF_LF_illegal: return "Comb. HF / LF illegal"; 
                    case ErrorCodes.error_20_Routing_not_possible: return "Routing not possible"; 
                    case ErrorCodes.error_21_Command_only_allowed_in_calibration_test_mode: return "Command only allowed in calibration/test mode"; 
                    case ErrorCodes.error_22_FLC_on_pure_tone_only: return "FLC on pure tone (pulsed) only"; 
                    case ErrorCodes.error_24_Command_not_allowed_in_conntext: return "Command not allowed in context"; 
                    case ErrorCodes.error_25_No_near_calibration_entry_for_frequency: return "No near calibration entry for frequency"; 
                    case ErrorCodes.error_26_Freq_outside_allowed_range_for_transducer: return "Freq. outside allowed range for transducer"; 
                    case ErrorCodes.error_27_No_calibration_for_frequency: return "No calibration for frequency"; 
                    case ErrorCodes.error_28_Command_ignored_already_set: return "Command ignored - already set (Talkover Off=>Off or On=>On)"; 
                    case ErrorCodes.error_30_RFF_Uncorrelate_impossible: return "RFF - Uncorrelated impossible"; 
                    case ErrorCodes.error_31_RFF_a_left_and_a_right_are_the_same: return "RFF - a left and a right are the same"; 
                    case ErrorCodes.error_32_NCP_Not_a_valid_password: return "NCP - Not a valid password"; 
                    case ErrorCodes.error_33_NCP_Password_not_saved: return "NCP – Password not saved"; 
                    case ErrorCodes.error_41_EEprom_read_Error: return "EEprom read Error"; 
                    case ErrorCodes.error_42_EEprom_write_Error: return "EEprom write Error"; 
                    case ErrorCodes.error_43_EEprom_read_and_write_Error: return "EEprom read and write Error"; 
                    case ErrorCodes.error_44_EEprom_CRC_Error: return "EEprom CRC Error"; 
                    case ErrorCodes.error_45_PCA_Read_error: return "PCA Read error"; 
                    case ErrorCodes.error_46_PCA_Write_error: return "PCA Write error"; 
                    case ErrorCodes.error_47_PCA_Argument_error: return "PCA Argument error"; 
                    case ErrorCodes.error_48_FDL_A_func_id_is_not_define: return "FDL A func. id is not define"; 
                    case ErrorCodes.error_49_ADC_I2C_read_error: return "ADC_I2C_read_error";
                    case ErrorCodes.error_50_ADC_I2C_write_error: return "ADC_I2C_write_error";
                    case ErrorCodes.error_51_DAC_I2C_read_error: return "DAC_I2C_read_error";
                    case ErrorCodes.error_52_DAC_I2C_write_error: return "DAC_I2C_write_error";
                    case ErrorCodes.error_53_I2C_Bus_init_error: return "I2C_Bus_init_error"; 
                    case ErrorCodes.error_80_DSP_not_running: return "DSP not running"; 
                    case ErrorCodes.error_81_DSP_Boot_failed: return "DSP Boot failed"; 
                    case ErrorCodes.error_82_DSP_Bootloader_boot_failed: return "DSP Bootloader boot failed"; 
                    case ErrorCodes.error_83_Unknown_Silabs_command: return "Unknown Silabs command (lower case commands only and HAE cmd)"; 
                    case ErrorCodes.error_84_Timeout_while_parsing_data: return "Timeout while parsing data (incomplete command)"; 
                    case ErrorCodes.error_85_Illegal_argument: return "Illegal argument"; 
                    case ErrorCodes.error_86_SPI_flash_communication_error: return "SPI flash communication error."; 
                    case ErrorCodes.error_87_Terminator_missing_command: return "Terminator missing (‘;’) in command."; 
                    case ErrorCodes.error_88_SPI_flash_not_prepared_for_programming: return "SPI flash not prepared for programming (Use ‘p’ cmd before ‘d’)"; 
                    case ErrorCodes.error_89_SPI_Flash_checksum_is_wrong: return "SPI Flash checksum is wrong."; 
                    case ErrorCodes.error_90_SPI_Flash_header_is_invalid: return "SPI Flash header is invalid."; 
                    case ErrorCodes.error_91_DSP_bootloader_hardware_handshake_timeout: return "DSP bootloader hardware handshake timeout."; 
                    case ErrorCodes.error_92_DSP_bootloader_invalid_reply: return "DSP bootloader invalid reply.      "; 
                    case ErrorCodes.error_93_i_command_not_received: return "“i” command not received."; 
                    case ErrorCodes.error_94_Soundcard_could_not_be_started: return "The Sound card could not be started"; 
                    case ErrorCodes.error_95_DSP_program_version_mismatch: return "DSP program version mismatch. Please update PC software"; 
                    case ErrorCodes.error_100_Insufficient_free_memory: return "Insufficient free memory";
                    case ErrorCodes.error_101_SPI_buffer_overrun: return "SPI buffer overrun due to too much latency in irq."; 
                    case ErrorCodes.error_102_EEPROM_write_error: return "EEPROM write error"; 
                    case ErrorCodes.error_103_EEPROM_read_error: return "EEPROM read error"; 
                    case ErrorCodes.error_104_ERR_WR_PCA: return "PCA write error"; 
                    case ErrorCodes.error_105_ERR_RD_PCA: return "PCA read error"; 
                    case ErrorCodes.error_106_Invalid_command_or_status: return "Invalid command or status obj."; 
                    case ErrorCodes.error_107_Invalid_value: return "Internal error: Invalid value"; 
                    case ErrorCodes.error_108_Recieved_data_block_was_defective: return "Received data block was defective"; 
                    case ErrorCodes.error_109_Illegal_instruction: return "Illegal instruction detected"; 
                    case ErrorCodes.error_110_Stack_overflow: return "Stack overflow"; 
                    case ErrorCodes.error_111_No_interrupt_handler_installed: return "No interrupt handler installed"; 
                    case ErrorCodes.error_112_C_std_abort_funct_called: return "C std abort function called"; 
                    case ErrorCodes.error_113_Unexpected_IRQ: return "Unexpected IRQ"; 
                    case ErrorCodes.error_114_No_main_unit_calibration: return "No main unit calibration."; 
                    case ErrorCodes.error_115_No_main_unit_serial_number: return "No main unit serial number."; 
                    case ErrorCodes.error_116_Loop_back_hardware_error_ch_1: return "Loop back hardware error channel 1."; 
                    case ErrorCodes.error_117_Loop_back_hardware_error_ch_2: return "Loop back hardware error channel 2."; 
                    case ErrorCodes.error_118_Loop_back_hardware_error_ch_3: return "Loop back hardware error channel 3."; 
                    case ErrorCodes.error_119_Loop_back_hardware_error_ch_4: return "Loop back hardware error channel 4."; 
                    case ErrorCodes.error_120_ERR_IRQ_1MS_NOT_RUNNING: return "1 ms IRQ stopped"; 
                    case ErrorCodes.error_121_ERR_MAINLOOP_NOT_RUNNING: return "Main loop stopped"; 
                    case ErrorCodes.error_122_ERR_MAINLOOP_STSTAGE_NOT_STABLE: return "Main loop sysstate not stabil"; 
                    case ErrorCodes.error_123_Master_Clock_missing: return "Master Clock missing"; 
                    case ErrorCodes.error_130_Sample_clock_freq: return "Sample clock freq."; 
                    case ErrorCodes.error_131_Busy_timeout: return "Busy timeout"; 
                    case ErrorCodes.error_135_I2C_bus_init: return "I2C bus init"; 
                    case ErrorCodes.error_136_ADC_communication_error: return "ADC communication error"; 
                    case ErrorCodes.error_137_DAC_communication_error: return "DAC communication error"; 
                    case ErrorCodes.error_140_No_calibration_for_frequency: return "No calibration for frequency"; 
                    case ErrorCodes.error_141_No_near_calibration_entry_for_frequency: return "No near calibration entry for frequency"; 
                    case ErrorCodes.error_145_EEPROM_CRC_error: return "EEPROM CRC error";
                    case ErrorCodes.error_151_Silabs_overrun: return "Silabs overrun";
                    case ErrorCodes.error_152_Silabs_No_reply: return "Silabs No reply";
                    case ErrorCodes.error_153_Silabs_did_not_accept_the_last_low_level_cmd: return "Silabs did not accept the last low level cmd";
                    case ErrorCodes.error_154_The_DSP_did_not_acknowledge_a_low_level_hae_from_Silabs: return "The DSP did not acknowledge a low level hae from Silabs";
                    case ErrorCodes.error_155_The_DSP_echoes_spi_data_meaning_its_not_running: return "The_DSP echoes spi data meaning its not running"; 
                    case ErrorCodes.error_156_The_Sound_card_did_not_start: return "The Sound card did not start";
                    case ErrorCodes.error_157_DSP_boot_error: return "DSP boot error";
                    case ErrorCodes.error_158_Illegal_spi_chars_from_DSP_seen: return "Illegal spi chars from DSP seen";
                    case ErrorCodes.error_159_Dsp_Bootloader_Start_Failed: return "Silabs could not start DSP bootloader (ERR_SILABS_BL_BOOT)"; 
                    case ErrorCodes.error_199_Internal_error: return "Internal error";
                    // Appends the stored self-test code and, unless that code is itself 9999, its
                    // own text through a recursive call. For example, selfTestErrorCode 44 gives
                    // "Self test error 44 EEprom CRC Error", while 9999 stops the recursion and
                    // gives just "Self test error 9999 ".
                    case ErrorCodes.error_9999_Self_test_error: return "Self test error " + sharedMembers.selfTestErrorCode.ToString()+" " +(sharedMembers.selfTestErrorCode != (int)ErrorCodes.error_9999_Self_test_error ? GetErrorString(sharedMembers.selfTestErrorCode) : "");
                    default: return "NAK " + Error.ToString();
                }
            }
            catch (Exception )
            {

                // Any exception while building the text, for example from the self-test branch,
                // falls back to the same "NAK n" form used for an unknown code.
                return "NAK " + Error.ToString();
            }
        }

        /// <summary>
        /// Handles the ready report. DSP_status is stored as the self-test code before
        /// OnGotErrorEvent runs, so the 9999 text shows it; a status of 0 means no error.
        /// </summary>
        public void RDY(int DSP_status)
        {
            OdsTrace.Instance.WriteInfo("RDY " + DSP_status.ToString()); 
            sharedMembers.selfTestErrorCode = DSP_status;

            // c is true when the failure is suppressed: either all errors are ignored, or the
            // status is 44 and ignoreEepromCRCerrors is set. For example, status 44 with only the
            // CRC flag set raises no error event, while status 41 does.
            var c = ignoreAllRdyInrIneErrors;
            c = c || ((DSP_status == (int)ErrorCodes.error_44_EEprom_CRC_Error) && ignoreEepromCRCerrors);
            
            if (DSP_status != 0 && !(c))
            {
                OnGotErrorEvent(9999); 
            }
            // Set on every RDY whatever the status, and DeviceReady follows any error event.
            sharedMembers.CheckDspRestart = true;
            OnGotDeviceReady();
           
        }
        /// <summary>
        /// Clears only the numeric error; lastErrorStr keeps the last text.
        /// </summary>
        public void ACK()
        {
            this.lastErrorID = 0;
            this.OnGotAckReply();

        }
        /// <summary>
        /// Marked CLSCompliant(false) because this name differs from ACK only by case, which the
        /// CLS rules do not allow for public members.
        /// </summary>
        [CLSCompliant(false)]
        public void ack()
        {
            ACK();

        }
        /// <summary>
        /// Handled exactly like ACK.
        /// </summary>
        public void HACK()
        {
            this.ACK();
        }
        /// <summary>
        /// Records a rejected command: sets the error id and text, logs them, and raises
        /// GotErrorReply. GotErrorEvent is not raised here.
        /// </summary>
        public void NAK(int errorCode)
        {
            lastErrorID = errorCode;
            lastErrorStr = string.Format(AlligatorDeviceBaseErrors.DeviceError, errorCode, GetErrorString(errorCode));
            OdsTrace.Instance.WriteError("The method BaseTokenHandler.NAK says: " + this.lastErrorStr); 

            // Code 80 also requests a DSP restart check and copies the same text into
            // selfTestErrorStr.
            if (errorCode == (int)ErrorCodes.error_80_DSP_not_running)
            {
                sharedMembers.CheckDspRestart = true;
                sharedMembers.selfTestErrorStr = string.Format(AlligatorDeviceBaseErrors.DeviceError, errorCode, GetErrorString(errorCode));;  
            }
            this.OnGotErrorReply();

        }
        /// <summary>
        /// Case-only alias of NAK, hence CLSCompliant(false).
        /// </summary>
        [CLSCompliant(false)]
        public void nak(int errorCode)
        {
            NAK(errorCode);
        }
        /// <summary>
        /// Stores which modules are enabled. Only the value 1 counts as enabled, so 0, 2 or -1 all
        /// store false. The nullable flags stop being null once any r, m or NMW reply arrives.
        /// </summary>
        public void r(int audModuleEnable, int remModuleEnable, int opt1, int opt2)
        {
            this.sharedMembers.silabsDevice.AudEnable = (audModuleEnable == 1) ? true : false;
            this.sharedMembers.silabsDevice.RemEnable = (remModuleEnable == 1) ? true : false;

            OdsTrace.Instance.WriteInfo("AUD Module is : " + ((audModuleEnable == 1) ? "Enabled" : "Not enabled "));
            OdsTrace.Instance.WriteInfo("REM Module is : " + ((remModuleEnable == 1) ? "Enabled" : "Not enabled "));

            this.OnGotDataReply();

        }

        /// <summary>
        /// Two-argument form that passes zeros for the option arguments.
        /// </summary>
        public void NMW(int audModuleEnable, int remModuleEnable)
        {
            this.r(audModuleEnable, remModuleEnable, 0 ,0 );
        }

        /// <summary>
        /// Same handling as r.
        /// </summary>
        public void m(int audModuleEnable, int remModuleEnable, int opt1, int opt2)
        {
            this.r(audModuleEnable, remModuleEnable, opt1, opt2);
        }

        

        /// <summary>
        /// Stores dspDevice.Running as true only for the value 1, then raises GotDataReply.
        /// </summary>
        public void e(int DSP_running)
        {
            OdsTrace.Instance.WriteInfo("DSP staus: DSP is " + (DSP_running == 0 ? "not " : "") + "running");
            this.sharedMembers.dspDevice.Running = (DSP_running == 1);
            this.OnGotDataReply();

        }
        /// <summary>
        /// Stores the Silabs identity reply: whether the main application or the bootloader runs,
        /// the power-on error flag (only 1 means an error) and the serial number. Then raises
        /// GotDataReply.
        /// </summary>
        public void i(int MainApplRunning, int ErrorStatus, long Serial)
        {
            OdsTrace.Instance.WriteInfo("Got reply from Silabs: i");
            if (MainApplRunning == 1)
            {
                OdsTrace.Instance.WriteInfo("Silabs Main appl is running");
            }
            else
            {
                OdsTrace.Instance.WriteInfo("Silabs Bootloader is running");
            }
            if (ErrorStatus == 1)
            {
                OdsTrace.Instance.WriteInfo("System error detected");
            }
            else
            {
                OdsTrace.Instance.WriteInfo("System is OK");
            }
            OdsTrace.Instance.WriteInfo("Serial no: " + Serial);

            this.sharedMembers.silabsDevice.MainApplRunning = (MainApplRunning == 1);
            this.sharedMembers.silabsDevice.PowerOnErrorStatus = (ErrorStatus == 1);
            this.sharedMembers.silabsDevice.SerialNo = Serial;
            this.OnGotDataReply();
        }
        /// <summary>
        /// Stores the version, hardware revision, build text and device code. new Version throws on
        /// a string it cannot parse, such as "1.x", before any field is stored, so no event is
        /// raised.
        /// </summary>
        public void g(string SilabsVersion, byte HWversion, string buildDateTime, byte deviceCode)
        {
            OdsTrace.Instance.WriteInfo("Got reply from Silabs: g");
            OdsTrace.Instance.WriteInfo("Silabs Main Appl. version: " + SilabsVersion + " HW revision: " + HWversion + " build: " + buildDateTime);
            this.sharedMembers.silabsDevice.ProgVer = new Version(SilabsVersion);
            this.sharedMembers.silabsDevice.HWVer = HWversion;
            this.sharedMembers.silabsDevice.LinkDateTime = buildDateTime;
            this.sharedMembers.silabsDevice.DeviceCode = deviceCode;
            this.OnGotDataReply();
        }

        /// <summary>
        /// Runs INE (an override if one exists) and then raises GotDataReply, which INE alone does
        /// not raise.
        /// </summary>
        public void INR(int selfTestErrorCode, int safePowerMute)
        {
            INE(selfTestErrorCode, safePowerMute);
            this.OnGotDataReply();
        }
        

        /// <summary>
        /// Handles a self-test report. Code 0 only updates the stored code and the mute flag.
        /// Listed codes are treated as recoverable: a DSP restart check is flagged,
        /// selfTestErrorStr is set, and no error event is raised. Any other code raises
        /// GotErrorEvent with 9999 unless an ignore flag suppresses it.
        /// </summary>
        public virtual void INE(int selfTestErrorCode, int coolDownMute)
        {
            // Rebuilt on every call; membership decides between a restart and an error event. For
            // example, 110 flags a restart, 41 raises the error event, and 44 raises it unless
            // ignoreEepromCRCerrors is set.
            List<ErrorCodes> harmlessErrors = new List<ErrorCodes>() { ErrorCodes.error_104_ERR_WR_PCA, ErrorCodes.error_105_ERR_RD_PCA, 
            ErrorCodes.error_109_Illegal_instruction, ErrorCodes.error_110_Stack_overflow, ErrorCodes.error_113_Unexpected_IRQ,
            ErrorCodes.error_120_ERR_IRQ_1MS_NOT_RUNNING , ErrorCodes.error_121_ERR_MAINLOOP_NOT_RUNNING , ErrorCodes.error_122_ERR_MAINLOOP_STSTAGE_NOT_STABLE
            ,ErrorCodes.error_152_Silabs_No_reply, ErrorCodes.error_154_The_DSP_did_not_acknowledge_a_low_level_hae_from_Silabs, 
            ErrorCodes.error_155_The_DSP_echoes_spi_data_meaning_its_not_running, ErrorCodes.error_158_Illegal_spi_chars_from_DSP_seen, 
            ErrorCodes.error_159_Dsp_Bootloader_Start_Failed};

            // Skips building the message when the trace level is below Info.
            if ((OdsTrace.Instance.Level >= TraceLevel.Info))
            {
                OdsTrace.Instance.WriteInfo("INE, SelfTestErrorCode = " + selfTestErrorCode.ToString() + ", SafePowerMute = " + coolDownMute.ToString());
            }
            // Stored before OnGotErrorEvent so the 9999 text includes this code.
            sharedMembers.selfTestErrorCode = selfTestErrorCode;

            if (selfTestErrorCode != 0)
            {
                
                // Starts true when an ignore flag covers the code. Such codes are still logged
                // below as unrecoverable; only the event is skipped.
                bool foundInBenignList = (ignoreAllRdyInrIneErrors) || ((ignoreEepromCRCerrors) && (selfTestErrorCode == (int)ErrorCodes.error_44_EEprom_CRC_Error));
                
                if (harmlessErrors.Contains((ErrorCodes)selfTestErrorCode))
                {
                    OdsTrace.Instance.WriteError("INE Error (DSP will be restarted): " + GetErrorString(selfTestErrorCode));
                    sharedMembers.CheckDspRestart = true;
                    foundInBenignList = true;
                    sharedMembers.selfTestErrorStr = string.Format(AlligatorDeviceBaseErrors.DeviceError, selfTestErrorCode, GetErrorString(selfTestErrorCode));
                }
                else
                {
                    OdsTrace.Instance.WriteError("INE Error (Unrecoverable): " + GetErrorString(selfTestErrorCode));
                 }
                if (!foundInBenignList)
                {
                    OnGotErrorEvent(9999);
                }
            }
            // Any nonzero value sets the mute flag, and a report with 0 clears it, whatever the
            // error code.
            sharedMembers.coolDownMute = (coolDownMute != 0) ? true : false;
            
        }
        /// <summary>
        /// Case-only alias of INE, hence CLSCompliant(false).
        /// </summary>
        [CLSCompliant(false)]
        public virtual void ine(int selfTestErrorCode, int coolDownMute)
        {
            INE(selfTestErrorCode, coolDownMute); 
        }
        /// <summary>
        /// Accepts the reply and discards its argument; no state changes and no event is raised.
        /// </summary>
        public void INF(string dummy)
        {

        }
        /// <summary>
        /// Stores the DSP product name, version and link time. If the version string cannot be
        /// parsed, Version throws after brandStr is stored, leaving version and LinkDateTime
        /// unchanged and raising no event.
        /// </summary>
        public void VER(string productName, string progVersion, string linkTimeDate)
        {
            OdsTrace.Instance.WriteInfo("Got reply: VER ");
            OdsTrace.Instance.WriteInfo("Prod. name: " + productName + " ProgVer: " + progVersion + " Link: " + linkTimeDate);
            this.sharedMembers.dspDevice.brandStr = productName;
            this.sharedMembers.dspDevice.version = new Version(progVersion);
            this.sharedMembers.dspDevice.LinkDateTime = linkTimeDate;
            this.OnGotDataReply();
        }
        /// <summary>
        /// Sets the DSP version to "0.00.0001", which Version parses as 0.0.1, and raises
        /// GotDataReply.
        /// </summary>
        public void EVER()
        {
            this.sharedMembers.dspDevice.version = new Version("0.00.0001");
            this.OnGotDataReply();
        }
        /// <summary>
        /// Two-channel form; passing 0 for the mic level makes the mic value -500.
        /// </summary>
        public void VME(int channel_1_value, int channel_2_value)
        {
            this.VMS(channel_1_value, channel_2_value, 0);
        }

        /// <summary>
        /// Converts raw levels to decibels as 10·log10(value / 0x337). A value of 0x337 (823) maps
        /// to 0 dB, 8230 to 10 dB and 82 to about -10 dB. Zero or negative input keeps -500, which
        /// avoids the -Infinity or NaN that log10 would give.
        /// </summary>
        public void VMS(int channel_1_value, int channel_2_value, int mic_level)
        {
            float vu_ch_1 = -500;
            float vu_ch_2 = -500;
            float vu_mic = -500;
            if (channel_1_value > 0)
                vu_ch_1 = (float)(10 * Math.Log10((double)channel_1_value / (double)0x337));
            if (channel_2_value > 0)
                vu_ch_2 = (float)(10 * Math.Log10((double)channel_2_value / (double)0x337));
            if (mic_level > 0)
                vu_mic = (float)(10 * Math.Log10((double)mic_level / (double)0x337));
            this.OnVuData(vu_ch_1, vu_ch_2, vu_mic);
        }
        /// <summary>
        /// Writes one 8-byte block of license data at offset blockNo * 8; block 3, for example,
        /// fills indices 24 to 31. Then raises GotDataReply. Each block writes its own slots, so
        /// blocks can arrive in any order.
        /// </summary>
        public void NLD(int blockNo, byte data0, byte data1, byte data2, byte data3, byte data4, byte data5, byte data6, byte data7)
        {
            sharedMembers.LicenseData[blockNo * 8] = data0;
            sharedMembers.LicenseData[blockNo * 8 + 1] = data1;
            sharedMembers.LicenseData[blockNo * 8 + 2] = data2;
            sharedMembers.LicenseData[blockNo * 8 + 3] = data3;
            sharedMembers.LicenseData[blockNo * 8 + 4] = data4;
            sharedMembers.LicenseData[blockNo * 8 + 5] = data5;
            sharedMembers.LicenseData[blockNo * 8 + 6] = data6;
            sharedMembers.LicenseData[blockNo * 8 + 7] = data7;
            this.OnGotDataReply();
        }
        
    }
}
