// AURICAL Mark I Speaker types

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    public enum SpeakerConfig
    {
        /// <summary>
        /// None is -1 so that 0 stays the first real configuration.
        /// </summary>
        None=-1,
        spk_PMM_builtIn = 0,
        spk_1_2_builtIn = 1,
        spk_1_2_lineOut = 2,
        // names the tray program (546) uses: the AURICAL's built-in PMM speaker, speakers 1 and 2 built in, on the line out
        AURICALCalib = spk_PMM_builtIn, Standard = spk_1_2_builtIn, OAEmode = spk_1_2_lineOut,
    }

    public enum SpeakerNb
    {
        /// <summary>
        /// None is 0 here, unlike SpeakerConfig and EQstatus where it is -1.
        /// </summary>
        None=0,
        Spk_1=1,
        Spk_2=2,
        Spk_3=3,
        Spk_1_2=4,
        // names the tray program's wait dialog (546) uses
        Speaker_0 = None, Speaker1 = Spk_1, Speaker2 = Spk_2, PMM = Spk_3, BothSpeakers = Spk_1_2
    }

    public enum SpeakerChannel
    {
        Spk_1_PMM=0, // CHL1: front left, PMM built-in
        /// <summary>
        /// The value doubles as the channel index, and Spk_2 covers the line-out as well as the
        /// built-in 1&amp;2 speakers.
        /// </summary>
        Spk_2= 1,     // Both CHL1&2: center balance, 1&2 built-in or line-out
        // names the tray program (546) uses
        Speaker_1 = Spk_1_PMM, Speaker_2 = Spk_2,
    }

    public enum EQstatus
    {
        None = -1,
        Spk_PMM_ValidEQ = 0,
        Spk_PMM_NoEQ = 1,
        Spk_1_2_ValidEQ = 2,
        Spk_1_2_NoEQ = 3,
        Spk_1_ValidEQ_Spk_2_NoEQ = 4,
        Spk_1_NoEQ_Spk_2_ValidEQ = 5,
        // names the tray program (546) uses: AURICAL is speakers 1 and 2
        VALID_PMM = Spk_PMM_ValidEQ, INVALID_PMM = Spk_PMM_NoEQ, VALID_AURICAL = Spk_1_2_ValidEQ, INVALID_AURICAL = Spk_1_2_NoEQ,
        VALID_Speaker1 = Spk_1_ValidEQ_Spk_2_NoEQ, VALID_Speaker2 = Spk_1_NoEQ_Spk_2_ValidEQ,
    }

    public enum UIstate
    {
        Idle=0,
        SettingActive=1,
        SPLActive=2,
        OngoingCalibration=3,
        // names the tray program (546) uses: the tray menu with no window open
        MenuSystem = Idle, ShowSetting = SettingActive, SettingsShown = SettingActive, ShowSPLForm = SPLActive,
        PerformCalibration = OngoingCalibration, CalibOngoing = OngoingCalibration
    }
}
