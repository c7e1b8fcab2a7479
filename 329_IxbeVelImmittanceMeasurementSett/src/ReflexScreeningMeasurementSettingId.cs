namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// One start level and one on/off flag per screening frequency, plus broadband noise.
    /// </summary>
    public enum ReflexScreeningMeasurementSettingId
    {
        Unknown,
        ScreeningStartLevel500Hz,
        ScreeningStartLevel1000Hz,
        ScreeningStartLevel2000Hz,
        ScreeningStartLevel4000Hz,
        ScreeningStartLevelNoise,
        ScreeningUse500Hz,
        ScreeningUse1000Hz,
        ScreeningUse2000Hz,
        ScreeningUse4000Hz,
        ScreeningUseBBN,
        MaxNumberOfPresentations,
        // Members of the version the callers use.
        DecayPresentationOrder,
        ScreeningMaxNumberOfPresentations,
        ScreeningUseNoise,
        StartLevel1000Hz,
        StartLevel2000Hz,
        StartLevel4000Hz,
        StartLevel500Hz,
        StartLevelNoise,
        Use1000Hz,
        Use2000Hz,
        Use4000Hz,
        Use500Hz,
        UseNoise,
        UseScreeningOfAcoustic,
        UseScreeningOfContraLateral,
        UseScreeningOfIpsilateral,
        UseScreeningOfPistol,
        UseScreeningOfPosterior,
        // Members of the version the callers use (imm455).
        TympScreeningMsStartLevel500Hz = ScreeningStartLevel500Hz,
        TympScreeningMsStartLevel1000Hz = ScreeningStartLevel1000Hz,
        TympScreeningMsStartLevel2000Hz = ScreeningStartLevel2000Hz,
        TympScreeningMsStartLevel4000Hz = ScreeningStartLevel4000Hz,
        TympScreeningMsStartLevelNoise = ScreeningStartLevelNoise,
        TympScreeningMsUse500Hz = ScreeningUse500Hz,
        TympScreeningMsUse1000Hz = ScreeningUse1000Hz,
        TympScreeningMsUse2000Hz = ScreeningUse2000Hz,
        TympScreeningMsUse4000Hz = ScreeningUse4000Hz,
        TympScreeningMsUseNoise = ScreeningUseBBN,
    }
}
