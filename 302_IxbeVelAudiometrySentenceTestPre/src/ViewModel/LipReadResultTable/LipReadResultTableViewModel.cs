/*
 * Backs a report table that lists the lip-read tests of the current audiogram. The constructor
 * subscribes through ViewModelUpdater to selection changes on the injected controller. Each
 * selection change, like each settings update, runs UpdateData: it rebuilds the collection, sends
 * a DynamicSizeElementDataUpdatedEvent and recomputes HideElement. Initialize first sets the
 * header brush from global configuration and then applies the settings. Switching between design
 * and print mode also recomputes HideElement, because the element can be hidden only in print
 * mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.SentenceTestPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.LipReadResultTable
{
    [RegisterType(typeof(ILipReadResultTableViewModel))]
    [RegisterResource(@"ViewModel\LipReadResultTable\Resources.xaml")]
    public class LipReadResultTableViewModel : ViewModelBase, ILipReadResultTableViewModel
    {
        /// <summary>
        /// The lip-read definition provider returns this same constant as its SettingKey.
        /// </summary>
        public const string LIPREAD_RESULT_SHOWIFCONTENT_KEY = "ShowIfContentKey";

        private readonly ICurrentLipReadController _audioGramController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly ILogger _logger;
        private readonly ViewModelUpdater _viewModelUpdater;

        private IGUIMessenger _messenger;

        /// <summary>
        /// Stays unset when the global configuration model cannot be loaded.
        /// </summary>
        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set { SetValue("HeaderBackground", value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            // Hiding is re-evaluated here, on a mode switch, and after each UpdateData; changes to
            // ShowIfContent or to the collection do not recompute HideElement by themselves.
            private set { SetValue("IsPrintMode", value); VerifyConditionalDisplay(); }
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

        public ObservableCollection<LipReadData> LipReadResultCollection
        {
            get { return GetValue<ObservableCollection<LipReadData>>("LipReadResultCollection"); }
            private set { SetValue("LipReadResultCollection", value); }
        }

        /// <summary>
        /// The column captions are fixed strings and are not localized.
        /// </summary>
        public string DateCaption { get { return "Date"; } }
        public string EarCaption { get { return "Ear"; } }
        public string ScoreCaption { get { return "%"; } }
        public string DBCaption { get { return "dB"; } }
        public string SnrCaption { get { return "SNR"; } }
        public string ListCaption { get { return "List"; } }
        public string InfoCaption { get { return "Info"; } }

        public LipReadResultTableViewModel(IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                                           IGUIMessenger messenger,
                                           ICurrentLipReadController audioGramController,
                                           ILogger logger)
        {
            // Each constructed view model gets its own id.
            InstanceId = Guid.NewGuid();
            _audioGramController = audioGramController;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _logger = logger;

            // Created before subscribing, so an update from the subscription always finds a
            // collection to clear.
            LipReadResultCollection = new ObservableCollection<LipReadData>();
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // The event payload is ignored; CurrentAudiogramChanged re-reads the data from the
            // controller.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<LipReadId>(CurrentAudiogramChanged, _audioGramController);
        }

        private void CurrentAudiogramChanged(EventBase<LipReadId> ev)
        {
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // The as cast yields null if the repository returns another type, which is handled the
            // same way as a missing model.
            var globalConfigurationModel = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (globalConfigurationModel != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfigurationModel.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                // Initialization continues without a header brush rather than failing.
                _logger.WriteError("Global configuration model is null.");
            }
            // The settings are applied last, so the first UpdateData runs after the brush is set.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(LIPREAD_RESULT_SHOWIFCONTENT_KEY));
        }

        private void UpdateData()
        {
            // Cleared first, so a null current audiogram leaves an empty table rather than stale
            // rows.
            LipReadResultCollection.Clear();

            if (_audioGramController.CurrentAudiogram != null)
            {
                // Rows are added in reverse of the LipReadTests order; with tests A, B and C the
                // table shows C, B, A.
                foreach (LipReadTest lipReadTest in _audioGramController.CurrentAudiogram.LipReadTests.Reverse())
                {
                    LipReadResultCollection.Add(new LipReadData(lipReadTest));
                }
            }

            // Sent on every refresh, even when no rows were added; hiding is then re-evaluated
            // against the new row count.
            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
            VerifyConditionalDisplay();
        }

        public Guid InstanceId
        {
            get; private set;
        }

        public double MinWidth
        {
            get { return 280d; }
        }

        public double MinHeight
        {
            get { return 22d; }
        }

        public double OriginalWidth
        {
            get { return 330d; }
        }

        public double OriginalHeight
        {
            // NaN instead of a number, unlike the other size values, which are fixed.
            get { return double.NaN; }
        }

        public string DisplayName
        {
            get { return "LipRead Result Table"; }
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private void VerifyConditionalDisplay()
        {
            // The element is hidden only when all three conditions hold. For example, with no rows
            // and ShowIfContent on, it is hidden in print mode but still shown in design mode, and
            // any row keeps it visible.
            if ((LipReadResultCollection.Count == 0) && (ShowIfContent) && (IsPrintMode))
            {
                HideElement = true;
            }
            else
            {
                HideElement = false;
            }
        }
    }
}
