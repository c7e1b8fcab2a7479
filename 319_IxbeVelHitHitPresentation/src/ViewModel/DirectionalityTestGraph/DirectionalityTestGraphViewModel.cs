/*
 * View model for a report graph that plots, for one selected ear, the difference between front and
 * rear directionality sweeps over frequency. Settings passed to Initialize or SettingsUpdated pick
 * the ear, build the header and set the show-only-if-content flag. Picking an ear registers a
 * data-changed handler through ViewModelUpdater for that ear's controller and unregisters the
 * other; afterwards both update triggers fire. Each update clears Series, adds one line per
 * matching front/rear pair from the selected controller's current data, then recomputes whether
 * the element is hidden. Changes to the observed size recompute the graph size at a fixed aspect
 * ratio around the axis margins.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.HitPresentation.ViewModel.DirectionalityTestGraph
{
    [RegisterResource("ViewModel\\DirectionalityTestGraph\\Resource.xaml")]
    [RegisterType(typeof(IDirectionalityTestGraphViewModel))]
    public class DirectionalityTestGraphViewModel : ViewModelBase,
        IDirectionalityTestGraphViewModel,
        IHandleDesignModeReportElement,
        IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Holds the latest settings; ParseSettings reads only from this field, so it must be set
        /// first.
        /// </summary>
        private ReportElementSettingsVO _settings;

        /// <summary>
        /// The id type parameters also select which side the updater's register, unregister and
        /// trigger calls act on.
        /// </summary>
        private readonly ICurrentStandardTestController<StandardTestLId> _leftController;
        private readonly ICurrentStandardTestController<StandardTestRId> _rightController;

        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// A new Guid is created for every instance in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }

        #region Properties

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
        /// Changing print mode re-evaluates HideElement, because hiding only applies while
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

        public double YAxisMin
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double YAxisMax
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double MinWidth { get; } = 100;

        public double MinHeight { get; } = 100;

        /// <summary>
        /// OriginalWidth and OriginalHeight are the fallbacks OverrideGraphSize uses when an
        /// observed size is NaN.
        /// </summary>
        public double OriginalWidth { get; } = 260;

        public double OriginalHeight { get; } = 250;

        public ObservableCollection<IGraphLayer> Series
        {
            get => GetValue<ObservableCollection<IGraphLayer>>();
            private set => SetValue(value);
        }

        public string DisplayName { get; } = "Directionality Test Graph";

        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider =
            new EnumResourceProvider<Ear>(typeof(StringResources));

        private readonly StandardTestCurveColor _curveColor =
            new StandardTestCurveColor();

        /// <summary>
        /// The margins are 20 on the left and bottom and 0 on the top and right. They are
        /// subtracted before the aspect comparison and added back afterward.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 0, 0, 20);

        #endregion Properties

        public DirectionalityTestGraphViewModel(IGUIMessenger messenger,
            ICurrentStandardTestController<StandardTestLId> leftController,
            ICurrentStandardTestController<StandardTestRId> rightController)
        {
            InstanceId = Guid.NewGuid();
            _leftController = leftController;
            _rightController = rightController;
            // Series must exist before any update, since UpdateData clears it unconditionally.
            Series = new ObservableCollection<IGraphLayer>();
            _viewModelUpdater = new ViewModelUpdater(messenger);
        }

        private void StandardTestLeftDataChanged(EventBase<StandardTestLId> ev)
        {
            UpdateData();
        }

        private void StandardTestRightDataChanged(EventBase<StandardTestRId> ev)
        {
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // The fixed Y range of -15 to 25 is set before the settings are applied and is not
            // changed anywhere else in this class.
            YAxisMin = -15;
            YAxisMax = 25;
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Storing the settings before parsing is required, since ParseSettings reads the
            // field.
            _settings = settings;
            ParseSettings();

            // Both triggers fire even though SelectEar left a handler registered for at most one
            // side.
            _viewModelUpdater.TriggerUpdate<StandardTestLId>();
            _viewModelUpdater.TriggerUpdate<StandardTestRId>();
        }

        private void ParseSettings()
        {
            var earState = IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", _settings);
            SelectEar(earState);

            var header = _settings.GetTranslatableSetting("HeaderText");
            // With a header of "Directionality" and Left selected, this gives "Directionality - "
            // followed by the localized Left text.
            HeaderText = $"{header} - {_earEnumResourceProvider.GetString(EarState)}";

            // Only matters in print mode; see EnsureElementConditionalVisibility.
            ShowIfContent = (bool)Convert.ToBoolean(_settings.GetBooleanSetting("ShowOnlyIfContent"));
        }

        private void SelectEar(Ear ear)
        {
            EarState = ear;
            // Left keeps only the left subscription and Right only the right one; any other Ear
            // value unregisters both.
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

        private void UpdateData()
        {
            // Clearing first means any early return below leaves Series empty or partial. An empty
            // Series hides the element when show-only-if-content is on in print mode.
            Series.Clear();

            var standardSweepMeasurements = GetCurrentTestMeasurements();

            CreateAndAddDirectionalityCurve(standardSweepMeasurements);
            EnsureElementConditionalVisibility();
        }

        private void CreateAndAddDirectionalityCurve(IEnumerable<StandardSweepMeasurement> standardSweepMeasurements)
        {
            // Null reaches here when the selected controller has no current data or its DataSet is
            // null.
            if (standardSweepMeasurements == null)
            {
                return;
            }

            // Front and rear sweeps are paired by position: the nth front measurement goes with
            // the nth rear one in sequence order.
            var frontMeasurements = standardSweepMeasurements.Where(s => s.SweepType == StandardSweepTestType.DirectionalityTestFront).ToList();
            var rearMeasurements = standardSweepMeasurements.Where(s => s.SweepType == StandardSweepTestType.DirectionalityTestRear).ToList();

            // A different number of front and rear sweeps yields no curves at all.
            if (frontMeasurements.Count != rearMeasurements.Count)
            {
                return;
            }

            for (int curveTotal = frontMeasurements.Count(), curveCount = 0; curveCount < curveTotal; curveCount++)
            {
                var frontMeasurement = frontMeasurements[curveCount];
                var rearMeasurement = rearMeasurements[curveCount];

                var frontPoints = frontMeasurement.Curve.ToList();
                var rearPoints = rearMeasurement.Curve.ToList();

                // This returns rather than skipping the pair: remaining pairs are dropped, while
                // curves already added stay in Series.
                if (frontPoints.Count != rearPoints.Count)
                {
                    return;
                }

                var hitTestSymbols = new List<ISymbol>();

                for (var pointCount = 0; pointCount < frontPoints.Count; pointCount++)
                {
                    var frontPoint = frontPoints[pointCount];
                    var rearPoint = rearPoints[pointCount];

                    // For example, a front output of 12 and a rear output of 5 give a point at the
                    // front point's frequency with value 7; the rear frequency is not compared.
                    var deltaOutput = frontPoint.Output - rearPoint.Output;

                    var hitSymbol = new HitTestSymbol(frontPoint.Frequency, deltaOutput);
                    hitTestSymbols.Add(hitSymbol);
                }

                var lineShape = new LineShape();
                // Every curve uses the front sweep colour, so several pairs share one colour.
                lineShape.SetFormatting(new SolidColorBrush(_curveColor[StandardSweepTestType.DirectionalityTestFront]), 1.0f, symbolSize: 10);
                lineShape.SetLine(hitTestSymbols);
                Series.Add(lineShape);
            }
        }

        private IEnumerable<StandardSweepMeasurement> GetCurrentTestMeasurements()
        {
            // Ear values other than Left and Right fall through and return null.
            switch (EarState)
            {
                case Ear.Left:
                    if (_leftController.CurrentStandardTestData != null)
                    {
                        return _leftController.CurrentStandardTestData.DataSet?.MeasurementCurves;
                    }

                    break;
                case Ear.Right:
                    if (_rightController.CurrentStandardTestData != null)
                    {
                        return _rightController.CurrentStandardTestData.DataSet?.MeasurementCurves;
                    }

                    break;
            }

            return null;
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private void EnsureElementConditionalVisibility()
        {
            // For example, with ShowIfContent on, print mode on and Series empty, the element is
            // hidden; in design mode it always shows.
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = Series.Count <= 0;
            }
            else
            {
                HideElement = false;
            }
        }

        public double GraphWidth
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double GraphHeight
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double ObservedHeight
        {
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            // With topOffset at 0, the subtractions below leave both sizes unchanged.
            var topOffset = 0;
            var aspectRatio = 1.16742;
            // A NaN observed size falls back to the original 260 by 250.
            var height =
                double.IsNaN(ObservedHeight) ? OriginalHeight : ObservedHeight;
            var width =
                double.IsNaN(ObservedWidth) ? OriginalWidth : ObservedWidth;

            if (!double.IsNaN(height) && height > topOffset)
            {
                height -= topOffset;
            }

            if (!double.IsNaN(width) && width > topOffset)
            {
                width -= topOffset;
            }

            var graphSize = GetSizeForFixedAspectRatio(aspectRatio, new Size(width, height));
            GraphHeight = graphSize.Height;
            GraphWidth = graphSize.Width;
        }

        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size returnSize;
            returnSize = default(Size);
            // Despite the names, availableHeight is the width less the left and right margins and
            // availableWidth is the height less the top and bottom margins. Their ratio is
            // therefore usable width over usable height.
            var availableHeight = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            var availableWidth = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom;
            var availableAspect = availableHeight / availableWidth;
            // For 400 by 250: 380/230 is about 1.65, at least 1.16742, so width becomes
            // 230*1.16742+20, about 288.5, and height stays 250. For 260 by 250: 240/230 is about
            // 1.04, so height becomes 240/1.16742+20, about 225.6, and width stays 260.
            if (availableAspect >= aspectRatio)
            {
                // width is overlimited
                returnSize.Width = availableWidth * aspectRatio + _axisThickness.Left + _axisThickness.Right;
                returnSize.Height = availableSize.Height;
            }
            else
            {
                // height is overlimited
                returnSize.Height = availableHeight / aspectRatio + _axisThickness.Top + _axisThickness.Bottom;
                returnSize.Width = availableSize.Width;
            }

            // Both branches set Width and Height, so none of the default Size values survive.
            return returnSize;
        }
    }
}
