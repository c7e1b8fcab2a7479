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
        FreeStyleInputOutput = Int32.MinValue,
        FreeStyleLive = 4294967296,
    }
}
