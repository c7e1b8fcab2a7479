using System;
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    /// <summary>
    /// Says whether a curve is to be drawn or removed.
    /// </summary>
    public enum Action
    {
        Draw,
        Remove,
        // how the vsm audiogram graph (513) draws a curve: as it is, cleared to zero, only painted
        // again, or built anew
        Normal = 24576,
        ZeroOut = 24577,
        Paint = 24578,
        Initialize = 24579
    }

    public enum AudiogramCurveType
    {
        Htl,
        Ucl,
        BcHtl,
        BcUcl,
        PredictedUcl,
        PredictedAidedHtl,
        // the threshold the vsm audiogram graph (513) draws with its own unheard area
        AdaptiveHTL = 24576,
        // names the vsm state store (509) uses
        ConductionLevel = Htl,
        DiscomfortLevel = Ucl,
        Bone = BcHtl,
        DiscomfortLevelBone = BcUcl,
        // name the vsm DSP library (511) uses
        Predicted_Ucl = PredictedUcl,
        // names the vsm audiogram data (521) uses
        Hearing = Htl,
        LoudnessDiscomfort = Ucl,
        PredictedAided = PredictedAidedHtl,
        // names the vsm audiogram graph (513) uses
        Thresholds = Htl,
        // name the REM configuration (477) uses for the air-conduction threshold
        AirConduction = Htl,
        HTL = Htl,
        Uncomfortable = Ucl,
        UCL = Ucl,
        PredUCL = PredictedUcl,
        // rem-476: name the REM DSP library (484) uses for the air-conduction threshold
        ToneAudiogram = Htl
    }

    public enum BinauralMode
    {
        LeftRight,
        RightLeft
    }

    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    public delegate void CharEventHandler(object sender, CharEventArgs e);

    public enum ConnectionState
    {
        Disconnected, Connected, Connecting
    }

    public delegate void ConnectionStateEventHandler(object sender, ConnectionStateEventArgs e);

    public delegate void ConnectionStatesEventHandler(object sender, ConnectionStatesEventArgs e);

    /// <summary>
    /// The spelling of this delegate name is part of the public API, so renaming it breaks callers.
    /// </summary>
    public delegate void DailogResultEventHandler(object sender, DialogResultEventArgs e);

    public delegate void EarSelectionEventHandler(object sender, EarSelectionEventArgs e);

    /// <summary>
    /// Explicit zero start; members are converted to display text by name.
    /// </summary>
    public enum FftPresentationMode
    {
        Bars = 0,
        Pins,
        // the live curve as a sawtooth line (vsm audiogram graph 513)
        Sawtooth = 24576
    }

    /// <summary>
    /// The numeric values are stored in the MeasurementSoftware settings, so reordering or
    /// inserting members changes what saved settings mean.
    /// </summary>
    public enum FftResolution
    {
        Show3PointsPerOctave = 0,       // NOTE!!! DO NOT alter order of members. MeasurementSoftware settings depends on it!!!
        Show24PointsPerOctave,          // NOTE!!! DO NOT alter order of members. MeasurementSoftware settings depends on it!!!
        // names the vsm audiogram graph (513) uses: third-octave bands and the fine FFT grid
        _3rd_Octave = Show3PointsPerOctave,
        _1_48_Octave = Show24PointsPerOctave
    };

    public enum GraphType
    {
        Hl = 0,
        Spl,
        // names the vsm state store (509) uses: an ISO 389 weighted audiogram, and the HL one
        Average = 2,
        Hearing = Hl,
        // names the vsm DSP library (511) uses
        HL = Hl,
        HI = Hl,
        SPL = Spl,
        // names the vsm audiogram graph (513) uses: the hearing threshold view and the measured
        // (ear) spectrum, which is in SPL
        Ht = Hl,
        Em = Spl,
        // names the REM configuration (477) and graphs (494) use: the HL audiogram scale, the SPL
        // scale, and three REM scales of their own (the output level scale of the REOR and I/O
        // graphs, the plain dB scale of the REAR view, the simple gain scale)
        Audiogram = Hl,
        spl = Spl,
        Level = 32768,
        DB = 32769,
        Simple = 32770,
        // name the REM delta and RECD views (477) use: a linear scale
        Linear = 32771,        // rem-476: name the REM DSP library (484) uses for the SPL view of the audiogram
        IL = Spl,
    }

    /// <summary>
    /// An indexed colour palette; valid indices run from 0 to length minus 1.
    /// </summary>
    public interface ICurveColors
    {
        System.Drawing.Color this[int index] { get; }
        int length { get; }
    }

    public interface IDeviceDisplayInfo
    {
        string SelectedDeviceTypeDisplayName { get;  }
    }

    public interface IOverlaySelection
    {
        bool NormalAudiogram { get; set; }
        bool PersonalSpeechBanana { get; set; }
        bool Pictures { get; set; }
        bool Severity { get; set; }
        bool SpeechBanana { get; set; }
        bool SpeechLetters { get; set; }
        bool UnheardArea { get; set; }
        bool VisibleSpeech { get; set; }
    }

    /// <summary>
    /// Shared runtime state of the add-in. Change events are raised so that views can follow the
    /// ear, connection and on-top mode without polling.
    /// </summary>
    public interface IRuntimeState
    {
        event EarSelectionEventHandler EarSelectionChanged;
        event ConnectionStateEventHandler ConnectionStateChanged;
        event ConnectionStatesEventHandler ConnectionStatesChanged;
        event BoolEventHandler OnTopModeChanged;
        event BoolEventHandler LiveSourceEnableChanged;
        event BoolEventHandler TalkOverEnableChanged;
        event BoolEventHandler MicrophoneSensitivityEnableChanged;
        EarStates CurrentEarSelection { get; set; }
        ConnectionStates ConnectionStates { get; set; }
        /// <summary>
        /// Read-only here, unlike ConnectionStates.
        /// </summary>
        ConnectionState ConnectionState { get; }
        bool OnTopMode { get; set; }
        RecordMode RecordMode { get; set;}
        bool LiveSourceEnable { get; }
        bool TalkOverEnable { get; }
        bool MicrophoneSensitivityEnable { get; }
    }

    public delegate void IntEventHandler(object sender, IntEventArgs e);

    public enum MeasurementSubType
    {
        Peak = 0,
        Average,
        // names the vsm audiogram graph (513) uses: its recorded peak and average curves
        SpeechMapping = Peak,
        SpeechMappingTask = Average
    }

    public enum OutputSelection
    {
        Speaker,
        Headphone,
        HitBox,
        // name the vsm sound control (524) uses
        Speakers = Speaker,
        // rem-476: name the REM sound control (490) uses
        Hitbox = HitBox
    }

    public enum RecordMode
    {
        Playback,
        Recording,
        // names the vsm sound control (524) uses
        Play = Playback,
        Record = Recording
    }

    public delegate void StringEventHandler(object sender, StringEventArgs e);

    public enum ViewMode
    {
        Monaural = 0,
        Binaural
    }

    public delegate void WarningEventHandler(object sender, WarningEventArgs e);
}
