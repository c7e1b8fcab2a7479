/*
 * Provides a report element that lists every QuickSIN test of the current record as table rows,
 * with localized column captions and fixed size limits. The constructor subscribes to changes of
 * the selected QuickSIN record. Initialize sets the header brush and passes the settings on to
 * SettingsUpdated. Each settings change or record change rebuilds the rows, announces the update
 * through the messenger so the element can be resized, and re-evaluates visibility. The element is
 * hidden only in print mode, when the show-if-content setting is on and there are no rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.SentenceTestPresentation.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinResultTable
{
	[GenerateLangText("DisplayName_Text", "QuickSIN Result Table")]
	[GenerateLangText("Test_HeaderText", "Test")]
	[GenerateLangText("Ear_HeaderText", "Ear")]
	[GenerateLangText("Type_HeaderText", "Type")]
	[GenerateLangText("SNR_HeaderText", "SNR Loss")]
	[GenerateLangText("List_HeaderText", "Lists")]
	[GenerateLangText("Category_HeaderText", "Category/Comments")]
    [RegisterResource(@"ViewModel\QuickSinResultTable\Resources.xaml")]
    [RegisterType(typeof(IQuickSinResultTableViewModel))]
    public class QuickSinResultTableViewModel : ViewModelBase, IQuickSinResultTableViewModel, IReportElement, IDynamicSizeReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Settings key read on every settings update to fill ShowIfContent.
        /// </summary>
        public const string QUICKSIN_RESULT_SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Supplies the current record whose QuickSinTests become the rows.
        /// </summary>
        private readonly ICurrentQuickSinController _audiogramController;
        private readonly IGUIMessenger _messenger;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly ILogger _logger;
        /// <summary>
        /// Built on the messenger; after the registration below it calls CurrentAudiogramChanged
        /// whenever the selected QuickSinId data model changes.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// Size limits reported through MinWidth, MinHeight, OriginalWidth and OriginalHeight; the
        /// original height starts as NaN.
        /// </summary>
        private double MIN_HEIGHT = 22;
        private double MIN_WIDTH = 280;
        private double ORIGINAL_HEIGHT = Double.NaN;
        private double ORIGINAL_WIDTH = 395;

        public QuickSinResultTableViewModel(ICurrentQuickSinController audiogramController, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            // A new identifier is generated for each instance, so two elements of this type differ
            // by InstanceId.
            InstanceId = Guid.NewGuid();
            _audiogramController = audiogramController;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _viewModelUpdater = new ViewModelUpdater(messenger);

            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<QuickSinId>(CurrentAudiogramChanged, _audiogramController);
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            private set
            {
                // The value is stored before VerifyConditionalDisplay runs, so the check reads the
                // new mode.
                SetValue("IsPrintMode", value);
                VerifyConditionalDisplay();
            }
        }

        /// <summary>
        /// Changing this does not re-evaluate HideElement on its own; the new value takes effect at
        /// the next print or design mode switch or data update.
        /// </summary>
        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            set { SetValue("ShowIfContent", value); }
        }

        /// <summary>
        /// Within this class only VerifyConditionalDisplay writes it.
        /// </summary>
        public bool HideElement
        {
            get { return GetValue<bool>("HideElement"); }
            set { SetValue("HideElement", value); }
        }

        /// <summary>
        /// Column captions and the display name, each read from resources under this class's full
        /// name on every access; a missing key throws InvalidOperationException.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
		    private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinResultTable.QuickSinResultTableViewModel", typeof(QuickSinResultTableViewModel).Assembly);

			
			public static string DisplayName_Text()
			{
				string resource = _rm.GetString(@"DisplayName_Text");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: DisplayName_Text");
				else
					return resource;
			}


			public static string Test_HeaderText()
			{
				string resource = _rm.GetString(@"Test_HeaderText");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Test_HeaderText");
				else
					return resource;
			}


			public static string Ear_HeaderText()
			{
				string resource = _rm.GetString(@"Ear_HeaderText");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Ear_HeaderText");
				else
					return resource;
			}


			public static string Type_HeaderText()
			{
				string resource = _rm.GetString(@"Type_HeaderText");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Type_HeaderText");
				else
					return resource;
			}


			public static string SNR_HeaderText()
			{
				string resource = _rm.GetString(@"SNR_HeaderText");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: SNR_HeaderText");
				else
					return resource;
			}


			public static string List_HeaderText()
			{
				string resource = _rm.GetString(@"List_HeaderText");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: List_HeaderText");
				else
					return resource;
			}


			public static string Category_HeaderText()
			{
				string resource = _rm.GetString(@"Category_HeaderText");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Category_HeaderText");
				else
					return resource;
			}


		}

        public System.Windows.Media.SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set { SetValue("HeaderBackground", value); }
        }

        public ObservableCollection<QuickSinData> QuickSinData
        {
            get { return GetValue<ObservableCollection<QuickSinData>>("QuickSinData"); }
            private set { SetValue("QuickSinData", value); }
        }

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
            get { return ORIGINAL_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return ORIGINAL_HEIGHT; }
        }

        public string DisplayName
        {
            // Looked up on every read, so it follows the current UI culture.
            get { return Lang.DisplayName_Text(); }
        }

        public Guid InstanceId { get; private set; }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // When the repository entry is not an IGlobalConfigurationModels, HeaderBackground
            // keeps its unset value and only an error is logged.
            var globalSettings = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId)
                as IGlobalConfigurationModels;
            if (globalSettings != null)
            {
                HeaderBackground = new SolidColorBrush(globalSettings.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }

            // Initialization then follows the same path as any later settings change.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // ShowIfContent must be read before UpdateData, whose final visibility check depends
            // on it.
            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(QUICKSIN_RESULT_SHOWIFCONTENT_KEY));
        }

        /// <summary>
        /// Ignores the event's content and rebuilds all rows from the controller.
        /// </summary>
        public void CurrentAudiogramChanged(EventBase<QuickSinId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Replaces the whole collection instead of editing it, so rows mirror the current record's
        /// QuickSinTests in order. With no current record the property becomes null rather than
        /// empty.
        /// </summary>
        private void UpdateData()
        {
            if (_audiogramController.CurrentAudiogram != null)
            {
                // The empty collection is assigned first and filled afterwards, so bindings see
                // the new instance and then one add notification per test.
                QuickSinData = new ObservableCollection<QuickSinData>();

                foreach (var test in _audiogramController.CurrentAudiogram.QuickSinTests)
                {   
                    QuickSinData.Add(new QuickSinData(test));
                }
            }
            else
            {
                QuickSinData = null;
            }

            // Sent after every rebuild, including when the data is cleared, so the host can
            // re-measure the element.
            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
            // Runs last so the hidden state reflects the rows just built.
            VerifyConditionalDisplay();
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
        /// Outside print mode, or with ShowIfContent off, the element is always shown. Otherwise
        /// null or zero rows hide it, e.g. a record without QuickSIN tests.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = QuickSinData == null || QuickSinData.Count == 0;
            }
            else
            {
                HideElement = false;
            }
        }


		/// <summary>
		/// Each caption is looked up on every read and throws if its resource key is missing.
		/// </summary>
		public string TestCaption
		{
			get { return Lang.Test_HeaderText(); }
		}


		public string EarCaption
		{
			get { return Lang.Ear_HeaderText(); }
		}


		public string TypeCaption
		{
			get { return Lang.Type_HeaderText(); }
		}


		public string SnrCaption
		{
			get { return Lang.SNR_HeaderText(); }
		}


		public string ListCaption
		{
			get { return Lang.List_HeaderText(); }
		}


		public string CategoryCommentCaption
		{
			get { return Lang.Category_HeaderText(); }
		}


		    }
}
