/*
 * Shows a tone decay report table with results for the right and left ears at 0.5, 1 and 2 kHz.
 * The constructor subscribes to changes of the controller's current minor tests, and each change
 * reruns UpdateData. UpdateData clears all six cells, then fills them from the RightTest and
 * LeftTest dictionaries through a localized enum resource provider. VerifyConditionalDisplay sets
 * HideElement in print mode when ShowIfContent is on; unlike the cell strings, it reads the
 * dictionaries directly. Initialize sets auto size, the header colour and ShowIfContent before the
 * first data load.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsPresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.ToneDecay
{
    /// <summary>
    /// The GenerateLangText keys match the Lang lookups below, which supply the header and the row
    /// and column labels.
    /// </summary>
    [RegisterType(typeof(IToneDecayViewModel))]
    [RegisterResource("ViewModel\\ToneDecay\\Resources.xaml")]
    [GenerateLangText("Name", "ToneDecay")]
    [GenerateLangText("Table_Header", "Tone Decay")]
    [GenerateLangText("Table_Item_2kHz", "2kHz")]
    [GenerateLangText("Table_Item_1kHz", "1kHz")]
    [GenerateLangText("Table_Item_05kHz", "0.5kHz")]
    [GenerateLangText("Table_Item_Right", "Right")]
    [GenerateLangText("Table_Item_Left", "Left")]
    public class ToneDecayViewModel : ViewModelBase, IToneDecayViewModel, IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Key in ReportElementSettingsVO that ParseShowIFContentSettings turns into ShowIfContent.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        #region Min size constants
        /// <summary>
        /// Fixed minimum size, returned by MinWidth and MinHeight.
        /// </summary>
        private const double MIN_WIDTH = 200.0d;
        private const double MIN_HEIGHT = 80.0d;
        #endregion

        #region Original size constants
        /// <summary>
        /// Fixed starting size, returned by OriginalWidth and OriginalHeight.
        /// </summary>
        private const double ORIGINAL_SIZE_WIDTH = 220.0d;
        private const double ORIGINAL_SIZE_HEIGHT = 90.0d;
        #endregion

        #region Fields

        private IGUIMessenger _messenger;
        /// <summary>
        /// Source of CurrentMinorTests, read by both UpdateData and VerifyConditionalDisplay.
        /// </summary>
        private ICurrentMinorTestsController _controller;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Calls CurrentMinorTestsChanged when the controller's selected MinorTestsId data model
        /// changes.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// Turns a ToneDecayTestResult into its localized text from MinorTestsStringResources;
        /// GetResult uses it for every value except None.
        /// </summary>
        private readonly EnumResourceProvider<ToneDecayTestResult> _toneDecayTestResultResourceProvider = new EnumResourceProvider<ToneDecayTestResult>(typeof(MinorTestsStringResources));
        #endregion


        /// <summary>
        /// Typed access to the localized labels. Each method throws InvalidOperationException when
        /// its key is missing.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            ///   Looks up a localized string similar to Tone Decay.
            /// </summary>
            public static string Name()
            {
                // ResourceManager.GetString resolves the key for the current UI culture and
                // returns null when no resource is found, which triggers the exception.
                string value = _rm.GetString("Name");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to Tone Decay.
            /// </summary>
            public static string Table_Header()
            {
                string value = _rm.GetString("Table_Header");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Header");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to 2kHz.
            /// </summary>
            public static string Table_Item_2kHz()
            {
                string value = _rm.GetString("Table_Item_2kHz");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_2kHz");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to 1kHz.
            /// </summary>
            public static string Table_Item_1kHz()
            {
                string value = _rm.GetString("Table_Item_1kHz");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_1kHz");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to 0.5kHz.
            /// </summary>
            public static string Table_Item_05kHz()
            {
                string value = _rm.GetString("Table_Item_05kHz");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_05kHz");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to Right.
            /// </summary>
            public static string Table_Item_Right()
            {
                string value = _rm.GetString("Table_Item_Right");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Right");
                }
                return value;
            }

            /// <summary>
            ///   Looks up a localized string similar to Left.
            /// </summary>
            public static string Table_Item_Left()
            {
                string value = _rm.GetString("Table_Item_Left");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Left");
                }
                return value;
            }

            /// <summary>
            /// Reads resources named after this view model's full type name from its own assembly.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.ToneDecay.ToneDecayViewModel", typeof(ToneDecayViewModel).Assembly);
        }

        #region Public properties

        /// <summary>
        /// A new Guid for each instance, set once in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }
        public string DisplayName { get { return Lang.Name(); } }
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

        /// <summary>
        /// Set to Double.NaN in Initialize, which WPF treats as automatic sizing when such a value
        /// is used as an element's Width or Height.
        /// </summary>
        public double Width
        {
            get { return GetValue<double>("Width"); }
            private set { SetValue("Width", value); }
        }

        public double Height
        {
            get { return GetValue<double>("Height"); }
            private set { SetValue("Height", value); }
        }

        /// <summary>
        /// The setter re-evaluates HideElement, as does UpdateData, so print visibility follows
        /// both mode switches and data updates.
        /// </summary>
        public Boolean IsPrintMode
        {
            get { return GetValue<Boolean>("IsPrintMode"); }
            private set
            {
                SetValue("IsPrintMode", value);
                VerifyConditionalDisplay();
            }
        }

        /// <summary>
        /// Read by VerifyConditionalDisplay. Setting it does not recompute HideElement.
        /// </summary>
        public Boolean ShowIfContent
        {
            get { return GetValue<Boolean>("ShowIfContent"); }
            set { SetValue("ShowIfContent", value); }
        }

        /// <summary>
        /// Written only by VerifyConditionalDisplay in this class.
        /// </summary>
        public Boolean HideElement
        {
            get { return GetValue<Boolean>("HideElement"); }
            set { SetValue("HideElement", value); }
        }

        /// <summary>
        /// A plain auto-property, set only in Initialize when the global configuration model is
        /// available.
        /// </summary>
        public SolidColorBrush HeaderBackground { get; private set; }

        public string HeaderText { get { return Lang.Table_Header(); } }

        public string TwokText { get { return Lang.Table_Item_2kHz(); } }
        public string OnekText { get { return Lang.Table_Item_1kHz(); } }
        public string HalfkText { get { return Lang.Table_Item_05kHz(); } }

        public string RightText { get { return Lang.Table_Item_Right(); } }
        public string LeftText { get { return Lang.Table_Item_Left(); } }

        /// <summary>
        /// The six cell properties hold localized result text, an empty string for None, or null
        /// when no data for that ear is loaded.
        /// </summary>
        public string Right2K
        {
            get { return GetValue<string>("Right2K"); }
            private set { SetValue("Right2K", value); }
        }

        public string Right1K
        {
            get { return GetValue<string>("Right1K"); }
            private set { SetValue("Right1K", value); }
        }

        public string Right05K
        {
            get { return GetValue<string>("Right05K"); }
            private set { SetValue("Right05K", value); }
        }

        public string Left2K
        {
            get { return GetValue<string>("Left2K"); }
            private set { SetValue("Left2K", value); }
        }

        public string Left1K
        {
            get { return GetValue<string>("Left1K"); }
            private set { SetValue("Left1K", value); }
        }

        public string Left05K
        {
            get { return GetValue<string>("Left05K"); }
            private set { SetValue("Left05K", value); }
        }
        #endregion

        public ToneDecayViewModel(ICurrentMinorTestsController controller, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            this.InstanceId = Guid.NewGuid();
            _messenger = messenger;
            _controller = controller;
            _configurationRepository = configurationRepository;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // The handler ignores the event payload and rereads the controller's current tests.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<MinorTestsId>(CurrentMinorTestsChanged, controller);
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Size is reset to NaN on every Initialize, not only the first one.
            Width = Double.NaN;
            Height = Double.NaN;

            // If the model is missing or of another type, HeaderBackground keeps its previous
            // value and nothing is logged.
            var model = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (model != null)
            {
                HeaderBackground = new SolidColorBrush(model.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            // ShowIfContent is set before UpdateData so the visibility check at the end of
            // UpdateData uses it.
            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        /// <summary>
        /// Only ShowIfContent is refreshed here; HideElement is recomputed on the next data change
        /// or mode switch.
        /// </summary>
        void IReportElement.SettingsUpdated(ReportElementSettingsVO settings) { ParseShowIFContentSettings(settings); }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void CurrentMinorTestsChanged(EventBase<MinorTestsId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Clears every cell so that an ear or test missing from the new data does not keep the
        /// previous test's values.
        /// </summary>
        private void ResetData()
        {
            Right05K = null;
            Right1K = null;
            Right2K = null;

            Left05K = null;
            Left1K = null;
            Left2K = null;
        }

        private void UpdateData()
        {
            // ResetData runs first; each ear block below then overwrites only its own three cells,
            // and only when that ear's dictionary exists.
            ResetData();
            if (_controller.CurrentMinorTests != null && _controller.CurrentMinorTests.ToneDecay != null)
            {
                if (_controller.CurrentMinorTests.ToneDecay.RightTest != null)
                {
                    ToneDecayTestResult result;

                    // TryGetValue always assigns result, with the enum's default value when the
                    // frequency is missing. Reusing the variable for the next frequency therefore
                    // carries no value over.
                    _controller.CurrentMinorTests.ToneDecay.RightTest.TryGetValue(ToneDecayTestFreqency.halfK, out result);
                    Right05K = GetResult(result);

                    _controller.CurrentMinorTests.ToneDecay.RightTest.TryGetValue(ToneDecayTestFreqency.oneK, out result);
                    Right1K = GetResult(result);

                    _controller.CurrentMinorTests.ToneDecay.RightTest.TryGetValue(ToneDecayTestFreqency.twoK, out result);
                    Right2K = GetResult(result);
                }

                if (_controller.CurrentMinorTests.ToneDecay.LeftTest != null)
                {
                    ToneDecayTestResult result;

                    _controller.CurrentMinorTests.ToneDecay.LeftTest.TryGetValue(ToneDecayTestFreqency.halfK, out result);
                    Left05K = GetResult(result);

                    _controller.CurrentMinorTests.ToneDecay.LeftTest.TryGetValue(ToneDecayTestFreqency.oneK, out result);
                    Left1K = GetResult(result);

                    _controller.CurrentMinorTests.ToneDecay.LeftTest.TryGetValue(ToneDecayTestFreqency.twoK, out result);
                    Left2K = GetResult(result);
                }
            }

            // Runs after the cells are filled, although its check reads the controller's
            // dictionaries rather than these strings.
            VerifyConditionalDisplay();
        }

        #region Switch mode
        public void SwitchToDesignMode()
        {
            // The IsPrintMode setter recomputes HideElement, so design mode always shows the
            // element.
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// Hides the element only in print mode with ShowIfContent on, when no ear and frequency
        /// has a result other than None. Example: LeftTest {halfK: None} and RightTest null make
        /// all six checks false, so HideElement is true.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode == true)
            {
                // The six checks are joined with OR, so one recorded result at any frequency on
                // either ear keeps the element visible.
                if (_controller.CurrentMinorTests != null && _controller.CurrentMinorTests.ToneDecay != null &&
                    (IsNotEmpty(_controller.CurrentMinorTests.ToneDecay.LeftTest, ToneDecayTestFreqency.halfK) ||
                    IsNotEmpty(_controller.CurrentMinorTests.ToneDecay.LeftTest, ToneDecayTestFreqency.oneK) ||
                    IsNotEmpty(_controller.CurrentMinorTests.ToneDecay.LeftTest, ToneDecayTestFreqency.twoK) ||
                    IsNotEmpty(_controller.CurrentMinorTests.ToneDecay.RightTest, ToneDecayTestFreqency.halfK) ||
                    IsNotEmpty(_controller.CurrentMinorTests.ToneDecay.RightTest, ToneDecayTestFreqency.oneK) ||
                    IsNotEmpty(_controller.CurrentMinorTests.ToneDecay.RightTest, ToneDecayTestFreqency.twoK)))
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

        #region "Helpers"

        private Boolean IsNotEmpty(IDictionary<ToneDecayTestFreqency, ToneDecayTestResult> test, ToneDecayTestFreqency frequency)
        {
            // False for a null dictionary, a missing frequency or a None result. The key check
            // comes before the indexer, which would throw on a missing key.
            return test != null && test.ContainsKey(frequency) && test[frequency] != ToneDecayTestResult.None;
        }

        /// <summary>
        /// Gives None as an empty cell and every other value as its localized text.
        /// </summary>
        private string GetResult(ToneDecayTestResult result)
        {
            if (result == ToneDecayTestResult.None)
            {
                return string.Empty;
            }

            return _toneDecayTestResultResourceProvider.GetString(result);
        }

        #endregion
    }
}
