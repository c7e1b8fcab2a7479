/*
 * Turns the context-menu commands of a tymp result table view model into edit messages for the
 * current tymp model. Each Execute method calls EnsureEditableModel on the controller, reads the
 * current model or its id, and sends a ChangeTympCurveCommand, DeleteTympCurveCommand or
 * RearrangeTympCurveCommand through the messenger with a new TransactionId. Each matching
 * CanExecute method checks that model for null and read-only state and usually looks for the
 * targeted test. Most commands target the table's RightClickedCurveNumber, while the delete
 * commands take their row as the command parameter. One of the two setup methods must run before
 * the table has any commands; screening attaches ten, manual mode six.
 */
using System;
using System.Linq;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
	internal sealed class TympCommandRunner
	{
		private readonly IMessenger _messenger;
		private readonly ITympController _tympController;
		private readonly TympResultTableVM _tympResultTable;

		/// <summary>
		/// Display entry for TympType.Unknown in the table's type list; TryGetTympType maps it back
		/// to Unknown.
		/// </summary>
		private const string UnknownTympType = "-";

		internal TympCommandRunner(
			IMessenger messenger,
			ITympController tympController,
			TympResultTableVM tympResultTable)
		{
			_messenger = messenger;
			_tympController = tympController;
			_tympResultTable = tympResultTable;
		}

		internal void SetupTableForTympScreening()
		{
			_tympResultTable.DeleteCurveCommand =
				new DelegateCommand<TympResultRowEntry>(null, ExecuteDeleteTympCurveCommand,
					CanExecuteDeleteTympCurveCommand);
			_tympResultTable.DeleteAllCurvesCommand =
				new DelegateCommand<TympResultRowEntry>(null, ExecuteDeleteAllTympCurvesCommand,
					CanExecuteDeleteAllTympCurvesCommand);
			_tympResultTable.MoveEntryUpCommand =
				new DelegateCommand(null, ExecuteTympResultTableMoveEntryUpCommand,
					CanExecuteTympResultTableMoveEntryUpCommand);
			_tympResultTable.MoveEntryDownCommand =
				new DelegateCommand(null, ExecuteTympResultTableMoveEntryDownCommand,
					CanExecuteTympResultTableMoveEntryDownCommand);
			_tympResultTable.MoveEntryToTopCommand =
				new DelegateCommand(null, ExecuteTympResultTableMoveEntryToTopCommand,
					CanExecuteTympResultTableMoveEntryToTopCommand);
			_tympResultTable.ChangeTympTypeCommand =
				new DelegateCommand<string>(null, ExecuteChangeTympTypeCommand,
					CanExecuteChangeTympTypeCommand);
			_tympResultTable.ChangeEarCommand =
				new DelegateCommand<TympResultRowEntry>(null, ExecuteChangeEarCommand,
					CanExecuteChangeEarCommand);
			_tympResultTable.InsertTppCommand =
				new DelegateCommand(null, ExecuteInsertTppCommand,
					CanExecuteInsertTppCommand);
			_tympResultTable.RemoveTppCommand =
				new DelegateCommand(null, ExecuteRemoveTppCommand,
					CanExecuteRemoveTppCommand);
			_tympResultTable.ResetTppCommand =
				new DelegateCommand(null, ExecuteResetTppCommand,
					CanExecuteResetTppCommand);
			AddTympTypes();
		}

		/// <summary>
		/// Attaches six commands; the delete-all and three move commands are not assigned here.
		/// </summary>
		internal void SetupTableForManualTymp()
		{
			_tympResultTable.DeleteCurveCommand =
				new DelegateCommand<TympResultRowEntry>(null, ExecuteDeleteTympCurveCommand,
					CanExecuteDeleteTympCurveCommand);
			_tympResultTable.ChangeTympTypeCommand =
				new DelegateCommand<string>(null, ExecuteChangeTympTypeCommand,
					CanExecuteChangeTympTypeCommand);
			_tympResultTable.ChangeEarCommand =
				new DelegateCommand<TympResultRowEntry>(null, ExecuteChangeEarCommand,
					CanExecuteChangeEarCommand);
			_tympResultTable.InsertTppCommand =
				new DelegateCommand(null, ExecuteInsertTppCommand,
					CanExecuteInsertTppCommand);
			_tympResultTable.RemoveTppCommand =
				new DelegateCommand(null, ExecuteRemoveTppCommand,
					CanExecuteRemoveTppCommand);
			_tympResultTable.ResetTppCommand =
				new DelegateCommand(null, ExecuteResetTppCommand,
					CanExecuteResetTppCommand);
			AddTympTypes();
		}

		private void AddTympTypes()
		{
			// The formatter's "Unknown" name is skipped, and the dash is appended after all other
			// names, so it is always the last type this method adds.
			var tympTypeNames = TympTypeFormatter.GetAllStrings();
			foreach (string tympType in tympTypeNames)
			{
				if (tympType != "Unknown")
				{
					_tympResultTable.AddTympType(tympType);
				}
			}
			// For "tymp type" that we use for event, ear, and no test
			// We expect user not to select it specifically, therefore don't add this to array returned by TympTypeFormatter.
			_tympResultTable.AddTympType(UnknownTympType);
		}

		/// <summary>
		/// The row parameter is not used here; the target is RightClickedCurveNumber. With no
		/// right-clicked curve it returns before EnsureEditableModel runs.
		/// </summary>
		private void ExecuteChangeEarCommand(TympResultRowEntry tympResultRowEntry)
		{
			if (_tympResultTable.RightClickedCurveNumber == null)
			{
				return;
			}
			// The model id is read after EnsureEditableModel, so the command carries whatever
			// model is current once that call returns.
			_tympController.EnsureEditableModel();
			
			// Null TPP, false TPP flag and null type with changeEar true, so only the ear change
			// is requested.
			var cmd = new ChangeTympCurveCommand(
				new TransactionId(), 
				_tympController.GetCurrentModelId(), 
				_tympResultTable.RightClickedCurveNumber.Value, 
				tppModifiedByUser: null, 
				hasTppBeenUpdatedByUser: false, 
				tympType: null,
				changeEar: true);

			_messenger.Send(cmd);
		}

		/// <summary>
		/// Checks the row's CurveNumber against the model's tests, while the execute method targets
		/// RightClickedCurveNumber.
		/// </summary>
		private bool CanExecuteChangeEarCommand(TympResultRowEntry tympResultRowEntry)
		{
			if (tympResultRowEntry == null)
			{
				return false;
			}

			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null)
			{
				return false;
			}

			if (tympReadModel.IsReadOnly)
			{
				return false;
			}

			if (!tympReadModel.Tests.Any(tt => tt.TestId == tympResultRowEntry.CurveNumber))
			{
				return false;
			}

			return true;
		}

		private void ExecuteDeleteTympCurveCommand(TympResultRowEntry tympResultRowEntry)
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();

			// The ear comes from the row; false is the deleteAllCurves flag. If the model is null
			// nothing is sent, though EnsureEditableModel has already run.
			var ear = ConversionUtil.GetEar(tympResultRowEntry);
			if (tympReadModel != null)
			{
				_messenger.Send(new DeleteTympCurveCommand(
					new TransactionId(), 
					tympReadModel.ModelId, 
					tympResultRowEntry.CurveNumber, 
					false, 
					ear));
			}
		}

		/// <summary>
		/// Enabled only for a row whose CurveNumber matches a test's TestId in a writable model.
		/// </summary>
		private bool CanExecuteDeleteTympCurveCommand(TympResultRowEntry tympResultRowEntry)
		{
			if (tympResultRowEntry == null)
			{
				return false;
			}

			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null)
			{
				return false;
			}

			if (tympReadModel.IsReadOnly)
			{
				return false;
			}

			if (!tympReadModel.Tests.Any(tt => tt.TestId == tympResultRowEntry.CurveNumber))
			{
				return false;
			}

			return true;
		}

		private void ExecuteDeleteAllTympCurvesCommand(TympResultRowEntry row)
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();

			var ear = ConversionUtil.GetEar(row);
			if (tympReadModel != null)
			{
				// testId is fixed at 1 with deleteAllCurves true; the row supplies only the ear.
				_messenger.Send(new DeleteTympCurveCommand(
					new TransactionId(), 
					tympReadModel.ModelId, 
					testId: 1, 
					deleteAllCurves: true, 
					ear: ear));
			}
		}

		/// <summary>
		/// Unlike the other checks this also guards a null Tests collection, and it needs at least
		/// one test on the row's ear.
		/// </summary>
		private bool CanExecuteDeleteAllTympCurvesCommand(TympResultRowEntry row)
		{
			if (row == null)
			{
				return false;
			}

			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null ||
				tympReadModel.Tests == null ||
				tympReadModel.IsReadOnly)
			{
				return false;
			}

			var ear = ConversionUtil.GetEar(row);
			if (!tympReadModel.Tests.Any(t => t.Ear == ear))
			{
				return false;
			}

			return true;
		}

		private void ExecuteTympResultTableMoveEntryUpCommand()
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel != null)
			{
				// Value throws InvalidOperationException if RightClickedCurveNumber is null; the
				// CanExecute check rejects null first.
				_messenger.Send(new RearrangeTympCurveCommand(
					new TransactionId(), 
					tympReadModel.ModelId, 
					_tympResultTable.RightClickedCurveNumber.Value, 
					RearrangeMode.Up));
			}
		}

		/// <summary>
		/// Rejects null and any curve number of zero or below. SingleOrDefault throws if two tests
		/// share the id.
		/// </summary>
		private bool CanExecuteTympResultTableMoveEntryUpCommand()
		{
			if (_tympResultTable.RightClickedCurveNumber == null ||
				_tympResultTable.RightClickedCurveNumber <= 0)
			{
				return false;
			}

			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null || tympReadModel.IsReadOnly)
			{
				return false;
			}

			var tympTest = tympReadModel.Tests.SingleOrDefault(t => t.TestId == _tympResultTable.RightClickedCurveNumber.Value);
			if (tympTest == null)
			{
				return false;
			}

			var isLeft = tympTest.Ear == Ear.Left;
			var topmostCurveNumber = _tympResultTable.GetCurveNumberOfHighestRow(isLeft);
			// Enabled unless the curve is already the highest row of its ear. Example: left
			// highest row is curve 3; right-clicking 3 gives false, right-clicking 5 gives true. A
			// null highest row also gives true.
			if (topmostCurveNumber != tympTest.TestId || topmostCurveNumber == null)
			{
				return true;
			}

			return false;
		}

		private void ExecuteTympResultTableMoveEntryDownCommand()
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel != null)
			{
				_messenger.Send(new RearrangeTympCurveCommand(
					new TransactionId(), 
					tympReadModel.ModelId, 
					_tympResultTable.RightClickedCurveNumber.Value, 
					RearrangeMode.Down));
			}
		}

		/// <summary>
		/// Rejects only null and 0, so a negative number passes this first check, unlike the up
		/// check.
		/// </summary>
		private bool CanExecuteTympResultTableMoveEntryDownCommand()
		{
			if (_tympResultTable.RightClickedCurveNumber == null ||
				_tympResultTable.RightClickedCurveNumber == 0)
			{
				return false;
			}

			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null || tympReadModel.IsReadOnly)
			{
				return false;
			}

			var tympTest = tympReadModel.Tests.SingleOrDefault(t => t.TestId == _tympResultTable.RightClickedCurveNumber.Value);
			if (tympTest == null)
			{
				return false;
			}

			var isLeft = tympTest.Ear == Ear.Left;
			// Despite its name this holds the lowest row's curve number, so a curve already at the
			// bottom of its ear cannot move down.
			var topmostCurveNumber = _tympResultTable.GetCurveNumberOfLowestRow(isLeft);
			if (topmostCurveNumber != tympTest.TestId || topmostCurveNumber == null)
			{
				return true;
			}

			return false;
		}

		private void ExecuteTympResultTableMoveEntryToTopCommand()
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel != null)
			{
				_messenger.Send(new RearrangeTympCurveCommand(
					new TransactionId(), 
					tympReadModel.ModelId, 
					_tympResultTable.RightClickedCurveNumber.Value, 
					RearrangeMode.ToTop));
			}
		}

		/// <summary>
		/// Any curve that cannot move up cannot move to the top, including one already at the
		/// highest row.
		/// </summary>
		private bool CanExecuteTympResultTableMoveEntryToTopCommand()
		{
			// Same for the most part as moving up
			return CanExecuteTympResultTableMoveEntryUpCommand();
		}

		private void ExecuteChangeTympTypeCommand(string tympType)
		{
			if (_tympResultTable.RightClickedCurveNumber == null)
			{
				return;
			}
			_tympController.EnsureEditableModel();

			TympType internalTympType;
			// A string that does not parse sends nothing, though EnsureEditableModel has already
			// run.
			bool couldBeParsed = TryGetTympType(tympType, out internalTympType);
			if (couldBeParsed)
			{
				// Only the type changes: TPP is null with its flag false, and changeEar is false.
				var cmd = new ChangeTympCurveCommand(
					new TransactionId(), 
					_tympController.GetCurrentModelId(), 
					_tympResultTable.RightClickedCurveNumber.Value,
					tppModifiedByUser: null, 
					hasTppBeenUpdatedByUser: false, 
					tympType: internalTympType,
					changeEar: false);

				_messenger.Send(cmd);
			}
		}

		/// <summary>
		/// Gets the Tymp Parameter Enum from the Tymp Inputted.
		/// </summary>
		/// <param name="input"> The input string that needs to be parsed to its DTO Enum. </param>
		/// <param name="tympType"> The DTO TympType Enum. </param>
		/// <returns> True if successful; otherwise False. </returns>
		private static bool TryGetTympType(string input, out TympType tympType)
		{
			// The dash is not an enum name, so it is matched before parsing. Enum.TryParse is
			// case-sensitive and also accepts numeric strings, so other names from
			// TympTypeFormatter parse only if they match TympType member names exactly.
			if (input == UnknownTympType)
			{
				tympType = TympType.Unknown;
				return true;
			}
			return TympType.TryParse(input, out tympType);
		}

		/// <summary>
		/// Ignores the type string and RightClickedCurveNumber; it only needs a non-empty table and
		/// a writable model.
		/// </summary>
		private bool CanExecuteChangeTympTypeCommand(string tympType)
		{
			if (_tympResultTable.IsEmpty)
			{
				return false;
			}

			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null || tympReadModel.IsReadOnly)
			{
				return false;
			}

			return true;
		}

		private void ExecuteInsertTppCommand()
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel != null)
			{
				// Sent as the user-set TPP with hasTppBeenUpdatedByUser true, giving a curve
				// without a TPP a starting value.
				const double reasonableTppAdjustmentMmH2O = -10.0;

				if (_tympResultTable.RightClickedCurveNumber != null)
				{
					_messenger.Send(new ChangeTympCurveCommand(
						new TransactionId(), 
						tympReadModel.ModelId, 
						_tympResultTable.RightClickedCurveNumber.Value,
						reasonableTppAdjustmentMmH2O, 
						hasTppBeenUpdatedByUser: true, 
						tympType: null,
						changeEar: false)); 
				}
			}
		}

		private bool CanExecuteInsertTppCommand()
		{
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null || 
				tympReadModel.IsReadOnly ||
				_tympResultTable.RightClickedCurveNumber == null)
			{
				return false;
			}

			var tympTest = tympReadModel.Tests.SingleOrDefault(
				tt => tt.TestId == _tympResultTable.RightClickedCurveNumber.Value);
			// Enabled only when the curve has no usable TPP. Example: user value null or NaN with
			// original NaN gives true; original 25 gives false; a user value of -10 gives false.
			if (tympTest == null ||
				(tympTest.TppModifiedByUser.HasValue && !double.IsNaN(tympTest.TppModifiedByUser.Value)) ||
				!double.IsNaN(tympTest.OriginalDerivedValues.Tpp))
			{
				return false;
			}

			return true;
		}

		private void ExecuteRemoveTppCommand()
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel != null)
			{
				if (_tympResultTable.RightClickedCurveNumber != null)
				{
					// NaN as the user TPP marks it removed; the insert and remove checks test for
					// NaN to read this state.
					_messenger.Send(new ChangeTympCurveCommand(
						new TransactionId(), 
						tympReadModel.ModelId, 
						_tympResultTable.RightClickedCurveNumber.Value,
						Double.NaN, 
						hasTppBeenUpdatedByUser: true, 
						tympType: null,
						changeEar: false)); 
				}
			}
		}

		private bool CanExecuteRemoveTppCommand()
		{
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null || 
				tympReadModel.IsReadOnly ||
				_tympResultTable.RightClickedCurveNumber == null)
			{
				return false;
			}

			var tympTest = tympReadModel.Tests.SingleOrDefault(
				tt => tt.TestId == _tympResultTable.RightClickedCurveNumber.Value);
			// Disabled only once a NaN user value is stored. It stays enabled when no TPP was ever
			// derived (user value null, original NaN).
			if (tympTest == null ||
				(tympTest.TppModifiedByUser.HasValue && Double.IsNaN(tympTest.TppModifiedByUser.Value)))
			{
				return false;
			}

			return true;
		}

		private void ExecuteResetTppCommand()
		{
			_tympController.EnsureEditableModel();
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel != null)
			{
				if (_tympResultTable.RightClickedCurveNumber != null)
				{
					// Null TPP with the flag true requests a reset, which differs from the NaN
					// sent by remove.
					_messenger.Send(new ChangeTympCurveCommand(
						new TransactionId(), 
						tympReadModel.ModelId, 
						_tympResultTable.RightClickedCurveNumber.Value,
						tppModifiedByUser: null, 
						hasTppBeenUpdatedByUser: true, 
						tympType: null,
						changeEar: false)); 
				}
			}
		}

		private bool CanExecuteResetTppCommand()
		{
			var tympReadModel = _tympController.GetCurrentModel();
			if (tympReadModel == null ||
				tympReadModel.IsReadOnly ||
				_tympResultTable.RightClickedCurveNumber == null)
			{
				return false;
			}

			var tympTest = tympReadModel.Tests.SingleOrDefault(
				tt => tt.TestId == _tympResultTable.RightClickedCurveNumber.Value);
			// Any stored user value, including the NaN left by remove, enables reset; a null value
			// disables it.
			if (tympTest == null || 
				tympTest.TppModifiedByUser == null)
			{
				return false;
			}

			return true;
		}
	}
}
