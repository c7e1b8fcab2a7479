namespace IxbeVel.Pmm.Interface
{
    using System.Runtime.Serialization;

    /// <summary>
    /// enum with attributes for use in wpf gui dlls
    /// describing the basic settings for Pmm Measurements
    /// </summary>
    [DataContract]
    public enum Ear
    {
        /// <summary>
        /// The left ear
        /// </summary>
        [EnumMember]
        Left = 0,

        /// <summary>
        /// The right ear
        /// </summary>
        [EnumMember]
        Right,

        L = Left,

        R = Right,
        // both ears, as the free-style graph (352) defaults to; no counterpart
        LeftAndRight = 49200,
        // The names the REAR presentation (364) gives
        LEFT = Left,
        RIGHT = Right,
        // no ear, as the REAR presentation (364) names it; no counterpart
        None = 49201
    }

    /// <summary>
    /// enum with attributes for use in wpf gui dlls
    /// describing if the measurement is done on Artificial Ear or in the real ear
    /// </summary>
    [DataContract]
    public enum FittingMode
    {
        /// <summary>
        /// The unknown fitting mode
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// The real ear fitting mode
        /// </summary>
        [EnumMember]
        RealEar,

        /// <summary>
        /// The coupler fitting mode
        /// </summary>
        [EnumMember]
        Coupler,

        /// <summary>
        /// No fitting mode applies (speech mapping)
        /// </summary>
        [EnumMember]
        NotUsed,



        // The names the Pmm presentations (349) use
        NAL,
        // Aliases last, so that the members above keep values of their own.
        REUR = RealEar,
        Binaural = RealEar,
        RealEarAidedResponse = RealEar,
        CouplerResponse = Coupler,
        CCoupler2cc = Coupler,
        Direct = RealEar,

        // The modes the Pmm reporting configuration (350) gives; no counterpart
        Spl = 49152,
        HearingLoss = 49153,
        // The modes the free-style presentation (352) names; Ear (real ear), Ear2cc
        // (2cc coupler) and NAL_NL2 are modes above, the rest have no counterpart
        Ear = RealEar,
        Ear2cc = Coupler,
        NAL_NL2 = NAL,
        Aided = 49200,
        FreeField = 49201,
        Wdrc = 49202,
        FreeFitting = 49203,
        // The names the REAR presentation (364) gives (REARSignalRouting is labelled
        // real ear); Maximum has no counterpart
        Rear = RealEar,
        RedEarDefault = RealEar,
        REARSignalRouting = RealEar,
        Coupler2CC = Coupler,
        Fm2Cc = Coupler,
        FitWith2Ccoupler = Coupler,
        Maximum = 49204,
        // The noise-reduction presentation (361): Monaural carries the coupler caption,
        // Coupler2cc the "(2cc)" text; Default is its fallback when the setting does not parse
        Monaural = Coupler,
        Coupler2cc = Coupler,
        Default = Unknown,
        // The PMM external reporting data's (351) names: the real-ear and the acoustic (coupler) fitting
        Real = RealEar,
        Acoustic = Coupler,
    }

    /// <summary>
    /// enum with attributes for use in Pmm module Domain and wpf gui dlls
    /// describing the kind of data displayed in Pmm test curves
    /// </summary>
    [DataContract]
    public enum ViewModes
    {
        /// <summary>
        /// The aided response graph
        /// </summary>
        [EnumMember]
        AidedResponse = 0,

        /// <summary>
        /// The aided gain graph
        /// </summary>
        [EnumMember]
        AidedGain,

        /// <summary>
        /// The insertion gain graph
        /// </summary>
        [EnumMember]
        InsertionGain,

        // The names the Pmm presentations (349, 352, 361, 364, 365) use
        Ar = AidedResponse,
        Ag = AidedGain,
        Ig = InsertionGain,
        OutputSPL = AidedResponse,
        GainCorrected = AidedGain,
        OutputCorrected = InsertionGain,
        New = AidedResponse,
        Response = AidedResponse,
        StaticFitting = AidedResponse,
        Gain = AidedGain,
        // The views the free-style presentation (352) offers; no counterpart
        Audiogram = 49200,
        Rtr = 49201,
        Hearing = 49202,
        // The names the REAR presentation (364) gives the response, gain and insertion
        // gain views
        ResponseType = AidedResponse,
        GainType = AidedGain,
        RealEarResponse = AidedResponse,
        AR = AidedResponse,
        AG = AidedGain,
        IG = InsertionGain,
        InserionGain = InsertionGain,
        // (364: the on-target graph draws REAW against the AR target, IGw against the AG target and
        // REIR against the IG target; ByStateRealEar is labelled real ear response)
        REAW = AidedResponse,
        IGw = AidedGain,
        REIR = InsertionGain,
        ByStateRealEar = AidedResponse,
        // (364: the ear views and the target types of the REM data table; no counterpart)
        Right = 49203,
        Left = 49204,
        Both = 49205,
        FTG = 49206,
        ICP = 49207,
        ICTS = 49208,
        // The noise-reduction presentation (361): Pure is its response view (caption
        // "Response", opposite Gain); the data table's view modes and the graph's default have no counterpart
        Pure = AidedResponse,
        AudibilityCalculator = 49209,
        NoiseReduction = 49210,
        DigitalPane = 49211
    }

    /// <summary>
    /// create a dynamic curve for storing rule for input-output relationship
    /// </summary>
    [DataContract]
    public class DynamicCurvePoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicCurvePoint"/> class.
        /// </summary>
        /// <param name="frequency">frequency for dynamic gains</param>
        /// <param name="low">linear region of output at low levels (kIl)</param>
        /// <param name="high">limit region of output at high levels (kIh)</param>
        /// <param name="peak">maximum output level (kO)</param>
        public DynamicCurvePoint(int frequency, double low, double high, double peak)
        {
            // No order between low, high and peak is checked; the values are kept as given.
            this.Frequency = frequency;
            this.Low = low;
            this.High = high;
            this.Peak = peak;
        }

        /// <summary>
        /// Gets the frequency.
        /// </summary>
        /// <value>
        /// The frequency.
        /// </value>
        [DataMember]
        public int Frequency { get; }

        /// <summary>
        /// Gets the low.
        /// </summary>
        /// <value>
        /// The low level output region (kIl).
        /// </value>
        [DataMember]
        public double Low { get; }

        /// <summary>
        /// Gets the high.
        /// </summary>
        /// <value>
        /// The high level output region (kIh).
        /// </value>
        [DataMember]
        public double High { get; }

        /// <summary>
        /// Gets the peak.
        /// </summary>
        /// <value>
        /// The peak.
        /// </value>
        [DataMember]
        public double Peak { get; }

        /// <summary>
        /// To String function for debugging
        /// </summary>
        /// <returns>a string description for debugging</returns>
        public override string ToString()
        {
            // Formats with the current culture, so the decimal separator depends on the thread's
            // culture.
            return string.Format("F:{0}, L:{1}, H:{2}, P:{3}", this.Frequency, this.Low, this.High, this.Peak);
        }
    }
}
