using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    public enum Channel
    {
        Ch1,
        Ch2,
    }

    /// <summary>
    /// None = 0 is the default, so a test mode that was never set reads as None.
    /// </summary>
    public enum AudiometerTestMode
    {
        None,
        ManualThreshold,
        Speech,
        Sisi,
        MhaHis,
        Ablb,
        Stenger,
        AutoThreshold,
        AutoScreening,
        ToneUcl,
        ToneMcl,
        Mld,
        Dli
    }
}
