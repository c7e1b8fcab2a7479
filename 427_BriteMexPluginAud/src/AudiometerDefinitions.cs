using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    public enum Channel
    {
        Ch1,
        Ch2,
        // names the configuration uses
        First = Ch1, One = Ch1, Channel1 = Ch1, Left = Ch1,
        Second = Ch2, Two = Ch2, Channel2 = Ch2, Right = Ch2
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
        Dli,
        // names the demo and manual devices use
        Tone = ManualThreshold, FreeField = 13, AudiometerMode = 14,
		// name 235's unit-test factory uses
		Speciale = 15,
        // names of the version 424 uses
        ABLB = 12288, MLD = 12289,
        // aud-ui: names the audiometer driver (413) uses
        SisiTest = Sisi,
        DliTest = Dli,
        Intercom = 20480,
        StimulusBurstTest = 20481,
        Tisi = 20482,
        Ts = 20483,
        UnbalancedMasking = 20484,
        // aud-ui: names the Itera/Xeta driver (418) uses
        Idle = None,
        Normal = ManualThreshold,
        SpeechMeasurement = Speech,
        ToneMeasurement = ManualThreshold,
        UCL = ToneUcl,
        MCL = ToneMcl,
        BCL = 20485,
        Done = 20486,
    }
}
