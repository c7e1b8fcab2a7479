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
        // names the vsm audiogram graph (513) uses: a curve drawn (as it is, painted, or a recorded
        // curve built anew), or cleared to zero
        Normal = Draw,
        ZeroOut = Remove,
        Paint = Draw,
        Initialize = Draw,
        // Names the vsm views (514/515) use: a curve added, cleared, or drawn again as it is
        Add = Draw,
        Clear = Remove,
        Redraw = Normal,
        // The vsm print objects (538) draw a curve as it is
        Default = Normal,
        // Names the vsm process (526) uses: live curves drawn while running or when their
        // data is ready (Detect), and the zero audiogram cleared on both ears (Lock) before it is
        // drawn on the ears not measured (Detect)
        Running = Draw,
        Detect = Draw,
        Lock = Remove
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
        // Name the REM DSP library (484) uses for the air-conduction threshold
        ToneAudiogram = Htl,
        // Names the vsm views (514/515) use: the air-conduction threshold, the thresholds
        // of the left and right ear (drawn with the unheard area at the top), a type the views pass
        // where none applies, and the hearing instrument's maximum output (drawn without symbols)
        Air = Htl,
        Left = Htl,
        Right = Htl,
        Other = 24577,
        MaxOutput = 24578,
        // Names the vsm print objects (538) use: the threshold, the measured UCL, and the
        // predicted UCL drawn when no UCL was measured
        UnmaskedManual_Edited = Htl,
        Masked = Ucl,
        SelectiveUnmasked = PredictedUcl,
        // Names the vsm service (523) and process (526) use: the threshold, the measured and the
        // predicted UCL, the predicted aided threshold
        AirCond = Htl,
        HearingThreshold = Htl,
        UclMeasured = Ucl,
        Ucl1 = Ucl,
        UclPredicted = PredictedUcl,
        PredictedMeasuredPredAid = PredictedAidedHtl,
        // The vsm player control (523) takes PredictedMcl1 where no UCL was measured (the
        // predicted UCL); External curves (no counterpart) cannot be edited
        PredictedMcl1 = PredictedUcl,
        External = 24579,
        // The simulators' (526) normal curve, the hearing threshold
        Normal = Htl,
        // The REM graph's (494) names of the (unaided) threshold; UCL25 and UCL38 have no counterpart
        HL = Htl,
        Unaided = Htl,
        UCL25 = 49152,
        UCL38 = 49153,
        // The REM print objects' (498) names of the threshold and UCL, measured and predicted
        HearingLevel = Htl,
        measuredHTL = Htl,
        UncomfortableLevel = Ucl,
        measuredUCL = Ucl,
        predictedUCL = PredictedUcl,
        // The REM service interface's (489) names: thresholds, measured and predicted UCL; the wide-band curves no counterpart
        Measured = Htl,
        ToneThresholds = Htl,
        UCLMeasured = Ucl,
        UCLPredicted = PredictedUcl,
        WBC = 53248,
        WBERA = 53249,
    }

    public enum BinauralMode
    {
        LeftRight,
        RightLeft,
        // Names the vsm views (514/515) use: the left ear in the left graph (no mirroring,
        // the left legend button first), and the right ear first
        NormalMode = LeftRight,
        Phase1 = LeftRight,
        Diotic = LeftRight,
        Dichotic = RightLeft,
        // Names the vsm configuration (520) uses: the left channel in the second graph
        // (the right ear first), and the on-top view's graphs one above the other
        LeftOnly = RightLeft,
        TopBottom = 24577,
        // The vsm process's (526) names of the plain order: the ears on their own sides
        // and the left ear's button first
        Single = LeftRight,
        Off = Single
    }

    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    public delegate void CharEventHandler(object sender, CharEventArgs e);

    public enum ConnectionState
    {
        Disconnected, Connected, Connecting,
        // Name the vsm control panel (514) uses
        NotConnected = Disconnected,
        // A connect asked for and not yet done (vsm process 526)
        ConnectRequest = Connecting,
        // The REM service interface's (489) names (no counterpart)
        DownloadComplete = 53248,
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
        Sawtooth = 24576,
        // Names the vsm WPF graph (515) uses: the live sawtooth curve and the stair (bar) curve
        Live = Sawtooth,
        Stairs = Bars,
        // The vsm print objects' (538) band levels, drawn as bars
        BandPressureLevel = Bars,
        // Names the VSM reporting configuration provider (259) gives; no counterpart
        Ratio = 49212,
        RawData = 49213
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
        _1_48_Octave = Show24PointsPerOctave,
        // Names the vsm views (514/515) use: the fine FFT grid (also drawn linearly), the
        // third-octave bands, and the WPF view's initial value, which the view settings replace
        FreqResHigh = Show24PointsPerOctave,
        Linear = Show24PointsPerOctave,
        ThirdOctave = Show3PointsPerOctave,
        Normal = 24576,
        // The vsm configuration's (520) default resolution of the curve views
        _f16 = 24577,
        // Name the vsm print objects (538) use
        OneThirdOctave = Show3PointsPerOctave,
        // resolutions the vsm process (526) names with no counterpart: one octave, half an octave
        Octave1 = 24578,
        FftResolution0_5 = 24579,
        // Names the VSM reporting configuration provider (259) gives (coarse: 3 points per octave, fine: 24)
        Coarse = Show3PointsPerOctave,
        Fine = Show24PointsPerOctave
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
        Linear = 32771,
        // Name the REM DSP library (484) uses for the SPL view of the audiogram
        IL = Spl,
        // Name the vsm WPF graph view (515) uses for its HL audiogram
        Normal = Hl,
        // The vsm speech-mapping and on-top views' (520) graph type, the HL one that the
        // speech-mapping screens (514, 526) start with
        Vertical = Hl,
        // Names the vsm service (523) and process (526) use for the HL and SPL scales
        DbHl = Hl,
        HearingLevelDb = Hl,
        DbSpl = Spl,
        SPLdB = Spl,
        // The vsm printed speech map (538), in SPL
        SpeechMap = Spl,
        // The view mode scales the Pmm reporting configuration (350) receives; no
        // counterpart
        Absolute = 49152,
        RelativeToNalNl2 = 49153,
        // Names the VSM reporting configuration provider (259) gives; no counterpart
        Logarithmic = 49212,
        // The REM graph's (494) names of the HL and SPL scales; EL, SpectrumGraph and normal_projection have no counterpart
        DbHL = Hl,
        DbSPL = Spl,
        EL = 49216,
        SpectrumGraph = 49217,
        normal_projection = 49218,
        // The REM process's (500) names of the noise reduction's SPL and HL scales
        SplLin = Spl,
        FittingLin = Hl,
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
        SpeechMappingTask = Average,
        // Names the vsm WPF graph (515) uses: the recorded peak-hold and short-term average curves
        FftPeakHold = Peak,
        ShortTermAveraging = Average,
        // The vsm printed speech map's (538) recorded curves, the speech-mapping peaks
        Unmasked = Peak,
        // Names the VSM reporting configuration provider (259) gives; no counterpart
        RatioResult = 49212,
        AbsoluteLevels = 49213
    }

    public enum OutputSelection
    {
        Speaker,
        Headphone,
        HitBox,
        // name the vsm sound control (524) uses
        Speakers = Speaker,
        // Name the REM sound control (490) uses
        Hitbox = HitBox,
        // Names the vsm configuration (520) uses: the speaker, the receiver (ear phone),
        // both at once, no output, output to a file, and the local output it starts with
        ThroughSpeaker = Speaker,
        ThroughReceiver = Headphone,
        EarPhone = Headphone,
        Both = 24576,
        None = 24577,
        File = 24578,
        Local = 24579,
        // Name the vsm simulator views (525) use for the speaker output (no voice through
        // the ear phone; the single-speaker setting then decides the ears offered)
        NoVoice = Speaker,
        // Names the vsm service (523) and process (526) use for the head phones
        Headset = Headphone,
        Phones = Headphone,
        // The single speaker's left output (vsm process 526; no counterpart)
        OutLeft = 24580,
        // Names the REM calibrations (481) use for the ear phone (the device's receiver)
        Hp = Headphone,
        Receiver = Headphone,
        // The REM service interface's (489) names: the primary (speaker) and DSP outputs; the FFT-type outputs no counterpart
        Primary = Speaker,
        Dsp = Speaker,
        LTASS = 53248,
        RawFft = 53249,
        // The REM process's (500) left (or undefined) output: the single speaker's left output
        LeftOrUndefined = OutLeft,
    }

    public enum RecordMode
    {
        Playback,
        Recording,
        // names the vsm sound control (524) uses
        Play = Playback,
        Record = Recording,
        // where the vsm runtime state (520) records the microphone: through the ear phone
        // or the device
        EarPhone = 24576,
        Device = 24577,
        // Name the vsm service (523) uses
        Playing = Playback,
        // The static speech mapping's recording (vsm process 526; no counterpart)
        StaticSpeechMapping = 24578,
        // The REM calibration (481) records nothing while it plays its stimulus
        Off = 32768
    }

    public delegate void StringEventHandler(object sender, StringEventArgs e);

    public enum ViewMode
    {
        Monaural = 0,
        Binaural,
        // Names the vsm views (514/515) use: both graphs side by side (the default of each
        // view, the narrower legend) or the measured ear's graph alone (the wider legend)
        Full = Binaural,
        SideBySide = Binaural,
        Standard = Binaural,
        Small = Binaural,
        Half = Monaural,
        Single = Monaural,
        Compact = Monaural,
        Medium = Monaural,
        // Names the vsm configuration (520) uses: the views' default (both graphs), the
        // hearing loss simulator's hearing and unheard views, and the occlusion view's raw curves
        View = Binaural,
        Hearing = 24576,
        Unhearing = 24577,
        Raw = 24578,
        // spellings the vsm simulator views (525) use
        Monural = Monaural,
        binaural = Binaural,
        // Names the vsm speech-mapping process (526) uses
        Mono = Monaural,
        Bin = Binaural,
        // The simulators' (526) view of one ear (the Left or Right menu) and their comparison
        // of both ears (the Left-Right menu)
        Separate = Monaural,
        Comparison = Binaural
    }

    public delegate void WarningEventHandler(object sender, WarningEventArgs e);
}
