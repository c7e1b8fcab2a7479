/*
 * Shows Y-recorder (monitor) reflex curves for the selected ear in three places: a result table
 * with one row per stored curve, a graph that draws the selected curve as a time-versus-deflection
 * polyline, and a tymp graph fed by a graph updater. Messenger events about settings, view options
 * and the reflex curve lifecycle lead into UpdateUI. UpdateUI reads the current reflex model from
 * the controller, syncs the table, picks a curve and redraws the graph. User actions on the graph
 * (delete one, delete all, swap ear) go the other way: they make the model editable and send
 * commands over the messenger, and the events that follow refresh the view. The y-axis unit string
 * depends on the probe tone of the selected curve, and the y-axis ticks depend on the monitor
 * deflection scale view option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.BinarySerializer;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.Presentation.Reflex;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.UIElements.YMonitoring;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Windows.Media;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.Immittance.Presentation.Monitoring
{
    [RegisterType(typeof(IMonitorVM))]
    [RegisterResource("TMResources.xaml")]
    public class MonitorVM : ReflexViewModelBase, IMonitorVM, IDependency
    {
        /// <summary>
        /// Used both to register for incoming events and to send the delete and swap-ear commands.
        /// </summary>
        private IGUIMessenger _messenger;

        /// <summary>
        /// Settings objects fetched once from the repository by model id in the constructor, cast
        /// to their interfaces and kept for the view model's lifetime.
        /// </summary>
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private readonly IGeneralViewOptions _generalViewOptions;
        private readonly ITympScreeningViewOptions _tympScreeningViewOptions;
        /// <summary>
        /// Supplies the current reflex model read in UpdateUI and GetSelectedProbeTone, and the
        /// model id put on outgoing commands.
        /// </summary>
        private readonly IReflexController _reflexController;
        private readonly IMonitorViewOptions _monitorViewOptions;
        /// <summary>
        /// Runs no setup, so the fields and graph view models stay unset.
        /// </summary>
        protected MonitorVM() {}

        public MonitorVM(IGUIMessenger messenger,
            ISettingsRepository measurementSettingsRepository, 
            IReflexController reflexRepository, 
            IYMonitorTympGraphUpdater tympGraphUpdater,
            IOnlineValues onlineValues,
            IDeviceDetailsProvider deviceDetailsProvider) : base(messenger, measurementSettingsRepository,onlineValues, deviceDetailsProvider)
        {
            _messenger = messenger;
            _generalMeasurementSettings = (IGeneralMeasurementSettings)measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _generalViewOptions = (IGeneralViewOptions) measurementSettingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);
            _tympScreeningViewOptions = (ITympScreeningViewOptions) measurementSettingsRepository.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
            _monitorViewOptions = (IMonitorViewOptions) measurementSettingsRepository.GetSettings(MonitorViewOptionModelId.UniqueId);

            // Graph user actions are wired to handlers that turn them into messenger commands.
            YMonGraphVm = new YMonGraphVM();
            YMonGraphVm.DeleteGraphEvent += HandleDeleteGraphEvent;
            YMonGraphVm.DeleteGraphsEvent += HandleDeleteGraphsEvent;
            YMonGraphVm.SwapEarEvent += HandleSwapEarEvent;

            YMonResultTableVm = new YMonResultTableVM();
            // Only a change of SelectedResult is acted on; see the handler.
            YMonResultTableVm.PropertyChanged += YMonResultTableVm_PropertyChanged;
            
            // Registered with the updater as a target; the pressure scale choice comes from the
            // tymp screening view options.
            TympGraphVm = new TympGraphVm(_tympScreeningViewOptions.UseDefaultPressureScale,false,true,true,"YRecorder");
            tympGraphUpdater.AddTarget(TympGraphVm);

            // The first unit string uses the general probe tone because no result is selected yet.
            // UpdateYUnit later switches to the selected curve's probe tone.
            YMonGraphVm.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit,
                                                          _generalMeasurementSettings.ProbeToneFrequency);
            UpdateYAxis();

            ShowMonitorMeasurementSettings = false;

            // Must be assigned before UpdateUI below, which reads the current model through it.
            _reflexController = reflexRepository;

            SelectedEar = _generalMeasurementSettings.Ear;
            CurrentProbeToneFrequencyMonitor = _generalMeasurementSettings.ProbeToneFrequency;
            // Registration comes before the first UpdateUI, which fills the table and graph from
            // whatever model is already current.
            SetupMessenger();

            UpdateUI();
        }

        private void SetupMessenger()
        {
            // Each event type is routed to its own HandleEvent overload by the generic type
            // argument.
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this,HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this,HandleEvent);
            _messenger.Register<DataModelUpdatedEvent<ReflexId, DateTime, List<IxbeVel.Immittance.DataModel.Interface.Reflex.ReflexTest>>>(this, HandleEvent);
            _messenger.Register<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
            _messenger.Register<ReflexCurveInitializedEvent>(this,HandleEvent);
            _messenger.Register<ReflexCurveAbortedEvent>(this,HandleEvent);
            _messenger.Register<ReflexPointsStoredEvent>(this,HandleEvent);
            _messenger.Register<ReflexCurveCompletedEvent>(this,HandleEvent);
            _messenger.Register<ReflexCurvesDataReceivedEvent>(this,HandleEvent);
            _messenger.Register<ReflexCurveDeleteEvent>(this,HandleEvent);
            _messenger.Register<ReflexCurveEarSwappedEvent>(this,HandleEvent);
            _messenger.Register<MonitorViewOptionsUpdatedEvent>(this, HandleEvent);
        }

        private void YMonResultTableVm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A new selection can have a different probe tone, so the unit string is recomputed
            // before the axis and graph are redrawn for that curve. A null selection passes null,
            // and UpdateUI falls back to the last curve.
            if (e.PropertyName != "SelectedResult") return;
            UpdateYUnit();
            UpdateYAxis();
            UpdateUI(YMonResultTableVm.SelectedResult?.CurveNumber);
        }

        #region Property Methods

        public YMonGraphVM YMonGraphVm { get; protected set; }

        public YMonResultTableVM YMonResultTableVm { get; protected set; }

        public TympGraphVm TympGraphVm { get => GetValue<TympGraphVm>(); set => SetValue(value); }
        public int CurrentProbeToneFrequencyMonitor { get => GetValue<int>(); protected set => SetValue(value); }
        public bool ShowMonitorMeasurementSettings { get => GetValue<bool>(); set => SetValue(value); }

        #endregion
        
        #region Handle events for graphs
        private void HandleEvent(MonitorViewOptionsUpdatedEvent ev)
        {
            // Only a message that carries a new deflection scale changes the axis ticks.
            if (ev.GetDeflectionScale() != null)
            {
                UpdateYAxis();
            }
        }
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            // An ear change refilters the table and graph to that ear's curves.
            if (ev.HasNewEar())
            {
                SelectedEar = ev.GetEar();
                UpdateUI();
            }

            // Skipped when the probe tone is unchanged. UpdateYUnit still prefers the selected
            // curve's probe tone, so the new general value only shows when no matching curve is
            // selected.
            if (ev.HasNewProbeTone() && CurrentProbeToneFrequencyMonitor != ev.GetProbeTone())
            {
                CurrentProbeToneFrequencyMonitor = ev.GetProbeTone();
                UpdateYUnit();
                UpdateYAxis();
            }
        }
        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // Only the unit string depends on this option; the axis ticks do not.
            if (ev.GetUnit() != null)
            {
                UpdateYUnit();
            }
        }
        private void HandleEvent(ReflexCurveDeleteEvent ev)
        {
            // Events for other reflex types are ignored here.
            if (ev.ReflexType != ReflexType.YRecorder)
            {
                return;
            }

            UpdateUI();
        }
        private void HandleEvent(ReflexCurveEarSwappedEvent ev)
        {
            if (ev.ReflexType != ReflexType.YRecorder)
            {
                return;
            }

            // Passes the swapped test id so that it stays selected. If that id no longer matches a
            // test of the selected ear, the graph falls back to the last curve of that ear.
            UpdateUI(ev.TestId);
        }
        private void HandleEvent(DataModelUpdatedEvent<ReflexId, DateTime, List<IxbeVel.Immittance.DataModel.Interface.Reflex.ReflexTest>> dataUpdatedEvent)
        {
            UpdateUI();
        }

        private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            UpdateUI();
        }

        private void HandleEvent(ReflexCurveInitializedEvent ev)
        {
            if (ev.ReflexType == ReflexType.YRecorder)
            {
                UpdateUI();
                // The monitor measurement settings are shown while a Y-recorder curve is being
                // recorded. They are hidden again on completion or abort.
                ShowMonitorMeasurementSettings = true;
            }
        }

        private void HandleEvent(ReflexPointsStoredEvent ev)
        {
            if (ev.ReflexType == ReflexType.YRecorder)
            {
                // Passing the test id keeps the curve being recorded selected while its points
                // arrive.
                UpdateUI(ev.TestId);
            }
        }

        private void HandleEvent(ReflexCurveCompletedEvent ev)
        {
            if (ev.ReflexType == ReflexType.YRecorder)
            {
                UpdateUI(ev.TestId);
                ShowMonitorMeasurementSettings = false;
            }
        }

        private void HandleEvent(ReflexCurveAbortedEvent ev)
        {
            if (ev.ReflexType==ReflexType.YRecorder)
            {
                UpdateUI(ev.TestId);
                ShowMonitorMeasurementSettings = false;
            }
        }

        private void HandleEvent(ReflexCurvesDataReceivedEvent ev)
        {
            UpdateUI();
        }

        private void HandleDeleteGraphEvent(object sender, ReflexCurveArgs e)
        {
            // The model is made editable before its id is read, so the command targets the id
            // returned afterwards.
            _reflexController.EnsureEditableModel();
            IReflexTest curve = (IReflexTest) e.CurveTag;
            ReflexId modelId = _reflexController.GetCurrentModelId();

            // A graph with no curve tag sends nothing.
            if (curve!=null)
            {
                var command = new ReflexCurveDeleteCommand(new TransactionId(), modelId, curve.TestId, curve.ReflexType);
                _messenger.Send(command);
            }
        }

        private void HandleDeleteGraphsEvent(object sender, EventArgs e)
        {
            _reflexController.EnsureEditableModel();
            ReflexId modelId = _reflexController.GetCurrentModelId();
            // Uses -1 as the test id in place of a single curve's id, together with the Y-recorder
            // type.
            var command = new ReflexCurveDeleteCommand(new TransactionId(), modelId,-1, ReflexType.YRecorder);
            _messenger.Send(command);
        }

        private void HandleSwapEarEvent(object sender, ReflexCurveArgs e)
        {
            _reflexController.EnsureEditableModel();
            ReflexId modelId = _reflexController.GetCurrentModelId();
            IReflexTest curve = (IReflexTest) e.CurveTag;
            // The reflex type is fixed to Y-recorder rather than taken from the curve.
            var command = new ReflexCurveSwapEarCommand(new TransactionId(), modelId, curve.TestId, ReflexType.YRecorder);
            _messenger.Send(command);
        }

        #endregion

        private void UpdateUI(int? selectCurve = null)
        {
            //Dependent on the selected ear and the currently selected YResult as 
            //well as the result table being newly updated.
            IReflexReadModel currentModel = _reflexController.GetCurrentModel();

            if (currentModel != null)
            {
                // This is a deferred query that keeps only Y-recorder tests of the selected ear.
                // It is re-run against the model each time it is enumerated below.
                var tests = currentModel.Tests.Where(t => ((IReflexTest)t).ReflexType == ReflexType.YRecorder && t.Ear == SelectedEar);
                UpdateResultTable(tests);

                // The default curve is the last listed test, or null when the ear has none.
                IReflexTest curveToShow = tests.LastOrDefault();

                // select curve if id is given
                if (selectCurve != null)
                {
                    // An explicit curve id takes priority over the default last curve.
                    YMonResultTableVm.SetSelectedResult((int) selectCurve);
                }
                else if (curveToShow != null)
                {
                    YMonResultTableVm.SetSelectedResult(curveToShow.TestId);
                }

                // The graph follows the table's selection only if it matches a test of this ear;
                // otherwise the last test is drawn. Example: with tests 3 and 5, selection 3 draws
                // curve 3, and a selection with no matching test draws curve 5.
                if (YMonResultTableVm.SelectedResult != null)
                {
                    int currentCurve = YMonResultTableVm.SelectedResult.CurveNumber;
                    var curve = tests.FirstOrDefault(t => t.TestId == currentCurve);

                    if (curve != null)
                    {
                        curveToShow = curve;
                    }
                }
                
                // Also called with null, which clears the graph.
                UpdateGraph(curveToShow);

                if (curveToShow != null)
                {
                    // Editing is allowed only when a curve is shown and the model is not
                    // read-only.
                    YMonGraphVm.DataEditable = !currentModel.IsReadOnly;
                }
                else
                {
                    YMonGraphVm.DataEditable = false;
                }               
            }
            else
            {
                // With no current model the graph is made non-editable, and the table and graph
                // are left as they were.
                YMonGraphVm.DataEditable = false;
            }
        }

        private void UpdateResultTable(IEnumerable<IReflexTest> tests)
        {
            // Syncs the table rows to the tests by curve number instead of rebuilding, so existing
            // row objects are kept.
            int[] testIds = tests.Select(t => t.TestId).ToArray();
            int[] trackedIds = YMonResultTableVm.Measurements.Select(m => m.CurveNumber).ToArray();

            // Delete changed or deleted
            Array.ForEach(trackedIds.Except(testIds).ToArray(), r => { YMonResultTableVm.Measurements.Remove(YMonResultTableVm.Measurements.First(m => m.CurveNumber == r)); });
            
            // Add new curves
            foreach (var curveNum in testIds.Except(trackedIds))
            {
                // Single relies on test ids being unique among the filtered tests.
                IReflexTest curve = tests.Single(t => t.TestId == curveNum);
                var curvePoint = curve.Curve.LastOrDefault();
                // Duration is the time of the last curve point, or 0 for a curve with no points.
                double d = curvePoint?.Time ?? 0;
                YMonResultTableVm.Measurements.Add(new YMonResultColumnVM {CurveNumber = curve.TestId, Duration = d,
                                              IsLeft = curve.Ear == IxbeVel.Immittance.Interface.Ear.Left });
            }

            // Update number so that they stay, always add at the end
            int testNr = 1;
            // Numbers the rows 1..n in ascending test id order, whatever the table order. Example:
            // ids 4, 7 and 9 become 1, 2 and 3; after 7 is removed, 9 becomes 2.
            foreach (var test in tests.OrderBy((x) => x.TestId))
            {
                var dataTemp = YMonResultTableVm.Measurements.Single(m => m.CurveNumber == test.TestId);

                var curvePoint = test.Curve.LastOrDefault();
                double d = curvePoint?.Time ?? 0;

                // Duration is written only when it changed, while ear and number are always
                // reassigned.
                if (d != dataTemp.Duration)
                {
                    dataTemp.Duration = d;
                }

                dataTemp.IsLeft = test.Ear == IxbeVel.Immittance.Interface.Ear.Left;
                dataTemp.TestNumber = testNr;
                testNr++;
            }
        }

        /* Update YMonitorGraph with the selected curve (tag in Graph is null if it's not updated to current curve settings) */ 

        private void UpdateGraph(IReflexTest test)
        {
            // The tag is set before the null check, so a missing curve leaves a null tag. The
            // single-delete handler treats a null tag as nothing to delete.
            YMonGraphVm.CurveTag = test;
            YMonGraphVm.ClearShapes();

            if (test == null)
                return;
            
            // A single polyline, blue for the left ear and red for any other ear value.
            LineShape line = new LineShape(CurveTypes.Polyline);

            // Draws in Left or right ear color
            Brush ShapeColor = Brushes.Blue;
            if (test.Ear != Immittance.Interface.Ear.Left)
            {
                ShapeColor = Brushes.Red;
            }

            line.SetFormatting(ShapeColor, 2, 0, null);
            YMonGraphVm.AddShape(line);
            
            // List of curve points that will make up the line
            List<ISymbol> points = new List<ISymbol>();
            foreach (var pt in test.Curve)
            {
                // Each point maps time to x and deflection to y.
                points.Add(new ImmittanceShapeSymbol(pt.Time, pt.Deflection));
            }

            // Set line equal to retrieved points
            line.SetLine(points);
        }

        private void UpdateYUnit()
        {
            // Uses the probe tone of the selected curve when there is one, otherwise the general
            // setting. A null unit option falls back to the default unit.
            int probeTone = GetSelectedProbeTone();
            YMonGraphVm.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit, probeTone);
        }

        
        
        private int GetSelectedProbeTone()
        {
            // Starts from the general probe tone. It is overridden only when the selected row
            // matches a Y-recorder test of the current model, whatever that test's ear.
            int probeTone = GeneralMeasurementSettings.ProbeToneFrequency;

            if (YMonResultTableVm.SelectedResult != null)
            {
                var currentModel = _reflexController.GetCurrentModel();

                if (currentModel != null && currentModel.Tests.Count > 0)
                {
                    var test = currentModel.Tests
                                            .FirstOrDefault(
                                                 x =>
                                                     x.ReflexType == ReflexType.YRecorder &&
                                                     x.TestId == YMonResultTableVm.SelectedResult.CurveNumber);

                    if (test != null)
                    {
                        probeTone = test.ProbeToneFrequency;
                    }
                }
            }

            return probeTone;
        }

        private void UpdateYAxis()
        {
            // The same tick set is applied to both the monitor graph and the live reflex graph, so
            // the two share a y scale.
            var yAxis = GetYAxis(_monitorViewOptions.DeflectionScale);

            YMonGraphVm.UpdateYAxis(yAxis);
            ReflexLiveGraphVm.UpdateYAxis(yAxis);
        }

        /*
         * Divide scale into 7 points of scale
         */
        private DoubleCollection GetYAxis(double viewOptionValue)
        {
            // Makes seven evenly spaced ticks from -scale to +scale. Example: scale 6 gives step 2
            // and ticks -6, -4, -2, 0, 2, 4, 6; scale 0 gives seven zeros.
            double axisStep = viewOptionValue / 3;
            List<double> yaxis = new List<double>();
            for (int i = -3; i < 4; i++)
            {
                yaxis.Add(axisStep*i);
            }
            return new DoubleCollection(yaxis);
        }    
    }
}
