using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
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
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    /// <summary>
    /// View model for the acoustic reflex decay screen. It shows the one decay test that matches
    /// the selected table entry and ear, with stimulus markers and a half-deflection marker that
    /// can be added, dragged or deleted. It also forwards curve delete and ear swap requests, shows
    /// the live measurement settings, and shows the pressure line from the current tympanogram. Its
    /// handlers may run before the reflex data is complete, so every drawing path must tolerate a
    /// missing test or selection.
    /// </summary>
    [RegisterResource("TMResources.xaml")]
    [RegisterType(typeof(IDecayVM))]
    public class DecayVM : ReflexViewModelBase, IDecayVM
    {
        //------------------------------------------------------------------
        //------------------------------------------------------------------
        #region Readme
        // This class is a little different from some of the other testmode view models in that
        // when a test has just completed, the UI can select a table element to be the indicator
        // that this reflex is now available in the system.  Often, depending on the progress of the
        // reflex, this indicator may be selected well before the global notification is sent to all view models
        // which indicates that the curve has completed and its data available.  The consequence is that this
        // view model might try to update (as a result of a selection, and subsequent notification)
        // without all the data that it needs to redraw and recalculate.  So the update calls are protected
        // with various structures to check that data is there to perform the action requested.
        // Additionally, since decay is different from the others (no trace display), when the global notification
        // of a reflex measurement complete is received and the reflex model containing the decay reflex is placed into
        // the reflex controller, there might be more than one decay result to display.  For example, the user might just
        // ended a decay at 500hz ipsilateral, then next set up and ran the same test contralateral.  When all is saved, either test
        // might be selected (depending on user preference) and thus will be displayed in the graph and UI.
        #endregion

        #region Constructors
        [ExcludeFromCodeCoverage]
        protected DecayVM()
            : base()
        {
        }

        public DecayVM(ITympController tympController, IReflexController reflexController, IGUIMessenger messenger, IOnlineValues onlineValues, IDeviceDetailsProvider deviceDetailsProvider, ISettingsRepository measurementSettingsRepository, IDecayTympGraphUpdater tympGraphUpdater, ILogger logger) : base(messenger, measurementSettingsRepository, onlineValues, deviceDetailsProvider)
        {
            _logger = logger;
            _messenger = messenger;
            _tympController = tympController;
            _reflexController = reflexController;
            _generalViewOptions = (IGeneralViewOptions)measurementSettingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);
            _reflexDecayMeasurementSettings = (IReflexDecayMeasurementSettings)measurementSettingsRepository.GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId);
            _tympScreeningViewOptions = (ITympScreeningViewOptions)measurementSettingsRepository.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
            _reflexDecayViewOptions = (IReflexDecayViewOptions)measurementSettingsRepository.GetSettings(ReflexDecayViewOptionModelId.UniqueId);

            DecayResultUpdater = new ReflexDecayResultUpdater();
            DecayResultUpdater.SelectedReflexResultTableChangedEvent += DecayResultUpdater_SelectedThresholdChangedEvent;
            DecayGraphVm = new DecayGraphVM();
            DecayGraphVm.DeleteEvent += HandleDeleteEvent;
            DecayGraphVm.SwapEarEvent += HandleSwapEarEvent;

            DecayGraphVm.GraphDeleteMarkerCommand = new DelegateCommand<object>(this, DeleteMarkerCommandExecute, DeleteMarkerCommandCanExecute);
            DecayGraphVm.GraphAddMarkerCommand = new DelegateCommand<object>(this, AddMarkerCommandExecute, AddMarkerCommandCanExecute);

            UpdateUnit();
            TympGraphVmInDecay = new TympGraphVm(_tympScreeningViewOptions.UseDefaultPressureScale, false, true, true, "Decay");
            tympGraphUpdater.AddTarget(TympGraphVmInDecay);
            UpdateAlwaysShowSignalTypes();

            // Not high priority and will default to corrrect values when a curve is completed (i.e. all eventually correct)
            CurrentProbeToneFrequencyRd = 226;

            // update text and graph for any existing reflexes
            UpdateModelAndView(_reflexController.GetCurrentModelId());

            // Get the current selected ear and update the other fields
            SelectedEar = GeneralMeasurementSettings.Ear;
            // Must run after SelectedEar is set, because ShouldWeShow filters tests by
            // SelectedEar.
            UpdateGraphAndYAxis();
            
            // update the online measurement settings
            UpdateOnlineReflexMeasurementSettings(false, GeneralMeasurementSettings.ProbeToneFrequency, StimulusOutput.Probe, ReflexSignalType.Noise, _reflexDecayMeasurementSettings.ManualStimulusLevel);
            SetupMessenger();
        }

        void DecayResultUpdater_SelectedThresholdChangedEvent(object sender, ReflexResultTableChangedEventArgs e)
        {
            // The settings command is sent before the graph is redrawn. The redraw then uses the
            // new selection, and the ear catches up when the settings event returns.
            var settings = GetNewMeasurementSettings(e);
            if (settings.Count > 0)
            {
                var settingsProposedEvent = new SetGeneralMeasurementSettingsCommand(new TransactionId(), settings);
                _messenger.Send(settingsProposedEvent);
            }

            UpdateReflexGraph(ReflexType.Decay);
            UpdateUnit();
        }

        Dictionary<GeneralMeasurementSettingId, object> GetNewMeasurementSettings(ReflexResultTableChangedEventArgs e)
        {
            var settings = new Dictionary<GeneralMeasurementSettingId, object>();
            // Only the ear is proposed. When the selected entry's ear already matches, the
            // dictionary stays empty and no settings command is sent.
            if (GeneralMeasurementSettings.Ear != e.Ear)
            {
                settings.Add(GeneralMeasurementSettingId.Ear, e.Ear);
            }

            return settings;
        }

        void SetupMessenger()
        {
            // Subscribe to appropriate tymp events
            _messenger.Register<DataModelUpdatedEvent<TympId, DateTime, List<TympId>>>(this, HandleEvent);
            _messenger.Register<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            _messenger.Register<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
            _messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<TympCurveDeletedEvent>(this, HandleEvent);

            // Subscribe to the settings update events
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexDecayMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexDecayViewOptionUpdatedEvent>(this, HandleEvent);

            // Subscribe to the decay events
            _messenger.Register<ReflexCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<ReflexPointsStoredEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveAbortedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveSetDeflectionTimesEvent>(this, HandleEvent);

            _messenger.Register<DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>>>(this, HandleEvent);
            _messenger.Register<ReflexCurvesDataReceivedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveDeleteEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveEarSwappedEvent>(this, HandleEvent);
        }



        #region Command functionality

        private bool AddMarkerCommandCanExecute(object arg)
        {
            var returnValue = false;

            var decayTest = arg as IReflexTest;

            if (decayTest != null)
            {
                var currentReflex = _reflexController.GetCurrentModel();
                // Marker edits are refused on a read-only model or when no model is loaded.
                if ((currentReflex != null) && (!currentReflex.IsReadOnly))
                {
                    // Adding is allowed only while the test has no half-deflection time, that is,
                    // while the value is NaN.
                    if (Double.IsNaN(decayTest.HalfDeflectionTime))
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        private void AddMarkerCommandExecute(object arg)
        {
            var curveTest = arg as IReflexTest;
            if (curveTest != null)
            {
                // Add arbitrary half-deflection time
                UpdateDeflectionsInModel(1e-05, false);
            }
        }

        private bool DeleteMarkerCommandCanExecute(object arg)
        {
            var returnValue = false;

            var decayTest = arg as IReflexTest;
            if (decayTest != null)
            {
                var currentReflex = _reflexController.GetCurrentModel();
                if ((currentReflex != null) && (!currentReflex.IsReadOnly))
                {
                    // Deleting is allowed only when a half-deflection time exists, the mirror of
                    // the add check.
                    if (!Double.IsNaN(decayTest.HalfDeflectionTime))
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        private void DeleteMarkerCommandExecute(object arg)
        {
            var curveTest = arg as IReflexTest;
            if (curveTest != null)
            {
                // Delete half-deflection time
                UpdateDeflectionsInModel(Double.NaN, false);
            }
        }
        #endregion


        // The actual updating of the reflex model is occurring in the ReflexController
        // Note: Decay tracings to not show on TymGraphVmInDecay.  Only pressure line

        void HandleEvent(TympCurveDeletedEvent ev)
        {
            // The pressure is refreshed only when an ear is selected.
            if (SelectedEar != Ear.None) // only bother to update pressure if TympGraphVmInDecay visible
            {
                UpdatePressureIndicator();
            }
        }

        void HandleEvent(TympCurveCompletedEvent ev)
        {
            // Events for tympanograms other than the current one are ignored.
            if (_tympController.GetCurrentModelId() != ev.AggregateId) // No match
            {
                return;
            }

            // Update the pressure in the Decay view because a new tympOutside which may be used by decay has arrived
            UpdatePressureIndicator();
        }

        void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            var modelNeedsRecalc = false;

            // New ear, keep track so we can update correct table
            // Tymp displayed will match Reflex ear too (binaural will fix itself cause it will have null as selected).
            // Somehow, if the ear is set from silent to an actual value we have a problem.
            // The silent ear might only occur if there is no measurement with an actual ear in it
            // so there would not previously be a Eardedness setting to dictate the ear setting of this page.
            // In any case, if transitioned from "silent" to an actual ear then set the ear and make certain
            // the particular ear is displaying its available test (or simply null out the "Active" one in that case).
            if (ev.HasNewEar())
            {
                // Same object, but this value is changed in a different test mode
                SelectedEar = ev.GetEar();
                // An ear change restores that ear's cached selection before the results and graph
                // are rebuilt.
                modelNeedsRecalc = true;
                DecayResultUpdater.SetSelectedReflexToCached(SelectedEar);
            }

            if (modelNeedsRecalc)
            {
                UpdateReflexResults(ReflexType.Decay);
                UpdateGraphAndYAxis();
            }
        }

        void UpdateUnit()
        {
            // 226 Hz is the probe tone used for the unit string when no subtable is selected.
            var frequency = 226;
            if (DecayResultUpdater.SelectedSubtable != null)
            {
                frequency = DecayResultUpdater.SelectedSubtable.ProbeToneFrequency;
            }

            DecayGraphVm.AdmittanceUnitString = EnumUtil.AdmittanceUnitToSaUnitString(_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit, frequency);
        }


        void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // request for the gui to respond in various ways to GeneralViewOption updates
            UpdateUnit();
        }

        void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId) // No match
            {
                return;
            }

            // Update the pressure in the Decay view because new active tymp model may be getting used by decay
            UpdatePressureIndicator();
        }

        void HandleEvent(DataModelUpdatedEvent<TympId, DateTime, List<TympId>> ev)
        {
            var currentTymp = _tympController.GetCurrentModel();
            // A null current tymp or a different model id means the update is irrelevant here.
            if (currentTymp == null || currentTymp.ModelId != ev.AggregateId) // No match
            {
                return;
            }

            // Update the pressure in the Decay view because the active tymp model may be getting used by decay
            UpdatePressureIndicator();
        }

        void HandleEvent(ReflexDecayViewOptionUpdatedEvent ev)
        {
            // A null value means that option did not change in this event.
            if(ev.GetAlwaysShowFreqencies() != null)
            {
                UpdateAlwaysShowSignalTypes();
                UpdateReflexResults(ReflexType.Decay);
            }

            if (ev.GetDeflectionScale() != null)
            {
                UpdateYAxis();
            }
        }

        void HandleEvent(ReflexCurveInitializedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            // update the decay results
            UpdateReflexResults(ev.ReflexType);
            
            // update the graph
            DecayResultUpdater.SetCurrentReflex(ev.ReflexMeasCond.StimulusType, ev.ReflexMeasCond.StimulusOutput, ev.ReflexMeasCond.ProbeToneFrequency, ev.Ear);
            UpdateReflexGraph(ev.ReflexType);

            // Show online reflex measurement settings
            UpdateOnlineReflexMeasurementSettings(true,
                                                    ev.ReflexMeasCond.ProbeToneFrequency,
                                                    ev.ReflexMeasCond.StimulusOutput,
                                                    ev.ReflexMeasCond.StimulusType,
                                                    ev.ReflexMeasCond.StimulusLevel);
        }

        void HandleEvent(ReflexPointsStoredEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            UpdateReflexGraph(ev.ReflexType);
        }

        void HandleEvent(ReflexCurveCompletedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            UpdateReflexResults(ev.ReflexType);
            UpdateReflexGraph(ev.ReflexType);

            // Hide online reflex measurement settings
            if (ev.LastCurveInGroup)
            {
                // A null level clears the displayed stimulus level.
                UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyRd, StimulusOutput.Probe, ReflexSignalType.Noise, null);
            }
        }
        


        void HandleEvent(ReflexCurveAbortedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            // update the decay results
            UpdateReflexResults(ev.ReflexType);

            // update the graph
            UpdateReflexGraph(ev.ReflexType);

            // Hide online reflex measurement settings
            UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyRd, StimulusOutput.Probe, ReflexSignalType.Noise, null);
        }

        void HandleEvent(ReflexCurveDeleteEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            UpdateReflexResults(ev.ReflexType);
            UpdateReflexGraph(ev.ReflexType);
        }
              
        void HandleEvent(ReflexCurveEarSwappedEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            UpdateReflexResults(ev.ReflexType);
            UpdateReflexGraph(ev.ReflexType);
        }
        

        void HandleEvent(ReflexCurveSetDeflectionTimesEvent ev)
        {
            if (ev.ReflexType != ReflexType.Decay)
            {
                return;
            }

            UpdateReflexResults(ev.ReflexType);

            // Update the selected result so that the new graph shows old test
            GetDecayTestToShow(_currentReflex.ReflexTests);

            // Move markers
            UpdateDeflectionMarkers(ev.HalfDeflectionTime);
        }
        

        void HandleEvent(DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>> ev)
        {
            UpdateModelAndView(ev.AggregateId);
        }

        void HandleEvent(ReflexCurvesDataReceivedEvent ev)
        {
            // This is a catch all for other reflex modes raising a change.
            UpdateModelAndView(ev.AggregateId);
        }

        void UpdateModelAndView(ReflexId reflexId, bool forceEar = false)
        {
            // select the delivered object
            UpdateReflexModel(reflexId);
            if (_currentReflex == null)
            {
                return;
            }

            // get the decay test results to information for the graphs and separate table
            var decayTests = _currentReflex.ReflexTests.GetMatchingTests(t => t.ReflexType == ReflexType.Decay);

            // The selected subtable is cleared before results are rebuilt, so no selection from
            // the previous model can survive.
            DecayResultUpdater.NullifySelectedSubTable();
            // Only decay tests are passed here, with forceEar defaulting to false, unlike
            // UpdateReflexResults, which forces the ear.
            DecayResultUpdater.UpdateReflexResults(decayTests.ToList(), _alwaysShowSignalTypes.Tests, forceEar);

            // update the graph
            UpdateReflexGraph(_currentReflex);
            // The live graph is cleared whenever a different or updated model is loaded.
            ReflexLiveGraphVm.ClearShapes();
        }

        void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            UpdateModelAndView(ev.AggregateId);
        }
        
        void HandleEvent(ReflexDecayMeasurementSettingsUpdatedEvent ev)
        {
            var newStimulusLevel = ev.GetManualStimulusLevel();
            if (newStimulusLevel != null)
            {
                // update the display
                MeasuringReflexStimulusLevel = newStimulusLevel.Value;
            }
        }

        void HandleDeleteEvent(object sender, ReflexCurveArgs e)
        {
            // EnsureEditableModel runs before GetCurrentModelId, so the delete command targets the
            // editable model's id.
            _reflexController.EnsureEditableModel();
            var test = (IReflexTest)e.CurveTag;
            var reflexId = _reflexController.GetCurrentModelId();
            if (test != null)
            {
                var curveDelete = new ReflexCurveDeleteCommand(new TransactionId(), reflexId, test.TestId, test.ReflexType);
                _messenger.Send(curveDelete);
            }
        }
        
        void HandleSwapEarEvent(object sender, ReflexCurveArgs e)
        {
            // Same ordering as delete: the model is made editable first, then its id is taken for
            // the swap command.
            _reflexController.EnsureEditableModel();
            var test = (IReflexTest)e.CurveTag;
            var reflexId = _reflexController.GetCurrentModelId();
            if (test != null)
            {
                var curveSwapEar = new ReflexCurveSwapEarCommand(new TransactionId(), reflexId, test.TestId, test.ReflexType);
                _messenger.Send(curveSwapEar);
            }
        }
        

        #endregion

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        #region Functionality
        
        void UpdateOnlineReflexMeasurementSettings(bool showSettings, int probeTone, StimulusOutput stimulusOutput, ReflexSignalType reflexSignalType, double? reflexStimulusLevel)
        {
            // Shows the current reflex type, probe tone, stimulus level and output
            ShowReflexMeasurementSettings = showSettings;
            CurrentProbeToneFrequencyRd = probeTone;

            MeasuringReflexStimulusLevel = reflexStimulusLevel;
            
            MeasuringReflexSignalRoutning = stimulusOutput;
            
            MeasuringReflexSignalType = EnumUtil.ReflexSignalTypeToString(reflexSignalType);
        }


        void UpdateGraphAndYAxis()
        {
            UpdateReflexGraph(ReflexType.Decay);
            UpdateYAxis();
        }


        void UpdateReflexGraph(ReflexType reflexType)
        {
            if (reflexType != ReflexType.Decay)
            {
                return;
            }

            UpdateReflexGraph(_currentReflex);
        }

        void UpdateReflexGraph(IReflexReadModel reflex)
        {
            if (reflex == null)
            {
                return;
            }

            // We update the graph with the data from the currently managed reflex
            UpdateReflexGraph(reflex.ReflexTests);
        }

        [ExcludeFromCodeCoverage]
        private void shape_MaxDeflectionMarkerMovedEvent(object sender, MarkerMoveEventArgs e)
        {
            var decayGraph = DecayGraphVm;
            var test = GetDecayTestToShow(_currentReflex.ReflexTests);
            if(test == null)
            {
                ClearDeflectionsMarkers();
                return;
            }
            var minTime = test.PostTime;
            var maxTime = decayGraph.XMax;
            double halfDef = int.MinValue;

            var halfDeflectionMarker = decayGraph.MarkerShapes.FirstOrDefault(f => f is VerticalHalfDeflectionMarkerShape) as VerticalHalfDeflectionMarkerShape;
            if((halfDeflectionMarker != null) && (test != null))
            {
                halfDef = halfDeflectionMarker.Value + test.PreTime; // We need to store half-deflection from stimulus, however we are showing half-deflection in post-stimulus time range
                maxTime = (halfDef > 0.1)? halfDef - 0.1 : -1e-06;
            }


            var resetTime = Math.Min(Math.Max(minTime, e.MarkerValue + test.PreTime), maxTime);

            UpdateDeflectionsInModel(halfDef, false);
        }

        [ExcludeFromCodeCoverage]
        private void shape_HalfDeflectionMarkerMovedEvent(object sender, MarkerMoveEventArgs e)
        {
            var decayGraph = DecayGraphVm;
            var test = GetDecayTestToShow(_currentReflex.ReflexTests);
            if(test == null)
            {
                ClearDeflectionsMarkers();
                return;
            }
            // Marker values and the stored half-deflection time are both in post-stimulus time
            // (the graph draws the marker at the stored value), so the clamp uses the graph's own
            // bounds. For example, with XMax 10, maxTime is 10.
            var maxTime = decayGraph.XMax;
            var minTime = decayGraph.XMin > 0 ? decayGraph.XMin : 0;
            double stimBeginTime = int.MinValue;

            var stimBeginMarker = decayGraph.MarkerShapes.FirstOrDefault(f => f is StimBeginShape) as StimBeginShape;
            if(stimBeginMarker != null)
            {
                stimBeginTime = stimBeginMarker.Value;
                // The half-deflection time may not precede stimulus onset. The lower clamp is the
                // stim-begin value, or 0 if that value is negative.
                minTime = (stimBeginTime >= 0)? stimBeginTime : 0; // stimBeginTime must be positive, otherwise the half-deflection time should be set after stimulus beginning - we do not allow the half-deflection time to be set before stimulus beginning
            }


            // Clamps the dragged value into [minTime, maxTime] before it is sent to the model. If
            // minTime exceeds maxTime, maxTime wins, because Min is applied last.
            var resetTime = Math.Min(Math.Max(minTime, e.MarkerValue), maxTime);

            UpdateDeflectionsInModel(resetTime, false);
        }

        void UpdateDeflectionsInModel(double halfDeflection, bool curveHasJustCompleted = false)
        {
            var test = GetDecayTestToShow(_currentReflex.ReflexTests);
            if(test == null)
            {
                return;
            }
            // Eventually need to look for which one to display
            if (_currentReflex.IsReadOnly)
            {
                // Reset the deflection marker to what is in the model
                if (test != null)
                {
                    UpdateDeflectionMarkers(test.HalfDeflectionTime);
                }
                return;
            }

            // The model must be made editable before its id is read for the command, because the
            // id sent must be the one of the model that will be edited.
            _reflexController.EnsureEditableModel();
            var command = new ReflexCurveSetDeflectionTimesCommand(
                new TransactionId(),
                _reflexController.GetCurrentModelId(),
                test.TestId,
                halfDeflection,
                curveHasJustCompleted);
            _messenger.Send(command);
        }
        
        void UpdateReflexGraph(IReflexTests tests)
        {
            if(DecayGraphVm == null)
            {
                return;
            }

            // Nothing will be shown by either of the reflex graph vm's unless new shapes are added
            DecayGraphVm.ClearShapes();

            var test = GetDecayTestToShow(tests);
            // A null CurveTag tells the graph that there is no curve to delete or swap.
            DecayGraphVm.CurveTag = test;
            var activeModel = _reflexController.GetCurrentModel();

            
            // Be careful to set this field to the result singular.  Leaving it null will even identify that nothing can be deleted
            if (activeModel != null && test != null)
            {
                // Editing is enabled only when a test is shown and the active model is writable.
                DecayGraphVm.DataEditable = !activeModel.IsReadOnly; // Don't allow editing the model in wrong modes
            }
            else
            {
                DecayGraphVm.DataEditable = false;
            }

            // display the reflex description in the graph panel
            CurrentReflexDescriptionBlue = DecayResultUpdater.GetReflexDescription();
            CurrentReflexDescriptionRed = DecayResultUpdater.GetReflexDescription();
            if (test == null)
            {
                // No decay that we are able to show
                // Nothing will be shown by either of the reflex graph vm's unless new shapes are added
                ClearDeflectionsMarkers();
                return;
            }


            // add stimulus markers
            UpdateStimMarkers(test);

            var halfDefTime = test.HalfDeflectionTime;
            UpdateDeflectionMarkers(halfDefTime);

            // add three lines representing deflection
            var deflectionLines = new LineShape(CurveTypes.Ungrouped); // To display thicker for ipsi, we have to draw with thick line width, or everything is drawn thick ...
            // The brush is chosen by the test's ear, and line width 2 is used for all curves.
            deflectionLines.SetFormatting(_sideBrush[test.Ear], 2, 0, null); // set color, thickness, and size .. dual lines will have same formatting setting
            var points = new List<ISymbol>();

            foreach (var p in test.Curve)
            {
                // Curve times are shifted by PreTime, so the stimulus onset falls at x = 0. For
                // example, with PreTime 0.5 s, a sample at 0.7 s is drawn at 0.2 s.
                points.Add(new ImmittanceShapeSymbol(p.Time - test.PreTime, p.Deflection));
            }
            deflectionLines.SetLine(points); // add all of the points to the line
            DecayGraphVm.AddShape(deflectionLines); // add the line to the graph
        }

        /// <summary>
        /// Right ear is blue, left ear is red, and no ear is light gray. Every Ear value drawn must
        /// have an entry, or the indexer throws.
        /// </summary>
        readonly Dictionary<Ear, Brush> _sideBrush = new Dictionary<Ear, Brush>
        {{Ear.Right, Brushes.Blue},{Ear.Left, Brushes.Red},{Ear.None, Brushes.LightGray}};
        
        void UpdateStimMarkers(IReflexTest test)
        {
            var minTime = 0d;
            var stimBegin = test.StimTime;
            var lastCurvePoint = test.Curve.LastOrDefault();
            var maxTime = lastCurvePoint != null ? lastCurvePoint.Time : 0;

            var stimBeginShape = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is StimBeginShape) as StimBeginShape;
            // The stimulus-begin marker sits at 0 and is shown only if the curve's last sample
            // time is after 0.
            if (minTime < maxTime)
            {
                // ensure stim begin shape is in graph
                if (stimBeginShape == null)
                {
                    DecayGraphVm.MarkerShapes.Add(stimBeginShape = new StimBeginShape());
                }
                // Values are assigned only on change, to avoid redundant property notifications.
                if (stimBeginShape.Value != minTime)
                {
                    stimBeginShape.Value = minTime;
                    stimBeginShape.CenterValue = 0;
                }
            }
            else
            {
                // ensure stim begin marker is not in graph
                if (stimBeginShape != null)
                {
                    DecayGraphVm.MarkerShapes.Remove(stimBeginShape);
                }
            }

            var stimEndShape = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is StimEndShape) as StimEndShape;
            // The stimulus-end marker is shown only when StimTime falls before the last curve
            // sample.
            if (stimBegin < maxTime)
            {
                // ensure stim end shape is in graph
                if (stimEndShape == null)
                {
                    DecayGraphVm.MarkerShapes.Add(stimEndShape = new StimEndShape());
                }
                if (stimEndShape.Value != stimBegin)
                {
                    stimEndShape.Value = stimBegin;
                    stimEndShape.CenterValue = 0;
                    return;
                }
            }
            else
            {
                // ensure stim end marker is not in graph
                if (stimEndShape != null)
                {
                    DecayGraphVm.MarkerShapes.Remove(stimEndShape);
                }
            }
        }

        void UpdateDeflectionMarkers(double halfDeflection)
        {
            if (Double.IsNaN(halfDeflection))
            {
                ClearDeflectionsMarkers();
                return;
            }

            var halfDefMarker1 = (DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is VerticalHalfDeflectionMarkerShape) as VerticalHalfDeflectionMarkerShape);
            if (halfDefMarker1 == null)
            {
                // add new marker
                DecayGraphVm.MarkerShapes.Add(halfDefMarker1 = new VerticalHalfDeflectionMarkerShape());
                halfDefMarker1.MarkerMovedEvent += shape_HalfDeflectionMarkerMovedEvent;
            }
            // An existing marker is reused, so its MarkerMovedEvent subscription is attached only
            // once.
            halfDefMarker1.Value = halfDeflection;
            
        }


        void ClearDeflectionsMarkers()
        {
            ClearMaxDeflectionMarker();
            ClearHalfDeflectionMarker();
        }

        void ClearMaxDeflectionMarker()
        {

            var maxDefMarker = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is VerticalMaxDeflectionMarkerShape) as VerticalMaxDeflectionMarkerShape;
            if (maxDefMarker != null)
            {
                // remove it
                DecayGraphVm.MarkerShapes.Remove(maxDefMarker);
            }
        }

        void ClearHalfDeflectionMarker()
        {
            var halfDefMarker = DecayGraphVm.MarkerShapes.FirstOrDefault(f => f is VerticalHalfDeflectionMarkerShape) as VerticalHalfDeflectionMarkerShape;
            if (halfDefMarker != null)
            {
                // remove it
                DecayGraphVm.MarkerShapes.Remove(halfDefMarker);
            }
        }


        void UpdateYAxis()
        {
            var yAxis = GetYAxis(_reflexDecayViewOptions.DeflectionScale);
            DecayGraphVm.UpdateYAxis(yAxis);
        }


        DoubleCollection GetYAxis(double viewOptionValue)
        {
            // yAxis values stored in Immittance db as half of peak to peak value
            var halfScale = viewOptionValue / 3;
            return new DoubleCollection(
                    new List<double>()
                                    {
                                        -halfScale,
                                        0,
                                        halfScale,
                                        halfScale * 2,
                                        halfScale * 3
                                    });
        }


        IReflexTest GetDecayTestToShow(IReflexTests tests)
        {
            // if there are no tests
            if (tests == null)
            {
                return null;
            }

            // if no selected reflexResultDetails, abort
            if (DecayResultUpdater.SelectedSubtable == null || DecayResultUpdater.SelectedSubtable.SelectedResult == null)
            {
                return null;
            }

            // SingleOrDefault throws if more than one test matches the selection. ShouldWeShow
            // must therefore narrow the tests to one ear, one probe tone, one signal type and one
            // side. Zero matches returns null, and callers then clear the markers.
            return tests.SingleOrDefault(ShouldWeShow);
        }

        bool ShouldWeShow(IReflexTest test)
        {
            var reflexResult = DecayResultUpdater.SelectedSubtable.SelectedResult;
            // Signal types are compared by their display string, because the table result stores
            // its frequency as text.
            var condition1 =
                test.ReflexType == ReflexType.Decay &&
                test.Ear == SelectedEar &&
                test.ProbeToneFrequency == DecayResultUpdater.SelectedSubtable.ProbeToneFrequency &&
                EnumUtil.ReflexSignalTypeToString(test.StimulusType) == reflexResult.Frequency;

            // Side filter: a Probe-output test passes side1 automatically, so it is shown only
            // when ipsi is selected. A Reference-output test passes side2 automatically, so it is
            // shown only when contra is selected. A test on any other output needs both ipsi and
            // contra selected.
            var side1 = test.StimulusOutput == StimulusOutput.Probe || reflexResult.IsContraSelected;
            var side2 = test.StimulusOutput == StimulusOutput.Reference || reflexResult.IsIpsiSelected;

            return condition1 && side1 && side2;
        }

        void UpdateReflexModel(ReflexId reflexId)
        {
            // The cached model is refetched only when it is missing or its id differs from the
            // event's id. The controller's current model is assumed to be the one with that id.
            if(_currentReflex == null || _currentReflex.ModelId != reflexId)
            {
                _currentReflex = _reflexController.GetCurrentModel();
            }
        }

        /// <summary>
        /// forceEar defaults to true here, whereas model reloads pass false.
        /// </summary>
        void UpdateReflexResults(ReflexType reflexType, bool forceEar=true)
        {
            if (reflexType != ReflexType.Decay)
            {
                return;
            }
            // UpdateReflexResults dereferences _currentReflex without a null check, so it requires
            // a model to have been loaded first.
            var decayTests = _currentReflex.ReflexTests.ToList();
            DecayResultUpdater.UpdateReflexResults(decayTests, _alwaysShowSignalTypes.Tests, forceEar);
        }

        void UpdateAlwaysShowSignalTypes()
        {
            // Only frequencies whose flag is true are kept.
            var dict = _reflexDecayViewOptions.AlwaysShowDecayFrequencies.Where(f => f.Value).ToList();
            _alwaysShowSignalTypes = new AlwaysShowSignalTypes(dict, GeneralMeasurementSettings, _reflexController, ReflexType.Decay);
        }

        #endregion

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        #region Properties

        // Reflex graph files, separate table param
        public ReflexDecayResultUpdater DecayResultUpdater { get; protected set; }
        
        // Graph properties
        public TympGraphVm TympGraphVmInDecay
        {
            get { return GetValue<TympGraphVm>("TympGraphVmInDecay"); }
            set { SetValue("TympGraphVmInDecay", value); }
        }

        public int CurrentProbeToneFrequencyRd
        {
            get { return GetValue<int>("CurrentProbeToneFrequencyRd"); }
            protected set { SetValue("CurrentProbeToneFrequencyRd", value); }
        }

        public double? MeasuringReflexStimulusLevel
        {
            get { return GetValue<double?>("MeasuringReflexStimulusLevel"); }
            protected set { SetValue("MeasuringReflexStimulusLevel", value); }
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

        // Measurement settings
        public bool ShowReflexMeasurementSettings
        {
            get { return GetValue<bool>("ShowReflexMeasurementSettings"); }
            set { SetValue("ShowReflexMeasurementSettings", value); }
        }

        //The decay description for the blue ear trace
        public string CurrentReflexDescriptionBlue
        {
            get { return GetValue<string>("CurrentReflexDescriptionBlue"); }
            protected set { SetValue("CurrentReflexDescriptionBlue", value); }
        }


        //The decay description for the red ear trace
        public string CurrentReflexDescriptionRed
        {
            get { return GetValue<string>("CurrentReflexDescriptionRed"); }
            protected set { SetValue("CurrentReflexDescriptionRed", value); }
        }

        // DecayGraphVm property
        public DecayGraphVM DecayGraphVm { get; protected set; }

        #endregion

        #region Fields
        //------------------------------------------------------------------
        //------------------------------------------------------------------
        #region Fields

        readonly ITympController _tympController;
        readonly IReflexController _reflexController;
        IGUIMessenger _messenger;
        readonly ITympScreeningViewOptions _tympScreeningViewOptions;
        readonly IGeneralViewOptions _generalViewOptions;

        readonly IReflexDecayMeasurementSettings _reflexDecayMeasurementSettings;

        readonly IReflexDecayViewOptions _reflexDecayViewOptions;
        
        readonly ILogger _logger;

        // cache the model
        IReflexReadModel _currentReflex;

        AlwaysShowSignalTypes _alwaysShowSignalTypes;
        #endregion
        #endregion
    }
}
