/*
 * Drives the reflex threshold screen: a tymp graph, a probe-tone results table, one graph
 * collection updater per ear and a panel showing the running measurement's settings. The
 * constructor reads four settings objects from the repository, builds the graph updaters and the
 * table, fills both from the controller's current model and only then subscribes to messenger
 * events. Model events, filtered to ReflexType.Reflex, refresh the table through
 * UpdateReflexResults and the graphs through UpdateThresholdGraphs. Curve actions raised by the
 * graph updaters go back out as commands on the messenger. The graphs read the table updater's
 * selected subtable and the table reads the always-show set, so both must exist before any
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary.GraphALaCarte;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [RegisterType(typeof(IReflexThresholdVM))]
    [RegisterResource("TMResources.xaml")]
    public class ReflexThresholdVM : ReflexViewModelBase, IReflexThresholdVM
    {
        /// <summary>
        /// Supplies the current model and its id to every refresh and command, and is asked to make
        /// the model editable before each curve command.
        /// </summary>
        private readonly IReflexController _reflexController;
        /// <summary>
        /// Used both to subscribe to events and to send commands.
        /// </summary>
        private IGUIMessenger _messenger;

        private readonly IReflexThresholdMeasurementSettings _reflexThresholdMeasurementSettings;
        private readonly ITympScreeningViewOptions _tympScreeningViewOptions;
        private readonly IGeneralViewOptions _generalViewOptions;
        private readonly IReflexThresholdViewOptions _reflexThresholdViewOptions;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds the tests that are always listed in the table whatever was measured; it is rebuilt
        /// whenever the probe tone or the always-show frequencies change.
        /// </summary>
        private AlwaysShowSignalTypes _alwaysShowSignalTypes;

        /// <summary>
        /// Leaves every field null and makes no messenger subscriptions, so no handler or refresh
        /// can run on an instance built this way.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected ReflexThresholdVM()
        {
        }

        /// <summary>
        /// The order of steps matters: the settings fields are needed by the graph updaters and the
        /// always-show set, and the table updater is needed by every graph refresh.
        /// </summary>
        public ReflexThresholdVM(
            IReflexController reflexController,
            IGUIMessenger messenger,
            IOnlineValues onlineValues,
            IDeviceDetailsProvider deviceDetailsProvider,
            ISettingsRepository measurementSettingsRepository,
            IThresholdTympGraphUpdater tympGraphUpdater,
            ILogger logger) : base(
            messenger,
            measurementSettingsRepository,
            onlineValues,
            deviceDetailsProvider)
        {
            _logger = logger;
            _messenger = messenger;
            _reflexController = reflexController;
            // Each settings object is fetched by its model id and cast; the cast throws
            // InvalidCastException if the repository returns another type for that id.
            _reflexThresholdMeasurementSettings = (IReflexThresholdMeasurementSettings)
                                                  measurementSettingsRepository.GetSettings(
                                                      ReflexThresholdMeasurementSettingsModelId.UniqueId);
            _tympScreeningViewOptions = (ITympScreeningViewOptions)
                                        measurementSettingsRepository.GetSettings(
                                            TympScreeningViewOptionsModelId.UniqueId);
            _generalViewOptions = (IGeneralViewOptions)
                                  measurementSettingsRepository.GetSettings(
                                      GeneralViewOptionModelId.UniqueId);
            _reflexThresholdViewOptions = (IReflexThresholdViewOptions)
                                          measurementSettingsRepository.GetSettings(
                                              ReflexThresholdViewOptionModelId.UniqueId);
            // The tymp graph takes its pressure scale choice from the tymp screening view options
            // once, at construction.
            TympGraphVmInThreshold = new TympGraphVm(_tympScreeningViewOptions.UseDefaultPressureScale,
                                                     false, true, true, "Threshold");
            // Registers the graph with the updater so that it receives tymp updates; the updater
            // itself is not kept.
            tympGraphUpdater.AddTarget(TympGraphVmInThreshold);

            // Must run before the first UpdateReflexResults, which reads
            // _alwaysShowSignalTypes.Tests.
            UpdateAlwaysShowSignalTypes();
            // Both updaters must exist before UpdateReflexCriteria and UpdateUnit, which write to
            // both.
            LeftReflexGraphCollectionUpdater = CreateAndInitializeReflexGraphCollectionUpdater("Blue graph updater");
            RightReflexGraphCollectionUpdater = CreateAndInitializeReflexGraphCollectionUpdater("Red graph updater");

            // Must run before UpdateThresholdGraphs, which reads
            // ResultTableUpdater.SelectedSubtable.
            InitResultTableUpdater();
            UpdateReflexCriteria(_reflexThresholdMeasurementSettings.ThresholdCriterion);

            // forceEar is false for the initial fill, as in the handlers that reset the whole
            // view.
            UpdateReflexResults(ReflexType.Reflex, false);
            UpdateThresholdGraphs(ReflexType.Reflex);
            // Starts with the online settings panel hidden, ipsilateral routing, the default
            // signal type and no stimulus level.
            UpdateOnlineReflexMeasurementSettings(false, GeneralMeasurementSettings.ProbeToneFrequency,
                                                  StimulusOutput.Ipsilateral, default(ReflexSignalType), null);

            // Subscribing after the initial fill means no event can reach a handler while the
            // table or graphs are still missing.
            SetupMessenger();

            SelectedEar = GeneralMeasurementSettings.Ear;
        }

        public TympGraphVm TympGraphVmInThreshold
        {
            get { return GetValue<TympGraphVm>("TympGraphVmInThreshold"); }
            set { SetValue("TympGraphVmInThreshold", value); }
        }

        /// <summary>
        /// The messenger picks the HandleEvent overload by event type; ReflexCurveInitializedEvent
        /// is written with its full namespace to select that exact type.
        /// </summary>
        private void SetupMessenger()
        {
            _messenger.Register<ActiveModelChangedEvent<ReflexId>>(this,
                                                                    HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this,
                                                                        HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexThresholdViewOptionUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexThresholdMeasurementSettingsUpdatedEvent>(this, HandleEvent);

            _messenger.Register<IxbeVel.Immittance.DataModel.Interface.Reflex.ReflexCurveInitializedEvent>(this,
                                                                                                                HandleEvent);
            _messenger.Register<ReflexPointsStoredEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveCompletedEvent>(this,
                                                             HandleEvent);
            _messenger.Register<ReflexCurveAbortedEvent>(this,
                                                           HandleEvent);
            _messenger.Register<ReflexCurveDeleteEvent>(this,
                                                          HandleEvent);
            _messenger.Register<ReflexCurveEarSwappedEvent>(this,
                                                              HandleEvent);
            _messenger.Register<ReflexCurveSetThresholdEvent>(this,
                                                                HandleEvent);
            _messenger.Register<ReflexCurvesDataReceivedEvent>(this, HandleEvent);
            _messenger.Register<ThresholdVerificationDataEvent>(this, HandleEvent);
            _messenger.Register<DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>>>(this, HandleEvent);
        }

        /// <summary>
        /// Gathers ear and probe-tone changes so the results table is rebuilt at most once, even
        /// when both change in the same event.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            var resultTableUpdatedNeeded = false;
            if (ev.HasNewEar())
            {
                SelectedEar = ev.GetEar();
                // Points the table back at the cached reflex for the new ear before the rebuild
                // below.
                ResultTableUpdater.SetSelectedReflexToCached(SelectedEar);
                resultTableUpdatedNeeded = true;
            }

            if (ev.HasNewProbeTone())
            {
                // A probe tone equal to the one already shown does nothing, so the unit, y-axes
                // and always-show set are only redone on a real change.
                if (this.CurrentProbeToneFrequencyRt != ev.GetProbeTone())
                {
                    this.CurrentProbeToneFrequencyRt = ev.GetProbeTone();
                    // The always-show set depends on the general settings, so it is rebuilt before
                    // the table refresh that reads it.
                    UpdateAlwaysShowSignalTypes();
                    resultTableUpdatedNeeded = true;

                    UpdateUnit();
                    LeftReflexGraphCollectionUpdater.UpdateYAxis();
                    RightReflexGraphCollectionUpdater.UpdateYAxis();
                }
            }
            if (resultTableUpdatedNeeded)
            {
                UpdateReflexResults(ReflexType.Reflex);
            }
        }

        /// <summary>
        /// A unit change only relabels the axes through UpdateUnit; no data is reloaded.
        /// </summary>
        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            if (ev.GetUnit().HasValue)
            {
                UpdateUnit();
            }
        }

        /// <summary>
        /// Frequency changes rebuild the always-show set and the table; a deflection scale change
        /// only redraws the y-axes of both ears.
        /// </summary>
        private void HandleEvent(ReflexThresholdViewOptionUpdatedEvent ev)
        {
            if (ev.GetAlwaysShowFreqencies() != null)
            {
                UpdateAlwaysShowSignalTypes();
                UpdateReflexResults(ReflexType.Reflex);
            }
            if (ev.GetDeflectionScale().HasValue)
            {
                LeftReflexGraphCollectionUpdater.UpdateYAxis();
                RightReflexGraphCollectionUpdater.UpdateYAxis();
            }
        }

        /// <summary>
        /// When the table selection moves to a reflex of another ear, a general settings command
        /// makes the selected ear follow it; the graphs are redrawn in every case so they pick up
        /// the new selected subtable.
        /// </summary>
        private void ResultTableUpdater_SelectedThresholdChangedEvent(object sender, ReflexResultTableChangedEventArgs e)
        {
            var newSettings = GetNewMeasurementSettings(e);
            if (newSettings.Count > 0)
            {
                var setGeneralMeasurementSettingsCommand = new SetGeneralMeasurementSettingsCommand(new TransactionId(), newSettings);
                _messenger.Send(setGeneralMeasurementSettingsCommand);
            }
            UpdateThresholdGraphs(_reflexController.GetCurrentModel());
        }

        /// <summary>
        /// Returns only the entries that differ from the general settings. Example: settings on
        /// Left and a Right selection give {Ear: Right}; the same ear gives an empty dictionary and
        /// no command is sent.
        /// </summary>
        private Dictionary<GeneralMeasurementSettingId, object> GetNewMeasurementSettings(ReflexResultTableChangedEventArgs e)
        {
            var newSettings = new Dictionary<GeneralMeasurementSettingId, object>();
            if (GeneralMeasurementSettings.Ear != e.Ear)
            {
                newSettings.Add(GeneralMeasurementSettingId.Ear, e.Ear);
            }
            return newSettings;
        }

        /// <summary>
        /// Only a criterion that is present is pushed to both ears and redrawn; other settings
        /// changes are ignored here.
        /// </summary>
        private void HandleEvent(ReflexThresholdMeasurementSettingsUpdatedEvent ev)
        {
            var reflexCriterion = ev.GetReflexCriterion();
            if (reflexCriterion.HasValue)
            {
                UpdateReflexCriteria(reflexCriterion.Value);
                UpdateThresholdGraphs(_reflexController.GetCurrentModel());
            }
        }

        private void UpdateReflexCriteria(double criteria)
        {
            LeftReflexGraphCollectionUpdater.UpdateReflexCriteria(criteria);
            RightReflexGraphCollectionUpdater.UpdateReflexCriteria(criteria);
        }

        /// <summary>
        /// A new curve refreshes the table, marks the reflex under measurement in it, redraws the
        /// graphs and shows its stimulus settings in the online panel.
        /// </summary>
        private void HandleEvent(IxbeVel.Immittance.DataModel.Interface.Reflex.ReflexCurveInitializedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateReflexResults(ev.ReflexType);
            ResultTableUpdater.SetCurrentReflex(ev.ReflexMeasCond.StimulusType, ev.ReflexMeasCond.StimulusOutput,
                                                ev.ReflexMeasCond.ProbeToneFrequency, ev.Ear);
            UpdateThresholdGraphs(ev.ReflexType);
            UpdateOnlineReflexMeasurementSettings(true, ev.ReflexMeasCond.ProbeToneFrequency, ev.ReflexMeasCond.StimulusOutput,
                                                  ev.ReflexMeasCond.StimulusType, ev.ReflexMeasCond.StimulusLevel);
            // Only the y-axis of the measured ear is updated: Left uses the left updater and any
            // other ear value uses the right one.
            if (ev.Ear == Ear.Left)
            {
                LeftReflexGraphCollectionUpdater.UpdateYAxis();
                return;
            }
            RightReflexGraphCollectionUpdater.UpdateYAxis();
        }

        /// <summary>
        /// Stored points change only the curves, so the table is not refreshed here.
        /// </summary>
        private void HandleEvent(ReflexPointsStoredEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateThresholdGraphs(ev.ReflexType);
        }

        /// <summary>
        /// The online panel is hidden only after the last curve of a group, keeping the current
        /// probe tone; earlier curves leave it showing.
        /// </summary>
        private void HandleEvent(ReflexCurveCompletedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateReflexResults(ev.ReflexType);
            UpdateThresholdGraphs(ev.ReflexType);
            if (ev.LastCurveInGroup)
            {
                UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyRt,
                                                      StimulusOutput.Ipsilateral, default(ReflexSignalType), null);
            }
        }

        /// <summary>
        /// Deleting a curve changes both the table and the graphs.
        /// </summary>
        private void HandleEvent(ReflexCurveDeleteEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateReflexResults(ev.ReflexType);
            UpdateThresholdGraphs(ev.ReflexType);
        }

        /// <summary>
        /// Moving a curve to the other ear changes which table and graph it belongs to, so both are
        /// refreshed.
        /// </summary>
        private void HandleEvent(ReflexCurveEarSwappedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateReflexResults(ev.ReflexType);
            UpdateThresholdGraphs(ev.ReflexType);
        }

        /// <summary>
        /// Any threshold status change is reflected in both the table and the curves.
        /// </summary>
        private void HandleEvent(ReflexCurveSetThresholdEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateReflexResults(ev.ReflexType);
            UpdateThresholdGraphs(ev.ReflexType);
        }

        /// <summary>
        /// Has no reflex type filter; after loading curve data the live graph is also cleared.
        /// </summary>
        private void HandleEvent(ReflexCurvesDataReceivedEvent ev)
        {
            UpdateReflexResults(ReflexType.Reflex);
            UpdateThresholdGraphs(ReflexType.Reflex);
            ReflexLiveGraphVm.ClearShapes();
        }

        /// <summary>
        /// Unlike completion, an abort always hides the online panel and falls back to ipsilateral
        /// and the default signal type.
        /// </summary>
        private void HandleEvent(ReflexCurveAbortedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Reflex)
            {
                return;
            }
            UpdateReflexResults(ev.ReflexType);
            UpdateThresholdGraphs(ev.ReflexType);
            UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyRt,
                                                  StimulusOutput.Ipsilateral, default(ReflexSignalType), null);
        }

        /// <summary>
        /// Verification data refreshes the table and graphs without a reflex type check.
        /// </summary>
        private void HandleEvent(ThresholdVerificationDataEvent ev)
        {
            UpdateReflexResults(ReflexType.Reflex);
            UpdateThresholdGraphs(ReflexType.Reflex);
        }

        /// <summary>
        /// Updates for any model other than the current one are ignored.
        /// </summary>
        private void HandleEvent(DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>> ev)
        {
            if (ev.AggregateId != _reflexController.GetCurrentModelId())
            {
                return;
            }
            var reflex = _reflexController.GetCurrentModel();
            // The selection is cleared before the refresh, so the graphs below are drawn with no
            // selected subtable.
            ResultTableUpdater.NullifySelectedSubTable();
            UpdateReflexResults(ReflexType.Reflex, false);
            UpdateThresholdGraphs(reflex);
            ReflexLiveGraphVm.ClearShapes();
        }

        /// <summary>
        /// Clears the live graph and redraws everything from the newly active model with the
        /// selection cleared.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            ReflexLiveGraphVm.ClearShapes();
            var reflex = _reflexController.GetCurrentModel();
            // When the newly active model has no tests, the table and its updater are rebuilt from
            // scratch before they are filled, which also re-subscribes the selected-threshold
            // handler on the new updater.
            if (reflex.Tests == null || !reflex.Tests.Any())
            {
                InitResultTableUpdater();
            }
            ResultTableUpdater.NullifySelectedSubTable();
            UpdateReflexResults(ReflexType.Reflex, false);
            UpdateThresholdGraphs(reflex);
        }

        /// <summary>
        /// Non-Reflex types are ignored; otherwise the controller's current model is drawn.
        /// </summary>
        private void UpdateThresholdGraphs(ReflexType reflexType)
        {
            if (reflexType != ReflexType.Reflex)
            {
                return;
            }
            var reflex = _reflexController.GetCurrentModel();
            UpdateThresholdGraphs(reflex);
        }

        /// <summary>
        /// A null model leaves the graphs as they are. Curves are offered as editable only when the
        /// model is not read-only.
        /// </summary>
        private void UpdateThresholdGraphs(IReflexReadModel reflex)
        {
            if (reflex == null)
            {
                return;
            }
            LeftReflexGraphCollectionUpdater.UpdateReflexGraphs(reflex.ReflexTests, !reflex.IsReadOnly, Ear.Left,
                                                                ResultTableUpdater.SelectedSubtable);
            RightReflexGraphCollectionUpdater.UpdateReflexGraphs(reflex.ReflexTests, !reflex.IsReadOnly, Ear.Right,
                                                                 ResultTableUpdater.SelectedSubtable);
            UpdateUnit();
            // Both descriptions receive the same string from the table updater.
            CurrentReflexDescriptionBlue = ResultTableUpdater.GetReflexDescription();
            CurrentReflexDescriptionRed = ResultTableUpdater.GetReflexDescription();
        }

        /// <summary>
        /// The probe tone of the selected subtable wins over the general setting; with no selection
        /// the general probe tone is used, and a null unit falls back to the default unit.
        /// </summary>
        private void UpdateUnit()
        {
            var probeTone = GeneralMeasurementSettings.ProbeToneFrequency;
            if (ResultTableUpdater.SelectedSubtable != null)
            {
                probeTone = ResultTableUpdater.SelectedSubtable.ProbeToneFrequency;
            }
            var unitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit, probeTone);
            RightReflexGraphCollectionUpdater.AdmittanceUnitString = unitString;
            LeftReflexGraphCollectionUpdater.AdmittanceUnitString = unitString;
        }

        private void UpdateAlwaysShowSignalTypes()
        {
            // Keeps only the frequency entries whose Value is true, so unticked entries add no
            // rows.
            var signalTypes = _reflexThresholdViewOptions.AlwaysShowThresholdFrequencies.Where(f => f.Value).ToList();
            _alwaysShowSignalTypes = new AlwaysShowSignalTypes(signalTypes, GeneralMeasurementSettings, _reflexController, ReflexType.Reflex);
        }

        /// <summary>
        /// forceEar defaults to true; the handlers that reset the view pass false. The current
        /// model's tests are copied into a list before being handed to the table updater.
        /// </summary>
        private void UpdateReflexResults(ReflexType reflexType, bool forceEar = true)
        {
            if (reflexType != ReflexType.Reflex)
            {
                return;
            }
            var reflex = _reflexController.GetCurrentModel();
            ResultTableUpdater.UpdateReflexResults(reflex.ReflexTests.ToList(), _alwaysShowSignalTypes.Tests, forceEar);
        }


        #region ThresholdTable

        public ReflexProbeToneResultsTableVM ResultsTable
        {
            get { return GetValue<ReflexProbeToneResultsTableVM>("ResultsTable"); }
            private set { SetValue("ResultsTable", value); }
        }

        /// <summary>
        /// Replaces the table and its updater together, so any selection held in the previous
        /// updater is lost, and subscribes this view to the new updater's selection changes.
        /// </summary>
        private void InitResultTableUpdater()
        {
            ResultsTable = new ReflexProbeToneResultsTableVM("No debug string");
            ResultTableUpdater = new ReflexThresholdResultUpdater(ResultsTable, "Table updater");
            ResultTableUpdater.SelectedThresholdChangedEvent += ResultTableUpdater_SelectedThresholdChangedEvent;
        }

        public string CurrentReflexDescriptionBlue
        {
            get { return GetValue<string>("CurrentReflexDescriptionBlue"); }
            protected set { SetValue("CurrentReflexDescriptionBlue", value); }
        }
        public string CurrentReflexDescriptionRed
        {
            get { return GetValue<string>("CurrentReflexDescriptionRed"); }
            protected set { SetValue("CurrentReflexDescriptionRed", value); }
        }

        /// <summary>
        /// Shared by the table, the graph refresh (through SelectedSubtable) and the unit
        /// calculation.
        /// </summary>
        protected ReflexThresholdResultUpdater ResultTableUpdater;

        #endregion

        #region OnlineReflexMeasurementSettings

        public bool ShowReflexMeasurementSettings
        {
            get { return GetValue<bool>("ShowReflexMeasurementSettings"); }
            set { SetValue("ShowReflexMeasurementSettings", value); }
        }

        /// <summary>
        /// Written by the online panel updates and by probe-tone changes in the general settings;
        /// the probe-tone handler compares against it to skip unchanged values.
        /// </summary>
        public int CurrentProbeToneFrequencyRt
        {
            get { return GetValue<int>("CurrentProbeToneFrequencyRt"); }
            set { SetValue("CurrentProbeToneFrequencyRt", value); }
        }

        public double? MeasuringReflexStimulusLevel
        {
            get { return GetValue<double?>("MeasuringReflexStimulusLevel"); }
            set { SetValue("MeasuringReflexStimulusLevel", value); }
        }

        public StimulusOutput MeasuringReflexSignalRoutning
        {
            get { return GetValue<StimulusOutput>("MeasuringReflexSignalRoutning"); }
            set { SetValue("MeasuringReflexSignalRoutning", value); }
        }

        public string MeasuringReflexSignalType
        {
            get { return GetValue<string>("MeasuringReflexSignalType"); }
            set { SetValue("MeasuringReflexSignalType", value); }
        }

        /// <summary>
        /// Sets all online panel values in one place; the signal type enum is turned into its
        /// display string.
        /// </summary>
        private void UpdateOnlineReflexMeasurementSettings(bool showSettings, int probeTone, StimulusOutput stimulusOutput,
                                                        ReflexSignalType reflexSignalType, double? reflexStimulusLevel)
        {
            ShowReflexMeasurementSettings = showSettings;
            CurrentProbeToneFrequencyRt = probeTone;
            MeasuringReflexStimulusLevel = reflexStimulusLevel;
            MeasuringReflexSignalRoutning = stimulusOutput;
            MeasuringReflexSignalType = EnumUtil.ReflexSignalTypeToString(reflexSignalType);

        }
        #endregion

        #region GraphCollectionUpdaters

        public ReflexGraphCollectionUpdater LeftReflexGraphCollectionUpdater
        {
            get { return GetValue<ReflexGraphCollectionUpdater>("LeftReflexGraphCollectionUpdater"); }
            protected set { SetValue("LeftReflexGraphCollectionUpdater", value); }
        }
        public ReflexGraphCollectionUpdater RightReflexGraphCollectionUpdater
        {
            get { return GetValue<ReflexGraphCollectionUpdater>("RightReflexGraphCollectionUpdater"); }
            protected set { SetValue("RightReflexGraphCollectionUpdater", value); }
        }


        /// <summary>
        /// Each ear's updater starts with a unit string built from the general probe tone, and its
        /// five curve actions are wired to the handlers below.
        /// </summary>
        private ReflexGraphCollectionUpdater CreateAndInitializeReflexGraphCollectionUpdater(string debugString)
        {
            var reflexGraphCollectionUpdater = new ReflexGraphCollectionUpdater(GeneralMeasurementSettings, _reflexThresholdViewOptions, debugString);
            reflexGraphCollectionUpdater.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit, GeneralMeasurementSettings.ProbeToneFrequency);

            reflexGraphCollectionUpdater.SetThresHoldOnCurveEvent += upd_SetThresHoldOnCurveEvent;
            reflexGraphCollectionUpdater.DeleteCurveEvent += upd_DeleteCurveEvent;
            reflexGraphCollectionUpdater.SwapEarEvent += upd_SwapEarEvent;
            reflexGraphCollectionUpdater.SetNROnCurveEvent += upd_SetNROnCurveEvent;
            reflexGraphCollectionUpdater.RemoveThresholdInfoFromCurveEvent +=
                upd_RemoveThresholdInfoFromCurveEvent;

            return reflexGraphCollectionUpdater;
        }


        /// <summary>
        /// Every curve handler calls EnsureEditableModel before reading the model id, so the
        /// command is sent with the id read after that call. The curve tag is cast to IReflexTest,
        /// which throws if the tag is of another type. This one sets the threshold status to
        /// NoResponse.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void upd_SetNROnCurveEvent(object sender, ReflexCurveArgs e)
        {
            _reflexController.EnsureEditableModel();              
            var reflexTest = ((IReflexTest)e.CurveTag); 

            var reflexId = _reflexController.GetCurrentModelId();
            var updateReflexThreshold = new ReflexCurveSetThresholdCommand(
                new TransactionId(), reflexId, reflexTest.TestId, reflexTest.ReflexType, ThresholdStatus.NoResponse);
            _messenger.Send(updateReflexThreshold);
        }
        /// <summary>
        /// Clears the curve's threshold by setting its status to NotSet.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void upd_RemoveThresholdInfoFromCurveEvent(object sender, ReflexCurveArgs e)
        {
            _reflexController.EnsureEditableModel(); 
            var reflexTest = ((IReflexTest)e.CurveTag);

            var reflexId = _reflexController.GetCurrentModelId();
            var updateReflexTest = new ReflexCurveSetThresholdCommand(
                new TransactionId(), reflexId, reflexTest.TestId, reflexTest.ReflexType, ThresholdStatus.NotSet);
            _messenger.Send(updateReflexTest);
        }
        /// <summary>
        /// Sets the curve's threshold status to Approved.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void upd_SetThresHoldOnCurveEvent(object sender, ReflexCurveArgs e)
        {
            _reflexController.EnsureEditableModel();        
            var reflexTest = ((IReflexTest)e.CurveTag);

            var reflexId = _reflexController.GetCurrentModelId();
            var updateReflexThreshold = new ReflexCurveSetThresholdCommand(
                new TransactionId(), reflexId, reflexTest.TestId, reflexTest.ReflexType, ThresholdStatus.Approved);
            _messenger.Send(updateReflexThreshold);
        }
        /// <summary>
        /// Sends a delete command for the curve's test; the table and graphs change only when the
        /// matching delete event comes back.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void upd_DeleteCurveEvent(object sender, ReflexCurveArgs e)
        {
            _reflexController.EnsureEditableModel();
            var reflexTest = ((IReflexTest)e.CurveTag);

            var reflexId = _reflexController.GetCurrentModelId();
            var reflexCurveDeleteCommand = new ReflexCurveDeleteCommand(
                new TransactionId(),
                reflexId,
                reflexTest.TestId,
                reflexTest.ReflexType);
            _messenger.Send(reflexCurveDeleteCommand);
        }
        /// <summary>
        /// Sends a swap ear command for the curve's test; the redraw follows from the ear swapped
        /// event.
        /// </summary>
        private void upd_SwapEarEvent(object sender, ReflexCurveArgs e)
        {
            _reflexController.EnsureEditableModel();
            var reflexTest = ((IReflexTest)e.CurveTag);

            var reflexId = _reflexController.GetCurrentModelId();
            var reflexCurveSwapEarCommand = new ReflexCurveSwapEarCommand(
                new TransactionId(),
                reflexId,
                reflexTest.TestId,
                reflexTest.ReflexType);
            _messenger.Send(reflexCurveSwapEarCommand);

        }


        #endregion
    }
}
