using System.Collections.Generic;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Linq;

namespace ValdaVan.Modules.Common.EventProcessingPresentation
{
	/// <summary>
	/// Singleton in Local DI Container, suggesting that there's one instance for a given screen of content.
	/// Consumes the tokens of Undo/Redo operation completions and adds the token to its own internal broker to keep
	/// track of them on a local level. It coordinates with the DomainEventRepository to ensure reversing and reapplying
	/// events.
	/// Contains an UndoCommand and RedoCommand that the GUI's (V) ViewModel (VM) can exposes as properties useable for
	/// data binding. It exposes a method that allows the VM to clear the entire stack. The most common use of that would
	/// be in the creation of new, empty data. Normally most of the time, one would create a new transaction record
	/// within the DomainObjectRepository (which puts a message in the queue causing the actual new instance of a
	/// dataobject to be created) and then proceed to edit the data.
	/// The thing about creating a new, empty thing is that you don't really want the creation event in the undo stack.
	/// Then you begin over writing the data with edits to make a real thing you should undo.
	/// So, we have the "clear" option for such purposes.
	/// </summary>
	[RegisterType(typeof(IUndoRedoMediator))]
	public class UndoRedoMediator
		: IUndoRedoMediator
	{
		private readonly IMessenger _messenger;
		private readonly Stack<TransactionId> _undoStack;
		private readonly Stack<TransactionId> _redoStack;
		private readonly DelegateCommand _undoCommand;
		private readonly DelegateCommand _redoCommand;

		public ICommand UndoCommand => _undoCommand;

		public ICommand RedoCommand => _redoCommand;

		public bool IsDirty => CanUndo();

		public UndoRedoMediator(IMessenger messenger)
		{
			_messenger = messenger;
			_undoStack = new Stack<TransactionId>();
			_redoStack = new Stack<TransactionId>();
			// The first argument is passed as null to both commands.
			_undoCommand = new DelegateCommand(null, Undo, CanUndo);
			_redoCommand = new DelegateCommand(null, Redo, CanRedo);
		}

		/// <summary>
		/// A new completed transaction makes every redoable transaction unreachable, so each one is
		/// discarded and announced.
		/// </summary>
		public void ActionComplete(TransactionId transactionId)
		{
			// push the transactionId onto the undo stack
			_undoStack.Push(transactionId);

			// empty redo stack
			// we also know that all of those can be removed from the EventStore, which is important when we want to save
			// our work without stranding imaginary segments of the work.
			foreach (var invisibleItemTransactionId in _redoStack.ToList())
			{
				// Pops in the same order ToList enumerated, top first, so each send names the item
				// just removed.
				_redoStack.Pop();
				_messenger.Send(new ClearRedoStackInStreamCommand(invisibleItemTransactionId));
			}
		}

		/// <summary>
		/// Sends no messages, so the event stream is not told about discarded entries.
		/// </summary>
		public void ClearUndoRedoStack()
		{
			_undoStack.Clear();
			_redoStack.Clear();
		}

		private void Undo()
		{
			if (CanUndo())
			{
				// Pop, send, then push: the id moves to redo only after the undo message has been
				// sent.
				var id = _undoStack.Pop();
				_messenger.Send(new UndoCommitInStreamCommand(id));
				_redoStack.Push(id);
			}
		}

		private bool CanUndo()
		{
			return _undoStack.Count > 0;
		}

		private void Redo()
		{
			if (CanRedo())
			{
				// Mirror of Undo: the id returns to the undo stack after the redo message is sent.
				var id = _redoStack.Pop();
				_messenger.Send(new RedoCommitInStreamCommand(id));
				_undoStack.Push(id);
			}
		}

		private bool CanRedo()
		{
			return _redoStack.Count > 0;
		}
	}
}
