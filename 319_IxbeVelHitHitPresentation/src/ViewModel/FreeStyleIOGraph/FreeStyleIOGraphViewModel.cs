/*
 * Draws input/output curves for the selected ear, using only FreeStyle measurements of type
 * IOCurveVsFrequency. ParseSettings reads the ear, the header text and the ShowOnlyIfContent flag
 * from Settings and builds the caption. It then calls ResolveController, which lazily resolves
 * that ear's controller and subscribes to its data changes while unsubscribing the other ear, and
 * finally triggers updates for both ids. Each change event calls UpdateData, which clears Series
 * and adds one colored line per IO measurement. EarState must be parsed before ResolveController
 * runs, because both the controller and the subscription are chosen from it.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.IOGraph;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleIOGraph
{
    [GenerateLangText("DisplayName", "FreeStyle IO Graph")]
    [RegisterType(typeof(IFreeStyleIOGraphViewModel))]
    [RegisterResource("ViewModel\\FreeStyleIOGraph\\Resources.xaml")]
    public class FreeStyleIOGraphViewModel : IOGraphViewModel, IFreeStyleIOGraphViewModel
    {
        /// <summary>
        /// These fields are not readonly because they are resolved after construction, and only
        /// when their ear is first selected. A controller stays null until then.
        /// </summary>
        private ICurrentFreeStyleTestController<FreeStyleLId> _currentLeftController;
        private ICurrentFreeStyleTestController<FreeStyleRId> _currentRightController;
        /// <summary>
        /// Holds the data-change subscriptions and is the target of both TriggerUpdate calls in
        /// ParseSettings.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        public override string DisplayName => Lang.DisplayName();

        public override double AspectRatio => 0.5305;

        public FreeStyleIOGraphViewModel(IGUIMessenger messenger, ILazyResolve lazyResolver) : base(messenger, lazyResolver)
        {
            _viewModelUpdater = new ViewModelUpdater(messenger);
        }

        public void ResolveController()
        {
            // Each controller is resolved once and cached, so selecting the same ear again reuses
            // it.
            if (EarState == Ear.Left && _currentLeftController == null)
            {
                _currentLeftController = LazyResolver.Resolve<ICurrentFreeStyleTestController<FreeStyleLId>>();
            }

            if (EarState == Ear.Right && _currentRightController == null)
            {
                _currentRightController = LazyResolver.Resolve<ICurrentFreeStyleTestController<FreeStyleRId>>();
            }

            // Only the selected ear stays subscribed. Switching ears moves the subscription rather
            // than adding a second one.
            if (EarState == Ear.Left)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<FreeStyleLId>(CurrentLeftDataChanged, _currentLeftController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<FreeStyleLId>();
            }

            if (EarState == Ear.Right)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<FreeStyleRId>(CurrentRightDataChanged, _currentRightController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<FreeStyleRId>();
            }
        }

        internal void UpdateData()
        {
            Series.Clear();
            var measurements = GetCurrentIOMeasurement();
            // Null means there is no data source: no ear, no controller, or a null DataSet or
            // Measurements. An empty filtered sequence still passes this check, so the graph is
            // resized with no lines.
            if (measurements == null)
            {
                return;
            }
            OverrideGraphSize();
            // Enumerating here runs the deferred Where filter against the controller's current
            // measurements.
            foreach (var measurement in measurements)
            {
                AddIOCurveToSeries(measurement);
            }
        }

        private void CurrentRightDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<FreeStyleRId> obj)
        {
            UpdateData();
        }

        private void CurrentLeftDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<FreeStyleLId> obj)
        {
            UpdateData();
        }

        public IEnumerable<FreeStyleTest> GetCurrentIOMeasurement()
        {
            IEnumerable<FreeStyleTest> measurements;
            if (EarState == Ear.Left)
            {
                 // Each ?. returns null as soon as the controller, DataSet or Measurements is
                 // null. CurrentFreeStyleTestData itself is dereferenced without a check.
                 measurements = _currentLeftController?.CurrentFreeStyleTestData.DataSet?.Measurements?.Where(x => x.MeasurementSetup.TestType == FreeStyleTestType.IOCurveVsFrequency);
            }
            else if (EarState == Ear.Right)
            {
                measurements = _currentRightController?.CurrentFreeStyleTestData.DataSet?.Measurements?.Where(x => x.MeasurementSetup.TestType == FreeStyleTestType.IOCurveVsFrequency);
            }
            else
            {
                // An EarState other than Left or Right yields null, so UpdateData leaves Series
                // empty.
                return null;
            }
            return measurements;
        }

        private void AddIOCurveToSeries(FreeStyleTest currentMeasurement)
        {
            var symbols = new List<ISymbol>();
            foreach (var point in currentMeasurement.Curve)
            {
                // Each symbol takes the point's Input then its Output, so the curve plots output
                // against input.
                symbols.Add(new HitTestSymbol(point.Input, point.Output));
            }

            var line = new LineShape();
            line.SetFormatting(new SolidColorBrush(currentMeasurement.MeasurementSetup.PreferredCurveColor), 1, 0);
            line.SetLine(symbols);

            Series.Add(line);
        }

        internal override void ParseSettings()
        {
            EarState = IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", Settings);
            var headerText = Settings.GetTranslatableSetting("HeaderText");
            // For a header text of "IO", the caption becomes "IO - " followed by the ear's
            // resource text.
            GraphCaption = $"{headerText} - {_earEnumResourceProvider.GetString(EarState)}";
            ShowIfContent = IxbeVel.Hit.Interface.Extensions.GetBoolSettingValue("ShowOnlyIfContent", Settings);
            // ResolveController must come after EarState is set, and the two triggers must come
            // after it so that the new subscription is in place.
            ResolveController();
            _viewModelUpdater.TriggerUpdate<FreeStyleLId>();
            _viewModelUpdater.TriggerUpdate<FreeStyleRId>();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// DisplayName throws InvalidOperationException when the resource key is missing.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleIOGraph.FreeStyleIOGraphViewModel", typeof(FreeStyleIOGraphViewModel).Assembly);
            public static string DisplayName()
            {
                var value = _rm.GetString("DisplayName");
                if (value == null) throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                return value;
            }
        }
    }
}
