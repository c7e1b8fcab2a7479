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
        // names the free-style and standard test screens (440, 441) and the result table (241) use:
        // the general settings' coupler, the sections of the standard tests, the ids the result
        // table ignores, and All for a whole-object change
        CouplerType = GeneralSettingParameters,
        GeneralMeas_CouplerType = CouplerType,
        All = Unspecified,
        OsplFreqRespSection = OsplFreqRespParameters,
        RtsFreqRespSection = RtsFreqRespParameters,
        FogFreqRespSection = FogFreqRespParameters,
        FrontBackRatioSection = FrontBackRatioParameters,
        ThdSection = ThdParameters,
        TelecoilSection = TelecoilParameters,
        ROMeasurement = TelecoilMaslParameters,
        EinSection = EinParameters,
        BatteryDrainSection = BatteryDrainParameters,
        AttackReleaseSection = AttackParameters,
        InputOutputSection = InputOutputParameters,
        Unknown1 = FreeStyleSetups,
        Unknown2 = FreeStyleSetup,
        Unknown3 = FreeStyleControlPanel
    }
}
