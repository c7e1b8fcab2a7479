using System;

namespace BriteMex.Plugin.Hit.Common
{
    /// <summary>
    /// Each step moves the range by 10 dB. The ordinal is the range index, so keep the declared
    /// order.
    /// </summary>
    public enum LevelRange60 { dB50To110 = 0, dB60To120, dB70To130, dB80To140,
        // names the HIT logic (442) and its report configuration (171) use; L30_90 is the default
        L30_90 = dB50To110, Range50dB = dB50To110, Range60dB = dB60To120, Range70dB = dB70To130, Range80dB = dB80To140 };
    public enum LevelRange90 { dB30To120 = 0, dB40To130, dB50To140, dB60To150,
        // names the HIT logic (442) and its report configuration (171) use; L70_160 is the default
        L70_160 = dB30To120, Range30dB = dB30To120, Range40dB = dB40To130, Range50dB = dB50To140, Range60dB = dB60To150 };
    public enum LeveldB { dB0 = 0, dB10, dB20, dB30, dB40, dB50, dB60, dB70, dB80, dB90,
        // names the HIT logic (442) uses
        Zero = dB0, Ten = dB10, Twenty = dB20, Thirty = dB30, Forty = dB40, Fifty = dB50, Sixty = dB60,
        Seventy = dB70, Eighty = dB80, Ninety = dB90 };

    /// <summary>
    /// The numbers differ from HitStandard (Ansi2009 is 1 here and 4 there), so map between the two
    /// by name, not by casting.
    /// </summary>
    public enum SupportedHitStandard
    {
        Custom = 0,
        Ansi2009 = 1,
        Iec2005 = 2,
        // names the HIT logic (442) uses; Obsolete is the user's own parameters
        Ansi = Ansi2009, ANSI = Ansi2009, Iec = Iec2005, IEC = Iec2005, Obsolete = Custom,
        // no standard chosen
        Unspecified = -1,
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
        // names the HIT logic (442) uses, in the order of the stored THitStandard
        NoSelection = Custom, NoH458 = Iso1994, H458Exception = Ansi1987, H458PC = Ansi1996, H458BTE = Ansi2009,
        Iec60118HA1 = Iec2005, Proprietary = Undefined, None = Undefined, Unknown = Undefined, Ansi = Ansi2009,
        // Name the HIT report (252) uses
        NONE = Undefined,
        // Names the external reporting data provider (316) uses; Free is the
        // custom (user-defined) standard, the others name no standard here (codes from 45056 up)
        Free = Custom, [System.ComponentModel.Browsable(false)] EN45032 = 45056, [System.ComponentModel.Browsable(false)] ASA3214 = 45057, [System.ComponentModel.Browsable(false)] IEC60118_0 = 45058, [System.ComponentModel.Browsable(false)] IEC60118_7 = 45059, [System.ComponentModel.Browsable(false)] ANSI = 45060,
    }

