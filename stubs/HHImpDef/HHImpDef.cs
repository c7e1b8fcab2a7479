// Stand-in for the native HHImpDef type library: device-scan, test-type and stimulus enums and the measurement settings block of the OTOflex hand-held immittance definitions (fields as the immittance settings read and write them).
namespace HHImpDef
{
    using System.Runtime.InteropServices;

    /// <summary>How a scanned device's name is matched.</summary>
    public enum e_MatchType
    {
    }

    /// <summary>What a device scan does with the devices it finds.</summary>
    public enum e_ScanAction
    {
    }

    /// <summary>Measurement (test) type of the hand-held.</summary>
    public enum e_TestType
    {
        mstNONE = 0,
        mstScreeningDone = 1
    }

    /// <summary>Stimulus frequency (or noise) of a reflex stimulus; the names are those the settings use.</summary>
    public enum e_StimFreqMask
    {
        ERFM_NONE = 0,
        ERFM_226HZ = 1,
        ERFM_CLICK = 2,
        sfRBR500HzChirp = 3
    }

    /// <summary>Side a reflex stimulus is given on.</summary>
    public enum e_StimOutput
    {
        soIpsilateral = 0,
        ESTO_IPSI_CTR = 1,
        eSO_CurrentSide = 2
    }

    /// <summary>Pump direction of a pressure sweep.</summary>
    public enum e_PumpDirection
    {
        EPD_UP = 0,
        ePD_UpThenDown = 1
    }

    /// <summary>A complex value (admittance) as two parts.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ComplVal
    {
        public short ArgCompl1;
        public short ArgCompl2;
    }

    /// <summary>The units of the two parts of a complex value.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ComplUnit
    {
        public short ArgUnit1;
        public short ArgUnit2;
    }

    /// <summary>A complex level with its units (reflex detection threshold).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ComplLevel
    {
        public t_ComplVal ComplVal;
        public t_ComplUnit TComplUnit;
    }

    /// <summary>Tymp norm region: pressure and volume limits.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_TympNormData
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string NormName;
        public t_ComplUnit ComplUnit;
        public short PressureMin;
        public short PressureMax;
        public t_ComplVal VolumeMin;
        public t_ComplVal VolumeMax;
    }

    /// <summary>Timing and pressure of a reflex stimulus (ms, daPa).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexTimePressure
    {
        public short MaintainPressured;
        public short PreTime;
        public short StimTime;
        public short PostTime;
        public short UseTPPOffset;
        public short TPPOffset;
    }

    /// <summary>Level limits of a stimulus (dB).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_LevelLimits
    {
        public short Min_dB;
        public short Max_dB;
        public short Warning_dB;
        public short Unsafe_dB;
    }

    /// <summary>Manual reflex stimulus: frequency, side, default level and limits.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexManual
    {
        public e_StimFreqMask StimFreq;
        public e_StimOutput StimOutput;
        public short DefaultLevel_dB;
        public t_LevelLimits Limits;
    }

    /// <summary>Automatic reflex run: stimulus order, side, levels and pause.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexAuto
    {
        [MarshalAs(UnmanagedType.SafeArray)]
        public e_StimFreqMask[] StimFreqOrder;
        public e_StimOutput StimOutput;
        public short StartLevel_dB;
        public short MaxLevel_dB;
        public short IncrementLevel_dB;
        public short InterStimulusDelay;
        public short ThresholdVerification;
    }

    /// <summary>Reflex latency measurement settings.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexLatencySettings
    {
        public short ProbeFrequency;
        public short AvergeMeasCount;
        public t_ReflexTimePressure TimePressure;
        public t_ReflexManual Manual;
        [MarshalAs(UnmanagedType.SafeArray)]
        public short[] ProcentOfMaxStep;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_TympAuto
    {
        public short StopWhenResultsAvailable;
        public e_PumpDirection PumpDirection;
        public short PressureMin;
        public short PressureMax;
        public short PumpSpeed;
        public short UserPressureRange;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_TympManual
    {
        public short MaintainPressured;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_TympSettings
    {
        public short ProbeToneLevel;
        public short ProbeFrequency;
        public short AutoIncr;
        public t_TympAuto Auto;
        public t_TympManual Manual;
        public t_TympNormData NormData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexScreeningSettings
    {
        public short ProbeFrequency;
        public t_ReflexTimePressure TimePressure;
        public t_ComplLevel ThresholdDetectionLevel;
        public t_ReflexAuto Auto;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexThresholdSettings
    {
        public short ProbeFrequency;
        public t_ReflexTimePressure TimePressure;
        public t_ComplLevel ThresholdDetectionLevel;
        public t_ReflexAuto Auto;
        public t_ReflexManual Manual;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexDecaySettings
    {
        public short ProbeFrequency;
        public t_ReflexTimePressure TimePressure;
        public short InterStimulusDelay;
        public e_StimOutput StimOutput;
        [MarshalAs(UnmanagedType.SafeArray)]
        public e_StimFreqMask[] StimFreqOrder;
        public t_ReflexManual Manual;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ReflexMonitoringSettings
    {
        public short ProbeFrequency;
        public short MaintainPressured;
        public short UseTPPOffset;
        public short TPPOffset;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_ETFPSettings
    {
        public e_PumpDirection PumpDirection;
        public short PressureMin;
        public short PressureMax;
        public short PumpSpeed;
    }

    /// <summary>The measurement settings of all test types as the device holds them.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct t_MeasurementSettings
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string Name;
        public e_TestType Autostart;
        public e_TestType CurrentSequence;
        public MSSCommon.TEarSelection DefaultEar;
        public short AutoResumeOnSeal;
        public short IntensitySafety;
        public t_TympSettings Tymp;
        public t_ReflexScreeningSettings ReflexScreening;
        public t_ReflexThresholdSettings ReflexThreshold;
        public t_ReflexDecaySettings ReflexDecay;
        public t_ReflexMonitoringSettings ReflexMonitoring;
        public t_ReflexLatencySettings ReflexLatency;
        public t_ETFPSettings ETFP;
    }
}
