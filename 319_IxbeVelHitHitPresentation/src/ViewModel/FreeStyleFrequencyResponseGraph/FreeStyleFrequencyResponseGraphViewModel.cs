/*
 * Draws a frequency response graph for the selected ear's FreeStyle test, turning each measurement
 * that is not an IO curve into a line drawn in that measurement's preferred color. SelectEar
 * subscribes, through the ViewModelUpdater, to data changes of the selected ear's controller and
 * unsubscribes the other ear. Each change event calls UpdateData, which clears Series and rebuilds
 * it from the current test set. TriggerUpdate asks the updater to refresh both ear ids, and the
 * fixed sizes, aspect ratio, gain offset and SPL range configure the base graph.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraphBase;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleFrequencyResponseGraph
{
    [GenerateLangText("DisplayName", "FreeStyle Frequency Response Graph")]
    [RegisterResource("ViewModel\\FreeStyleFrequencyResponseGraph\\Resource.xaml")]
    [RegisterType(typeof(IFreeStyleFrequencyResponseGraphViewModel))]
    public class FreeStyleFrequencyResponseGraphViewModel : FrequencyResponseGraphViewModelBase, IFreeStyleFrequencyResponseGraphViewModel
    {
        /// <summary>
        /// Injected controllers give the current test data per ear. Which one is read depends on
        /// EarState at the time of the call.
        /// </summary>
        private readonly ICurrentFreeStyleTestController<FreeStyleLId> _leftController;
        private readonly ICurrentFreeStyleTestController<FreeStyleRId> _rightController;
        /// <summary>
        /// Owns the data-change subscriptions for both ear ids. It is created in the constructor
        /// from the messenger.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;
        
        public override double MinWidth { get { return 250; } }

        public override double MinHeight { get { return 341; } }

        public override double OriginalWidth { get { return 370; } }

        public override double OriginalHeight { get { return 505; } }

        public override string DisplayName => Lang.DisplayName();

        public FreeStyleFrequencyResponseGraphViewModel(IGUIMessenger messenger, ICurrentFreeStyleTestController<FreeStyleLId> leftController, ICurrentFreeStyleTestController<FreeStyleRId> rightController)
        {
            _leftController = leftController;
            _rightController = rightController;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Runs after the controllers and updater are assigned, so the configuration applies to
            // this instance from the start.
            InitializeConfiguration();
        }

        protected override void InitializeConfiguration()
        {
            // The SPL axis spans 0 to 140, and the gain offset of 60 is passed to the base graph
            // as given.
            GainOffset = 60;
            SplLevelRange = new RangeData()
            {
                LowerBound = 0,
                UpperBound = 140,
            };
        }

        protected override void ReadTemplateSettings()
        {
        }

        protected override void ReadWysiwygConfiguration()
        {
        }

        /// <summary>
        /// Requests updates for both ids. Data only reaches UpdateData through a subscription that
        /// SelectEar registered.
        /// </summary>
        protected override void TriggerUpdate()
        {
            _viewModelUpdater.TriggerUpdate<FreeStyleLId>();
            _viewModelUpdater.TriggerUpdate<FreeStyleRId>();
        }

        protected override void UpdateData()
        {
            // Clearing first means a missing test set leaves an empty graph rather than the
            // previous ear's curves.
            Series.Clear();
            var testSet = GetCurrentTestSet();
            if (testSet == null)
            {
                return;
            }
            AddStandardSweepMeasurement(testSet);
        }

        protected override double GetAspectRatio()
        {
            return 0.69;
        }

        protected override void SelectEar(Ear ear)
        {
            // The choice is made from EarState, not from the ear argument. The null-conditional
            // calls are skipped while _viewModelUpdater is still null.
            if (EarState == Ear.Left)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<FreeStyleLId>(FreeStyleTestLeftDataChanged, _leftController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<FreeStyleLId>();
            }

            if (EarState == Ear.Right)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<FreeStyleRId>(FreeStyleTestRightDataChanged, _rightController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<FreeStyleRId>();
            }
        }

        /// <summary>
        /// Any EarState other than Left reads the right controller.
        /// </summary>
        private FreeStyleTestSet GetCurrentTestSet()
        {
            if (EarState == Ear.Left)
            {
                return _leftController.CurrentFreeStyleTestData.DataSet;
            } else
            {
                return _rightController.CurrentFreeStyleTestData.DataSet;
            }
        }

        private void AddStandardSweepMeasurement(FreeStyleTestSet currentTestSet)
        {
            // A null or empty measurement list adds nothing, so Series stays cleared.
            if (currentTestSet.Measurements == null || !currentTestSet.Measurements.Any())
            {
                return;
            }

            foreach (var measurement in currentTestSet.Measurements)
            {
                // IO-curve-versus-frequency tests are skipped here. FreeStyleIOGraphViewModel
                // draws those instead.
                if (measurement.MeasurementSetup.TestType == IxbeVel.Hit.FreeStyleModel.Interface.FreeStyleTestType.IOCurveVsFrequency)
                {
                    continue;
                }
                // Each curve point becomes a symbol through GetSymbol, which gets the
                // measurement's gain flag. The query is deferred until SetLine enumerates it.
                var symbols = measurement.Curve.Select(x => GetSymbol(x, measurement.IsGainMeasurement));
                var line = new NorsaVel.GraphLibrary.Shape.LineShape();
                var brush = new SolidColorBrush(measurement.MeasurementSetup.PreferredCurveColor);
                line.SetFormatting(brush, 1, 0);
                line.SetLine(symbols);

                Series.Add(line);
            }
        }

        /// <summary>
        /// Both ear handlers ignore the event payload and rebuild the whole graph from the
        /// controller.
        /// </summary>
        private void FreeStyleTestRightDataChanged(EventBase<FreeStyleRId> ev)
        {
            UpdateData();
        }

        private void FreeStyleTestLeftDataChanged(EventBase<FreeStyleLId> ev)
        {
            UpdateData();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks up the DisplayName string from the resources embedded under this view model's
            /// full name. DisplayName throws InvalidOperationException when the key is absent
            /// instead of returning null.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleFrequencyResponseGraph.FreeStyleFrequencyResponseGraphViewModel", typeof(FreeStyleFrequencyResponseGraphViewModel).Assembly);
            public static string DisplayName()
            {
                var value = _rm.GetString("DisplayName");
                if (value == null) throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                return value;
            }
        }
    }
}
