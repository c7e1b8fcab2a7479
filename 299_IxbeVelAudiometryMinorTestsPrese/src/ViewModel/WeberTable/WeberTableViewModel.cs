/*
 * Drives a Weber report element. It reads the current minor tests from the controller, turns the
 * Weber result into a display string through the symbol provider, and exposes that string as
 * WeberPoint. UpdateData runs again in three cases: the controller's selected model changes, the
 * provider raises SymbolsUpdated, or the element's settings change. Initialize reads the header
 * colour from the global configuration and then applies the settings. Switching between design and
 * print mode sets IsPrintMode, and together with ShowIfContent and WeberPoint this decides
 * HideElement.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.MinorTestsPresentation.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.WeberTable
{
    [GenerateLangText("Header", "Weber")]
    [RegisterType(typeof(IWeberTableViewModel))]
    [RegisterResource(@"ViewModel\WeberTable\Resources.xaml")]
    public class WeberTableViewModel : ViewModelBase, IWeberTableViewModel
    {
        private IMessenger _messenger;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private ILogger _logger;
        private IWeberSymbolProvider _weberSymbolProvider;

        /// <summary>
        /// Fixed size hints for the element, exposed unchanged through the MinWidth, MinHeight,
        /// OriginalWidth and OriginalHeight properties.
        /// </summary>
        private const double MIN_WIDTH = 80;
        private const double MIN_HEIGHT = 30;
        private const double ORIGINAL_SIZE_WIDTH = 87;
        private const double ORIGINAL_SIZE_HEIGHT = 34;

        /// <summary>
        /// The key of the boolean element setting that ParseShowIFContentSettings reads into
        /// ShowIfContent.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        private ICurrentMinorTestsController _currentMinorTestsController;
        private ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// A new Guid is assigned in each constructor call, so every instance has its own
        /// identifier.
        /// </summary>
        public Guid InstanceId { get; private set; }
        public double MinWidth { get { return MIN_WIDTH; } }
        public double MinHeight { get { return MIN_HEIGHT; } }
        public double OriginalWidth { get { return ORIGINAL_SIZE_WIDTH; } }
        public double OriginalHeight { get { return ORIGINAL_SIZE_HEIGHT; } }

        public string DisplayName { get { return Lang.Header(); } }

        /// <summary>
        /// Each read builds a new BitmapImage from a relative URI rather than caching one.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage WeberCenterPointImage { get { return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.WeberTable/Symbols/UpArrow.emf", UriKind.Relative)); } }

        /// <summary>
        /// Holds the string returned by GetSymbol. It is null when there are no current minor tests
        /// or no Weber entry.
        /// </summary>
        public object WeberPoint
        {
            get { return GetValue<object>(); }
            private set { SetValue(value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            // Setting the mode immediately recomputes HideElement, so switching modes takes effect
            // without another data update.
            private set
            {
                SetValue(value);
                VerifyConditionalDisplay();
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>(); }
            private set { SetValue(value); }
        }


        public WeberTableViewModel(ICurrentMinorTestsController controller, IGUIMessenger messenger, IWeberSymbolProvider symbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            _currentMinorTestsController = controller;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _weberSymbolProvider = symbolProvider;
            _logger = logger;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Subscribes CurrentMinorTestsChanged to selection updates on this controller's data
            // model, so changing the selected minor tests refreshes WeberPoint.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<MinorTestsId>(CurrentMinorTestsChanged, controller);

            // WeakEventManager keeps only a weak reference to this handler, so the provider does
            // not keep the view model alive and no unsubscribe is needed.
            System.Windows.WeakEventManager<IWeberSymbolProvider, EventArgs>.AddHandler(_weberSymbolProvider, nameof(_weberSymbolProvider.SymbolsUpdated), _weberSymbolProvider_SymbolsUpdated);
        }

        void _weberSymbolProvider_SymbolsUpdated(object sender, EventArgs e)
        {
            this.UpdateData();
        }

        public void CurrentMinorTestsChanged(EventBase<MinorTestsId> ev)
        {
            this.UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // The as cast gives null when the model is missing or is not an
            // IGlobalConfigurationModels. In that case an error is logged and HeaderBackground
            // keeps its previous value.
            var repository = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (repository != null)
            {
                this.HeaderBackground = new SolidColorBrush(repository.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global gonfiguration model is null");
            }
            // Settings are applied in both branches, so a missing configuration does not stop
            // ShowIfContent or the data from loading.
            this.SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            this.ParseShowIFContentSettings(settings);
            // Data is refreshed after ShowIfContent changes because HideElement depends on both
            // values.
            this.UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            this.ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void UpdateData()
        {
            // Clearing the point first means every early return leaves WeberPoint null, and
            // HideElement is then computed against the cleared value.
            this.WeberPoint = null;

            if (_currentMinorTestsController.CurrentMinorTests == null)
            {
                this.VerifyConditionalDisplay();
                return;
            }

            // Minor tests can exist without a Weber entry; this is treated the same way as having
            // no data.
            if (_currentMinorTestsController.CurrentMinorTests.Weber == null)
            {
                this.VerifyConditionalDisplay();
                return;
            }

            // For example, a LEFT result yields the Weber_Left resource string, while EMPTY yields
            // an empty string that still counts as no content.
            this.WeberPoint = _weberSymbolProvider.GetSymbol(_currentMinorTestsController.CurrentMinorTests.Weber.Result);
            this.VerifyConditionalDisplay();
        }

        /// <summary>
        /// HideElement is true only when printing with ShowIfContent on and no symbol (null or
        /// empty string, e.g. for EMPTY). It is recomputed when IsPrintMode is set and after each
        /// UpdateData, so a later symbol or setting change in print mode is reflected.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if ((this.ShowIfContent) && (this.IsPrintMode))
            {
                if ((this.WeberPoint != null) && (Convert.ToString(this.WeberPoint) != string.Empty))
                {
                    this.HideElement = false;
                }
                else
                {
                    this.HideElement = true;
                }
            }
            else
            { 
                this.HideElement = false;
            }
        }

        public void SwitchToDesignMode()
        {
            // Leaving print mode always resets HideElement to false through the IsPrintMode
            // setter.
            this.IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            this.IsPrintMode = true;
        }
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Throws instead of returning null when the Header resource is missing, so DisplayName
            /// is never null.
            /// </summary>
            public static string Header() { var result = _rm.GetString("Header"); if (result == null) { throw new InvalidOperationException("Could not find string resource with key: Header"); } return result; }
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.WeberTable.WeberTableViewModel", typeof(WeberTableViewModel).Assembly);
        }
    }
}
