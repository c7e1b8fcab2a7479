using BriteMex.Utility;
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// The numbers are explicit and may be stored with settings, so existing values should not be
    /// renumbered.
    /// </summary>
    public enum MeasurementSettingsId
    {
        Unspecified = 0,
        RtsFreqRespParameters = 1,
        OsplFreqRespParameters = 2,
        FogFreqRespParameters = 3,
        FrontBackRatioParameters = 4,
        ThdParameters = 5,
        TelecoilParameters = 6,
        TelecoilMaslParameters = 7,
        EinParameters = 8,
        BatteryDrainParameters = 9,
        AttackParameters = 10,
        InputOutputParameters = 11,
        DirectionalityAdaptation = 12,
        GeneralSettingParameters = 13,
        HitStandard = 14,
        FreeStyleSetups = 15,
        FreeStyleSetup = 16,
        FreeStyleControlPanel = 17,
        CouplerType = 18,
        // name the standard test screen (441) uses
        GeneralMeas_CouplerType = CouplerType
    }
}
