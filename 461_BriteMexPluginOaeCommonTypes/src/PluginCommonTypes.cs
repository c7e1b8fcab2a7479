using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    #region DeviceType

    /// <summary>
    /// Members take implicit values from their order (Demo = 0), so reordering or inserting changes
    /// the number of every later member.
    /// </summary>
    public enum DeviceType
    {
        Demo,
        Capella2,
        ZodiacOae,
        /// <summary>
        /// The names the USB-Lite device control uses: the Capella device, and the simulated USB device.
        /// </summary>
        Capella = Capella2,
        USB = Demo,
        // Members of the version 339 (the Zodiac device) uses.
        Otoscreen = ZodiacOae,
    }

    #endregion

    #region DeviceState

    /// <summary>
    /// With no explicit values, default(DeviceState) is Disconnected, which is also what a newly
    /// allocated field of this type holds.
    /// </summary>
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Idle,
        Measuring,
        Paused,
        Stopping,
        /// <summary>
        /// The names the device controls use.
        /// </summary>
        NotConnected = Disconnected,
        Connected = Idle,
        MeasuringPaused = Paused,
        NormalMeasurement = Measuring,
        /// <summary>
        /// The names the OAE screens (473) use: Closed while no device is there, HWConnected once
        /// the hardware is connected and ready; Calibrating while the probe is being checked.
        /// </summary>
        Closed = Disconnected,
        HWConnected = Idle,
        Calibrating = Stopping + 1,
        // states with no counterpart above, used by the TE control panel (471)
        RunningAwaitFixture = 40961,
        IndicateAsyncError = 40962,
        // used by the DP-I/O control panel (467)
        Outdated = 40963,
        // used by the DP-gram control panel and menu (468)
        MeasureComplete = 40965,
        ErrorNoWarning = 40966,
        Update = 40967,
        // Members of the version 339 (the Zodiac device) uses.
        Available = Idle,
        Disconnect = Disconnected,
        MeasurementInProgress = Measuring,
        MeasurementPaused = Paused,
    }

    #endregion

    #region ICurve

    /// <summary>
    /// Only MeasurementSetup is read-only here, so code that reaches a curve through this interface
    /// cannot replace its setup.
    /// </summary>
    public interface ICurve
    {
        string Comment { get; set; }
        DateTime Timestamp { get; set; }
        IMeasurementSetup MeasurementSetup { get; }
        MeatalResponse MeatalResponse { get; set; }
    }

    /// <summary>
    /// The curves of one data type on one ear
    /// </summary>
    public interface IDataOneTypeOneEar
    {
        /// <summary>
        /// The getter and setter share one index, which is valid for 0 up to Count - 1.
        /// </summary>
        ICurve this[int index] { get; set; }
        int Count { get; }
        void DeleteAllCurves();
    }

    #endregion

    #region IMeasurementSetup

    public interface IMeasurementSetup
    {
        string Title { get; set; }
        int DeviceSerialNo { get; set; }
    }

    #endregion

    /// <summary>
    /// Values must stay powers of two so that they combine; DP | TE gives 3, and None (0) means no
    /// capability at all.
    /// </summary>
    [Flags]
    public enum DeviceCapability
    {
        None = 0,
        DP = 1,
        TE = 2,
        /// <summary>
        /// SE, and a device that measures all OAE types (DP, TE and SE).
        /// </summary>
        SE = 4,
        OAe = DP | TE | SE,
        /// <summary>
        /// A device that measures both DP and TE.
        /// </summary>
        Both = DP | TE,
        // Members of the version 339 (the Zodiac device) uses.
        Microphone = 8,
    }

    /// <summary>
    /// Same numeric value as Constant.UndefinedValue, so a check against either constant matches
    /// the same stored value.
    /// </summary>
    public struct Defines
    {
        /// <summary>
        /// Undefined Int
        /// </summary>
        public const short UndefInt = -32767;
    }

    #region DpSymbolPresentation

    /// <summary>
    /// Only members marked EnumMember take part in data contract serialization, and they are
    /// written by name, so renaming a member breaks data already stored under the old name.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DpSymbolPresentation
    {
        [EnumMember]
        EarSpecific = 0,
        [EnumMember]
        StatusSpecific,
        [EnumMember]
        CurveNumberSpecific,
        /// <summary>
        /// Graph symbols, the view options' default.
        /// </summary>
        GraphSymbol,
        // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
        [System.ComponentModel.Browsable(false)] Diamond = 45056, [System.ComponentModel.Browsable(false)] Square = 45057, [System.ComponentModel.Browsable(false)] Circle = 45058, [System.ComponentModel.Browsable(false)] Arrow = 45059, [System.ComponentModel.Browsable(false)] Default = 45060,
    }

    #endregion

    #region IResetable

    public interface IResetable
    {
        void Reset();
    }

    #endregion

    #region IValueEditor interface

    public interface IValueEditor
    {
        /// <summary>
        /// index is optional and defaults to null.
        /// </summary>
        object EditValue(ConfigurationId id, object value, int? index = null);
    }

    #endregion

    #region IInitializable

    public interface IInitializable
    {
        void Initialize(object src, bool ignoreXmlIgnore);
    }

    #endregion

    #region TimeWindow

    /// <summary>
    /// The default value 0 is Rectangular, so an unset window reads as rectangular.
    /// </summary>
    [DataContract]
    public enum TimeWindow
    {
        [EnumMember]
        Rectangular = 0,
        [EnumMember]
        Trapeziodal,
        [EnumMember]
        Triangular,
        [EnumMember]
        Cosine,
        [EnumMember]
        Hanning,
        [EnumMember]
        CosineCube,
        [EnumMember]
        Blackman,
        [EnumMember]
        ExactBlackman,
        [EnumMember]
        ExtendedCosine,
    }

    #endregion

    /// <summary>
    /// Member names do not match numeric values. Fr_AudiometricFrequencies sits at 1, so Fr_3 is 2
    /// and Fr_10 is 5; use the type converter rather than the number.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(PointsPerOctaveTypeConverter))]
    public enum PointsPerOctave
    {
        /// <summary>
        /// 1
        /// </summary>
        [EnumMember]
        Fr_1,
        [EnumMember]
        Fr_AudiometricFrequencies,
        /// <summary>
        /// 3
        /// </summary>
        [EnumMember]
        Fr_3,
        /// <summary>
        /// 4
        /// </summary>
        [EnumMember]
        Fr_4,
        /// <summary>
        /// 6
        /// </summary>
        [EnumMember]
        Fr_6,
        /// <summary>
        /// 10
        /// </summary>
        [EnumMember]
        Fr_10,
        [EnumMember]
        Unknown,
        /// <summary>
        /// 24 points per octave, the configuration's default for advanced frequency selection.
        /// </summary>
        Oct24,
        /// <summary>
        /// Two points per octave, which the USB-Lite device control also measures.
        /// </summary>
        Two,
        // Members of the version 339 (the Zodiac device) uses.
        One = Fr_1,
        Three = Fr_3,
        Four = Fr_4,
        Six = Fr_6,
        Ten = Fr_10,
    }

    /// <summary>
    /// UndefinedValue and UndefInt are both -32767, and AcceptanceCriteriaNotDefined (-99) and
    /// UndefinedId (-1) are separate markers that must not be confused with it.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// Acceptance criteria is missing
        /// </summary>
        public const Int32 AcceptanceCriteriaNotDefined = -99;

        /// <summary>
        /// Undefined id
        /// </summary>
        public const Int32 UndefinedId = -1;

        /// <summary>
        /// Total number of curves
        /// </summary>
        public const Int32 TotalNoOfCurves = 6;

        /// <summary>
        /// Constant for the undefined value stored in Raw (a.k.a. uint16).
        /// </summary>
        public const Int32 UndefinedValue = -32767;

        /// <summary>
        /// Constant for the length of raw data arrays (e.g. in MeasurementDataRaw) and arrays with no value.
        /// </summary>
        public const Int32 TotalNoOfPoints = 48;

        /// <summary>
        /// Lowest frequency supported by the Capella device, used in probe fit analysis. 
        /// </summary>
        public const Double MinFrequency = 450.0;

        /// <summary>
        /// This is the level where we start swithing from linear to nonlinear stimulus in TE and SE
        /// </summary>
        public const Double TeNonLinearLevel = 65; // dB SPL
    }

    #region MeasurementStatus

    /// <summary>
    /// default(MeasurementStatus) is Completed, so an uninitialized status reads as a finished
    /// measurement.
    /// </summary>
    public enum MeasurementStatus
    {
        Completed,
        Cancelled,
        StoppedByUser,
        StoppedByStopCriteria,
        StoppedByDeviceFailure,
        ProbeFitNotValidStartMeasurement,
        ProbeFitNotValidEndMeasurement,
        Timeout,
        NoLicense,
        StoppedByFaultyData,
        /// <summary>
        /// The names the device controls use.
        /// </summary>
        Aborted = Cancelled,
        AcceptanceCriteriaFulfilled = StoppedByStopCriteria,
        Error = StoppedByDeviceFailure,
        InvalidLicense = NoLicense,
        MeatalContaminationError = StoppedByFaultyData,
        ProbeFitError = ProbeFitNotValidStartMeasurement,
        ProbeFitErrorAfterMeasurement = ProbeFitNotValidEndMeasurement,
        UserStopped = StoppedByUser,
        /// <summary>
        /// The names the OAE screens use: the device failed (open circuit), the probe fit was not
        /// valid before (bad calibration) or after the measurement (bad curve).
        /// </summary>
        OpenCircuit = StoppedByDeviceFailure,
        BadCalibration = ProbeFitNotValidStartMeasurement,
        BadCurveDetected = ProbeFitNotValidEndMeasurement,
        // Names with no counterpart above, used by the TE screen (471)
        Measuring = 40960,
        // Members of the version 339 (the Zodiac device) uses.
        Accepted = Completed,
        Failed = StoppedByDeviceFailure,
        InitialProbeFitFailed = ProbeFitNotValidStartMeasurement,
        ProbeFitFailed = ProbeFitNotValidEndMeasurement,
    }

    #endregion

    #region ProbeFitStatus

    /// <summary>
    /// Undefined is set to -1 explicitly, so ProbeFitOk becomes 0 and is the default value of the
    /// type.
    /// </summary>
    public enum ProbeFitStatus
    {
        Undefined = -1,
        ProbeFitOk,
        ProbeOutsideEarCanal,
        ProbeOccluded,
        /// <summary>
        /// The names the USB-Lite device control uses; NoAdmittanceResponse is a probe fit that got no response.
        /// </summary>
        NoAdmittanceResponse,
        // Aliases last, so that the members above keep values of their own.
        Ok = ProbeFitOk,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Unknown = Undefined, Successful = ProbeFitOk, [System.ComponentModel.Browsable(false)] Failed = 45056, [System.ComponentModel.Browsable(false)] NotAttempted = 45057,
        // Members of the version 339 (the Zodiac device) uses.
        Fit = ProbeFitOk,
        Leak = ProbeOutsideEarCanal,
        Blocked = ProbeOccluded,
    }

    #endregion

    public enum PointAction
    {
        /// <summary>
        /// The datapoint is marked for remeasurement
        /// </summary>
        Remeasure,
        // show the point's data (the DP-I/O and DP-gram point menus, 467/468)
        Display = 40964,
    }

    /// <summary>
    /// How the curve type is represented
    /// </summary>
    [DataContract]
    [XmlType(Namespace = "BriteMex.Plugin.Oae")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DualGraphView
    {
        [EnumMember]
        LeftRight,
        [EnumMember]
        RightLeft,
        /// <summary>
        /// No dual graph, the view options' default.
        /// </summary>
        None,
    }

    [DataContract]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum GraphType
    {
        [EnumMember]
        Spectrum,
        [EnumMember]
        BarGraph,
        /// <summary>
        /// One graph, the TE view options' default.
        /// </summary>
        SingleGraph,
    }

    #region StimulusType

    [DataContract]
    [TypeConverter(typeof(StimulusTypeTypeConverter))]
    public enum StimulusType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Click,
        [EnumMember]
        PureTone,
        /// <summary>
        /// The names the USB-Lite device control uses: a tone burst, and a chirp.
        /// </summary>
        Tone = PureTone,
        Chirp,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        ClickWave = Click, Tonal = PureTone, LinearSwept = Chirp,
    }

    #endregion

    #region StimulusCorrection

    /// <summary>
    /// Unknown is last here (4) but first in TeSeStimulusCorrection (0), so numeric casts between
    /// the two enums do not map by name.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(StimulusCorrectionConverter))]
    public enum StimulusCorrection
    {
        [EnumMember]
        CouplerCorrected,
        [EnumMember]
        CavityCorrected,
        [EnumMember]
        InSitu,
        /// <summary>
        /// Chirp used
        /// </summary>
        [EnumMember]
        Chirp,
        [EnumMember]
        Unknown,
        /// <summary>
        /// Peak level correction, the DP measurement options' default.
        /// </summary>
        Peak,
        /// <summary>
        /// The USB-Lite device control's name for the cavity correction.
        /// </summary>
        FullCavity = CavityCorrected,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, [System.ComponentModel.Browsable(false)] ClosedCorrection = 45056, [System.ComponentModel.Browsable(false)] OpenCorrection = 45057,
        [System.ComponentModel.Browsable(false)] BothCorrection = 45058, [System.ComponentModel.Browsable(false)] NoCorrection = 45059,
        // Members of the version 339 (the Zodiac device) uses.
        None = NoCorrection,
        AverageCanal = 45060,
        ChirpCalculation = 45061,
        ChirpInSitu = 45062,
        OptimizedInSituCalibration = 45063,
    }

    #endregion

    #region TeSeStimulusCorrection

    [DataContract]
    [TypeConverter(typeof(TeSeStimulusCorrectionConverter))]
    public enum TeSeStimulusCorrection
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        CouplerCorrected,
        [EnumMember]
        CavityCorrected,
        [EnumMember]
        InSituTeSe,
        /// <summary>
        /// Automatic correction, the TE/SE measurement options' default.
        /// </summary>
        automatic,
        /// <summary>
        /// Chirp stimulus, which the USB-Lite device corrects as a chirp.
        /// </summary>
        Chirp,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        None = Unknown, [System.ComponentModel.Browsable(false)] Calculated = 45056, [System.ComponentModel.Browsable(false)] Calibration = 45057, [System.ComponentModel.Browsable(false)] DS = 45058, [System.ComponentModel.Browsable(false)] ECE = 45059,
        [System.ComponentModel.Browsable(false)] Etymotic = 45060, [System.ComponentModel.Browsable(false)] SL = 45061,
    }

    #endregion

    #region TeSeBand

    /// <summary>
    /// The trailing index comments run one below the enum value. f1kHz is value 1 at index 0, and
    /// Overall is value 6 at index 5.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(TeSeBandTypeConverter))]
    public enum TeSeBand
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        f1kHz, //index0
        [EnumMember]
        f1_5kHz, //index1
        [EnumMember]
        f2kHz, //index2
        [EnumMember]
        f3kHz, //index3
        [EnumMember]
        f4kHz,   //index4
        [EnumMember]
        Overall, //index5
    }
    #endregion

    #region SweepDirection

    /// <summary>
    /// Direction of frequency sweep
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(SweepDirectionTypeConverter))]
    public enum SweepDirection
    {
        [EnumMember]
        LowToHigh,
        [EnumMember]
        HighToLow,
        [EnumMember]
        Unknown,
        /// <summary>
        /// The configuration's names for the two sweep directions.
        /// </summary>
        Ascending = LowToHigh,
        Descending = HighToLow,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        UpSweep = LowToHigh, DownSweep = HighToLow, [System.ComponentModel.Browsable(false)] Alternating = 45056,
    }

    #endregion

    #region TemporalViewMode

    /// <summary>
    /// Unknown has no EnumMember attribute, so it is left out of the data contract.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(TemporalViewModeTypeConverter))]
    public enum TemporalViewMode
    {
        [EnumMember]
        AandBBuffers,
        [EnumMember]
        SignalAndNoise,
        Unknown,
        /// <summary>
        /// Pass/fail view, the TE and SE view options' default.
        /// </summary>
        PassFail,
    }

    #endregion

    #region DpType

    /// <summary>
    /// Only Dp1 and Dp2 carry EnumMember, so Dp3 to Dp6 are not part of the data contract.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(DpTypeConverter))]
    public enum DpType
    {
        [EnumMember]
        Dp1,
        [EnumMember]
        Dp2,
        Dp3,
        Dp4,
        Dp5,
        Dp6,
        /// <summary>
        /// The first DP (2F1-F2), the view options' default for the presented DPs.
        /// </summary>
        DP1_F1 = Dp1,
        /// <summary>
        /// The distortion products by frequency, in the order the device reports them.
        /// </summary>
        Frequency_2F1_F2 = Dp1,
        Frequency_2F2_F1 = Dp2,
        Frequency_3F1_2F2 = Dp3,
        Frequency_3F2_2F1 = Dp4,
        Frequency_4F1_3F2 = Dp5,
        Frequency_4F2_3F1 = Dp6,
        // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
        [System.ComponentModel.Browsable(false)] CdpAdp = 45056, [System.ComponentModel.Browsable(false)] F1 = 45057, [System.ComponentModel.Browsable(false)] Ip1Ip2 = 45058, [System.ComponentModel.Browsable(false)] L1 = 45059, [System.ComponentModel.Browsable(false)] L2 = 45060, [System.ComponentModel.Browsable(false)] ModuleDefault = 45061,
        [System.ComponentModel.Browsable(false)] Ratio = 45062,
        // Members of the version 339 (the Zodiac device) uses: its response analyzer (465) gives
        // them the frequencies 2F1-F2, 2F2-F1, 3F1-F2, 3F2-F1, 4F1-3F2 and 4F2-3F1, DP1 to DP6
        F2F1 = Dp1,
        F1F2 = Dp2,
        F2F1f1 = Dp3,
        F1F2f2 = Dp4,
        F1F2f1 = Dp5,
        F2F1f2 = Dp6,
    }

    #endregion

    #region DpPlotPosition

    /// <summary>
    /// The position where the Dp plot will be shown
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DpPlotPosition
    {
        F1,
        F2,
        DP,
        GM,
        /// <summary>
        /// The DP-gram view options' default plot position.
        /// </summary>
        Left,
        // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
        [System.ComponentModel.Browsable(false)] TopLeft = 45056, [System.ComponentModel.Browsable(false)] BottomLeft = 45057, [System.ComponentModel.Browsable(false)] TopRight = 45058, [System.ComponentModel.Browsable(false)] BottomRight = 45059,
    }

    #endregion

    #region Ear

    /// <summary>
    /// Information about which ear has been selected
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum Ear
    {
        [EnumMember]
        Left,
        [EnumMember]
        Right,
    }

	#endregion

    #region OaeDataType

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum OaeDataType
    {
        /// <summary>
        /// Undefined is 0 explicitly, so the default value of the type is Undefined.
        /// </summary>
        Undefined = 0,
        SOAE,
        TEOAE,
        DPGram,
        DPIOOAE,
        // Members of the version 339 (the Zodiac device) uses.
        DpGram = DPGram,
        DpIO = DPIOOAE,
        Te = TEOAE,
        Se = SOAE,
        TePIC = TEOAE,
        SEPIC = SOAE,
    }

    #endregion

    #region DpPointResult

    /// <summary>
    /// Data point measurements result
    /// </summary>
    [DataContract]
    public enum DpPointResult
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Accepted,
        [EnumMember]
        Rejected,
        [EnumMember]
        Noisy,
        /// <summary>
        /// The names the USB-Lite device control uses; Aborted is a point the measurement stopped before.
        /// </summary>
        Passed = Accepted,
        NotPassed = Rejected,
        PassedWithNoise = Noisy,
        Aborted,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, Pass = Accepted, Refer = Rejected, [System.ComponentModel.Browsable(false)] Fail = 45056,
        // Members of the version 339 (the Zodiac device) uses.
        Failed = Fail,
        NotTested = Unknown,
        // a point not done yet, and one still being measured: no result, as the tables and legends read it
        NotDone = Unknown,
        NoResult = Unknown,
    }

    #endregion

    #region DpPointStatus

    /// <summary>
    /// The status for a data point measurement
    /// </summary>
    [DataContract]
    public enum DpPointStatus
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Ok,
        [EnumMember]
        Noisy,
        /// <summary>
        /// The names the USB-Lite device control uses; Rejected is a point without a response.
        /// </summary>
        Rejected,
        // Aliases last, so that the members above keep values of their own.
        Accepted = Ok,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, Valid = Ok, Invalid = Rejected,
        // Members of the version 339 (the Zodiac device) uses.
        Done = Ok,
        Measuring = 4,
        MeasuringNoSweeps = 5,
    }

    #endregion

    #region DpOverlays
    /// <summary>
    /// The values are explicit, so reordering the members leaves their numbers unchanged.
    /// </summary>
    public enum DpOverlays
    {
        NoiseFloor = 0,
        InternalNoise = 1,
        NormativeData = 2,
        TwoStandardDeviations = 3,
        OneStandardDeviation = 4,
        L1L2 = 5,
    }
    #endregion

    [DataContract]
    public enum MaskSignal
    {
        [EnumMember]
        unknown,
        [EnumMember]
        noSignal,
        [EnumMember]
        tone,
        [EnumMember]
        nBN,
        [EnumMember]
        wN,
        [EnumMember]
        pN,
    }

	#region MeasurementResult

	/// <summary>
	/// The result for a complete measurement
	/// </summary>
	[DataContract]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum MeasurementResult
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Pass,
        [EnumMember]
        Refer,
        [EnumMember]
        ProbeFitBad,
        [EnumMember]
        MeatalContamination,
        /// <summary>
        /// The names the USB-Lite device control uses: Fail is a sweep that can no longer pass its
        /// acceptance criteria (the external reporting keeps it apart from Refer), NoResponse a
        /// sweep with no emission at all.
        /// </summary>
        Fail,
        NoResponse,
        // Aliases last, so that the members above keep values of their own.
        ProbefitError = ProbeFitBad,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, [System.ComponentModel.Browsable(false)] Incomplete = 45056, [System.ComponentModel.Browsable(false)] ManuallyAccepted = 45057, [System.ComponentModel.Browsable(false)] PassNotRef = 45058,
        [System.ComponentModel.Browsable(false)] Stopped = 45059,
        // Members of the version 339 (the Zodiac device) uses.
        Accepted = Pass,
        NotAccepted = Refer,
        NotTested = Unknown,
    }

	#endregion	

    /// <summary>
    /// Each member is a distinct outcome and is not a flag, so BothEarsWriteProtected is not
    /// LeftEarWriteProtected | RightEarWriteProtected.
    /// </summary>
    [Serializable]
    public enum EarSwapResult
    {
        /// <summary>
        /// Successful operation
        /// </summary>
        Succeeded,
        /// <summary>
        /// Swap failed - left ear write protected
        /// </summary>
        LeftEarWriteProtected,
        /// <summary>
        /// Swap failed - right ear write protected
        /// </summary>
        RightEarWriteProtected,
        /// <summary>
        /// Swap failed - both ears write protected
        /// </summary>
        BothEarsWriteProtected,
        /// <summary>
        /// The names the measurement data uses.
        /// </summary>
        BothEarsInWriteProtectedMode = BothEarsWriteProtected,
        LeftEarLocked = LeftEarWriteProtected,
        RightEarLocked = RightEarWriteProtected,
        Ok = Succeeded,
        /// <summary>
        /// The names the OAE screens use: a swap fails for an ear whose data is write protected.
        /// </summary>
        Success = Succeeded,
        LeftFailed = LeftEarWriteProtected,
        RightFailed = RightEarWriteProtected,
    }

	#region ViewMode

    [Serializable]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ViewMode
    {
        Monaural,
        Binaural,
        /// <summary>
        /// The base view, the view options' default.
        /// </summary>
        Base,
        /// <summary>
        /// The names the OAE screens use: one ear shown, or both ears side by side.
        /// </summary>
        SingleDataView = Monaural,
        BinauralView = Binaural,
        BinauralCombi = Binaural,
    }

	#endregion

	#region ModifyAction

	/// <summary>
	/// Modified and Deleted name single items, while AllModified and AllDeleted name the whole set.
	/// </summary>
	[Serializable]
    public enum ModifyAction
    {
        Modified,
        Deleted,
        AllModified,
        AllDeleted,
        Reset,
        /// <summary>
        /// The names the measurement data and its clients use.
        /// </summary>
        DataChanged = AllModified,
        Modify = Modified,
        Delete = Deleted,
        /// <summary>
        /// The names the OAE screens switch on: all curves of an ear deleted (Clear), or all changed
        /// (Reorder: a new data set, a swap, a reload; the screens reload the ear); Add, a curve
        /// added, has no value of its own above.
        /// </summary>
        Clear = AllDeleted,
        Reorder = AllModified,
        Add = Reset + 1,
    }

	#endregion

	#region ModifyActionDetailed

	[Serializable]
    public enum ModifyActionDetailed
    {
        CurveAdded,
        CurveDeleted,
        AllCurvesOneEarOneTypeDeleted,
        AllCurvesOneTypeDeleted,
        CurveCommentModified,                
        EarDataSwapped,
        /// <summary>
        /// The names the measurement data uses.
        /// </summary>
        Modify = CurveAdded,
        UpdateComment = CurveCommentModified,
        DeleteAll = AllCurvesOneEarOneTypeDeleted,
        Delete = CurveDeleted,
        SwapEar = EarDataSwapped,
    }

	#endregion

    #region MeasurementMode
    /// <summary>
    /// The measurement mode
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(MeasurementModeConverter))]
    public enum MeasurementMode
    {
        /// <summary>
        /// The measurement mode is unknown
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// Unknown is the default (0), ahead of the selectable modes.
        /// </summary>
        [EnumMember]
        Automatic,
        [EnumMember]
        Linear,
        [EnumMember]
        NonLinear,
        /// <summary>
        /// Single measurement, the TE button's default.
        /// </summary>
        Single,
    }

    #endregion

    #region SpontaneousMeasurementMode
    /// <summary>
    /// Spontaneous measurement mode for Soae
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(SpontaneousMeasurementModeConverter))]
    public enum SpontaneousMeasurementMode
    {
        /// <summary>
        /// Unknown spontaneous measurement mode
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// Unknown is the default (0), ahead of Async and Sync.
        /// </summary>
        [EnumMember]
        Async,
        [EnumMember]
        Sync,
        /// <summary>
        /// Emissions the ear generates itself (SOAE), as the USB-Lite device measures them.
        /// </summary>
        SelfGenerated,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        [System.ComponentModel.Browsable(false)] Analog = 45056, [System.ComponentModel.Browsable(false)] Digital = 45057,
    }
    #endregion

    public interface IIsEmpty
    {
        bool IsEmpty { get; }
    }

    /// <summary>
    /// The value is explicit at 0, so it must stay 0 even if more overlays are added.
    /// </summary>
    public enum TeSeOverlays
    {
        ShadedSpectralResponseCurves = 0
    }
}
