/*
 * Gives the undo/redo mediator interface an internal abstract class that explicitly implements
 * each of its members with empty or default behavior.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

#pragma warning disable S101 // allow mixed case

namespace ValdaVan.Modules.Common.EventProcessingPresentation.Interface
{
    internal abstract class IUndoRedoMediatorContract : IUndoRedoMediator
    {
        #region Instance Methods

        /// <summary>
        /// Both methods have empty bodies, so reporting a transaction or clearing the stacks
        /// through this class changes nothing.
        /// </summary>
        void IUndoRedoMediator.ActionComplete(TransactionId transactionId)
        {  }

        void IUndoRedoMediator.ClearUndoRedoStack()
        {  }

        #endregion

        #region Properties

        ICommand IUndoRedoMediator.UndoCommand => null;

        ICommand IUndoRedoMediator.RedoCommand => null;

        /// <summary>
        /// The commands return null and IsDirty returns false, so anything bound through this class
        /// gets no command and never sees unsaved changes.
        /// </summary>
        bool IUndoRedoMediator.IsDirty => false;

        #endregion
    }
}
