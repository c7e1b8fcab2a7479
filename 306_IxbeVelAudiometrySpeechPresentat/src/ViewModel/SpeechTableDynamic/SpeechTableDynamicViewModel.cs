/*
 * Builds the rows and column headers of a speech-test table shown as a report element, and decides
 * whether the element is hidden. Rows come from one of two sources, chosen by UseWyswygSetting,
 * which PrintConditionChanged sets: the fixed rows stored in the element's settings, or the test
 * list of the speech configuration. UpdateData clears ConfiguredSpeechRows and builds placeholder
 * rows. When a current audiogram exists, it passes them through SpeechRowCalculator.
 * FinishUpdateData then caps the row count, sorts by time, announces the new size and recomputes
 * HideElement. Initialize loads the header brush, the speech configuration and the ambient-noise
 * brushes before its final SettingsUpdated call, because ParseSettings reads _settings and, in
 * WYSIWYG mode, _speechConfiguration.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableDynamic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Resources;
    using NorsaVel.DataModel.Interface;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel;
    using NorsaVel.WpfMvvm;
    using IxbeVel.Audiometry.Interface;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event;
    using IxbeVel.Audiometry.SpeechModel.Interface;
    using IxbeVel.Audiometry.SpeechPresentation.Controls;
    using IxbeVel.Audiometry.SpeechPresentation.Interface;
    using IxbeVel.Audiometry.SpeechPresentation.SettingEditor;
    using IxbeVel.Common.GlobalConfigurationModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Tools.CustomTool.Interface;

        /// <summary>
        /// The SpeechTableDynamicViewModel class.
        /// </summary>
        [GenerateLangText("Name", "Speech Table Dynamic")]

        [GenerateLangText("Hash_HeaderText", "#")]
        [GenerateLangText("Ear_HeaderText", "Ear")]
        [GenerateLangText("Test_HeaderText", "Test")]
        [GenerateLangText("dB_HeaderText", "dB")]
        [GenerateLangText("Score_HeaderText", "Score")]
        [GenerateLangText("CorrectScore_HeaderText", "(%)")]
        [GenerateLangText("SNR_HeaderText", "SNR")]
        [GenerateLangText("Info_HeaderText", "Stimulus")]
        [RegisterResource(@"ViewModel\SpeechTableDynamic\Resources.xaml")]
        [RegisterType(typeof(ISpeechTableDynamicViewModel))]
        public class SpeechTableDynamicViewModel : ViewModelBase, ISpeechTableDynamicViewModel
        {
            
            /// <summary>                                                                                                          
            /// The SPEECH_TABLE_WYSWYG_SETTINGS_KEY constant.                                                                     
            /// </summary>                                                                                                         
            public const string SPEECH_TABLE_WYSWYG_SETTINGS_KEY = "SpeechTableWyswygSettingMode";
            
            /// <summary>                                                                                                          
            /// The SPEECH_TABLE_INDEX_SETTINGS_KEY constant.                                                                     
            /// </summary>                                                                                                         
            public const string SPEECH_TABLE_INDEX_SETTINGS_KEY = "SpeechTableShowIndexKey";
            /// <summary>
            /// Settings key whose boolean value becomes ShowIfContent; when it is true, the element
            /// is hidden in print mode while the table has no rows.
            /// </summary>
            public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

            /// <summary>
            /// Fixed size limits exposed through MinHeight and MinWidth; they never change at run
            /// time.
            /// </summary>
            private const double MIN_HEIGHT = 100;
            private const double MIN_WIDTH = 300;
            /// <summary>
            /// NaN as a height is the WPF value for automatic sizing, so the element's original
            /// height follows its content while the original width stays fixed.
            /// </summary>
            private const double ORIGINAL_HEIGHT = double.NaN;
            private const double ORIGINAL_WIDTH = 460;
            /// <summary>
            /// Turns TableHeaders enum values into localized column header text from
            /// StringResource; GetSpeechTableHeader is its only caller.
            /// </summary>
            private readonly EnumResourceProvider<TableHeaders> _speechTableResourceProvider = new EnumResourceProvider<TableHeaders>(typeof(StringResource));
            /// <summary>
            /// Provides the global, speech and ambient-noise configuration models, each looked up
            /// by its unique id.
            /// </summary>
            private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
            private readonly ICurrentSpeechController _currentSpeechController;
            private readonly IGUIMessenger _messenger;
            /// <summary>
            /// Stored by SettingsUpdated and parsed again by ParseSettings on every print-condition
            /// change, so it must be set before PrintConditionChanged runs.
            /// </summary>
            private ReportElementSettingsVO _settings;
            /// <summary>
            /// Stays null when the speech configuration model cannot be loaded; UpdateData then
            /// falls back to static rows, and SortData returns without sorting in WYSIWYG mode.
            /// </summary>
            private ISpeechConfiguration _speechConfiguration;
            private readonly ISpeechAudiogramSymbolProvider _symbolProvider;
            /// <summary>
            /// Maps each ambient-noise evaluation to a brush for SpeechRowCalculator.GetRows; it
            /// stays empty if ReadAmbientNoiseConfiguration finds no speech configuration model.
            /// </summary>
            private Dictionary<AmbientNoiseEvaluation, Brush> _ambientNoiseColorTranslation = new Dictionary<AmbientNoiseEvaluation, Brush>();
            /// <summary>
            /// Deserialized from the element settings; it supplies the column layout, the fixed
            /// rows, MaxRows and the stored sort order, and its columns and MaxRows apply in
            /// WYSIWYG mode as well.
            /// </summary>
            private SpeechTableRowsConfiguration _speechLegendTableStaticConfiguration;
            private readonly ILogger _logger;
            /// <summary>
            /// Wires CurrentAudiogramChanged to changes of the speech controller's selected data
            /// model.
            /// </summary>
            private ViewModelUpdater _viewModelUpdater;

            /// <summary>
            /// Gets or sets the ConfiguredSpeechRows, Container for the Legend.
            /// </summary>
            public RangeObservableCollection<SpeechTableRowItem> ConfiguredSpeechRows
            {
                // Stored under the key "SpeechTableRowItem" rather than the property name, so the
                // getter and setter must keep using that same key.
                get { return GetValue<RangeObservableCollection<SpeechTableRowItem>>("SpeechTableRowItem"); }

                private set
                {
                    SetValue("SpeechTableRowItem", value);
                }
            }

            /// <summary>
            /// Empties the existing collection in place; the collection object itself is never
            /// replaced after construction, so bindings keep pointing to it.
            /// </summary>
            private void ClearConfiguredSpeechRows()
            {
                ConfiguredSpeechRows.Clear();
            }

            /// <summary>
            /// Copies the rows into a new list first and then adds them with a single AddRange
            /// call, keeping their order.
            /// </summary>
            private void AddToConfiguredSpeechRows(List<SpeechTableRowItem> rows)
            {
                List<SpeechTableRowItem> itemsToAdd = new List<SpeechTableRowItem>();
                foreach (SpeechTableRowItem speechTableRowItem in rows)
                {
                    itemsToAdd.Add(speechTableRowItem);
                }
                ConfiguredSpeechRows.AddRange(itemsToAdd);
            }
              
            /// <summary>
            /// Gets or sets the VisibleColumns.
            /// </summary>
            public ObservableCollection<SpeechColumnVisibility> VisibleColumns
            {
                get { return GetValue<ObservableCollection<SpeechColumnVisibility>>("VisibleColumns"); }

                private set
                {
                    SetValue("VisibleColumns", value);
                }
            } 

            /// <summary>
            /// Gets or sets the DynamicColumnHeaders, Container for the ColumnHeaders .
            /// </summary>
            public ObservableCollection<HeaderItem> DynamicColumnHeaders
            {
                // Replaced as a whole by UpdateTableColumns on each settings parse, while SortData
                // later changes only the HeaderLink of the index column item in place.
                get { return GetValue<ObservableCollection<HeaderItem>>("DynamicColumnHeaders"); }

                private set
                {
                    SetValue("DynamicColumnHeaders", value);
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the UseWyswygSetting is active.
            /// </summary>
            public bool UseWyswygSetting
            {
                // True when the print condition says not to use template-defined settings; it
                // selects the row source, the sort source and the way SymbolCalculator resolves
                // symbols.
                get { return GetValue<bool>("UseWyswygSetting"); }

                set
                {
                    SetValue("UseWyswygSetting", value);
                }
            }

            /// <summary>
            /// Gets the Id.
            /// </summary>
            public Guid InstanceId { get; private set; }

            /// <summary>
            /// Gets the Name.
            /// </summary>
            public string DisplayName => Lang.Name();

            /// <summary>
            /// Gets property of the MinHeight.
            /// </summary>
            public double MinHeight => MIN_HEIGHT;

            /// <summary>
            /// Gets property of the MinWidth.
            /// </summary>
            public double MinWidth => MIN_WIDTH;

            /// <summary>
            /// NaN, so the element's original height is automatic.
            /// </summary>
            public double OriginalHeight => ORIGINAL_HEIGHT;

            public double OriginalWidth => ORIGINAL_WIDTH;

            /// <summary>
            /// Gets or sets a value indicating whether the Height.
            /// </summary>
            public double Height
            {
                // Reset to NaN after every data update, so the height follows the new row count.
                get { return GetValue<double>("Height"); }

                set
                {
                    {
                        SetValue("Height", value);
                    }
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the Width.
            /// </summary>
            public double Width
            {
                get { return GetValue<double>("Width"); }

                set
                {
                    {
                        SetValue("Width", value);
                    }
                }
            }

            /// <summary>
            ///  Gets or sets a value indicating whether the IsPrintMode.
            /// </summary>
            public bool IsPrintMode
            {
                // Set only through SwitchToDesignMode and SwitchToPrintMode.
                get { return GetValue<bool>("IsPrintMode"); }

                private set
                {
                    SetValue("IsPrintMode", value);
                    // Changing print mode re-evaluates whether the element should be hidden. Row
                    // updates also recalculate the hidden state in FinishUpdateData.
                    VerifyConditionalDisplay();
                }
            }

            /// <summary>
            /// Filled from the settings in ParseShowIFContentSettings; changing it does not
            /// recompute HideElement by itself.
            /// </summary>
            public bool ShowIfContent
            {
                get => GetValue<bool>("ShowIfContent");
                set => SetValue("ShowIfContent", value);
            }
            /// <summary>
            /// Computed only by VerifyConditionalDisplay.
            /// </summary>
            public bool HideElement
            {
                get => GetValue<bool>("HideElement");
                set => SetValue("HideElement", value);
            }

            /// <summary>
            /// Gets Gets or sets a value indicating whether the HeaderBackground.
            /// </summary>
            public SolidColorBrush HeaderBackground { get; private set; }


            /// <summary>
            /// Initializes a new instance of the <see cref="SpeechTableDynamicViewModel"/> class.
            /// </summary>
            /// <param name="currentSpeechController">object containing the current Speech</param>
            public SpeechTableDynamicViewModel(
                ICurrentSpeechController currentSpeechController,
                IGUIMessenger messenger,
                IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                ILogger logger,
                ISpeechAudiogramSymbolProvider symbolProvider)
            {
                // A new Guid is created for each instance, so two tables in one report never share
                // an id.
                InstanceId = Guid.NewGuid();
                _currentSpeechController = currentSpeechController;
                _messenger = messenger;
                _viewModelUpdater = new ViewModelUpdater(messenger);
                // Every change of the selected speech data model leads to a full UpdateData
                // through CurrentAudiogramChanged.
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel(CurrentAudiogramChanged, _currentSpeechController);
                // Passing this as recipient ties each registration to this instance.
                _messenger.Register<SpeechConfigurationDataUpdatedEvent>(this, SpeechConfigurationChanged);

                _configurationRepository = configurationRepository;
                _logger = logger;
                _symbolProvider = symbolProvider;

                // All three collections are created here and stay the same objects afterward,
                // because UpdateData, SortData and LimitMaximumRows read and refill
                // ConfiguredSpeechRows without null checks.
                DynamicColumnHeaders = new ObservableCollection<HeaderItem>();
                VisibleColumns = new ObservableCollection<SpeechColumnVisibility>();
                ConfiguredSpeechRows = new RangeObservableCollection<SpeechTableRowItem>();
                
                _messenger.Register<SpeechSymbolsUpdatedEvent>(this, SymbolsUpdated);
                _messenger.Register<RowSortingChangedEvent>(this, RowSortingChanged);
            }

            /// <summary>
            /// A changed speech configuration only rebuilds the rows; the cached
            /// _speechConfiguration and ambient-noise brushes loaded in Initialize are kept.
            /// </summary>
            private void SpeechConfigurationChanged(SpeechConfigurationDataUpdatedEvent obj)
            {
                UpdateData();
            }

            /// <summary>
            /// Rebuilds the rows so the placeholder and calculated symbols use the updated symbol
            /// set.
            /// </summary>
            private void SymbolsUpdated(SpeechSymbolsUpdatedEvent e)
            {
                UpdateData();
            }

            /// <summary>
            /// Rebuilds the rows, and SortData reads the current sort order again from its
            /// mode-specific source.
            /// </summary>
            private void RowSortingChanged(RowSortingChangedEvent obj)
            {
                UpdateData();
            }

            /// <summary>
            /// The order matters: the header brush and the default sizes come first, then the
            /// speech configuration and the ambient-noise brushes, and SettingsUpdated runs last
            /// because parsing and row building depend on all of them.
            /// </summary>
            public void Initialize(ReportElementSettingsVO settings)
            {
                // The global configuration is read only to get the header background; if it is
                // missing, HeaderBackground stays unset and only an error is logged.
                var globalConfigurationModel = _configurationRepository.GetConfigurationModel(IxbeVel.Common.GlobalConfigurationModel.Interface.GlobalConfigurationId.UniqueId);
                if (globalConfigurationModel is IGlobalConfigurationModels globalConfigurationModels)
                {
                    /* Default Values*/
                    HeaderBackground = new SolidColorBrush(globalConfigurationModels.GlobalConfiguration.ReportElement.HeaderBackground);
                }
                else
                {
                    _logger.WriteError("Global configuration model is null.");
                }

                /* Load default values. */
                Width = Double.NaN;
                // Both sizes start as NaN, which means automatic in WPF.
                Height = Double.NaN;

                // A missing speech configuration model is logged but not thrown, leaving
                // _speechConfiguration null.
                var speechConfigurationModel = _configurationRepository.GetConfigurationModel(SpeechConfigurationModel.Interface.SpeechConfigurationId.UniqueId);
                if (speechConfigurationModel is ISpeechConfigurationModel speechConfigurationInterface)
                {
                    _speechConfiguration = speechConfigurationInterface.SpeechConfiguration;
                }
                else
                {
                    _logger.WriteError("Speech configuration model is null. Unable to load speech configuration.");
                }
                // Reads the speech configuration model a second time to build the ambient-noise
                // brushes.
                ReadAmbientNoiseConfiguration();

                // Goes through the public settings path so the first build follows the same steps
                // as later settings changes.
                SettingsUpdated(settings);
            }

            /// <summary>
            /// Builds one brush for each of the four AmbientNoiseEvaluation values from the colors
            /// in the speech configuration; indexer assignment replaces any brush from an earlier
            /// call.
            /// </summary>
            private void ReadAmbientNoiseConfiguration()
            {
                var speechConfigurationModel = _configurationRepository.GetConfigurationModel(SpeechConfigurationModel.Interface.SpeechConfigurationId.UniqueId);
                if (speechConfigurationModel is ISpeechConfigurationModel speechConfigurationInterface)
                {
                    var ambientNoiseSettings = speechConfigurationInterface.SpeechConfiguration.AmbientNoise;

                    _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Ok] = new SolidColorBrush(ambientNoiseSettings.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Ok));
                    // Only the Ok color stays fully opaque; Amber, Red and Undefined are drawn at
                    // half opacity.
                    _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Amber] = new SolidColorBrush(ambientNoiseSettings.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Amber)) { Opacity = .5 };
                    _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Red] = new SolidColorBrush(ambientNoiseSettings.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Red)) { Opacity = .5 };
                    _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Undefined] = new SolidColorBrush(ambientNoiseSettings.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Undefined)) { Opacity = .5 };


                }
                else
                {
                    _logger.WriteError("SpeechConfigurationModel is null. Unable to load Ambient noise color configuration.");
                }
            }

            /// <summary>
            /// Public entry point for new element settings: it stores them, parses columns and the
            /// ShowIfContent flag, then rebuilds the rows.
            /// </summary>
            public void SettingsUpdated(ReportElementSettingsVO settings)
            {
                _settings = settings;
                ParseSettings();
                UpdateData();
            }


            /// <summary>
            /// Refreshes ShowIfContent, the static configuration and the column headers from
            /// _settings, in that order.
            /// </summary>
            private void ParseSettings()
            {
                ParseShowIFContentSettings(_settings);
                
                // Later code checks this configuration for null in UpdateTableColumns,
                // LimitMaximumRows, GetDataFromStaticConfiguration and SortData.
                _speechLegendTableStaticConfiguration = _settings.GetComplexXmlSetting<SpeechTableRowsConfiguration>(SPEECH_TABLE_WYSWYG_SETTINGS_KEY);
                if (UseWyswygSetting)
                {
                    // In WYSIWYG mode the configured sort order replaces the stored one, so the
                    // index header icon built next matches the order SortData applies.
                    _speechLegendTableStaticConfiguration.RowSorting = _speechConfiguration.Sorting;
                }

                UpdateTableColumns(_speechLegendTableStaticConfiguration);
            }

            private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
            {
                // The new flag takes effect on HideElement only after the UpdateData that follows
                // in SettingsUpdated and PrintConditionChanged reaches FinishUpdateData.
                ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
            }

            private void UpdateTableColumns(SpeechTableRowsConfiguration configuration)
            {
                // Without a configuration, the previous column headers stay in place.
                if (configuration == null)
                {
                    return;
                }

                var editableColumnCollection = configuration.EditableColumnCollection;

                // A null column collection also keeps the previous headers instead of clearing
                // them.
                if (editableColumnCollection != null)
                {
                    var columns = new ObservableCollection<HeaderItem>();

                    // Builds a fresh header collection, one HeaderItem per configured column and
                    // in the configured order.
                    foreach (var col in editableColumnCollection.Elements)
                    {
                        // DisplayId is shifted down by one from DisplayIndex, so a column with
                        // DisplayIndex 1 gets DisplayId 0.
                        var item = new HeaderItem
                        {
                            DisplayId = col.DisplayIndex - 1,
                            IsVisible = col.IsVisible,
                            Name = GetSpeechTableHeader(col.ColumnHeader)
                        };

                        

                        // Only the Index, Transducer and HearingAid columns get an image; the
                        // Index image depends on the sort direction, and every other column has no
                        // HeaderLink.
                        switch (col.ColumnHeader)
                        {
                            case TableHeaders.Index:
                                if (configuration.RowSorting == SpeechConfigurationModel.Interface.Common.RowSortingType.HighestTimeFirst)
                                {
                                    item.HeaderLink = new Uri("pack://application:,,,/IxbeVel.Audiometry.SpeechPresentation;component/Images/Clock-arrow-up.png");
                                }
                                else if (configuration.RowSorting == SpeechConfigurationModel.Interface.Common.RowSortingType.LowestTimeFirst)
                                {
                                    item.HeaderLink = new Uri("pack://application:,,,/IxbeVel.Audiometry.SpeechPresentation;component/Images/Clock-arrow-down.png");
                                }
                                else
                                {
                                    item.HeaderLink = null;
                                }
                                break;
                            case TableHeaders.Transducer:
                                item.HeaderLink = new Uri("pack://application:,,,/IxbeVel.Audiometry.SpeechPresentation;component/Images/SoundOutput.gif");
                                break;
                            case TableHeaders.HearingAid:
                                item.HeaderLink = new Uri("pack://application:,,,/IxbeVel.Audiometry.SpeechPresentation;component/Images/HearingInstrument.gif");
                                break;
                            default:
                                break;
                        }
                        columns.Add(item);
                    }

                    // Assigning a new collection raises a single property change instead of one
                    // notification per item.
                    DynamicColumnHeaders = columns;
                }
            }

            /// <summary>
            /// Returns the localized text for the column, and SortData searches for the index
            /// column by that text.
            /// </summary>
            private string GetSpeechTableHeader(TableHeaders tableHeader)
            {
                return _speechTableResourceProvider.GetString(tableHeader);
            }

            /// <summary>
            /// The event payload is ignored; any change of the current audiogram rebuilds the whole
            /// table.
            /// </summary>
            private void CurrentAudiogramChanged(EventBase<SpeechId> ev)
            {
                UpdateData();
            }

            /// <summary>
            /// Rebuilds the table in three stages: placeholder rows from configuration, measured
            /// rows when an audiogram is present, then truncation, sorting and visibility in
            /// FinishUpdateData.
            /// </summary>
            private void UpdateData()
            {
                ClearConfiguredSpeechRows();

                List<SpeechTableRowItem> rowsFromConfiguration;
                // WYSIWYG rows are used only when the speech configuration and its test list both
                // exist; otherwise, in either mode, the static fixed rows are used.
                if (UseWyswygSetting)
                {
                    if (_speechConfiguration?.SpeechTestConfiguration != null)
                    {
                        rowsFromConfiguration = GetDataFromWysiwygConfiguration();
                    }
                    else
                    {
                        rowsFromConfiguration = GetDataFromStaticConfiguration();
                    }
                }
                else
                {
                    rowsFromConfiguration = GetDataFromStaticConfiguration();
                } 

                // Without a current audiogram, the placeholder rows are shown as they are.
                if (_currentSpeechController.CurrentAudiogram == null)
                {
                    AddToConfiguredSpeechRows(rowsFromConfiguration);
                    // SpeechTableRowItem must be a reference type, since foreach assigns Index on
                    // it. The indexes set after adding therefore reach the items already in
                    // ConfiguredSpeechRows before SortData orders them by Index.
                    Addindexestorows(rowsFromConfiguration);
                    FinishUpdateData();
                    return;
                }

                // The calculator combines the current audiogram with the placeholder rows and the
                // symbol provider, and it takes the ambient-noise brushes when producing the rows.
                SpeechRowCalculator speechRowCalculator = new SpeechRowCalculator(_currentSpeechController.CurrentAudiogram, rowsFromConfiguration, _symbolProvider, UseWyswygSetting);
                List<SpeechTableRowItem> rows = speechRowCalculator.GetRows(_ambientNoiseColorTranslation);
                
                AddToConfiguredSpeechRows(rows);

                FinishUpdateData();
            }

            /// <summary>
            /// Numbers the rows from zero in list order; for example, three rows get the indexes 0,
            /// 1 and 2, so the default sort keeps the configured order.
            /// </summary>
            private void Addindexestorows(List<SpeechTableRowItem> rowsFromConfiguration)
            {
                int index = 0;

                foreach (var speechTableRowItem in rowsFromConfiguration)
                {
                    speechTableRowItem.Index = index++;
                }
            }

            /// <summary>
            /// Truncation happens before sorting, so the first MaxRows rows in incoming order
            /// survive. For example, with MaxRows 2 and rows A, B, C, A and B are kept and then
            /// sorted. The size event and the Height reset come after the final row set, and
            /// VerifyConditionalDisplay runs last because it reads the final row count.
            /// </summary>
            private void FinishUpdateData()
            {
                LimitMaximumRows();
                SortData();
                _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
                Height = double.NaN;
                VerifyConditionalDisplay();
            }

            /// <summary>
            /// The sort order comes from the speech configuration in WYSIWYG mode and from the
            /// static configuration otherwise; if that source is null, the rows and the index
            /// header stay as they are.
            /// </summary>
            private void SortData()
            {
                List<SpeechTableRowItem> sortedRows = new List<SpeechTableRowItem>();

                IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.RowSortingType sortingType;

                if (UseWyswygSetting)
                {
                    if (_speechConfiguration == null)
                    {
                        return;
                    }
                    sortingType = _speechConfiguration.Sorting; 
                }
                else
                {
                    if (_speechLegendTableStaticConfiguration == null)
                    {
                        return;
                    }
                    sortingType = _speechLegendTableStaticConfiguration.RowSorting;
                }

                // Looks the index column up by its header text, so this relies on the "#" resource
                // string. If no header carries that name, a detached item receives the HeaderLink
                // assignments below.
                var rowIndex = DynamicColumnHeaders.FirstOrDefault(d => d.Name == "#") ?? new HeaderItem();

                switch (sortingType)
                {
                    // HighestTimeFirst sorts by StoreIndex in ascending order; for example,
                    // StoreIndex values 3, 1, 2 become 1, 2, 3.
                    case SpeechConfigurationModel.Interface.Common.RowSortingType.HighestTimeFirst:
                        sortedRows = ConfiguredSpeechRows.OrderBy(f => f.StoreIndex).ToList();
                        rowIndex.HeaderLink = new Uri("pack://application:,,,/IxbeVel.Audiometry.SpeechPresentation;component/Images/Clock-arrow-up.png");
                        break;
                    case SpeechConfigurationModel.Interface.Common.RowSortingType.LowestTimeFirst:
                        // LowestTimeFirst sorts by StoreIndex in descending order, so 3, 1, 2
                        // becomes 3, 2, 1.
                        sortedRows = ConfiguredSpeechRows.OrderByDescending(f => f.StoreIndex).ToList();
                        rowIndex.HeaderLink = new Uri("pack://application:,,,/IxbeVel.Audiometry.SpeechPresentation;component/Images/Clock-arrow-down.png");
                        break;
                    default:
                        // Any other sort type orders by Index in ascending order and removes the
                        // index column's image.
                        sortedRows = ConfiguredSpeechRows.OrderBy(f => f.Index).ToList();
                        rowIndex.HeaderLink = null;
                        break;
                }

                // The sorted copy is taken before clearing, since the OrderBy queries above were
                // materialized by ToList.
                ClearConfiguredSpeechRows();
                ConfiguredSpeechRows.AddRange(sortedRows);
            }

            /// <summary>
            /// Caps the row count at MaxRows from the static configuration in both modes; if there
            /// is no static configuration, the row count is not limited.
            /// </summary>
            private void LimitMaximumRows()
            {
                if (_speechLegendTableStaticConfiguration == null)
                {
                    return;
                }

                // For example, MaxRows 5 leaves 5 rows as they are, while 8 rows are cut to the
                // first 5; a MaxRows of 0 empties any non-empty table.
                if (ConfiguredSpeechRows.Count <= _speechLegendTableStaticConfiguration.MaxRows)
                {
                    return;
                }

                List<SpeechTableRowItem> rowList = ConfiguredSpeechRows.ToList();
                ClearConfiguredSpeechRows();
                ConfiguredSpeechRows.AddRange(rowList.Take(_speechLegendTableStaticConfiguration.MaxRows));
            }

            /// <summary>
            /// Creates one placeholder row for each fixed row in the static configuration, with NaN
            /// for all measured values, so the table shows its layout before any measurement
            /// exists.
            /// </summary>
            private List<SpeechTableRowItem> GetDataFromStaticConfiguration()
            {
                if (_speechLegendTableStaticConfiguration == null)
                {
                    return new List<SpeechTableRowItem>();
                }

                List<SpeechTableRowItem> configuredSpeechItems = new List<SpeechTableRowItem>();

                // The first point carries a second intensity of 10 dB and the second carries null;
                // they are used only to pick the symbols for each row, as symMasked and
                // symUnMasked respectively.
                var dummyMaskedPoint = new SpeechPoint(new Intensity(0.0, Intensity.IntensityUnit.dB), new Intensity(10.0, Intensity.IntensityUnit.dB), Response.NoResponse);

                var dummyMaskedEarPoint = new SpeechPoint(new Intensity(0.0, Intensity.IntensityUnit.dB), null, Response.NoResponse);

                foreach (var row in _speechLegendTableStaticConfiguration.FixRows)
                {
                    SpeechTestType speechTestType = Common.GetSpeechTestType(row.SpeechTestType);

                    Aid aid = null;

                    // Aided.Aid maps to hearing aid number 1 and HearingAid2 to number 2; any
                    // other value means no aid.
                    if (row.Aid == Aided.Aid)
                    {
                        aid = new Aid(1);
                    }
                    else if (row.Aid == Aided.HearingAid2)
                    {
                        aid = new Aid(2);
                    }

                    // These conditions exist only for the symbol lookup; the headphone transducer
                    // with an empty name does not appear in the row, whose transducer text comes
                    // from row.Transducer.
                    var conditions = new MeasurementConditions(0, row.TargetEar, Ears.NeitherEar, new AirTransducer(string.Empty, AirTransducer.AirTransducerType.AirHeadphone), aid, Double.NaN, speechTestType, String.Empty, StimulusSource.TestProcedure);


                    var symMasked = GetSymbol(dummyMaskedPoint, conditions);
                    var symUnMasked = GetSymbol(dummyMaskedEarPoint, conditions);

                    int? aidNr = null; 
                    if (aid != null)
                    {
                        aidNr = aid.Number;
                    }

                    // In static rows every color comes from the ear's default color, except one
                    // slot that uses the NeitherEar default; special signals are null and the
                    // background is transparent.
                    var singleItem = new SpeechTableRowItem(Common.GetSpeechTestTypeString(speechTestType), symUnMasked, symMasked, Common.GetEarString(row.TargetEar), Common.GetSpeechTestTypeString(speechTestType),
                        Intensity.InHL(Double.NaN), Intensity.InHL(Double.NaN), Double.NaN, Double.NaN, Double.NaN, Common.GetTransducerString(row.Transducer), aidNr, Common.GetStimulusSourceString(row.StimulusSource),
                        row.TargetEar.ToEarDefaultColor(), row.TargetEar.ToEarDefaultColor(), Ears.NeitherEar.ToEarDefaultColor(), row.TargetEar.ToEarDefaultColor(), row.TargetEar.ToEarDefaultColor(), Response.NoResponse, null, Brushes.Transparent );

                    configuredSpeechItems.Add(singleItem);
                }

                return configuredSpeechItems;
            }

            /// <summary>
            /// Creates one placeholder row for each entry of the speech test configuration; unlike
            /// static rows, each row takes its aid, special signals and symbol colors from the
            /// configuration entry.
            /// </summary>
            private List<SpeechTableRowItem> GetDataFromWysiwygConfiguration()
            {
                List<SpeechTableRowItem> configuredSpeechItems = new List<SpeechTableRowItem>();

                var dummyMaskedPoint = new SpeechPoint(new Intensity(0.0, Intensity.IntensityUnit.dB), new Intensity(10.0, Intensity.IntensityUnit.dB), Response.NoResponse);

                var dummyMaskedEarPoint = new SpeechPoint(new Intensity(0.0, Intensity.IntensityUnit.dB), null, Response.NoResponse);

                // Only called when _speechConfiguration and its SpeechTestConfiguration are not
                // null, as checked in UpdateData.
                foreach (var row in _speechConfiguration.SpeechTestConfiguration)
                {
                    SpeechTestType speechTestType = Common.GetSpeechTestType(row.SpeechTestType);

                    

                    var conditions = new MeasurementConditions(0, row.TargetEar, Ears.NeitherEar, new AirTransducer(String.Empty, AirTransducer.AirTransducerType.AirHeadphone), row.Aid, Double.NaN, speechTestType, String.Empty, StimulusSource.TestProcedure);

                    var symMasked = GetSymbol(dummyMaskedPoint, conditions);
                    var symUnMasked = GetSymbol(dummyMaskedEarPoint, conditions);

                    var symbolMaskedAppearance = GetSymbolAppearance(dummyMaskedPoint, conditions);
                    // When no symbol appearance is found, the first point's symbol color falls
                    // back to the NeitherEar default; the cast to Brush gives both branches of the
                    // conditional one type.
                    var symbolMaskedColor = symbolMaskedAppearance != null ? (Brush)new SolidColorBrush(symbolMaskedAppearance.SymbolColor) : Ears.NeitherEar.ToEarDefaultColor();

                    var symbolUnMaskedAppearance = GetSymbolAppearance(dummyMaskedEarPoint, conditions);
                    // The second point's symbol color falls back to the target ear's default color
                    // instead.
                    var symbolUnMaskedColor = symbolUnMaskedAppearance != null ? (Brush)new SolidColorBrush(symbolUnMaskedAppearance.SymbolColor) : row.TargetEar.ToEarDefaultColor();

                    int? aidNr = null; 
                    if (row.Aid != null)
                    {
                        aidNr = row.Aid.Number;
                    }

                    // The ear text and color consider both ears and the asymmetric-test special
                    // signal, so such rows show both ears.
                    var configure = new SpeechTableRowItem(Common.GetSpeechTestTypeString(speechTestType), symUnMasked, symMasked, GetEarString(row.TargetEar, row.SpecialSignalsApplied), Common.GetSpeechTestTypeString(speechTestType),
                        Intensity.InHL(Double.NaN), Intensity.InHL(Double.NaN), Double.NaN, Double.NaN, Double.NaN, Common.GetTransducerString(row.Transducer.Type), aidNr, Common.GetStimulusSourceString(row.StimulusSource),
                        GetEarColor(row.TargetEar, row.SpecialSignalsApplied), symbolUnMaskedColor, symbolMaskedColor, row.TargetEar.ToEarDefaultColor(), Ears.NeitherEar.ToEarDefaultColor(), Response.NoResponse, row.SpecialSignalsApplied, Brushes.Transparent );
                    configuredSpeechItems.Add(configure);
                }
                return configuredSpeechItems;
            }

            /// <summary>
            /// For BothEars, or for any ear with AsymmetricTest applied, returns the right-ear and
            /// left-ear texts joined by a space; null special signals fall through to the
            /// single-ear text.
            /// </summary>
            private static string GetEarString(Ears ear, SpecialSignals? specialSignalsApplied)
            {
                if (ear == Ears.BothEars || specialSignalsApplied == SpecialSignals.AsymmetricTest)
                {
                    return String.Format("{0} {1}", Common.GetEarString(Ears.Right), Common.GetEarString(Ears.Left));
                }
                return Common.GetEarString(ear);
            }

            /// <summary>
            /// The same condition as GetEarString selects the BothEars default color, so the text
            /// and the color of a row always agree.
            /// </summary>
            private static Brush GetEarColor(Ears ear, SpecialSignals? specialSignalsApplied)
            {
                if (ear == Ears.BothEars || specialSignalsApplied == SpecialSignals.AsymmetricTest)
                {
                    return Ears.BothEars.ToEarDefaultColor();
                }
                return ear.ToEarDefaultColor();
            }

            /// <summary>
            /// Creates a new SymbolCalculator on each call, so the current UseWyswygSetting value
            /// is always used.
            /// </summary>
            private object GetSymbol(SpeechPoint dummyMaskedPoint, MeasurementConditions conditions)
            {
                var symbolCalculator = new SymbolCalculator(_symbolProvider, UseWyswygSetting);

                return symbolCalculator.GetSymbol(dummyMaskedPoint, conditions);
            }

            /// <summary>
            /// The mode is given both to the calculator's constructor and to GetSymbolAppearance.
            /// </summary>
            private IxbeVel.Audiometry.Interface.SymbolAppearance GetSymbolAppearance(SpeechPoint dummyMaskedPoint, MeasurementConditions conditions)
            {
                var symbolCalculator = new SymbolCalculator(_symbolProvider, UseWyswygSetting);

                return symbolCalculator.GetSymbolAppearance(dummyMaskedPoint, conditions, UseWyswygSetting);
            }

            /// <summary>
            /// The element is hidden only when ShowIfContent is set, the element is in print mode
            /// and there are no rows; in every other case it is shown.
            /// </summary>
            private void VerifyConditionalDisplay()
            {
                if (ShowIfContent && IsPrintMode)
                {
                    if (ConfiguredSpeechRows.Count > 0)
                    {
                        HideElement = false;
                    }
                    else
                    {
                        HideElement = true;
                    }
                }
                else
                {
                    HideElement = false;
                }
            }


            #region IHandlePrintConditionReportElement

            /// <summary>
            /// A null condition changes nothing. Otherwise the mode flag is set first, because
            /// ParseSettings and UpdateData both branch on it.
            /// </summary>
            public void PrintConditionChanged(IReportPrintCondition condition)
            {
                if (condition == null)
                {
                    return;
                }

                // Template-defined settings select the static configuration, and their absence
                // selects WYSIWYG mode.
                UseWyswygSetting = !condition.UseTemplateDefinedSettings;

                // Parsing again is needed because the sort order used for the index header depends
                // on the mode.
                ParseSettings();
                UpdateData();
            }
            #endregion IHandlePrintConditionReportElement


            #region IHandleDesignModeReportElement

            /// <summary>
            /// Switch this report element to design mode.
            /// </summary>
            public void SwitchToDesignMode()
            {
                // The setter also recomputes HideElement, so leaving print mode always shows the
                // element.
                IsPrintMode = false;
            }

            /// <summary>
            /// Switch this report element to print mode.
            /// </summary>
            public void SwitchToPrintMode()
            {
                // Entering print mode may hide the element at once if ShowIfContent is set and the
                // table is empty.
                IsPrintMode = true;
            }
            #endregion IHandleDesignModeReportElement

            /// <summary>
            /// Contains a list of all the GUI strings
            /// </summary>
            [ExcludeFromCodeCoverage]
            private static class Lang
            {
                /// <summary>
                /// Resources are looked up under the full name of the view model type in its own
                /// assembly, which matches the GenerateLangText keys listed on the class.
                /// </summary>
                static ResourceManager _rm = new ResourceManager(typeof(SpeechTableDynamicViewModel).FullName, typeof(SpeechTableDynamicViewModel).Assembly);

                /// <summary>
                /// Get text for: Speech Table Dynamic
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string Name()
                {
                    // Every accessor in this class throws InvalidOperationException instead of
                    // returning null when its key is missing, so a missing resource fails at the
                    // call.
                    string value = _rm.GetString("Name");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: Name");

                    return value;
                }

                /// <summary>
                /// Get text for: #
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string Hash_HeaderText()
                {
                    // Returns the "#" header text, which is the name SortData compares against
                    // when it looks for the index column.
                    string value = _rm.GetString("Hash_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: Hash_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: Ear
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string Ear_HeaderText()
                {
                    // Each header accessor below follows the same lookup-or-throw pattern, each
                    // with its own key.
                    string value = _rm.GetString("Ear_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: Ear_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: Test
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string Test_HeaderText()
                {
                    string value = _rm.GetString("Test_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: Test_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: dB
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string dB_HeaderText()
                {
                    string value = _rm.GetString("dB_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: dB_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: Score
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string Score_HeaderText()
                {
                    string value = _rm.GetString("Score_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: Score_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: (%)
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string CorrectScore_HeaderText()
                {
                    string value = _rm.GetString("CorrectScore_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: CorrectScore_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: SNR
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string SNR_HeaderText()
                {
                    string value = _rm.GetString("SNR_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: SNR_HeaderText");

                    return value;
                }

                /// <summary>
                /// Get text for: Stimulus
                /// </summary>
                /// <returns>The text represented.</returns>
                public static string Info_HeaderText()
                {
                    // The Info key provides the "Stimulus" header text, so the key and the
                    // displayed text differ.
                    string value = _rm.GetString("Info_HeaderText");
                    if (value == null)
                        throw new InvalidOperationException("Could not find string resource with key: Info_HeaderText");

                    return value;
                }
            } // /Lang
        } // /SpeechTableDynamicViewModel
} // /namespace
