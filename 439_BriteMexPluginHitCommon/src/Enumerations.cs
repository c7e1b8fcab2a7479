using System;

namespace BriteMex.Plugin.Hit.Common
{
    /// <summary>
    /// Each step moves the range by 10 dB. The ordinal is the range index, so keep the declared
    /// order.
    /// </summary>
    public enum LevelRange60 { dB50To110 = 0, dB60To120, dB70To130, dB80To140 };
    public enum LevelRange90 { dB30To120 = 0, dB40To130, dB50To140, dB60To150 };
    public enum LeveldB { dB0 = 0, dB10, dB20, dB30, dB40, dB50, dB60, dB70, dB80, dB90 };

    /// <summary>
    /// The numbers differ from HitStandard (Ansi2009 is 1 here and 4 there), so map between the two
    /// by name, not by casting.
    /// </summary>
    public enum SupportedHitStandard
    {
        Custom = 0,
        Ansi2009 = 1,
        Iec2005 = 2,
    }

    public enum HitStandard
    {
        Custom = 0,
        Iso1994 = 1,
        Ansi1987 = 2,
        Ansi1996 = 3,
        Ansi2009 = 4,
        Iec2005 = 5,
        Undefined = 6,
    }

    public enum StandardIoFrequency
    {
        Hz250 = 0, Hz500, Hz1000, Hz2000, Hz4000
    }

    /// <summary>
    /// On and Off states are separate bits, so a combination can state either one or neither. The
    /// values start at 8.
    /// </summary>
    [Flags()]
    public enum Preconditions
    {
        None = 0,
        HiFullOnGain = 8,
        HiRtsGain = 16,
        HiAgcOn = 32,
        HiAgcOff = 64,
        HiTeleCoilOn = 128,
        HiTeleCoilOff = 256,
        DirectionalityOn = 512,
        DirectionalityOff = 1024
    }

    [Flags()]
    public enum HiTestTypes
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
        AttackRelease = 256,
        Spa60FreqMeter = 512,
        FrontFreqResp = 1024,
        BackFreqResp = 2048,
        SpaOfOspl90ForRts = 4096,
        TelecoilForMaslAvg = 8192,
        PeTestMaximumOutput = 16384,
        FreeStyleStdSweep = 32768,
        FreeStyleTeleSweep = 65536,
        FreeStyleFftAvg = 131072,
        FreeStyleSingleTone = 262144,
        FreeStyleInputOutput = 524288,
        FreeStyleLive = 1048576,
    }

    public enum Unit
    {
        DecibelSPL = 0, MilliAmpere, Percent
    }

    /// <summary>
    /// CUnknown is 0, so it is the value of a coupler that is not initialized.
    /// </summary>
    public enum Coupler { CUnknown = 0, C2cc = 1, CEarSimulator = 2 }
}
