/*
 * Keys for reflex screening settings. The eleven members after Unknown have their own values: a
 * start level and a usage flag for each of 500, 1000, 2000 and 4000 Hz and noise, then the
 * presentation limit. DecayPresentationOrder takes 12. All later names are aliases of those values
 * and so name the same dictionary entries.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public enum ReflexScreeningMeasurementSettingId
    {
        Unknown,
        /// <summary>
        /// Start levels take 1 to 5 in the order 500, 1000, 2000, 4000 Hz, noise.
        /// </summary>
        ScreeningStartLevel500Hz,
        ScreeningStartLevel1000Hz,
        ScreeningStartLevel2000Hz,
        ScreeningStartLevel4000Hz,
        ScreeningStartLevelNoise,
        /// <summary>
        /// Usage flags take 6 to 10 in the same order, so a flag's value is its start level plus 5.
        /// </summary>
        ScreeningUse500Hz,
        ScreeningUse1000Hz,
        ScreeningUse2000Hz,
        ScreeningUse4000Hz,
        ScreeningUseBBN,
        MaxNumberOfPresentations,
        // Members of the version the callers use.
        DecayPresentationOrder,
        // The settings model's (328) names of the members above; its five usage flags in
        // MeasEnumUtil.GetIndex order (500, 1000, 2000, 4000 Hz, noise).
        ScreeningMaxNumberOfPresentations = MaxNumberOfPresentations,
        ScreeningUseNoise = ScreeningUseBBN,
        StartLevel1000Hz = ScreeningStartLevel1000Hz,
        StartLevel2000Hz = ScreeningStartLevel2000Hz,
        StartLevel4000Hz = ScreeningStartLevel4000Hz,
        StartLevel500Hz = ScreeningStartLevel500Hz,
        StartLevelNoise = ScreeningStartLevelNoise,
        Use1000Hz = ScreeningUse1000Hz,
        Use2000Hz = ScreeningUse2000Hz,
        Use4000Hz = ScreeningUse4000Hz,
        Use500Hz = ScreeningUse500Hz,
        UseNoise = ScreeningUseBBN,
        /// <summary>
        /// The UseScreeningOf names reuse the usage flags: Acoustic is 500 Hz, Ipsilateral 1000 Hz,
        /// ContraLateral 2000 Hz, Posterior 4000 Hz and Pistol noise.
        /// </summary>
        UseScreeningOfAcoustic = ScreeningUse500Hz,
        UseScreeningOfContraLateral = ScreeningUse2000Hz,
        UseScreeningOfIpsilateral = ScreeningUse1000Hz,
        UseScreeningOfPistol = ScreeningUseBBN,
        UseScreeningOfPosterior = ScreeningUse4000Hz,
        // Members of the version the callers use.
        TympScreeningMsStartLevel500Hz = ScreeningStartLevel500Hz,
        /// <summary>
        /// The TympScreeningMs names repeat the start levels and usage flags one for one.
        /// </summary>
        TympScreeningMsStartLevel1000Hz = ScreeningStartLevel1000Hz,
        TympScreeningMsStartLevel2000Hz = ScreeningStartLevel2000Hz,
        TympScreeningMsStartLevel4000Hz = ScreeningStartLevel4000Hz,
        TympScreeningMsStartLevelNoise = ScreeningStartLevelNoise,
        TympScreeningMsUse500Hz = ScreeningUse500Hz,
        TympScreeningMsUse1000Hz = ScreeningUse1000Hz,
        TympScreeningMsUse2000Hz = ScreeningUse2000Hz,
        TympScreeningMsUse4000Hz = ScreeningUse4000Hz,
        TympScreeningMsUseNoise = ScreeningUseBBN,
        StartScreeningLevel500 = ScreeningStartLevel500Hz,
        StartScreeningLevel1000 = ScreeningStartLevel1000Hz,
        StartScreeningLevel2000 = ScreeningStartLevel2000Hz,
        StartScreeningLevel4000 = ScreeningStartLevel4000Hz,
        /// <summary>
        /// The HighPass and Highpass suffixes map to the noise start level (5) and the noise usage
        /// flag (10).
        /// </summary>
        StartScreeningLevelHighPass = ScreeningStartLevelNoise,
        UseScreeningFor500 = ScreeningUse500Hz,
        UseScreeningFor1000 = ScreeningUse1000Hz,
        UseScreeningFor2000 = ScreeningUse2000Hz,
        UseScreeningFor4000 = ScreeningUse4000Hz,
        UseScreeningForHighpass = ScreeningUseBBN,
    }
}
