using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Baek.Common;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ITympTest = IxbeVel.Immittance.DataModel.Interface.Tymp.ITympTest;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// Keeps every registered result table in step with the current tymp model and with the view
    /// options and measurement settings; only the first table may write the selection back to the
    /// model.
    /// </summary>
    public abstract class TympResultTableUpdaterBase : ITympResultTableUpdaterBase, ISingletonInScopeDependency
    {
        private readonly List<TympResultTableVM> _viewModels = new List<TympResultTableVM>();
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private readonly IGeneralViewOptions _generalViewOptions;
        private readonly ITympScreeningViewOptions _tympViewOptions;
        private readonly ITympController _tympController;
        private readonly TympModelUpdater _tympModelUpdater;
        private readonly TympResultRowEntryFactory _rowFactory;
        private bool _insideUpdate;

        /// <summary>
        /// The general measurement settings and general view options come from the settings
        /// repository and are cast to their interfaces, so the repository has to hold those types
        /// under these ids.
        /// </summary>
        public TympResultTableUpdaterBase(ValdaVan.Modules.Common.EventProcessingPresentation.Interface.IGUIMessenger messenger, ITympController tympController, ISettingsRepository settingsRepo, ITympScreeningViewOptions tympViewOptions)
        {
            _generalMeasurementSettings = (IGeneralMeasurementSettings)settingsRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _tympViewOptions = tympViewOptions;
            _generalViewOptions = (IGeneralViewOptions)settingsRepo.GetSettings(GeneralViewOptionModelId.UniqueId);
            _tympController = tympController;

            // The model updater is built before the row factory because the factory takes it as a
            // dependency.
            _tympModelUpdater = new TympModelUpdater(messenger, tympController, _tympViewOptions, _generalMeasurementSettings);

            _rowFactory = new TympResultRowEntryFactory(_generalViewOptions, _tympViewOptions, _tympController, _tympModelUpdater);

            // Registration comes last so that no event can arrive before the fields that the
            // handlers read have been set.
            SetupMessenger(messenger);
        }

        protected virtual void SetupMessenger(ValdaVan.Modules.Common.EventProcessingPresentation.Interface.IGUIMessenger messenger)
        {
            // data model changes
            messenger.Register<DataModelUpdatedEvent<TympId, DateTime, List<TympTest>>>(this, HandleEvent);
            messenger.Register<ActiveModelChangedEvent<TympId>>(this, HandleEvent);

            // settings changes
            messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            messenger.Register<TympScreeningViewOptionsUpdatedEvent>(this, HandleEvent);

            // curve changes
            messenger.Register<TympCurveChangedEvent>(this, HandleEvent);
            messenger.Register<TympCurveInitializedEvent>(this, HandleEvent);
            messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
            messenger.Register<TympCurveDeletedEvent>(this, HandleEvent);
            messenger.Register<TympCurveRearrangedEvent>(this, HandleEvent);
            messenger.Register<TympCurveIncludedChangedEvent>(this, HandleEvent);
            messenger.Register<TympCurveAbortedEvent>(this, HandleEvent);
            messenger.Register<TympCurvesDataReceivedEvent>(this, HandleEvent);
        }

        public void AddTarget(object tympResultTableVm)
        {
            var viewModel = tympResultTableVm as TympResultTableVM;
            if (viewModel == null)
                throw new ArgumentOutOfRangeException("AddTarget says: I can only handle the type IxbeVel.Immittance.UIElements.TympResultTableVM");

            AddViewModel(viewModel);
        }

        private void AddViewModel(TympResultTableVM viewModel)
        {
            _viewModels.Add(viewModel);
            // The unit texts are written before the rows are built, and the rows are then rebuilt
            // here without touching the model.
            UpdateUnits(viewModel); // NOTE: MUST be followed by an UpdateResultTable or the result table will have no rows!
            UpdateResultTable(viewModel, false);
        }

        public void UpdateResultTable()
        {
            // we're only interested in the first
            if (!_viewModels.Any())
                return;

            // don't allow recursive calls during select
            if (_insideUpdate)
                return;
            _insideUpdate = true;
            // Only the first table may push its selection into the model, so a selection is never
            // written more than once per refresh.
            UpdateResultTable(_viewModels[0], true);

            // now update the rest
            for (int i = 1; i < _viewModels.Count; i++)
            {
                UpdateResultTable(_viewModels[i], possiblyUpdateModel: false);
            }
            _insideUpdate = false;
        }

        /// <summary>
        /// Clears and rebuilds every row, then reapplies the selection, so the table always shows
        /// the current model, including when there is no model.
        /// </summary>
        private void UpdateResultTable(TympResultTableVM tympResultTable, bool possiblyUpdateModel)
        {
            var tymp = _tympController.GetCurrentModel();

            tympResultTable.ClearResults();

            tympResultTable.DateString = GetDateString(tymp);

            // With no current model the table is left editable.
            tympResultTable.IsReadonly = tymp != null && tymp.IsReadOnly;
            tympResultTable.TwOrGradientHeaderText = _tympViewOptions.UseTympanicWidth ? StringResource.TympanicWidth : StringResource.Ratio;
            tympResultTable.TwOrGradientUnit = _tympViewOptions.UseTympanicWidth ? StringResource.DecaPascal : string.Empty;

            if (tymp != null)
            {
                AddDataToTable(tympResultTable, tymp);
            }

            // Pads the table to at least three rows, so an empty or short model still shows three
            // rows.
            tympResultTable.EnsureMinimumCount(3);

            if (possiblyUpdateModel)
            {
                _tympModelUpdater.UpdateSelectionInModel(tymp, tympResultTable, null);
            }
            // The table selection is always taken from the view options, after any write to the
            // model.
            UpdateSelectionInTable(tympResultTable, new TympSelectionArgs(TympSelectionGuiAction.SetSelected), null);
        }

        private void UpdateUnits(TympResultTableVM viewModel = null)
        {
            // When there is no model, or every test is at 226 Hz, the unit texts use 226 Hz; one
            // test at any other frequency switches every table to 1000 Hz.
            var soundAbsorbedSelected = IsOnly226HzTympCurvesAvailable(_tympController);
            int freqInUnit = soundAbsorbedSelected ? 226 : 1000;
            // Falls back to the default unit when no unit is set.
            var unit = _generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit;

            string saUnitText = EnumUtil.AdmittanceUnitToSaUnitString(unit, freqInUnit);
            string ecvUnitText = EnumUtil.TympUnitToEcvUnitString(unit, freqInUnit);
            string quantityText = EnumUtil.TympUnitToQuantityString(unit, freqInUnit);

            if (viewModel != null)
            {
                UpdateUnits(viewModel, saUnitText, ecvUnitText, quantityText);
            }
            else
            {
                foreach (var vm in _viewModels)
                {
                    UpdateUnits(vm, saUnitText, ecvUnitText, quantityText);
                }
            }
        }

        private void UpdateUnits(TympResultTableVM viewModel, string saUnitText, string ecvUnitText, string quantityText)
        {
            viewModel.SaUnit = saUnitText;
            viewModel.EcvUnit = ecvUnitText;
            viewModel.StaticAdmittanceHeaderText = quantityText;
        }

        private void Add(ITympTest test)
        {
            foreach (TympResultTableVM tympResultTable in _viewModels)
            {
                Add(tympResultTable, test);
            }
        }

        private void Add(TympResultTableVM viewModel, ITympTest test)
        {
            // A manual table takes only wide-band sweeps; any other sweep is skipped for that
            // table.
            if (viewModel.IsManualTymp && test.SweepSpeed != TympSweepSpeed.WideBand)
                return;

            var tympScreenerRow = _rowFactory.GetResultRow(viewModel, test);
            viewModel.AddToResults(tympScreenerRow);
        }

        private void UpdateCompletedCurve(ITympReadModel tymp, int testId)
        {
            if (!_viewModels.Any())
                return;

            UpdateCompletedCurve(_viewModels[0], tymp, testId);
            for (int i = 1; i < _viewModels.Count; i++)
            {
                UpdateCompletedCurve(_viewModels[i], tymp, testId);
            }
        }

        private void UpdateCompletedCurve(TympResultTableVM viewModel, ITympReadModel tymp, int testId)
        {
            // A table that has no row for this curve is left as it is; that is also the case when
            // it filtered the curve out.
            if (viewModel.ResultsEntries.All(t => t.CurveNumber != testId))
                return;

            // SingleOrDefault throws if two tests share the same id.
            var test = tymp.Tests.SingleOrDefault(t => t.TestId == testId);
            if (test == null)
            {
                // never mind
                UpdateResultTable();
                return;
            }

            var index = GetCurveIndex(viewModel, testId);
            viewModel.UpdateResults(_rowFactory.GetResultRow(viewModel, test), index);
        }

        private void DeleteCurve(bool allCurvesDeleted, Ear ear, int curveNumber)
        {
            if (!_viewModels.Any())
                return;

            var onlyOne = _viewModels.Count == 1;
            bool updatedModel = false;
            for (int i = 0; i < _viewModels.Count; i++)
            {
                // Binds as (!updatedModel && !IsManualTymp) || onlyOne. Only the first non-manual
                // table writes the model selection; a lone table writes it even when it is manual.
                var possiblyUpdateModel = !updatedModel && !_viewModels[i].IsManualTymp || onlyOne;
                DeleteCurve(_viewModels[i], allCurvesDeleted, ear, curveNumber, possiblyUpdateModel);
                if (possiblyUpdateModel)
                {
                    updatedModel = true;
                }
            }
        }

        private void DeleteCurve(TympResultTableVM viewModel, bool allCurvesDeleted, Ear ear, int curveNumber, bool possiblyUpdateModel)
        {
            var currentTymp = _tympController.GetCurrentModel();
            if (!allCurvesDeleted)
            {
                Delete(viewModel, currentTymp, curveNumber, possiblyUpdateModel);
            }
            else
            {
                Delete(viewModel, currentTymp, ear, possiblyUpdateModel);
            }
            // A full refresh follows every per-table delete, so the partial removal mainly chooses
            // which table updates the model selection first.
            UpdateResultTable();
        }

        private void Delete(TympResultTableVM viewModel, DataModel.Interface.Tymp.ITympReadModel currentTymp, int curveNumber, bool possiblyUpdateModel)
        {
            int curveIdx = GetCurveIndex(viewModel, curveNumber);
            if (curveIdx < 0)
                return;

            viewModel.RemoveResult(curveIdx);
            viewModel.EnsureMinimumCount(3);
            if (possiblyUpdateModel)
                _tympModelUpdater.UpdateSelectionInModel(currentTymp, viewModel, null);
        }

        private void Delete(TympResultTableVM viewModel, DataModel.Interface.Tymp.ITympReadModel currentTymp, Ear ear, bool possiblyUpdateModel)
        {
            // IsRed marks left-ear rows, so deleting all curves of one ear removes only that ear's
            // rows.
            var rows = viewModel.ResultsEntries.Where(r => r.IsRed == (ear == Ear.Left)).Select(r => r.CurveNumber).ToList();

            // Curve numbers are collected first and their indices looked up again after each
            // removal, because each removal shifts the later rows.
            foreach (var row in rows)
            {
                var curveIdx = GetCurveIndex(viewModel, row);
                if (curveIdx >= 0)
                {
                    viewModel.RemoveResult(curveIdx);
                }
            }
            viewModel.EnsureMinimumCount(3);
            if (possiblyUpdateModel)
                _tympModelUpdater.UpdateSelectionInModel(currentTymp, viewModel, null);
        }

        private void ReArrange(int curveNumber, RearrangeMode rearrangeMode)
        {
            foreach (var vm in _viewModels)
            {
                ReArrange(vm, curveNumber, rearrangeMode);
            }
        }


        private void ReArrange(TympResultTableVM viewModel, int curveNumber, RearrangeMode rearrangeMode)
        {
            int curveIdx = GetCurveIndex(viewModel, curveNumber);
            if (curveIdx == -1)
                return;

            switch (rearrangeMode)
            {
                case RearrangeMode.Up:
                case RearrangeMode.Down:
                    // note: caller takes care of case where curveIdx is already at the first or last position (-1/+1)
                    var newIdx = rearrangeMode == RearrangeMode.Up ? curveIdx - 1 : curveIdx + 1;
                    // Only moving up past the top is guarded here; moving down past the end is
                    // left to the caller.
                    if (newIdx < 0)
                        return;

                    viewModel.MoveResult(curveIdx, newIdx);
                    break;

                case RearrangeMode.ToTop:
                    // first determine current curve's ear
                    var tymp = _tympController.GetCurrentModel();
                    // Single throws if the curve is missing from the model or appears in it more
                    // than once.
                    var test = tymp.Tests.Single(t => t.TestId == curveNumber);
                    // Left rows come first in the table, so a left curve, or a table with no left
                    // rows, moves to index 0.
                    if (test.Ear == Ear.Left || viewModel.ResultsEntries.Where(r => r.IsRed).ToList().Count == 0)
                    {
                        // left or no right: top of list (0)
                        viewModel.MoveResult(curveIdx, 0);
                        break;
                    }

                    // right: one past the last left (not necessarily the last and surely not the first)
                    var newIdx2 = viewModel.ResultsEntries.IndexOf(viewModel.ResultsEntries.Last(r => r.IsRed)) + 1;
                    viewModel.MoveResult(curveIdx, newIdx2);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Unknown RearrangeMode: " + rearrangeMode);
            }
        }

        private void UpdateSelectionInTable(TympSelectionArgs selectionArgs, ITympReadModel tymp)
        {
            foreach (var vm in _viewModels)
            {
                UpdateSelectionInTable(vm, selectionArgs, tymp);
            }
        }

        internal void UpdateSelectionInTable(TympResultTableVM viewModel, TympSelectionArgs selectionArgs, ITympReadModel tymp)
        {
            switch (selectionArgs.Action)
            {
                case TympSelectionGuiAction.ClearSelection:
                    // already took care of inside view model
                    return;

                case TympSelectionGuiAction.SetSelected:
                    // The selected curve number is read from the view options' selection state, so
                    // all tables show the same selection.
                    var selected = _tympViewOptions.MyTympSelectionState.GetSelectedCurveNumber();
                    viewModel.Select(selected);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("unknown TympSelectionGuiAction: " + selectionArgs.Action);
            }
        }

        private void AddDataToTable(TympResultTableVM viewModel, ITympReadModel tymp)
        {
            if (tymp == null || tymp.Tests == null)
                return;

            foreach (var test in tymp.Tests)
            {
                // Tests that fail the filter are skipped, so the row order follows the model order
                // of the tests that are shown.
                if (!ShouldWeShow(tymp, test, viewModel))
                    continue;

                var tympScreenerRow = _rowFactory.GetResultRow(viewModel, test);
                viewModel.AddToResults(tympScreenerRow);
            }
        }


        private void SetIncludeInGui(int curveNumber, bool include)
        {
            foreach (var vm in _viewModels)
            {
                SetIncludeInGui(vm, curveNumber, include);
            }
        }

        private void SetIncludeInGui(TympResultTableVM viewModel, int curveNumber, bool include)
        {
            // A table without this curve ignores the change.
            var curve = viewModel.GetRow(curveNumber);
            if (curve != null)
            {
                curve.Included = include;
            }
        }

        private bool ShouldWeShow(ITympReadModel tymp, ITympTest test, TympResultTableVM table)
        {
            if (table.IsManualTymp && test.SweepSpeed != TympSweepSpeed.WideBand)
                return false;
            // In single-ear view only tests for the ear chosen in the measurement settings are
            // shown.
            if (!_tympViewOptions.UseBinauralView && test.Ear != _generalMeasurementSettings.Ear)
                return false;
            // Tests are read from the same model that the index is looked up in, so this check
            // only rejects a test whose id cannot be found by that lookup.
            if (GetCurveIndex(tymp, test.TestId) == -1)
                return false;

            return true;
        }

        private int GetCurveIndex(TympResultTableVM table, int curveNumber)
        {
            var i = 0;
            foreach (var curveCurveRow in table.ResultsEntries)
            {
                if (curveCurveRow.CurveNumber == curveNumber)
                    return i;

                i++;
            }
            return -1;
        }


        internal static bool IsOnly226HzTympCurvesAvailable(ITympController tympController)
        {
            var tymp = tympController.GetCurrentModel();
            if (tymp == null)
                return true;

            // Returns true for a model that has no tests.
            return tymp.Tests.All(t => t.ProbeToneFrequency == 226);
        }


        // model events
        private void HandleEvent(TympCurveChangedEvent ev)
        {
            UpdateResultTable();
        }


        // view model stuff
        private void HandleEvent(TympScreeningViewOptionsUpdatedEvent ev)
        {

            var newTWidthOrBaselineWithLevel = ev.GetUseTympanicWidth();
            var newUseBino = ev.GetUseBinauralView();
            var newRef = ev.GetBaselineReference();
            var newComp = ev.GetBaselineCompensation();
            // Each getter returns null when its option did not change; a rebuild is needed only
            // when at least one changed.
            if (newTWidthOrBaselineWithLevel != null || newUseBino != null || newRef != null || newComp != null)
            {
                // update the table
                UpdateResultTable();
            }

            if (ev.TympSelectionArgs != null)
            {
                UpdateSelectionInTable(ev.TympSelectionArgs.Value, _tympController.GetCurrentModel());
            }
        }

        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            // A change of ear matters only in single-ear view, because binaural view shows both
            // ears anyway.
            if (ev.HasNewEar() && !_tympViewOptions.UseBinauralView)
            {
                // update the table
                UpdateResultTable();
            }
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            if (ev.GetUnit() != null)
            {
                UpdateUnits();
            }
        }

        // Active test
        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            // ignore events from other tympControllers
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            UpdateResultTable();
            UpdateUnits(); // SA unit might have changed so we need to reset the text
        }

        private void HandleEvent(DataModelUpdatedEvent<TympId, DateTime, List<TympTest>> ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            UpdateResultTable();
            UpdateUnits(); // SA unit might have changed so we need to reset the text
        }

        private void HandleEvent(TympCurveInitializedEvent ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            // Adds only the test that has just started instead of rebuilding the tables, so the
            // new row is appended at the end.
            var test = _tympController.GetCurrentModel().GetCurrentTest();
            Add(test);
            UpdateUnits(); // SA unit might have changed so we need to reset the text
        }

        private void HandleEvent(TympCurveCompletedEvent ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            var tymp = _tympController.GetCurrentModel();
            UpdateCompletedCurve(tymp, ev.TestId);

            // A finished curve resets the selection to the factory default; an aborted curve does
            // not.
            _tympModelUpdater.ResetTympSelection();
        }

        private void HandleEvent(TympCurveAbortedEvent ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            var tymp = _tympController.GetCurrentModel();
            UpdateCompletedCurve(tymp, ev.TestId);
        }

        private void HandleEvent(TympCurveDeletedEvent ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            DeleteCurve(ev.AllCurvesDeleted, ev.Ear, ev.TestId);
            UpdateUnits(); // SA unit might have changed so we need to reset the text
        }

        private void HandleEvent(TympCurveRearrangedEvent ev)
        {
            // Rearranging is skipped when there is no current model, because moving a curve to the
            // top needs the model's tests to know its ear.
            var tymp = _tympController.GetCurrentModel();
            if (tymp == null)
                return;
            ReArrange(ev.TestId, ev.RearrangeMode);
        }

        private void HandleEvent(TympCurveIncludedChangedEvent ev)
        {
            SetIncludeInGui(ev.TestId, ev.Included);
        }

        private void HandleEvent(TympCurvesDataReceivedEvent ev)
        {
            if (_tympController.GetCurrentModelId() != ev.AggregateId)
                return;

            UpdateResultTable();
        }

        /// <summary>
        /// Returns the position of the test in the model's own list, or -1 when its id is not
        /// there.
        /// </summary>
        private static int GetCurveIndex(ITympReadModel tymp, int curveNumber)
        {
            for (int i = 0; i < tymp.Tests.Count; i++)
            {
                if (tymp.Tests[i].TestId == curveNumber)
                    return i;
            }
            return -1;
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static string GetDateString(ITympReadModel tymp)
        {
            if (tymp == null || tymp.Tests == null || !tymp.Tests.Any())
                return string.Empty;

            var ret = new StringBuilder();
            switch (tymp.Origin)
            {
                // Manufacturing data shows no label when the measurement is current, and only the
                // date when it is old.
                case DataOrigin.Manufacturing:
                    if (!tymp.IsOld)
                        return string.Empty;

                    return StringResource.TestDatePlusColon + " " + tymp.DateOfMeasurement.Date.ToShortDateString();

                // The name of the source device comes before the date, and the date is added only
                // for old measurements.
                case DataOrigin.ZodiacSmallUsb:
                    ret.Append("Zodilink");
                    break;
                case DataOrigin.ZodiacLargeUsb:
                    ret.Append("Capella");
                    break;
                case DataOrigin.Foreign:
                    ret.Append(StringResource.ForeignData);
                    break;
            }

            if (tymp.IsOld)
            {
                ret.Append(" " + StringResource.TestDatePlusColon + " " + tymp.DateOfMeasurement.ToShortDateString());
            }
            return ret.ToString();
        }
    }
}
