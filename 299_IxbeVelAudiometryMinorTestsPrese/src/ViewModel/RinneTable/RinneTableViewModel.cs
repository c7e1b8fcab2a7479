/*
 * Shows the left and right Rinne results of the currently selected minor tests as plus or minus
 * symbols in a report element. UpdateData clears both cells, fills them through GetSymbol when
 * Rinne data exists, and then calls VerifyConditionalDisplay. VerifyConditionalDisplay inspects
 * the controller's current Rinne results directly rather than a stored flag. UpdateData runs when
 * the selected minor tests change, and after Initialize or SettingsUpdated reads the
 * show-only-if-content flag. Switching between design and print mode re-evaluates only the
 * visibility. Initialize also takes the header brush from the global configuration.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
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

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.RinneTable
{
    /// <summary>
    /// Report element view model for the Rinne table, registered as IRinneTableViewModel together
    /// with its XAML resources.
    /// </summary>
    [RegisterType(typeof(IRinneTableViewModel))]
    [RegisterResource("ViewModel\\RinneTable\\Resources.xaml")]
    [GenerateLangText("RinneTable_Name", "Rinne Table")]
    [GenerateLangText("RinneTableLeftHeader", "L")]
    [GenerateLangText("RinneTableRightHeader", "R")]
    public class RinneTableViewModel : ViewModelBase, IRinneTableViewModel
    {
        /// <summary>
        /// Key under which the element settings hold the show-only-if-content boolean.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        /// <summary>
        /// Minimum and original sizes, exposed through MinWidth, MinHeight, OriginalWidth and
        /// OriginalHeight.
        /// </summary>
        private const double MIN_WIDTH = 80;
        private const double MIN_HEIGHT = 30;
        private const double ORIGINAL_SIZE_WIDTH = 87;
        private const double ORIGINAL_SIZE_HEIGHT = 34;
        /// <summary>
        /// Symbols returned by GetSymbol for Result.Normal and Result.NotNormal.
        /// </summary>
        private const string PlusString = "+";
        private const string MinusString = "-";

        private ICurrentMinorTestsController _controller;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Holds the last settings passed to SettingsUpdated.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private IGUIMessenger _messenger;
        private ILogger _logger;
        private ViewModelUpdater _viewModelUpdater;

        public RinneTableViewModel(ICurrentMinorTestsController controller, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            // Assigned a new Guid once per constructed instance.
            InstanceId = Guid.NewGuid();

            _messenger = messenger;
            _controller = controller;
            _configurationRepository = configurationRepository;
            _logger = logger;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Calls CurrentMinorTestsChanged whenever the controller's selected MinorTestsId
            // changes.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<MinorTestsId>(CurrentMinorTestsChanged, controller);
        }

        public Guid InstanceId { get; private set; }

        public double MinWidth => MIN_WIDTH;
        public double MinHeight => MIN_HEIGHT;
        public double OriginalWidth => ORIGINAL_SIZE_WIDTH;
        public double OriginalHeight => ORIGINAL_SIZE_HEIGHT;

        public string DisplayName => Lang.RinneTable_Name();

        /// <summary>
        /// Setting this re-evaluates HideElement; UpdateData re-evaluates it too, so data or
        /// ShowIfContent changes after a mode switch are also reflected.
        /// </summary>
        public bool IsPrintMode
        {
            get => GetValue<bool>(nameof(IsPrintMode));
            private set
            {
                SetValue(nameof(IsPrintMode), value);
                VerifyConditionalDisplay();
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

        public string RinneTableLeftHeader => Lang.RinneTableLeftHeader();
        public string RinneTableRightHeader => Lang.RinneTableRightHeader();

        public string RinneLeft
        {
            get => GetValue<string>(nameof(RinneLeft));
            private set => SetValue(nameof(RinneLeft), value);
        }
        public string RinneRight
        {
            get => GetValue<string>(nameof(RinneRight));
            private set => SetValue(nameof(RinneRight), value);
        }

        private void CurrentMinorTestsChanged(EventBase<MinorTestsId> ev)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // Cleared to null first, so a missing Rinne leaves both cells null rather than showing
            // the previous test's symbols.
            RinneLeft = null;
            RinneRight = null;

            if (_controller.CurrentMinorTests != null && _controller.CurrentMinorTests.Rinne != null)
            {
                // Example: Left Normal and Right NotNormal give "+" and "-"; NotTested gives an
                // empty string.
                RinneLeft = GetSymbol(_controller.CurrentMinorTests.Rinne.Left);
                RinneRight = GetSymbol(_controller.CurrentMinorTests.Rinne.Right);
            }

            // Visibility is recomputed after every refresh, because it depends on the same Rinne
            // results.
            VerifyConditionalDisplay();
        }

        /// <summary>
        /// The settings argument is not stored here; only ShowIfContent is read from it.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            // When no IGlobalConfigurationModels is found, an error is logged and HeaderBackground
            // keeps its current value; the flag and the data are still loaded afterwards.
            IGlobalConfigurationModels configurationModels = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;

            if (configurationModels != null)
            {
                HeaderBackground = new SolidColorBrush(configurationModels.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null");
            }

            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        /// <summary>
        /// Stores the settings, re-reads ShowIfContent, then refreshes the cells and the visibility
        /// in that order.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseShowIFContentSettings(_settings);
            UpdateData();
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        /// <summary>
        /// Hides the element only in print mode with ShowIfContent on and no tested Rinne side: no
        /// minor tests, no Rinne, or both sides NotTested. Example: Left NotTested with Right
        /// Normal stays visible, while both NotTested hides it. Outside print mode, or with
        /// ShowIfContent off, the element is shown.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (_controller.CurrentMinorTests != null)
                {
                    if (_controller.CurrentMinorTests.Rinne != null)
                    {
                        // Any result other than NotTested counts as content, including values that
                        // GetSymbol renders as an empty string.
                        if (_controller.CurrentMinorTests.Rinne.Left != Result.NotTested || _controller.CurrentMinorTests.Rinne.Right != Result.NotTested)
                        {
                            HideElement = false;
                            return;
                        }
                        else
                        {
                            HideElement = true;
                            return;
                        }
                    }
                    else
                    {
                        HideElement = true;
                        return;
                    }

                }
                else
                {
                    HideElement = true;
                    return;
                }
            }
            else
            {
                HideElement = false;
                return;
            }
        }

        /// <summary>
        /// Converts the Result value to the corresponding symbol.
        /// </summary>
        private string GetSymbol(Result rinneResult)
        {
            // Only Normal and NotNormal produce a symbol; every other Result, NotTested included,
            // falls to the default and gives an empty string.
            switch (rinneResult)
            {
                case Result.Normal:
                    return PlusString;
                case Result.NotNormal:
                    return MinusString;
                default:
                    return string.Empty;
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resource set named after this class in the same assembly; the accessors throw
            /// InvalidOperationException for a missing key instead of returning null.
            /// </summary>
            private static ResourceManager _rm =
                new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.RinneTable.RinneTableViewModel",
                           typeof(RinneTableViewModel).Assembly);

            public static string RinneTable_Name()
            {
                string str = _rm.GetString("RinneTable_Name");
                if (str == null) throw new InvalidOperationException("Could not find string resource with key: " + "RinneTable_Name");
                return str;
            }

            public static String RinneTableLeftHeader()
            {
                string _result = _rm.GetString("RinneTableLeftHeader");
                if (_result == null) throw new InvalidOperationException("Could not find string resource with key: " + "RinneTableLeftHeader");
                return _result;
            }

            public static String RinneTableRightHeader()
            {
                string _result = _rm.GetString("RinneTableRightHeader");
                if (_result == null) throw new InvalidOperationException("Could not find string resource with key: " + "RinneTableRightHeader");
                return _result;
            }
        } // Lang
    } // class
}
