/*
 * Builds a report table with one row for each tone audiogram chosen by the tone configuration's
 * selection, giving its date, device serial number, calibration date and legend brush and dash
 * pattern, together with Condition and TransducerType texts taken from template or configuration
 * settings. Initialize loads the header color and caches the tone configuration before handing
 * over to SettingsUpdated, because ParseSettings reads both _settings and _toneConfiguration.
 * Selected-tone changes, print-condition changes and ToneConfigurationDataUpdatedEvent messages
 * each re-parse the settings and request a refresh through ViewModelUpdater. The registered
 * handler re-parses from the cached configuration and rebuilds the rows in UpdateData. HideElement
 * is computed on read from ShowIfContent, print mode and the row collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.AudiogramConditionsTable
{
    [GenerateLangText("DisplayName", "Audiogram Conditions Table")]
    [GenerateLangText("ConditionAll", "AC, BC, SF")]
    [GenerateLangText("ConditionValueAll", "All")]
    [RegisterResource("ViewModel\\AudiogramConditionsTable\\Resources.xaml")]
    [RegisterType(typeof(IAudiogramConditionsTableViewModel))]
    public class AudiogramConditionsTableViewModel : ViewModelBase, IAudiogramConditionsTableViewModel
    {
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly IToneRepository _repository;
        private readonly ILogger _logger;
        private readonly ICurrentToneController _currentAudiogramController;
        private readonly ViewModelUpdater _viewModelUpdater;

        public const string SETTING_KEY_CONDITIONS = "Conditions";
        public const string SETTING_KEY_TRANSDUCER = "Transducer";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Cached by the first successful GetToneConfiguration call; it stays null if the
        /// configuration model could not be obtained.
        /// </summary>
        private IToneConfiguration _toneConfiguration;
        /// <summary>
        /// Stored by SettingsUpdated and dereferenced by every ParseSettings call.
        /// </summary>
        private ReportElementSettingsVO _settings;

        private readonly EnumResourceProvider<AudiogramAidedCondition> audConditionResourceProvider = new EnumResourceProvider<AudiogramAidedCondition>(typeof(ToneStringResource));
        private readonly EnumResourceProvider<AudiogramTransducerType> audTransducerResourceProvider = new EnumResourceProvider<AudiogramTransducerType>(typeof(ToneStringResource));  

        public AudiogramConditionsTableViewModel(
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IToneRepository repository,
            ICurrentToneController audiogramController,
            IGUIMessenger messenger,
            ILogger logger)
        {
            _configurationRepository = configurationRepository;
            _repository = repository;
            _logger = logger;
            _currentAudiogramController = audiogramController;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentToneDataChanged, audiogramController);
            // Configuration updates are parsed from the conditions carried by the event rather
            // than from the cached configuration.
            messenger.Register<ToneConfigurationDataUpdatedEvent>(this, ToneConfigurationUpdated);
            InstanceId = Guid.NewGuid();
        }

        private void CurrentToneDataChanged(EventBase<ToneId> obj)
        {
            // The refresh path re-parses from the cached configuration before rebuilding the rows.
            ParseSettings(_toneConfiguration.AudiogramConditions);
            UpdateData();
        }

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>(); }
            private set { SetValue(value); }
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool ShowIfContent
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue<bool>(value);
            }
        }

        public string TransducerType
        {
            get { return GetValue<string>(); }
            set { SetValue(value);
                // When the value equals the localized "All" text, the display shows the
                // ConditionAll text instead; with the texts declared on the class, "All" would be
                // shown as "AC, BC, SF". Any other value is shown as it is.
                TransducerDisplayValue = string.Equals(value, Lang.ConditionValueAll()) ? Lang.ConditionAll() : value;
            }
        }

        public string Condition
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string TransducerDisplayValue
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            // Example: in print mode with ShowIfContent on and zero rows this is true; in design
            // mode it is always false.
            get { return ShowIfContent && IsPrintMode && (AudiogramsConditions == null || !AudiogramsConditions.Any()); }
        }

        public ObservableCollection<AudiogramConditions> AudiogramsConditions
        {
            get { return GetValue<ObservableCollection<AudiogramConditions>>(); }
            // Replaced with a new collection on every UpdateData rather than cleared in place.
            private set { SetValue(value); }
        }

        /// <summary>
        /// Set from the print condition as the negation of UseTemplateDefinedSettings, and passed
        /// as the third argument to both GetPreferredValue calls.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string DisplayName
        {
            get { return Lang.DisplayName(); }
        }
        
        #region IReportElement Members

        public void Initialize(ReportElementSettingsVO settings)
        {
            // If the global configuration is missing, HeaderBackground stays unset and only an
            // error is logged.
            var configModel = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;

            if (configModel != null)
            {
                HeaderBackground = new SolidColorBrush(configModel.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }

            // Must run before SettingsUpdated, since ParseSettings reads
            // _toneConfiguration.AudiogramConditions.
            GetToneConfiguration();

            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            ParseSettings(_toneConfiguration.AudiogramConditions);
            
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        public Guid InstanceId { get; private set; }

        public double MinHeight
        {
            get { return 90; }
        }

        public double MinWidth
        {
            get { return 340; }
        }

        public double OriginalHeight
        {
            get { return Double.NaN; }
        }

        public double OriginalWidth
        {
            get { return 340; }
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // A null condition leaves UseWyswygSetting and the parsed texts unchanged.
            if (condition == null)
            {
                return;
            }

            UseWyswygSetting = !condition.UseTemplateDefinedSettings;

            ParseSettings(_toneConfiguration.AudiogramConditions);

            _viewModelUpdater.TriggerUpdate<ToneId>();
        }
       
        public void ToneConfigurationUpdated(ToneConfigurationDataUpdatedEvent configuration)
        {           
            ParseSettings(configuration.AudiogramConditions);
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        private void ParseSettings(IxbeVel.Audiometry.ToneConfigurationModel.Interface.AudiogramConditions audiogramConditions)
        {

            // Each setting combines the configured value, the template value parsed from settings
            // (null when it is missing or unparseable) and UseWyswygSetting.
            var transducerPreferredValue = AudConfiguration.GetPreferredValue(audiogramConditions.TransducerType, ParseTransducerFromTemplateSettings(_settings.GetStringSetting(SETTING_KEY_TRANSDUCER)), UseWyswygSetting);
            var conditionPreferredValue = AudConfiguration.GetPreferredValue(audiogramConditions.Condition, ParseConditionFromTemplateSettings(_settings.GetStringSetting(SETTING_KEY_CONDITIONS)), UseWyswygSetting);
           
            // A null preferred value keeps the previous Condition or TransducerType text.
            if (conditionPreferredValue != null)
            {               
               Condition = audConditionResourceProvider.GetString(conditionPreferredValue.Value);
            }

            if (transducerPreferredValue != null)
            {
                TransducerType = audTransducerResourceProvider.GetString(transducerPreferredValue.Value);
            }
            
            // A missing key converts to false.
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        /// <summary>
        /// Returns null and logs an error for an empty or unparseable string; Enum.TryParse also
        /// accepts numeric strings and names that differ only in case, since it is called without
        /// ignoreCase.
        /// </summary>
        private AudiogramAidedCondition? ParseConditionFromTemplateSettings(string conditionValue)
        {
            AudiogramAidedCondition condition;

            if (!string.IsNullOrEmpty(conditionValue) && Enum.TryParse(conditionValue, out condition))
            {
                return condition;
            }
            
            _logger.WriteError(String.Format("Enum.TryParse failed trying to parse the string: {0}", conditionValue));
            return null;
        }

        private AudiogramTransducerType? ParseTransducerFromTemplateSettings(string transducerValue)
        {
            AudiogramTransducerType transducer;

            if (!string.IsNullOrEmpty(transducerValue) && Enum.TryParse(transducerValue, out transducer))
            {
                return transducer;
            }
            
            _logger.WriteError(String.Format("Enum.TryParse failed trying to parse the string: {0}", transducerValue));
            return null;
        }

        #endregion

        private void UpdateData()
        {
            // Created before any early return, so a missing repository or selection leaves an
            // empty table, which counts as no content for HideElement.
            AudiogramsConditions = new ObservableCollection<AudiogramConditions>();

            var allDescriptors = _repository.GetDescriptors();
            
            if (allDescriptors == null)
            {
                return;
            }

            if (!allDescriptors.Any() || _toneConfiguration.AudiogramSelection == null ||
                _toneConfiguration.HistoricAudiogramColors == null)
            {
                return;
            }

            var descriptorArray = allDescriptors.ToArray();

            var audIx = 0;
            var historyIx = 0;
            var isFirst = true;
            // Descriptors are walked newest first by their date key. audIx counts every position,
            // shown or not, and historyIx advances only after the first one. Example: with three
            // audiograms all shown, the newest gets a transparent brush and no dashes, the second
            // uses color 0 and the third color 1. If the second is not selected, the third still
            // uses color 1, because colors follow position rather than shown rows.
            foreach (var descriptorPair in descriptorArray.OrderByDescending(x => x.Key))
            {
                if (_toneConfiguration.AudiogramSelection.ShowAudiogram(audIx))
                {
                    var audiogram = _repository.GetReadModel(descriptorPair.Value).Audiogram;
                    if (audiogram == null)
                    {
                        // A null audiogram advances the counters exactly as the loop's tail does,
                        // so later rows keep their positional colors.
                        if (!isFirst)
                        {
                            historyIx++;
                        }

                        audIx++;
                        isFirst = false;
                        continue;
                    }

                    var calibrationDate = audiogram.DeviceInfo.CalibrationDate;
                    var calDateStr = calibrationDate.HasValue ? calibrationDate.Value.ToShortDateString() : string.Empty;

                    var colorData = GetHistoricColor(historyIx);

                    AudiogramsConditions.Add(new AudiogramConditions
                    {
                        CalibrationDate = calDateStr,
                        SerialNumber = audiogram.DeviceInfo.SerialNumber,
                        AudiogramDate = descriptorPair.Key.ToShortDateString(),
                        LegendBrush = isFirst ? new SolidColorBrush(Colors.Transparent) : colorData.LayerColor,
                        LegendDashArray = isFirst ? null : colorData.LayerDashStyle.Dashes,
                    });
                }

                if (!isFirst)
                {
                    historyIx++;
                }

                audIx++;
                isFirst = false;

            }
        }

        /// <summary>
        /// Falls back to light gray with a { 0, 2 } dash pattern when no historic colors are
        /// configured; otherwise the index wraps, so with 3 colors index 4 maps to color 1.
        /// </summary>
        private Audiogram GetHistoricColor(int colorIx)
        {
            var color = new Audiogram
            {
                LayerColor = Brushes.LightGray,
                LayerDashStyle = new DashStyle(new[] { 0d, 2d }, 0)
            };

            if (_toneConfiguration?.HistoricAudiogramColors != null && _toneConfiguration.HistoricAudiogramColors.Count != 0)
            {
                colorIx = colorIx % _toneConfiguration.HistoricAudiogramColors.Count;
                color = _toneConfiguration.HistoricAudiogramColors.ToList()[colorIx];
            }

            return color;
        }

        private void GetToneConfiguration()
        {
            // Loads only once; after a failed load, the next call tries again because the field is
            // still null.
            if (_toneConfiguration != null) return;
            var configModel = _configurationRepository.GetConfigurationModel(ToneConfigurationId.UniqueId) as IToneConfigurationModels;
            if (configModel != null)
            {
                _toneConfiguration = configModel.ToneConfiguration;
            }
            else
            {
                _logger.WriteError("Tone configuration model is null.");
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ViewModel.AudiogramConditionsTable.AudiogramConditionsTableViewModel", typeof(AudiogramConditionsTableViewModel).Assembly);

            public static string DisplayName()
            {
                return GetText("DisplayName");
            }

            public static string ConditionAll()
            {
                return GetText("ConditionAll");
            }

            public static string ConditionValueAll()
            {
                return GetText("ConditionValueAll");
            }

            /// <summary>
            /// A missing key raises InvalidOperationException rather than returning null.
            /// </summary>
            private static string GetText(string key)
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
