/*
 * Gives each physical key of the audiometer control panel a fixed scan code, from NoKey = 0 to
 * ACPN_CH2_TONEON = 93.
 */
namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Scan codes of the audiometer control panel</summary>
    public enum AcpScanCode
    {
        /// <summary>
        /// Codes are explicit and not contiguous. 11, 33, 36, 40, 41, 55, 57, 58, 64 to 66 and 87
        /// to 89 are unassigned, so no range arithmetic over this enum can be trusted.
        /// </summary>
        /// <summary>No key</summary>
        NoKey = 0,
        /// <summary>
        /// The channel 1 stimulus keys (1 to 6) and masking keys (7 to 9) recur for channel 2 at 23
        /// to 31, which is 22 higher. For example, ACPL_CH1_ST_TONE 1 pairs with ACPL_CH2_ST_TONE
        /// 23.
        /// </summary>
        ACPL_CH1_ST_TONE = 1,
        ACPL_CH1_ST_WARBLE = 2,
        ACPL_CH1_ST_NBN = 3,
        ACPL_CH1_ST_MIC = 4,
        ACPL_CH1_ST_SOA = 5,
        ACPL_CH1_ST_SOB = 6,
        ACPL_CH1_MA_NBN = 7,
        ACPL_CH1_MA_SWN = 8,
        ACPL_CH1_MA_WN = 9,
        ACPL_MON_CH1_ON = 10,
        ACPL_MON_CH2_ON = 12,
        ACPL_MON_TB_ON = 13,
        ACPL_PULSED = 14,
        /// <summary>
        /// The channel 1 routing keys 15 to 17 also sit 22 below their channel 2 counterparts 37 to
        /// 39. The store keys follow the same pattern, with ACPN_CH1_STORE 22 and ACPN_CH2_STORE
        /// 44.
        /// </summary>
        ACPL_CH1_RT_L = 15,
        ACPL_CH1_RT_R = 16,
        ACPL_CH1_RT_BI = 17,
        ACPN_MON_LEV_CH1 = 18,
        ACPN_MON_LEV_CH2 = 19,
        ACPN_MON_LEV_TB = 20,
        ACPN_USER_TEST = 21,
        ACPN_CH1_STORE = 22,
        ACPL_CH2_ST_TONE = 23,
        ACPL_CH2_ST_WARBLE = 24,
        ACPL_CH2_ST_NBN = 25,
        ACPL_CH2_ST_MIC = 26,
        ACPL_CH2_ST_SOA = 27,
        ACPL_CH2_ST_SOB = 28,
        ACPL_CH2_MA_NBN = 29,
        ACPL_CH2_MA_SWN = 30,
        ACPL_CH2_MA_WN = 31,
        /// <summary>
        /// The continuous-on keys of the two channels are 2 apart, at 32 and 34, and 33 between
        /// them is unassigned.
        /// </summary>
        ACPL_CH1_CONT_ON = 32,
        ACPL_CH2_CONT_ON = 34,
        ACPL_STIM_LOCK = 35,
        ACPL_CH2_RT_L = 37,
        ACPL_CH2_RT_R = 38,
        ACPL_CH2_RT_BI = 39,
        ACPN_OPE_MIC_LEV = 42,
        ACPN_TF_LEV = 43,
        ACPN_CH2_STORE = 44,
        ACPL_TST_AIDED = 45,
        ACPL_TST_TONE_THR = 46,
        ACPL_TST_TONE_MCL = 47,
        ACPL_TST_TONE_UCL = 48,
        ACPL_TST_SP_STD = 49,
        ACPL_TST_SP_SRT = 50,
        ACPL_TST_SP_MCL = 51,
        ACPL_TST_SP_UCL = 52,
        ACPL_TST_SP_WRS = 53,
        ACPL_TRACKING = 54,
        ACPL_TALK_FORWARD = 56,
        ACPL_DB_1 = 59,
        ACPL_DB_2 = 60,
        ACPL_DB_5 = 61,
        ACPN_FREQ_INC = 62,
        ACPN_FREQ_DEC = 63,
        /// <summary>
        /// The transducer keys use a different spacing: channel 1 is 67 to 71 and channel 2 is 72
        /// to 76, 5 higher. The gap between the two channels therefore depends on the key group.
        /// </summary>
        ACPL_CH1_TR_INS = 67,
        ACPL_CH1_TR_PHO = 68,
        ACPL_CH1_TR_HIF = 69,
        ACPL_CH1_TR_BONE = 70,
        ACPL_CH1_TR_SP = 71,
        ACPL_CH2_TR_INS = 72,
        ACPL_CH2_TR_PHO = 73,
        ACPL_CH2_TR_HIF = 74,
        ACPL_CH2_TR_BONE = 75,
        ACPL_CH2_TR_SP = 76,
        ACPL_MON_MONSP = 78,
        ACPL_MON_ASS = 79,
        ACPL_PLAY = 80,
        ACPL_STOP = 81,
        ACPL_HEADSET = 82,
        ACPL_TABLETOP = 83,
        ACPN_RESET = 84,
        ACPN_INCORRECT = 85,
        ACPN_CORRECT = 86,
        /// <summary>
        /// The last four codes, 90 to 93, follow the unassigned 87 to 89. The two tone-on keys are
        /// adjacent (92, 93), unlike most other per-channel pairs.
        /// </summary>
        ACPN_ENC1 = 90,
        ACPN_ENC2 = 91,
        ACPN_CH1_TONEON = 92,
        ACPN_CH2_TONEON = 93
    }
}
