/*
 * Drives the tympanogram compare report element. It asks the compare controller for the tests of
 * one ear, shows the first as its own item and turns each further test into a child element
 * exposed through Children. Settings supply the ear. Each settings update, and each model-change
 * event the root handles, rebuilds the item and children and sends a MultiPageDataUpdatedEvent
 * carrying this instance's id. Children come from the private constructor, share the root's
 * controller, color engine and messenger, and hold a fixed item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.Utility;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Immittance.Reporting.TympCompare
{
    [RegisterType(typeof(ITympCompareReportElementVm))]
    [RegisterResource("TympCompare\\TympCompareResources.xaml")]
    public class TympCompareReportElementVm : ViewModelBase, ITympCompareReportElementVm
    {
        private readonly ITympCompareController _tympCompareController;
        private readonly ColorEngine _colorEngine;
        private readonly ValdaVan.Modules.Common.EventProcessingPresentation.Interface.IGUIMessenger _messenger;
        /// <summary>
        /// Ear chosen by the last settings update and reused by HandleEvent; it stays false until
        /// settings arrive.
        /// </summary>
        private bool _isLeft;

        public TympCompareData CurrentItem
        {
            get { return GetValue<TympCompareData>("CurrentItem"); }
            set { SetValue("CurrentItem", value); }
        }

        public TympCompareData EmptyItem
        {
            get { return GetValue<TympCompareData>("EmptyItem"); }
            private set { SetValue("EmptyItem", value); }
        }

        public bool ShowEmptyElement
        {
            get { return GetValue<bool>("ShowEmptyElement"); }
            set { SetValue("ShowEmptyElement", value); }
        }

        public Guid InstanceId { get; private set; }
        
        public TympCompareReportElementVm(ITympCompareController tympCompareController, ValdaVan.Modules.Common.EventProcessingPresentation.Interface.IGUIMessenger messenger)
        {
            InstanceId = Guid.NewGuid();
            Children = new List<IMultipageReportElement>();

            _tympCompareController = tympCompareController;
            _messenger = messenger;
            _colorEngine = new ColorEngine();

            // Only this constructor registers, so only root instances react to model changes.
            _messenger.Register<ModelContentChangedEvent<TympId>>(this, HandleEvent);

            // The empty item uses a null test and fixed ticks from -0.5 to 1.5 in steps of 0.25,
            // nine in all, with the color engine's first background.
            EmptyItem = new TympCompareData(null, new LineShape(CurveTypes.Linear), new Size(0, 0), new DoubleCollection { -0.5, -0.25, 0, 0.25, 0.5, 0.75, 1, 1.25, 1.5 }, _colorEngine.GetFirstBackground(), new DateTime());
        }

        /// <summary>
        /// Child constructor: it does no messenger registration and creates no EmptyItem, so a
        /// child only shows the data passed in.
        /// </summary>
        private TympCompareReportElementVm(TympCompareReportElementVm parent, TympCompareData data)
        {
            Parent = parent;
            CurrentItem = data;
            InstanceId = Guid.NewGuid();
            Children = new List<IMultipageReportElement>();

            _tympCompareController = parent._tympCompareController;
            _colorEngine = parent._colorEngine;
            _messenger = parent._messenger;
        }
        
        public void ShowMyselfAsEmpty()
        {
            ShowEmptyElement = true;
        }
        
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var sideString = settings.GetStringSetting(TympCompareDefinitionProvider.SideKey);
            // The stored side string is mapped to an ear, and any result other than Left counts as
            // not left.
            var isLeft = (new ReportingCommon().StringToEar(sideString) == Ear.Left);

            _isLeft = isLeft;
            // EmptyItem is null on children.
            if (EmptyItem != null)
            {
                EmptyItem.SetEar(isLeft);
            }

            SetCurrentItemAndChildren(isLeft);
        }

        private void SetCurrentItemAndChildren(bool isLeft)
        {
            // Each test comes paired with its read model; the first pair feeds CurrentItem and the
            // rest become children.
            var testsAndModels = _tympCompareController.GetTympsAndModels(isLeft); 
            SetCurrentItem(testsAndModels);
            Children = GetChildrenFromTests(testsAndModels);
            //Ensure that the parent asks for more each time data changes
            _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
        }

        private void SetCurrentItem(List<Tuple<ITympTest, ITympReadModel>> testsAndModels)
        {
            // No tests means no current item; the empty look is only forced outside the host named
            // by IsInUseByZalrivio.
            if(testsAndModels.Any() == false)
            {
                CurrentItem = null;
                if(AppInfoUtil.IsInUseByZalrivio == false)
                {
                    ShowMyselfAsEmpty();
                }
                return;
            }

            ShowEmptyElement = false;

            var allTests = testsAndModels.GetFirstItems().ToList();
            // Scales come from all tests, not just the first, so graphs with the same probe tone
            // frequency look up the same tick entry by that frequency.
            var scales = FindScales(allTests);

            var test = testsAndModels.First().Item1;
            var shape = GetShape(test);
            var ticks = scales[test.ProbeToneFrequency];
            var readModel = testsAndModels.First().Item2;
            var background = _colorEngine.GetBackGround(readModel.MeasurementId);
            // Read before CurrentItem is replaced, so the new graph takes the size cached by the
            // previous item's graph, or 0 by 0 if there was none.
            var currentGraphSize = GetCurrentGraphSize();
            
            CurrentItem = new TympCompareData(test, shape, currentGraphSize, ticks, background, readModel.DateOfMeasurement);
        }

        private Size GetCurrentGraphSize()
        {
            if(CurrentItem == null || CurrentItem.TympGraphTc == null)
            {
                return new Size(0, 0);
            }
            return CurrentItem.TympGraphTc.CachedSize;
        }

        private List<IMultipageReportElement> GetChildrenFromTests(List<Tuple<ITympTest, ITympReadModel>> allTestsAndModels)
        {
            // With one test everything is in CurrentItem; four tests, for example, give three
            // children built from items 1 to 3.
            if(allTestsAndModels.Count < 2)
            {
                return new List<IMultipageReportElement>();
            }

            var listToReturn = new List<IMultipageReportElement>();

            var allTests = allTestsAndModels.GetFirstItems().ToList();
            var scales = FindScales(allTests);

            foreach (var testAndModel in allTestsAndModels.GetRange(1, allTestsAndModels.Count - 1))
            {
                var test = testAndModel.Item1;
                var readModel = testAndModel.Item2;
                var shape = GetShape(test);
                var scale = scales[test.ProbeToneFrequency];
                // Children get a 0 by 0 graph size and, like the root, a background looked up from
                // the read model's measurement id.
                var color = _colorEngine.GetBackGround(readModel.MeasurementId);

                var childData = new TympCompareData(test, shape, new Size(0, 0), scale, color, readModel.DateOfMeasurement);

                var child = new TympCompareReportElementVm(this, childData);
                listToReturn.Add(child);
            }
            return listToReturn;
        }

        private void HandleEvent(ModelContentChangedEvent<TympId> ev)
        {
            // Events are ignored inside the host named by IsInUseByZalrivio and on children, so
            // only a root outside that host rebuilds.
            if(AppInfoUtil.IsInUseByZalrivio)
            {
                return;
            }
            if(Parent != null)
            {
                return;
            }
            // Backgrounds are reset and the controller's tests reloaded, with true and then false,
            // before the element is rebuilt for the stored ear.
            _colorEngine.Clear();
            _tympCompareController.RemoveAllTymps();
            _tympCompareController.AddTymps(true);
            _tympCompareController.AddTymps(false);

            SetCurrentItemAndChildren(_isLeft);
        }

        /// <summary>
        /// Builds the tick dictionary through TympGuiCalculator from each test's probe tone,
        /// baseline and curve.
        /// </summary>
        private Dictionary<int, DoubleCollection> FindScales(List<ITympTest> tests)
        {
            var util = new TympGuiCalculator();
            var testInfoList = tests.Select(GetInfo);
            var scales = util.FindScales(testInfoList);

            return scales;
        }

        private LineShape GetShape(ITympTest test)
        {
            var util = new TympGuiCalculator();
            var info = GetInfo(test);
            return util.GetShape(info, test.Ear);
        }

        private static TympTestInfo GetInfo(ITympTest test)
        {
            return new TympTestInfo(test.ProbeToneFrequency, test.OriginalDerivedValues.Baseline, test.Curve);
        }

        /// <summary>
        /// The minimum size is 70 by 70 and the original size is 310 by 310, because each width
        /// mirrors its height.
        /// </summary>
        public double MinHeight { get { return 70; }}
        public double MinWidth { get { return MinHeight; } }
        public double OriginalHeight { get { return 310; } }
        public double OriginalWidth { get { return OriginalHeight; } }
        public string DisplayName { get { return Resource.TympCompareElementName; } }
        public double ActualHeight
        {
            get { return GetValue<double>("ActualHeight"); }
            set { SetValue("ActualHeight", value); }
        }
        
        /// <summary>
        /// Removes every messenger subscription of this instance before the base teardown.
        /// </summary>
        public override void Teardown()
        {
            _messenger.Unregister(this);
            base.Teardown();
        }

        public IMultipageReportElement Parent { get; private set; }
        public ICollection<IMultipageReportElement> Children { get; private set; }
    }
}
