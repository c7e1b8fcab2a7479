/*
 * Shows the coupler measurement details of the current right and left RECD data as two columns in
 * a report element. Settings arrive through Initialize or SettingsUpdated, which parse the
 * show-if-content and show-type flags and then rebuild the columns. Change events from either
 * injected controller also trigger a rebuild. Each rebuild clears the collection, adds the right
 * column and then the left one, and finally decides whether the element is hidden in print mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RecdModel.Interface;
using IxbeVel.Pmm.RecdPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdCouplerInfo
{
    /// <summary>
    /// Report element view model exposed as IRecdCouplerInfoViewModel; its display name comes from
    /// the nested Lang class.
    /// </summary>
    [GenerateLangText("DisplayName", "Recd Coupler Information")]
    [RegisterType(typeof(IRecdCouplerInfoViewModel))]
    [RegisterResource("ViewModel\\RecdCouplerInfo\\Resources.xaml")]
    public class RecdCouplerInfoViewModel : RemElementViewModelBase, IRecdCouplerInfoViewModel
    {
        #region Constants
        /// <summary>
        /// Setting keys read by ParseSettings; both flags fall back to false through the default
        /// argument passed to ParseBoolSetting.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string SHOWRECDTYPE_KEY = "ShowRecdType";
        #endregion Constants

        #region Member Variables
        /// <summary>
        /// Turn enum values into resource text from RecdResources, for the coupler type, adapter
        /// and earpiece labels.
        /// </summary>
        private readonly EnumResourceProvider<RecdCouplerType> _recdCouplerEnumResourceProvider = new EnumResourceProvider<RecdCouplerType>(typeof(RecdResources));
        private readonly EnumResourceProvider<CouplerAdapter> _recdCouplerAdapterEnumResourceProvider = new EnumResourceProvider<CouplerAdapter>(typeof(RecdResources));
        private readonly EnumResourceProvider<Earpiece> _recdEarPieceAdapterEnumResourceProvider = new EnumResourceProvider<Earpiece>(typeof(RecdResources));
        /// <summary>
        /// Controllers whose CurrentRecdData fills the two columns; their ControllerId values also
        /// filter incoming change events.
        /// </summary>
        private readonly ICurrentRecdController<RecdLId> _recdControllerLeft;
        private readonly ICurrentRecdController<RecdRId> _recdControllerRight;
        /// <summary>
        /// Minimum size reported through MinWidth and MinHeight; the element starts at 280 by 95
        /// through OriginalWidth and OriginalHeight.
        /// </summary>
        private double MIN_HEIGHT = 75;
        private double MIN_WIDTH = 275;
        /// <summary>
        /// Settings from the last SettingsUpdated call; ParseSettings reads both flags from it.
        /// </summary>
        private ReportElementSettingsVO _settings;
        #endregion Member Variables

        #region Properties
        /// <summary>
        /// After every UpdateData this holds exactly two entries: index 0 is the right side and
        /// index 1 is the left.
        /// </summary>
        public ObservableCollection<RecdInfoDataColumn> RecdInfoDataColumn { get { return GetValue<ObservableCollection<RecdInfoDataColumn>>("RecdInfoDataColumn"); } private set { SetValue("RecdInfoDataColumn", value); } }
        public bool ShowRECDType { get { return GetValue<bool>("ShowRECDType"); } private set { SetValue("ShowRECDType", value); } }
        public Guid InstanceId { get; private set; }
        public double MinWidth { get { return MIN_WIDTH; } }
        public double MinHeight { get { return MIN_HEIGHT; } }
        public double OriginalWidth { get { return 280; } }
        public double OriginalHeight { get { return 95; } }
        public string DisplayName { get { return Lang.DisplayName(); } }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Registration happens at construction, so an incoming event can rebuild the columns
        /// before Initialize has run, while both flags still hold their defaults.
        /// </summary>
        public RecdCouplerInfoViewModel(IConfigurationRepository<ViewSettingsCategory> configurationRepository, ICurrentRecdController<RecdLId> recdControllerLeft,
            ICurrentRecdController<RecdRId> recdControllerRight, IGUIMessenger messenger, ILogger logger) : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            _recdControllerLeft = recdControllerLeft;
            _recdControllerRight = recdControllerRight;
            RecdInfoDataColumn = new ObservableCollection<RecdInfoDataColumn>();
            messenger.Register<CurrentRecdChangedEvent<RecdLId>>(this, CurrentRecdLeftDataChanged);
            messenger.Register<CurrentRecdChangedEvent<RecdRId>>(this, CurrentRecdRightDataChanged);
        }

        /// <summary>
        /// Rebuilds both columns, not only the right one, but only when the event comes from the
        /// controller this instance was given; events from other right-side controllers are
        /// ignored.
        /// </summary>
        private void CurrentRecdRightDataChanged(CurrentRecdChangedEvent<RecdRId> obj)
        {
            if (obj.ControllerId == _recdControllerRight.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentRecdLeftDataChanged(CurrentRecdChangedEvent<RecdLId> obj)
        {
            if (obj.ControllerId == _recdControllerLeft.ControllerId)
            {
                UpdateData();
            }
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Initialization follows the same path as a later settings change.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// The flags must be parsed before UpdateData, because the visibility check at the end of
        /// UpdateData reads ShowIfContent.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        protected override void ParseSettings()
        {
            ShowIfContent = ParseBoolSetting(_settings, SHOWIFCONTENT_KEY, false);
            ShowRECDType = ParseBoolSetting(_settings, SHOWRECDTYPE_KEY, false);
        }

        /// <summary>
        /// A side gets empty date, type and type text unless its coupler measurement time is set
        /// and differs from default(DateTime), which is DateTime.MinValue. An empty column is still
        /// added, so both positions always exist.
        /// </summary>
        protected override void UpdateData()
        {
            RecdInfoDataColumn.Clear();
            var date = string.Empty;
            var type = string.Empty;
            var recdType = string.Empty;
            if (_recdControllerRight.CurrentRecdData.CouplerMeasurementDateTime.HasValue && !_recdControllerRight.CurrentRecdData.CouplerMeasurementDateTime.Value.Equals(default(DateTime)))
            {
                date = _recdControllerRight.CurrentRecdData.CouplerMeasurementDateTime.Value.ToShortDateString();
                type = _recdCouplerEnumResourceProvider.GetString(_recdControllerRight.CurrentRecdData.CouplerType);
                // Joins the adapter and earpiece labels with one space: adapter text A and
                // earpiece text B give "A B".
                recdType = string.Format("{0} {1}", _recdCouplerAdapterEnumResourceProvider.GetString(_recdControllerRight.CurrentRecdData.RecdCouplerAdapter), _recdEarPieceAdapterEnumResourceProvider.GetString(_recdControllerRight.CurrentRecdData.RecdEarpiece));
            }
            RecdInfoDataColumn.Add(new RecdInfoDataColumn(date, type, recdType));

            // Reset so that a left side without a measurement does not reuse the right side's
            // strings.
            date = string.Empty;
            type = string.Empty;
            recdType = string.Empty;
            if (_recdControllerLeft.CurrentRecdData.CouplerMeasurementDateTime.HasValue && !_recdControllerLeft.CurrentRecdData.CouplerMeasurementDateTime.Value.Equals(default(DateTime)))
            {
                date = _recdControllerLeft.CurrentRecdData.CouplerMeasurementDateTime.Value.ToShortDateString();
                type = _recdCouplerEnumResourceProvider.GetString(_recdControllerLeft.CurrentRecdData.CouplerType);
                recdType = string.Format("{0} {1}", _recdCouplerAdapterEnumResourceProvider.GetString(_recdControllerLeft.CurrentRecdData.RecdCouplerAdapter), _recdEarPieceAdapterEnumResourceProvider.GetString(_recdControllerLeft.CurrentRecdData.RecdEarpiece));
            }
            RecdInfoDataColumn.Add(new RecdInfoDataColumn(date, type, recdType));
            // Runs last so the check sees the freshly added columns.
            EnsureElementConditionalVisibility();
        }
        /// <summary>
        /// In print mode with ShowIfContent set, the element is hidden only when neither column has
        /// a date or a coupler type; in every other case it is shown. Date and type are filled
        /// together, so two empty columns mean neither side had a valid measurement time.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (RecdInfoDataColumn.Any(x => x.CouplerMeasurementDate != string.Empty) || RecdInfoDataColumn.Any(x => x.CouplerType != string.Empty))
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
        #endregion Methods

        #region ExcludeFromCodeCoverage
        /// <summary>
        /// Looks up the display name by key in this class's resource set and throws
        /// InvalidOperationException when the key is absent, instead of returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ViewModel.RecdCouplerInfo.RecdCouplerInfoViewModel", typeof(RecdCouplerInfoViewModel).Assembly);

            public static string DisplayName()
            {
                string value = _rm.GetString("DisplayName");
                if (value == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DisplayName");
                return value;
            }

        }

        #endregion ExcludeFromCodeCoverage
    }
}
