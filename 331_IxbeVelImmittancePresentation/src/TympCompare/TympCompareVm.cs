/*
 * Builds the left-ear and right-ear lists of tympanogram graphs for side-by-side comparison, with
 * one entry per included test of each stored measurement. Every stored measurement is read from
 * the repository, and shared y-axis tick scales per probe tone are derived from all of their
 * tests. Each included test then becomes a graph element with a norm area, a curve shape and an
 * ECV bar, which is handed to the navigation view model. Messenger events drive later changes:
 * data, curve and active-model changes rebuild the lists, immediate storage commits may also prune
 * selections, and view-option updates only refresh rows.
 */
namespace IxbeVel.Immittance.Presentation.TympCompare
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using DataController.Interface;
    using DataController.Interface.Tymp;
    using DataModel.Interface;
    using DataModel.Interface.Tymp;
    using DataStorage.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Interface;
    using Immittance.Interface;
    using NorsaVel.DataModel.Interface;
    using NorsaVel.GraphLibrary.GraphALaCarte;
    using NorsaVel.GraphLibrary.Shape;
    using NorsaVel.WpfMvvm;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using UIElements;
    using UIElements.Tymp;
    using UIElements.Utility;
    using ViewOptions.Interface.General;
    using ViewOptions.Interface.TympScreening;
    using TympCompareRowFactory = TympScreening.TympResultRowEntryFactory;


    [RegisterResource("TMResources.xaml")]
    [RegisterType(typeof(ITympCompareVm))]
    public class TympCompareVm : ViewModelBase, ITympCompareVm
    {
        private IGUIMessenger _messenger;
        private readonly ITympRepository<ICmdModel<TympId, DateTime, ITympReadModel, List<TympTest>, TympTest, ITympTest>> _tympRepository;
        private readonly ITympScreeningViewOptions _tympScreeningVo;
        private readonly ColorEngine _colorEngine;
        private readonly ITympController _tympController;
        private readonly TympCompareRowFactory _rowFactory;

        public TympCompareVm(ITympController tympController,
            ITympRepository<ICmdModel<TympId, DateTime, ITympReadModel, List<TympTest>, TympTest, ITympTest>> tympRepository,
            IGUIMessenger messenger,
            ISettingsRepository settingsRepo, ITympCompareController tympCompareController)
        {
            _tympController = tympController;
            _tympRepository = tympRepository;
            _messenger = messenger;
            // The screening options are kept for GetNormDataFromProbeTone, while the general
            // options are only passed to the row factory.
            _tympScreeningVo =
                (ITympScreeningViewOptions) settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
            IGeneralViewOptions generalViewOptions =
                (IGeneralViewOptions) settingsRepo.GetSettings(GeneralViewOptionModelId.UniqueId);

            // The navigation view model must exist before UpdateSelectionCollections runs, because
            // that method clears and fills its collections.
            CompareNavigationVM = new TympcompareNavigationVM(tympCompareController, messenger);
            _colorEngine = new ColorEngine();
            _rowFactory = new TympCompareRowFactory(generalViewOptions, _tympScreeningVo, tympController, null);

            // The lists are filled once before any handler is registered, so the view has content
            // even if no event arrives.
            UpdateSelectionCollections();
            _messenger.Register<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            _messenger.Register<CommitToStorageEvent<TympId, ITympTest, DateTime, List<TympTest>>>(this, HandleEvent);
            // Deleting a curve, toggling a curve's Included flag or any data model update rebuilds
            // both lists, since AddCompareElements skips tests that are not included.
            _messenger.Register<TympCurveDeletedEvent>(this, _ => UpdateSelectionCollections());
            _messenger.Register<TympCurveIncludedChangedEvent>(this, _ => UpdateSelectionCollections());
            _messenger.Register<DataModelUpdatedEvent<TympId, DateTime, List<TympTest>>>(this,
                _ => UpdateSelectionCollections());
            _messenger.Register<TympScreeningViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
        }

        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            // A new active model resets the background colours and empties the selected graphs on
            // both sides before the candidate lists are rebuilt.
            _colorEngine.Clear();
            CompareNavigationVM.ClearLeftSelectedTympsCollection();
            CompareNavigationVM.ClearRightSelectedTympsCollection();
            _tympController.GetCurrentModelId();

            UpdateSelectionCollections();
        }

        /// <summary>
        /// View-option changes do not rebuild the graph elements; only the navigation view model's
        /// rows are refreshed.
        /// </summary>
        private void HandleEvent(TympScreeningViewOptionsUpdatedEvent obj)
        {
            CompareNavigationVM.UpdateRows();
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent obj)
        {
            CompareNavigationVM.UpdateRows();
        }


        private void HandleEvent(CommitToStorageEvent<TympId, ITympTest, DateTime, List<TympTest>> ev)
        {
            // Only commits flagged CommitNow are handled; any other commit leaves the lists
            // unchanged.
            if (!ev.CommitNow)
            {
                return;
            }

            // The lists are rebuilt for every immediate commit. Selections are pruned only for
            // commits with no subtype and one of the listed modification kinds; any other
            // indicator falls through the switch without pruning.
            UpdateSelectionCollections();
            if (ev.SubType != ImmittanceSubType.None)
            {
                return;
            }

            switch (ev.DataModificationIndicator)
            {
                case DataModificationIndicator.DataAdded:
                case DataModificationIndicator.DataReplaced:
                case DataModificationIndicator.Imported:
                case DataModificationIndicator.OneCurveDescarded:
                case DataModificationIndicator.AllCurveDescarded:
                    PruneSelectedCollections();
                    break;
            }
        }

        public TympcompareNavigationVM CompareNavigationVM { get; set; }

        /// <summary>
        /// Rebuilds both candidate lists from scratch: read models are loaded per descriptor in
        /// descending key order, one tick scale per probe tone is computed across them, and
        /// left-ear elements are added before right-ear ones.
        /// </summary>
        private void UpdateSelectionCollections()
        {
            CompareNavigationVM.ClearLeftSelectionCollection();
            CompareNavigationVM.ClearRightSelectionCollection();

            var models = _tympRepository.GetDescriptors().OrderByDescending(x => x.Key).Select(y => y.Value)
                .Select(x => _tympRepository.GetReadModel(x)).ToList();
            var scales = FindScales(models);
            AddCompareElements(models, false, scales);
            AddCompareElements(models, true, scales);
        }


        /// <summary>
        /// Reloads the read models in the same order as UpdateSelectionCollections and passes the
        /// current data, not the rebuilt lists, to the left and right prune calls.
        /// </summary>
        private void PruneSelectedCollections()
        {
            var models = _tympRepository.GetDescriptors().OrderByDescending(x => x.Key).Select(y => y.Value)
                .Select(x => _tympRepository.GetReadModel(x)).ToList();
            CompareNavigationVM.PruneLeft(models);
            CompareNavigationVM.PruneRight(models);
        }

        /// <summary>
        /// Adds one element per test of the given ear whose Included flag is set; a model with no
        /// such test adds nothing and requests no background brush.
        /// </summary>
        private void AddCompareElements(List<ITympReadModel> tympModels, bool isRight,
            Dictionary<int, DoubleCollection> scales)
        {
            var ear = isRight ? Ear.Right : Ear.Left;
            foreach (var model in tympModels)
            {
                var tests = model.Tests.Where(m => m.Ear == ear && m.Included).ToList();
                if (!tests.Any())
                {
                    continue;
                }

                // The tests of each model are appended in the reverse of their stored order, while
                // the models themselves stay in descending key order.
                tests.Reverse();
                var background = _colorEngine.GetBackGround(model.MeasurementId);
                foreach (var test in tests)
                {
                    // Scales are keyed by probe tone frequency, so every graph of one frequency
                    // shares one tick collection and y-range; for ticks -0.5, 0, 0.5 and 1.0, yMin
                    // is -0.5 and yMax is 1.0.
                    var ticks = scales[test.ProbeToneFrequency];
                    var yMin = ticks.Min();
                    var yMax = ticks.Max();
                    if (isRight)
                    {
                        // The cast holds because CreateNavigationElement picks the element type
                        // from test.Ear, and these tests were filtered to the right ear.
                        CompareNavigationVM.AddToRightSelectionCollection((RTympGraphCompareElementVM) CreateNavigationElement(
                            test,
                            model.ModelId,
                            model.DateOfMeasurement,
                            background, yMin,
                            yMax, ticks));
                    }
                    else
                    {
                        CompareNavigationVM.AddToLeftSelectionCollection((LTympGraphCompareElementVM) CreateNavigationElement(
                            test,
                            model.ModelId,
                            model.DateOfMeasurement,
                            background,
                            yMin,
                            yMax, ticks));
                    }
                }
            }
        }

        /// <summary>
        /// GetInfos takes every test of every model regardless of ear or Included flag, so tests
        /// that are not shown are still passed to the scale calculation.
        /// </summary>
        private Dictionary<int, DoubleCollection> FindScales(IEnumerable<ITympReadModel> models)
        {
            var tympGuiCalculator = new TympGuiCalculator();
            var infos = GetInfos(models);
            return tympGuiCalculator.FindScales(infos);
        }

        private static List<TympTestInfo> GetInfos(IEnumerable<ITympReadModel> models)
        {
            var infos = new List<TympTestInfo>();
            foreach (var model in models)
            {
                var info = model.Tests.Select(t => new TympTestInfo(t.ProbeToneFrequency,
                    t.OriginalDerivedValues.Baseline, t.Curve));
                infos.AddRange(info);
            }

            return infos;
        }

        /// <summary>
        /// Builds the same per-test input as GetInfos, used by UpdateTympGraph to draw a single
        /// curve.
        /// </summary>
        private static TympTestInfo GetInfo(ITympTest test)
        {
            return new TympTestInfo(test.ProbeToneFrequency,
                test.OriginalDerivedValues.Baseline, test.Curve);
        }

        /// <summary>
        /// Builds a graph with the norm area for the test's probe tone, the shared y-range, the
        /// curve and the ECV value. It then wraps the graph in a right or left element chosen by
        /// test.Ear; both variants get identical properties, including the shared row factory.
        /// </summary>
        private TympGraphCompareElementVM CreateNavigationElement(ITympTest test, TympId id, DateTime actionDate,
            Brush background, double yMin, double yMax, DoubleCollection ticks)
        {
            var vm = new CompareTympGraphVM();

            var normData = GetNormDataFromProbeTone(test.ProbeToneFrequency);
            vm.UpdateNormArea(normData.NormPolygon, normData.Median.GetSymbolPoints());
            vm.ShowNormArea = true;
            vm.YMin = yMin;
            vm.YMax = yMax;

            UpdateTympGraph(vm, test);

            return test.Ear == Ear.Right
                ? (TympGraphCompareElementVM) new RTympGraphCompareElementVM(id, test)
                {
                    ActionDate = actionDate,
                    ProbeTone = test.ProbeToneFrequency,
                    GroupBackgroundBrush = background,
                    TympGraph = vm,
                    Ticks = ticks,
                    RowFactory = _rowFactory
                }
                : new LTympGraphCompareElementVM(id, test)
                {
                    ActionDate = actionDate,
                    ProbeTone = test.ProbeToneFrequency,
                    GroupBackgroundBrush = background,
                    TympGraph = vm,
                    Ticks = ticks,
                    RowFactory = _rowFactory
                };
        }

        private IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay GetNormDataFromProbeTone(
            int probeToneFrequency)
        {
            // Configured norm areas are used only when the list is non-empty; otherwise the
            // default norm for the frequency applies. A 678 probe tone reads entry 1, 800 reads
            // entry 2, 1000 reads entry 3, and any other frequency reads entry 0.
            if (_tympScreeningVo.NormAreas != null && _tympScreeningVo.NormAreas.Any())
            {
                switch (probeToneFrequency)
                {
                    case 678:
                        return _tympScreeningVo.NormAreas[1];
                    case 800:
                        return _tympScreeningVo.NormAreas[2];
                    case 1000:
                        return _tympScreeningVo.NormAreas[3];
                    default:
                        return _tympScreeningVo.NormAreas[0];
                }
            }
            else
            {
                return DefaultValueConstants.GetNorm(probeToneFrequency);
            }
        }

        /// <summary>
        /// Adds the curve shape computed for the test's ear and sets only that ear's ECV bar; the
        /// other side's bar is not set here.
        /// </summary>
        private void UpdateTympGraph(CompareTympGraphVM vm, ITympTest test)
        {
            var calc = new TympGuiCalculator();
            var info = GetInfo(test);
            var shape = calc.GetShape(info, test.Ear);
            vm.Shapes.Add(shape);
            if (test.Ear == Ear.Left)
            {
                vm.LeftECVBarGraphVm.ECVValue = test.OriginalDerivedValues.ECV;
            }
            else
            {
                vm.RightECVBarGraphVm.ECVValue = test.OriginalDerivedValues.ECV;
            }

            // The overflow flag is set only when ECV is strictly greater than 1.5, so a value of
            // exactly 1.5 leaves it false.
            vm.EcvBarOverflowVisibility = test.OriginalDerivedValues.ECV > 1.5;
        }


    }
}
