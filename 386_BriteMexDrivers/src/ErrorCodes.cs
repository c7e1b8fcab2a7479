/*
 * Numeric device error codes. BaseTokenHandler casts received integers to this enum to choose
 * message text and handling. The numbering has gaps, and an unlisted value still casts without
 * error and gets the "NAK n" fallback text.
 */
namespace BriteMex.Drivers
{
    public enum ErrorCodes
    {
        /// <summary>
        /// Received integers are compared with these values, so renumbering a member changes which
        /// text and handling a given code gets.
        /// </summary>
        error_1_Unknown_command = 1,
        error_2_Syntax_error = 2,
        error_3_Parameter_invalid = 3,
        error_4_Meta_command_error = 4,
        error_5_Meta_command_overflow_condition = 5,
        error_6_Command_length_overflow = 6,
        error_7_Receive_buffer_full = 7,
        error_8_Evaluation_error = 8,
        error_9_ModuleNotSelected = 9,
        error_10_NST_transducer_properties_inconsistent_with_socket = 10,
        error_11_NST_transducer_not_calibrated = 11,
        error_12_NST_transducer_has_no_property = 12,
        error_13_NTP_id_property_invalid = 13,
        error_14_Comb_Not_possible_for_different_transducers = 14,
        error_15_Mul_FF_comb_with_non_FF = 15,
        error_16_NTP_plugged_in = 16,
        error_17_NST_plugged_in_elsewhere = 17,
        error_18_NTP_Is_calibrated = 18,
        error_19_Comb_HF_LF_illegal = 19,
        error_20_Routing_not_possible = 20,
        error_21_Command_only_allowed_in_calibration_test_mode = 21,
        error_22_FLC_on_pure_tone_only = 22,
        /// <summary>
        /// There is no 23 or 29, so those numbers fall to the default text.
        /// </summary>
        error_24_Command_not_allowed_in_conntext = 24,
        error_25_No_near_calibration_entry_for_frequency = 25,
        error_26_Freq_outside_allowed_range_for_transducer = 26,
        error_27_No_calibration_for_frequency = 27,
        error_28_Command_ignored_already_set = 28,
        error_30_RFF_Uncorrelate_impossible = 30,
        error_31_RFF_a_left_and_a_right_are_the_same = 31,
        error_32_NCP_Not_a_valid_password = 32,
        error_33_NCP_Password_not_saved = 33,
        error_41_EEprom_read_Error = 41,
        error_42_EEprom_write_Error = 42,
        error_43_EEprom_read_and_write_Error = 43,
        /// <summary>
        /// The only code that the ignoreEepromCRCerrors flag in RDY and INE matches. Code 145 below
        /// has the same kind of text but is not covered.
        /// </summary>
        error_44_EEprom_CRC_Error = 44,
        error_45_PCA_Read_error = 45,
        error_46_PCA_Write_error = 46,
        error_47_PCA_Argument_error = 47,
        error_48_FDL_A_func_id_is_not_define = 48,
        error_49_ADC_I2C_read_error = 49,
        error_50_ADC_I2C_write_error = 50,
        error_51_DAC_I2C_read_error = 51,
        error_52_DAC_I2C_write_error = 52,
        error_53_I2C_Bus_init_error = 53,
        /// <summary>
        /// A NAK with 80 also sets sharedMembers.CheckDspRestart and selfTestErrorStr.
        /// </summary>
        error_80_DSP_not_running = 80,
        error_81_DSP_Boot_failed = 81,
        error_82_DSP_Bootloader_boot_failed = 82,
        error_83_Unknown_Silabs_command = 83,
        error_84_Timeout_while_parsing_data = 84,
        error_85_Illegal_argument = 85,
        error_86_SPI_flash_communication_error = 86,
        error_87_Terminator_missing_command = 87,
        error_88_SPI_flash_not_prepared_for_programming = 88,
        error_89_SPI_Flash_checksum_is_wrong = 89,
        error_90_SPI_Flash_header_is_invalid = 90,
        error_91_DSP_bootloader_hardware_handshake_timeout = 91,
        error_92_DSP_bootloader_invalid_reply = 92,
        error_93_i_command_not_received = 93,
        error_94_Soundcard_could_not_be_started = 94,
        error_95_DSP_program_version_mismatch = 95,
        error_100_Insufficient_free_memory = 100,
        error_101_SPI_buffer_overrun = 101,
        error_102_EEPROM_write_error = 102,
        error_103_EEPROM_read_error = 103,
        /// <summary>
        /// 104, 105, 109, 110, 113, 120–122, 152, 154, 155, 158 and 159 are in INE's restart list.
        /// A self-test report with one of them flags a restart instead of raising GotErrorEvent.
        /// </summary>
        error_104_ERR_WR_PCA = 104,
        error_105_ERR_RD_PCA = 105,
        error_106_Invalid_command_or_status = 106,
        error_107_Invalid_value = 107,
        error_108_Recieved_data_block_was_defective = 108,
        error_109_Illegal_instruction = 109,
        error_110_Stack_overflow = 110,
        error_111_No_interrupt_handler_installed = 111,
        error_112_C_std_abort_funct_called = 112,
        error_113_Unexpected_IRQ = 113,
        error_114_No_main_unit_calibration = 114,
        error_115_No_main_unit_serial_number = 115,
        error_116_Loop_back_hardware_error_ch_1 = 116,
        error_117_Loop_back_hardware_error_ch_2 = 117,
        error_118_Loop_back_hardware_error_ch_3 = 118,
        error_119_Loop_back_hardware_error_ch_4 = 119,
        error_120_ERR_IRQ_1MS_NOT_RUNNING = 120,
        error_121_ERR_MAINLOOP_NOT_RUNNING = 121,
        error_122_ERR_MAINLOOP_STSTAGE_NOT_STABLE = 122,
        error_123_Master_Clock_missing = 123,
        error_130_Sample_clock_freq = 130,
        error_131_Busy_timeout = 131,
        error_135_I2C_bus_init = 135,
        error_136_ADC_communication_error = 136,
        error_137_DAC_communication_error = 137,
        /// <summary>
        /// 140 and 141 share their text with 27 and 25, so the message alone does not tell which
        /// code arrived.
        /// </summary>
        error_140_No_calibration_for_frequency = 140,
        error_141_No_near_calibration_entry_for_frequency = 141,
        error_145_EEPROM_CRC_error = 145,
        error_151_Silabs_overrun = 151,
        error_152_Silabs_No_reply = 152,
        error_153_Silabs_did_not_accept_the_last_low_level_cmd = 153,
        error_154_The_DSP_did_not_acknowledge_a_low_level_hae_from_Silabs = 154,
        error_155_The_DSP_echoes_spi_data_meaning_its_not_running = 155,
        error_156_The_Sound_card_did_not_start = 156,
        error_157_DSP_boot_error = 157,
        error_158_Illegal_spi_chars_from_DSP_seen = 158,
        error_159_Dsp_Bootloader_Start_Failed = 159,
        error_199_Internal_error = 199,
        /// <summary>
        /// Not a device code in BaseTokenHandler. RDY and INE pass 9999 to OnGotErrorEvent, and
        /// GetErrorString expands it with the stored selfTestErrorCode.
        /// </summary>
        error_9999_Self_test_error = 9999
    }
}
