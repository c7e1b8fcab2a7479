/*
 * Keeps a results table and a pressure graph in step with the current ETFP model for the selected
 * ear. The protected constructor builds both updaters and hooks the graph's curve and marker
 * events. The public constructor then reads settings, sets the ear and pressure scale, does a
 * first refresh, and registers for messenger events last. Incoming messages funnel into
 * UpdateGraphAndTable, which re-reads the controller's current model on every call. Edits made on
 * the graph go the other way: they become commands sent through the messenger rather than direct
 * model changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.ETFP;
using IxbeVel.Immittance.ViewOptions.Interface.ETFP;
using Jalvetro.Framework.DI.Interface.Register;
using ETFPPeakPressureArgs = IxbeVel.Immittance.UIElements.TwoPointMarkerMoveEventArgs;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Presentation.ETFP
{
    [RegisterResource("TMResources.xaml")]
    [RegisterType(typeof(IETFPVM))]
    public class ETFPVM : ViewModelBase, IETFPVM, IDependency
    {
        private readonly IETFPController _etfpController;
        private IGUIMessenger _messenger;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private readonly IETFPViewOptions _etftpViewOptions;

        /// <summary>
        /// Chained by the public constructor through this(), so both updaters and their event hooks
        /// exist before that constructor's body touches EtfpGraphUpdater.
        /// </summary>
        protected ETFPVM()
        {
            EtfpResultUpdater = new ETFPResultUpdater(new ETFPResultTableVM());
            EtfpGraphUpdater = new ETFPGraphUpdater(new EtfpGraphVM());
            EtfpGraphUpdater.MarkerMovedEvent += EtfpGraphUpdater_MarkerMovedEvent;
            EtfpGraphUpdater.GraphVm.DeleteCurveEvent += GraphVm_DeleteCurveEvent;
            EtfpGraphUpdater.GraphVm.SwapEarEvent += GraphVm_SwapEarEvent;
            EtfpGraphUpdater.GraphVm.DeleteMarkerEvent += GraphVm_DeleteMarkerEvent;
            EtfpGraphUpdater.GraphVm.AddMarkerEvent += GraphVm_AddMarkerEvent;
        }

        /// <summary>
        /// Order matters here: the view options must be read before UpdatePressureScaleOnGraph uses
        /// them, and SelectedEar must be set before UpdateGraphAndTable filters tests by ear. The
        /// casts throw if the repository returns settings of another type.
        /// </summary>
        public ETFPVM (IETFPController etfpController, IGUIMessenger messenger, ISettingsRepository measurementSettingsRepository)
            : this()
        {
            _etfpController = etfpController;
            _generalMeasurementSettings = (IGeneralMeasurementSettings) measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _etftpViewOptions = (IETFPViewOptions) measurementSettingsRepository.GetSettings(ETFPViewOptionModelId.UniqueId);

            SelectedEar = _generalMeasurementSettings.Ear;
            EtfpGraphUpdater.GraphVm.PressureUnitString = StringResource.DecaPascal;
            UpdatePressureScaleOnGraph();
            UpdateGraphAndTable(true, true);
            SetupMessenger(messenger);
        }

        /// <summary>
        /// Each Register call routes one message type to the HandleEvent overload whose parameter
        /// type matches it.
        /// </summary>
        private void SetupMessenger(IGUIMessenger messenger)
        {
            _messenger = messenger;
            _messenger.Register<DataModelUpdatedEvent<ETFPId, DateTime, List<ETFPTest>>>(this, HandleEvent);
            _messenger.Register<ModelContentChangedEvent<ETFPId>>(this, HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ETFPViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ETFPPointsStoredEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveDeletedEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveAbortedEvent>(this, HandleEvent);
            _messenger.Register<ETFPUpdatedTubeOpeningEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurvesDataReceivedEvent>(this, HandleEvent);
        }

        private void HandleEvent(ETFPViewOptionsUpdatedEvent obj)
        {
            UpdatePressureScaleOnGraph();
        }

        private void HandleEvent(ETFPCurveInitializedEvent ev)
        {
            UpdateGraphAndTable(true, true);
        }

        private void HandleEvent(ETFPCurveDeletedEvent ev)
        {
            UpdateGraphAndTable(true, true);
        }

        private void HandleEvent(ETFPPointsStoredEvent ev)
        {
            // Stored points only redraw the graph; the table is left as it is.
            UpdateGraphAndTable(false, true);
        }

        private void HandleEvent(ModelContentChangedEvent<ETFPId> ev)
        {
            UpdateGraphAndTable(true, true);
        }

        private void HandleEvent(ETFPCurveAbortedEvent ev)
        { UpdateGraphAndTable(true, true); }

        private void HandleEvent(DataModelUpdatedEvent<ETFPId, DateTime, List<ETFPTest>> ev)
        {
            UpdateGraphAndTable(true, true);
        }

        private void HandleEvent(ETFPUpdatedTubeOpeningEvent ev)
        {
            // A tube opening update refreshes only the table and leaves the graph untouched.
            UpdateGraphAndTable(true, false);
        }

        /// <summary>
        /// The ear is switched before the refresh so that the refresh shows the new ear's test. The
        /// refresh runs even when the ear did not change.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            if (ev.HasNewEar())
                SelectedEar = ev.GetEar();

            UpdateGraphAndTable(true, true);
        }

        private void HandleEvent(ETFPCurvesDataReceivedEvent ev)
        {
            UpdateGraphAndTable(true, true);
        }

        [ExcludeFromCodeCoverage]
        private void GraphVm_DeleteCurveEvent(object sender, ETFPCurveArgs e)
        {
            // EnsureEditableModel runs before GetCurrentModelId, so the id sent is the one current
            // after that call. A tag that is not an IETFPTest makes the cast throw. A null tag
            // returns without a command, though the editable model was still requested.
            _etfpController.EnsureEditableModel();
            var test = (IETFPTest) e.CurveTag;
            var modelId = _etfpController.GetCurrentModelId();
            if (test == null)
                return;
            var command = new DeleteETFPCurveCommand(new TransactionId(), modelId, test.TestId);
            _messenger.Send(command);
        }

        [ExcludeFromCodeCoverage]
        private void GraphVm_SwapEarEvent(object sender, ETFPCurveArgs e)
        {
            _etfpController.EnsureEditableModel();
            var modelId = _etfpController.GetCurrentModelId();
            // The command carries only the model id, so the curve from the event arguments is not
            // used.
            var command = new SwapEarETFPCurveCommand(new TransactionId(), modelId);
            _messenger.Send(command);
        }

        [ExcludeFromCodeCoverage]
        private void GraphVm_DeleteMarkerEvent(object sender, ETFPCurveArgs e)
        {
            _etfpController.EnsureEditableModel();
            var modelId = _etfpController.GetCurrentModelId();

            // First throws if no test matches SelectedEar. The removed opening goes in the
            // old-value slot and the new-value slot is null; GraphVm_AddMarkerEvent fills the
            // slots the other way round.
            var testId = _etfpController.GetCurrentModel().Tests.First(t => t.Ear == SelectedEar).TestId;
            var command = new ETFPUpdateTubeOpeningCommand(
                new TransactionId(), modelId, testId,
                new ETFPTubeOpening(e.ActiveShape.ValueP1, e.ActiveShape.ValueP2), null);
            _messenger.Send(command);
        }

        [ExcludeFromCodeCoverage]
        private void GraphVm_AddMarkerEvent(object sender, ETFPCurveArgs e)
        {
            _etfpController.EnsureEditableModel();
            var modelId = _etfpController.GetCurrentModelId();

            var testId = _etfpController.GetCurrentModel().Tests.First(t => t.Ear == SelectedEar).TestId;
            var command = new ETFPUpdateTubeOpeningCommand(new TransactionId(), modelId, testId, null,
                new ETFPTubeOpening(e.ActiveShape.ValueP1, e.ActiveShape.ValueP2));
            _messenger.Send(command);
        }

        [ExcludeFromCodeCoverage]
        private void EtfpGraphUpdater_MarkerMovedEvent (object sender, ETFPPeakPressureArgs e)
        {
            // On a read-only model no command is sent; table and graph are refreshed from the
            // stored test, so the view shows the stored values rather than the drag.
            var readModel = _etfpController.GetCurrentModel();
            if (readModel.IsReadOnly)
            {
                var test = readModel.Tests.FirstOrDefault(t => t.Ear == SelectedEar);
                if (test != null)
                {
                    EtfpResultUpdater.Update(test);
                    EtfpGraphUpdater.Update(test);
                }
            }
            else
            {
                // Only this branch asks for an editable model, after which the current model is
                // fetched again to get the test id.
                _etfpController.EnsureEditableModel();

                var modelId = _etfpController.GetCurrentModelId();
                var testId = _etfpController.GetCurrentModel().Tests.First(t => t.Ear == SelectedEar).TestId;
                // The old and new marker pressures from the drag become the original and new tube
                // openings of one update command.
                var command = new ETFPUpdateTubeOpeningCommand(new TransactionId(), modelId, testId,
                    new ETFPTubeOpening(e.P1Original, e.P2Original),
                    new ETFPTubeOpening(e.P1New, e.P2New));
                _messenger.Send(command);
            }
        }

        /// <summary>
        /// Sets the graph's Y range and tick values from the view options. For example, Positive
        /// gives −25 to 475 with ticks from 0 to 450 every 50, leaving 25 of margin past each outer
        /// tick. An enum value not listed here leaves the axis unchanged.
        /// </summary>
        private void UpdatePressureScaleOnGraph()
        {
            switch (_etftpViewOptions.PressureScale)
            {
                case ETFPPressureScale.Positive:
                    EtfpGraphUpdater.GraphVm.YMin = -25;
                    EtfpGraphUpdater.GraphVm.YMax = 475;
                    EtfpGraphUpdater.GraphVm.YAxisValues = new DoubleCollection(new List<double> { 0, 50, 100, 150, 200, 250, 300, 350, 400, 450 });
                    break;
                case ETFPPressureScale.Negative:
                    EtfpGraphUpdater.GraphVm.YMin = -475;
                    EtfpGraphUpdater.GraphVm.YMax = 25;
                    EtfpGraphUpdater.GraphVm.YAxisValues = new DoubleCollection(new List<double> { -450, -400, -350, -300, -250, -200, -150, -100, -50, 0 });
                    break;
                case ETFPPressureScale.Symmetric475:
                    EtfpGraphUpdater.GraphVm.YMin = -475;
                    EtfpGraphUpdater.GraphVm.YMax = 475;
                    EtfpGraphUpdater.GraphVm.YAxisValues = new DoubleCollection(new List<double> { -400, -300, -200, -100, 0, 100, 200, 300, 400 });
                    break;
                case ETFPPressureScale.Symmetric600:
                    EtfpGraphUpdater.GraphVm.YMin = -625;
                    EtfpGraphUpdater.GraphVm.YMax = 475;
                    EtfpGraphUpdater.GraphVm.YAxisValues = new DoubleCollection(new List<double> { -600, -500, -400, -300, -200, -100, 0, 100, 200, 300, 400 });
                    break;
            }
        }

        /// <summary>
        /// Stored through ViewModelBase under the string key, which must match the property name.
        /// </summary>
        public Ear SelectedEar
        {
            get { return GetValue<Ear>("SelectedEar"); }
            protected set { SetValue("SelectedEar", value); }
        }

        public ETFPResultUpdater EtfpResultUpdater { get; protected set; }
        public ETFPGraphUpdater EtfpGraphUpdater { get; protected set; }

        /// <summary>
        /// Returns early when both flags are false. Otherwise it first sets the editing flags from
        /// the model, even when only one view is updated.
        /// </summary>
        private void UpdateGraphAndTable(bool updateTable, bool updateGraph)
        {
            if (!updateTable && !updateGraph)
                return;
            var readModel = _etfpController.GetCurrentModel();
            // SingleOrDefault throws if two tests share the selected ear, whereas the marker
            // handlers use First. With no model or no matching test, test is null and null is
            // passed to the updaters.
            var test = readModel != null ? readModel.Tests.SingleOrDefault(t => t.Ear == SelectedEar) : null;

            if (readModel != null && test != null)
            {
                EtfpGraphUpdater.GraphVm.DataEditable = !readModel.IsReadOnly;
                // The graph allows another tube opening only below four, e.g. three openings gives
                // true and four gives false.
                EtfpGraphUpdater.GraphVm.MoreTubeOpeningsAllowed = test.TubeOpenings.Count() < 4;
            }
            else
            {
                // Without a model or a test for the ear, editing and adding openings are both
                // switched off.
                EtfpGraphUpdater.GraphVm.DataEditable = false;
                EtfpGraphUpdater.GraphVm.MoreTubeOpeningsAllowed = false;
            }
            if (updateTable)
                EtfpResultUpdater.Update(test);

            if (updateGraph)
                EtfpGraphUpdater.Update(test);
        }
    }
}
