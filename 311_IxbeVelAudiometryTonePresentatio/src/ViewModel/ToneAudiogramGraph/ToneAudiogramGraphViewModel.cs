/*
 * Builds the data and layout for an audiogram report element. It turns the current tone audiogram,
 * optional historic audiograms, pediatric speech thresholds, tinnitus evaluations, reflex
 * thresholds and configured overlays into graph layer collections that a WPF view binds to. Report
 * settings arrive through Initialize and SettingsUpdated, and ParseSettings turns them into ear
 * and transducer filters, symbol sizes, axis ranges, masking-table flags and heights before it
 * asks the tone updater for a redraw. Data-change callbacks call UpdateData directly, and
 * configuration events reparse the settings first. UpdateData clears every collection and rebuilds
 * it in a fixed order. Element size changes run OverrideGraphSize, which fits a fixed aspect ratio
 * into the space the masking tables leave.
 */
using System;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Enums;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using System.Collections.ObjectModel;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using System.Collections.Generic;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.WpfHelpers;
using NorsaVel.DataModel;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Audiometry.SpeechModel;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Event;
using System.Linq;
using System.Resources;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.ReflexThresholdSymbolProvider.Interface;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using System.Windows;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Event;
using NorsaVel.Utilities;
using Jalvetro.Framework.DI.Interface;
using System.Diagnostics.CodeAnalysis;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using Ear = IxbeVel.Immittance.Interface.Ear;
using MeasurementConditions = IxbeVel.Audiometry.ToneModel.Interface.Measurements.MeasurementConditions;
using Response = IxbeVel.Audiometry.ToneModel.Interface.Measurements.Response;
using SeverityOverlayPoints = IxbeVel.Pmm.CommonPresentation.SeverityOverlayPoints;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// Registered for the tone threshold audiogram interface together with a XAML resource. The
    /// GenerateLangText keys match the accessors of the nested Lang class, which reads the same
    /// keys from a resource manager and throws if one is missing. The interfaces give the report
    /// hooks this class answers: print condition changes, design and print mode switches, and
    /// show-only-if-content hiding.
    /// </summary>
    [RegisterResource("ViewModel\\ToneAudiogramGraph\\Resources.xaml")]
    [RegisterType(typeof(IToneThresholdAudiogramViewModel))]
    [GenerateLangText("Name", "Audiogram")]
    [GenerateLangText("Name_Pediatric", "Pediatric Graph")]
    [GenerateLangText("LeftEarCaption", "Left")]
    [GenerateLangText("RightEarCaption", "Right")]
    [GenerateLangText("BinauralEarCaption", "Binaural")]
    [GenerateLangText("ConditionAll", "All")]
    [GenerateLangText("ConditionAided1", "Aided1")]
    [GenerateLangText("ConditionAided2", "Aided2")]
    [GenerateLangText("ConditionUnaided", "Unaided")]
    [GenerateLangText("TransducerAll", "All")]
    [GenerateLangText("TransducerAC", "AC")]
    [GenerateLangText("TransducerBC", "BC")]
    [GenerateLangText("TransducerSF", "SF")]
    [GenerateLangText("Name_Bekesy", "Bekesy Fixed Frequency Audiogram Graph")]
    public class ToneAudiogramGraphViewModel : ViewModelBase, IReportElement, IToneThresholdAudiogramViewModel, IDependency, IHandlePrintConditionReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Fallback brush for each ambient noise evaluation, rebuilt by ConfigureAmbientNoiseColor
        /// on every settings parse. GetAmbientNoiseSymbol indexes it directly by evaluation when
        /// the tone configuration gives no color, so all four evaluations must stay as keys.
        /// </summary>
        private Dictionary<AmbientNoiseEvaluation, SolidColorBrush> AmbientNoiseSettingColorList { get; set; }

        /// <summary>
        /// Relative image paths returned by the masking-table image properties. The AC, BC and SF
        /// unaided rows share the unaided image, and the two aided sound-field rows each have their
        /// own image.
        /// </summary>
        private const string UNAIDED_IMAGEPATH = "../../Images/Unaided.gif";
        private const string AIDED1_IMAGEPATH = "../../Images/Aided1.gif";
        private const string AIDED2_IMAGEPATH = "../../Images/Aided2.gif";

        /// <summary>
        /// Keys looked up in ReportElementSettingsVO by ParseSettings and its helpers. Numeric and
        /// enum settings fall back to the value passed as default to SettingParserHelper. Missing
        /// boolean settings count as false wherever HasValue &amp;&amp; Value is used.
        /// </summary>
        public const string TONE_GRAPH_VIEW_MODE_SETTING_KEY = "ToneGraphViewMode";
        public const string TONE_GRAPH_SYMBOL_SIZE_SETTING_KEY = "ToneGraphSymbolsSize";
        public const string TONE_GRAPH_PICTURE_SIZE_SETTING_KEY = "ToneGraphPicturesSize";
        public const string TONE_GRAPH_LETTER_SIZE_SETTING_KEY = "ToneGraphLettersSize";
        public const string TONE_GRAPH_FREQUENCY_RANGE_SETTING_KEY = "ToneGraphFrequencyRange";
        public const string TONE_GRAPH_XAXIS_CAPTION_SETTING_KEY = "ToneGraphXAxisCaption";
        public const string TONE_GRAPH_YAXIS_CAPTION_SETTING_KEY = "ToneGraphYAxisCaption";
        public const string TONE_GRAPH_SPEECH_BANANA_SETTING_KEY = "ToneGraphShowSpeechBanana";
        public const string TONE_GRAPH_PICTURE_SETTING_KEY = "ToneGraphShowPicture";
        public const string TONE_GRAPH_SEVERITY_SETTING_KEY = "ToneGraphShowSeverity";
        public const string TONE_GRAPH_SEVERITY_OVERLAY_SETTING_KEY = "ToneGraphSeverityOverlaySettings";
        public const string TONE_GRAPH_SPEECH_LETTERS_SETTING_KEY = "ToneGraphShowSpeechLetters";
        public const string TONE_GRAPH_MASKING_TABLE_AC_SETTING_KEY = "ToneGraphShowMaskingTableAc";
        public const string TONE_GRAPH_MASKING_TABLE_BC_SETTING_KEY = "ToneGraphShowMaskingTableBc";
        public const string TONE_GRAPH_MASKING_TABLE_SF_SETTING_KEY = "ToneGraphShowMaskingTableSf";
        public const string TONE_GRAPH_MASKING_TABLE_SF_AIDED1_SETTING_KEY = "ToneGraphShowMaskingTableSfAided1";
        public const string TONE_GRAPH_MASKING_TABLE_SF_AIDED2_SETTING_KEY = "ToneGraphShowMaskingTableSfAided2";
        public const string TONE_GRAPH_SHOW_TINNITUS_SYMBOL_KEY = "ToneGraphShowTinnitusSymbol";
        public const string TONE_GRAPH_SHOW_HISTORIC_DATA_KEY = "ToneGraphShowHistoricData";
        public const string TONE_GRAPH_SHOW_REFLEX_THRESHOULDS_KEY = "ToneGraphShowReflexThreshould";
        public const string TONE_GRAPH_SHOW_SDT_KEY = "ToneGraphShowSdt";
        public const string TONE_GRAPH_SHOW_6HZ_KEY = "ToneGraphShow6Hz";
        
        /// <summary>
        /// Further setting keys. The pediatric key is read only once, in Initialize. The WYSIWYG
        /// key opts this element out of WYSIWYG preference. The filter, condition and transducer
        /// keys hold enum names as strings, and the placement key selects which ear's test feeds a
        /// masking-table row.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string PEDIATRIC_SETTINGS_KEY = "PediatricSettingKey";
        public const string TONE_GRAPH_IGNORE_WYSIWYG_KEY = "IgnoreWYSIWYG";
        public const string TONE_GRAPH_AUDIOGRAM_TYPE_FILTER_KEY = "AudiogramTypeFilter";
        public const string TONE_GRAPH_SETTING_KEY_CONDITIONS = "ToneGraphConditions";
        public const string TONE_GRAPH_SETTING_KEY_TRANSDUCER = "ToneGraphTransducer";
        public const string GRAPH_TYPE_VISIBILITY_SETTING_KEY = "BekesyGraphVisibility";
        public const string MaskingTablePlacementKey = "ToneGraphMaskingTablePlacementKey";

        /// <summary>
        /// Supplies the current tone audiogram. The first updater routes its ToneId changes into
        /// UpdateData, and the same updater is reused to trigger redraws after settings or symbol
        /// changes.
        /// </summary>
        private readonly ICurrentToneController _currentAudiogramController;
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// Not readonly because Initialize sets it to null for non-pediatric elements. That makes
        /// GetAndAddPediatricSeries add nothing for them, and only speech changes raised before
        /// that point could reach this controller.
        /// </summary>
        private ICurrentSpeechController _currentSpeechController;
        /// <summary>
        /// One updater per data kind, so a new speech or tinnitus selection also rebuilds the graph
        /// through UpdateData, like a tone change does.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdaterSpeech;
        private readonly ViewModelUpdater _viewModelUpdaterTinnitus;
        private readonly ICurrentTinnitusController _currentTinnitusController;

        public Guid InstanceId { get; private set; }
        public string DisplayName { get; private set; }
        public double MinWidth { get { return MIN_WIDTH; } }
        public double MinHeight { get { return MIN_HEIGHT; } }
        public double OriginalWidth { get { return Original_WIDTH; } }
        public double OriginalHeight { get { return Original_HEIGHT; } }
        /// <summary>
        /// Setting print mode or pediatric mode also re-evaluates HideElement through
        /// VerifyConditionalDisplay, so switching to print mode applies the show-only-if-content
        /// rule right away.
        /// </summary>
        public bool IsPrintMode { get { return GetValue<bool>("IsPrintMode"); } private set { SetValue("IsPrintMode", value); VerifyConditionalDisplay(); } }
        public bool IsPediatric { get { return GetValue<bool>("IsPediatric"); } private set { SetValue("IsPediatric", value); VerifyConditionalDisplay(); } }
        public bool ShowIfContent { get { return GetValue<bool>("ShowIfContent"); } set { SetValue("ShowIfContent", value); } }
        public bool HideElement { get { return GetValue<bool>("HideElement"); } set { SetValue("HideElement", value); } }
        public SolidColorBrush HeaderBackground { get; private set; }
        /// <summary>
        /// Axis ranges and ticks are first written by UpdateGraphAxes. In pediatric mode
        /// UpdatePediatricData overwrites XAxisMin, XAxisMax and both tick sets again on every data
        /// update, so pediatric values set in UpdateGraphAxes are short-lived.
        /// </summary>
        public double XAxisMin { get { return GetValue<double>("XAxisMin"); } private set { SetValue("XAxisMin", value); } }
        public double XAxisMax { get { return GetValue<double>("XAxisMax"); } set { SetValue("XAxisMax", value); } }
        public double YAxisMax { get { return GetValue<double>("YAxisMax"); } private set { SetValue("YAxisMax", value); } }
        public double YAxisMin { get { return GetValue<double>("YAxisMin"); } private set { SetValue("YAxisMin", value); } }
        public double SdtYAxisMax { get { return GetValue<double>("SdtYAxisMax"); } private set { SetValue("SdtYAxisMax", value); } }
        public double SdtYAxisMin { get { return GetValue<double>("SdtYAxisMin"); } private set { SetValue("SdtYAxisMin", value); } }
        /// <summary>
        /// Never assigned, so it keeps the double default of 0. Together with
        /// MASKING_TABLE_Y_AXIS_MAX the masking tables span 0 to 20, the range that holds the row
        /// positions 5, 10 and 15 used by GetMaskingIntensity.
        /// </summary>
        private double MASKING_TABLE_Y_AXIS_MIN;

        public double MaskingTableYAxisMin { get { return MASKING_TABLE_Y_AXIS_MIN; } }
        public double MaskingTableYAxisMax { get { return MASKING_TABLE_Y_AXIS_MAX; } }
        public string YAxisCaption { get { return GetValue<string>("YAxisCaption"); } private set { SetValue("YAxisCaption", value); } }
        public string XAxisCaption { get { return GetValue<string>("XAxisCaption"); } private set { SetValue("XAxisCaption", value); } }
        public DoubleCollection XAxisMinorTicks { get { return GetValue<DoubleCollection>("XAxisMinorTicks"); } private set { SetValue("XAxisMinorTicks", value); } }
        public ObservableCollection<DynamicTick> XAxisMajorTicks { get { return GetValue<ObservableCollection<DynamicTick>>("XAxisMajorTicks"); } private set { SetValue("XAxisMajorTicks", value); } }
        public ToneGraphViewMode ToneGraphViewMode { get { return GetValue<ToneGraphViewMode>(TONE_GRAPH_VIEW_MODE_SETTING_KEY); } private set { SetValue(TONE_GRAPH_VIEW_MODE_SETTING_KEY, value); } }
        public bool ShowMaskingTableAc { get { return GetValue<bool>("ShowMaskingTableAc"); } private set { SetValue("ShowMaskingTableAc", value); } }
        public bool ShowTinnitusData { get { return GetValue<bool>("ShowTinnitusData"); } private set { SetValue("ShowTinnitusData", value); } }
        public bool ShowMaskingTableBc { get { return GetValue<bool>("ShowMaskingTableBc"); } private set { SetValue("ShowMaskingTableBc", value); } }
        public bool ShowMaskingTableSf { get { return GetValue<bool>("ShowMaskingTableSf"); } private set { SetValue("ShowMaskingTableSf", value); } }
        public bool ShowMaskingTableSfAided1 { get { return GetValue<bool>("ShowMaskingTableSfAided1"); } private set { SetValue("ShowMaskingTableSfAided1", value); } }
        public bool ShowMaskingTableSfAided2 { get { return GetValue<bool>("ShowMaskingTableSfAided2"); } private set { SetValue("ShowMaskingTableSfAided2", value); } }
        public string AcUnaidedImagePath { get { return UNAIDED_IMAGEPATH; } }
        public string BcUnaidedImagePath { get { return UNAIDED_IMAGEPATH; } }
        public string SfUnaidedImagePath { get { return UNAIDED_IMAGEPATH; } }
        public string SfAided1ImagePath { get { return AIDED1_IMAGEPATH; } }
        public string SfAided2ImagePath { get { return AIDED2_IMAGEPATH; } }
        public bool ShowCombinedMaskingTable { get { return GetValue<bool>("ShowCombinedMaskingTable"); } private set { SetValue("ShowCombinedMaskingTable", value); } }
        /// <summary>
        /// The actual element size is pushed in from the view. Each setter recomputes GraphHeight
        /// and GraphWidth at once through OverrideGraphSize, so the height and the width may each
        /// trigger a resize.
        /// </summary>
        public double ElementActualHeight { get { return GetValue<double>("ElementActualHeight"); } set { SetValue("ElementActualHeight", value); OverrideGraphSize(); } }
        public double ElementActualWidth { get { return GetValue<double>("ElementActualWidth"); } set { SetValue("ElementActualWidth", value); OverrideGraphSize(); } }
        public double AcMaskingTableHeight { get { return GetValue<double>("AcMaskingTableHeight"); } set { SetValue("AcMaskingTableHeight", value); } }
        public double BcMaskingTableHeight { get { return GetValue<double>("BcMaskingTableHeight"); } set { SetValue("BcMaskingTableHeight", value); } }
        public double SfMaskingTableHeight { get { return GetValue<double>("SfMaskingTableHeight"); } set { SetValue("SfMaskingTableHeight", value); } }
        public double SfAided1MaskingTableHeight { get { return GetValue<double>("SfAided1MaskingTableHeight"); } set { SetValue("SfAided1MaskingTableHeight", value); } }
        public double SfAided2MaskingTableHeight { get { return GetValue<double>("SfAided2MaskingTableHeight"); } set { SetValue("SfAided2MaskingTableHeight", value); } }
        public double GraphHeight { get { return GetValue<double>("GraphHeight"); } private set { SetValue("GraphHeight", value); } }
        public double GraphWidth { get { return GetValue<double>("GraphWidth"); } private set { SetValue("GraphWidth", value); } }
        /// <summary>
        /// Rounded up before storing, then the masking-table width is derived from the gap between
        /// the computed GraphWidth and this measured plot-area width.
        /// </summary>
        public double GraphAreaWidth { get { return GetValue<double>("GraphAreaWidth"); } set { SetValue("GraphAreaWidth", Math.Ceiling(value)); UpdateMaskingTableWidth(); } }

        /// <summary>
        /// Gives the masking table the horizontal space the graph does not use. Example: GraphWidth
        /// 305 and GraphAreaWidth 270.4, stored as 271, leave 34, so MaskingTableWidth becomes 34 -
        /// 1 = 33. A gap of zero or less leaves the previous width unchanged.
        /// </summary>
        private void UpdateMaskingTableWidth()
        {
            var maskingTableWidth = GraphWidth - GraphAreaWidth;
            if(maskingTableWidth > 0)
            {
                MaskingTableWidth = (Math.Floor(maskingTableWidth) - 1);
            }
        }
        /// <summary>
        /// The setter rounds up again, so fractional widths always grow to the next whole unit.
        /// </summary>
        public double MaskingTableWidth { get { return GetValue<double>("MaskingTableWidth"); } set { SetValue("MaskingTableWidth", Math.Ceiling(value)); } }
        public int CartesianAxis { get { return GetValue<int>("CartesianAxis"); } private set { SetValue("CartesianAxis", value); } }
        public string EarCaption { get { return GetValue<string>("EarCaption"); } private set { SetValue("EarCaption", value); } }
        public bool UseWysiwygSetting { get { return GetValue<bool>("UseWysiwygSetting"); } set { SetValue("UseWysiwygSetting", value); } }
        public string YAxisUnits { get { return GetValue<string>("YAxisUnits"); } private set { SetValue("YAxisUnits", value); } }
        public string XAxisUnits { get { return GetValue<string>("XAxisUnits"); } private set { SetValue("XAxisUnits", value); } }
        /// <summary>
        /// Nullable because it comes from GetPreferredValue. Only an explicit true widens the
        /// pediatric axis to include 6000 Hz.
        /// </summary>
        public bool? IsPediatric6HzVisible { get { return GetValue<bool?>("IsPediatric6HzVisible"); } private set { SetValue("IsPediatric6HzVisible", value); } }
        public bool IsSDTVisible { get { return GetValue<bool>("IsSDTVisible"); } private set { SetValue("IsSDTVisible", value); } }
        /// <summary>
        /// Main graph layers. UpdateData clears this collection and the six below on every refresh
        /// and refills them, so each layer lives only until the next data or configuration update.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series { get; private set; }
        /// <summary>
        /// Speech threshold lines shown in the pediatric SDT column. Only GetAndAddPediatricSeries
        /// fills it.
        /// </summary>
        public ObservableCollection<IGraphLayer> SdtSeries { get; private set; }
        /// <summary>
        /// One collection per masking-table row. UpdateMaskingTableOneEar fills them only for the
        /// non-historic audiogram in Monaural or SideBySide mode, and only when the matching static
        /// setting is true.
        /// </summary>
        public ObservableCollection<IGraphLayer> AcMaskingSeries { get; private set; }
        public ObservableCollection<IGraphLayer> BcMaskingSeries { get; private set; }
        public ObservableCollection<IGraphLayer> SfMaskingSeries { get; private set; }
        public ObservableCollection<IGraphLayer> SfAided1MaskingSeries { get; private set; }
        public ObservableCollection<IGraphLayer> SfAided2MaskingSeries { get; private set; }

        /// <summary>
        /// Y positions of the masking-table rows in the 0 to 20 table range: right ear at 5, left
        /// ear at 15, and a single combined row at 10. The combined value is also reused as an
        /// extra 10 added to letter and ambient-noise symbol sizes, and as the default letter size.
        /// </summary>
        private const double MASKING_INTENSITY_RIGHT = 5;
        private const double MASKING_INTENSITY_LEFT = 15;
        private const double MASKING_INTENSITY_COMBINED = 10;
        /// <summary>
        /// Size given to the scatter layer that holds the masking-value text.
        /// </summary>
        private const double MASKING_VALUE_TEXT_SIZE = 7;

        /// <summary>
        /// Mutable layout sizes exposed through MinWidth, MinHeight, OriginalWidth and
        /// OriginalHeight. UpdatePediatricData overwrites them on each pediatric update, and
        /// OverrideGraphSize falls back to MIN_HEIGHT and MIN_WIDTH when the element has no
        /// measured size.
        /// </summary>
        private double MASKING_TABLE_Y_AXIS_MAX = 20;
        private double MIN_HEIGHT = 220;
        private double MIN_WIDTH = 220;
        private double Original_HEIGHT = 420;
        private double Original_WIDTH = 330;
        /// <summary>
        /// Space reserved for the axes. GetSizeForFixedAspectRatio subtracts 20 + 5 from both the
        /// width and the height before it fits the aspect ratio.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private readonly List<OffSetPoint> _offSetPoints = new List<OffSetPoint>();
        private readonly NorsaVel.Utilities.EnumResourceProvider<AudiogramAidedCondition> audConditionResourceProvider = new NorsaVel.Utilities.EnumResourceProvider<AudiogramAidedCondition>(typeof(ToneStringResource));
        private readonly NorsaVel.Utilities.EnumResourceProvider<AudiogramTransducerType> audTransducerResourceProvider = new NorsaVel.Utilities.EnumResourceProvider<AudiogramTransducerType>(typeof(ToneStringResource));

        private IToneCfgModelRepository<ViewSettingsCategory> _tonecfgRepository;
        /// <summary>
        /// Presentation points of the current audiogram, collected in UpdateData before its curves
        /// are drawn. GetOffsetSpaceStatus compares each new symbol with these points to detect
        /// symbols drawn at the same frequency and level.
        /// </summary>
        private List<PresentationPoint> _graphPoints = new List<PresentationPoint>();
        private IReflexThresholdSymbolProvider _reflexThresholdSymbolProvider;
        /// <summary>
        /// Defaults are set in the constructor. ParseSettings passes the current value as the
        /// fallback, so if a setting later disappears, the last parsed size is kept instead of the
        /// constructor default.
        /// </summary>
        private double _symbolSize;
        private double _pictureSize;
        private double _letterSize;
        private ToneGraphFrequencyRange _frequencyRange;
        /// <summary>
        /// Tri-state visibility flags taken from settings or the overlay configuration. Null means
        /// not configured, and each use treats anything but true as hidden.
        /// </summary>
        private bool? _showSpeechBanana;
        private bool? _showPicture;
        private bool? _showSeverity;
        private bool? _showSpeechLetters;
        private bool? _showMaskingTableAcStaticSetting;
        private bool? _showMaskingTableBcStaticSetting;
        private bool? _showMaskingTableSfStaticSetting;
        private bool? _showMaskingTableSfAided1StaticSetting;
        private bool? _showMaskingTableSfAided2StaticSetting;
        private bool? _showHistoric;
        private bool? _showReflexThreshould;
        /// <summary>
        /// Chooses whose test supplies a masking row. Only MaskingEarGraph keeps the graph's ear;
        /// null or any other value makes GetEarByMaskingTablePlacement swap left and right.
        /// </summary>
        private MaskingEarPlacement? _maskingTablePlacement;
        private IToneConfiguration _toneConfiguration;
        private IPediatricConfiguration _pediatricConfiguration;
        private IGlobalConfiguration _globalConfiguration;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private ILogger _logger;
        private IMessenger _messenger;
        private IToneRepository _repository;
        private IToneAudiogramSymbolProvider _toneAudiogramSymbolProvider;
        private ITinnitusSymbolProvider _tinnitusSymbolProvider;
        private ISeverityPoints _severityOverlayBoundaries;
        private IToneAudiogramAxisPictureProvider _toneAudiogramAxisPictureProvider;
        /// <summary>
        /// Test filters derived by ParseTransducerAndConditions. When the matching include-all flag
        /// is true, the value is ignored. A null _conditions means only unaided tests pass, and
        /// Aid(1) or Aid(2) selects aided tests by aid number.
        /// </summary>
        private TransducerType _transducer;
        private Aid _conditions;
        private bool _includeAllConditions;
        private bool _includeAllTrasducer;
        /// <summary>
        /// Last settings object received. ParseSettings reads it without a null check, so the
        /// configuration-event paths that call ParseSettings expect Initialize or SettingsUpdated
        /// to have run first.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private ITinnitusRepository _tinnitusRepository;
        private ITinnitusConfiguration _tinnitusConfiguration;
        private IReflexController _reflexController;
        private AudiogramFilter _audiogramTypeFilter;
        /// <summary>
        /// UseWysiwygSetting is true only when the print condition prefers WYSIWYG and the template
        /// does not opt out. _preferWysiwyg also goes to the symbol provider on its own, even when
        /// the opt-out is set.
        /// </summary>
        private bool _ignoreWysiwyg;
        private bool _preferWysiwyg;
        private GraphType _graphType;

        /// <summary>
        /// Stores the dependencies, resolves the optional reflex and tone configuration services
        /// lazily, loads configuration, creates the layer collections and standard axes, then
        /// subscribes to data and configuration events. The collections exist before any updater or
        /// messenger registration, so an early callback into UpdateData finds them ready.
        /// </summary>
        public ToneAudiogramGraphViewModel(ICurrentToneController audiogramController, ICurrentSpeechController currentSpeechController, IToneRepository repository, IGUIMessenger messenger,
            IToneAudiogramSymbolProvider toneAudiogramSymbolProvider, IToneAudiogramAxisPictureProvider toneAudiogramAxisPictureProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger,
            ICurrentTinnitusController currentTinnitusController, ITinnitusRepository tinnitusRepository, ITinnitusSymbolProvider tinnitusSymbolProvider, ILazyResolve lazyResolver)
        {
            _currentAudiogramController = audiogramController;
            _currentSpeechController = currentSpeechController;
            _messenger = messenger;
            InstanceId = Guid.NewGuid();
            _toneAudiogramSymbolProvider = toneAudiogramSymbolProvider;
            _toneAudiogramAxisPictureProvider = toneAudiogramAxisPictureProvider;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _currentTinnitusController = currentTinnitusController;
            _tinnitusRepository = tinnitusRepository;
            _tinnitusSymbolProvider = tinnitusSymbolProvider;
            // If any resolve throws, the error is logged and that service and any after it stay
            // null. ParseSettings tolerates a null _tonecfgRepository, GetAndAddReflexThreshould
            // returns early without a controller, and the reflex event is subscribed only when the
            // controller resolved.
            try
            {
                _tonecfgRepository = lazyResolver.Resolve<IToneCfgModelRepository<ViewSettingsCategory>>();
                _reflexThresholdSymbolProvider = lazyResolver.Resolve<IReflexThresholdSymbolProvider>();
                _reflexController = lazyResolver.Resolve<IReflexController>();
            }
            catch (Exception)
            {
                _logger.WriteError("Unable to resolve Reflex threshould in tone audiogram.");
            }
            _repository = repository;
            // Starting sizes: 16 for symbols, 20 for pictures and 10 for letters, with the
            // standard frequency range. ParseSettings replaces each one only when its setting is
            // present.
            _symbolSize = 16;
            _pictureSize = 20;
            _letterSize = MASKING_INTENSITY_COMBINED;
            _frequencyRange = ToneGraphFrequencyRange.Standard;
            GetConfiguration();
            Series = new ObservableCollection<IGraphLayer>();
            SdtSeries = new ObservableCollection<IGraphLayer>();
            AcMaskingSeries = new ObservableCollection<IGraphLayer>();
            BcMaskingSeries = new ObservableCollection<IGraphLayer>();
            SfMaskingSeries = new ObservableCollection<IGraphLayer>();
            SfAided1MaskingSeries = new ObservableCollection<IGraphLayer>();
            SfAided2MaskingSeries = new ObservableCollection<IGraphLayer>();
            // Before any settings are parsed, IsPediatric is false and the range is Standard, so
            // the first axes run from 110 to 9000 Hz and from -15 to 125.
            UpdateGraphAxes();
            CartesianAxis = 0;
            // Each updater calls its handler when the controller's selected model changes. All
            // three handlers end in UpdateData.
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentDataChanged, audiogramController);
            _viewModelUpdaterSpeech = new ViewModelUpdater(messenger);
            _viewModelUpdaterSpeech.RegisterUpdatesOnSelectedDataModel<SpeechId>(CurrentDataChanged, currentSpeechController);
            _viewModelUpdaterTinnitus = new ViewModelUpdater(messenger);
            _viewModelUpdaterTinnitus.RegisterUpdatesOnSelectedDataModel<TinnitusId>(this.CurrentTinnitusChanged, currentTinnitusController);
            // Tone and tinnitus configuration events reload any missing configuration and reparse
            // settings. Overlay configuration changes only reload global configuration and trigger
            // a redraw.
            _messenger.Register<ToneConfigurationDataUpdatedEvent>(this, ToneConfigurationUpdated);
            _messenger.Register<SelectedTinnitusTestUpdatedEvent>(this, TinnitusConfigurationUpdated);
            _messenger.Register<OverlayDataConfigurationChangedEvent>(this, GlobalConfigurationUpdated);
            if (_reflexController != null)
            {
                _messenger.Register<ModelContentChangedEvent<ReflexId>>(this, CurrentReflexModelChanged);
            }
            _messenger.Register<ToneSymbolsUpdatedEvent>(this, ToneSymbolsUpdated);
        }

        /// <summary>
        /// Tone, speech and tinnitus selection changes all rebuild the whole graph, because
        /// UpdateData clears every layer collection before drawing.
        /// </summary>
        private void CurrentDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<ToneId> obj)
        {
            UpdateData();
        }

        private void CurrentDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<SpeechId> obj)
        {
            UpdateData();
        }

        public void CurrentTinnitusChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<TinnitusId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Only changes to the reflex model the controller currently reports cause a rebuild.
        /// Content changes of other reflex aggregates are ignored.
        /// </summary>
        private void CurrentReflexModelChanged(ModelContentChangedEvent<ReflexId> ev)
        {
            if (ev.AggregateId == _reflexController.GetCurrentModelId())
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Changed symbol definitions need no settings reparse. Triggering the tone updater redraws
        /// with fresh symbols from the symbol provider.
        /// </summary>
        private void ToneSymbolsUpdated(ToneSymbolsUpdatedEvent e)
        {
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        /// <summary>
        /// GetConfiguration fetches only the models that are still null, so an already loaded model
        /// is kept. ParseSettings then re-derives every setting-dependent value and triggers a
        /// redraw.
        /// </summary>
        private void ToneConfigurationUpdated(ToneConfigurationDataUpdatedEvent configuration)
        {
            GetConfiguration();
            ParseSettings();
        }

        private void TinnitusConfigurationUpdated(SelectedTinnitusTestUpdatedEvent configuration)
        {
            GetConfiguration();
            ParseSettings();
        }

        /// <summary>
        /// GetGlobalConfiguration loads only while the cached global configuration is null.
        /// Overlays are read from the cached object on the redraw that follows.
        /// </summary>
        private void GlobalConfigurationUpdated(OverlayDataConfigurationChangedEvent ev)
        {
            GetGlobalConfiguration();
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        /// <summary>
        /// Adds tinnitus symbols for every stored tinnitus descriptor and highlights one
        /// measurement. That is the timestamp chosen in the tinnitus configuration, or, if none is
        /// chosen, the newest evaluation of the descriptor with the largest key. Descriptors are
        /// ordered by key descending, so FirstOrDefault picks that largest key. Each evaluation
        /// becomes its own pair of scatter layers through AddOneTinnitusEval.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void UpdateTinnitusData()
        {
            if (ShowTinnitusData)
            {
                var tinnitusPoints = _tinnitusRepository.GetDescriptors().OrderByDescending(x => x.Key);
                DateTime? selectedMeasurment = null;

                if (_tinnitusConfiguration.SelectedTinnitusTestTimeStamp.HasValue)
                {
                    selectedMeasurment = _tinnitusConfiguration.SelectedTinnitusTestTimeStamp.Value;
                }
                else
                {
                    var historyTinnitus = tinnitusPoints.FirstOrDefault();
                    // On an empty descriptor list FirstOrDefault returns a default pair whose
                    // Value is null, so no measurement is selected and every evaluation is drawn
                    // as historic.
                    if (historyTinnitus.Value != null)
                    {
                        var tinnitus = _tinnitusRepository.GetReadModel(historyTinnitus.Value).DataSet;
                        // Takes the latest testdate in the descriptor's evaluation list. A null
                        // DataSet skips the lookup, and selectedMeasurment stays null.
                        var evalData = tinnitus?.TinnitusTest.EvaluationList.OrderByDescending(x => x.testdate).FirstOrDefault();
                        if (evalData != null)
                        {
                            selectedMeasurment = evalData.testdate;
                        }
                    }
                }

                // Every descriptor is drawn, the selected one included. The selection only changes
                // which symbol types AddTinnitusSymbols picks for the matching evaluation.
                foreach (var histPoint in tinnitusPoints)
                {
                    var evalList = _tinnitusRepository.GetReadModel(histPoint.Value).DataSet
                        ?.TinnitusTest.EvaluationList;
                    AddOneTinnitusEvalList(evalList, selectedMeasurment);
                }

                if (_currentTinnitusController.CurrentAudiogram != null)
                {
                    var tinnitus = _currentTinnitusController.CurrentAudiogram;
                    var tinnitusTestData = tinnitus.TinnitusTest.EvaluationList;

                    // A date label appears only when a current tinnitus audiogram exists and a
                    // measurement was selected. It uses the short date format "d" of the current
                    // culture.
                    if (selectedMeasurment.HasValue)
                    {
                        var symbol = _tinnitusSymbolProvider.GetDateSymbol(78, 92, selectedMeasurment.Value.ToString("d"));
                        var symbolList = new List<ISymbol> { symbol };
                        // Both percentage converters are on, so the label at 78, 92 sits at a
                        // fixed spot relative to the plot area rather than at a frequency and
                        // level.
                        var textShape = new TextShape() { XAxisUsePercentageConverter = true, YAxisUsePercentageConverter = true };
                        textShape.SetFormatting(Brushes.Black, 12, TextDirections.Horizontal, false);
                        textShape.IsScalable = true;
                        textShape.SetSymbols(symbolList);
                        Series.Add(textShape);
                    }
                }
            }
        }

        /// <summary>
        /// A null list, from a descriptor without a data set, adds nothing.
        /// </summary>
        private void AddOneTinnitusEvalList(IEnumerable<TinnitusEvalData> evalList, DateTime? selectedMeasurment)
        {
            if (evalList != null)
            {
                foreach (var eval in evalList)
                {
                    AddOneTinnitusEval(eval, selectedMeasurment);
                }
            }
        }

        /// <summary>
        /// The evaluation's testdate is compared exactly with the selected timestamp. Left, right
        /// and binaural symbols collect into two lists that become two scatter layers. Pitch and
        /// loudness symbols go into the layer at half the symbol size (8 for the default 16), and
        /// hearing-threshold dots into the layer at a quarter (4).
        /// </summary>
        private void AddOneTinnitusEval(TinnitusEvalData tinnitusEvalData, DateTime? selectedMeasurement)
        {
            var textSymbolsList = new List<ISymbol>();
            var dotSymbolsList = new List<ISymbol>();
            var isSelectedMeasurement = selectedMeasurement.HasValue && selectedMeasurement.Value == tinnitusEvalData.testdate;
            AddTinnitusSymbols(tinnitusEvalData.Left, Ears.Left, isSelectedMeasurement, textSymbolsList, dotSymbolsList);
            AddTinnitusSymbols(tinnitusEvalData.Right, Ears.Right, isSelectedMeasurement, textSymbolsList, dotSymbolsList);
            AddTinnitusSymbols(tinnitusEvalData.Binaural, Ears.Binaural, isSelectedMeasurement, textSymbolsList, dotSymbolsList);
            var tinnitusSymbolSize = GetTinnitusSymbolSize();
            AddScatterSerieLayer(dotSymbolsList, tinnitusSymbolSize);
            AddScatterSerieLayer(textSymbolsList, tinnitusSymbolSize / 2);
        }

        /// <summary>
        /// Skips ears with no data or data that fail IsValid. Missing pitch, loudness, threshold
        /// frequency or threshold level become NaN, and an ear is drawn only when pitch or loudness
        /// is known. The selected measurement gets a current pitch/loudness symbol plus a
        /// hearing-threshold dot, which is requested even if its values are NaN. Any other
        /// measurement gets only a historic pitch/loudness symbol.
        /// </summary>
        private void AddTinnitusSymbols(TinnitusEvalSingle earData, Ears ear, bool selectedMeasurement, ICollection<ISymbol> dotSymbolsList, ICollection<ISymbol> textSymbolsList)
        {
            if (earData != null && earData.IsValid())
            {
                var pitch = earData.PitchMatching != null ? earData.PitchMatching.Frequency : double.NaN;
                var loudness = earData.LoudnessMatching != null ? earData.LoudnessMatching.Level : double.NaN;
                var frec = earData.HearingThreshold != null ? earData.HearingThreshold.Frequency : double.NaN;
                var hearingThreshold = earData.HearingThreshold != null ? earData.HearingThreshold.Level : double.NaN;
                if (!(double.IsNaN(pitch) && double.IsNaN(loudness)))
                {
                    ISymbol symbol = null;
                    if (selectedMeasurement)
                    {
                        symbol = _tinnitusSymbolProvider.GetSymbol(pitch, loudness, TinnitusSymbolType.PitchLoudness, ear);
                        var dot = _tinnitusSymbolProvider.GetSymbol(frec, hearingThreshold, TinnitusSymbolType.HearingThreshold, ear);
                        dotSymbolsList.Add(dot);
                    }
                    else
                    {
                        symbol = _tinnitusSymbolProvider.GetSymbol(pitch, loudness, TinnitusSymbolType.HistoricPitchLoudness, ear);
                    }

                    textSymbolsList.Add(symbol);
                }
            }
        }

        /// <summary>
        /// Loads the global, tone and tinnitus configuration models in that order. Each loader is a
        /// no-op once its model is cached and logs an error while the model is missing.
        /// </summary>
        private void GetConfiguration()
        {
            GetGlobalConfiguration();
            GetToneConfiguration();
            GetTinnitusConfiguration();
        }

        /// <summary>
        /// The header brush is created only on the first successful load, so later header color
        /// changes are not picked up while the cached configuration exists.
        /// </summary>
        private void GetGlobalConfiguration()
        {
            if (_globalConfiguration == null)
            {
                var globalConfig = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
                if (globalConfig != null)
                {
                    _globalConfiguration = globalConfig.GlobalConfiguration;
                    HeaderBackground = new SolidColorBrush(_globalConfiguration.ReportElement.HeaderBackground);
                    return;
                }
                _logger.WriteError("Global configuration model is null.");
            }
        }

        /// <summary>
        /// Tone and pediatric configuration come from the same model. Both are set together or both
        /// stay null.
        /// </summary>
        private void GetToneConfiguration()
        {
            if (_toneConfiguration == null)
            {
                var toneCfg = _configurationRepository.GetConfigurationModel(ToneConfigurationId.UniqueId) as IToneConfigurationModels;
                if (toneCfg != null)
                {
                    _toneConfiguration = toneCfg.ToneConfiguration;
                    _pediatricConfiguration = toneCfg.PediatricConfiguration;
                    return;
                }
                _logger.WriteError("Tone configuration model is null.");
            }
        }

        private void GetTinnitusConfiguration()
        {
            if (_tinnitusConfiguration == null)
            {
                var tinnitusCfg = _configurationRepository.GetConfigurationModel(TinnitusConfigurationId.UniqueId) as ITinnitusConfigurationModel;
                if (tinnitusCfg != null)
                {
                    _tinnitusConfiguration = tinnitusCfg.TinnitusConfiguration;
                    return;
                }
                _logger.WriteError("Tinnitus configuration model is null.");
            }
        }

        /// <summary>
        /// Pediatric mode is read only here, not in SettingsUpdated, so it is fixed for the
        /// element's lifetime. Non-pediatric elements drop the speech controller and use the
        /// default name. ParseSettings may later replace DisplayName with the Bekesy name.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            var pediatricSetting = settings.GetBooleanSetting(PEDIATRIC_SETTINGS_KEY);
            if (pediatricSetting.HasValue && pediatricSetting.Value)
            {
                IsPediatric = true;
                DisplayName = Lang.Name_Pediatric();
            }
            else
            {
                _currentSpeechController = null;
                DisplayName = Lang.Name();
            }
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Keeps the settings for later reparses triggered by configuration or print-condition
        /// events, then derives everything from them.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        /// <summary>
        /// Turns the stored settings into view state. UseWysiwygSetting is computed first because
        /// the filters, overlay flags, placement and 6 kHz option all choose through it. Masking
        /// flags and table heights come before OverrideGraphSize, which subtracts those heights.
        /// Pediatric flags and axes are set before the redraw is triggered.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void ParseSettings()
        {
            ParseShowIFContentSettings(_settings);
            _graphType = SettingParserHelper.ParseEnumSetting<GraphType>(_settings, GRAPH_TYPE_VISIBILITY_SETTING_KEY);
            if (_graphType == GraphType.BekesyAudiogramGraph)
            {
                DisplayName = Lang.Name_Bekesy();
            }
            // Tinnitus display is a plain template switch. With it on, VerifyConditionalDisplay
            // checks tinnitus evaluations instead of tone data.
            ShowTinnitusData = ParseBooleanSetting(TONE_GRAPH_SHOW_TINNITUS_SYMBOL_KEY);
            ToneGraphViewMode = SettingParserHelper.ParseEnumSetting(_settings, TONE_GRAPH_VIEW_MODE_SETTING_KEY, ToneGraphViewMode.BinauralSideBySide);
            _audiogramTypeFilter = SettingParserHelper.ParseEnumSetting(_settings, TONE_GRAPH_AUDIOGRAM_TYPE_FILTER_KEY, AudiogramFilter.ShowAllAudiograms);
            _ignoreWysiwyg = ParseBooleanSetting(TONE_GRAPH_IGNORE_WYSIWYG_KEY);
            // Recomputed here so a template change to the opt-out takes effect without a new print
            // condition.
            UseWysiwygSetting = _preferWysiwyg && !_ignoreWysiwyg;
            ParseTransducerAndConditions();            
            // Each call passes the current field as the fallback, so an absent setting keeps the
            // previously parsed value.
            _symbolSize = SettingParserHelper.ParseDoubleSetting(_settings, TONE_GRAPH_SYMBOL_SIZE_SETTING_KEY, _symbolSize);
            _pictureSize = SettingParserHelper.ParseDoubleSetting(_settings, TONE_GRAPH_PICTURE_SIZE_SETTING_KEY, _pictureSize);
            _letterSize = SettingParserHelper.ParseDoubleSetting(_settings, TONE_GRAPH_LETTER_SIZE_SETTING_KEY, _letterSize);
            _frequencyRange = SettingParserHelper.ParseEnumSetting(_settings, TONE_GRAPH_FREQUENCY_RANGE_SETTING_KEY, _frequencyRange);
            XAxisCaption = _settings.GetTranslatableSetting(TONE_GRAPH_XAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = _settings.GetTranslatableSetting(TONE_GRAPH_YAXIS_CAPTION_SETTING_KEY);
            _showMaskingTableAcStaticSetting = _settings.GetBooleanSetting(TONE_GRAPH_MASKING_TABLE_AC_SETTING_KEY);
            _showMaskingTableBcStaticSetting = _settings.GetBooleanSetting(TONE_GRAPH_MASKING_TABLE_BC_SETTING_KEY);
            _showMaskingTableSfStaticSetting = _settings.GetBooleanSetting(TONE_GRAPH_MASKING_TABLE_SF_SETTING_KEY);
            _showMaskingTableSfAided1StaticSetting = _settings.GetBooleanSetting(TONE_GRAPH_MASKING_TABLE_SF_AIDED1_SETTING_KEY);
            _showMaskingTableSfAided2StaticSetting = _settings.GetBooleanSetting(TONE_GRAPH_MASKING_TABLE_SF_AIDED2_SETTING_KEY);
            // A masking row is shown only for an explicit true; null or false hide it.
            ShowMaskingTableAc = _showMaskingTableAcStaticSetting.HasValue && _showMaskingTableAcStaticSetting.Value;
            ShowMaskingTableBc = _showMaskingTableBcStaticSetting.HasValue && _showMaskingTableBcStaticSetting.Value;
            ShowMaskingTableSf = _showMaskingTableSfStaticSetting.HasValue && _showMaskingTableSfStaticSetting.Value;
            ShowMaskingTableSfAided1 = _showMaskingTableSfAided1StaticSetting.HasValue && _showMaskingTableSfAided1StaticSetting.Value;
            ShowMaskingTableSfAided2 = _showMaskingTableSfAided2StaticSetting.HasValue && _showMaskingTableSfAided2StaticSetting.Value;
            _showHistoric = _settings.GetBooleanSetting(TONE_GRAPH_SHOW_HISTORIC_DATA_KEY);
            _showReflexThreshould = _settings.GetBooleanSetting(TONE_GRAPH_SHOW_REFLEX_THRESHOULDS_KEY);
            // Null when the configuration repository could not be resolved or has no read model.
            // GetPreferredValue then receives null for the configuration side of each overlay
            // flag.
            var overlayConfig = _tonecfgRepository?.GetReadModel(ToneConfigurationId.UniqueId)?.OverlayConfiguration;
            _showSpeechBanana = AudConfiguration.GetPreferredValue(overlayConfig?.SpeechBananaVisibility, _settings.GetBooleanSetting(TONE_GRAPH_SPEECH_BANANA_SETTING_KEY), UseWysiwygSetting);
            _showPicture = AudConfiguration.GetPreferredValue(overlayConfig?.PicturesVisibility, _settings.GetBooleanSetting(TONE_GRAPH_PICTURE_SETTING_KEY), UseWysiwygSetting);
            _showSeverity = AudConfiguration.GetPreferredValue(overlayConfig?.SeverityVisibility, _settings.GetBooleanSetting(TONE_GRAPH_SEVERITY_SETTING_KEY), UseWysiwygSetting);
            _showSpeechLetters = AudConfiguration.GetPreferredValue(overlayConfig?.SpeechLettersVisibility, _settings.GetBooleanSetting(TONE_GRAPH_SPEECH_LETTERS_SETTING_KEY), UseWysiwygSetting);
            // Placement is parsed only when the setting string is non-empty. Otherwise
            // localPlacement stays null and the configured placement is passed with a null
            // template value.
            MaskingEarPlacement? localPlacement = null;
            if (!string.IsNullOrEmpty(_settings.GetStringSetting(MaskingTablePlacementKey)))
            {
                localPlacement = SettingParserHelper.ParseEnumSetting(_settings, MaskingTablePlacementKey, MaskingEarPlacement.TestEarGraph);
            }
            _maskingTablePlacement = AudConfiguration.GetPreferredValue(_toneConfiguration?.MaskingEarPlacement, localPlacement, UseWysiwygSetting);
            // Needs _toneConfiguration loaded, because GetBrushFromWysywygConfiguration reads it
            // without a null check.
            ConfigureAmbientNoiseColor();
            // Severity boundaries are rebuilt only while severity is shown. When hidden, the last
            // boundaries stay in the field, but GetAndAddSeverityToSeries draws nothing.
            if (_showSeverity.HasValue && _showSeverity.Value)
            {
                _severityOverlayBoundaries = new SeverityOverlayPoints(_settings.GetComplexXmlSetting<SeverityOverlayBoundary[]>(TONE_GRAPH_SEVERITY_OVERLAY_SETTING_KEY));
            }
            // Both binaural modes use a two-row masking table (right and left), and monaural modes
            // use one row.
            ShowCombinedMaskingTable = ToneGraphViewMode == ToneGraphViewMode.BinauralSideBySide || ToneGraphViewMode == ToneGraphViewMode.BinauralOverlaid;
            // Height per masking table: 30 when shown in a binaural mode, 15 when shown in a
            // monaural mode, 0 when hidden. Example: AC and BC shown in BinauralSideBySide take 60
            // of the element height.
            AcMaskingTableHeight = ShowMaskingTableAc ? ShowCombinedMaskingTable ? 30 : 15 : 0;
            BcMaskingTableHeight = ShowMaskingTableBc ? ShowCombinedMaskingTable ? 30 : 15 : 0;
            SfMaskingTableHeight = ShowMaskingTableSf ? ShowCombinedMaskingTable ? 30 : 15 : 0;
            SfAided1MaskingTableHeight = ShowMaskingTableSfAided1 ? ShowCombinedMaskingTable ? 30 : 15 : 0;
            SfAided2MaskingTableHeight = ShowMaskingTableSfAided2 ? ShowCombinedMaskingTable ? 30 : 15 : 0;
            ParsePediatricSettings();
            EarCaption = GetEarCaption();
            UpdateGraphAxes();
            _viewModelUpdater.TriggerUpdate<ToneId>();
            // Runs after the heights above, since the available graph height is the element height
            // minus all five masking-table heights.
            OverrideGraphSize();
            // The value passes through -1 and back to 0, so it changes twice even when it was
            // already 0.
            CartesianAxis = -1;
            CartesianAxis = 0;
        }

        /// <summary>
        /// The SDT column is a plain template switch. The 6 kHz option is chosen between the
        /// pediatric configuration and the template value according to UseWysiwygSetting.
        /// </summary>
        private void ParsePediatricSettings()
        {
            IsSDTVisible = ParseBooleanSetting(TONE_GRAPH_SHOW_SDT_KEY);

            IsPediatric6HzVisible = AudConfiguration.GetPreferredValue(_pediatricConfiguration?.Enable6kHz, _settings.GetBooleanSetting(TONE_GRAPH_SHOW_6HZ_KEY), UseWysiwygSetting);
        }

        /// <summary>
        /// Treats a missing setting as false.
        /// </summary>
        private bool ParseBooleanSetting(string settingKey)
        {
            var booleanSetting = _settings.GetBooleanSetting(settingKey);
            return booleanSetting.HasValue && booleanSetting.Value;
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // Convert.ToBoolean on a boxed null returns false, so a missing show-if-content
            // setting disables hiding.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }
        
        /// <summary>
        /// Rebuilds every layer from scratch. Overlays come first, then historic audiograms,
        /// tinnitus, the current audiogram with its masking tables, pediatric speech thresholds,
        /// and finally reflex thresholds. Layers are appended to the collections in this order.
        /// </summary>
        private void UpdateData()
        {
            Series.Clear();
            SdtSeries.Clear();
            AcMaskingSeries.Clear();
            BcMaskingSeries.Clear();
            SfMaskingSeries.Clear();
            SfAided1MaskingSeries.Clear();
            SfAided2MaskingSeries.Clear();
            // _graphPoints is filled only at the current-audiogram step below, after historic
            // curves are drawn. Historic symbols therefore always find it empty and get
            // SpaceStatus.Normal.
            _graphPoints.Clear();
            GetAndAddOverlaysToSeries();

            if (_showHistoric.HasValue && _showHistoric.Value)
            {
                // Descriptors sorted by key ascending get indexes from count-1 down to 0. With
                // three descriptors k1, k2 and k3, the indexes are 2, 1 and 0. k3 at index 0 is
                // skipped, k1 uses historic color 1 and k2 uses color 0. Each index is passed to
                // the AudiogramSelection check.
                var allAudiograms = _repository.GetDescriptors();
                var descSetCount = allAudiograms.Count();
                var audiogramIx = descSetCount - 1;

                foreach (var histPoint in allAudiograms.OrderBy(x => x.Key))
                {
                    if ((audiogramIx > 0) && _toneConfiguration.AudiogramSelection.ShowAudiogram(audiogramIx)) //Starting at 1
                    {
                        var tone = _repository.GetReadModel(histPoint.Value).Audiogram;
                        if (tone != null)
                        {
                            // The lambda captures audiogramIx, but UpdateOneAudiogram calls it
                            // before the decrement below, so it sees this iteration's index.
                            UpdateOneAudiogram(tone, x => GetHistoricColor(audiogramIx - 1), true);
                        }
                    }
                    audiogramIx--;
                }
            }

            // Tinnitus symbols are added only on non-pediatric graphs.
            if(!IsPediatric && ShowTinnitusData)
            {
                UpdateTinnitusData();
            }

            // For this audiogram DrawToneTestCurve takes line colors from symbol appearance, so
            // these fixed ear colors only reach layers through their null dash arrays, the
            // fallback for dash patterns.
            if (_currentAudiogramController.CurrentAudiogram != null &&_currentAudiogramController.CurrentAudiogram.Audiogram != null
                && _toneConfiguration.AudiogramSelection.ShowAudiogram(0)) //Not historic audiogram
            {
                _graphPoints.AddRange(GetAllPointsForAudiogram(_currentAudiogramController.CurrentAudiogram.Audiogram));
                UpdateOneAudiogram(_currentAudiogramController.CurrentAudiogram.Audiogram, x => {
                    switch (x)
                    {
                        case Ears.Binaural:
                            return new CurveStyle(Brushes.Black, null);
                        case Ears.Left:
                            return new CurveStyle(Brushes.Blue, null);
                        case Ears.Right:
                            return new CurveStyle(Brushes.Red, null); 
                        default:
                            return new CurveStyle(Brushes.Gray, null); 
                    }
                }, false);
            }
            // UpdatePediatricData also resets pediatric axes and layout sizes on each update. The
            // binaural curves are added here without the ShowAudiogram(0) or audiogram-type checks
            // applied above.
            if (IsPediatric)
            {
                UpdatePediatricData();
                if (_currentAudiogramController.CurrentAudiogram != null && _currentAudiogramController.CurrentAudiogram.Audiogram != null)
                {
                    GetAndAddBinauralCurvesToSeries(_currentAudiogramController.CurrentAudiogram.Audiogram);
                }
            }

            // Reflex thresholds are drawn only when the template asks for them and a reflex
            // controller was resolved.
            if (_showReflexThreshould.HasValue && _showReflexThreshould.Value)
            {
                GetAndAddReflexThreshould();
            }
        }

        /// <summary>
        /// Collects presentation points for overlap detection, using the same ear choice as the
        /// view mode. SideBySide takes left, right and binaural, and the other modes take the
        /// single ear from GetEar. Pediatric graphs add the binaural points once more.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private IList<PresentationPoint> GetAllPointsForAudiogram(Tone audiogram)
        {
            var listOfPoints = new List<PresentationPoint>();

            var currentGraphviewMode = ToneGraphViewMode;
            switch (currentGraphviewMode)
            {
                case ToneGraphViewMode.BinauralSideBySide:
                    {
                        listOfPoints.AddRange(GetPointsOneAudiogramOneEar(audiogram, Ears.Left));
                        listOfPoints.AddRange(GetPointsOneAudiogramOneEar(audiogram, Ears.Right));
                        listOfPoints.AddRange(GetPointsOneAudiogramOneEar(audiogram, Ears.Binaural));
                        break;
                    }
                default:
                    {
                        listOfPoints.AddRange(GetPointsOneAudiogramOneEar(audiogram, GetEar(ToneGraphViewMode)));
                        break;
                    }
            }
            if (IsPediatric)
            {
                listOfPoints.AddRange(GetPointsOneAudiogramOneEar(audiogram, Ears.Binaural));
            }
            return listOfPoints;
        }

        /// <summary>
        /// Applies the same ear, aid and transducer filter as GetAndAddCurvesToSeries, so overlap
        /// detection sees the points that end up drawn. Bone conduction tests are flagged as a
        /// bone-vibrator special case.
        /// </summary>
        private IList<PresentationPoint> GetPointsOneAudiogramOneEar(Tone toneAudiogram, Ears ear)
        {
            var list = new List<PresentationPoint>();
            foreach (var test in toneAudiogram.Tests.Where(x => {
                if (x.Conditions.TargetEar == ear)
                {
                    // An aid matches when all conditions are included, or both the filter and the
                    // test are unaided, or both aid numbers are equal. With filter Aid(1), a test
                    // with Aid(1) passes and an unaided test fails.
                    if (_includeAllConditions || (_conditions == null && x.Conditions.Aid == null) || (_conditions != null && x.Conditions.Aid != null && x.Conditions.Aid.Number.Equals(_conditions.Number)))
                    {
                        return (_includeAllTrasducer || x.Conditions.TransducerType == _transducer);
                    }
                }
                return false;
            }))
            {
                var specialCase = test.Conditions.TransducerType == TransducerType.BC ? SpecialCase.BoneVibrator : SpecialCase.None;
                list.AddRange(GetTestCurvePresentationPoints(test, specialCase));
            }
            return list;
        }

        [SuppressMessage("Microsoft.Maintainability", "*")]
        private IEnumerable<PresentationPoint> GetTestCurvePresentationPoints(ToneTest test, SpecialCase specialCase)
        {
            var points = new List<PresentationPoint>();
            MeasurementConditions conditions = test.Conditions;
            bool presentInBsa = _toneConfiguration.BsaConfiguration.PresentInBsaMode.HasValue && _toneConfiguration.BsaConfiguration.PresentInBsaMode.Value;
            foreach (TonePoint dataPoints in test.Points.Where(IsDataPointWithData))
            {
                bool hasPrimaryAndSecondary = dataPoints.SecondaryIntensity != null && !double.IsNaN(dataPoints.SecondaryIntensity.Level);
                bool couldBeMerged = hasPrimaryAndSecondary && dataPoints.Intensity.Level == dataPoints.SecondaryIntensity.Level;                
                // A secondary point is added unless BSA mode is on, both levels are equal, and the
                // test is not bone conduction. Example: primary 40 and secondary 40 with BSA on
                // for AC give one merged point. The same values on BC, or levels 40 and 45, give
                // two points.
                if (hasPrimaryAndSecondary && (!presentInBsa || !couldBeMerged || specialCase != SpecialCase.None))
                {                    
                    var secondarySymbol = PresentationPoint.CreateBsa(conditions, dataPoints, specialCase, presentInBsa);
                    points.Add(secondarySymbol);
                }
                var symbol = PresentationPoint.Create(conditions, dataPoints, couldBeMerged, specialCase, presentInBsa);
                points.Add(symbol);
            }
            return points;
        }

        /// <summary>
        /// Pediatric axes start at 200 Hz with ticks from 250 to 4k. The maximum is 7500 with a
        /// 6000 minor tick when 6 kHz is enabled, and 5500 otherwise. Layout sizes depend on the
        /// SDT column: 320x361 with a minimum width of 260 when it is shown, 315x280 with 230 when
        /// it is not.
        /// </summary>
        private void UpdatePediatricData()
        {
            XAxisMin = 200;
            if (!IsSDTVisible)
            {
                Original_WIDTH = 315;
                Original_HEIGHT = 280;
                MIN_WIDTH = 230;
            }
            else
            {
                Original_HEIGHT = 361;
                Original_WIDTH = 320;
                MIN_WIDTH = 260;
            }
            XAxisMajorTicks = new ObservableCollection<DynamicTick>()
            {
                    new DynamicTick(250, "250", string.Empty),
                    new DynamicTick(500, "500", string.Empty),
                    new DynamicTick(1000, "1k", string.Empty),
                    new DynamicTick(2000, "2k", string.Empty),
                    new DynamicTick(4000, "4k", string.Empty)
            };
            if (IsPediatric6HzVisible.HasValue && IsPediatric6HzVisible.Value)
            {
                XAxisMax = 7500;
                XAxisMinorTicks = new DoubleCollection() { 750, 1500, 3000, 6000 };
            }
            else
            {
                XAxisMax = 5500;
                XAxisMinorTicks = new DoubleCollection() { 750, 1500, 3000 };
            }
            // BinauralOverlaid adds no left or right series here. Binaural and Unknown speech
            // tests are added in every mode.
            switch (ToneGraphViewMode)
            {
                case ToneGraphViewMode.MonauralLeft:                                    
                    GetAndAddPediatricSeries(Ears.Left);
                    break;
                case ToneGraphViewMode.MonauralRight:                    
                    GetAndAddPediatricSeries(Ears.Right);
                    break;
                case ToneGraphViewMode.BinauralSideBySide:                    
                    GetAndAddPediatricSeries(Ears.Left);
                    GetAndAddPediatricSeries(Ears.Right);
                    break;
            }
            GetAndAddPediatricSeries(Ears.Binaural);
            GetAndAddPediatricSeries(Ears.Unknown);
        }
        
        /// <summary>
        /// Draws speech threshold tests for one ear in the SDT column, each as its own line layer.
        /// Every point is placed at a fixed 1000 Hz with its hearing level, so the SDT axis shows
        /// only levels. Does nothing unless pediatric mode kept the speech controller and it has a
        /// current audiogram.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void GetAndAddPediatricSeries(Ears selectedEar)
        {
            if (_currentSpeechController != null && _currentSpeechController.CurrentAudiogram != null)
            {
                var icons = new List<ISymbol>();
                var audiogramTest = _currentSpeechController.CurrentAudiogram.Tests
                    .Where(x => x.Conditions.TargetEar == selectedEar &&
                                x.Conditions.SpeechTestType == SpeechTestType.ThresholdTest);
                // Declared outside the loop, so a test without points reuses the color of the
                // previous test, or null for the first one.
                SolidColorBrush symbolColor = null;
                foreach (var speechTest in audiogramTest)
                {
                    icons = new List<ISymbol>();
                    foreach (var point in speechTest.Points)
                    {
                        PresentationPoint tonePoint = new PresentationPoint(selectedEar, 1000,
                            point.Intensity.Level, false, Response.Ok, speechTest.Conditions.Transducer.Type,
                            LevelType.HearingLevel, speechTest.Conditions.Aid, false, false);
                        var icon = GetSymbol(tonePoint, false, _symbolSize, _symbolSize);
                        icons.Add(icon);
                    }
                    //it is used the color of the first point because of default symbols - it is used the same color as TDH on 
                    //tndh we have two points with different colors
                    var firstSpeechPoint = speechTest.Points.FirstOrDefault();
                    if(firstSpeechPoint != null)
                    {
                        symbolColor = GetSymbolColor(GetPresentationPoint(selectedEar, firstSpeechPoint, speechTest));
                    }
                    
                    var ls = new LineShape();
                    ls.SetFormatting(symbolColor, 0, 12, null);
                    ls.SetLine(icons);
                    SdtSeries.Add(ls);
                }
            }
        }

        private PresentationPoint GetPresentationPoint(Ears selectedEar, SpeechPoint speechPoint,
            SpeechTest speechTest)
        {
            var tonePoint = new PresentationPoint(selectedEar, 1000,
                speechPoint.Intensity.Level, false, Response.Ok, speechTest.Conditions.Transducer.Type, LevelType.HearingLevel,
                speechTest.Conditions.Aid, false, false);
            return tonePoint;
        }

        /// <summary>
        /// Falls back to black when the provider has no appearance for the point.
        /// </summary>
        private SolidColorBrush GetSymbolColor(PresentationPoint point)
        {
            var symbolAppearance = _toneAudiogramSymbolProvider.GetSymbolAppearance(point, _preferWysiwyg);
            if (symbolAppearance != null)
            {
                return new SolidColorBrush(symbolAppearance.SymbolColor);
            }
            return Brushes.Black;
        }

        /// <summary>
        /// Left is blue, right is red, and binaural or anything else is black. Reflex thresholds
        /// use these colors.
        /// </summary>
        public Brush ToEarDefaultColor(Ears ear)
        {
            switch (ear)
            {
                case Ears.Left:
                    return Brushes.Blue;
                case Ears.Right:
                    return Brushes.Red;
                case Ears.Binaural:
                    return Brushes.Black;
                default:
                    return Brushes.Black;
            }
        }

        /// <summary>
        /// Historic curves default to gray with a 2-2 dash. With configured colors, the index wraps
        /// by modulo. Example: three colors and index 4 give entry 1. The configured dash replaces
        /// the default only when it is set.
        /// </summary>
        private CurveStyle GetHistoricColor(int colorIx)
        {
            var retWl = new CurveStyle(Brushes.Gray, new DoubleCollection { 2.0, 2.0 });
            if ((_toneConfiguration != null) && (_toneConfiguration.HistoricAudiogramColors != null) && (_toneConfiguration.HistoricAudiogramColors.Count > 0))
            {
                colorIx = colorIx % _toneConfiguration.HistoricAudiogramColors.Count;

                retWl.Brush = _toneConfiguration.HistoricAudiogramColors.ToList()[colorIx].LayerColor;
                if(_toneConfiguration.HistoricAudiogramColors.ToList()[colorIx].LayerDashStyle != null)
                {
                    retWl.DashArray = _toneConfiguration.HistoricAudiogramColors.ToList()[colorIx].LayerDashStyle.Dashes;
                }
            }
            return retWl;
        }

        /// <summary>
        /// Skips the audiogram when the type filter rejects it. Monaural modes draw one ear plus
        /// binaural curves. BinauralOverlaid draws only binaural ambient noise and binaural curves.
        /// SideBySide draws both ears, binaural curves, and then masking tables unless the
        /// audiogram is historic. Other view modes draw nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void UpdateOneAudiogram(Tone toneAudiogram, Func<Ears, CurveStyle> brushProvider, bool isHistoric = false)
        {
            if (AudiogramIsInFilter(toneAudiogram))
            {
                switch (ToneGraphViewMode)
                {
                    case ToneGraphViewMode.MonauralLeft:
                        UpdateOneAudiogramOneEar(toneAudiogram, Ears.Left, brushProvider(Ears.Left), isHistoric);
                        GetAndAddBinauralCurvesToSeries(toneAudiogram);
                        break;
                    case ToneGraphViewMode.MonauralRight:
                        UpdateOneAudiogramOneEar(toneAudiogram, Ears.Right, brushProvider(Ears.Right), isHistoric);
                        GetAndAddBinauralCurvesToSeries(toneAudiogram);
                        break;
                    case ToneGraphViewMode.BinauralOverlaid:
                        if (IsAmbientNoiseDataPresent(toneAudiogram, Ears.Binaural))
                        {
                            if (GetAndAddAmbientNoiseToSeries(toneAudiogram, Ears.Binaural))
                            {
                                AddAmbietNoiseOkSerieLayer();
                            }
                        }
                        GetAndAddBinauralCurvesToSeries(toneAudiogram);
                        break;
                    case ToneGraphViewMode.BinauralSideBySide:
                        // The OK picture appears once, and only when at least one ear had ambient
                        // noise data and every ear with data evaluated as OK.
                        bool ambientNoiseIsOk = true;
                        var hasAmbientNoiseToShow = false;
                        if (IsAmbientNoiseDataPresent(toneAudiogram, Ears.Left))
                        {
                            ambientNoiseIsOk = GetAndAddAmbientNoiseToSeries(toneAudiogram, Ears.Left);
                            hasAmbientNoiseToShow = true;
                        }
                        if (IsAmbientNoiseDataPresent(toneAudiogram, Ears.Right))
                        {
                            // The call comes before && so the right ear's noise layers are added
                            // even when the left ear already failed.
                            ambientNoiseIsOk = GetAndAddAmbientNoiseToSeries(toneAudiogram, Ears.Right) && ambientNoiseIsOk;
                            hasAmbientNoiseToShow = true;
                        }
                        if (hasAmbientNoiseToShow && ambientNoiseIsOk)
                        {
                            AddAmbietNoiseOkSerieLayer();
                        }
                        GetAndAddCurvesToSeries(toneAudiogram, Ears.Left, brushProvider(Ears.Left), isHistoric);
                        GetAndAddCurvesToSeries(toneAudiogram, Ears.Right, brushProvider(Ears.Right), isHistoric);
                        GetAndAddBinauralCurvesToSeries(toneAudiogram);

                        //Not draw masking for historic 
                        if (isHistoric)
                        {
                            return;
                        }
                        UpdateMaskingTableOneEar(toneAudiogram, Ears.Right);
                        UpdateMaskingTableOneEar(toneAudiogram, Ears.Left);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the monaural modes to their ear and BinauralOverlaid to binaural. SideBySide and
        /// unknown modes give Ears.Unknown, which matches no test's target ear in the point
        /// filters.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private Ears GetEar(ToneGraphViewMode viewMode)
        {
            switch (viewMode)
            {
                case ToneGraphViewMode.MonauralLeft:
                    return Ears.Left;
                case ToneGraphViewMode.MonauralRight:
                    return Ears.Right;
                case ToneGraphViewMode.BinauralOverlaid:
                    return Ears.Binaural;
                case ToneGraphViewMode.BinauralSideBySide:
                default:
                    return Ears.Unknown;
            }
        }

        private enum MaskingTablePlacement
        {
            TestEarGraph,
            MaskingEarGraph
        }

        /// <summary>
        /// Builds the five masking rows for one graph ear. AC, BC and unaided SF pass a null aid,
        /// so they match only unaided tests. The aided sound-field rows pass Aid(1) and Aid(2).
        /// Each row is skipped unless its static setting is true.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void UpdateMaskingTableOneEar(Tone toneAudiogram, Ears ear)
        {
            GetAndAddMaskingPointsToSeries(_showMaskingTableAcStaticSetting.HasValue && _showMaskingTableAcStaticSetting.Value, toneAudiogram, ear, TransducerType.AC, null, AcMaskingSeries);
            GetAndAddMaskingPointsToSeries(_showMaskingTableBcStaticSetting.HasValue && _showMaskingTableBcStaticSetting.Value, toneAudiogram, ear, TransducerType.BC, null, BcMaskingSeries);
            GetAndAddMaskingPointsToSeries(_showMaskingTableSfStaticSetting.HasValue && _showMaskingTableSfStaticSetting.Value, toneAudiogram, ear, TransducerType.SoundField, null, SfMaskingSeries);
            GetAndAddMaskingPointsToSeries(_showMaskingTableSfAided1StaticSetting.HasValue && _showMaskingTableSfAided1StaticSetting.Value, toneAudiogram, ear, TransducerType.SoundField, new Aid(1), SfAided1MaskingSeries);
            GetAndAddMaskingPointsToSeries(_showMaskingTableSfAided2StaticSetting.HasValue && _showMaskingTableSfAided2StaticSetting.Value, toneAudiogram, ear, TransducerType.SoundField, new Aid(2), SfAided2MaskingSeries);
        }

        /// <summary>
        /// Draws ambient noise markers, adds the OK picture when all of this ear's points are OK,
        /// then draws curves. Masking rows follow only for the non-historic audiogram.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void UpdateOneAudiogramOneEar(Tone toneAudiogram, Ears ear, CurveStyle curveDetails, bool isHistoric = false)
        {
            if (IsAmbientNoiseDataPresent(toneAudiogram, ear))
            {
                if (GetAndAddAmbientNoiseToSeries(toneAudiogram, ear))
                {
                    AddAmbietNoiseOkSerieLayer();
                }
            }
            GetAndAddCurvesToSeries(toneAudiogram, ear, curveDetails, isHistoric);
            if (isHistoric)
            {
                return;
            }
                        
            UpdateMaskingTableOneEar(toneAudiogram, ear);
        }

        /// <summary>
        /// ShowOnlySelectedAudiogram keeps only audiograms whose method equals
        /// ToneAudiogramType.Self, compared as integers across the two enums. Any other filter
        /// value passes everything.
        /// </summary>
        private bool AudiogramIsInFilter(Tone toneAudiogram)
        {
            switch (_audiogramTypeFilter)
            {
                case AudiogramFilter.ShowAllAudiograms:
                    return true;
                case AudiogramFilter.ShowOnlySelectedAudiogram:
                    return (int)toneAudiogram.AudMethod == (int)ToneAudiogramType.Self;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns false as soon as any point of the ear evaluates to something other than Ok. Only
        /// layers whose flag is false are added to Series, so an all-OK ear adds no circles, and
        /// the caller shows the OK picture instead.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private bool GetAndAddAmbientNoiseToSeries(Tone toneAudiogram, Ears ear)
        {
            var isAmbientNoiseLevelOk = true;
            // Because there's categories of ambient noise. We need to add all the measurements to the current (one) layer. 
            // We are not drawing the lines, just the circles.
            foreach (var audiogramTest in toneAudiogram.Tests.Where(a => a.Conditions.TargetEar == ear))
            {
                var ambientNoiseSerieLayer = new CircleSerieLayer();
                ambientNoiseSerieLayer.SetSymbols(audiogramTest.Points.Select(x =>
                {
                    var circleSymbol = GetAmbientNoiseSymbol(x);
                    isAmbientNoiseLevelOk = isAmbientNoiseLevelOk && (x.AmbientNoise.Evaluation == AmbientNoiseEvaluation.Ok);
                    return circleSymbol;
                }));
                // The flag never resets between tests, so after one failing test the layers of all
                // later tests for this ear are added too.
                if (!isAmbientNoiseLevelOk)
                {
                    Series.Add(ambientNoiseSerieLayer);
                }
            }
            return isAmbientNoiseLevelOk;
        }

        /// <summary>
        /// A null audiogram counts as having no ambient noise. Points with a null AmbientNoise or a
        /// NoData evaluation are ignored.
        /// </summary>
        private bool IsAmbientNoiseDataPresent(Tone toneAudiogram, Ears ear)
        {
            if (toneAudiogram == null)
            {
                return false;
            }

            //if there is any point with ambient noise data for the given ear, we return true
            foreach (var audiogramTest in toneAudiogram.Tests.Where(a => a.Conditions.TargetEar == ear))
            {
                var result = audiogramTest.Points.Any(tonePoint => tonePoint.AmbientNoise != null && tonePoint.AmbientNoise.Evaluation != AmbientNoiseEvaluation.NoData);
                if (result)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The OK picture is centred at picture size on percentage coordinates. The layer is added
        /// even when no OK symbol point is configured; it is then left without symbols.
        /// </summary>
        private void AddAmbietNoiseOkSerieLayer()
        {
            var ambientNoiseOk = new ScatterShape();
            ambientNoiseOk.SetCenterConversion(true);
            ambientNoiseOk.XAxisUsePercentageConverter = true;
            ambientNoiseOk.YAxisUsePercentageConverter = true;
            ambientNoiseOk.SymbolSize = _pictureSize;
            if (_toneConfiguration.AmbientNoise.AmbientNoiseOkSymbolPoint.HasValue)
            {
                ambientNoiseOk.SetSymbols(new List<ISymbol> { GetPicture(_toneConfiguration.AmbientNoise.AmbientNoiseOkSymbolPoint.Value) });
            }
            Series.Add(ambientNoiseOk);
        }

        /// <summary>
        /// Bekesy graphs get Hz and HL unit labels, which are never cleared. Pediatric graphs use
        /// 110 to 7000 Hz and 5 to 115. Otherwise the range setting decides: High is 7000 to 21000
        /// Hz and -25 to 115, All is 110 to 21000 Hz and -25 to 125, and Standard or unknown is 110
        /// to 9000 Hz and -15 to 125.
        /// </summary>
        private void UpdateGraphAxes()
        {
            if (_graphType == GraphType.BekesyAudiogramGraph)
            {
                XAxisUnits = "Hz";
                YAxisUnits = "HL";
            }
            if (IsPediatric)
            {
                XAxisMin = 110;
                XAxisMax = 7000;
                YAxisMin = 5;
                YAxisMax = 115;
                XAxisMajorTicks = new ObservableCollection<DynamicTick>()
                {
                        new DynamicTick(125, "125", string.Empty),
                        new DynamicTick(250, "250", string.Empty),
                        new DynamicTick(500, "500", string.Empty),
                        new DynamicTick(1000, "1k", string.Empty),
                        new DynamicTick(2000, "2k", string.Empty),
                        new DynamicTick(4000, "4k", string.Empty)
                };

                XAxisMinorTicks = new DoubleCollection() { 750, 1500, 3000, 6000 };
            }
            else
            {
                switch (_frequencyRange)
                {
                    case ToneGraphFrequencyRange.High:
                        XAxisMin = 7000;
                        XAxisMax = 21000;
                        YAxisMin = -25;
                        YAxisMax = 115;
                        XAxisMajorTicks = new ObservableCollection<DynamicTick>()
                        {
                                new DynamicTick(8000, "8k", string.Empty),
                                new DynamicTick(10000, "10k", string.Empty),
                                new DynamicTick(12500, "12.5k", string.Empty),
                                new DynamicTick(16000, "16k", string.Empty),
                                new DynamicTick(20000, "20k", string.Empty)
                        };
                        XAxisMinorTicks = new DoubleCollection() { 9000, 11200, 14000, 18000 };
                        break;
                    case ToneGraphFrequencyRange.All:
                        XAxisMin = 110;
                        XAxisMax = 21000;
                        YAxisMin = -25;
                        YAxisMax = 125;
                        XAxisMajorTicks = new ObservableCollection<DynamicTick>()
                        {
                                new DynamicTick(125, "125", string.Empty),
                                new DynamicTick(250, "250", string.Empty),
                                new DynamicTick(500, "500", string.Empty),
                                new DynamicTick(1000, "1k", string.Empty),
                                new DynamicTick(2000, "2k", string.Empty),
                                new DynamicTick(4000, "4k", string.Empty),
                                new DynamicTick(8000, "8k", string.Empty),
                                new DynamicTick(16000, "16k", string.Empty),
                                new DynamicTick(20000, string.Empty, string.Empty)
                        };
                        XAxisMinorTicks = new DoubleCollection() { 750, 1500, 3000, 6000, 12500 };
                        break;
                    case ToneGraphFrequencyRange.Standard:
                    default:
                        XAxisMin = 110;
                        XAxisMax = 9000;
                        YAxisMin = -15;
                        YAxisMax = 125;
                        XAxisMajorTicks = new ObservableCollection<DynamicTick>()
                        {
                                new DynamicTick(125, "125", string.Empty),
                                new DynamicTick(250, "250", string.Empty),
                                new DynamicTick(500, "500", string.Empty),
                                new DynamicTick(1000, "1k", string.Empty),
                                new DynamicTick(2000, "2k", string.Empty),
                                new DynamicTick(4000, "4k", string.Empty),
                                new DynamicTick(8000, "8k", string.Empty)
                        };
                        XAxisMinorTicks = new DoubleCollection() { 750, 1500, 3000, 6000 };
                        break;
                }

            }
        }

        /// <summary>
        /// Draws every test that passes the ear, aid and transducer filter, each through
        /// DrawToneTestCurve. Bone conduction tests use the bone-vibrator special case when symbols
        /// are chosen.
        /// </summary>
        private void GetAndAddCurvesToSeries(Tone toneAudiogram, Ears ear, CurveStyle style, bool isHistoric = false)
        {
            _offSetPoints.Clear();
            foreach (var test in toneAudiogram.Tests.Where(x => {
                if (x.Conditions.TargetEar == ear)
                {
                    if (_includeAllConditions || (_conditions == null && x.Conditions.Aid == null) || (_conditions != null && x.Conditions.Aid != null && x.Conditions.Aid.Number.Equals(_conditions.Number)))
                    {
                        return (_includeAllTrasducer || x.Conditions.TransducerType == _transducer);
                    }
                }
                return false;
            }))
            {
                var specialCase = test.Conditions.TransducerType == TransducerType.BC ? SpecialCase.BoneVibrator : SpecialCase.None;
                DrawToneTestCurve(test, style, isHistoric, specialCase);
            }
        }

        /// <summary>
        /// Points with a null intensity or a NaN level are skipped everywhere they are drawn or
        /// collected.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private bool IsDataPointWithData(TonePoint p)
        {
            return p != null && ((p.Intensity != null) && !double.IsNaN(p.Intensity.Level));
        }

        /// <summary>
        /// Draws a test as chained two-point line layers. Each segment is styled by the point whose
        /// Response has the higher integer value. Points A, B and C give segments A-B and B-C, then
        /// C is added alone with line size 1. Secondary BSA points go into one extra layer.
        /// Historic tests use the curve style's brush instead of symbol colors.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void DrawToneTestCurve(ToneTest test, CurveStyle curveDetails, bool isHistoric, SpecialCase specialCase)
        {
            var irPoints = new List<Tuple<ISymbol, PresentationPoint>>();
            var dataPoints = new List<Tuple<ISymbol, PresentationPoint>>();
            MeasurementConditions conditions = test.Conditions;
            bool presentInBsa = _toneConfiguration.BsaConfiguration.PresentInBsaMode.HasValue && _toneConfiguration.BsaConfiguration.PresentInBsaMode.Value;
            foreach (TonePoint point in test.Points.Where(IsDataPointWithData))
            {
                bool hasPrimaryAndSecondary = point.SecondaryIntensity != null && !double.IsNaN(point.SecondaryIntensity.Level);
                bool couldBeMerged = hasPrimaryAndSecondary && point.Intensity.Level == point.SecondaryIntensity.Level;
                if (hasPrimaryAndSecondary && (!presentInBsa || !couldBeMerged || specialCase != SpecialCase.None))
                {
                    var secondaryPoint = PresentationPoint.CreateBsa(conditions, point, specialCase, presentInBsa);
                    var secondarySymbol = GetSymbol(secondaryPoint, false, _symbolSize, _symbolSize);
                    irPoints.Add(new Tuple<ISymbol, PresentationPoint>(secondarySymbol, secondaryPoint));
                }
                var tonePoint = PresentationPoint.Create(conditions, point, couldBeMerged, specialCase, presentInBsa);
                var icon = GetSymbol(tonePoint, false, _symbolSize, _symbolSize);
                dataPoints.Add(new Tuple<ISymbol, PresentationPoint>(icon, tonePoint));
                // After a segment is added, the list restarts with the current point, so it
                // becomes the start of the next segment.
                if (dataPoints.Count == 2)
                {
                    SymbolAppearance appearance = GetSymbolAppearanceByPrecedence(dataPoints, test.Conditions);
                    DoubleCollection dashArray = GetDashArray(curveDetails, isHistoric, appearance);
                    Brush brush = isHistoric ? curveDetails.Brush : new SolidColorBrush(appearance?.SymbolColor ?? Colors.Black);
                    AddLineSerieLayer(dataPoints.Select(x => x.Item1), new CurveStyle(brush, dashArray), dashArray == null ? 0 : 1);
                    // When the segment's color came from the second point, the first point is
                    // redrawn alone in its own color, so its symbol keeps its color under the
                    // line.
                    if (appearance?.SymbolColor != GetSymbolAppearance(dataPoints[0].Item2)?.SymbolColor)
                    {
                        AddLineSerieLayer(new List<ISymbol> { dataPoints[0].Item1 }, new CurveStyle(new SolidColorBrush(GetSymbolAppearance(dataPoints[0].Item2)?.SymbolColor ?? Colors.Black), null), 0);
                    }
                    dataPoints = new List<Tuple<ISymbol, PresentationPoint>>();
                    dataPoints.Add(new Tuple<ISymbol, PresentationPoint>(icon, tonePoint));
                }
            }

            // At least the last point remains after the loop. Its appearance sets the style of
            // this final single-point layer.
            if (dataPoints.Count > 0)
            {
                var appearance = GetSymbolAppearance(dataPoints[0].Item2);
                DoubleCollection dashArray = GetDashArray(curveDetails, isHistoric, appearance);
                Brush brush = isHistoric ? curveDetails.Brush : new SolidColorBrush(appearance?.SymbolColor ?? Colors.Black);
                AddLineSerieLayer(dataPoints.Select(x => x.Item1), new CurveStyle(brush, dashArray), 1);
            }

            // All secondary points of the test go into one layer styled by the first one, with
            // line size 0. Historic tests use the curve's dash and brush.
            if (irPoints.Count > 0)
            {
                var appearance = GetSymbolAppearance(irPoints[0].Item2);
                var dash = isHistoric ? curveDetails.DashArray : appearance?.LineStyle?.Dashes ?? curveDetails.DashArray;
                Brush brush = isHistoric ? curveDetails.Brush : new SolidColorBrush(appearance?.SymbolColor ?? Colors.Black);
                AddLineSerieLayer(irPoints.Select(x => x.Item1), new CurveStyle(brush, dash), 0);
            }
        }

        /// <summary>
        /// A point whose appearance has no line style gets no dash. Otherwise historic curves use
        /// the curve dash, and current ones use the appearance dash, falling back to the curve
        /// dash.
        /// </summary>
        private static DoubleCollection GetDashArray(CurveStyle curveDetails, bool isHistoric, SymbolAppearance symbolAppearance)
        {
            if (symbolAppearance?.LineStyle == null)
                return null;
            return isHistoric ? curveDetails.DashArray : symbolAppearance?.LineStyle?.Dashes ?? curveDetails.DashArray;
        }

        /// <summary>
        /// The symbol provider receives the overlap status and the WYSIWYG preference, so
        /// overlapping symbols can be placed differently.
        /// </summary>
        private ISymbol GetSymbol(PresentationPoint point, bool legendNoResponeSymbol, double symbolWidth, double symbolHeight)
        {
            var spaceStatus = GetOffsetSpaceStatus(point);
            return _toneAudiogramSymbolProvider.GetSymbol(point, legendNoResponeSymbol, symbolWidth, symbolHeight, spaceStatus, _preferWysiwyg);
        }

        /// <summary>
        /// Compares the point with collected points at the same frequency and level, excluding the
        /// point itself as judged by !=. If any of them has a non-zero horizontal or vertical
        /// offset, the result is RelocatedAdjacentSpace. If there are only plain overlaps, it is
        /// OccupiedButOk, and with none it is Normal.
        /// </summary>
        private SpaceStatus GetOffsetSpaceStatus(PresentationPoint tonePoint)
        {
            var overlappingPoints = _graphPoints.Where(x => x.Frequency == tonePoint.Frequency && x.Level == tonePoint.Level && x != tonePoint);
            foreach (var overlappingPoint in overlappingPoints)
            {
                var appearance = GetSymbolAppearance(overlappingPoint);
                if (appearance != null)
                {
                    if (appearance.HorizontalOffset != 0 || appearance.VerticalOffset != 0)
                    {
                        return SpaceStatus.RelocatedAdjacentSpace;
                    }
                }
            }
            if (overlappingPoints.Any())
                return SpaceStatus.OccupiedButOk;

            return SpaceStatus.Normal;
        }

        /// <summary>
        /// The point with the higher Response integer decides the segment's appearance. On a tie
        /// the first point wins.
        /// </summary>
        private SymbolAppearance GetSymbolAppearanceByPrecedence(List<Tuple<ISymbol, PresentationPoint>> symbolPoints, MeasurementConditions conditions)
        {
            var point1 = symbolPoints[0];
            var point2 = symbolPoints[1];
            PresentationPoint point = null;
            if ((int)point1.Item2.Response >= (int)point2.Item2.Response)
                point = point1.Item2;
            else
                point = point2.Item2;
            return GetSymbolAppearance(point);
        }

        /// <summary>
        /// Uses the configured color for the evaluation, or the fallback dictionary when there is
        /// none. Opacity is set to 0.5, which also changes the stored dictionary brush when that
        /// one is used. The circle size is the symbol size plus 10, so 26 by default.
        /// </summary>
        private ICircle GetAmbientNoiseSymbol(TonePoint tonePoint)
        {
            var value = _toneConfiguration.AmbientNoise.GetAmbientNoiseStatusColor(tonePoint.AmbientNoise.Evaluation);
            var colorBrush = value == null ? AmbientNoiseSettingColorList[tonePoint.AmbientNoise.Evaluation] : new SolidColorBrush((Color)value);
            colorBrush.Opacity = 0.5;
            return new AmbientNoiseSymbol(tonePoint.Frequency, tonePoint.Intensity.Level, _symbolSize + MASKING_INTENSITY_COMBINED, colorBrush);
        }

        /// <summary>
        /// Only points at the exact listed frequencies get a masking value. For example, 1000.0 in
        /// the standard list gets one and 1200 returns null, which the caller filters out.
        /// </summary>
        private ISymbol FindMaskingSymbol(TonePoint arg, Ears targetEar)
        {
            if (MaskingFrequencies().Contains(arg.Frequency))
            {
                var maskingIntensity = GetMaskingIntensity(targetEar);
                return new TextSymbol(arg.Frequency, maskingIntensity, GetMaskingValue(arg));
            }
            return null;
        }

        /// <summary>
        /// With BSA mode and BSA masking thresholds both enabled, the masking threshold is shown.
        /// Otherwise the masking level is shown. Values round half away from zero, so 42.5 shows as
        /// 43 and -2.5 as -3. NaN shows as an empty string.
        /// </summary>
        private string GetMaskingValue(TonePoint arg)
        {
            if (_toneConfiguration.BsaConfiguration.PresentInBsaMode.HasValue && 
                _toneConfiguration.BsaConfiguration.PresentBsaMaskingThresholds.HasValue && 
                _toneConfiguration.BsaConfiguration.PresentInBsaMode.Value && 
                _toneConfiguration.BsaConfiguration.PresentBsaMaskingThresholds.Value)
            {
                if (arg.MaskingThreshold != null && !double.IsNaN(arg.MaskingThreshold.Level))
                {
                    return ((int)Math.Round(arg.MaskingThreshold.Level, MidpointRounding.AwayFromZero)).ToString();
                }
                return string.Empty;
            }
            return double.IsNaN(arg.Masking.Level) ? string.Empty : ((int)Math.Round(arg.Masking.Level, MidpointRounding.AwayFromZero)).ToString();
        }

        /// <summary>
        /// In SideBySide the right ear's values sit on row 5 and the left ear's on row 15. All
        /// other modes use the single row at 10.
        /// </summary>
        private double GetMaskingIntensity(Ears targetEar)
        {
            return (ToneGraphViewMode == ToneGraphViewMode.BinauralSideBySide) ? (targetEar == Ears.Right ? MASKING_INTENSITY_RIGHT : MASKING_INTENSITY_LEFT) : MASKING_INTENSITY_COMBINED;
        }

        /// <summary>
        /// MaskingEarGraph keeps the ear. Otherwise left and right swap, so a left-ear row is
        /// filled from the right-ear test, and binaural stays as it is.
        /// </summary>
        private Ears GetEarByMaskingTablePlacement(Ears ear)
        {
            if (_maskingTablePlacement != null && _maskingTablePlacement == MaskingEarPlacement.MaskingEarGraph)
            {
                return ear;
            }
            switch (ear)
            {
                case Ears.Right:
                    return Ears.Left;
                case Ears.Left:
                    return Ears.Right;
                default:
                    return ear;
            }
        }

        /// <summary>
        /// Standard and unknown ranges share one list up to 8000 Hz. All adds 12500, and High uses
        /// 8000 to 20000.
        /// </summary>
        private IEnumerable<double> MaskingFrequencies()
        {
            switch (_frequencyRange)
            {
                case ToneGraphFrequencyRange.Standard:
                    return new List<double>() { 125.0, 250.0, 500.0, 750.0, 1000.0, 1500.0, 2000.0, 3000.0, 4000.0, 6000.0, 8000.0 };
                case ToneGraphFrequencyRange.High:
                    return new List<double>() { 8000.0, 9000.0, 10000.0, 11200.0, 12500.0, 14000.0, 16000.0, 18000.0, 20000.0 };
                case ToneGraphFrequencyRange.All:
                    return new List<double>() { 125.0, 250.0, 500.0, 750.0, 1000.0, 1500.0, 2000.0, 3000.0, 4000.0, 6000.0, 8000.0, 12500.0 };
                default:
                    return new List<double>() { 125.0, 250.0, 500.0, 750.0, 1000.0, 1500.0, 2000.0, 3000.0, 4000.0, 6000.0, 8000.0 };
            }
        }

        /// <summary>
        /// Nothing is drawn without tone configuration. Severity lines, speech banana, axis
        /// pictures and speech letters are appended in that order, each only if its visibility flag
        /// is true and it has points.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void GetAndAddOverlaysToSeries()
        {
            if (_toneConfiguration == null)
            {
                return;
            }
            var globalConfig = _globalConfiguration.OverlayDataConfiguration;
            // The configured severity and the template boundaries are weighed through
            // GetPreferredValue with the WYSIWYG flag.
            var severityPoints = AudConfiguration.GetPreferredValue(globalConfig?.Severity, _severityOverlayBoundaries, UseWysiwygSetting);
            GetAndAddSeverityToSeries(severityPoints);
            GetAndAddSpeechBananaToSeries(globalConfig?.SpeechBanana);
            GetAndAddAxisPictureToSeries(globalConfig?.Pictures);
            GetAndAddSpeechLettersToSeries(globalConfig?.SpeechLetters);
        }

        private void GetAndAddSpeechBananaToSeries(IHlPoints speechBanana)
        {
            if (_showSpeechBanana.HasValue && _showSpeechBanana.Value)
            {
                if (speechBanana != null && speechBanana.Count > 0)
                {
                    var speechBananaShape = new LineShape();
                    speechBananaShape.SetFormatting(Brushes.Black, 1, 0, null);
                    speechBananaShape.SetLine(speechBanana.Select(GetSpeechBananaPoint));
                    Series.Add(speechBananaShape);
                }
            }
        }

        /// <summary>
        /// Each boundary gets a short line at both plot edges, and all headlines form one text
        /// layer with percentage x positions.
        /// </summary>
        private void GetAndAddSeverityToSeries(ISeverityPoints severity)
        {
            if (_showSeverity.HasValue && _showSeverity.Value)
            {
                if (severity != null && severity.Count > 0)
                {
                    foreach (var item in severity)
                    {
                        DrawSeverityAsLine(item, false);
                        DrawSeverityAsLine(item, true);
                    }
                    TextShape textShape = new TextShape
                    {
                        XAxisUsePercentageConverter = true
                    };
                    textShape.SetSymbols(severity.Select(GetSeverityText));
                    Series.Add(textShape);
                }
            }
        }

        private void GetAndAddSpeechLettersToSeries(ISymbolPoints speechLetters)
        {
            if (_showSpeechLetters.HasValue && _showSpeechLetters.Value)
            {
                if (speechLetters != null && speechLetters.Count > 0)
                {
                    var speechLettersShape = new TextShape();
                    // Letters are drawn at the letter size plus 10, so 20 with the default size of
                    // 10.
                    speechLettersShape.SymbolSize = _letterSize + MASKING_INTENSITY_COMBINED;
                    speechLettersShape.SetCenterConversion(true);
                    speechLettersShape.SetSymbols(speechLetters.Select(GetSpeechLetterPoint));
                    Series.Add(speechLettersShape);
                }
            }
        }
        
        /// <summary>
        /// Scatter layers center their symbols on the data coordinates.
        /// </summary>
        private void AddScatterSerieLayer(IEnumerable<ISymbol> points, double symbolSize)
        {
            var scatterSerieLayer = new ScatterShape();
            scatterSerieLayer.SymbolSize = symbolSize;
            scatterSerieLayer.UseCenterConversion = true;
            scatterSerieLayer.SetSymbols(points);
            Series.Add(scatterSerieLayer);
        }

        /// <summary>
        /// Every line layer gets the current symbol size along with the style's brush and dash.
        /// Callers pass line size 0 or 1.
        /// </summary>
        private void AddLineSerieLayer(IEnumerable<ISymbol> points, CurveStyle style, int lineSize)
        {            
            var speechLettersShape = new LineShape();            
            speechLettersShape.SetLine(points);
            speechLettersShape.SetFormatting(style.Brush, lineSize, _symbolSize, style.DashArray);
            Series.Add(speechLettersShape);
        }

        private void GetAndAddAxisPictureToSeries(ISymbolPoints pictures)
        {
            if (_showPicture.HasValue && _showPicture.Value)
            {
                if (pictures != null && pictures.Count > 0)
                {
                    AddScatterSerieLayer(pictures.Select(GetPicture), _pictureSize);
                }
            }
        }

        private ISymbol GetSpeechBananaPoint(HlPoint point)
        {
            return new HlPointSymbol(point.Frequency, point.HlIntensity);
        }

        private ISymbol GetPicture(SymbolPoint symbolPoint)
        {
            return _toneAudiogramAxisPictureProvider.GetSymbol(symbolPoint, _pictureSize, _pictureSize);
        }

        /// <summary>
        /// Half the tone symbol size, so 8 for the default 16. AddOneTinnitusEval halves it again
        /// for the second layer.
        /// </summary>
        private double GetTinnitusSymbolSize()
        {
            return _symbolSize / 2;
        }

        private ISymbol GetSpeechLetterPoint(SymbolPoint symbolPoint)
        {
            return new TextSymbol(symbolPoint.Point.Frequency, symbolPoint.Point.HlIntensity, symbolPoint.Symbol);
        }

        /// <summary>
        /// A null or unconvertible color code gives light gray. The returned brush is always half
        /// transparent.
        /// </summary>
        private SolidColorBrush GetBrush(string colorCode)
        {
            var color = Colors.LightGray;
            if (colorCode != null)
            {
                var colorFromString = ColorConverter.ConvertFromString(colorCode);
                if (colorFromString != null)
                {
                    color = (Color)colorFromString;
                }
            }
            return new SolidColorBrush(color) { Opacity = 0.5 };
        }

        private void DrawSeverityAsLine(SeverityPoint item, bool isRight)
        {
            var severityAsLineShape = new LineShape();

            severityAsLineShape.SetFormatting(Brushes.Black, 1, 0, null);
            severityAsLineShape.SetLine(GetSeverityLine(item, isRight));
            severityAsLineShape.XAxisUsePercentageConverter = true;
            Series.Add(severityAsLineShape);
        }

        /// <summary>
        /// X is in percent of the plot width, so the left line runs from 0 to 15 and the right from
        /// 100 to 95. A boundary below the axis minimum is raised to it. For example, -20 with a
        /// minimum of -15 is drawn at -15.
        /// </summary>
        private IEnumerable<ISymbol> GetSeverityLine(SeverityPoint item, bool isRight)
        {
            var xValue = isRight ? 100.0 : 0.0;
            var endXValue = isRight ? 95.0 : MASKING_INTENSITY_LEFT;
            var LowerBoundaryInBounds = item.LowerBoundry < YAxisMin ? YAxisMin : item.LowerBoundry;
            return new List<ISymbol>() { new HlPointSymbol(xValue, LowerBoundaryInBounds), new HlPointSymbol(endXValue, LowerBoundaryInBounds) };
        }

        /// <summary>
        /// Headlines sit 5 percent from the left edge at the clamped lower boundary.
        /// </summary>
        private ISymbol GetSeverityText(SeverityPoint point)
        {
            var LowerBoundaryInBounds = point.LowerBoundry < YAxisMin ? YAxisMin : point.LowerBoundry;
            return new TextSymbol(5, LowerBoundaryInBounds, point.Headline);
        }

        /// <summary>
        /// The test is looked up with the placement-mapped ear, but the row position uses the graph
        /// ear. A missing test, or one without points, adds no layer.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void GetAndAddMaskingPointsToSeries(bool showMaskingTable, Tone toneAudiogram, Ears earType, TransducerType transducerType, Aid condition, ObservableCollection<IGraphLayer> maskingSeries)
        {
            if (showMaskingTable)
            {
                var earByMaskingTablePlacement = GetEarByMaskingTablePlacement(earType);
                var test = GetTestForMaskingTableLine(toneAudiogram, earByMaskingTablePlacement, transducerType, condition);
                if (test == null)
                {
                    return;
                }
                var symbolIcons = test.Points.Select(x => FindMaskingSymbol(x, earType));
                ScatterShape scatterShape = new ScatterShape();
                scatterShape.UseCenterConversion = true;
                scatterShape.SymbolSize = MASKING_VALUE_TEXT_SIZE;
                scatterShape.SetSymbols(symbolIcons.Where(x => x != null));
                maskingSeries.Add(scatterShape);
            }
        }

        private ToneTest GetTestForMaskingTableLine(Tone toneAudiogram, Ears earByMaskingTablePlacement, TransducerType transducer, Aid condition)
        {
            // Aid's == (EquatableObject) compares the numbers, and a null aid matches only unaided
            // tests. Tests with no points are skipped.
            return toneAudiogram.Tests.FirstOrDefault(x => x.Conditions.TargetEar == earByMaskingTablePlacement && x.Conditions.TransducerType == transducer && (x.Conditions.Aid == condition) && (x.Points.Any()));
        }

        /// <summary>
        /// SideBySide adds right-ear thresholds in the left-ear color and left-ear thresholds in
        /// the right-ear color. MonauralRight adds left-ear thresholds in red, and MonauralLeft
        /// adds right-ear thresholds in blue. Binaural and other modes add none.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void GetAndAddReflexThreshould()
        {
            if (_reflexController == null)
            {
                return;
            }

            IReflexReadModel reflexTest = _reflexController.GetCurrentModel();
            if (reflexTest == null)
            {
                return;
            }
            var reflexThresholds = reflexTest.ReflexThresholds;
            if (ToneGraphViewMode == ToneGraphViewMode.BinauralSideBySide)
            {
                AddReflexPoints(reflexThresholds, Ear.Right, ToEarDefaultColor(Ears.Left));
                AddReflexPoints(reflexThresholds, Ear.Left, ToEarDefaultColor(Ears.Right));
            }
            else
            {
                var ear = GetSelectedEar();
                switch (ear)
                {
                    case Ears.Right:
                        AddReflexPoints(reflexThresholds, Ear.Left, ToEarDefaultColor(ear));
                        break;
                    case Ears.Left:
                        AddReflexPoints(reflexThresholds, Ear.Right, ToEarDefaultColor(ear));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Ipsilateral and contralateral thresholds for the ear become separate layers. The symbol
        /// provider tells them apart through the isContra flag.
        /// </summary>
        private void AddReflexPoints(IReflexThresholds reflexThresholds, Ear ear, Brush color)
        {
            AddReflexPoints(reflexThresholds[ear][StimulusOutput.Ipsilateral], ear, false, color);
            AddReflexPoints(reflexThresholds[ear][StimulusOutput.Contralateral], ear, true, color);
        }

        private void AddReflexPoints(IEnumerable<IReflexThresholdPoint> points, Ear ear, bool isContra, Brush color)
        {
            if (points != null && points.Any())
            {
                AddLineSerieLayer(points.Select(pt => _reflexThresholdSymbolProvider.GetSymbol(pt, ear, isContra, _symbolSize, _symbolSize)), new CurveStyle(color, null), 0);
            }
        }

        /// <summary>
        /// Draws binaural tests as chained two-point segments like DrawToneTestCurve, but without
        /// BSA secondary points, special cases or historic styling. Aids are compared with ==.
        /// Tests without points are skipped.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private void GetAndAddBinauralCurvesToSeries(Tone toneAudiogram)
        {
            bool presentInBsa = _toneConfiguration.BsaConfiguration.PresentInBsaMode.HasValue && _toneConfiguration.BsaConfiguration.PresentInBsaMode.Value;
            foreach (var test in toneAudiogram.Tests.Where(x => {
                if (x.Conditions.TargetEar == Ears.Binaural)
                {
                    if (_includeAllTrasducer || x.Conditions.TransducerType == _transducer)
                    {
                        return (_includeAllConditions || x.Conditions.Aid == _conditions);
                    }
                }
                return false;
            }))
            {
                if (test.Points.Any())
                {
                    var dataPoints = new List<Tuple<ISymbol, PresentationPoint>>();
                    foreach (TonePoint point in test.Points.Where(IsDataPointWithData))
                    {
                        var tonePoint = PresentationPoint.Create(test.Conditions, point, false, SpecialCase.None, presentInBsa);
                        var icon = GetSymbol(tonePoint, false, _symbolSize, _symbolSize);
                        dataPoints.Add(new Tuple<ISymbol, PresentationPoint>(icon, tonePoint));
                        if (dataPoints.Count == 2)
                        {
                            SymbolAppearance appearance = GetSymbolAppearanceByPrecedence(dataPoints, test.Conditions);
                            DoubleCollection dashArray = appearance?.LineStyle?.Dashes;
                            SolidColorBrush brush = new SolidColorBrush(appearance?.SymbolColor ?? Colors.Black);
                            AddLineSerieLayer(dataPoints.Select(x => x.Item1), new CurveStyle(brush, dashArray), dashArray == null ? 0 : 1);
                            dataPoints = new List<Tuple<ISymbol, PresentationPoint>>();
                            dataPoints.Add(new Tuple<ISymbol, PresentationPoint>(icon, tonePoint));
                        }
                    }
                    if (dataPoints.Count > 0)
                    {
                        var appearance = GetSymbolAppearance(dataPoints[0].Item2);
                        DoubleCollection dashArray = appearance?.LineStyle?.Dashes;
                        SolidColorBrush brush = new SolidColorBrush(appearance?.SymbolColor ?? Colors.Black);
                        AddLineSerieLayer(dataPoints.Select(x => x.Item1), new CurveStyle(brush, dashArray), 1);
                    }
                }
            }
        }

        private SymbolAppearance GetSymbolAppearance(PresentationPoint point)
        {
            return _toneAudiogramSymbolProvider.GetSymbolAppearance(point, _preferWysiwyg);
        }

        /// <summary>
        /// Fits the graph into the element size minus the masking tables. A NaN or zero measurement
        /// falls back to the minimum size. Example: 330x420 with one 30-high table leaves 330x390.
        /// Results of zero or less leave GraphWidth and GraphHeight unchanged.
        /// </summary>
        private void OverrideGraphSize()
        {
            var aspectratio = GetAspectRatio();
            double availableHeight = !double.IsNaN(ElementActualHeight) && !ElementActualHeight.Equals(0) ? ElementActualHeight : MIN_HEIGHT;
            double availableWidth = !double.IsNaN(ElementActualWidth) && !ElementActualWidth.Equals(0) ? ElementActualWidth : MIN_WIDTH;
            availableHeight = availableHeight - AcMaskingTableHeight - BcMaskingTableHeight - SfMaskingTableHeight - SfAided1MaskingTableHeight - SfAided2MaskingTableHeight;
            Size availableSize;

            if (IsPediatric)
            {
                // With the SDT column shown, pediatric graphs give 40 units of width to it, but
                // only when some width is left after that.
                var widthForWithPediatric = availableWidth - 40;
                if (widthForWithPediatric > 0 && IsSDTVisible)
                {
                    availableWidth = widthForWithPediatric;
                }
            }

            availableSize = new Size(availableWidth, availableHeight);
            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var size = GetSizeForFixedAspectRatio(aspectratio, availableSize);

                if (size.Width == 0 || size.Height == 0)
                {
                    return;
                }
                GraphHeight = size.Height;
                GraphWidth = size.Width;
            }
        }

        /// <summary>
        /// Width-to-height ratios: 0.894 for pediatric, 1.025 for All, 0.652 for High, and 0.92 for
        /// Standard or unknown.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private double GetAspectRatio()
        {
            if (IsPediatric)
            {
                return 0.894;
            }
            switch (_frequencyRange)
            {
                case ToneGraphFrequencyRange.All:
                    return 1.025;
                case ToneGraphFrequencyRange.High:
                    return 0.652;
                case ToneGraphFrequencyRange.Standard:
                default:
                    return 0.92;
            }
        }

        /// <summary>
        /// Removes 25 for the axes in each direction and then keeps the ratio. Example: 330x420
        /// gives 305x395. Since 305/395 is about 0.77, below 0.92, width limits the size and the
        /// result is 305 by 305/0.92, about 331.5. Negative space returns an empty size.
        /// </summary>
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size size;
            size = new Size();

            double fixedWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            double fixedHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom;

            if (fixedWidth < 0 || fixedHeight < 0)
            {
                return size;
            }

            if (fixedWidth / fixedHeight >= aspectRatio)
            {
                // Height is limiting factor
                size.Width = fixedHeight * aspectRatio;
                size.Height = fixedHeight;
            }
            else
            {
                // Width is limiting factor
                size.Height = fixedWidth / aspectRatio;
                size.Width = fixedWidth;
            }

            return size;
        }

        /// <summary>
        /// Only monaural and overlaid modes get a caption. SideBySide has none.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private string GetEarCaption()
        {
            switch (ToneGraphViewMode)
            {
                case ToneGraphViewMode.MonauralLeft:
                    return Lang.LeftEarCaption();
                case ToneGraphViewMode.MonauralRight:
                    return Lang.RightEarCaption();
                case ToneGraphViewMode.BinauralOverlaid:
                    return Lang.BinauralEarCaption();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as GetEar. VerifyConditionalDisplay and the reflex code use Unknown to mean
        /// that no single ear is selected.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private Ears GetSelectedEar()
        {
            switch (ToneGraphViewMode)
            {
                case ToneGraphViewMode.MonauralLeft:
                    return Ears.Left;
                case ToneGraphViewMode.MonauralRight:
                    return Ears.Right;
                case ToneGraphViewMode.BinauralOverlaid:
                    return Ears.Binaural;
                default:
                    return Ears.Unknown;
            }
        }

        /// <summary>
        /// Gets color from configuration and stores it in a dictionary, with key: AmbientNoiseEvaluation and value: SolidColorBrush
        /// </summary>
        private void ConfigureAmbientNoiseColor()
        {
            // All four evaluations are keys, so the lookup in GetAmbientNoiseSymbol finds every
            // evaluation. Unconfigured ones are transparent.
            AmbientNoiseSettingColorList = new Dictionary<AmbientNoiseEvaluation, SolidColorBrush>();
            AmbientNoiseSettingColorList.Add(AmbientNoiseEvaluation.NoData, GetBrushFromWysywygConfiguration(AmbientNoiseEvaluation.NoData));
            AmbientNoiseSettingColorList.Add(AmbientNoiseEvaluation.Ok, GetBrushFromWysywygConfiguration(AmbientNoiseEvaluation.Ok));
            AmbientNoiseSettingColorList.Add(AmbientNoiseEvaluation.NotOk, GetBrushFromWysywygConfiguration(AmbientNoiseEvaluation.NotOk));
            AmbientNoiseSettingColorList.Add(AmbientNoiseEvaluation.NotOkOver, GetBrushFromWysywygConfiguration(AmbientNoiseEvaluation.NotOkOver));
        }

        private SolidColorBrush GetBrushFromWysywygConfiguration(AmbientNoiseEvaluation ambientNoise)
        {
            var color = _toneConfiguration.AmbientNoise?.GetAmbientNoiseStatusColor(ambientNoise);
            return color != null ? new SolidColorBrush((Color)color) : new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// A null condition is ignored. Template-defined settings switch WYSIWYG preference off,
        /// and otherwise on, unless the template opts out. ParseSettings already triggers one
        /// redraw, and the trigger after it requests a second.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }
            _preferWysiwyg = !condition.UseTemplateDefinedSettings;
            UseWysiwygSetting = _preferWysiwyg && !_ignoreWysiwyg;
            ParseSettings();
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// Hiding applies only in print mode with show-if-content on. Tinnitus graphs show when the
        /// current tinnitus audiogram has evaluations. Tone graphs show when CheckIfDataExists
        /// finds matching tests or masking rows, and hide otherwise. In every other case the
        /// element is shown.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (ShowTinnitusData)
                {
                    if (_currentTinnitusController.CurrentAudiogram != null &&
                        _currentTinnitusController.CurrentAudiogram.TinnitusTest != null &&
                        _currentTinnitusController.CurrentAudiogram.TinnitusTest.EvaluationList.Any())
                    {
                        HideElement = false;
                        return;
                    }
                }
                else
                {
                    if (CheckIfDataExists())
                    {
                        HideElement = false;
                        return;
                    }
                    HideElement = true;
                }

                return;
            }
            HideElement = false;
        }

        /// <summary>
        /// A test counts when its ear matches the selected ear (Unknown or Binaural accept any),
        /// its transducer equals _transducer, and its aid number matches or both are unaided. Any
        /// non-empty visible masking series also counts, and those series reflect the last
        /// UpdateData.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "*")]
        private bool CheckIfDataExists()
        {
            bool dataExists = false;
            if (_currentAudiogramController.CurrentAudiogram != null &&
                _currentAudiogramController.CurrentAudiogram.Audiogram != null)
            {
                Ears earType = GetSelectedEar();
                foreach (var item in _currentAudiogramController.CurrentAudiogram.Audiogram.Tests)
                {
                    if (earType == Ears.Unknown || earType == Ears.Binaural || item.Conditions.TargetEar == earType)
                    {
                        if (item.Conditions.TransducerType == _transducer)
                        {
                            if (item.Conditions.Aid != null && _conditions != null)
                            {
                                if (item.Conditions.Aid.Number.Equals(_conditions.Number))
                                {
                                    dataExists = true;
                                }
                            }
                            else if (item.Conditions.Aid == null && _conditions == null)
                            {
                                dataExists = true;
                            }
                        }
                    }

                    if (dataExists)
                        break;
                }
                if ((ShowMaskingTableAc && AcMaskingSeries.Count > 0) ||
                    (ShowMaskingTableBc && BcMaskingSeries.Count > 0) ||
                    (ShowMaskingTableSf && SfMaskingSeries.Count > 0) ||
                    (ShowMaskingTableSfAided1 && SfAided1MaskingSeries.Count > 0) ||
                    (ShowMaskingTableSfAided2 && SfAided2MaskingSeries.Count > 0))
                {

                    dataExists = true;
                }
            }
            return dataExists;
        }

        /// <summary>
        /// Relies on Aid's == operator. Two null aids match.
        /// </summary>
        private bool CheckAid(ToneTest x, Aid conditions)
        {
            if (x.Conditions.Aid == conditions)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts with all filters off. The template parsers switch include-all back on when a
        /// value is missing or invalid. GetPreferredValue then picks between the tone configuration
        /// and the template, and a chosen value resets include-all before it is applied. Example:
        /// choosing SF sets _transducer to SoundField, and Aided2 sets _conditions to Aid(2).
        /// </summary>
        private void ParseTransducerAndConditions()
        {
            var trasducerTypeSetting = _settings.GetStringSetting(TONE_GRAPH_SETTING_KEY_TRANSDUCER);
            var conditionSetting = _settings.GetStringSetting(TONE_GRAPH_SETTING_KEY_CONDITIONS);

            _includeAllTrasducer = false;
            _includeAllConditions = false;

            var transducerFromTemplateSettings = GetTransducerTypeFromTemplateSettings(trasducerTypeSetting);
            var conditionFromTemplateSettings = GetConditionFromTemplateSettings(conditionSetting);
            var preferredTransducer = AudConfiguration.GetPreferredValue(_toneConfiguration?.AudiogramConditions?.TransducerType, transducerFromTemplateSettings, UseWysiwygSetting);
            var preferredConditions = AudConfiguration.GetPreferredValue(_toneConfiguration?.AudiogramConditions?.Condition, conditionFromTemplateSettings, UseWysiwygSetting);

            if (preferredTransducer.HasValue)
            {
                _includeAllTrasducer = false;
                switch (preferredTransducer.Value)
                {
                    case AudiogramTransducerType.AC:
                        _transducer = TransducerType.AC;
                        break;
                    case AudiogramTransducerType.BC:
                        _transducer = TransducerType.BC;
                        break;
                    case AudiogramTransducerType.SF:
                        _transducer = TransducerType.SoundField;
                        break;
                    case AudiogramTransducerType.All:
                        _includeAllTrasducer = true;
                        break;
                    default:
                        _logger.WriteError(string.Format("Unextepted AudiogramTransducerType : {0}", preferredTransducer.Value));
                        _includeAllTrasducer = true;
                        break;
                }
            }
            if (preferredConditions.HasValue)
            {
                _includeAllConditions = false;
                switch (preferredConditions.Value)
                {
                    case AudiogramAidedCondition.Aided1:
                        _conditions = new Aid(1);
                        break;
                    case AudiogramAidedCondition.Aided2:
                        _conditions = new Aid(2);
                        break;
                    case AudiogramAidedCondition.Unaided:
                        _conditions = null;
                        break;
                    case AudiogramAidedCondition.All:
                        _includeAllConditions = true;
                        break;
                    default:
                        _logger.WriteError(string.Format("Unextepted AudiogramTransducerType : {0}", preferredConditions.Value));
                        _includeAllConditions = true;
                        break;
                }
            }
        }

        /// <summary>
        /// On failure, include-all conditions is switched on here as a side effect. The caller
        /// relies on this when GetPreferredValue returns no value.
        /// </summary>
        private AudiogramAidedCondition? GetConditionFromTemplateSettings(string conditionValue)
        {
            if (GetEnumTypeFromTemplateSettings(conditionValue, out AudiogramAidedCondition aidedCondition))
            {
                return aidedCondition;
            }
            _conditions = null;
            _includeAllConditions = true;
            return null;
        }

        private AudiogramTransducerType? GetTransducerTypeFromTemplateSettings(string transducerValue)
        {
            if (GetEnumTypeFromTemplateSettings(transducerValue, out AudiogramTransducerType audiogramTransducerType))
            {
                return audiogramTransducerType;
            }
            _transducer = TransducerType.Unknown;
            _includeAllTrasducer = true;
            return null;
        }

        /// <summary>
        /// Empty or null strings fail without calling TryParse. Every failure is logged and returns
        /// default(T).
        /// </summary>
        private bool GetEnumTypeFromTemplateSettings<T>(string enumValue, out T enumType) where T : struct
        {
            if (!string.IsNullOrEmpty(enumValue) && Enum.TryParse(enumValue, out enumType))
            {
                return true;
            }
            _logger.WriteError(string.Format("Enum.TryParse failed trying to parse the string: {0}", enumValue));
            enumType = default(T);
            return false;
        }

        /// <summary>
        /// Localized strings for the element name, ear captions, conditions and transducers, read
        /// from the class's own resource file by key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph.ToneAudiogramGraphViewModel", typeof(ToneAudiogramGraphViewModel).Assembly);

            public static string Name() { return GetString("Name"); }
            public static string Name_Pediatric() { return GetString("Name_Pediatric"); }
            public static string LeftEarCaption() { return GetString("LeftEarCaption"); }
            public static string RightEarCaption() { return GetString("RightEarCaption"); }
            public static string BinauralEarCaption() { return GetString("BinauralEarCaption"); }
            public static string ConditionAll() { return GetString("ConditionAll"); }
            public static string ConditionAided1() { return GetString("ConditionAided1"); }
            public static string ConditionAided2() { return GetString("ConditionAided2"); }
            public static string ConditionUnaided() { return GetString("ConditionUnaided"); }
            public static string TransducerAll() { return GetString("TransducerAll"); }
            public static string TransducerAC() { return GetString("TransducerAC"); }
            public static string TransducerBC() { return GetString("TransducerBC"); }
            public static string TransducerSF() { return GetString("TransducerSF"); }
            public static string Name_Bekesy() { return GetString("Name_Bekesy"); }

            /// <summary>
            /// A missing key throws InvalidOperationException instead of showing an empty caption.
            /// </summary>
            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
