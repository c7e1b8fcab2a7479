/*
 * Shows a Stenger test result as a small report table, with one symbol for the tone test and one
 * for the speech test. The constructor subscribes to changes of the controller's current minor
 * tests, and each change rereads the Stenger result through UpdateData. GetSymbol turns each
 * Result into "+", "-" or an empty string. VerifyConditionalDisplay sets HideElement from those
 * strings, the ShowIfContent setting and the print/design mode. Initialize must run before the
 * element is shown, because it loads the header colour and the ShowIfContent flag before the first
 * data load.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using IxbeVel.Audiometry.MinorTestsPresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.StengerTable
{
    /// <summary>
    /// The three GenerateLangText keys (Header, StengerToneHeader, StengerSpeechHeader) are the
    /// same keys the nested Lang class reads from the resource manager.
    /// </summary>
    [RegisterType(typeof(IStengerTableViewModel))]
    [RegisterResource("ViewModel\\StengerTable\\Resources.xaml")]
    [GenerateLangText("Header", "Stenger")]
    [GenerateLangText("StengerToneHeader", "T")]
    [GenerateLangText("StengerSpeechHeader", "S")]
    public class StengerTableViewModel : ViewModelBase, IStengerTableViewModel
    {
        /// <summary>
        /// Key in ReportElementSettingsVO whose boolean value becomes ShowIfContent in Initialize
        /// and SettingsUpdated.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        #region Min size constants
        /// <summary>
        /// Fixed minimum size, exposed read-only through MinWidth and MinHeight.
        /// </summary>
        private const Double MIN_WIDTH = 80.0d;
        private const Double MIN_HEIGHT = 30.0d;
        #endregion

        #region Original size constants
        /// <summary>
        /// Fixed starting size, exposed through OriginalWidth and OriginalHeight.
        /// </summary>
        private const Double ORIGINAL_SIZE_WIDTH = 87.0d;
        private const Double ORIGINAL_SIZE_HEIGHT = 34.0d;
        /// <summary>
        /// Symbols that GetSymbol returns for a positive and a negative Result.
        /// </summary>
        private const string PlusString = "+";
        private const string MinusString = "-";
        #endregion

        #region Fields

        /// <summary>
        /// Source of CurrentMinorTests; UpdateData reads the Stenger result from it on every
        /// refresh.
        /// </summary>
        private ICurrentMinorTestsController _controller;
        private IMessenger _messenger;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private ReportElementSettingsVO _settings;
        private ILogger _logger;
        /// <summary>
        /// Created in the constructor; it calls CurrentMinorTestsChanged when the controller's
        /// selected MinorTestsId data model changes.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;
        #endregion

        #region Public properties

        /// <summary>
        /// A new Guid for each instance, set once in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }
        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public double OriginalWidth
        {
            get { return ORIGINAL_SIZE_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return ORIGINAL_SIZE_HEIGHT; }
        }

        /// <summary>
        /// Localized through Lang.Header, which throws if the resource key is missing.
        /// </summary>
        public string DisplayName { get { return Lang.Header(); } }

        public Boolean IsPrintMode
        {
            get { return GetValue<Boolean>("IsPrintMode"); }
            private set
            {
                SetValue("IsPrintMode", value);
                // HideElement is computed from the current StengerSpeech and StengerTone strings;
                // UpdateData recomputes it when the data is loaded after print mode is entered.
                VerifyConditionalDisplay();
            }
        }

        /// <summary>
        /// When true, HideElement can become true in print mode if both symbols are empty. Setting
        /// it does not recompute HideElement, so callers run UpdateData afterwards.
        /// </summary>
        public Boolean ShowIfContent
        {
            get { return GetValue<Boolean>("ShowIfContent"); }
            set { SetValue("ShowIfContent", value); }
        }
        /// <summary>
        /// Written only by VerifyConditionalDisplay in this class. Example: ShowIfContent true,
        /// print mode, Speech "" and Tone "" gives true.
        /// </summary>
        public Boolean HideElement
        {
            get { return GetValue<Boolean>("HideElement"); }
            set
            {
                SetValue("HideElement", value);
            }
        }

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set
            {
                SetValue("HeaderBackground", value);
            }
        }

        /// <summary>
        /// "+", "-", an empty string, or null when no Stenger data is loaded.
        /// </summary>
        public String StengerTone
        {
            get { return GetValue<String>("StengerTone"); }
            private set
            {
                SetValue("StengerTone", value);
            }
        }

        public String StengerSpeech
        {
            get { return GetValue<String>("StengerSpeech"); }
            private set
            {
                SetValue("StengerSpeech", value);
            }
        }

        public String StengerToneHeader { get { return Lang.StengerToneHeader(); } }
        public String StengerSpeechHeader { get { return Lang.StengerSpeechHeader(); } }

        #endregion

        /// <summary>
        /// Typed access to the localized strings. Each method throws InvalidOperationException when
        /// its key is missing instead of returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            ///   Looks up a localized string similar to Stenger.
            /// </summary>
            public static string Header()
            {
                // ResourceManager.GetString resolves the key for the current UI culture and
                // returns null when no resource is found.
                string value = _rm.GetString("Header");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Header");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to T.
            /// </summary>
            public static string StengerToneHeader()
            {
                string value = _rm.GetString("StengerToneHeader");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: StengerToneHeader");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to S.
            /// </summary>
            public static string StengerSpeechHeader()
            {
                string value = _rm.GetString("StengerSpeechHeader");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: StengerSpeechHeader");
                }
                return value;
            }

            /// <summary>
            /// Reads resources named after this view model's full type name from its own assembly.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.StengerTable.StengerTableViewModel", typeof(StengerTableViewModel).Assembly);
        }

        /// <summary>
        /// Sets the reference to GUI Messenger and the services required by the view model
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="messenger"></param>
        /// <param name="configurationRepository"></param>
        /// <param name="logger"></param>
        public StengerTableViewModel(ICurrentMinorTestsController controller, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            this.InstanceId = Guid.NewGuid();
            _controller = controller;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // The handler ignores the event payload and rereads the controller, so only the fact
            // of a change matters.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<MinorTestsId>(CurrentMinorTestsChanged, controller);
        }

        private void CurrentMinorTestsChanged(EventBase<MinorTestsId> ev)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // Both values are cleared first, so a missing CurrentMinorTests or Stenger leaves null
            // rather than the previous test's symbols.
            StengerSpeech = null;
            StengerTone = null;

            // Both levels are checked because either the current tests or their Stenger part may
            // be absent.
            if (_controller.CurrentMinorTests != null && _controller.CurrentMinorTests.Stenger != null)
            {
                StengerSpeech = GetSymbol(_controller.CurrentMinorTests.Stenger.Speech);
                StengerTone = GetSymbol(_controller.CurrentMinorTests.Stenger.Tone);
            }

            // Runs after both symbols are set, because HideElement depends on the new values.
            VerifyConditionalDisplay();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // If the repository returns nothing or the model is not IGlobalConfigurationModels, an
            // error is logged and HeaderBackground keeps its previous value.
            var model = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (model != null)
            {
                HeaderBackground = new SolidColorBrush(model.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global gonfiguration model is null");
            }
            // ShowIfContent is parsed before UpdateData so the first visibility check uses the
            // configured flag.
            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        #region IReportElement Members

        /// <summary>
        /// Applies the updated settings.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The settings object is kept in _settings, but later code reads only the
            // ShowIfContent key from it.
            _settings = settings;
            ParseShowIFContentSettings(settings);
            // The data is reloaded and HideElement is recomputed with it.
            UpdateData();
        }


        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // Called by both Initialize and SettingsUpdated; each caller runs UpdateData
            // afterwards.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        #endregion

        #region Switch mode
        /// <summary>
        /// The IsPrintMode setter recomputes HideElement, so an element hidden in print mode
        /// reappears in design mode.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// The element is hidden only when ShowIfContent is on, the mode is print and both symbols
        /// are empty; in every other case it is shown.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode == true)
            {
                // One non-empty symbol is enough to show the element. Example: Speech
                // PositiveResult gives "+", Tone None gives "", so HideElement is false.
                if (!String.IsNullOrEmpty(StengerSpeech) || !String.IsNullOrEmpty(StengerTone))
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
        #endregion

        #region Private methods

        /// <summary>
        /// Maps a Result to its display symbol. The parameter serves for both Speech and Tone.
        /// </summary>
        private String GetSymbol(Result speech)
        {
            switch (speech)
            {
                case Result.None:
                    return String.Empty;
                case Result.PositiveResult:
                    return PlusString;
                case Result.NegativeResult:
                    return MinusString;
                // Any Result value not listed above is shown as empty, the same as Result.None.
                default:
                    return String.Empty;
            }
        }
        #endregion
    }
}
