/*
 * Provides a report element that shows one tinnitus evaluation as a table with localized row and
 * column labels. UpdateData takes the newest tinnitus entry from the repository and picks one of
 * its evaluations: either the one matching the configured test time stamp or the newest. It then
 * wraps that evaluation in TinnitusEvalutionTableData. UpdateData runs when settings change, when
 * the print condition changes and when the controller's selected tinnitus changes. After every
 * update, and on each switch between design and print mode, VerifyConditionalDisplay decides
 * whether the element is hidden.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable
{
    [GenerateLangText("Name", "Tinnitus Evaluation Table")]
    [GenerateLangText("Table_Header", "Tinnitus Evaluation")]
    [GenerateLangText("Table_Item_Binaural", "Binaural")]
    [GenerateLangText("Table_Item_Right", "Right")]
    [GenerateLangText("Table_Item_Left", "Left")]
    [GenerateLangText("Table_Item_PitchMatching", "Pitch Matching")]
    [GenerateLangText("Table_Item_LoudnessMatching", "Loudness Matching")]
    [GenerateLangText("Table_Item_HearingThreshold", "Hearing Threshold")]
    [GenerateLangText("Table_Item_MaskingNoiseThreshold", "Masking Noise Threshold")]
    [GenerateLangText("Table_Item_MinimumMaskingLevel", "Minimum Masking Level (MML)")]
    [GenerateLangText("Table_Item_Maskability", "Maskability")]
    [GenerateLangText("Table_Item_ResidualInhibition", "Residual Inhibition")]
    [GenerateLangText("Table_Item_InhibitionCharacteristic", "Inhibition Characteristic")]
    [GenerateLangText("Table_Item_Note", "Note")]
    
    [RegisterType(typeof(ITinnitusEvaluationTableViewModel))]
    [RegisterResource("ViewModel\\TinnitusEvaluationTable\\Resources.xaml")]
    public class TinnitusEvaluationTableViewModel : ViewModelBase, ITinnitusEvaluationTableViewModel

    {
        /// <summary>
        /// Settings key whose boolean value feeds ShowIfContent in ParseShowIFContentSettings.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        private readonly IGUIMessenger _messenger;
        private readonly ILogger _logger;
        private readonly IEmfSymbolProvider _emfSymbolProvider;

        /// <summary>
        /// Size limits reported to the report layout through MinWidth, MinHeight, OriginalWidth and
        /// OriginalHeight; the original height is NaN, so no fixed height is given.
        /// </summary>
        private const double MIN_WIDTH = 350;
        private const double MIN_HEIGHT = 220;
        private const double ORIGINAL_SIZE_WIDTH = 450;
        private const double ORIGINAL_SIZE_HEIGHT = double.NaN;

        private readonly ICurrentTinnitusController _currentTinnitusController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly ITinnitusRepository _tinnitusRepository;
        /// <summary>
        /// Cached on the first successful load in GetTinnitusConfiguration; stays null while the
        /// configuration model cannot be found.
        /// </summary>
        private ITinnitusConfiguration _tinnitusConfiguration = null;
        /// <summary>
        /// Routes changes of the current tinnitus controller's selection to CurrentTinnitusChanged;
        /// set up in the constructor.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// New for every instance, assigned in the constructor.
        /// </summary>
        public Guid InstanceId
        {
            get;
            private set;
        }

        /// <summary>
        /// Resource lookups for the labels declared by the GenerateLangText attributes on the
        /// class. Each accessor reads its key from the embedded resources on every call and throws
        /// InvalidOperationException when the key is missing, so a missing resource shows up as an
        /// exception in the property getters that call it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static System.Resources.ResourceManager _rm
                = new System.Resources.ResourceManager(
                    "IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable.TinnitusEvaluationTableViewModel",
                    typeof (TinnitusEvaluationTableViewModel).Assembly);
            public static System.String Name()
            {
                String name = _rm.GetString("Name");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                return name;
            }
            public static System.String Table_Header()
            {
                String name = _rm.GetString("Table_Header");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Header");
                return name;
            }
            public static System.String Table_Item_Binaural()
            {
                String name = _rm.GetString("Table_Item_Binaural");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Binaural");
                return name;
            }
            public static System.String Table_Item_Right()
            {
                String name = _rm.GetString("Table_Item_Right");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Right");
                return name;
            }
            public static System.String Table_Item_Left()
            {
                String name = _rm.GetString("Table_Item_Left");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Left");
                return name;
            }
            public static System.String Table_Item_PitchMatching()
            {
                String name = _rm.GetString("Table_Item_PitchMatching");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_PitchMatching");
                return name;
            }
            public static System.String Table_Item_LoudnessMatching()
            {
                String name = _rm.GetString("Table_Item_LoudnessMatching");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_LoudnessMatching");
                return name;
            }
            public static System.String Table_Item_HearingThreshold()
            {
                String name = _rm.GetString("Table_Item_HearingThreshold");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_HearingThreshold");
                return name;
            }
            public static System.String Table_Item_MaskingNoiseThreshold()
            {
                String name = _rm.GetString("Table_Item_MaskingNoiseThreshold");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_MaskingNoiseThreshold");
                return name;
            }
            public static System.String Table_Item_MinimumMaskingLevel()
            {
                String name = _rm.GetString("Table_Item_MinimumMaskingLevel");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_MinimumMaskingLevel");
                return name;
            }
            public static System.String Table_Item_Maskability()
            {
                String name = _rm.GetString("Table_Item_Maskability");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Maskability");
                return name;
            }
            public static System.String Table_Item_ResidualInhibition()
            {
                String name = _rm.GetString("Table_Item_ResidualInhibition");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_ResidualInhibition");
                return name;
            }
            public static System.String Table_Item_InhibitionCharacteristic()
            {
                String name = _rm.GetString("Table_Item_InhibitionCharacteristic");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_InhibitionCharacteristic");
                return name;
            }
            public static System.String Table_Item_Note()
            {
                String name = _rm.GetString("Table_Item_Note");
                if (name == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Note");
                return name;
            }
        }


        /// <summary>
        /// Resolved on each read through the resource manager, so the UI culture current at read
        /// time decides the text.
        /// </summary>
        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        #region implement IReportElement

        /// <summary>
        /// Initialization does the same as a settings update: it parses the settings and reloads
        /// the table data.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return ORIGINAL_SIZE_HEIGHT; }
        }

        public double OriginalWidth
        {
            get { return ORIGINAL_SIZE_WIDTH; }
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The flag must be parsed before UpdateData, because UpdateData ends with
            // VerifyConditionalDisplay, which reads ShowIfContent; the ShowIfContent setter itself
            // does not re-evaluate visibility.
            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        #endregion      

        #region implement IHandleDesignModeReportElement
        /// <summary>
        /// Set only through SwitchToDesignMode and SwitchToPrintMode.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            private set
            {
                SetValue("IsPrintMode", value);
                // Re-evaluated on every mode switch because hiding applies only in print mode.
                VerifyConditionalDisplay();
            }
        }
        #endregion
 
        #region implement IHandleShowOnlyIfContent

        /// <summary>
        /// Setting this alone does not change HideElement; visibility is recomputed on the next
        /// UpdateData or mode switch.
        /// </summary>
        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            set { SetValue("ShowIfContent", value); }
        }

        /// <summary>
        /// Computed by VerifyConditionalDisplay; the setter is public, but within this class only
        /// that method writes it.
        /// </summary>
        public bool HideElement
        {
            get { return GetValue<bool>("HideElement"); }
            set { SetValue("HideElement", value); }
        }

        #endregion
        
        #region implement implement IHandlePrintConditionReportElement

        /// <summary>
        /// Set by PrintConditionChanged to the inverse of UseTemplateDefinedSettings; it chooses
        /// which branch UpdateData takes.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>("UseWyswygSetting"); }
            set { SetValue("UseWyswygSetting", value); }
        }


        #endregion

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set { SetValue("HeaderBackground", value); }
        }

        /// <summary>
        /// This and each label property below reads its text through Lang on every access, using
        /// the resource keys from the class attributes.
        /// </summary>
        public string HeaderText
        {
            get { return Lang.Table_Header(); }
        }

        public string RightText
        { get { return Lang.Table_Item_Right(); } }

        public string Binaural
        { get { return Lang.Table_Item_Binaural(); } }

        public string LeftText
        { get { return Lang.Table_Item_Left(); } }

        public string PitchMatching
        {
            get { return Lang.Table_Item_PitchMatching(); }
        }

        public string LoudnessMatching
        {
            get { return Lang.Table_Item_LoudnessMatching(); }
        }

        public string HearingThreshold
        {
            get { return Lang.Table_Item_HearingThreshold(); }
        }
        

        public string MaskingNoiseThreshold
        {
            get { return Lang.Table_Item_MaskingNoiseThreshold(); }
        }


        public string MinimumMaskingLevel
        {
            get { return Lang.Table_Item_MinimumMaskingLevel(); }
        }

        public string Maskability
        {
            get { return Lang.Table_Item_Maskability(); }
        }
        

        public string ResidualInhibition
        {
            get { return Lang.Table_Item_ResidualInhibition(); }
        }

        public string InhibitionCharacteristic
        {
            get { return Lang.Table_Item_InhibitionCharacteristic(); }
        }

        public string Note
        {
            get { return Lang.Table_Item_Note(); }
        }

        /// <summary>
        /// Null whenever UpdateData finds no evaluation, which VerifyIfDataAvailable treats as
        /// having no content.
        /// </summary>
        public TinnitusEvalutionTableData TinnitusEvalutionTableData
        {
            get { return GetValue<TinnitusEvalutionTableData>("TinnitusEvalutionTableData"); }
            private set { SetValue("TinnitusEvalutionTableData", value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>                
        public TinnitusEvaluationTableViewModel(ICurrentTinnitusController currentTinnitusController, ITinnitusRepository tinnitusRepository,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IGUIMessenger messenger, ILogger logger, IEmfSymbolProvider emfSymbolProvider)
        {
            InstanceId = Guid.NewGuid();

            _currentTinnitusController = currentTinnitusController;
            _configurationRepository = configurationRepository;
            _tinnitusRepository = tinnitusRepository;

            _messenger = messenger;
            _logger = logger;
            _emfSymbolProvider = emfSymbolProvider;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Each change of the controller's selected tinnitus calls CurrentTinnitusChanged,
            // which reloads the table.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<TinnitusId>(CurrentTinnitusChanged, _currentTinnitusController);
        }

        

        /// <summary>
        /// Loads the tinnitus configuration lazily. Once found, it is kept for the life of the view
        /// model; when the model is missing, the error is logged and the lookup is tried again on
        /// the next UpdateData.
        /// </summary>
        private void GetTinnitusConfiguration()
        {
            if (_tinnitusConfiguration == null)
            {
                // The as cast yields null both when no model is returned for the id and when the
                // returned model is of another type; both cases take the error branch.
                var vmconfig = _configurationRepository.GetConfigurationModel(TinnitusConfigurationId.UniqueId) as ITinnitusConfigurationModel;
                if (vmconfig != null)
                {
                    _tinnitusConfiguration = vmconfig.TinnitusConfiguration;
                }
                else
                {
                    _logger.WriteError("Tinnitus configuration model is null.");
                }
            }
        }

        private void UpdateData()
        {
            GetTinnitusConfiguration();

            // Descriptors pair a DateTime key with a tinnitus id, and descending order puts the
            // latest key first. The query is only evaluated by the FirstOrDefault in the WYSIWYG
            // branch.
            IOrderedEnumerable<KeyValuePair<DateTime, TinnitusId>> sortedTinnitus =
                _tinnitusRepository.GetDescriptors().OrderByDescending(x => x.Key);

            TinnitusEvalData tinnitusEvalData = null;
 
            if (UseWyswygSetting)
            {
                // With an empty repository, FirstOrDefault returns the default pair, which the
                // null check below skips, leaving tinnitusEvalData null.
                KeyValuePair<DateTime, TinnitusId> l = sortedTinnitus.FirstOrDefault();
                if (l.Value != null)
                {
                    ITinnitusReadModel tinnitusModel = _tinnitusRepository.GetReadModel(l.Value);
                    // A missing model, data set or test leaves tinnitusEvalData null, so the table
                    // is cleared.
                    if ((tinnitusModel != null) && (tinnitusModel.DataSet != null) && (tinnitusModel.DataSet.TinnitusTest != null))
                    {
                        IOrderedEnumerable<TinnitusEvalData> sorted = tinnitusModel.DataSet.TinnitusTest.EvaluationList.OrderByDescending(x => x.testdate);
                        // Without a loaded configuration, the newest evaluation is shown.
                        if (_tinnitusConfiguration != null && _tinnitusConfiguration.SelectedTinnitusTestTimeStamp.HasValue)
                        {                            
                            // Picks the evaluation whose test date exactly equals the configured
                            // time stamp. If none matches, the result is null and the table is
                            // cleared even though other evaluations exist. For example, with
                            // evaluations A and B and a stamp equal to A's date, A is shown; a
                            // stamp matching neither shows nothing.
                            tinnitusEvalData = sorted.FirstOrDefault(t => t.testdate.Equals(_tinnitusConfiguration.SelectedTinnitusTestTimeStamp.Value));
                        }
                        else
                        {
                            tinnitusEvalData = sorted.FirstOrDefault();
                        }
                    }
                }
            }
            else
            {
                // Outside WYSIWYG mode the configured time stamp is ignored, and the newest
                // evaluation of the newest tinnitus entry is shown.
                ITinnitusReadModel tinnitusModel = GetLatest();
                if ((tinnitusModel != null) && (tinnitusModel.DataSet != null))
                {
                    TinnitusTest test = tinnitusModel.DataSet.TinnitusTest;
                    if (test != null)
                    {
                        // An empty evaluation list gives null through FirstOrDefault.
                        tinnitusEvalData = test.EvaluationList.OrderByDescending(x => x.testdate).FirstOrDefault();
                    }
                }
            }

            // The data must be assigned before VerifyConditionalDisplay, which reads it to decide
            // whether to hide the element.
            TinnitusEvalutionTableData = tinnitusEvalData != null ? 
                new TinnitusEvalutionTableData(tinnitusEvalData, _emfSymbolProvider) : null;
            VerifyConditionalDisplay();
        }

        /// <summary>
        /// Returns the read model of the entry with the latest DateTime key, or null when the
        /// repository returns no descriptors or an empty set.
        /// </summary>
        private ITinnitusReadModel GetLatest()
        {
            var ids = _tinnitusRepository.GetDescriptors();
            var longestId = ids?.OrderByDescending(x => x.Key)
                .FirstOrDefault();
            // Because of the ?. above, longestId is a nullable pair. It has no value when
            // GetDescriptors returns null and equals the default pair when the set is empty; both
            // cases return null.
            if (!longestId.HasValue || longestId.Equals(default(KeyValuePair<DateTime, TinnitusId>)))
                return null;
            return _tinnitusRepository.GetReadModel(longestId?.Value);
        }

        private bool VerifyIfDataAvailable()
        {
            return TinnitusEvalutionTableData != null;
        }

        private void VerifyConditionalDisplay()
        {
            // Hides the element only when all three hold: show-if-content is on, the element is in
            // print mode and there is no table data. For example, ShowIfContent true, IsPrintMode
            // true and null data give HideElement true; the same in design mode gives false, so
            // the empty table stays visible while editing.
            if (ShowIfContent && IsPrintMode)
            {
                if (VerifyIfDataAvailable())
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
        #region event handler for events raised by the Messenger


        /// <summary>
        /// Handle the change of the current tinnitus: update the table data
        /// </summary>
        public void CurrentTinnitusChanged(EventBase<TinnitusId> ev)
        {
            // The event payload is not used: the table is rebuilt from the repository's newest
            // entry, not from the id in the event.
            UpdateData();
        }
        #endregion

        #region Design Mode
        /// <summary>
        /// Implement the IReportElement SwitchToDesignMode method, that is called by the parent, to switch
        /// this control to DesignMode.
        /// </summary>
        public void SwitchToDesignMode()
        {
            // Goes through the IsPrintMode setter, which re-evaluates whether the element is
            // hidden.
            IsPrintMode = false;
        }

        #endregion

        #region Print Mode

        /// <summary>
        /// Implement the IReportElement SwitchToPrintMode method, that is called by the parent, to switch
        /// this control to PrintMode
        /// </summary>
        public void SwitchToPrintMode()
        {
            // In print mode an empty table is hidden when ShowIfContent is set.
            IsPrintMode = true;
        }

        #region IHandlePrintConditionReportElement

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // A null condition leaves the current WYSIWYG setting and table unchanged.
            if (condition == null)
                return;

            // WYSIWYG mode, where the configured test time stamp selects the evaluation, applies
            // only when the template-defined settings are not used.
            UseWyswygSetting = condition.UseTemplateDefinedSettings == false;
            UpdateData();
        }
        #endregion


        #endregion
    }
}
