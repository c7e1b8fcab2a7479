/*
 * Builds a report table of SDT, SRT, MCL and UCL speech results for the right ear, the left ear
 * and binaural, taken from the current audiogram. The constructor subscribes to changes of the
 * selected SpeechId. Initialize reads the header colour and the ambient-noise brushes from
 * configuration, then applies the element settings. Each settings change or audiogram change
 * rebuilds the rows. The rows come from tests filtered by ear, test type and selected aid, using
 * the test with the lowest curve index. After each rebuild the code recomputes whether the element
 * is hidden in print mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.Utilities;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Calculations;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableSdtSrt
{

	/// <summary>
	/// The GenerateLangText attributes pair each resource key with its default text, and the nested
	/// Lang class reads those keys at run time.
	/// </summary>
	[GenerateLangText("Display_Name", "Speech Table SDT/SRT")]
	[GenerateLangText("Speech_HeaderText", "Speech")]
	[GenerateLangText("SDT_HeaderText", "SDT")]
	[GenerateLangText("SRT_HeaderText", "SRT")]
	[GenerateLangText("MCL_HeaderText", "MCL")]
	[GenerateLangText("UCL_HeaderText", "UCL")]
	[GenerateLangText("Table_Item_Right", "Right")]
	[GenerateLangText("Table_Item_Left", "Left")]
	[GenerateLangText("Table_Item_Bin", "Bin")]
	[RegisterType(typeof(ISpeechTableSdtSrt))]
	[RegisterResource(@"ViewModel\SpeechTableSdtSrt\Resources.xaml")]
	public class SpeechTableSdtSrtViewModel : ViewModelBase, ISpeechTableSdtSrt
	{
	
		/// <summary>
		/// Layout sizes exposed through MinWidth, MinHeight, OriginalWidth and OriginalHeight: at
		/// least 250 by 100, starting at 300 by 120.
		/// </summary>
		private const double MIN_HEIGHT = 100;
		private const double MIN_WIDTH = 250;
		private const double ORIGINAL_HEIGHT = 120;
		private const double ORIGINAL_WIDTH = 300;

		/// <summary>
		/// The value stored under this key is parsed into an Aided enum by ParseSettings.
		/// </summary>
		public const string SPEECH_TABLE_SDTSRT_AIDEDTYPE_SETTING_KEY = "SpeechTableSDTSRTAidedType";

		/// <summary>
		/// One of these three paths goes into AidImagePath, chosen by the aid setting.
		/// </summary>
		private const string UNAIDED_IMAGEPATH = @"../../Images/Unaided.gif";
		private const string AIDED1_IMAGEPATH = @"../../Images/Aided1.gif";
		private const string AIDED2_IMAGEPATH = @"../../Images/Aided2.gif";

		/// <summary>
		/// A boolean setting that is read into ShowIfContent.
		/// </summary>
		public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

		private readonly ICurrentSpeechController _currentSpeechController;
		/// <summary>
		/// Holds the settings last passed to SettingsUpdated, which ParseSettings reads.
		/// SettingsUpdated or Initialize must run before ParseSettings is called directly.
		/// </summary>
		private ReportElementSettingsVO _settings;


		private readonly IGUIMessenger _messenger;
		private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
		private ILogger _logger;
		/// <summary>
		/// Null means unaided. It is compared with each test's Conditions.Aid, so only tests with
		/// that same aid value are shown.
		/// </summary>
		private Aid _aidSelected;
		/// <summary>
		/// Calls CurrentAudiogramChanged through the messenger whenever the selected SpeechId
		/// changes.
		/// </summary>
		private ViewModelUpdater _viewModelUpdater;
		/// <summary>
		/// Maps each ambient-noise evaluation to a brush and is passed to every SpeechPointHelper.
		/// It stays empty if the speech configuration cannot be loaded.
		/// </summary>
		private Dictionary<AmbientNoiseEvaluation, Brush> _ambientNoiseColorTranslation = new Dictionary<AmbientNoiseEvaluation, Brush>();

		/// <summary>
		/// Replaced with a new instance on every Initialize and UpdateData rather than being
		/// changed in place.
		/// </summary>
		public SpeechTableSdtSrtData SpeechTableRows
		{
			get { return GetValue<SpeechTableSdtSrtData>("SpeechTableRows"); }
			private set { SetValue("SpeechTableRows", value); }
		}

		public bool ShowBorder
		{
			get { return GetValue<bool>("ShowBorder"); }
			set { SetValue("ShowBorder", value); }
		}

		public bool IsPrintMode
		{
			get { return GetValue<bool>("IsPrintMode"); }
			// Entering or leaving print mode re-evaluates HideElement, as does each data update.
			// Changing ShowIfContent alone does not.
			private set { SetValue("IsPrintMode", value); VerifyConditionalDisplay(); }
		}

		public bool ShowIfContent
		{
			get { return GetValue<bool>("ShowIfContent"); }
			set { SetValue("ShowIfContent", value); }
		}

		/// <summary>
		/// Set only by VerifyConditionalDisplay. It is true only in print mode with ShowIfContent
		/// on and no row data.
		/// </summary>
		public bool HideElement
		{
			get { return GetValue<bool>("HideElement"); }
			set { SetValue("HideElement", value); }
		}

		public SolidColorBrush HeaderBackground
		{
			get { return GetValue<SolidColorBrush>("HeaderBackground"); }
			private set { SetValue("HeaderBackground", value); }
		}

		public string AidImagePath
		{
			get { return GetValue<string>("AidImagePath"); }
			set { SetValue("AidImagePath", value); }
		}

		public string DisplayName
		{
			get { return Lang.Display_Name(); }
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

		/// <summary>
		/// A new Guid is created for each view model instance.
		/// </summary>
		public Guid InstanceId { get; private set; }

		public string SDTCaption
		{
			get { return Lang.SDT_HeaderText(); }
		}

		public string SRTCaption
		{
			get { return Lang.SRT_HeaderText(); }
		}

		public string MCLCaption
		{
			get { return Lang.MCL_HeaderText(); }
		}

		public string UCLCaption
		{
			get { return Lang.UCL_HeaderText(); }
		}

		public string RightCaption
		{
			get { return Lang.Table_Item_Right(); }
		}
		public string LeftCaption
		{
			get { return Lang.Table_Item_Left(); }
		}
		public string BINCaption
		{
			get { return Lang.Table_Item_Bin(); }
		}

		/// <summary>
		/// Only wires dependencies and the update subscription. The rows, colours and aid selection
		/// are set by Initialize.
		/// </summary>
		public SpeechTableSdtSrtViewModel(ICurrentSpeechController currentSpeechController, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
		{
			InstanceId = Guid.NewGuid();

			_configurationRepository = configurationRepository;
			_currentSpeechController = currentSpeechController;
			_messenger = messenger;
			_logger = logger;

			_viewModelUpdater = new ViewModelUpdater(messenger);
			_viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<SpeechId>(CurrentAudiogramChanged, _currentSpeechController);

		}

		/// <summary>
		/// The configuration is read before SettingsUpdated so that the first rebuild already has
		/// the header colour and the ambient-noise brushes.
		/// </summary>
		public void Initialize(ReportElementSettingsVO settings)
		{
			SpeechTableRows = new SpeechTableSdtSrtData();
			ReadGlobalConfiguration();
			ReadAmbientNoiseConfiguration();
			SettingsUpdated(settings);
		}

		private void ReadAmbientNoiseConfiguration()
		{
			// If the model is missing, the error is logged and the brush dictionary stays empty.
			var model = _configurationRepository.GetConfigurationModel(SpeechConfigurationId.UniqueId) as ISpeechConfigurationModel;
			if (model!=null)
			{
				var ambientNoiseConfiguration = model.SpeechConfiguration.AmbientNoise;
				_ambientNoiseColorTranslation[AmbientNoiseEvaluation.NotEvaluated] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.NotEvaluated));
				// NotEvaluated keeps full opacity, while each evaluated state is drawn at half
				// opacity.
				_ambientNoiseColorTranslation[AmbientNoiseEvaluation.Close] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Close)) { Opacity = 0.5 };
				_ambientNoiseColorTranslation[AmbientNoiseEvaluation.Adjacent] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Adjacent)) { Opacity = 0.5 };
				_ambientNoiseColorTranslation[AmbientNoiseEvaluation.NotNear] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.NotNear)) { Opacity = 0.5 };
			}
			else
			{
				_logger.WriteError("SpeechConfigurationModel is null. Unable to load Ambient noise color configuration.");
			}
		}

		/// <summary>
		/// Stores the settings, derives the aid and ShowIfContent from them, and rebuilds the
		/// table.
		/// </summary>
		public void SettingsUpdated(ReportElementSettingsVO settings)
		{
			_settings = settings;
			ParseSettings();
			UpdateData();
		}

		public void ParseSettings()
		{
			ParseShowIFContentSettings(_settings);
			Aided aided;
			// The TryParse result is ignored. Missing or unknown text leaves aided at its default,
			// and any value other than Aided1 or Aided2 falls to unaided. For example, "Aided2"
			// gives Aid(2) and Aided2.gif.
			Enum.TryParse(_settings.GetStringSetting(SPEECH_TABLE_SDTSRT_AIDEDTYPE_SETTING_KEY), out aided);
			_aidSelected = null;
			switch (aided)
			{
				case Aided.Aided1:
					AidImagePath = AIDED1_IMAGEPATH;
					_aidSelected = new Aid(1);
					break;
				case Aided.Aided2:
					AidImagePath = AIDED2_IMAGEPATH;
					_aidSelected = new Aid(2);
					break;
				default:
					AidImagePath = UNAIDED_IMAGEPATH;
					_aidSelected = null;
					break;
			}
		}

		private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
		{
			ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
		}

		/// <summary>
		/// The event payload is not used; the data is always reloaded from the speech controller.
		/// </summary>
		public void CurrentAudiogramChanged(EventBase<SpeechId> ev)
		{
			UpdateData();
		}



		/// <summary>
		/// Without a current audiogram, the new rows keep their Right, Left and Binaural entries
		/// unset. The hide check runs in both cases.
		/// </summary>
		private void UpdateData()
		{
			SpeechTableRows = new SpeechTableSdtSrtData();
			// The other data methods read CurrentAudiogram without checking it, so this check
			// guards them all.
			if (_currentSpeechController.CurrentAudiogram!=null)
			{
				SpeechTableRows.Right = GetSpeechData(Ears.Right);
				SpeechTableRows.Left = GetSpeechData(Ears.Left);
				SpeechTableRows.Binaural = GetSpeechData(Ears.Binaural);
			}

			VerifyConditionalDisplay();
		}


		private SpeechTableSdtSrtRowItem GetSpeechData(Ears ear)
		{
			return GetSpeechData(ear, _aidSelected);
		}

		/// <summary>
		/// An entry is null when no matching test exists for that ear, test type and aid.
		/// </summary>
		private SpeechTableSdtSrtRowItem GetSpeechData(Ears ear, Aid aid)
		{
			return new SpeechTableSdtSrtRowItem
			{
				SDT = GetSpeechTestData(ear, SpeechTestType.SDT, aid),
				MCL = GetSpeechTestData(ear, SpeechTestType.MCL, aid),
				UCL = GetSpeechTestData(ear, SpeechTestType.UCL, aid),
				SRT = GetSrt(ear, SpeechTestType.SRT, aid),
			};
		}

		/// <summary>
		/// Runs SrtCalculation on the lowest-index test. If that gives no point, it falls back to
		/// the first point with a FAR or CLOSE response, and it returns null only when neither
		/// yields a point.
		/// </summary>
		private SpeechPointHelper GetSrt(Ears ear, SpeechTestType speechTestType, Aid aid)
		{
			var test = GetSpeechTestSortedByCurveIndex(speechTestType, ear, aid);
			if (test!=null && test.Count>0)
			{
				SpeechPoint srt= SrtCalculation.Calculate(test.First(), true);
				if (srt == null)
				{
					srt = test.First().Points.FirstOrDefault(f => f.Response == Response.FAR || f.Response == Response.CLOSE);
				}
				// The binaural flag and the shared brush map are passed to the helper.
				return srt != null ? new SpeechPointHelper(srt, ear == Ears.Binaural, _ambientNoiseColorTranslation) : null;
			}
			return null;
		}

		/// <summary>
		/// Used for SDT, MCL and UCL, taking the point with the highest intensity. A matching test
		/// with no points still gives a helper, built around a null point.
		/// </summary>
		private SpeechPointHelper GetSpeechTestData(Ears ear, SpeechTestType testType, Aid aid)
		{
			var test = GetSpeechTestSortedByCurveIndex(testType, ear, aid);
			if (test!=null && test.Count>0)
			{
				return new SpeechPointHelper(GetSpeechPointAtMaxIntensity(test.First()), ear == Ears.Binaural, _ambientNoiseColorTranslation);
			}
			return null;

		}

		/// <summary>
		/// Filters the tests by ear, test type and aid, then sorts them by ascending
		/// Conditions.Index so that First() picks the lowest index. It returns an empty list when
		/// nothing matches, never null.
		/// </summary>
		private List<SpeechTest> GetSpeechTestSortedByCurveIndex(SpeechTestType testType, Ears ear, Aid aid)
		{
			var result = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.TargetEar==ear && x.Conditions.SpeechTestType==testType && x.Conditions.Aid==aid).ToList();
			if (result.Count>0)
			{
				return result.OrderBy(x => x.Conditions.Index).ToList();
			}
			return result;
		}

		private void ReadGlobalConfiguration()
		{
			var model = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
			if (model!=null)
			{
				// If the model is missing, HeaderBackground is left unset and an error is logged.
				HeaderBackground = new SolidColorBrush(model.GlobalConfiguration.ReportElement.HeaderBackground);
			}
			else
			{
				_logger.WriteError("Global configuration model is null.");
			}
		}


		/// <summary>
		/// Returns null for a null test or one with no points. Because the comparison is strict,
		/// ties keep the earlier point: levels 40, 60, 60 give the first 60.
		/// </summary>
		private SpeechPoint GetSpeechPointAtMaxIntensity(SpeechTest test)
		{
			if (test == null)
			{
				return null;
			}

			if (test.Points == null || !test.Points.Any())
			{
				return null;
			}

			var result = test.Points.First();
			foreach (var point in test.Points)
			{
				if (point.Intensity.Level>result.Intensity.Level)
				{
					result = point;
				}
			}
			return result;
		}

		/// <summary>
		/// The IsPrintMode setter re-runs the hide check, so switching modes can show or hide the
		/// element right away.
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
		/// For example, with ShowIfContent on, print mode on and rows that have no data,
		/// HideElement becomes true. Outside print mode the element is always shown.
		/// </summary>
		private void VerifyConditionalDisplay()
		{
			if (ShowIfContent && IsPrintMode)
			{
				HideElement = !SpeechTableRows.HasData();
			}
			else
			{
				HideElement = false;
			}
		}

		/// <summary>
		/// Each method looks up its key in the assembly resources under this class's full name and
		/// throws InvalidOperationException when the key is missing.
		/// </summary>
		[ExcludeFromCodeCoverage]
		class Lang
		{
			public static string Display_Name() {
				var s = _rm.GetString("Display_Name");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: Display_Name");
				}
				return s;
			}
			public static string Speech_HeaderText() {
				var s = _rm.GetString("Speech_HeaderText");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: Speech_HeaderText");
				}
				return s;
			}
			public static string SDT_HeaderText() {
				var s = _rm.GetString("SDT_HeaderText");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: SDT_HeaderText");
				}
				return s;
			}
			public static string SRT_HeaderText() {
				var s = _rm.GetString("SRT_HeaderText");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: SRT_HeaderText");
				}
				return s;
			}
			public static string MCL_HeaderText() {
				var s = _rm.GetString("MCL_HeaderText");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: MCL_HeaderText");
				}
				return s;
			}
			public static string UCL_HeaderText() {
				var s = _rm.GetString("UCL_HeaderText");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: UCL_HeaderText");
				}
				return s;
			}
			public static string Table_Item_Right() {
				var s = _rm.GetString("Table_Item_Right");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Right");
				}
				return s;
			}
			public static string Table_Item_Left() {
				var s = _rm.GetString("Table_Item_Left");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Left");
				}
				return s;
			}
			public static string Table_Item_Bin() {
				var s = _rm.GetString("Table_Item_Bin");
				if(s == null) {
					throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Bin");
				}
				return s;
			}			
			
			static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableSdtSrt.SpeechTableSdtSrtViewModel", typeof(SpeechTableSdtSrtViewModel).Assembly);
		}
	}
}
