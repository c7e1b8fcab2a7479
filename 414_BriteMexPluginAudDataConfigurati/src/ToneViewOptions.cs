/*
 * Holds the switches, layout choices and nested option groups that decide what the tone audiogram
 * view draws, as one shared options object built on the singleton base. Every setter goes through
 * SetAndNotify. The two nested groups, overlay selection and special tests, pass their own
 * OptionsChanged on to Notify, so a listener on this object hears of a change anywhere in the
 * tree. Each simple setting keeps a const default that feeds both the field initializer and the
 * DefaultValue attribute. The compare selection is runtime state that is kept out of the property
 * grid and out of XML.
 */
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Display settings of the tone audiogram view.
    /// </summary>
    public class ToneViewOptions : BaseViewOptionsSingleton<ToneViewOptions>, IToneViewOptions
    {
        /// <summary>
        /// The two nested groups are readonly and created here. Their setters below pass values
        /// into these instances instead of replacing them, so the handlers wired in the constructor
        /// stay attached for the whole life of the object.
        /// </summary>
        private readonly ToneOverlaySelection overlaySelection = new ToneOverlaySelection();
        private readonly SpecialTests specialTests = new SpecialTests();
        /// <summary>
        /// Not readonly, unlike the groups above: its setter swaps in a whole new object, and no
        /// handler is attached to it, so replacing it loses nothing. It starts as a CompareSelect
        /// whose checked list holds only index 0.
        /// </summary>
        private ICompareSelect compareSelect = new CompareSelect();

        public ToneViewOptions()
        {
            // The lambdas drop the nested group's sender and pass only its event args to Notify,
            // so one subscription on this object covers changes in both groups.
            overlaySelection.OptionsChanged += (sender, e) => Notify(e);
            specialTests.OptionsChanged += (sender, e) => Notify(e);
        }

        /// <summary>
        /// The const is the single source of the default: the field starts from it and DefaultValue
        /// reports it. The property grid shows a value as unchanged, and XmlSerializer leaves it
        /// out of the file, exactly when it equals this const. A missing entry then loads as the
        /// field initializer, so changing only one of the two would make stored files and the grid
        /// disagree.
        /// </summary>
        private const bool LegendDefault = true;
        /// <summary>
        /// Legend starts on; only it and ShowMaskingLevel start on, and every other switch in this
        /// class starts off.
        /// </summary>
        private bool legend = LegendDefault;
        /// <summary>
        /// The TypeConverter attribute decides how the property grid shows and parses this bool;
        /// the same converter is used on every switch here.
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(LegendDefault)]
        [GlobalizedProperty("Legend", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool Legend
        {
            get { return legend; }
            // SetAndNotify takes the field by ref so that the base stores the value into this
            // field itself and raises the change; every setting below follows the same pattern.
            set { SetAndNotify(ref legend, value); }
        }

        private const bool MaskingAssistantDefault = false;
        private bool maskingAssistant = MaskingAssistantDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(MaskingAssistantDefault)]
        [GlobalizedProperty("MaskingAssistant", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool MaskingAssistant
        {
            get { return maskingAssistant; }
            set { SetAndNotify(ref maskingAssistant, value); }
        }

        private const bool InterOctaveAssistantDefault = false;
        private bool interOctaveAssistant = InterOctaveAssistantDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(InterOctaveAssistantDefault)]
        [GlobalizedProperty("InterOctaveAssistant", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool InterOctaveAssistant
        {
            get { return interOctaveAssistant; }
            set { SetAndNotify(ref interOctaveAssistant, value); }
        }

        /// <summary>
        /// The second switch that starts on: a file written by XmlSerializer holds it only when it
        /// was switched off, and a file without it loads as on.
        /// </summary>
        private const bool ShowMaskingLevelDefault = true;
        private bool showMaskingLevel = ShowMaskingLevelDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowMaskingLevelDefault)]
        [GlobalizedProperty("ShowMaskingLevel", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowMaskingLevel
        {
            get { return showMaskingLevel; }
            set { SetAndNotify(ref showMaskingLevel, value); }
        }

        private const bool ShowOverlaysDefault = false;
        private bool showOverlays = ShowOverlaysDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowOverlaysDefault)]
        [GlobalizedProperty("ShowOverlays", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowOverlays
        {
            get { return showOverlays; }
            set { SetAndNotify(ref showOverlays, value); }
        }

        private const bool ShowReliabilityDefault = false;
        private bool showReliability = ShowReliabilityDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowReliabilityDefault)]
        [GlobalizedProperty("ShowReliability", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowReliability
        {
            get { return showReliability; }
            set { SetAndNotify(ref showReliability, value); }
        }

        private const bool ShowCptAmaDefault = false;
        private bool showCptAma = ShowCptAmaDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowCptAmaDefault)]
        [GlobalizedProperty("ShowCptAma", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowCptAma
        {
            get { return showCptAma; }
            set { SetAndNotify(ref showCptAma, value); }
        }

        private const bool ShowTimerDefault = false;
        private bool showTimer = ShowTimerDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowTimerDefault)]
        [GlobalizedProperty("ShowTimer", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowTimer
        {
            get { return showTimer; }
            set { SetAndNotify(ref showTimer, value); }
        }

        private const bool ShowAudMethodDefault = false;
        private bool showAudMethod = ShowAudMethodDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowAudMethodDefault)]
        [GlobalizedProperty("ShowAudMethod", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowAudMethod
        {
            get { return showAudMethod; }
            set { SetAndNotify(ref showAudMethod, value); }
        }

        /// <summary>
        /// The switch is stored and serialized, but the curves chosen in CompareSelect are not.
        /// After loading from XML the switch keeps its value, while the selection is back to a
        /// fresh object that checks index 0 only.
        /// </summary>
        private const bool ShowCompareDefault = false;
        private bool showCompare = ShowCompareDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowCompareDefault)]
        [GlobalizedProperty("ShowCompare", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowCompare
        {
            get { return showCompare; }
            set { SetAndNotify(ref showCompare, value); }
        }

        private const bool ShowPTA_SIIDefault = false;
        private bool showPTA_SII = ShowPTA_SIIDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowPTA_SIIDefault)]
        [GlobalizedProperty("ShowPTA_SII", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowPTA_SII
        {
            get { return showPTA_SII; }
            set { SetAndNotify(ref showPTA_SII, value); }
        }

        /// <summary>
        /// The default here is an enum member rather than a bool. An enum constant can feed
        /// DefaultValue because it is a compile-time constant, and the grid offers the enum's
        /// member names as the choices.
        /// </summary>
        private const GraphViewMode SplitViewDefault = GraphViewMode.SplitView;
        private GraphViewMode splitView = SplitViewDefault;
        [DefaultValue(SplitViewDefault)]
        [GlobalizedProperty("SplitView", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public GraphViewMode SplitView
        {
            get { return splitView; }
            set { SetAndNotify(ref splitView, value); }
        }

        /// <summary>
        /// As with every setting here, both the field and DefaultValue read the const, so changing
        /// the starting range means editing only this line.
        /// </summary>
        private const FrequencyRange FrequencyRangeDefault = FrequencyRange.Normal;
        private FrequencyRange frequencyRange = FrequencyRangeDefault;
        [DefaultValue(FrequencyRangeDefault)]
        [GlobalizedProperty("FrequencyRange", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public FrequencyRange FrequencyRange
        {
            get { return frequencyRange; }
            set { SetAndNotify(ref frequencyRange, value); }
        }

        private const MaskingTablePlacement MaskingTablePlacementDefault = MaskingTablePlacement.TestEarGraph;
        private MaskingTablePlacement maskingTablePlacement = MaskingTablePlacementDefault;
        [DefaultValue(MaskingTablePlacementDefault)]
        [GlobalizedProperty("MaskingTablePlacement", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public MaskingTablePlacement MaskingTablePlacement
        {
            get { return maskingTablePlacement; }
            set { SetAndNotify(ref maskingTablePlacement, value); }
        }

        /// <summary>
        /// The setter does not store the given object; it passes it to Initialize on the existing
        /// group. Code holding the old reference therefore stays pointed at the live instance, and
        /// the constructor's subscription survives. A grid or deserializer that assigns a whole
        /// group lands in the same instance.
        /// </summary>
        [GlobalizedProperty("OverlaySelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public ToneOverlaySelection OverlaySelection
        {
            get { return overlaySelection; }
            set { overlaySelection.Initialize(value); }
        }

        /// <summary>
        /// Explicit implementation: callers that go through IToneViewOptions get the same instance,
        /// typed as the interface and with no setter, so they cannot assign a different group.
        /// </summary>
        IOverlaySelection IToneViewOptions.OverlaySelection
        {
            get { return overlaySelection; }
        }

        [GlobalizedProperty("SpecialTests", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public SpecialTests SpecialTests
        {
            get { return specialTests; }
            // Same in-place rule as OverlaySelection: the readonly instance is kept and only
            // Initialize sees the new value.
            set { specialTests.Initialize(value); }
        }

        ISpecialTests IToneViewOptions.SpecialTests
        {
            get { return specialTests; }
        }

        /// <summary>
        /// Browsable(false) keeps this out of the property grid, and XmlIgnore keeps XmlSerializer
        /// from writing or reading it, so it is only ever set by code during a session.
        /// </summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public ICompareSelect CompareSelect
        {
            get { return compareSelect; }
            // Assigning here replaces the reference and notifies. Changing a property of the
            // existing object raises nothing, because CompareSelect has plain auto-properties
            // without notification.
            set { SetAndNotify(ref compareSelect, value); }
        }
    }

    /// <summary>
    /// The overlays drawn on the tone audiogram.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<ToneOverlaySelection, BasicNotification>))]
    public class ToneOverlaySelection : ExpandableOption<BasicNotification>, IOverlaySelection
    {
        /// <summary>
        /// The base gets BasicNotification.Unspecified. Each setter below notifies through the
        /// base, and the owning options object relays that as its own change.
        /// </summary>
        public ToneOverlaySelection() : base(BasicNotification.Unspecified)
        {
        }

        public override object Clone()
        {
            // The object is handed to the base's Clone helper. All fields here are bools, so a
            // copy shares no reference with the original.
            return Clone(this);
        }

        /// <summary>
        /// These fields have no initializer, so they start at false, which matches
        /// DefaultValue(false) on each property. An overlay added later with a true default needs
        /// both an initializer and a matching attribute.
        /// </summary>
        private bool _normalAudiogram;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("NormalAudiogram", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool NormalAudiogram
        {
            get { return _normalAudiogram; }
            set { SetAndNotify(ref _normalAudiogram, value); }
        }

        private bool _personalSpeechBanana;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("PersonalSpeechBanana", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool PersonalSpeechBanana
        {
            get { return _personalSpeechBanana; }
            set { SetAndNotify(ref _personalSpeechBanana, value); }
        }

        private bool _pictures;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("Pictures", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool Pictures
        {
            get { return _pictures; }
            set { SetAndNotify(ref _pictures, value); }
        }

        private bool _severity;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("Severity", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool Severity
        {
            get { return _severity; }
            set { SetAndNotify(ref _severity, value); }
        }

        private bool _speechBanana;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("SpeechBanana", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool SpeechBanana
        {
            get { return _speechBanana; }
            set { SetAndNotify(ref _speechBanana, value); }
        }

        private bool _speechLetters;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("SpeechLetters", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool SpeechLetters
        {
            get { return _speechLetters; }
            set { SetAndNotify(ref _speechLetters, value); }
        }

        private bool _unheardArea;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("UnheardArea", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool UnheardArea
        {
            get { return _unheardArea; }
            set { SetAndNotify(ref _unheardArea, value); }
        }
    }

    /// <summary>
    /// The special tests shown with the tone audiogram.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<SpecialTests, BasicNotification>))]
    public class SpecialTests : ExpandableOption<BasicNotification>, ISpecialTests
    {
        /// <summary>
        /// Built the same way as ToneOverlaySelection; its changes reach the tone options through
        /// the OptionsChanged handler wired in that class's constructor.
        /// </summary>
        public SpecialTests() : base(BasicNotification.Unspecified)
        {
        }

        public override object Clone()
        {
            return Clone(this);
        }

        private bool _rinne;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("Rinne", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool Rinne
        {
            get { return _rinne; }
            set { SetAndNotify(ref _rinne, value); }
        }

        private bool _stenger;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("Stenger", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool Stenger
        {
            get { return _stenger; }
            set { SetAndNotify(ref _stenger, value); }
        }

        private bool _toneDecay;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("ToneDecay", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ToneDecay
        {
            get { return _toneDecay; }
            set { SetAndNotify(ref _toneDecay, value); }
        }

        /// <summary>
        /// Weber is a choice, not a switch. The field has no initializer, so it starts at the
        /// enum's zero value, while DefaultValue names WeberSelection.Off; the grid and
        /// XmlSerializer compare against that member.
        /// </summary>
        private WeberSelection _weber;
        [DefaultValue(WeberSelection.Off)]
        [GlobalizedProperty("Weber", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public WeberSelection Weber
        {
            get { return _weber; }
            set { SetAndNotify(ref _weber, value); }
        }
    }

    /// <summary>
    /// Which stored curves the compare view shows and how.
    /// </summary>
    public class CompareSelect : ICompareSelect
    {
        public CompareSelect()
        {
            // the current test (index 0 of the compare list) is shown until other curves are chosen
            CheckedIndices = new[] { 0 };
        }

        public AidedMode AidedMode { get; set; }

        /// <summary>
        /// The whole array is settable. Clone copies it, so a clone's checks never share storage
        /// with the original.
        /// </summary>
        public int[] CheckedIndices { get; set; }

        public bool FillDiff { get; set; }

        public TestType TestType { get; set; }

        public object Clone()
        {
            // MemberwiseClone copies the enums and the bool by value but would share the array,
            // which is why the array is cloned on the next line. Example: original {0}; setting
            // the copy's CheckedIndices[0] to 2 leaves the original at {0}.
            var copy = (CompareSelect)MemberwiseClone();
            copy.CheckedIndices = (int[])CheckedIndices.Clone();
            return copy;
        }
    }
}
