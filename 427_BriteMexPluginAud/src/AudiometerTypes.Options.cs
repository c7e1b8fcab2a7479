using System.ComponentModel;
using System.Drawing.Design;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    #region Enumerations
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ArrowKeys
    {
        UpIncrease,
        UpGraphCursor,
        // names the configuration defaults use
        LevelKnob = UpIncrease, Null = UpIncrease, StimulusLevel = UpIncrease,
        // names 432 uses; ChangeLevelOnArrowKey gives their values (Same = 0, Mirror = 1)
        Same = UpIncrease, Mirror = UpGraphCursor,
        // names 430's tone view uses (other version): normal and reversed arrow keys, as Same/Mirror
        Normal = UpIncrease, Reverse = UpGraphCursor,
        // name 433's loudness scaling panel uses
        UP_INCREASES = UpIncrease,
        // names 430's ANL, Bekesy and tinnitus panels use for the unreversed keys (the reversed one is every other value)
        Regular = UpIncrease, LeftAndRight = UpIncrease, UpDown = UpIncrease,
        // name 432's special tests read for the up key raising the level
        increaseLevel = UpIncrease
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum BekesyFreqControl
    {
        Fixed,
        SweepUp,
        SweepDown,
        // names the configuration defaults use
        Manual = Fixed,
        // names of the version 424 uses: the steady (fixed-frequency) tone of the Bekesy channel 2 signal
        Steady = Fixed,
        // names 423 uses (other version)
        FixedFreqMeas = Fixed, ManualMHz = 12290,
        // names 432's Bekesy screen uses. BekesyTone is the fixed-frequency test (it is set
        // with ShowFixedTest, which a Fixed start sets); Semi (tracking), UserControl (the choice
        // after leaving the fixed test) and OFF have no counterpart.
        BekesyTone = Fixed, Semi = 28672, UserControl = 28673, OFF = 28674
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ACTransducers4View
    {
        InsertPhone,
        CircumAural,
        SupraAural,
        InsertFoamTip,
        InsertEarMould,
        Mixed,
        // names of the version 424 uses
        Undefined = 12288
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ERATransducer
    {
        InsertFoamTip,
        InsertEarMould,
        // names 432 uses (other version), no counterpart
        IP20 = 28672
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum AidedCondition
    {
        Unaided,
        Aided1,
        Aided2,
        // names the configuration defaults use
        Unknown = Unaided,
        // names 423 uses (other version)
        Aided = 12288, Manifest = 12289, On = 12290,
        // names 433's panels use (other version): the two aided speaker conditions; the headset and BCP conditions have no counterpart
        SpeakerAided = Aided1, SpeakerAided2 = Aided2, Headset1 = 22725, Headset2 = 22726, BCP = 22727,
        // names 431's speech print objects use
        NotSet = Unaided, UnAided = Unaided, AidedCondition1 = Aided1, AidedCondition2 = Aided2,
        // names the audiometry external reporting (287) uses (other version): no counterpart
        SoundActivatedAid = 45056
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum AidedConditionSimple
    {
        Unaided,
        Aided
    }

    /// <summary>
    /// All is 0 and ranks ahead of the real conditions, so it does not line up numerically with
    /// AidedCondition.
    /// </summary>
    public enum AidedMode
    {
        All,
        Unaided,
        Aided1,
        Aided2,
        // the spelling the ANL result table (433) uses
        UnAided = Unaided,
        // names 430's tone view filters the compared curves with (other version): all and unaided as the compare box's list; any aided and assistive listening device have no counterpart
        UnAidedAndAided = All, UnAidedOnly = Unaided, AidedOnly = 28672, AssistiveListeningDeviceOnly = 28673
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum BoxPlacement
    {
        Horizontal,
        Vertical,
        // names the tone views and their box container (430) use. The vertical panel of
        // boxes stands at the right (east) of the graphs, the horizontal one at the bottom (south).
        Right = Vertical,
        East = Vertical,
        NorthEast = Vertical,
        VerticalPanel = Vertical,
        Bottom = Horizontal,
        South = Horizontal,
        SouthEast = Horizontal,
        HorizontalPanel = Horizontal
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FrequencyRange
    {
        Normal,
        Full,
        ZoomedHigh,
        // names 432 uses (other version)
        FULL = Full, NORMAL = Normal, ZOOMED_HIGH = ZoomedHigh, Wide = Full,
        // name the audiogram graph (428) uses
        HighF = ZoomedHigh,
        // names 432's tone screen uses: FullRange shows no point above 8000 Hz and NarrowHighRange none below, both widen to ExtendedRange
        FullRange = Normal, NarrowHighRange = ZoomedHigh, ExtendedRange = Full,
        // names 430's tone view uses (other version): its Extended range clamps points below 8000 Hz and takes the zoomed-high masking table, its Standard range the full table
        Extended = ZoomedHigh, Standard = Full,
        // the MLD view's fixed range (20 to 16000 Hz, the full range)
        FROM_20_TO_16000Hz = Full,
        // names 431's print audiograms use (other version): up to 8 kHz the normal range, up to 12 or 16 kHz the
        // full one, the high range zoomed; the octave layout shows the normal range
        F250F8K = Normal, F250F12K = Full, F250F16K = Full, High = ZoomedHigh, Octave = Normal
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FrequencyShiftOnStore
    {
        None,
        Wrap,
        Butterfly,
        // names the configuration defaults use
        Off = None,
        // name 432 uses
        NoShift = None,
        // names 432 uses (other version), no counterpart
        MoveHighestFrContinue = 28672
    }
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum AutoScoreMode
    {
        Ignore,
        CorrectsOnly,
        IncorrectsOnly,
        // names the configuration defaults use
        Transparent = Ignore,
        // names 433's score controls use. The members say what the user marks: with CorrectsOnly
        // the rest is scored wrong (LetAllBeWrong: the phoneme count starts at 0), with IncorrectsOnly the
        // rest is scored correct (RightExceptAFewWrongOnes, AutoScoreCorrect: it starts at all phonemes)
        None = Ignore, NoAutoScoring = Ignore, LetAllBeWrong = CorrectsOnly, RightExceptAFewWrongOnes = IncorrectsOnly, AutoScoreCorrect = IncorrectsOnly
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum GraphViewMode
    {
        SplitView,
        CombinedView,
        // names 432 uses (other version)
        CombinedGraph = CombinedView, StackedPanels = SplitView,
        // names 430's tone menu uses
        SPLIT = SplitView, COMBINED = CombinedView,
        // names 430's masking tables use: the two-row table (both ears) of the combined graph, the
        // one-row table of each split graph; the combined tone view makes its masking, threshold and ABR
        // conversion tables with Threshold/Conversion, the split view with Split
        Bilateral = CombinedView, Monaural = SplitView, Split = SplitView, Threshold = CombinedView, Conversion = CombinedView,
        // name 430's tone modality uses for the split view
        Separate = SplitView
    }

    #endregion
}
