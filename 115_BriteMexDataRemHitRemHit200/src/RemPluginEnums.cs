// Noah REM enums of the RemHit200 version that the REM plug-in (480 BriteMex.Plugin.Rem.DataTypes and its users) names;
// members in the order their names give (levels and sizes ascending), values from 1 as in the other RemHit200 enums.
namespace BriteMex.Data.RemHit.RemHit200
{
    /// <summary>
    /// Members count up by one from 1, so transERABRITPlusMold is 8 and xdER3Cust is 14. Inserting
    /// or reordering a member changes the stored number of every later member.
    /// </summary>
    public enum TTransducer
    {
        transERTDH = 1,
        transERLS0,
        transERLS45,
        transERLS90,
        transERInsertIT,
        transERInsertITPlusMold,
        transERABRIT,
        transERABRITPlusMold,
        xdTDH,
        xdLS0,
        xdLS45,
        xdLS90,
        xdER3,
        xdER3Cust,
    }
    /// <summary>
    /// For the dB members the value is (level - 40) / 5 + 1; for example, 65 dB gives (65 - 40) / 5
    /// + 1 = 6. ailAvgSpeech, ailLoudSpeech and ailFFTStim then follow as 12, 13 and 14.
    /// </summary>
    public enum TAccusticInputLevel
    {
        ail40_dB = 1,
        ail45_dB,
        ail50_dB,
        ail55_dB,
        ail60_dB,
        ail65_dB,
        ail70_dB,
        ail75_dB,
        ail80_dB,
        ail85_dB,
        ail90_dB,
        ailAvgSpeech,
        ailLoudSpeech,
        ailFFTStim,
    }
    /// <summary>
    /// Uses the same steps as the input levels: 40 dB is 1, 65 dB is 6, and hictHIMin is 7.
    /// </summary>
    public enum THICompressionThreshold
    {
        hict40dB = 1,
        hict45dB,
        hict50dB,
        hict55dB,
        hict60dB,
        hict65dB,
        hictHIMin,
    }
    /// <summary>
    /// Since no member has the value 0, the default value of a field of any of these enum types is
    /// not one of the listed members.
    /// </summary>
    public enum TRECDType
    {
        recdHA1IT = 1,
        recdHA1ITPlusMold,
        recdHA2IT,
        recdHA2ITPlusMold,
    }
    public enum TMeasurementBrowserData
    {
        mbgkRear = 1,
        mbgkREAG,
        mbgkREIG,
        mbgkSL,
        mbgkCouplerSPL,
        mbgkCouplerGain,
    }
    public enum THearingAidType
    {
        taitBODY = 1,
        taitITE,
        taitITC,
        taitCICShallow,
        taitCICDeep,
        taitRITE,
    }
    public enum TVentingType
    {
        vtoNone = 1,
        vto1mm,
        vto2mm,
        vto3P5mm,
        vtoOpen,
    }
    public enum TLTASSType
    {
        cSpectCM = 1,
        cSpectDSL,
        cSpectINT,
        cSpectSOFT,
        cSpectLOUD,
    }
    public enum TXformType
    {
        cXformPred = 1,
        cXformRECD,
        cXformREDD,
        cXformREUR,
    }
    /// <summary>
    /// rotSF0 to rotSF90 take the values 1 to 3, the same numbers as cAz0 to cAz90 in TOrientation.
    /// </summary>
    public enum TReugOrientation
    {
        rotSF0 = 1,
        rotSF45,
        rotSF90,
    }
    public enum TOutputTarget
    {
        totREAG = 1,
        totREIG,
        totSL,
    }
    public enum TOrientation
    {
        cAz0 = 1,
        cAz45,
        cAz90,
    }
    public enum TMaxOType
    {
        cMaxOPred = 1,
        cMaxOMeas,
    }
    public enum TIDRType
    {
        cIDRNorm = 1,
        cIDRExt,
    }
    public enum THAXformType
    {
        cHAXformPred = 1,
        cHAXformMeas,
    }
    public enum TCompType
    {
        cIOCompLin = 1,
        cIOCompCurv,
    }
}
