using System;
using System.Collections.Generic;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.PmmConfigurationModel.Interface
{
    #region Model

    /// <summary>
    /// Configuration stored under ViewSettingsCategory; the settings themselves are reached through
    /// PmmConfiguration.
    /// </summary>
    public interface IPmmConfigurationModel : IConfiguration<ViewSettingsCategory>
    {
        IPmmConfiguration PmmConfiguration { get; }
    }

    #endregion

    #region Configuration

    public interface IPmmConfiguration
    {
        /// <summary>
        /// The mapping from a curve id to a color
        /// </summary>
        ICurveColors CurveColors { get; }

        /// <summary>
        /// Left and right visibility are separate maps, so hiding a curve on one side leaves the
        /// other side unchanged.
        /// </summary>
        ICurveVisibility CurveVisibilityLeft { get; }
        ICurveVisibility CurveVisibilityRight { get; }
    }

    #endregion

    public enum Curves
    {
        /// <summary>
        /// Values start at 0 and run in declaration order; inserting a member shifts every later
        /// value, which matters wherever the numeric value is stored.
        /// </summary>
        Curve1 = 0,
        Curve2,
        Curve3,
        Curve4,
        Curve5,
        Curve6,
        RECD,
        REOR,
        REUR,
        Unknown,

        // The names the modules give the six measurement curves and the RECD/REOR/REUR curves.
        A1 = Curve1, One = Curve1, IgA = Curve1, Original = Curve1, DifferenceCurve = Curve1, UnconditionalLeft = Curve1,
        A2 = Curve2, Two = Curve2, IgM = Curve2, Smooth = Curve2, OriginalCurve = Curve2, ChessExcludedLeft = Curve2,
        A3 = Curve3, Three = Curve3, IgG1 = Curve3, Wavelet = Curve3, TargetCurve = Curve3, ChessIncludedLeft = Curve3,
        A4 = Curve4, Four = Curve4, IgG2 = Curve4, BayesShrink = Curve4, UnconditionalRight = Curve4,
        A5 = Curve5, Five = Curve5, IgG3 = Curve5, BayesShrinkWavelet = Curve5, ChessExcludedRight = Curve5,
        A6 = Curve6, IgG4 = Curve6, SureShrink = Curve6, ChessIncludedRight = Curve6,
        Recd = RECD, ReferenceMic = RECD, MMeasRight = RECD, Base = RECD, Overlay = RECD, Measured = RECD,
        Reor = REOR, CurveReog = REOR, Polyline = REOR, Fit = REOR,
        Reur = REUR, CurveReug = REUR, AbstrCurve1 = REUR, Virtual = REUR
    }

    public enum OverlayType
    {
        /// <summary>
        /// Explicit 0 anchors the order; new members go at the end to keep existing numeric values.
        /// </summary>
        CompressionRatio = 0,
        Customized,
		MeasuredOROG,
		MeasuredURUG,
		PeakCurve,
		ReferenceCurve,
        Percentile,
		Pictures,
		ReferenceAudiogram,
		Severity,
		SpeechBanana,
		SpeechLetters,
		TargetCurve,
		TargetCurveSymbols,
		Tinnitus,
		UnusableArea,
		UsedUG,

        // The names the Pmm presentations (349) use
        ReferenceCurveRetm = ReferenceCurve,
        PercentileRetmFull = Percentile,
        PercentilePercOnly = Percentile,

        // The names the Pmm reporting configuration (350) and the REAR presentation
        // (364) give the same overlays
        PersonalSpeechBanana = SpeechBanana,
        ReferencedAudiogram = ReferenceAudiogram,
        UnheardArea = UnusableArea,
        MeasuredReorReog = MeasuredOROG,
        MeasuredReurReug = MeasuredURUG,
        UsedReug = UsedUG,
        TargetSymbols = TargetCurveSymbols,
        // The names the free-style presentation (352) gives
        CustomisedOverlay = Customized,
        Picture = Pictures,
        // The names the REAR presentation (364) gives
        ReferenceCurves = ReferenceCurve,
        Percentiles = Percentile,
        PeakCurves = PeakCurve,
        // (364: the overlays its setting keys name: measured UR/UG, measured OR/OG, symbols on target
        // curves, customized, used UG)
        REUR = MeasuredURUG,
        REOR = MeasuredOROG,
        CurveSymbols = TargetCurveSymbols,
        Individual = Customized,
        REUG = UsedUG,
        // The noise-reduction presentation (361) (its customized setting maps to CarrierStimuli)
        CarrierStimuli = Customized,
        PictureAxis = Pictures,
        SeverityAreas = Severity
    }

    public enum CurveStyle
    {
        Step,
        Smooth,
        Linear = Step,
        Line = Step,

        // The names the Pmm presentations (349) use
        Polyline = Smooth,
        Curve = Smooth,
        Catalog = Smooth,
        StraightLine = Step,
        Spline = Smooth,
        // The on-target graph's default style (364); no counterpart
        Solid = 49200,
        // The noise-reduction graph (361) draws CurveSpline as a spline; its default
        // Continuous has no counterpart
        CurveSpline = Smooth,
        Continuous = 49209
    }

    public enum RangeType
    {
        HL,
        SPL,
        Gain,

        // The names the Pmm presentations (349) use
        GAIN = Gain,
        PostDampingCorrections = HL,
        UclScaleDisplay = SPL,
        Correction = Gain,
        // The names the free-style presentation (352) gives
        Hl = HL,
        Spl = SPL,
        // The range editors of the noise-reduction graph (361)
        GainRange = Gain,
        HLRange = HL,
        SplRange = SPL
    }

    public enum CompressionRatioResolution
    {
        OneOctave,
        ThreeBandsPerOctave,
        TwentyFourBandsPerOctave,

        // The names the Pmm presentations (349) use
        One = OneOctave,
        OneThird = ThreeBandsPerOctave,

        // The resolutions the Pmm reporting configuration (350) sets; no counterpart
        Integer = 49152,
        HalfDecimal = 49153,
        // The name the free-style presentation (352) gives
        OneThirdOctave = ThreeBandsPerOctave,
        // The REAR graph's default (364); no counterpart
        Measured = 49200,
        // Names the VSM reporting configuration provider (259) gives (one third octave); a twelfth of an octave has no counterpart
        _1Third = ThreeBandsPerOctave,
        _1Twelfth = 49212
    }

    public enum Scale
    {
        /// <summary>
        /// HL is fixed at 0, so a default Scale value is HL.
        /// </summary>
        HL = 0, SPL,
        Linear = HL,
        // The names the Pmm presentations (349, 352, 361, 364, 365) use
        Hl = HL,
        DbHL = HL,
        Intensity = HL,
        Spl = SPL,
        DbSpl = SPL,
        dBSpl = SPL,

        // The scales the Pmm reporting configuration (350) sets; no counterpart
        RefineHearingLossAp = 49152,
        ChangeInHearingLossVsNalNl2 = 49153,
        // The scales the free-style presentation (352) defaults to; no counterpart
        Scale_30dB = 49200,
        Rearfield = 49201,
        // The scales the REAR presentation (364) offers; no counterpart
        Auto = 49202,
        Equal = 49203,
        Ait = 49204,
        // The noise-reduction presentation (361): HTL is its HL caption; the scales its
        // editor offers and its graph's default have no counterpart
        HTL = HL,
        Normalized = 49209,
        YAxis = 49210,
        Logarithmic = 49211
    }

    public class PmmConfigurationId : ConfigurationModelId
    {
        /// <summary>
        /// Lazy gives one shared instance created on first use of UniqueId.
        /// </summary>
        private static readonly Lazy<PmmConfigurationId> TheId = new Lazy<PmmConfigurationId>(() => new PmmConfigurationId());

        public PmmConfigurationId()
            : base(new Guid("6F17BFE5-DD75-4504-BA8A-D0B2B1D154BC"), new ViewSettingsCategory())
        {
        }

        public static PmmConfigurationId UniqueId => TheId.Value;
    }

    public interface ICurveColors
    {
        /// <summary>
        /// Use TryGetValue when a curve may have no colour; the indexer offers no such check.
        /// </summary>
        bool TryGetValue(Curves curveId, out Color color);
        Color this[Curves curveId] { get; }
    }

    public interface ICurveVisibility
    {
        bool this[Curves curveId] { get; }
    }

    public class RangeDefinition
    {
        private readonly Range _gainRange;
        private Range _hlRange;
        private Range _splRange;

        public Range Gain => _gainRange;

        public Range HL => _hlRange;

        public Range SPL => _splRange;

        public RangeDefinition(Range gainRange, Range hlRange, Range splRange)
        {
            _gainRange = gainRange;
            _hlRange = hlRange;
            _splRange = splRange;
        }
    }

    /// <summary>
    /// Bounds are stored as given; nothing here checks that LowerBound is not above UpperBound.
    /// </summary>
    public class Range
    {
        public bool IsAutomatic { get; private set; }
        public int LowerBound { get; private set; }
        public int UpperBound { get; private set; }

        /// <summary>
        /// Ranges built from bounds alone are never automatic.
        /// </summary>
        public Range(int lowerBound, int upperBound) : this(false, lowerBound, upperBound)
        {
        }

        public Range(bool isAutomatic, int lowerBound, int upperBound)
        {
            IsAutomatic = isAutomatic;
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }
    }

    public class OverlayDefinition
    {
        private readonly IEnumerable<OverlayType> _selectedOverlays;

        /// <summary>
        /// A null selection reads as an empty list, so callers can enumerate without a null check;
        /// a new list is returned on each read.
        /// </summary>
        public IEnumerable<OverlayType> OverlaysSelected => _selectedOverlays ?? new List<OverlayType>();

        public OverlayDefinition(IEnumerable<OverlayType> overlays)
        {
            _selectedOverlays = overlays;
        }
    }

    public interface IRangeProvider : IGlobalSingletonDependency
    {
        IEnumerable<Range> GetRangeOptionsByRangeType(RangeType rangeType);

        /// <summary>
        /// Presumably returns a range marked automatic for the given bounds and type; the contract
        /// only fixes the parameters and return type.
        /// </summary>
        Range GetAutomaticRange(int lower, int higher, RangeType rangeType);
    }
}
