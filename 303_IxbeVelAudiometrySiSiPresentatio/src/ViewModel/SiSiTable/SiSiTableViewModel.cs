/*
 * A report element view model that shows the SISI curve points for one ear as rows of frequency,
 * level and rounded hit percentage. Initialize and SettingsUpdated store the settings, parse the
 * show-only-if-content flag and the ear, and then rebuild the table from the current controller's
 * data. The updater registered in the constructor also triggers a rebuild whenever the selected
 * SISI model changes. Every rebuild, and every switch between design and print mode, recomputes
 * HideElement.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using IxbeVel.Audiometry.SiSiPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiTable
{
    [GenerateLangText("DisplayName", "SISI Table")]
    [RegisterResource(@"ViewModel\SiSiTable\Resources.xaml")]
    [RegisterType(typeof(ISiSiTableViewModel))]
    public class SiSiTableViewModel : ViewModelBase, ISiSiTableViewModel
    {
        public Guid InstanceId { get; private set; }
        public double MinWidth { get { return 150; } }
        public double MinHeight { get { return 250; } }
        public double OriginalWidth { get { return 200; } }
        public double OriginalHeight { get { return Double.NaN; } }
        public string DisplayName { get { return Lang.DisplayName(); } }

        /// <summary>
        /// Filters measurements by their target ear. Changing this value does not rebuild the table
        /// by itself; only UpdateData does.
        /// </summary>
        public Ear EarState
        {
            get { return GetValue<Ear>(nameof(EarState)); }
            set { SetValue(nameof(EarState), value); }
        }
        /// <summary>
        /// Missing or unset settings leave this false. HideElement is written only by
        /// EnsureElementVisibility.
        /// </summary>
        public bool ShowIfContent { get; set; }
        public bool HideElement { get; set; }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            private set
            {
                SetValue("IsPrintMode", value);
                // Visibility is recomputed when the mode changes and when the data is refreshed.
                EnsureElementVisibility();
            }
        }

        public ObservableCollection<SiSiDataType> SisiTableData
        {
            get
            {
                return GetValue<ObservableCollection<SiSiDataType>>(nameof(SisiTableData));
            }
            set
            {
                SetValue(nameof(SisiTableData), value);
            }
        }

        /// <summary>
        /// The collection created here is afterwards only cleared and refilled by this class, never
        /// replaced.
        /// </summary>
        public SiSiTableViewModel(IGUIMessenger messenger, ICurrentSiSiController currentSiSiController)
        {
            InstanceId = Guid.NewGuid();
            _messenger = messenger;

            _currentSiSiController = currentSiSiController;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<SiSiId>(SiSiDataChanged, currentSiSiController);
            SisiTableData = new ObservableCollection<SiSiDataType>();
        }

        /// <summary>
        /// The event payload is ignored, and the table is rebuilt from the controller's current
        /// selection.
        /// </summary>
        void SiSiDataChanged(EventBase<SiSiId> obj)
        {
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// The order matters: the ear must be parsed before UpdateData, because
        /// GetCurrentMeasurements filters by EarState.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            ParseSettings();

            UpdateData();
        }

        private void ParseSettings()
        {
            ParseShowIfContent();
            EarState = this.ParseEnumSetting<Ear>(Ear_State_Key, _settings);
        }

        private void ParseShowIfContent()
        {
            var showIfContent = _settings.GetBooleanSetting(SiSiConstants.SHOW_ONLY_IF_CONTENT_KEY);
            if (showIfContent.HasValue)
            {
                ShowIfContent = showIfContent.Value;
            }
            else
            {
                ShowIfContent = false;
            }
        }

        /// <summary>
        /// The null path clears the table without sending the resize event. A non-null but empty
        /// result still sends it.
        /// </summary>
        private void UpdateData()
        {
            var measurements = GetCurrentMeasurements();

            if (measurements == null)
            {
                SisiTableData.Clear();
                EnsureElementVisibility();
                return;
            }

            AddMeasurementToTable(measurements);

            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
            EnsureElementVisibility();
        }

        /// <summary>
        /// Adds one row for each curve point of each matching measurement, in order. For example, 3
        /// hits in 20 increments gives 15.0. A 0/0 point gives NaN, which is stored as 0.
        /// </summary>
        private void AddMeasurementToTable(IEnumerable<SiSiMeasurement> measurements)
        {
            SisiTableData.Clear();
            foreach (var siSiMeasurement in measurements)
            {
                foreach (var siSiPoint in siSiMeasurement.Curve)
                {
                    var percentage = ((double)siSiPoint.Hits / siSiPoint.Increments) * 100.0;
                    if (Double.IsNaN(percentage))
                        percentage = 0.0;
                    SisiTableData.Add(new SiSiDataType(siSiPoint.Frequency, siSiPoint.Intensity.Level, percentage));
                }
            }
        }

        /// <summary>
        /// Returns null when there is no current data, or when any of DataSet or Measurements is
        /// null. Otherwise it returns a lazy filter that runs when AddMeasurementToTable enumerates
        /// it.
        /// </summary>
        private IEnumerable<SiSiMeasurement> GetCurrentMeasurements()
        {
            if (_currentSiSiController.CurrentSisiData != null && _currentSiSiController.CurrentSisiData?.DataSet == null)
                return null;
            return _currentSiSiController.CurrentSisiData?.DataSet?.Measurements?.Where(x=>x.Condition.TargetEar == EarState);
        }

        /// <summary>
        /// Reads the ear from the key "EarStateKey". An empty or unparseable value yields
        /// default(Ear).
        /// </summary>
        public T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings)
            where T : struct 
        {
            var groupString = settings.GetStringSetting(settingKey);
            T result;
            if (!String.IsNullOrEmpty(groupString) && Enum.TryParse(groupString, out result))
            {
                return result;
            }

            return default(T);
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
        /// The element is hidden only when the flag is set, print mode is on and the table has no
        /// rows. In every other case it is shown.
        /// </summary>
        void EnsureElementVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (SisiTableData.Count == 0)
                {
                    HideElement = true;
                    return;
                }
                HideElement = false;
                return;
            }
            HideElement = false;
        }



        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName()
            {
                var x = _rm.GetString("DisplayName");
                if (x == null)
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                return x;
            }

            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiTable.SiSiTableViewModel", Assembly.GetExecutingAssembly());
        }
        private readonly IGUIMessenger _messenger;
        private ICurrentSiSiController _currentSiSiController;
        public const string SHOW_ONLY_IF_CONTENT_KEY = "ShowOnlyIfContent";
        public const string Ear_State_Key = "EarStateKey";
        private ReportElementSettingsVO _settings;
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// An immutable table row. Math.Round with no mode rounds midpoints to even, so 12.5
        /// becomes 12 and 13.5 becomes 14.
        /// </summary>
        public class SiSiDataType
        {
            public double Frequency { get; private set; }
            public double Level { get; private set; }
            public double SensitivityIndex { get; private set; }

            public SiSiDataType(double frequency, double level, double index)
            {
                Frequency = frequency;
                Level = level;
                SensitivityIndex = Math.Round(index);
            }
        }
    }
}
