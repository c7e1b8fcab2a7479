/*
 * Turns the pediatric part of the current audiogram into pages for a multipage report element,
 * with one page per transducer and aid condition that holds data. Each page has a top and a bottom
 * ear graph. Each graph pairs an audiogram scatter graph with a speech detection (SDT) graph. The
 * public constructor subscribes to tone data changes, and Initialize or SettingsUpdated then fixes
 * the header brush and parses the settings. UpdateData needs those parsed flags and the current
 * ear order, and it rebuilds the pages. The first page is held in CurrentItem and each further
 * page in a child view model in Children, and a MultiPageDataUpdatedEvent follows every rebuild.
 * When no pediatric data exists, a placeholder DesingDataItem is built instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.PediatricPresentation.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable
{
    [GenerateLangText("PediatricTable_DisplayName", "Pediatric Front Page")]
    [RegisterResource(@"ViewModel\PediatricTable\Resources.xaml")]
    [RegisterType(typeof(IPediatricTableViewModel))]
    public class PediatricTableViewModel : ViewModelBase, IPediatricTableViewModel, IMultipageReportElement
    {
	    private readonly IGUIMessenger _messenger;
	    private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
	    private readonly ILogger _logger;
	    private readonly ICurrentToneController _toneController;
	    private readonly ViewModelUpdater _viewModelUpdater;
	    /// <summary>
	    /// Nullable result of the 6 kHz preference; a null value counts as off wherever it is read.
	    /// </summary>
	    private bool? _enable6k;
	    private bool _enableSdt;
	    /// <summary>
	    /// Ear drawn in the top graph; ParseSettings falls back to Left when the setting is missing
	    /// or cannot be parsed, and the bottom graph always shows the other of Left and Right.
	    /// </summary>
	    private Ears _topEar;
	    private ReportElementSettingsVO _settings;
	    private readonly IPediatricSymbolProvider _pediatricSymbolProvider;
	    private IPediatricConfiguration _pediatricConfiguration;
        /// <summary>
        /// Keys looked up in the report element settings by ParseSettings and
        /// ParseShowIFContentSettings.
        /// </summary>
        public const string PEDIATRIC_TABLE_SHOWIFCONTENT_KEY = "ShowIfContentKey";
	    public const string PEDIATRICTABLE_ENABLE6K_KEY = "Enable6K";
        public const string PEDIATRIC_TABLE_SHOWSDT_KEY = "ShowSdt";
        public const string PEDIATRIC_TABLE_TOP_EAR = "TopEar";

        /// <summary>
        /// Copied into every PediatricTableItem and into every child view model, so it has to be
        /// set before UpdateData runs.
        /// </summary>
        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set { SetValue("HeaderBackground", value); }
        }
        
		public bool IsPrintMode
		{
			get { return GetValue<bool>("IsPrintMode"); }
			private set { SetValue("IsPrintMode", value); }
		}

		public bool ShowIfContent
		{
			get { return GetValue<bool>("ShowIfContent"); }
			set { SetValue("ShowIfContent", value); }
		}

		public bool HideElement
		{
			get { return GetValue<bool>("HideElement"); }
			set { SetValue("HideElement", value); }
		}

        /// <summary>
        /// Set from the print condition and passed to the 6 kHz preference lookup, so a change here
        /// takes effect only after ParseSettings and UpdateData run again.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>("UseWyswygSetting"); }
            set { SetValue("UseWyswygSetting", value); }
        }

		/// <summary>
		/// Only the public constructor assigns this; it identifies the element in each
		/// MultiPageDataUpdatedEvent this instance sends.
		/// </summary>
		public Guid InstanceId { get; private set; }

        public double MinWidth
        {
            get { return 500; }
        }

        public double MinHeight
        {
            get { return 800; }
        }

        public double OriginalWidth
        {
            get { return 635; }
        }

        public double OriginalHeight
        {
            get { return double.NaN; }
        }

        public string DisplayName
        {
            get { return Lang.PediatricTable_DisplayName(); }
        }

        public double ActualHeight
        {
            get { return GetValue<double>("ActualHeight"); }
            set { SetValue("ActualHeight", value); }
        }

        /// <summary>
        /// Set only on children made by CreateChild, pointing back to the instance that built them;
        /// it stays null on the top-level element.
        /// </summary>
        public IMultipageReportElement Parent { get; private set; }
        public ICollection<IMultipageReportElement> Children
        {
            get { return GetValue<ICollection<IMultipageReportElement>>("Children"); }
            private set { SetValue("Children", value); }
        }

        /// <summary>
        /// Holds the first page found in the test; every later page lives in a child's CurrentItem
        /// instead.
        /// </summary>
        public PediatricTableItem CurrentItem 
        { 
            get { return GetValue<PediatricTableItem>("CurrentItem"); } 
            private set { SetValue("CurrentItem", value); }
        }

        /// <summary>
        /// Placeholder page shown when the test has no pediatric data; it is cleared as soon as
        /// real pages exist.
        /// </summary>
        public PediatricTableItem DesingDataItem
        {
            get { return GetValue<PediatricTableItem>("DesingDataItem"); }
            private set { SetValue("DesingDataItem", value); }
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private readonly EnumResourceProvider<TransducerType> transducerEnumResourceProvider = new EnumResourceProvider<TransducerType>(typeof(PediatricStringResources));
	    private readonly EnumResourceProvider<Ears> earEnumResourceProvider = new EnumResourceProvider<Ears>(typeof(PediatricStringResources));
        private readonly EnumResourceProvider<Aided> aidEnumResourceProvider = new EnumResourceProvider<Aided>(typeof(PediatricStringResources));

        /// <summary>
        /// The updater calls CurrentToneDataChanged whenever the selected tone data changes, so the
        /// pages are rebuilt without any call from the report. The pediatric configuration is read
        /// here once and cached for ParseSettings.
        /// </summary>
        public PediatricTableViewModel(ICurrentToneController toneController, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger, IPediatricSymbolProvider pediatricSymbolProvider)
        {
	        InstanceId = Guid.NewGuid();
	        Children = new ObservableCollection<IMultipageReportElement>();
            _toneController = toneController;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _pediatricSymbolProvider = pediatricSymbolProvider;
			_viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneModel.Interface.ToneId>(CurrentToneDataChanged, toneController);
            GetPediatricConfiguration();
        }

        private void CurrentToneDataChanged(EventBase<ToneModel.Interface.ToneId> obj)
        {
            UpdateData();
        }

        /// <summary>
        /// Builds a light child that only carries the header brush; it has no controller or
        /// messenger, so it never subscribes to data changes or sends events.
        /// </summary>
        private PediatricTableViewModel(SolidColorBrush headerBackground)
        {
            HeaderBackground = headerBackground;
        }

        /// <summary>
        /// Sets the header brush before SettingsUpdated builds the pages, because each page copies
        /// HeaderBackground. When the global model is missing, the error is logged and the brush
        /// keeps its current value.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
	        IGlobalConfigurationModels globalSettings = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;

	        if (globalSettings != null)
	        {
		        HeaderBackground = new SolidColorBrush(globalSettings.GlobalConfiguration.ReportElement.HeaderBackground);
	        }
	        else
	        {
		        _logger.WriteError("Global configuration model is null.");
	        }

	        SettingsUpdated(settings);
        }

	    private void GetPediatricConfiguration()
	    {
	        // Loads only once. If the tone configuration is missing, the field stays null and
	        // ParseSettings then passes a null 6 kHz value.
	        if (_pediatricConfiguration == null)
	        {
	            IToneConfigurationModels toneConfiguration = _configurationRepository.GetConfigurationModel(ToneConfigurationId.UniqueId) as IToneConfigurationModels;

	            if (toneConfiguration != null)
	            {
	                _pediatricConfiguration = toneConfiguration.PediatricConfiguration;
	                return;
	            }

	            _logger.WriteError("Tone configuration model is null.");
	        }
	    }

	    /// <summary>
	    /// The order matters: ParseSettings reads the stored settings, and UpdateData relies on the
	    /// flags and top ear it parses.
	    /// </summary>
	    public void SettingsUpdated(ReportElementSettingsVO settings)
	    {
		    _settings = settings;
		    ParseSettings();
			ParseShowIFContentSettings(settings);
	        UpdateData();
	    }

        private void UpdateData()
        {
            // Cleared first so that GetPediatricItemsFromTest can set it to the first page found,
            // or leave it null when no page has data.
            CurrentItem = null;
            ICollection<IMultipageReportElement> collection = null;
            
            if (_toneController?.CurrentAudiogram?.Audiogram != null)
            {
                collection = GetPediatricItemsFromTest();
            }

            // A test with exactly one page yields an empty collection while CurrentItem is set, so
            // that still counts as real data. With three pages, CurrentItem gets the first and the
            // collection holds the other two.
            if (collection != null && (collection.Count > 0 || CurrentItem != null))
            {
                // The cast relies on Children holding only instances made by CreateChild; their
                // items are cleared before they are dropped.
                foreach (var child in Children)
                {
                    ((PediatricTableViewModel)child).CurrentItem = null;
                }

                Children.Clear();
                foreach (var item in collection)
                {
                    Children.Add(item);
                }

                DesingDataItem = null;
                _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
                return;
            }

            // Reached when there is no audiogram, no pediatric data or no page with data;
            // CurrentItem then stays null and only the placeholder is shown.
            InitializeDesignData();
            Children.Clear();
            _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
        }

        private void InitializeDesignData()
        {
	        // Builds the placeholder from a single GraphItem shared by both ears. Its headers
	        // always name InsertEarphone and AidedOrFieldTest.
	        Ears bottomEar = _topEar == Ears.Left ? Ears.Right : Ears.Left;

			GraphItem graph = new GraphItem
            {
				XAxisMin = 110,
				YAxisMin = 8,
                YAxisMax = 112,
	            GraphHeight = 405
			};

            // With 6 kHz on, the axis runs to 7500 with an extra 6000 minor tick and the graph is
            // 375 wide; otherwise it runs to 5500 and is 370 wide.
            if (_enable6k.HasValue && _enable6k.Value)
            {
                graph.GraphWidth = 375;
                graph.XAxisMax = 7500;
                graph.XAxisMajorTicks = new DoubleCollection { 250, 500, 1000, 2000, 4000 };
                graph.XAxisMinorTicks = new DoubleCollection { 750, 1500, 3000, 6000 };
            }
            else
            {
                graph.GraphWidth = 370;
                graph.XAxisMax = 5500;
                graph.XAxisMajorTicks = new DoubleCollection { 250, 500, 1000, 2000, 4000 };
                graph.XAxisMinorTicks = new DoubleCollection { 750, 1500, 3000 };
            }

            DesingDataItem = new PediatricTableItem
            {
                TopGraphItem = new PediatricGraphItem
                {
                    AudiogramGraph = graph,
                    IsSdtVisibile = _enableSdt
                },
                TopGraphItemHeader = GetPediatricGraphItemHeader(TransducerType.InsertEarphone, Aided.AidedOrFieldTest, _topEar),
                BottomGraphItem = new PediatricGraphItem()
                {
                    AudiogramGraph = graph,
                    IsSdtVisibile = _enableSdt
                },
				BottomGraphItemHeader = GetPediatricGraphItemHeader(TransducerType.InsertEarphone, Aided.AidedOrFieldTest, bottomEar),
                HeaderBackground = HeaderBackground
            };
        }

	    /// <summary>
	    /// Returns null when the audiogram has no pediatric part, which sends UpdateData to the
	    /// placeholder branch.
	    /// </summary>
	    private ObservableCollection<IMultipageReportElement> GetPediatricItemsFromTest()
        {
            if (_toneController.CurrentAudiogram.Audiogram.Pediatric == null)
            {
                return null;
            }

            bool hasCurrentItem = false;
            var pageChildren = new ObservableCollection<IMultipageReportElement>();
            // Each value once: the enums also carry alias names, which would repeat pages
            Array transducerTypes = Enum.GetValues(typeof(TransducerType)).Cast<TransducerType>().Distinct().ToArray();
			Array aidTypes = Enum.GetValues(typeof(Aided)).Cast<Aided>().Distinct().ToArray();

            // Combinations are visited in the order Enum.GetValues returns, which is sorted by
            // underlying value, so that order decides which page becomes CurrentItem. With two
            // transducers and three aid types, six combinations are tried, and those without data
            // are skipped.
            foreach (TransducerType transducerType in transducerTypes)
            {
                if (transducerType == TransducerType.NotApplicable)
                {
                    continue;
                }

                foreach (Aided aidType in aidTypes)
                {
                    PediatricTableItem item = GetPediatricItem(transducerType, aidType, _topEar);
                    if (item == null)
                    {
                        continue;
                    }

					var child = CreateChild(item);

					// Only the first page with data goes to CurrentItem; every later page is added
					// as a child.
					if (!hasCurrentItem)
                    {
                        CurrentItem = item;
                        hasCurrentItem = true;
                    }
                    else
                    {
                        pageChildren.Add(child);
                    }
                }
            }

            return pageChildren;
        }

        private PediatricTableViewModel CreateChild(PediatricTableItem item)
        {
            PediatricTableViewModel child = new PediatricTableViewModel(HeaderBackground)
            {
                Parent = this,
                CurrentItem = item
            };
            return child;
        }

		/// <summary>
		/// The top filter keeps any response whose ear is not the bottom ear, and the bottom filter
		/// keeps any whose ear is not the top ear. So a response with an Ear value other than Left
		/// or Right passes both filters and shows in both graphs.
		/// </summary>
		private PediatricTableItem GetPediatricItem(TransducerType transducerType, Aided aidType, Ears topEar)
		{
			Ears bottomEar = topEar == Ears.Left ? Ears.Right : Ears.Left;

            IEnumerable<AudiogramResponse> topAudiogramResponses = _toneController.CurrentAudiogram.Audiogram.Pediatric.AudiogramResponses.Where(x => x.Ear != bottomEar &&
                x.Transducer.Type == transducerType && x.AidedCondition == aidType);

            IEnumerable<SpeechResponse> topSpeechResponses = _toneController.CurrentAudiogram.Audiogram.Pediatric.SpeechResponses.Where(x => x.Ear != bottomEar &&
                x.Transducer.Type == transducerType && x.AidedCondition == aidType);

			string topHeader = GetPediatricGraphItemHeader(transducerType, aidType, topEar);
            PediatricGraphItem topGraphItem = GetPediatricGraphItem(topAudiogramResponses, topSpeechResponses);

			IEnumerable<AudiogramResponse> bottomAudiogramResponses = _toneController.CurrentAudiogram.Audiogram.Pediatric.AudiogramResponses.Where(x => x.Ear != topEar &&
				x.Transducer.Type == transducerType && x.AidedCondition == aidType);

			IEnumerable<SpeechResponse> bottomSpeechResponses = _toneController.CurrentAudiogram.Audiogram.Pediatric.SpeechResponses.Where(x => x.Ear != topEar &&
				x.Transducer.Type == transducerType && x.AidedCondition == aidType);

			string bottomHeader = GetPediatricGraphItemHeader(transducerType, aidType, bottomEar);
			PediatricGraphItem bottomGraphItem = GetPediatricGraphItem(bottomAudiogramResponses, bottomSpeechResponses);

            // A graph counts as empty only when it has no series; the graph builders add a series
            // only when responses exist. SDT data counts here even when SDT display is off.
            bool hasNoTopData = !topGraphItem.AudiogramGraph.Series.Any() && !topGraphItem.SdtGraph.Series.Any();
            bool hasNoBottomData = !bottomGraphItem.AudiogramGraph.Series.Any() && !bottomGraphItem.SdtGraph.Series.Any();
            
            // Returning null makes GetPediatricItemsFromTest skip this transducer and aid
            // combination, so no page is made for it.
            if (hasNoTopData && hasNoBottomData)
            {
                return null;
            }

            return new PediatricTableItem
            {
                TopGraphItem = topGraphItem,
                BottomGraphItem = bottomGraphItem,
				TopGraphItemHeader = topHeader,
				BottomGraphItemHeader = bottomHeader,
                HeaderBackground = HeaderBackground
            };
		}

	    /// <summary>
	    /// Produces headers such as "transducer - aid - ear" from the localized enum strings, in
	    /// that fixed order.
	    /// </summary>
	    private string GetPediatricGraphItemHeader(TransducerType transducerType, Aided aidType, Ears ears)
	    {
		    string transducerTypeString = transducerEnumResourceProvider.GetString(transducerType);
			string aidTypeString = aidEnumResourceProvider.GetString(aidType);
			string earString = earEnumResourceProvider.GetString(ears);

			return string.Format("{0} - {1} - {2}", transducerTypeString, aidTypeString, earString);
	    }

        /// <summary>
        /// Both graphs are always built; IsSdtVisibile only controls whether the SDT graph is
        /// shown.
        /// </summary>
        private PediatricGraphItem GetPediatricGraphItem(IEnumerable<AudiogramResponse> pediatricAudiogramReponses, IEnumerable<SpeechResponse> pediatricSdtResponses)
        {
            GraphItem audiogramGraphItem = GetAudiogramGraphWithData(pediatricAudiogramReponses);
            GraphItem sdtGraphItem = GetSdtGraphWithData(pediatricSdtResponses);

            return new PediatricGraphItem
            {
                AudiogramGraph = audiogramGraphItem,
                SdtGraph = sdtGraphItem,
                IsSdtVisibile = _enableSdt
            };
        }

        /// <summary>
        /// Starts from the empty axis setup and adds one scatter series only when there are
        /// responses. This keeps GetPediatricItem's empty-graph test reliable.
        /// </summary>
        private GraphItem GetAudiogramGraphWithData(IEnumerable<AudiogramResponse> pediatricAudiogramReponses)
        {
            GraphItem graphItem = GetAudiogramGraph();
            if (pediatricAudiogramReponses == null || !pediatricAudiogramReponses.Any())
            {
                return graphItem;
            }

            List<ISymbol> audiogramSymbols = new List<ISymbol>();
            // Makes one symbol per distinct frequency and level pair, passing every response at
            // that point to the symbol provider. For example, responses at 1000 Hz of 40, 40 and
            // 50 give two symbols, and the one at 40 carries two responses.
            foreach (var freqGrouping in pediatricAudiogramReponses.GroupBy(x => x.Frequency))
            {
                foreach (var levelAudiogramReponseGrouping in freqGrouping.ToList().GroupBy(x => x.Intensity.Level).ToList())
                {
                    List<AudiogramResponse> pediatricAudiogramResponseBasesForOneGraphSymbol = levelAudiogramReponseGrouping.ToList();
                    AudiogramResponse pediatricAudiogramResponseBase = pediatricAudiogramResponseBasesForOneGraphSymbol.First();

                    audiogramSymbols.Add(_pediatricSymbolProvider.GetSymbol(pediatricAudiogramResponseBase.Frequency,
                        pediatricAudiogramResponseBase.Intensity.Level, pediatricAudiogramResponseBasesForOneGraphSymbol));
                }
            }

            ScatterShape scatterShape = new ScatterShape();
            scatterShape.SetSymbols(audiogramSymbols);
            scatterShape.UseCenterConversion = true;
            scatterShape.SymbolSize = double.NaN;
            graphItem.Series.Add(scatterShape);

            return graphItem;
        }

        /// <summary>
        /// Unlike the placeholder graph, the X axis here starts at 200; the 6 kHz branch mirrors
        /// the one in InitializeDesignData.
        /// </summary>
        private GraphItem GetAudiogramGraph()
        {
            GraphItem graphItem = new GraphItem();
            graphItem.XAxisMin = 200;
            graphItem.YAxisMin = 8;
            graphItem.YAxisMax = 112;
            graphItem.GraphHeight = 405;
            if (_enable6k.HasValue && _enable6k.Value)
            {
                graphItem.GraphWidth = 375;
                graphItem.XAxisMax = 7500;
                graphItem.XAxisMajorTicks = new DoubleCollection { 250, 500, 1000, 2000, 4000 };
                graphItem.XAxisMinorTicks = new DoubleCollection { 750, 1500, 3000, 6000 };
            }
            else
            {
                graphItem.GraphWidth = 370;
                graphItem.XAxisMax = 5500;
                graphItem.XAxisMajorTicks = new DoubleCollection { 250, 500, 1000, 2000, 4000 };
                graphItem.XAxisMinorTicks = new DoubleCollection { 750, 1500, 3000 };
            }

            return graphItem;
        }

        /// <summary>
        /// A narrow, 90-wide graph whose X axis spans 0 to 2000. Every symbol is placed at X =
        /// 1000, so all SDT points line up in one column by level.
        /// </summary>
        private GraphItem GetSdtGraphWithData(IEnumerable<SpeechResponse> pediatricSdtResponses)
        {
            GraphItem graphItem = new GraphItem();
            graphItem.XAxisMin = 0;
            graphItem.XAxisMax = 2000;
            graphItem.YAxisMin = 8;
            graphItem.YAxisMax = 112;
            graphItem.XAxisMajorTicks = new DoubleCollection { 1000 };
            graphItem.XAxisMinorTicks = new DoubleCollection { 1000 };
            graphItem.GraphHeight = 405;
            graphItem.GraphWidth = 90;

            if (pediatricSdtResponses == null || !pediatricSdtResponses.Any())
            {
                return graphItem;
            }

            List<ISymbol> sdtSymbols = new List<ISymbol>();
            // Groups on the Intensity value itself, so it follows that type's equality, while the
            // audiogram graph groups on Intensity.Level.
            foreach (var levelSpeechResponseGrouping in pediatricSdtResponses.GroupBy(x => x.Intensity).ToList())
            {
                List<SpeechResponse> pediatricAudiogramResponseBasesForOneGraphSymbol = levelSpeechResponseGrouping.ToList();
                SpeechResponse pediatricAudiogramResponseBase = pediatricAudiogramResponseBasesForOneGraphSymbol.First();

				sdtSymbols.Add(_pediatricSymbolProvider.GetSymbol(1000, pediatricAudiogramResponseBase.Intensity.Level, pediatricAudiogramResponseBasesForOneGraphSymbol));
            }

            ScatterShape scatterShape = new ScatterShape();
            scatterShape.SetSymbols(sdtSymbols);
            scatterShape.UseCenterConversion = true;
            scatterShape.SymbolSize = double.NaN;
            graphItem.Series.Add(scatterShape);

            return graphItem;
        }

        /// <summary>
        /// A missing setting reaches Convert.ToBoolean as null and becomes false.
        /// </summary>
        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
		{
			ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(PEDIATRIC_TABLE_SHOWIFCONTENT_KEY));
		}

		/// <summary>
		/// A null condition leaves everything unchanged. Otherwise the settings are parsed again,
		/// because the 6 kHz preference depends on UseWyswygSetting, and the pages are rebuilt.
		/// This needs settings stored earlier by SettingsUpdated.
		/// </summary>
		public void PrintConditionChanged(IReportPrintCondition condition)
		{
		    if (condition == null)
		    {
		        return;
		    }

            UseWyswygSetting = !condition.UseTemplateDefinedSettings;

			ParseSettings();
            UpdateData();
		}

	    private void ParseSettings()
	    {
            // Combines the configured 6 kHz value, which is null when no pediatric configuration
            // was found, with the report setting and the UseWyswygSetting flag.
            _enable6k = AudConfiguration.GetPreferredValue(_pediatricConfiguration?.Enable6kHz, _settings.GetBooleanSetting(PEDIATRICTABLE_ENABLE6K_KEY), UseWyswygSetting);
            
            bool? showSdt = _settings.GetBooleanSetting(PEDIATRIC_TABLE_SHOWSDT_KEY);
		    // A missing SDT setting leaves SDT hidden.
		    _enableSdt = (showSdt.HasValue && showSdt.Value);

			// The top ear comes from its setting by enum name; an empty or unknown string falls
			// back to Left.
			if (!Enum.TryParse(_settings.GetStringSetting(PEDIATRIC_TABLE_TOP_EAR), out _topEar))
			{
				_topEar = Ears.Left;
			}
        }

        /// <summary>
        /// Resource lookup for the display name; it throws InvalidOperationException rather than
        /// return null when the key is absent.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string PediatricTable_DisplayName()
            {
                string __temp_value = _rm.GetString("PediatricTable_DisplayName");
                if (__temp_value == null) throw new System.InvalidOperationException("Could not find string resource with key: PediatricTable_DisplayName");
                return __temp_value;
            }

            /// <summary>
            /// The base name matches this class's full name, and the resources are looked up in the
            /// assembly that holds this class.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable.PediatricTableViewModel", typeof(PediatricTableViewModel).Assembly);
        }
    }
}
