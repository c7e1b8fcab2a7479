// ReSharper disable InconsistentNaming

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// Every member has an explicit value, so reordering members keeps their numbers, but editing a
    /// value changes which integer maps to that member.
    /// </summary>
    public enum NackExceptionEnum
    {
        /// <summary>
        /// The negative members sit apart from the positive codes, which start at 10.
        /// </summary>
        EXCEPTION_NACK = -3,
        WRONG_NACK = -2,
        UNKNOWN_NACK = -1,
        CMD_ERROR_PARSING_ARGUMENTS = 10,
        CMD_ERROR_UNKNOWN_COMMAND = 11,
        CMD_ERROR_MISSING_TERMINATOR = 12,
        CMD_ERROR_PARSING_COMMAND = 13,
        CMD_ERROR_PARSING_STRING_ARGUMENTS = 14,
        CMD_ERROR_PARSING_HEX_ARGUMENTS = 15,
        CMD_ERROR_PARSING_FLOAT_ARGUMENTS = 16,
        CMD_ERROR_PARSING_INT_ARGUMENTS = 17,
        /// <summary>
        /// The positive codes cluster by tens with gaps between groups: 10s, 20s, 50s, 70s, then
        /// 80, 99 and 100.
        /// </summary>
        CMD_ERROR_NUM_ARGUMENTS = 20,
        CMD_ERROR_TYPE_ARGUMENTS = 21,
        CMD_ERROR_ARGUMENT_VALUE = 22,
        CMD_ERROR_WRONG_STATE = 23,
        CMD_ERROR_BIN_PACKAGE_STATE_ERROR = 50,
        CMD_ERROR_BIN_PACKAGE_TO_LONG = 51,
        CMD_ERROR_BIN_PACKAGE_LENGHT_MOD_4 = 52,
        CMD_ERROR_I2C_ACCESS_A = 70,
        CMD_ERROR_UNKNOWN_DEVICE = 71,
        CMD_ERROR_I2C_ACCESS_B = 72,
        CMD_ERROR_DATA_CRC_ERROR = 73,
        CMD_ERROR_CALIBRATION_WRITE_ERROR = 74,
        CMD_ERROR_CALIBRATION_READ_ERROR = 75,
        CMD_ERROR_CALIBRATION_ERROR = 76,
        CMD_ERROR_PROBE_DISCONNECT = 80,
        CMD_ERROR_NOT_SUPPORTED_YET_ERROR = 99,
        CMD_ERROR_INTERNAL_ERROR = 100,
    }
}
