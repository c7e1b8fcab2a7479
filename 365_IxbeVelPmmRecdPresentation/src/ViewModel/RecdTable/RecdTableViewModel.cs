/*
 * Shows one ear's RECD values as a table at eleven fixed frequencies from 125 to 8k in a report
 * element. ParseSettings picks the ear, the header text and the show-if-content flag. UpdateData
 * then fetches that ear's measurements from the matching controller, fills the rows and updates
 * print-mode visibility. Each row's value is the difference between real-ear and coupler values at
 * that frequency, taken from an exact curve point or interpolated, and rounded to a whole number.
 * Change events rebuild the table only when they come from the selected ear's own controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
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
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdTable
{
    /// <summary>
    /// Report element exposed as IRecdTableViewModel; its display name comes from the nested Lang
    /// class.
    /// </summary>
    [RegisterType(typeof(IRecdTableViewModel))]
    [RegisterResource("ViewModel\\RecdTable\\Resources.xaml")]
    [GenerateLangText("Name", "RECD Table")]
    public class RecdTableViewModel : RemElementViewModelBase, IRecdTableViewModel
    {
        #region Constants
        /// <summary>
        /// Keys into the element settings read by ParseSettings; the ear setting decides which
        /// controller supplies the data.
        /// </summary>
        public const string RECDTABLE_HEADERTEXT_KEY = "RecdTableHeader";
        public const string RECD_TABLE_EAR_SETTING_KEY = "RecdTableEar";
        public const string SHOW_IF_CONTENT_KEY = "ShowIfCOntentKey";
        #endregion Constants

        #region Member Variables
        /// <summary>
        /// ParseSettings dereferences this field, so SettingsUpdated must store it before parsing.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private readonly ICurrentRecdController<RecdLId> _currentRecdControllerLeft;
        private readonly ICurrentRecdController<RecdRId> _currentRecdControllerRight;
        #endregion Member Variables

        #region Properties
        public Guid InstanceId { get; private set; }
        /// <summary>
        /// Minimum 300 by 83, starting at 350 by 83, so the height starts at its minimum and only
        /// the width can shrink.
        /// </summary>
        public double MinWidth { get { return 300; } }
        public double MinHeight { get { return 83; } }
        public double OriginalWidth { get { return 350; } }
        public double OriginalHeight { get { return 83; } }
        public string DisplayName { get { return Lang.Name(); } }
        public SolidColorBrush HeaderBackground { get { return GetValue<SolidColorBrush>("HeaderBackground"); } set { SetValue("HeaderBackground", value); } }
        public string HeaderText { get { return GetValue<string>("HeaderText"); } set { SetValue("HeaderText", value); } }
        /// <summary>
        /// Holds eleven rows after every UpdateData, except when the first measurement is null,
        /// which leaves it empty.
        /// </summary>
        public ObservableCollection<RECDData> RECDDataCollection { get { return GetValue<ObservableCollection<RECDData>>("RECDDataCollection"); } set { SetValue("RECDDataCollection", value); } }
        #endregion Properties

        #region Member Variables
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(RecdResources));
        #endregion Member Variables

        #region Constructor
        public RecdTableViewModel(IGUIMessenger messenger, ICurrentRecdController<RecdLId> currentRecdControllerleft,
            ICurrentRecdController<RecdRId> currentRecdControllerRight,  IConfigurationRepository<ViewSettingsCategory> configurationRepository,
           ILogger logger)
            : base(configurationRepository, logger)
        {

            InstanceId = Guid.NewGuid();
            RECDDataCollection = new ObservableCollection<RECDData>();
            _currentRecdControllerLeft = currentRecdControllerleft;
            _currentRecdControllerRight = currentRecdControllerRight;
            messenger.Register<CurrentRecdChangedEvent<RecdLId>>(this, CurrentRecdLeftDataChanged);
            messenger.Register<CurrentRecdChangedEvent<RecdRId>>(this, CurrentRecdRightDataChanged);
            // Sets the header colour once, at construction, from the global report configuration.
            SetHeaderBackGroundColor();
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Initialization uses the same parse-then-rebuild path as later settings changes.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            // EarState must be parsed before UpdateData, because GetMeasurements uses it to choose
            // the controller.
            ParseSettings();
            UpdateData();
        }

        protected override void ParseSettings()
        {
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting(SHOW_IF_CONTENT_KEY));
            EarState = PmmExtensions.ParseEnumSetting<Ear>(RECD_TABLE_EAR_SETTING_KEY, _settings);
            HeaderText = _settings.GetTranslatableSetting(RECDTABLE_HEADERTEXT_KEY);
        }

        /// <summary>
        /// Leaves HeaderBackground unset when there is no global configuration.
        /// </summary>
        private void SetHeaderBackGroundColor()
        {
            if (GlobalConfiguration != null)
            {
                HeaderBackground = new SolidColorBrush(GlobalConfiguration.ReportElement.HeaderBackground);
            }
        }

        protected override void UpdateData()
        {
            var measurements = GetMeasurements();
            AddMeasuredRecdData(measurements);
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// There are three outcomes. No measurements or an empty curve give eleven rows with null
        /// values. A null first measurement leaves the table empty. Otherwise each row is computed
        /// from the first measurement's curve only, and later measurements are ignored.
        /// </summary>
        private void AddMeasuredRecdData(IEnumerable<RecdMeasurement> measurments)
        {
            if (measurments == null || measurments.Count() == 0)
            {
                InitializeRECDDataCollection();
                return;
            }
            // Cleared only after the empty-input check, because that path replaces the whole
            // collection instead.
            RECDDataCollection.Clear();
            var measurement = measurments.FirstOrDefault();
            if (measurement == null)
            {
                return;
            }

            var curve = measurement.Curve;
            if (curve == null || !curve.Any())
            {
                InitializeRECDDataCollection();
                return;
            }

            // The label is display text and the integer is the frequency looked up on the curve;
            // for example, the row labelled "1.5k" looks up 1500.
            RECDDataCollection.Add(new RECDData("125", CalculateTargetValueForFrequency(curve, 125)));
            RECDDataCollection.Add(new RECDData("250", CalculateTargetValueForFrequency(curve, 250)));
            RECDDataCollection.Add(new RECDData("500", CalculateTargetValueForFrequency(curve, 500)));
            RECDDataCollection.Add(new RECDData("750", CalculateTargetValueForFrequency(curve, 750)));
            RECDDataCollection.Add(new RECDData("1k", CalculateTargetValueForFrequency(curve, 1000)));
            RECDDataCollection.Add(new RECDData("1.5k", CalculateTargetValueForFrequency(curve, 1500)));
            RECDDataCollection.Add(new RECDData("2k", CalculateTargetValueForFrequency(curve, 2000)));
            RECDDataCollection.Add(new RECDData("3k", CalculateTargetValueForFrequency(curve, 3000)));
            RECDDataCollection.Add(new RECDData("4k", CalculateTargetValueForFrequency(curve, 4000)));
            RECDDataCollection.Add(new RECDData("6k", CalculateTargetValueForFrequency(curve, 6000)));
            RECDDataCollection.Add(new RECDData("8k", CalculateTargetValueForFrequency(curve, 8000)));
        }

        /// <summary>
        /// Replaces the collection object instead of clearing it, so code that holds the previous
        /// instance keeps the old rows. Every value is null, which IsDataAvailble treats as no
        /// data.
        /// </summary>
        private void InitializeRECDDataCollection()
        {
            RECDDataCollection = new ObservableCollection<RECDData>
            {
                new RECDData("125",null),
                new RECDData("250",null),
                new RECDData("500",null),
                new RECDData("750",null),
                new RECDData("1k",null),
                new RECDData("1.5k",null),
                new RECDData("2k",null),
                new RECDData("3k",null),
                new RECDData("4k",null),
                new RECDData("6k",null),
                new RECDData("8k",null)
            };
        }

        /// <summary>
        /// Ignored unless the table is set to the right ear and the event comes from the injected
        /// right controller.
        /// </summary>
        private void CurrentRecdRightDataChanged(CurrentRecdChangedEvent<RecdRId> obj)
        {
            if (EarState == Ear.Right && obj.ControllerId == _currentRecdControllerRight.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentRecdLeftDataChanged(CurrentRecdChangedEvent<RecdLId> obj)
        {
            if (EarState == Ear.Left && obj.ControllerId == _currentRecdControllerLeft.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// An exact frequency match uses that point's stored values, RealEarValue and CouplerValue.
        /// Otherwise both values are interpolated over the whole curve at the requested frequency.
        /// The result is deltaValue minus coupler, or null if either value is NaN.
        /// </summary>
        private int? CalculateTargetValueForFrequency(IEnumerable<RecdMeasurementPoint> curve, int frequency)
        {
            double deltaValue = 0;
            double coupler = 0;
            // Compared with ==, so only a point whose Frequency equals the requested value is
            // used; if several match, the first one wins.
            var recdMeasurementPoint = curve.FirstOrDefault(x => x.Frequency == frequency);

            if (recdMeasurementPoint != null)
            {
                coupler = recdMeasurementPoint.CouplerValue;
                deltaValue = recdMeasurementPoint.RealEarValue;
            }
            else
            {
                var curvePoints = CreateIMeasurementPointCollectionForInterpolation(curve);

                coupler = PmmUtility.Interpolate(frequency, curvePoints.ToInputCurvePoint());
                // ToCurvePoint pairs each frequency with the point's Output value for this second
                // interpolation.
                deltaValue = PmmUtility.Interpolate(frequency, ToCurvePoint(curvePoints));
            }

            if (double.IsNaN(coupler) || double.IsNaN(deltaValue))
            {
                return null;
            }
            // Rounds halves away from zero: real-ear 12.5 and coupler 4 give 8.5, which becomes 9,
            // and a difference of -2.5 becomes -3.
            return (int)Math.Round(deltaValue - coupler, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Copies each point into a new CurvePoint built from its Frequency and Output; the list is
        /// filled eagerly, so the input is enumerated once.
        /// </summary>
        private IEnumerable<CurvePoint> ToCurvePoint(IEnumerable<MeasurementPoint> measurementPoints)
        {

            List<CurvePoint> points = new List<CurvePoint>();
            foreach (var point in measurementPoints)
            {
                points.Add(new CurvePoint(point.Frequency, point.Output));
            }
            return points;
        }

        /// <summary>
        /// Returns null when EarState is neither Left nor Right, or when the selected controller or
        /// its current data is null; AddMeasuredRecdData turns that into placeholder rows.
        /// </summary>
        private IEnumerable<RecdMeasurement> GetMeasurements()
        {
            IEnumerable<RecdMeasurement> measurements = null;
            if (EarState == Ear.Left && _currentRecdControllerLeft != null && _currentRecdControllerLeft.CurrentRecdData != null)
            {
                measurements = _currentRecdControllerLeft.CurrentRecdData.Measurements;
            }
            else if (EarState == Ear.Right && _currentRecdControllerRight != null && _currentRecdControllerRight.CurrentRecdData != null)
            {
                 measurements = _currentRecdControllerRight.CurrentRecdData.Measurements;
            }
            return measurements;
        }

        /// <summary>
        /// True when at least one row has a non-null Value; false for a null or empty collection
        /// and for the all-null placeholder rows.
        /// </summary>
        private bool IsDataAvailble()
        {
            bool isResultAvailble = false;
            if (RECDDataCollection == null || RECDDataCollection.Count == 0)
            {
                return false;
            }

            foreach (var item in RECDDataCollection)
            {
                if (item.Value != null)
                {
                    isResultAvailble = true;
                }
            }

            return isResultAvailble;
        }

        /// <summary>
        /// The element can be hidden only in print mode with ShowIfContent set, and then only when
        /// no row carries a value; outside that case it is always shown.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (!IsDataAvailble())
                {
                    HideElement = true;
                }
            }
            else
            {
                HideElement = false;
            }
        }
        /// <summary>
        /// Returns null for null input; otherwise copies each point's frequency, coupler value and
        /// real-ear value, in that order, into a MeasurementPoint for the interpolation helpers.
        /// </summary>
        private IEnumerable<MeasurementPoint> CreateIMeasurementPointCollectionForInterpolation(IEnumerable<RecdMeasurementPoint> recdMeasurementPoints)
        {
            if (recdMeasurementPoints == null)
            {
                return null;
            }
            List<MeasurementPoint> measurementPoints = new List<MeasurementPoint>();
            foreach (var item in recdMeasurementPoints)
            {
                measurementPoints.Add(new MeasurementPoint(item.Frequency, item.CouplerValue, item.RealEarValue));
            }
            return measurementPoints;
        }
        #endregion Methods

        /// <summary>
        /// Looks up the display name by key and throws InvalidOperationException when the resource
        /// is missing, instead of returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ViewModel.RecdTable.RecdTableViewModel", typeof(RecdTableViewModel).Assembly);

            public static string Name()
            {
                string value = _rm.GetString("Name");
                if (value == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Name");
                return value;
            }

        }
    }

}
