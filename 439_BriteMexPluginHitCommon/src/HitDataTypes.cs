using System;

namespace BriteMex.Plugin.Hit.Common
{
    /// <summary>
    /// Backed by long so that FreeStyleLive, which is 2^32, fits.
    /// </summary>
    [Flags()]
    public enum HitDataTypes : long
    {
        None = 0,
        FullOnSPLFreqResp = 1,
        RtsFreqResp = 2,
        FullOnGainFreqResp = 4,
        // name the HIT logic (442) uses
        Gain = FullOnGainFreqResp,
        TelecoilFreqResp = 8,
        TotalHarmonicDistortion = 16,
        InputOutput = 32,
        BatteryCurrent = 64,
        EquivInputNoise = 128,
        AttackTime = 256,
        ReleaseTime = 512,
        AttackReleaseFrequency = 1024,
        SpaAverage = 2048,
        MaxCurveValue = 4096,
        MinFrequency = 8192,
        MaxFrequency = 16384,
        KneePoint = 32768,
        FrontFreqResp = 65536,
        BackFreqResp = 131072,
        FrontBackRatioFreqResp = 262144,
        SignalLevel = 524288,
        SpaOfOspl90ForRts = 1048576,
        SpaAverageGain = 2097152,
        MaxCurveValueGain = 4194304,
        TelecoilEtls = 8388608,
        TelecoilMasl = 16777216,
        TotalAverage = 33554432,
        PeTestMaximumOutput = 67108864,
        FreeStyleStdSweep = 134217728,
        FreeStyleTeleSweep = 268435456,
        FreeStyleFftAvg = 536870912,
        FreeStyleSingleTone = 1073741824,
        FreeStyleInputOutput = 2147483648,
        FreeStyleLive = 4294967296,
        // optimal maximum gain (OSPL90 SPA output minus the RTS gain and level)
        OptMaxGainMin6 = 8589934592,
        // names the HIT logic (442) uses: the curves
        MaximumOutputMatching = FullOnSPLFreqResp, OSPL = FullOnSPLFreqResp, SPL90 = FullOnSPLFreqResp,
        MatchingRTSPowerOn = RtsFreqResp, FrequencyResponse = RtsFreqResp,
        FullOnGain = FullOnGainFreqResp,
        InductionCoil = TelecoilFreqResp, TelecoilGain = TelecoilFreqResp,
        FrontSweep = FrontFreqResp, FrontToBackFront = FrontFreqResp,
        RearSweep = BackFreqResp, FrontToBackBack = BackFreqResp,
        DERIVED_FROM_FRONT_AND_REAR = FrontBackRatioFreqResp, PassiveProtectAttenCurves = FrontBackRatioFreqResp,
        FrontToBackDistance = FrontBackRatioFreqResp,
        // the single values
        CURRENT = BatteryCurrent, EquivalentBatteryCurrent = BatteryCurrent,
        EQUIVALENT_INPUT_NOISE_OR_OUTPUT_NOISE = EquivInputNoise,
        ATTACK_TIME = AttackTime, RELEASE_TIME = ReleaseTime, FREQUENCY_FOR_ATTACK_RELEASE_TEST = AttackReleaseFrequency,
        MASL_FOR_TELE_COIL = TelecoilMasl, TelecoilMaslValue = TelecoilMasl, TelecoilMaslFrequencySweep = TelecoilMasl,
        TelecoilMaslInputSweep = TelecoilEtls,
        REAR_TRANSMISSION_SUBSTITUTION = SpaOfOspl90ForRts, HiRtsSpaSettingSpecialResult = SpaOfOspl90ForRts,
        KNEE_POINT_IN_INPUT_OUTPUT_TEST = KneePoint,
        // the qualifiers combined with a curve type
        LOUDEST_FREQUENCY_BAND = MaxCurveValue,
        TEST_SIGNAL_LEVEL_FOR_LOUDEST_FREQUENCY = SignalLevel,
        GAIN_FOR_LOUDEST_FREQUENCY = MaxCurveValueGain, GainAtFrequency = MaxCurveValueGain,
        SPA_OUTPUT = SpaAverage, HFA90 = SpaAverage,
        SPA_GAIN = SpaAverageGain,
        AVERAGE_OF_OUTPUT = TotalAverage,
        ToleranceLine3DBBelowSPALowerBound = MinFrequency, Fog = MinFrequency,
        ToleranceLine3DBBelowSPAUpperBound = MaxFrequency, Ospl90 = MaxFrequency,
        OPTMAXGAINMIN6 = OptMaxGainMin6,
        // names the result table (241) uses for its rows
        Max = MaxCurveValue, Hfa = SpaAverage, HfaFog = SpaAverageGain, MaxFog = MaxCurveValueGain,
        MinRtsFreq = MinFrequency, MaxRtsFreq = MaxFrequency, IoKneePoint = KneePoint, Etls = TelecoilEtls, Masl = TelecoilMasl,
        // names the standard test screen (441) uses for the curves of its frequency graph: the OSPL90 curve,
        // and the RTS and telecoil curves it draws in the second style
        SplSpr = FullOnSPLFreqResp, SplTHD1 = RtsFreqResp, SplTHD2 = TelecoilFreqResp,
        // Names the HIT report (252) uses: the OSPL90 (acoustic output) curve, the
        // front response, the RTS (reference test setting) curve; no front-mic reference curve is
        // measured (a code from 45056 up, on a bit no member uses)
        FullOnSplFreqResp = FullOnSPLFreqResp, AcousticOutput = FullOnSPLFreqResp, FrontMicAcousticOutput = FrontFreqResp,
        InputReference = RtsFreqResp, [System.ComponentModel.Browsable(false)] FrontMicInputReference = 1L << 40,
        // Names the external reporting data provider (316) uses: the telecoil
        // response; the others name no HIT curve (codes from 45056 up on bits no member uses)
        Telecoil = TelecoilFreqResp, [System.ComponentModel.Browsable(false)] GainFar = 1L << 41, [System.ComponentModel.Browsable(false)] Tmf = 1L << 42, [System.ComponentModel.Browsable(false)] VcTmf = 1L << 43, [System.ComponentModel.Browsable(false)] FarRear = 1L << 44, [System.ComponentModel.Browsable(false)] AcCurve = 1L << 45,
    }
}
