/*
 * Turns mouse clicks on the tympanometry graph into selection changes. Raised graph events reach
 * the handler through a subscription made in the constructor, and every event except a click is
 * ignored. A click picks the nearest curve shape, checks that its test is included in the current
 * model, and works out a new selection state from the curve's number and ear. It then sends a
 * command that sets the selection view option, but only when the new state differs from the
 * current one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [ExcludeFromCodeCoverage]
    internal sealed class TympGraphEventHandler
    {
        private readonly TympGraphVm _viewModel;
        private readonly ITympScreeningViewOptions _tympScreeningVo;
        private readonly IMessenger _messenger;
        private readonly ITympController _tympController;

        internal TympGraphEventHandler(TympGraphVm viewModel, ITympController tympController,
            ITympScreeningViewOptions tympScreeningVo, IMessenger messenger)
        {
            _viewModel = viewModel;
            _tympController = tympController;
            // The subscription is made here, so events reach the handler as soon as it is built.
            _viewModel.TympGraphEventRaised += viewModel_TympGraphEventRaised;
            _tympScreeningVo = tympScreeningVo;
            _messenger = messenger;
        }

        private void viewModel_TympGraphEventRaised(object sender, TympGraphEventArgs e)
        {
            if (e.TheEvent != TympGraphEvent.MouseClick)
            {
                return;
            }

            var symbols = _viewModel.GetShapes<TympCurveShape>();
            // May find no curve, for example when the graph has no curve shapes.
            var curveShape = DistanceCalculator.GetNearestCurve(e.ClickPoint, symbols);

            if (curveShape == null)
            {
                return;
            }
            // Clicks on curves of excluded tests do not change the selection.
            if (!IsIncluded(curveShape.CurveNumber))
            {
                return;
            }

            // Notify other tabs
            var newState = TympMeasurementSelectionState.GetNewState(curveShape.CurveNumber, curveShape.TheEar, _tympScreeningVo.MyTympSelectionState);
            // The new state is derived from the clicked curve and the current selection, and the
            // change is marked as an automatic selection.
            var selectionArgs = new TympSelectionArgs(TympSelectionGuiAction.AutoSelectTymp);
            SelectTympInModel(newState, selectionArgs);
        }

        private void SelectTympInModel(TympMeasurementSelectionState state, TympSelectionArgs selectionArgs)
        {
            // No command is sent when the selection would stay the same, which avoids redundant
            // messages.
            if (state.Equals(_tympScreeningVo.MyTympSelectionState))
            {
                return;
            }

            var changedValues = new System.Collections.Generic.Dictionary<TympScreeningViewOptionId, object>();
            changedValues.Add(TympScreeningViewOptionId.TympSelection, state);
            // Each command gets a fresh transaction id and carries only the selection entry.
            var editTympScreeningCmd = new SetTympScreeningViewOptionsCommand(new TransactionId(), changedValues, selectionArgs);

            _messenger.Send(editTympScreeningCmd);
        }

        private bool IsIncluded(int curveNumber)
        {
            var tympModel = _tympController.GetCurrentModel();

            // With no current model, no curve counts as included.
            if (tympModel == null)
            {
                return false;
            }

            // The curve number is matched against the test id; SingleOrDefault throws if more than
            // one test shares that id.
            var tymp = tympModel.Tests.SingleOrDefault(t => t.TestId == curveNumber);
            if (tymp == null)
            {
                return false;
            }

            return tymp.Included;
        }
    }
}
