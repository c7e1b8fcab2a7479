/*
 * Turns result-table interactions into commands sent through the GUI messenger instead of changing
 * state directly. A selection change becomes a SetTympScreeningViewOptionsCommand that carries a
 * new selection state. An include toggle becomes a SetIncludedTympCurveCommand for the
 * controller's current model. The current selection is read from the screening view options so
 * that an unchanged selection sends nothing. Every command gets a fresh TransactionId.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.Immittance.ViewOptions.Interface;
using System.Linq;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using DomainModeling = ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    internal sealed class TympModelUpdater
    {
        private readonly IGUIMessenger _messenger;
        private readonly ITympController _tympController;
        private readonly ITympScreeningViewOptions _tympViewOptions;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        internal TympModelUpdater(IGUIMessenger messenger, ITympController tympController, ITympScreeningViewOptions tympVo, IGeneralMeasurementSettings generalMeasurementSettings)
        {
            _messenger = messenger;
            _tympViewOptions = tympVo;
            _generalMeasurementSettings = generalMeasurementSettings;
            _tympController = tympController;
        }

        /// <summary>
        /// Sends an empty selection state. forceUIUpdate picks the stronger GUI action, and if the
        /// selection is already empty no command is sent.
        /// </summary>
        internal void ResetTympSelection(bool forceUIUpdate = false)
        {
            UpdateTympSelectionInModel(
                TympMeasurementSelectionState.GetEmptyState(),
                new TympSelectionArgs(forceUIUpdate ? TympSelectionGuiAction.SelectionChangedForceUiUpdateAndAnnounce : TympSelectionGuiAction.SelectionChanged));
        }

        /// <summary>
        /// The model is looked up at call time, so the command targets whichever model is current
        /// when the toggle happens.
        /// </summary>
        private void SetIncludeInModel(TympResultRowEntry rowEntry, bool include)
        {
            var tymp = _tympController.GetCurrentModel();

            _messenger.Send(new SetIncludedTympCurveCommand(new DomainModeling.TransactionId(), tymp.ModelId, rowEntry.CurveNumber, include));
        }

        /// <summary>
        /// Acts only when newRow is given and either forceUpdate is set or the table has no
        /// selected rows. Returns true only if a command was actually sent.
        /// </summary>
        internal bool UpdateSelectionInModel(ITympReadModel tymp, TympResultTableVM tympResultTable, TympResultRowEntry newRow = null, bool forceUpdate = false)
        {
            if (newRow != null)
            {
                if (forceUpdate || tympResultTable.GetSelectedCount() == 0)
                {
                    // IsRed marks a right-ear row; every other row is treated as left.
                    var ear = newRow.IsRed ? Ear.Right : Ear.Left;
                    return UpdateTympSelectionInModel(newRow.CurveNumber, ear);
                }
            }

            return false;
        }

        private bool UpdateTympSelectionInModel(int curveNumber, Ear ear)
        {
            // The new state is built from the current selection state, which GetNewState receives
            // as its third argument.
            var tympMeasurementSelectionState = TympMeasurementSelectionState.GetNewState(curveNumber, ear, _tympViewOptions.MyTympSelectionState);

            var tympSelectionArgs = new TympSelectionArgs(TympSelectionGuiAction.SelectionChangedForceUiUpdateAndAnnounce);

            return UpdateTympSelectionInModel(tympMeasurementSelectionState, tympSelectionArgs);
        }

        private bool UpdateTympSelectionInModel(TympMeasurementSelectionState state, TympSelectionArgs selectionArgs)
        {
            // An equal state means nothing would change, so no command is sent and false is
            // returned.
            if (state.Equals(_tympViewOptions.MyTympSelectionState))
            {
                return false;
            }

            var viewOptionsArguments = new System.Collections.Generic.Dictionary<TympScreeningViewOptionId, object>();
            viewOptionsArguments.Add(TympScreeningViewOptionId.TympSelectionState, state);

            var command = new SetTympScreeningViewOptionsCommand(new DomainModeling.TransactionId(), viewOptionsArguments, selectionArgs);

            _messenger.Send(command);
            return true;
        }

        /// <summary>
        /// Returns an empty Maybe when tymp is null, when the ear should not be included, or when
        /// the currently selected curve is still in the table. Otherwise it returns the highest
        /// TestId among included tests for that ear.
        /// </summary>
        private Maybe<int> FindCurveNumberToSelect(ITympReadModel tymp, TympResultTableVM tympResultTable, Ear ear)
        {
            if (tymp == null)
                return new Maybe<int>();

            var include = ShouldWeInclude(ear, tymp.Tests);
            var currentTymptCurveNumber = _tympViewOptions.MyTympSelectionState.GetSelectedCurveNumber();
            
            if (include && !tympResultTable.HasCurve(currentTymptCurveNumber))
            {
                // First cannot fail here because ShouldWeInclude has already confirmed an included
                // test for this ear. Example: included right tests 1 and 3 with test 4 excluded
                // gives 3.
                return new Maybe<int>(tymp.Tests.OrderByDescending(t => t.TestId).First(t => t.Ear == ear && t.Included).TestId);
            }

            return new Maybe<int>();
        }

        private bool ShouldWeInclude(Ear ear, System.Collections.Generic.IList<ITympTest> tests)
        {
            // Outside binaural view, only the ear from the general measurement settings can be
            // chosen.
            if (!_tympViewOptions.UseBinauralView && ear != _generalMeasurementSettings.Ear)
            {
                return false;
            }

            return tests.Any(t => t.Included && t.Ear == ear);
        }

        /// <summary>
        /// Right is preferred. Left is chosen only if right has no includable test, and None if
        /// neither ear has one.
        /// </summary>
        private Ear FindTympSideToSelect(ITympReadModel tymp)
        {
            if (tymp == null)
            {
                return Ear.None;
            }

            if (ShouldWeInclude(Ear.Right, tymp.Tests))
            {
                return Ear.Right;
            }

            if (!ShouldWeInclude(Ear.Left, tymp.Tests))
            {
                return Ear.None;
            }

            return Ear.Left;
        }

        #region Event handlers for user interaction

        internal void HandleEventFromTable(TympResultRowEntry row, TympTableEvent ev)
        {
            switch (ev)
            {
                // Table selections always pass forceUpdate, so they bypass the "no rows selected
                // yet" condition.
                case TympTableEvent.SelectionChanged:
                    var tymp = _tympController.GetCurrentModel();
                    UpdateSelectionInModel(tymp, row.GetTable(), row, true);
                    break;
                case TympTableEvent.IncludeToggled:
                    // The command asks for the opposite of the row's current Included value. The
                    // row itself is not changed here.
                    var include = !row.Included;
                    SetIncludeInModel(row,  include);
                    break;
            }
        }

        #endregion
    }
}
