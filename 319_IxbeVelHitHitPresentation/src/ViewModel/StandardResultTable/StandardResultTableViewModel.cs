/*
 * Turns the standard test set of one selected ear into the bindable values of a report table, and
 * decides whether the table is hidden when printed. Settings passed to Initialize or
 * SettingsUpdated pick the ear and the show-only-if-content flag. They also subscribe this view
 * model to data changes for that ear only, through the ViewModelUpdater. Each change runs
 * UpdateData, which clears every result, reads the current test set from the left or right
 * controller and recomputes the values per sweep type. Print or design mode switches, print
 * conditions and data updates all end in the same visibility check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.NumLib;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph;
using IxbeVel.Hit.StandardTestModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.HitPresentation.ViewModel.StandardResultTable
{
    [GenerateLangText("StandardResultTable", "Standard Result Table")]
    [GenerateLangText("HitResultTableHeader", "HIT Results for")]
    [RegisterType(typeof(IStandardResultTableViewModel))]
    [RegisterResource("ViewModel\\StandardResultTable\\Resource.xaml")]
    public class StandardResultTableViewModel : ViewModelBase, IStandardResultTableViewModel, IHandlePrintConditionReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Frequencies in Hz that curve points are matched against exactly; 1000, 1600 and 2500
        /// form the set averaged for HFA values.
        /// </summary>
        private const int Freq500 = 500;
        private const int Freq800 = 800;
        private const int Freq1000 = 1000;
        private const int Freq1600 = 1600;
        private const int Freq2500 = 2500;
        /// <summary>
        /// The controllers for each side; GetCurrentTestSet reads the left one only when EarState
        /// is Left and otherwise reads the right one.
        /// </summary>
        private readonly ICurrentStandardTestController<StandardTestLId> _leftController;
        private readonly ICurrentStandardTestController<StandardTestRId> _rightController;
        /// <summary>
        /// Last settings received, kept so that ParseSetting can run again when a print condition
        /// changes.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private IGlobalConfiguration _globalConfiguration;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly ILogger _logger;
        /// <summary>
        /// Created in the constructor from the messenger; holds the per-side data-change
        /// registrations that SelectEar switches on and off.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// These turn the test standard and ear enum values into localized text for HeaderText.
        /// </summary>
        private readonly EnumResourceProvider<TestStandard> _testStandardEnumResourceProvider = new EnumResourceProvider<TestStandard>(typeof(StringResources));
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));
        
        /// <summary>
        /// A new value for each instance, so two tables in one report have different ids.
        /// </summary>
        public Guid InstanceId { get; }

        public double MinWidth => 250;

        public double MinHeight => 450;

        public double OriginalWidth => 400;

        
        public double OriginalHeight => 500;

        public string DisplayName => Lang.StandardResultTable();

        public SolidColorBrush HeaderBackground
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        public SolidColorBrush OsplCurveColor
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        public SolidColorBrush FogCurveColor
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        public SolidColorBrush RtsCurveColor
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        public SolidColorBrush IoCurveColor
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        public SolidColorBrush TelecoilCurveColor
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        public SolidColorBrush DirectionalityCurveColor
        {
            get => GetValue<SolidColorBrush>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Setting the mode also recomputes HideElement, because hiding only applies while
        /// printing.
        /// </summary>
        public bool IsPrintMode
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                EnsureElementConditionalVisibility();
            }
        }

        /// <summary>
        /// Taken from the "ShowOnlyIfContent" setting; together with IsPrintMode it decides whether
        /// the element may be hidden.
        /// </summary>
        public bool ShowIfContent
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public bool HideElement
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Every result below is null when its data is missing, so the view can leave the cell
        /// empty. FlushUiData resets all of them before each update.
        /// </summary>
        public double? Ospl90Max
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Ospl90HFA
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Ospl90_500Hz
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Ospl90_1600Hz
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Fog50HFAGain
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Fog50_1600Gain
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Fog50MaxGain
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Rts60MinFrequency
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Rts60MaxFrequency
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Rtg60HfaGain
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Thd500Hz
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Thd800Hz
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? Thd1600Hz
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? EquivalentInputNoise
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? BatteryConsumption
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? AttackTime
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? ReleaseTime
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? IoKneePoint
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? TelecoilHfa
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? TelecoilEtls
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? TelecoilMasl
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        public double? DirectionalityAverage
        {
            get => GetValue<double?>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Taken from the test set in UpdateDirectionalityData and reset to 0 by FlushUiData.
        /// </summary>
        public int DirectionalityAdaptationTime
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        /// <summary>
        /// Signal frequency of the input/output sweep. It falls back to 2000 in FlushUiData when no
        /// IO curve exists.
        /// </summary>
        public double IoKneePointFrequency
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double DirectionalityAdaptionInterval
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public Ear EarState
        {
            get => GetValue<Ear>();
            private set => SetValue(value);    
        }
        public string HeaderText
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Runs the global configuration lookup before the curve colours, which are independent of
        /// it. No data is read here: that waits for Initialize or SettingsUpdated.
        /// </summary>
        public StandardResultTableViewModel(IGUIMessenger messenger, ICurrentStandardTestController<StandardTestLId> leftController, ICurrentStandardTestController<StandardTestRId> rightController, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            _leftController = leftController;
            _rightController = rightController;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            InitializeGlobalConfiguration();
            InitializeCurveColors();
        }

        /// <summary>
        /// Each brush takes its colour from the colour of its sweep type, so the table matches the
        /// curve colours; directionality uses the front-microphone sweep colour.
        /// </summary>
        private void InitializeCurveColors()
        {
            var dummy = new StandardTestCurveColor();

            OsplCurveColor = new SolidColorBrush(dummy[StandardSweepTestType.OSPL90]);
            RtsCurveColor = new SolidColorBrush(dummy[StandardSweepTestType.RTS60]);
            FogCurveColor = new SolidColorBrush(dummy[StandardSweepTestType.FOG50]);
            IoCurveColor = new SolidColorBrush(dummy[StandardSweepTestType.IO]);
            TelecoilCurveColor = new SolidColorBrush(dummy[StandardSweepTestType.TC]);
            DirectionalityCurveColor = new SolidColorBrush(dummy[StandardSweepTestType.DIRFRONT]);
        }


        /// <summary>
        /// With no repository, the method returns without logging and HeaderBackground stays unset.
        /// When the configuration is missing or of another type, the error is logged and
        /// HeaderBackground also stays unset.
        /// </summary>
        private void InitializeGlobalConfiguration()
        {
            if (_configurationRepository == null)
            {
                return;
            }

            _globalConfiguration = _configurationRepository.GetConfiguration(GlobalConfigurationId.UniqueId) as IGlobalConfiguration;

            if (_globalConfiguration != null)
            {
                HeaderBackground = new SolidColorBrush(_globalConfiguration.ReportElement.HeaderBackground);
                return;
            }
            _logger.WriteError("Global configuration is null.");
        }

        /// <summary>
        /// Initialization and later settings changes follow the same path.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }


        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            ParseSetting();
        }

        /// <summary>
        /// SelectEar runs before the updates are triggered, so the registration for the newly
        /// chosen ear is in place when data is requested. Both ids are triggered, so the ear that
        /// was just chosen is refreshed without waiting for its next data change.
        /// </summary>
        private void ParseSetting()
        {
            SelectEar(IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", _settings));
            ShowIfContent = IxbeVel.Hit.Interface.Extensions.GetBoolSettingValue("ShowOnlyIfContent", _settings);

            _viewModelUpdater.TriggerUpdate<StandardTestLId>();
            _viewModelUpdater.TriggerUpdate<StandardTestRId>();
            EnsureElementConditionalVisibility();

        }

        /// <summary>
        /// Only the chosen ear stays subscribed: selecting Left registers the left handler and
        /// unregisters the right one, and the reverse for Right. An Ear value that is neither Left
        /// nor Right unregisters both.
        /// </summary>
        private void SelectEar(Ear ear)
        {
            EarState = ear;

            if (EarState == Ear.Left)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<StandardTestLId>(StandardTestLeftDataChanged, _leftController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<StandardTestLId>();
            }

            if (EarState == Ear.Right)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<StandardTestRId>(StandardTestRightDataChanged, _rightController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<StandardTestRId>();
            }

            
        }

        /// <summary>
        /// Values are cleared first so that results from an earlier set or the other ear never
        /// remain. When no test set exists, the method returns after the visibility check, and
        /// HeaderText keeps its previous text.
        /// </summary>
        private void UpdateData()
        {
            FlushUiData();
            
            var currentTestSet = GetCurrentTestSet();

            if (currentTestSet == null)
            {
                EnsureElementConditionalVisibility();
                return;
            }

            UpdateHeaderText(currentTestSet);

            UpdateUIData(currentTestSet);
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Sets every result back to its empty state; sections that find no data in UpdateUIData
        /// leave these values in place.
        /// </summary>
        private void FlushUiData()
        {
            Ospl90Max = null;
            Ospl90HFA = null;
            Ospl90_500Hz = null;
            Ospl90_1600Hz = null;
            Fog50HFAGain = null;
            Fog50_1600Gain = null;
            Fog50MaxGain = null;
            Rts60MinFrequency = null;
            Rts60MaxFrequency = null;
            Rtg60HfaGain = null;
            Thd500Hz = null;
            Thd800Hz = null;
            Thd1600Hz = null;
            EquivalentInputNoise = null;
            BatteryConsumption = null;
            AttackTime = null;
            ReleaseTime = null;
            IoKneePoint = null;
            TelecoilHfa = null;
            TelecoilEtls = null;
            TelecoilMasl = null;
            DirectionalityAverage = null;
            IoKneePointFrequency = 2000; // No data but need to find a default value here for the UI
            DirectionalityAdaptationTime = 0; 
        }

        /// <summary>
        /// Produces text such as the localized header word, then the standard name, then the ear. A
        /// test standard of None is shown as Other.
        /// </summary>
        private void UpdateHeaderText(StandardTestSet currentTestSet)
        {
            var testStandard = (currentTestSet == null || currentTestSet.TestStandard == TestStandard.None) ? TestStandard.Other : currentTestSet.TestStandard;
            HeaderText = $"{Lang.HitResultTableHeader()} {_testStandardEnumResourceProvider.GetString(testStandard)} - {_earEnumResourceProvider.GetString(EarState)}";
        }

        /// <summary>
        /// Distortion values come from their own measurement, so they are read before the curve
        /// check. With no curves the method returns early, and telecoil MASL, battery, adaptation
        /// interval and input noise then stay unset as well.
        /// </summary>
        private void UpdateUIData(StandardTestSet currentTestSet)
        {
            UpdateThdData(currentTestSet);

            if (currentTestSet.MeasurementCurves == null || !currentTestSet.MeasurementCurves.Any())
            {
                return;
            }

            UpdateOsplValues(currentTestSet);
            UpdateFogData(currentTestSet);
            UpdateRtsData(currentTestSet);
            UpdateTelecoilData(currentTestSet);
            UpdateAttackReleaseData(currentTestSet);
            UpdateIoData(currentTestSet);
            UpdateDirectionalityData(currentTestSet);

            TelecoilMasl = currentTestSet.TeleCoilMasl.Output;
            // A consumption of exactly 0 is shown as empty rather than as 0.
            BatteryConsumption = currentTestSet.CurrentComptionMeasurement.CurrentComption != 0 ? currentTestSet.CurrentComptionMeasurement.CurrentComption : (double?) null;
            DirectionalityAdaptionInterval = currentTestSet.DirectionalityAdaptationTime;
            
            EquivalentInputNoise = currentTestSet.EquivalentInputNoise;
        }

        /// <summary>
        /// Needs both the front and rear directional sweeps with the same number of points.
        /// Otherwise the average is null, while the adaptation time is still copied.
        /// </summary>
        private void UpdateDirectionalityData(StandardTestSet currentTestSet)
        {
            var frontData = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.DIRFRONT);
            var rearData = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.DIRREAR);
            
            DirectionalityAdaptationTime = currentTestSet.DirectionalityAdaptationTime;
            if (frontData == null || rearData == null)
            {
                DirectionalityAverage = null;
                return;
            }

            if (frontData.Curve.Count() != rearData.Curve.Count())
            {
                DirectionalityAverage = null;
                return;
            }

            // Each front point is paired with the rear point of the same frequency, and the
            // difference is front output minus rear output.
            var differences = frontData.Curve.Select(x => x.Output - rearData.Curve.First(y => y.Frequency == x.Frequency).Output);

            // The dB differences are averaged after conversion with dBToAmpSq and converted back
            // with AmpSqTo_dB, rather than averaged directly as dB values.
            double ampSqDirectionality = differences.Select(x => x.dBToAmpSq()).Sum() / differences.Count();
            
            DirectionalityAverage = ampSqDirectionality.AmpSqTo_dB();
        }

        private void UpdateIoData(StandardTestSet currentTestSet)
        {
            var inputOutputMeasurement = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.IO);
            if (inputOutputMeasurement == null)
            {
                return;
            }

            IoKneePoint = FindKneePoint(inputOutputMeasurement);
            IoKneePointFrequency = inputOutputMeasurement.SignalFrequency;
        }

        /// <summary>
        /// Walks pairs of neighbouring points and returns the input level of the first point after
        /// which output rises by less than 0.8 per unit of input. Example: (50,80), (60,90),
        /// (70,95) gives slopes 1.0 and then 0.5, so the knee is 60. It returns null when no slope
        /// falls below 0.8 or when there are fewer than two points.
        /// </summary>
        private double? FindKneePoint(StandardSweepMeasurement inputOutputMeasurement)
        {
            double? kneePoint = null;
            var measurement = inputOutputMeasurement.Curve.ToArray();

            // The loop also stops as soon as a knee has been found, so only the first drop counts.
            for (int i = 0; i < measurement.Count() - 1 && kneePoint == null; i++)
            {
                var currentPoint = measurement[i];
                var nextPoint = measurement[i + 1];

                var slope = (nextPoint.Output - currentPoint.Output) / (nextPoint.Input - currentPoint.Input);
                if (slope < 0.8)
                {
                    kneePoint = currentPoint.Input;
                }
            }

            return kneePoint;
        }

        /// <summary>
        /// A time of exactly 0 is treated as not measured and shown as empty.
        /// </summary>
        private void UpdateAttackReleaseData(StandardTestSet currentTestSet)
        {
            
            AttackTime = currentTestSet.AttackReleaseMeasurement.AttackTime != 0 ? currentTestSet.AttackReleaseMeasurement.AttackTime : (double?) null;
            ReleaseTime = currentTestSet.AttackReleaseMeasurement.ReleaseTime != 0 ? currentTestSet.AttackReleaseMeasurement.ReleaseTime : (double?) null;
        }

        /// <summary>
        /// Nothing telecoil-related is set when there is no TC sweep; TelecoilMasl is set
        /// separately in UpdateUIData.
        /// </summary>
        private void UpdateTelecoilData(StandardTestSet currentTestSet)
        {
            var measurement = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.TC);
            if (measurement == null)
            {
                return;
            }

            TelecoilHfa = GetHFA(measurement);

            var rtg60Measurement = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.RTS60);

            double? rtgHFA;
            double rtgSignalLevel;

            // The reference gain comes from the RTS60 sweep when it exists; otherwise the stored
            // reference test gain is used with a fixed level of 60.
            if (rtg60Measurement != null)
            {
                rtgHFA = GetHFAGain(rtg60Measurement);
                rtgSignalLevel = rtg60Measurement.SignalLevel;
            }
            else
            {
                rtgHFA = currentTestSet.ReferenceTestGain;
                rtgSignalLevel = 60;
            }

            // The result is telecoil HFA output minus the sum of reference gain and signal level.
            // Example: 90 − (30 + 60) = 0. It is null when either HFA value is null.
            TelecoilEtls = TelecoilHfa - (rtgHFA + rtgSignalLevel);
        }

        /// <summary>
        /// The 500, 800 and 1600 Hz entries are looked up separately; each one that is absent stays
        /// null.
        /// </summary>
        private void UpdateThdData(StandardTestSet currentTestSet)
        {
            if (currentTestSet?.DistortionMeasurement == null)
            {
                return;
            }

            var  distortionPoints = currentTestSet.DistortionMeasurement.DistortionPoints;
            Thd500Hz = GetDistortionPoint(distortionPoints, 500);
            Thd800Hz = GetDistortionPoint(distortionPoints, 800);
            Thd1600Hz = GetDistortionPoint(distortionPoints, 1600);
        }

        /// <summary>
        /// Matches on exact frequency equality and takes the first matching point; it returns null
        /// when none matches.
        /// </summary>
        private double? GetDistortionPoint(IEnumerable<DistortionPoint> points, double frequency)
        {
            var thdPoints = points.Where(x => x.Freq == frequency);

            if (thdPoints.Any())
            {
                return thdPoints.First().DistortionPct;
            }

            return null;
        }

        /// <summary>
        /// The HFA gain is computed first, because the frequency range search measures each point
        /// against that gain minus 20.
        /// </summary>
        private void UpdateRtsData(StandardTestSet currentTestSet)
        {
            var measurement = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.RTS60);
            if (measurement == null)
            {
                return;
            }

            Rtg60HfaGain = GetHFAGain(measurement);

            CalculateRtsMinMaxFrequency(measurement, Rtg60HfaGain.Value);
        }

        /// <summary>
        /// Searches for the lowest and highest frequencies whose gain (output minus input) reaches
        /// rtg60HfaGain − 20. Both searches start from the middle entry of hfRange, 1600 (index 3 /
        /// 2 = 1), so each result is 1600 when no point beyond it qualifies.
        /// </summary>
        private void CalculateRtsMinMaxFrequency(StandardSweepMeasurement measurement, double rtg60HfaGain)
        {
            var hfRange = new List<double>()
            {
                1000,
                1600,
                2500
            };
            
            MeasurementPoint[] orderedCurve = measurement.Curve.ToArray();
            
            double measurementPointFreqMax = hfRange[hfRange.Count / 2];
            double measurementPointFreqMin = hfRange[hfRange.Count / 2];

            var intersectionIndexMin = 0;
            var intersectionIndexMax = 0;

            for (int i = 0; i < measurement.Curve.Count(); i++)
            {
                var point = orderedCurve[i];
                // A qualifying point replaces the minimum only when it is lower than the current
                // one, so the lowest qualifying frequency and its index win. The next check does
                // the same for the maximum.
                if (point.Output - point.Input >= rtg60HfaGain - 20 && point.Frequency < measurementPointFreqMin)
                {
                    measurementPointFreqMin = point.Frequency;
                    intersectionIndexMin = i;
                }

                if (point.Output - point.Input >= rtg60HfaGain - 20 && point.Frequency > measurementPointFreqMax)
                {
                    measurementPointFreqMax = point.Frequency;
                    intersectionIndexMax = i;
                }
            }

            // The minimum is interpolated against the point before it. Example: threshold 10 with
            // (200 Hz, gain 5) before (250 Hz, gain 12) gives about 235 Hz. Index 0, meaning the
            // first point or no qualifying point, is left without interpolation.
            if (intersectionIndexMin > 0 && intersectionIndexMin < orderedCurve.Length)
            {
                measurementPointFreqMin = Interpolate(rtg60HfaGain, orderedCurve[intersectionIndexMin - 1], orderedCurve[intersectionIndexMin]);
            }

            // The maximum is interpolated against the point after it, so it needs a following
            // point and a nonzero index.
            if (intersectionIndexMax < orderedCurve.Length - 1  && intersectionIndexMax > 0)
            {
                measurementPointFreqMax = Interpolate(rtg60HfaGain, orderedCurve[intersectionIndexMax], orderedCurve[intersectionIndexMax + 1]);
            }

            Rts60MinFrequency = measurementPointFreqMin;
            Rts60MaxFrequency = measurementPointFreqMax;
        }

        /// <summary>
        /// Fits a line of gain against log10(frequency) through the two points and solves it for
        /// gain = rtg60HfaGain − 20. The result is then turned back from log scale into Hz.
        /// </summary>
        private static double Interpolate(double rtg60HfaGain, MeasurementPoint point1, MeasurementPoint point2)
        {
            double x1 = Math.Log10(point1.Frequency);
            double y1 = point1.Output - point1.Input;
            double x2 = Math.Log10(point2.Frequency);

            double k = (point2.Output - point2.Input - y1) / (x2 - x1);
            double m = y1 - k * x1;

            double logF = (rtg60HfaGain - 20 - m) / k;
            return Math.Pow(10, logF);
        }

        /// <summary>
        /// Max gain is the largest output-minus-input over all points. The 1600 Hz gain is cast to
        /// double? so that a missing point gives null rather than 0.
        /// </summary>
        private void UpdateFogData(StandardTestSet currentTestSet)
        {
            var measurement = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.FOG50);
            if (measurement == null)
            {
                return;
            }

            Fog50HFAGain = GetHFAGain(measurement);
            Fog50MaxGain = measurement.Curve.Select(x => x.Output - x.Input).Max();
            Fog50_1600Gain = measurement.Curve.Where(x => x.Frequency == Freq1600).Select(x => (double?) x.Output - x.Input).FirstOrDefault();
        }

        /// <summary>
        /// The maximum output is taken over the whole curve, and the 500 Hz and 1600 Hz outputs are
        /// read at exact frequencies. HFA is the average output at 1000, 1600 and 2500 Hz.
        /// </summary>
        private void UpdateOsplValues(StandardTestSet currentTestSet)
        {
            var measurement = currentTestSet.MeasurementCurves.FirstOrDefault(x => x.SweepType == StandardSweepTestType.OSPL90);
            if (measurement == null)
            {
                return;
            }

            Ospl90Max = measurement.Curve.Max(x => x.Output);
            Ospl90_500Hz = FindMeasurementPointOutput(measurement, Freq500);
            Ospl90_1600Hz = FindMeasurementPointOutput(measurement, Freq1600);
            Ospl90HFA = GetHFA(measurement);
        }

        private double? FindMeasurementPointOutput(StandardSweepMeasurement measurement, int freq)
        {
            var point = measurement.Curve.FirstOrDefault(x => x.Frequency == freq);
            if (point.Frequency == freq)
            {
                return point.Output;
            }

            return null;
        }

        /// <summary>
        /// Averages the output over the high-frequency points. Example: 110, 114 and 112 dB give
        /// 112.
        /// </summary>
        private double? GetHFA(StandardSweepMeasurement measurement)
        {
            var points = GetHighFrequencyPoints(measurement);
            return points.Sum(x => x.Output) / points.Count();
        }

        /// <summary>
        /// The same average as GetHFA, but of gain (output minus input) per point.
        /// </summary>
        private double? GetHFAGain(StandardSweepMeasurement measurement)
        {
            var points = GetHighFrequencyPoints(measurement);
            return points.Sum(x => x.Output - x.Input) / points.Count();
        }

        private IEnumerable<MeasurementPoint> GetHighFrequencyPoints(StandardSweepMeasurement measurement)
        {
            return measurement.Curve.Where(x => x.Frequency == Freq1000 || x.Frequency == Freq1600 || x.Frequency == Freq2500);
        }

        /// <summary>
        /// Returns null when the selected controller has no current data.
        /// </summary>
        private StandardTestSet GetCurrentTestSet()
        {
            if (EarState == Ear.Left)
            {
                return _leftController.CurrentStandardTestData?.DataSet;
            }

            return _rightController.CurrentStandardTestData?.DataSet;
        }

        /// <summary>
        /// Both handlers ignore the event content and rebuild everything from the controller's
        /// current data.
        /// </summary>
        private void StandardTestRightDataChanged(EventBase<StandardTestRId> ev)
        {
            UpdateData();
        }

        private void StandardTestLeftDataChanged(EventBase<StandardTestLId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// A null condition is ignored. Any other condition re-reads the stored settings and
        /// refreshes the data, and its own content is not used.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            ParseSetting();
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
        /// Hiding applies only when show-only-if-content is set and the element is printing; in
        /// every other case the element stays visible.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                var currentSet = GetCurrentTestSet();

                // Because && binds tighter than ||, the element is hidden when there is no set or
                // its curves are null. It is also hidden when the curves are empty and release
                // time, attack time, battery consumption and telecoil MASL all have no value.
                if (currentSet == null || currentSet.MeasurementCurves == null || !currentSet.MeasurementCurves.Any() && !ReleaseTime.HasValue && !AttackTime.HasValue && !BatteryConsumption.HasValue && !TelecoilMasl.HasValue)
                {
                    HideElement = true;
                }
                else
                {
                    HideElement = false;
                }
                return;
            }

            HideElement = false;
        }

        /// <summary>
        /// Resources are looked up under the full name of the view model type; a missing key throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static String HitResultTableHeader() { return _rm.GetString("HitResultTableHeader") ?? throw new InvalidOperationException("Could not find string resource with key: " + "HitResultTableHeader"); }
            public static String StandardResultTable() { return _rm.GetString("StandardResultTable") ?? throw new InvalidOperationException("Could not find string resource with key: " + "StandardResultTable"); }
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(StandardResultTableViewModel).FullName, typeof(StandardResultTableViewModel).Assembly);
        }
    }
}
