/*
 * Builds a report element that shows SISI sensitivity indexes as a two-row table, left ear in the
 * first row and right ear in the second, with one column per frequency from 250 to 8000. On each
 * data event UpdateData resets DataItems to two all-NaN rows, picks for each ear the first
 * measurement with curve points and fills each column with that point's hits as a rounded
 * percentage of its increments. NaN marks a cell with no value, and the visibility check hides the
 * element only in print mode with show-only-if-content on and every cell NaN. A settings change
 * re-parses the header and flag and then leaves the data refresh to the updater.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using IxbeVel.Audiometry.SiSiPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Resources;
using System.Reflection;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiFrequencyTable
{
    [RegisterResource("ViewModel\\SiSiFrequencyTable\\Resources.xaml")]
    [RegisterType(typeof(ISiSiFrequencyTableTableViewModel))]
    [GenerateLangText("DisplayName", "SISI Frequency Table")]
    public class SiSiFrequencyTableViewModel : ViewModelBase, ISiSiFrequencyTableTableViewModel
    {
        /// <summary>
        /// Last settings passed to SettingsUpdated; both parse methods read them.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Settings key for the flag that lets the element hide when it has no values.
        /// </summary>
        public const string SHOW_ONLY_IF_CONTENT_KEY = "ShowOnlyIfContent";

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Fixed sizes: at least, and initially, 400 wide by 50 high.
        /// </summary>
        public double MinWidth
        {
            get { return 400d; }
        }

        public double MinHeight
        {
            get { return 50d; }
        }

        public double OriginalWidth
        {
            get { return 400d; }
        }

        public double OriginalHeight
        {
            get { return 50d; }
        }

        public string DisplayName
        {
            // Looked up from resources on every read; Lang throws InvalidOperationException if the
            // key is missing.
            get { return Lang.DisplayName(); }
        }

        /// <summary>
        /// Changes only when the setting has a value; otherwise the earlier value, false at start,
        /// stays.
        /// </summary>
        public bool ShowIfContent { get; private set; }

        /// <summary>
        /// Set by EnsureElementVisibility; false whenever print mode or ShowIfContent is off.
        /// </summary>
        public bool HideElement { get; private set; }

        #region SiSi_FrequencyTable_Header_Code

        /// <summary>
        /// Settings key read for HeaderText as a translatable setting.
        /// </summary>
        public const string SISI_FREQUENCYTABLE_HEADER_KEY = "FrequencyHeaderKey";
        private ICurrentSiSiController _currentSiSiController;
        private readonly ViewModelUpdater _viewModelUpdater;

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            // The private setter reruns the visibility check, so entering print mode can hide an
            // empty table and leaving it shows the table again.
            private set
            {
                SetValue(value);
                EnsureElementVisibility();
            }
            
        }

        /// <summary>
        /// Each update rebuilds this to exactly two rows, indexed by firstRow and secondRow.
        /// </summary>
        public ObservableCollection<DataTableItem> DataItems 
        {
            get { return GetValue<ObservableCollection<DataTableItem>>(); }
            set { SetValue(value); }
        }

        #endregion

        #region SiSi_FrequencyTable_Header_Logic

        /// <summary>
        /// Row 0 holds the left ear and row 1 the right ear, as UpdateData assigns them.
        /// </summary>
        private const int firstRow = 0;
        private const int secondRow = 1;
        public string HeaderText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            
            ParseHeaderText();
            ParseShowOnlyIfSettings();
            // The data refresh goes through the updater instead of calling UpdateData here, after
            // the header and flag are parsed.
            _viewModelUpdater.TriggerUpdate<SiSiId>();
        }

        private void ParseHeaderText()
        {
            HeaderText = _settings.GetTranslatableSetting(SISI_FREQUENCYTABLE_HEADER_KEY);
        }

        public SiSiFrequencyTableViewModel(IGUIMessenger messenger, ICurrentSiSiController currentSiSiController)
        {
            InstanceId = Guid.NewGuid();
            _currentSiSiController = currentSiSiController;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Registers SiSiDataChanged as the updater's handler for SiSiId events from the
            // controller.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<SiSiId>(SiSiDataChanged, currentSiSiController);

            // Starts with no rows until the first update adds the two blank rows.
            DataItems = new ObservableCollection<DataTableItem>();
        }

        private void SiSiDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<SiSiId> obj)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // Clearing and refilling first gives rows 0 and 1 for AddMeasurementToTable to write
            // into and drops the previous data set's values.
            DataItems.FillBlankItems();

            // Either result may be null when there is no data set or no measurement list; that row
            // then stays blank.
            var rightMeasurements = GetMeasurements(Ear.Right);

            var leftMeasurements = GetMeasurements(Ear.Left);

            AddMeasurementToTable(leftMeasurements, firstRow);
            AddMeasurementToTable(rightMeasurements, secondRow);
            EnsureElementVisibility();
        }

        private void AddMeasurementToTable(System.Collections.Generic.IEnumerable<SiSiMeasurement> measurements, int rowIndex)
        {
            // Only the first measurement for the ear that has any curve points is used; later ones
            // are ignored.
            var data = measurements?.FirstOrDefault(x => x.Curve.Any());

            if (data == null)
            {
                // No usable measurement: the row keeps its ten NaN cells.
                return; //empty
            }

            // Each column takes the first curve point with exactly that frequency; a missing point
            // gives NaN for that cell.
            DataItems[rowIndex].SensitivityIndex250 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 250));
            DataItems[rowIndex].SensitivityIndex500 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 500));
            DataItems[rowIndex].SensitivityIndex750 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 750));
            DataItems[rowIndex].SensitivityIndex1000 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 1000));
            DataItems[rowIndex].SensitivityIndex1500 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 1500));
            DataItems[rowIndex].SensitivityIndex2000 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 2000));
            DataItems[rowIndex].SensitivityIndex3000 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 3000));
            DataItems[rowIndex].SensitivityIndex4000 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 4000));
            DataItems[rowIndex].SensitivityIndex6000 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 6000));
            DataItems[rowIndex].SensitivityIndex8000 = CalculateSensitivityIndex(data.Curve.FirstOrDefault(x => x.Frequency == 8000));
        }

        private double CalculateSensitivityIndex(SiSiPoint siSiPoint)
        {
            // A missing point yields NaN, the same marker blank rows hold, so it counts as no
            // content.
            if (siSiPoint == null)
            {
                return double.NaN;
            }

            // Zero hits and zero increments yield 0, not NaN, so such a point counts as content
            // and keeps the element visible.
            if (siSiPoint.Hits == 0 && siSiPoint.Increments == 0)
            {
                return 0;
            }

            // Hits as a percentage of increments: 7 hits of 20 increments gives 35.
            double calculatedValue = ((double)siSiPoint.Hits / siSiPoint.Increments * 100);

            if (double.IsNaN(calculatedValue))
            {
                calculatedValue = double.NaN;
            }

            // Math.Round rounds halves to even by default: 2 of 3 gives 66.67 and then 67, while 1
            // of 8 gives 12.5 and then 12.
            return Math.Round(calculatedValue);
        }

        private System.Collections.Generic.IEnumerable<SiSiMeasurement> GetMeasurements(Ear ear)
        {
            if (_currentSiSiController?.CurrentSisiData?.DataSet == null)
            {
                return null;
            }

            // The filter on Condition.TargetEar runs lazily, when AddMeasurementToTable enumerates
            // it; a null Measurements list gives null.
            return _currentSiSiController?.CurrentSisiData?.DataSet.Measurements?.Where(x => x.Condition.TargetEar == ear);
        }

        private void ParseShowOnlyIfSettings()
        {
            // Null when the setting has no value, which leaves ShowIfContent unchanged.
            var showIfContent = _settings.GetBooleanSetting(SHOW_ONLY_IF_CONTENT_KEY);

            if (showIfContent != null)
            {
                ShowIfContent = showIfContent.Value;
            }
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager(typeof(SiSiFrequencyTableViewModel).Namespace + "." + nameof(SiSiFrequencyTableViewModel), typeof(SiSiFrequencyTableViewModel).Assembly);
            public static string DisplayName()
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                return _rm.GetString("DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: DisplayName");
            }
        }

        /// <summary>
        /// Both mode switches go through the IsPrintMode setter, which reruns the visibility check.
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
        /// Hiding applies only in print mode with ShowIfContent on, and only when every cell is
        /// NaN. It is worked out when the print mode is set and after each data update, so later
        /// data changes also update HideElement.
        /// </summary>
        private void EnsureElementVisibility()
        {
            // With the flag off or outside print mode, the element is always shown.
            if (!ShowIfContent || !IsPrintMode)
            {
                HideElement = false;
                return;
            }

            if (!IsAnyValueOtherThanNaN())
            {
                HideElement = true;
                return;
            }

            HideElement = false;
        }

        private bool IsAnyValueOtherThanNaN()
        {
            // Returns true at the first row with any non-NaN cell. If every row is all NaN, the
            // last row's false is returned; with no rows the initial true stays, so an empty
            // collection does not hide the element.
            bool hasValue = true;
            foreach (var item in DataItems)
            {
                hasValue = !double.IsNaN(item.SensitivityIndex250) || !double.IsNaN(item.SensitivityIndex500) || !double.IsNaN(item.SensitivityIndex750) ||
                           !double.IsNaN(item.SensitivityIndex1000) || !double.IsNaN(item.SensitivityIndex1500) || !double.IsNaN(item.SensitivityIndex2000) ||
                           !double.IsNaN(item.SensitivityIndex3000) || !double.IsNaN(item.SensitivityIndex4000) || !double.IsNaN(item.SensitivityIndex6000) || !double.IsNaN(item.SensitivityIndex8000);

                if (hasValue)
                {
                    return hasValue;
                }
            }
            return hasValue;
        }
    }

    /// <summary>
    /// One table row: a sensitivity index for each of the ten frequency columns, with NaN for no
    /// value.
    /// </summary>
    public class DataTableItem: ViewModelBase
    {
        public double SensitivityIndex250
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex500
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex750
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex1000
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex1500
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex2000
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex3000
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex4000
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex6000
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double SensitivityIndex8000
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
    }

    public static class ExtensionMethod
    {
        /// <summary>
        /// Clears the given collection and adds exactly two blank rows, returning the same instance
        /// rather than a new one.
        /// </summary>
        public static ObservableCollection<DataTableItem> FillBlankItems(this ObservableCollection<DataTableItem> TableItem)
        {
            TableItem.Clear();
            TableItem.Add(AddBlankItem());
            TableItem.Add(AddBlankItem());
            return TableItem;
        }

        /// <summary>
        /// Creates a row whose ten cells are all NaN, the marker for no value.
        /// </summary>
        public static DataTableItem AddBlankItem()
        {
            return new DataTableItem()
            {
                SensitivityIndex250 = double.NaN,
                SensitivityIndex500 = double.NaN,
                SensitivityIndex750 = double.NaN,
                SensitivityIndex1000 = double.NaN,
                SensitivityIndex1500 = double.NaN,
                SensitivityIndex2000 = double.NaN,
                SensitivityIndex3000 = double.NaN,
                SensitivityIndex4000 = double.NaN,
                SensitivityIndex6000 = double.NaN,
                SensitivityIndex8000 = double.NaN
            };
        }
    }
}
