/*
 * Presents the Weber results of the currently selected minor tests as eight cells, one per
 * frequency from 250 to 4000, inside a report element. UpdateData recomputes the cells when the
 * selected minor tests change, when the symbol provider raises SymbolsUpdated, or when settings
 * arrive through Initialize or SettingsUpdated. Each cell becomes the provider's symbol for the
 * point at that frequency, or an empty string. UpdateData also records in _containsData whether
 * any point was found. VerifyConditionalDisplay combines that flag with ShowIfContent and
 * IsPrintMode to set HideElement. Initialize additionally reads the header brush from the global
 * configuration.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsPresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.MultiWeberTable
{
    /// <summary>
    /// Displays the multi weber table.
    /// </summary>
    [RegisterType(typeof(IMultiWeberTableViewModel))]
    [RegisterResource("ViewModel\\MultiWeberTable\\Resources.xaml")]
    [GenerateLangText("Header", "Multi Weber")]
    [GenerateLangText("Table_Item_250", "250")]
    [GenerateLangText("Table_Item_500", "500")]
    [GenerateLangText("Table_Item_750", "750")]
    [GenerateLangText("Table_Item_1000", "1k")]
    [GenerateLangText("Table_Item_1500", "1,5")]
    [GenerateLangText("Table_Item_2000", "2k")]
    [GenerateLangText("Table_Item_3000", "3k")]
    [GenerateLangText("Table_Item_4000", "4k")]
    public class MultiWeberTableViewModel : ViewModelBase, IMultiWeberTableViewModel
    {
        #region SHOWIFCONTENT KEY
        /// <summary>
        /// Key under which the element settings hold the show-only-if-content boolean read by
        /// ParseShowIFContentSettings.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        #endregion

        /// <summary>
        /// Last settings passed to SettingsUpdated; Initialize also ends up storing its argument
        /// here, because it delegates to SettingsUpdated.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private ICurrentMinorTestsController _currentMinorTestsController;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private IWeberSymbolProvider _weberSymbolProvider;
        private ILogger _logger;
        /// <summary>
        /// True once GetWeberValueAtFrequency finds any point during the current UpdateData pass;
        /// reset at the start of each pass and read by VerifyConditionalDisplay.
        /// </summary>
        private bool _containsData;
        private ViewModelUpdater _viewModelUpdater;

        public MultiWeberTableViewModel(ICurrentMinorTestsController controller, IGUIMessenger messenger, IWeberSymbolProvider weberSymbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            _currentMinorTestsController = controller;
            _configurationRepository = configurationRepository;
            _weberSymbolProvider = weberSymbolProvider;
            _logger = logger;

            // Routes changes of the controller's selected MinorTestsId to
            // CurrentMinorTestsChanged.
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<MinorTestsId>(CurrentMinorTestsChanged, controller);

            // Weak subscription, so this handler alone does not keep the view model alive from the
            // symbol provider's side.
            WeakEventManager<IWeberSymbolProvider, EventArgs>.AddHandler(_weberSymbolProvider, "SymbolsUpdated", _weberSymbolProvider_SymbolsUpdated);
        }

        /// <summary>
        /// Rebuilds every cell so the cells show the provider's current symbols.
        /// </summary>
        private void _weberSymbolProvider_SymbolsUpdated(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void CurrentMinorTestsChanged(EventBase<MinorTestsId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Assigned a new Guid once per constructed instance.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public double MinWidth => 130;
        public double MinHeight => 50;
        public double OriginalWidth => 185;
        public double OriginalHeight => 65;

        public string DisplayName => Lang.Header();

        public void Initialize(ReportElementSettingsVO settings)
        {
            // If the repository yields no IGlobalConfigurationModels for the global id, an error
            // is logged and HeaderBackground keeps its current value; the settings are still
            // applied afterwards.
            IGlobalConfigurationModels configurationModels = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;

            if (configurationModels != null)
            {
                HeaderBackground = new SolidColorBrush(configurationModels.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }

            SettingsUpdated(settings);
        }

        /// <summary>
        /// Order matters: ShowIfContent is refreshed before UpdateData, so the HideElement computed
        /// at the end of UpdateData already uses the new flag.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseShowIFContentSettings(_settings);
            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void UpdateData()
        {
            // Reset first, so only points found in this pass can mark the element as having data.
            _containsData = false;

            if (_currentMinorTestsController.CurrentMinorTests != null)
            {
                if (_currentMinorTestsController.CurrentMinorTests.MultiWeber != null)
                {
                    MultiWeber multiWeber = _currentMinorTestsController.CurrentMinorTests.MultiWeber;

                    // Each call may set _containsData. Example: if Points holds only a 500 entry,
                    // Weber500 gets its symbol, the other seven cells become empty, and
                    // _containsData ends true.
                    Weber250 = GetWeberValueAtFrequency(multiWeber, 250);
                    Weber500 = GetWeberValueAtFrequency(multiWeber, 500);
                    Weber750 = GetWeberValueAtFrequency(multiWeber, 750);
                    Weber1K = GetWeberValueAtFrequency(multiWeber, 1000);
                    Weber1Dot5K = GetWeberValueAtFrequency(multiWeber, 1500);
                    Weber2K = GetWeberValueAtFrequency(multiWeber, 2000);
                    Weber3K = GetWeberValueAtFrequency(multiWeber, 3000);
                    Weber4K = GetWeberValueAtFrequency(multiWeber, 4000);
                }
                else
                {
                    // With no MultiWeber, or with no current minor tests, all cells are emptied
                    // and _containsData stays false.
                    ClearData();
                }
            }
            else
            {
                ClearData();
            }

            // Runs after the cells are filled, so HideElement reflects this pass's _containsData.
            VerifyConditionalDisplay();
        }

        private void ClearData()
        {
            // Uses the same empty string that GetWeberValueAtFrequency returns for a frequency
            // without a point.
            Weber250 = Weber500 = Weber750 = Weber1K = Weber1Dot5K = Weber2K = Weber3K = Weber4K = string.Empty;
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        public bool IsPrintMode
        {
            get => GetValue<bool>(nameof(IsPrintMode));
            private set
            {
                SetValue(nameof(IsPrintMode), value);
                // HideElement is recomputed here and at the end of UpdateData, from _containsData
                // as it was after the last UpdateData.
                VerifyConditionalDisplay();
            }
        }

        /// <summary>
        /// Hides the element only when ShowIfContent is on, the view is in print mode and no point
        /// was found; in design mode, or with ShowIfContent off, it stays visible. Example:
        /// ShowIfContent true, print mode and MultiWeber null give HideElement true, and switching
        /// to design mode then sets it to false.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (_containsData)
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

        public bool ShowIfContent
        {
            get => GetValue<bool>(nameof(ShowIfContent));
            set => SetValue(nameof(ShowIfContent), value);
        }

        public bool HideElement
        {
            get => GetValue<bool>(nameof(HideElement));
            set => SetValue(nameof(HideElement), value);
        }

        public SolidColorBrush HeaderBackground
        {
            get => GetValue<SolidColorBrush>(nameof(HeaderBackground));
            private set => SetValue(nameof(HeaderBackground), value);
        }

        public string Text250Frequency => Lang.Table_Item_250();
        public string Text500Frequency => Lang.Table_Item_500();
        public string Text750Frequency => Lang.Table_Item_750();
        public string Text1KFrequency => Lang.Table_Item_1000();
        /// <summary>
        /// Built from a number rather than a resource, so the current culture picks the decimal
        /// separator, for example 1.5k or 1,5k.
        /// </summary>
        public string Text1Dot5KFrequency => string.Format("{0}k", 1.5);
        public string Text2KFrequency => Lang.Table_Item_2000();
        public string Text3KFrequency => Lang.Table_Item_3000();
        public string Text4KFrequency => Lang.Table_Item_4000();

        public string Weber250
        {
            get => GetValue<string>(nameof(Weber250));
            private set => SetValue(nameof(Weber250), value);
        }

        public string Weber500
        {
            get => GetValue<string>(nameof(Weber500));
            private set => SetValue(nameof(Weber500), value);
        }

        public string Weber750
        {
            get => GetValue<string>(nameof(Weber750));
            private set => SetValue(nameof(Weber750), value);
        }

        public string Weber1K
        {
            get => GetValue<string>(nameof(Weber1K));
            private set => SetValue(nameof(Weber1K), value);
        }

        public string Weber1Dot5K
        {
            get => GetValue<string>(nameof(Weber1Dot5K));
            private set => SetValue(nameof(Weber1Dot5K), value);
        }

        public string Weber2K
        {
            get => GetValue<string>(nameof(Weber2K));
            private set => SetValue(nameof(Weber2K), value);
        }

        public string Weber3K
        {
            get => GetValue<string>(nameof(Weber3K));
            private set => SetValue(nameof(Weber3K), value);
        }

        public string Weber4K
        {
            get => GetValue<string>(nameof(Weber4K));
            private set => SetValue(nameof(Weber4K), value);
        }

        private string GetWeberValueAtFrequency(MultiWeber multiWeber, double frequency)
        {
            // SingleOrDefault gives null when no point has this frequency, which yields an empty
            // cell. It throws InvalidOperationException if two points match. Matching relies on
            // Equals against the given double value.
            WeberPoint weberPoint = multiWeber.Points.SingleOrDefault(x => x.Frequency.Equals(frequency));

            if (weberPoint != null)
            {
                // Only ever set to true here; UpdateData is where the flag is reset.
                _containsData = true;
                return _weberSymbolProvider.GetSymbol(weberPoint.Result);
            }

            return String.Empty;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resource set named after this class in the same assembly; each accessor below throws
            /// InvalidOperationException when its key is missing.
            /// </summary>
            private static ResourceManager _rm =
                new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.MultiWeberTable.MultiWeberTableViewModel",
                           typeof(MultiWeberTableViewModel).Assembly);

            public static string Header()
            {
                string str = _rm.GetString("Header");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Header");
                return str;
            }

            public static string Table_Item_250()
            {
                string str = _rm.GetString("Table_Item_250");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_250");
                return str;
            }

            public static string Table_Item_500()
            {
                string str = _rm.GetString("Table_Item_500");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_500");
                return str;
            }

            public static string Table_Item_750()
            {
                string str = _rm.GetString("Table_Item_750");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_750");
                return str;
            }

            public static string Table_Item_1000()
            {
                string str = _rm.GetString("Table_Item_1000");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_1000");
                return str;
            }

            public static string Table_Item_1500()
            {
                string str = _rm.GetString("Table_Item_1500");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_1500");
                return str;
            }

            public static string Table_Item_2000()
            {
                string str = _rm.GetString("Table_Item_2000");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_2000");
                return str;
            }

            public static string Table_Item_3000()
            {
                string str = _rm.GetString("Table_Item_3000");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_3000");
                return str;
            }

            public static string Table_Item_4000()
            {
                string str = _rm.GetString("Table_Item_4000");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "Table_Item_4000");
                return str;
            }
        } // Lang
    } // class
}
