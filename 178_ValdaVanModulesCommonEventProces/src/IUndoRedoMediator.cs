/*
 * Declares an undo/redo service: callers report each finished action by its TransactionId, bind
 * UndoCommand and RedoCommand as ICommand objects, read IsDirty and can clear the undo and redo
 * stacks.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

#pragma warning disable S101 // allow mixed case

namespace ValdaVan.Modules.Common.EventProcessingPresentation.Interface
{
    public interface IUndoRedoMediator : ISingletonInScopeDependency
    {
        #region Instance Methods

        void ActionComplete(TransactionId transactionId);

        void ClearUndoRedoStack();

        #endregion

        #region Properties

        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }

        bool IsDirty { get; }

        #endregion
    }
}
