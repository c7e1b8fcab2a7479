/*
 * Presents the reflex latency screen: it holds the current reflex and tymp read models, draws the
 * selected ear's newest latency curve on a decay graph, and shows the manual and live stimulus and
 * probe-tone settings. The constructor reads the settings, loads both models, builds the graphs
 * and the result updater, and only then subscribes to messenger events, so no handler is
 * registered before the graphs exist. Each event goes to a HandleEvent overload that refreshes a
 * model, redraws the curve, recomputes results through LatencyResultUpdater or sets the measuring
 * flag. Dragging the half-deflection marker sends a set-deflection-times command, and the marker
 * is placed when the matching event comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Decay;
using IxbeVel.Immittance.UIElements.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [RegisterType(typeof(ILatencyVm))]
    [RegisterResource("TMResources.xaml")]
    public class LatencyVM : ReflexViewModelBase, ILatencyVm
    {
        /// <summary>
        /// Leaves every field, graph and setting unset; UpdateReflexGraph then returns early
        /// because DecayGraphVm is null.
        /// </summary>
        protected LatencyVM()
        {
        }
        
        public LatencyVM(IGUIMessenger messenger, IReflexController reflexController,
            ITympController tympController, ISettingsRepository measurementSettingsRepository,
            IOnlineValues onlineValues, IDeviceDetailsProvider deviceDetailsProvider, ILatencyTympGraphUpdater tympGraphUpdater)
            : base(messenger, measurementSettingsRepository, onlineValues, deviceDetailsProvider)
        {
            _reflexController = reflexController;
            _tympController = tympController;
            _messenger = messenger;
            // The three settings objects are cast from the repository by model id and kept for the
            // view model's lifetime; the handlers below only read from them.
            _generalViewOptions = (IGeneralViewOptions)measurementSettingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);
            _reflexLatencyMeasurementSettings = (IReflexLatencyMeasurementSettings)measurementSettingsRepository.GetSettings(ReflexLatencyMeasurementSettingsModelId.UniqueId);
            _tympScreeningViewOptions = (ITympScreeningViewOptions)measurementSettingsRepository.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
            
            // The displayed settings start from the stored manual latency settings and the general
            // probe tone; later changes arrive through the settings-updated events.
            ProbeToneFrequency = GeneralMeasurementSettings.ProbeToneFrequency;
            StimulusOutput = _reflexLatencyMeasurementSettings.ManualStimulusOutput;
            ReflexSignalType = _reflexLatencyMeasurementSettings.ManualSignalType;

            // Both models are loaded here because the graph and result code reads _reflexModel and
            // the tymp handlers compare against _tympModel.
            UpdateReflexModel(_reflexController.GetCurrentModelId());
            UpdateTympModel(_tympController.GetCurrentModelId());
            
            // The tymp graph is only handed to the injected updater as a target; no handler in
            // this class writes to it, so its content comes from that updater.
            TympGraphVmInLatency = new TympGraphVm(_tympScreeningViewOptions.UseDefaultPressureScale, 
                false, true, true, "Latency");
            tympGraphUpdater.AddTarget(TympGraphVmInLatency);
            
            DecayGraphVm = new DecayGraphVM();
            // The decay axis spans -0.15 to 0.05 with ticks every 0.05, five ticks in all.
            DecayGraphVm.YMin = -0.15;
            DecayGraphVm.YMax = 0.05;
            DecayGraphVm.UpdateYAxis(new DoubleCollection(new[] { -0.15, -0.1, -0.05, 0.0, 0.05 }));
            // Falls back to the default unit when the view options hold no unit, and pairs the
            // unit with the probe tone to form the axis label.
            DecayGraphVm.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit != null ? _generalViewOptions.Unit.Value : DefaultValueConstants.DefaultUnit, GeneralMeasurementSettings.ProbeToneFrequency);
            LatencyResultUpdater = new LatencyResultUpdater();
            // Subscribed after DecayGraphVm exists, so a threshold change from the updater can
            // redraw the curve at once.
            LatencyResultUpdater.SelectedThresholdChangedEvent += LatencyResultUpdater_SelectedThresholdChangedEvent;
            StimulusLevel = _reflexLatencyMeasurementSettings.ManualStimulusLevel;

            // Runs last so no event can reach a handler before the models, graphs and result
            // updater are set.
            SetupMessenger();
        }

        [ExcludeFromCodeCoverage]
        private void LatencyResultUpdater_SelectedThresholdChangedEvent(object sender, EventArgs e)
        {
            UpdateReflexGraph();
        }

        /// <summary>
        /// Each Register call picks the HandleEvent overload whose parameter type matches the
        /// generic event type, so adding an event type needs both a line here and a matching
        /// overload.
        /// </summary>
        private void SetupMessenger()
        {
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexLatencyMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>>>(this, HandleEvent);
            _messenger.Register<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
            _messenger.Register<ReflexCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<ReflexPointsStoredEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveAbortedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurvesDataReceivedEvent>(this, HandleEvent);
            _messenger.Register<DataModelUpdatedEvent<TympId, DateTime, List<TympTest>>>(this, HandleEvent);
            _messenger.Register<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            _messenger.Register<TympCurveDeletedEvent>(this, HandleEvent);
            _messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveSetDeflectionTimesEvent>(this, HandleEvent);
        }
        
        #region UI elements

        /// <summary>
        /// Stored through the base class's keyed GetValue/SetValue, whose string keys match the
        /// property names; the other bound properties follow the same pattern.
        /// </summary>
        public DecayGraphVM DecayGraphVm
        {
            get { return GetValue<DecayGraphVM>("DecayGraphVm"); }
            protected set { SetValue("DecayGraphVm", value); }
        }
        
        public TympGraphVm TympGraphVmInLatency
        {
            get => GetValue<TympGraphVm>("TympGraphVmInLatency");
            set => SetValue("TympGraphVmInLatency", value);
        }
        
        public double StimulusLevel
        {
            get
            {
                return GetValue<double>("StimulusLevel");
            }
            protected set
            {
                SetValue("StimulusLevel", value);
            }
        }

        public StimulusOutput StimulusOutput
        {
            get { return GetValue<StimulusOutput>("StimulusOutput"); }
            protected set { SetValue("StimulusOutput", value); }
        }
        
        /// <summary>
        /// The InLiveGraph properties describe the curve being measured, taken from its measurement
        /// conditions, while the plain ones reflect the stored manual settings.
        /// </summary>
        public StimulusOutput StimulusOutputInLiveGraph
        {
            get { return GetValue<StimulusOutput>("StimulusOutputInLiveGraph"); }
            protected set { SetValue("StimulusOutputInLiveGraph", value); }
        }

        public ReflexSignalType ReflexSignalType
        {
            get { return GetValue<ReflexSignalType>("ReflexSignalType"); }
            protected set { SetValue("ReflexSignalType", value); }
        }

        public string ReflexSignalTypeInLiveGraph
        {
            get { return GetValue<string>("ReflexSignalTypeInLiveGraph"); }
            protected set { SetValue("ReflexSignalTypeInLiveGraph", value); }
        }

        public double ProbeToneFrequency
        {
            get { return GetValue<double>("ProbeToneFrequency"); }
            protected set { SetValue("ProbeToneFrequency", value); }
        }

        public double? ProbeToneFrequencyInLiveGraph
        {
            get { return GetValue<double?>("ProbeToneFrequencyInLiveGraph"); }
            protected set { SetValue("ProbeToneFrequencyInLiveGraph", value); }
        }

        /// <summary>
        /// Plain auto-property, so unlike the keyed properties it raises no change notification
        /// when replaced.
        /// </summary>
        public LatencyResultUpdater LatencyResultUpdater { get; protected set; }
        #endregion

        #region Update methods

        /// <summary>
        /// The id only decides whether to refetch: when no model is held or its id differs, the
        /// controller's current model is loaded, not a model looked up by this id.
        /// </summary>
        private void UpdateReflexModel(ReflexId reflexId)
        {
            // If the selected ID is not same as the current read model updated it!
            if (_reflexModel == null || _reflexModel.ModelId != reflexId)
            {
                _reflexModel = _reflexController.GetCurrentModel();
            }
        }

        private void UpdateTympModel(TympId tympId)
        {
            // If the selected ID is not same as the current read model updated it!
            if (_tympModel == null || _tympModel.ModelId != tympId)
            {
                _tympModel = _tympController.GetCurrentModel();
            }
        }
        
        /// <summary>
        /// Redraws from scratch: shapes are cleared first, and if the selected ear has no latency
        /// test the graph stays empty.
        /// </summary>
        private void UpdateReflexGraph()
        {
            if (DecayGraphVm == null)
                return;

            DecayGraphVm.ClearShapes();

            if (ReflexLatencyTestToShow == null)
                return;
            
            // Markers are set before the line is drawn, so a test with a non-positive
            // half-deflection time loses its marker.
            UpdateDeflectionMarkers(ReflexLatencyTestToShow.HalfDeflectionTime);

            LineShape pointSeries = new LineShape(CurveTypes.Line);
            // Colours the line by the test's ear through _sideBrush with width 2.0; each curve
            // point becomes one symbol at (Time, Deflection).
            pointSeries.SetFormatting(_sideBrush[ReflexLatencyTestToShow.Ear], 2.0, 0.0, null);
            List<ISymbol> points = new List<ISymbol>();
            foreach(var point in ReflexLatencyTestToShow.Curve)
            {
                points.Add(new ImmittanceShapeSymbol(point.Time, point.Deflection, null));
            }
            pointSeries.SetLine(points);
            DecayGraphVm.AddShape(pointSeries);
        }

        /// <summary>
        /// A positive time creates the marker when absent, wiring its moved event once, and moves
        /// it; zero or below removes it. For example 0.25 places the marker at 0.25, and a later
        /// 0.0 removes it.
        /// </summary>
        private void UpdateDeflectionMarkers(double halfDeflection)
        {
            var halfDeflectionMarker = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is VerticalHalfDeflectionMarkerShape) as VerticalHalfDeflectionMarkerShape;

            if (halfDeflection > 0.0)
            {
                if (halfDeflectionMarker == null)
                {
                    halfDeflectionMarker = new VerticalHalfDeflectionMarkerShape();
                    halfDeflectionMarker.MarkerMovedEvent += shape_HalfDeflectionMarkerMovedEvent;
                    DecayGraphVm.MarkerShapes.Add(halfDeflectionMarker);
                }
                halfDeflectionMarker.Value = halfDeflection;
            }
            else
            {
                if (halfDeflectionMarker != null)
                    DecayGraphVm.MarkerShapes.Remove(halfDeflectionMarker);
            }
        }

        [ExcludeFromCodeCoverage]
        private void shape_MaxDeflectionMarkerMovedEvent(object sender, MarkerMoveEventArgs e)
        {
            var graph = DecayGraphVm;

            // Keeps the dragged value inside the visible range, with a floor of 1E-06 when XMin is
            // not positive.
            var min = graph.XMin > 0.0 ? graph.XMin : 1E-06;
            var max = graph.XMax;
            double halfDeflection = -1.0;
            
            var halfDeflectionMarker = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is VerticalHalfDeflectionMarkerShape) as VerticalHalfDeflectionMarkerShape;
            if (halfDeflectionMarker != null)
            {
                halfDeflection = halfDeflectionMarker.Value;
                // Keeps the max marker 0.1 left of the half-deflection marker: with XMin 0, XMax
                // 1, half at 0.4 and a drag to 0.5, max is 0.3 and the value clamps to 0.3.
                max = halfDeflection > 0.1 ? halfDeflection - 0.1 : 1E-06;
            }

            var maxDeflection = Math.Min(Math.Max(min, e.MarkerValue), max);
            // The half-deflection value passed on is the current marker value, or -1.0 when no
            // half-deflection marker exists.
            UpdateHalfLifeTimeInModel(maxDeflection, halfDeflection);
        }

        /// <summary>
        /// Does nothing without a shown test; otherwise sends a command with a fresh transaction
        /// id, the current model id and the test id, and the marker moves only when the
        /// ReflexCurveSetDeflectionTimesEvent handler receives the result.
        /// </summary>
        private void UpdateHalfLifeTimeInModel(double maxDeflection, double halfDeflection)
        {
            if(ReflexLatencyTestToShow == null)
                return;

            var reflexSetDeflectionTimesCommand = new ReflexCurveSetDeflectionTimesCommand(new TransactionId(), _reflexController.GetCurrentModelId(),
                ReflexLatencyTestToShow.TestId, halfDeflection, false);
            _messenger.Send(reflexSetDeflectionTimesCommand);
        }

        [ExcludeFromCodeCoverage]
        private void shape_HalfDeflectionMarkerMovedEvent(object sender, MarkerMoveEventArgs e)
        {
            var graph = DecayGraphVm;

            // The dragged half-deflection is clamped to the visible range; a non-positive XMin
            // gives a floor of 1E-06.
            var min = graph.XMin > 0.0 ? graph.XMin : 1E-06;
            var max = graph.XMax;
            double maxDeflection = -1.0;

            var maxDeflectionMarker = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is VerticalMaxDeflectionMarkerShape) as VerticalMaxDeflectionMarkerShape;
            if (maxDeflectionMarker != null)
            {
                maxDeflection = maxDeflectionMarker.Value;
                // A max marker at 0.0 or above raises the floor to 0.1 past it: with the max
                // marker at 0.2 and a drag to 0.1, the value clamps to 0.3.
                min = maxDeflection >= 0.0 ? maxDeflection + 0.1 : 1E-06;
            }

            // Without a max marker, a drag past XMax 2.0 to 2.5 yields 2.0, and a drag to -0.3
            // yields 1E-06.
            var halfDeflection = Math.Min(Math.Max(min, e.MarkerValue), max);
            UpdateHalfLifeTimeInModel(maxDeflection, halfDeflection);
        }

        /// <summary>
        /// Picks the last latency-curve test for the selected ear, so a newer measurement on that
        /// ear replaces the older one on the graph; null when the model has no test list or no
        /// match.
        /// </summary>
        private IReflexTest ReflexLatencyTestToShow
        {
            get
            {
                if (_reflexModel.Tests == null)
                    return null;

                return _reflexModel.Tests.LastOrDefault(t => t.ReflexType == ReflexType.LatencyCurve && t.Ear == SelectedEar);
            }
        }

        public bool IsMeasuring
        {
            get { return GetValue<bool>("IsMeasuring"); }
            protected set { SetValue("IsMeasuring", value); }
        }
        /// <summary>
        /// Ignores other reflex types; otherwise re-reads the controller's current model and passes
        /// all of its reflex tests, not only latency ones, to the result updater.
        /// </summary>
        private void UpdateLatencyResults(ReflexType reflexType)
        {
            if (reflexType != ReflexType.LatencyCurve)
                return;

            IReflexReadModel readModel = _reflexController.GetCurrentModel();
            this.LatencyResultUpdater.UpdateReflexResults(readModel.ReflexTests.ToList());
        }

        #endregion

        #region Event handlers

        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            // A new ear changes which test ReflexLatencyTestToShow returns, so results and the
            // graph are refreshed together.
            if (ev.HasNewEar())
            {
                SelectedEar = ev.GetEar();
                IReflexReadModel readModel = _reflexController.GetCurrentModel();
                this.LatencyResultUpdater.UpdateReflexResults(readModel.ReflexTests.ToList());
                UpdateReflexGraph();
            }
            
            // Only the label changes on a new probe tone; the curve itself is not redrawn.
            if (ev.HasNewProbeTone())
            {
                ProbeToneFrequency = ev.GetProbeTone();
                DecayGraphVm.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit != null ? _generalViewOptions.Unit.Value : DefaultValueConstants.DefaultUnit, GeneralMeasurementSettings.ProbeToneFrequency);
            }
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // A null unit means the event carries no unit change, so the label keeps its current
            // unit.
            var unit = ev.GetUnit();
            if (unit != null)
                DecayGraphVm.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(unit.Value, GeneralMeasurementSettings.ProbeToneFrequency);
        }

        private void HandleEvent(ReflexLatencyMeasurementSettingsUpdatedEvent ev)
        {
            // Each setting is applied only when the event carries it; null fields leave the
            // current value in place.
            var stimLevel = ev.GetManualStimulusLevel();
            if (stimLevel != null)
            {
                StimulusLevel = stimLevel.Value;
            }
            
            var stimOutput = ev.GetManualStimulusOutput();
            if (stimOutput != null)
            {
                StimulusOutput = stimOutput.Value;
            }
            
            var signalType = ev.GetManualSignalType();
            if (signalType != null)
            {
                ReflexSignalType = signalType.Value;
            }
        }
        
        /// <summary>
        /// Refreshes model, graph and results in that order, since the graph and the results read
        /// the refreshed model.
        /// </summary>
        private void HandleEvent(DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>> ev)
        {
            UpdateReflexModel(ev.AggregateId);
            UpdateReflexGraph();
            UpdateLatencyResults(ReflexType.LatencyCurve);
        }

        /// <summary>
        /// Unlike a data update, switching the active model redraws the graph but does not
        /// recompute results.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            UpdateReflexModel(ev.AggregateId);
            UpdateReflexGraph();
        }

        private void HandleEvent(ReflexCurveInitializedEvent ev)
        {
            if (ev.ReflexType != ReflexType.LatencyCurve)
                return;

            // The live-graph labels come from the measurement conditions of the curve being started.
            {
                // Casts the probe tone to double for the nullable live-graph label.
                ProbeToneFrequencyInLiveGraph = (double)ev.ReflexMeasCond.ProbeToneFrequency;
                StimulusOutputInLiveGraph = ev.ReflexMeasCond.StimulusOutput;
                ReflexSignalTypeInLiveGraph = EnumUtil.ReflexSignalTypeToString(ev.ReflexMeasCond.StimulusType);
            }

            // Measuring is flagged before the results and current reflex are set, and the graph is
            // redrawn last so a previous curve of that ear is shown until points arrive.
            IsMeasuring = true;
            UpdateLatencyResults(ev.ReflexType);
            this.LatencyResultUpdater.SetCurrentReflex(ev.ReflexMeasCond.StimulusType, ev.ReflexMeasCond.StimulusOutput, 
                ev.ReflexMeasCond.ProbeToneFrequency, ev.Ear);
            UpdateReflexGraph();
        }

        private void HandleEvent(ReflexPointsStoredEvent ev)
        {
            if (ev.ReflexType == ReflexType.LatencyCurve)
            {
                // Each stored batch of latency points redraws the whole curve.
                UpdateReflexGraph();
            }
        }

        private void HandleEvent(ReflexCurveCompletedEvent ev)
        {
            if (ev.ReflexType != ReflexType.LatencyCurve)
                return;

            if (ReflexLatencyTestToShow != null)
            {
                UpdateLatencyResults(ev.ReflexType);
                UpdateReflexGraph();
                // After a completed curve a deflection-times command is sent for the shown test
                // with its own half-deflection time; the first argument is not passed on, so the
                // 1.0 has no effect on the command.
                UpdateHalfLifeTimeInModel(1.0, ReflexLatencyTestToShow.HalfDeflectionTime);
            }

            // Measuring ends even when no test for the selected ear exists.
            IsMeasuring = false;
        }

        private void HandleEvent(ReflexCurveSetDeflectionTimesEvent ev)
        {
            if (ev.ReflexType != ReflexType.LatencyCurve)
                return;

            // Places the markers from the returned half-deflection time and recomputes results;
            // the curve line is not redrawn.
            UpdateDeflectionMarkers(ev.HalfDeflectionTime);
            UpdateLatencyResults(ev.ReflexType);
        }

        private void HandleEvent(ReflexCurveAbortedEvent ev)
        {
            // An aborted latency curve only clears the measuring flag; the graph keeps whatever
            // was drawn.
            if (ev.ReflexType == ReflexType.LatencyCurve)
                IsMeasuring = false;
        }

        private void HandleEvent(ReflexCurvesDataReceivedEvent ev)
        {
            // Received curve data only recomputes results; the graph is redrawn by the
            // model-update events.
            UpdateLatencyResults(ReflexType.LatencyCurve);
        }

        private void HandleEvent(DataModelUpdatedEvent<TympId, DateTime, List<TympTest>> ev)
        {
            UpdateTympModel(ev.AggregateId);
        }
        
        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            UpdateTympModel(ev.AggregateId);
        }
        
        private void HandleEvent(TympCurveDeletedEvent ev)
        {
            // The pressure indicator is refreshed only when an ear is selected.
            if (SelectedEar != Ear.None)
            {
                UpdatePressureIndicator();
            }
        }

        private void HandleEvent(TympCurveCompletedEvent ev)
        {
            // Reacts only to curves of the tymp model held here.
            if (_tympModel != null && _tympModel.ModelId == ev.AggregateId)
            {
                UpdatePressureIndicator();
            }
        }

        #endregion
        
        #region Private fields
        /// <summary>
        /// Used for both registering event handlers and sending the deflection-times command.
        /// </summary>
        private IGUIMessenger _messenger;
        /// <summary>
        /// Replaced by UpdateReflexModel and read by ReflexLatencyTestToShow; the constructor loads
        /// it before any event handler is registered.
        /// </summary>
        private IReflexReadModel _reflexModel;
        private readonly IReflexController _reflexController;
        private ITympReadModel _tympModel;
        private readonly ITympController _tympController;
        private readonly IGeneralViewOptions _generalViewOptions;
        private readonly IReflexLatencyMeasurementSettings _reflexLatencyMeasurementSettings;
        private readonly ITympScreeningViewOptions _tympScreeningViewOptions;
        /// <summary>
        /// Curve colour per ear: right blue, left red, none light gray.
        /// </summary>
        private readonly Dictionary<Ear, Brush> _sideBrush = new Dictionary<Ear, Brush>()
        {
            { Ear.Right, System.Windows.Media.Brushes.Blue },
            { Ear.Left, System.Windows.Media.Brushes.Red },
            { Ear.None, System.Windows.Media.Brushes.LightGray },
        };
        #endregion

    }
}