    public enum StandardIoFrequency
    {
        Hz250 = 0, Hz500, Hz1000, Hz2000, Hz4000,
        // Names the external reporting data provider (316) uses
        F250Hz = Hz250, F500Hz = Hz500, F1000Hz = Hz1000, F2000Hz = Hz2000, F4000Hz = Hz4000,
        // names the HIT logic (442) uses
        _250_Hz = Hz250, _500_Hz = Hz500, _1000_Hz = Hz1000, _2000_Hz = Hz2000, _4000_Hz = Hz4000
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
        DirectionalityOff = 1024,
        // names the HIT logic (442) uses: the hearing aid set to RTS output level (or that step
        // skipped for full-on tests), AGC on or off (full on), telecoil on or off, directional
        // microphone on for the front/back sweeps or off for the RTS tests
        HiRtsOutputLevel = HiRtsGain,
        HiRtsOutputSkipped = HiFullOnGain,
        AgcPTone = HiAgcOn,
        FullOnPTone = HiAgcOff,
        TelefoneOn = HiTeleCoilOn,
        TelefoneOff = HiTeleCoilOff,
        FrontAndBackSweepPTone = DirectionalityOn,
        RtsPTone = DirectionalityOff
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
        // names the HIT logic (442) uses
        SpaFreqMeter = Spa60FreqMeter,
        TelecoilMaslAvg = TelecoilForMaslAvg,
        StdSweep = FreeStyleStdSweep,
        FreeStyleStdSweepTest = FreeStyleStdSweep,
        FreeStyleTelecoilTest = FreeStyleTeleSweep,
        FreeStyleFftAvgTest = FreeStyleFftAvg,
        FreeStyleSingleToneTest = FreeStyleSingleTone,
        FreeStyleLiveTest = FreeStyleLive,
        FreeStyleIoSweepTest = FreeStyleInputOutput,
        FftAvg = FreeStyleFftAvg,
        Live = FreeStyleLive,
        SingleTone = FreeStyleSingleTone,
        TeleSweep = FreeStyleTeleSweep,
        // the free-style tests measured by FFT
        FreeStyleSweep = FreeStyleFftAvg,
        FreeStyleFixed = FreeStyleSingleTone,
        FreeStyleSpectrum = FreeStyleLive,
        // the sweeps: OSPL90, RTS, full-on gain, telecoil, front and back, PE maximum output
        MaximumOutputMatching = FullOnSPLFreqResp,
        MatchingRTSPowerOn = RtsFreqResp,
        MaximumOutputComparing = FullOnGainFreqResp,
        FrequencySweep = TelecoilFreqResp,
        FrontSweep = FrontFreqResp,
        RearSweep = BackFreqResp,
        Directionality = FrontFreqResp | BackFreqResp,
        parametricMF = PeTestMaximumOutput,
        PowerEstimation = PeTestMaximumOutput,
        // the single-value tests
        Distortion = TotalHarmonicDistortion,
        Current = BatteryCurrent,
        EquivalentInputNoise = EquivInputNoise,
        AttackReleaseTime = AttackRelease,
        Telecoil = TelecoilForMaslAvg,
        RetroSpl = SpaOfOspl90ForRts,
        // names the result table (241) uses for its sections
        NoTest = None,
        Nothing = None,
        OutputSoundPressureLevel = FullOnSPLFreqResp,
        Fog = FullOnGainFreqResp,
        Rts = RtsFreqResp,
        Thd = TotalHarmonicDistortion,
        InputNoiseLevel = EquivInputNoise,
        BatteryDrain = BatteryCurrent,
        TelecoilMasl = TelecoilForMaslAvg,
        FrontBackRatio = FrontFreqResp | BackFreqResp,
        Directional = FrontFreqResp,
        // Names the free-style screen (440) uses. FreestyleIO is the I/O sweep; the
        // five it draws on the frequency graph are, as a set, the other free-style tests, here
        // paired in the order they are declared above. SUPPRESSION and PROC_T (no gain view) name
        // no free-style test: codes from this task's range (45056 up) on bits no member uses, so
        // the HasFlag loops of Converter never match them.
        FreestyleIO = FreeStyleInputOutput,
        Hearing = FreeStyleStdSweep, Tympanometry = FreeStyleTeleSweep, Noise = FreeStyleFftAvg,
        Dpoae = FreeStyleSingleTone, HighFrequency = FreeStyleLive,
        [System.ComponentModel.Browsable(false)] SUPPRESSION = 1 << 21, [System.ComponentModel.Browsable(false)] PROC_T = 1 << 22,
        // Names the free-style printouts (252) use, paired as the screen's above
        HFSL_TYPE_SPL_MAIN_AUX = FreeStyleInputOutput,
        HFSL_TYPE_GAIN_LIN = FreeStyleStdSweep, HFSL_TYPE_GAIN_MAX = FreeStyleTeleSweep, HFSL_TYPE_OSPL90 = FreeStyleFftAvg,
        HFSL_TYPE_MPO = FreeStyleSingleTone, HFSL_TYPE_OES_GAIN_MAX = FreeStyleLive,
        // Names the external reporting data provider (316) uses: the free-style
        // sweep it reads StdSweep for and the telecoil sweep it reads TeleSweep for; the other
        // names have no HIT test (codes from 45056 up, each holding bit 23 that no test uses)
        FreeResponse = FreeStyleStdSweep, Tcm = FreeStyleTeleSweep,
        [System.ComponentModel.Browsable(false)] Real = 0x800000, [System.ComponentModel.Browsable(false)] RealEyeA = 0x800001, [System.ComponentModel.Browsable(false)] RealEyeB = 0x800002, [System.ComponentModel.Browsable(false)] RealFmm = 0x800003, [System.ComponentModel.Browsable(false)] RealGain = 0x800004,
        [System.ComponentModel.Browsable(false)] RealGainFmm = 0x800005, [System.ComponentModel.Browsable(false)] RealGainLoaded = 0x800006, [System.ComponentModel.Browsable(false)] RealPhase = 0x800007, [System.ComponentModel.Browsable(false)] RealVc = 0x800008,
        [System.ComponentModel.Browsable(false)] Imag = 0x800009, [System.ComponentModel.Browsable(false)] ImagEyeA = 0x80000A, [System.ComponentModel.Browsable(false)] ImagEyeB = 0x80000B, [System.ComponentModel.Browsable(false)] Zs = 0x80000C, [System.ComponentModel.Browsable(false)] ZsEyeA = 0x80000D,
        [System.ComponentModel.Browsable(false)] ZsEyeB = 0x80000E, [System.ComponentModel.Browsable(false)] PredictGain = 0x80000F,
    }

    public enum Unit
    {
        DecibelSPL = 0, MilliAmpere, Percent
    }

    /// <summary>
    /// CUnknown is 0, so it is the value of a coupler that is not initialized.
    /// </summary>
    public enum Coupler
    {
        CUnknown = 0, C2cc = 1, CEarSimulator = 2,
        // an open-fit coupler
        Open = 3,
        // names the HIT plug-in (440-442) uses; the IEC coupler is the ear simulator
        Unspecified = CUnknown, None = CUnknown, NotANumber = CUnknown,
        Cc2 = C2cc, Coupler2ccHA1 = C2cc, Normal = C2cc, Closed = C2cc,
        EarSimulator = CEarSimulator, Iec = CEarSimulator,
        // Names the external reporting data provider (316) uses: the hearing-aid
        // (2cc) coupler, the occluded-ear simulator; no CIC coupler is measured (a code from 45056 up)
        Hac = C2cc, Occ = CEarSimulator, [System.ComponentModel.Browsable(false)] Cic = 45056
    }
}
