/*
 * A report element view model that shows a legend for the RECD measurement curve: a header text, a
 * header background and a brush in the curve color. The report calls Initialize once, which reads
 * the RECD configuration, sets the header background from the global configuration and then
 * applies the settings; later changes go through SettingsUpdated, which parses the settings and
 * rebuilds the brush. The curve color comes from the RECD configuration or from the element's own
 * color setting, as chosen by GetPreferredValue with UseWyswygSettings. Curve color events replace
 * it only while that flag is true.
 */
namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdLegend
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using System.Windows.Media;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.CommonPresentation.ViewModel;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
    using IxbeVel.Pmm.RecdConfigurationModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Tools.CustomTool.Interface;

    [RegisterType(typeof(IRecdLegendViewModel))]
    [RegisterResource(@"ViewModel\RecdLegend\Resources.xaml")]
    [GenerateLangText("Name", "RECD Legend")]
    public class RecdLegendViewModel : RemElementViewModelBase, IRecdLegendViewModel, IDependency, IReportElement
    {
        #region SettingsKeys
        /// <summary>
        /// Settings key for the element's own curve color, stored as text and turned into a color
        /// by GetBrushFromHexValue.
        /// </summary>
        public const string RECDMEASUREMENT_CURVECOLOR_SETTING_KEY = "RecdMeasurementCurveColor";
        /// <summary>
        /// Settings key for the translatable header text.
        /// </summary>
        public const string RECDLEGEND_HEADERTEXT_KEY = "RecdLegendHeader";
        #endregion

        #region Fields

        /// <summary>
        /// Last settings passed to SettingsUpdated; ParseSettings reads from it, so it must be
        /// assigned before parsing.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// UpdateData and the event handler both read its Value, so a color must already be stored
        /// when they run.
        /// </summary>
        private Color? _recdCurveColor;
        /// <summary>
        /// Set by ReadConfiguration and may stay null, in which case ParseSettings passes null as
        /// the configured color.
        /// </summary>
        private IRecdConfiguration _recdConfiguration;

        #endregion


        #region Constructor
        public RecdLegendViewModel(IGUIMessenger messenger, IConfigurationRepository<ValdaVan.Modules.Common.ConfigurationRepository.Interface.ViewSettingsCategory> configurationRepository, ILogger logger)
            : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            // Curve color changes sent through the GUI messenger are handled by
            // PmmCurveColorUpdated.
            messenger.Register<CurveColorChangedEvent<RecdConfigurationId>>(this, PmmCurveColorUpdated);
        }
        #endregion


        #region Properties

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks up the display name by the view model's full type name in this assembly's
            /// resources.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ViewModel.RecdLegend.RecdLegendViewModel", typeof(RecdLegendViewModel).Assembly);

            public static string Name()
            {
                string result = _rm.GetString("Name");
                // A missing resource is an error, so no default name is shown.
                if (result == null)
                {
                    string message = string.Format("Could not find string resource with key: {0}", "Name");
                    throw new InvalidOperationException(message);
                }

                return result;
            }

        }

        /// <summary>
        /// InstanceId
        /// </summary>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// MinWidth
        /// </summary>
        public double MinWidth
        {
            // Fixed sizes: the element starts at 250 by 130 and has a minimum size of 200 by 100.
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// MinHeight
        /// </summary>
        public double MinHeight
        {
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// OriginalWidth
        /// </summary>
        public double OriginalWidth
        {
            get
            {
                return 250;
            }
        }

        /// <summary>
        /// OriginalHeight
        /// </summary>
        public double OriginalHeight
        {
            get
            {
                return 130;
            }
        }

        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return RecdLegendViewModel.Lang.Name();
            }
        }

        /// <summary>
        /// HeaderBackground
        /// </summary>
        public SolidColorBrush HeaderBackground
        {
            get
            {
                return GetValue<SolidColorBrush>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// RecdCurveColor
        /// </summary>
        public Brush RecdCurveColor
        {
            get
            {
                return GetValue<Brush>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// HeaderText
        /// </summary>
        public string HeaderText
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called by the report to initialize this report element
        /// </summary>
        /// <param name="settings">The settings (size, position, et.c) for this report element</param>
        public void Initialize(ReportElementSettingsVO settings)
        {
            // The configuration is read first because ParseSettings, reached through
            // SettingsUpdated, uses it to choose the curve color.
            ReadConfiguration();
            SetHeaderBackGroundColor();
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Called whenever the initial settings are updated
        /// </summary>
        /// <param name="settings">The new settings</param>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            // Parsing comes first so that UpdateData builds the brush from the color just chosen.
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// Parses initial settings for report element
        /// </summary>
        protected override void ParseSettings()
        {
            // The configured color is null when no RECD configuration was found; an empty color
            // setting turns into Transparent rather than failing.
            _recdCurveColor = PmmConfiguration.GetPreferredValue(_recdConfiguration?.CurveColor, GetBrushFromHexValue(_settings.GetColorSetting(RECDMEASUREMENT_CURVECOLOR_SETTING_KEY)),
                                                                    UseWyswygSettings);
            HeaderText = _settings.GetTranslatableSetting(RECDLEGEND_HEADERTEXT_KEY);
        }

        protected override void UpdateData()
        {
            // A new brush is built from the stored color on each update.
            RecdCurveColor = new SolidColorBrush(_recdCurveColor.Value);
        }

        protected override void EnsureElementConditionalVisibility()
        {
        }

        private Color GetBrushFromHexValue(string strHexValue)
        {
            // An absent color setting gives a transparent color instead of a parse error.
            if (string.IsNullOrEmpty(strHexValue))
            {
                return Colors.Transparent;
            }

            // ColorConverter accepts WPF color strings such as "#FF0000" or a named color; any
            // other string makes it throw.
            return (Color)ColorConverter.ConvertFromString(strHexValue);
        }

        private void PmmCurveColorUpdated(CurveColorChangedEvent<RecdConfigurationId> ev)
        {
            // With WYSWYG settings off, the event is ignored and the color chosen while parsing
            // the settings stays in place.
            if (UseWyswygSettings == false)
            {
                return;
            }

            // Only the color for the MMeasRight curve is used for the legend.
            _recdCurveColor = ev.CurveColors[Curves.MMeasRight];
            RecdCurveColor = new SolidColorBrush(_recdCurveColor.Value);
        }

        private void SetHeaderBackGroundColor()
        {
            // Without a global configuration the header background is left as it is.
            if(GlobalConfiguration != null)
            {
                HeaderBackground = new SolidColorBrush(GlobalConfiguration.ReportElement.HeaderBackground);
            }
        }

        private void ReadConfiguration()
        {
            // A missing entry and one that is not an IRecdConfiguration both leave the field null.
            _recdConfiguration = ConfigurationRepository.GetConfiguration(RecdConfigurationId.UniqueId) as IRecdConfiguration;

            if(_recdConfiguration == null)
            {
                // A null configuration is only logged, and initialization goes on.
                Logger.WriteError("RECD configuration model is null.");
            }
        }
        #endregion
    }
}
