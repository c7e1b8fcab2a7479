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
        Spk_1_2=4
    }

    public enum SpeakerChannel
    {
        Spk_1_PMM=0, // CHL1: front left, PMM built-in
        /// <summary>
        /// The value doubles as the channel index, and Spk_2 covers the line-out as well as the
        /// built-in 1&amp;2 speakers.
        /// </summary>
        Spk_2= 1,     // Both CHL1&2: center balance, 1&2 built-in or line-out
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
    }

    public enum UIstate
    {
        Idle=0,
        SettingActive=1,
        SPLActive=2,
        OngoingCalibration=3
    }
}
